/// <summary>
/// Lists a player's seat states, including folded, all-in and sitting out now or next round.
/// </summary>
public enum PlayerState {
	None,
	SitIn,
	Play,
	NoMoney,
	Fold,
	AllIn,
	SitOut,
	SitOutNextRound
}
