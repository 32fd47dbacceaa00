/// <summary>
/// Gives a movement direction, with None meaning no movement.
/// </summary>
public enum MoveDirection
{
	None,
	
	Up,
	Down,
	Left,
	Right
}
