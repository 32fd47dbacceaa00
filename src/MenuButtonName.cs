/// <summary>
/// Names the menu buttons: Back, plus profile, chips, achievements, support, settings and VIP.
/// </summary>
public enum MenuButtonName
{
	Back,
	OpenProfile,
	BuyChips,
	Achievements,
	Support,
	Settings,
	BuyVip
}
