/// <summary>
/// Says how a user signs in: as a guest or with Facebook.
/// </summary>
public enum LoginType 
{
	Guest,
	Facebook
}
