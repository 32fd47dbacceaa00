/// <summary>
/// Names the three button states: None, StateOne and StateTwo.
/// </summary>
public enum TriplyButtonState {
	None,
	StateOne,
	StateTwo,
}
