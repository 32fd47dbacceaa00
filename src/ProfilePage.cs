/// <summary>
/// Names the profile screen tabs: Profile, Gifts, Achievement, Combinations and Buddy.
/// </summary>
public enum ProfilePage {
	Profile,
	Gifts,
	Achievement,
	Combinations,
	Buddy
}
