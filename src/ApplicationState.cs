/// <summary>
/// Names the stages the application moves through, from None and CheckChashe to a room.
/// </summary>
public enum ApplicationState {
	None,
	CheckChashe,
	Registration,
	Login,
	StartScreen,
	Lobby,
	Room,
}
