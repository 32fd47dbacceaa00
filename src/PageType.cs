/// <summary>
/// Lists the player list pages, from club, friends and country to buddies and invited.
/// </summary>
public enum PageType {
	Club,
	Friends,
	Country,
	World,
	Female,
	Male,
	Full,
	Buddies,
	Invited,
}
