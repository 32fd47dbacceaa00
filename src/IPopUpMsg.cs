/// <summary>
/// Defines pop-up messages that are initialised with a WindowState and any number of text strings.
/// </summary>
public interface IPopUpMsg
{
	void InitMessage(WindowState state, params string[] msg);
}
