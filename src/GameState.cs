/// <summary>
/// Names the phases of a game: ended, playing, showing results, or in process.
/// </summary>
public enum GameState {
	EndGame,
	PlayGame,
	ViewResult,
	InProcess,
}
