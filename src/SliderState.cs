/// <summary>
/// Gives the two slider modes: Bet or Raise.
/// </summary>
public enum SliderState {
	Bet,
	Raise,
}
