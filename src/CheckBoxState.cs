/// <summary>
/// Lists player action choices such as Check, Call, Fold and AllIn, plus None.
/// </summary>
public enum CheckBoxState {
	None,
	ChkFd,
	Check,
	Call,
	Fold,
	AllIn,
}
