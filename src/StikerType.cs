/// <summary>
/// Lists the label kinds: TopPick, BestValue and HotDeal.
/// </summary>
public enum StikerType {
	TopPick,
	BestValue,
	HotDeal,
}
