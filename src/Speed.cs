/// <summary>
/// Lists the speed choices: All, Fast, Normal and Slow.
/// </summary>
public enum Speed
{
	All, Fast, Normal, Slow
}
