/// <summary>
/// Names the leaderboard tabs, from club, friends, country and world tops to buddies, online and
/// invite.
/// </summary>
public enum TabLeaderbordName {
	ClubTop,
	FriendsTop,
	CountryTop,
	WorldTop,
	AllBuddies, 
	Online,
	Invite,
}
