/// <summary>
/// Gives the horizontal placement of a frame: Left, Center or Right.
/// </summary>
public enum FramePosition {
	Left,
	Center,
	Right,
}
