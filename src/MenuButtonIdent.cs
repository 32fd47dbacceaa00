/// <summary>
/// Identifies menu buttons, from the fun page and purchases to leaderboard, options and profile.
/// </summary>
public enum MenuButtonIdent {
	FunPage,
	BuyChips,
	BuyVIP,
	HandHistory,
	Subscribe,
	Achievements,
	CreateClub,
	Support,
	Sound,
	CloseMenu,
	Leaderboard,
	Options,
	Profile
}
