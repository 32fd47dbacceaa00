/// <summary>
/// Lists the kinds of purchase action: Purch, Gift or Verification.
/// </summary>
public enum Purchase {
	Purch,
	Gift,
	Verification
}
