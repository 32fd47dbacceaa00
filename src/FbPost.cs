/// <summary>
/// Names the kinds of post, from achievements and bonuses to brags, chip transfers, clubs and
/// screen captures.
/// </summary>
public enum FbPost {
	achievement,
	bonusgame,
	bonuslink,
	brag_equal,
	brag_higher,
	brag_lower,
	chips_receive,
	chips_send,
	club_create,
	club_invite,
	club_join,
	dailybonus,
	jackpot,
	luck,
	new_level,
	sitngo,
	slots_freespins,
	timebonus,
	vip,
	welcome,
	capture_screen,
	brag
}
