/// <summary>
/// Identifies pop-up windows by explicit integer codes, from Null at 0 to PvpDeclined at 11.
/// </summary>
public enum WindowState
{
    Null = 0,

    BuyChips = 1,

    BuyVip = 2,

    Buddy_Accepted = 3,
    Buddy_Declined = 4,

    Gift_Accepted = 5,
    Gift_Declined = 6,

    Profile_Player = 7,

    ProFile = 8,
    HelpSupport = 9,
    Settings = 10,

    PvpDeclined = 11


}
