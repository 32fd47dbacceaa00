/// <summary>
/// Gives the two directions a button can take, Left and Rigt.
/// </summary>
public enum ButtonDirection {
	Left,
	Rigt
}
