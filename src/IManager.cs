/// <summary>
/// Defines manager objects that are set up through a single Init call.
/// </summary>
public interface IManager
{
	void Init();
}
