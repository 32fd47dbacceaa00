/// <summary>
/// Lists the formats for showing money amounts: short, float, long, short cut, number or postfix.
/// </summary>
public enum MoneyDisplayMode
{
	MODE_SHORT,
	MODE_FLOAT,
	MODE_LONG,
	MODE_SHORT_CUT,
	MODE_NUMBER,
	MODE_POSTFIX,
}
