/// <summary>
/// Chooses whether an initial buy-in starts at the minimum or the maximum.
/// </summary>
public enum InitBuyIn {
	Min,
	Max
}
