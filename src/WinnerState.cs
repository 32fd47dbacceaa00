/// <summary>
/// Gives the winner display phase: none, showing, or finished showing.
/// </summary>
public enum WinnerState
{
	None,
	WinnerShow,
	WinnerShowEnd
}
