/// <summary>
/// Names the steps of a hand, from start through flop, turn and river to winner, plus ChechState.
/// </summary>
public enum PlayStep {

	StartGame,
	Preflop,
	Flop,
	Turn,
	River,
	Schowdown,
	Endgame,
	Winner,
	ChechState

}
