/*
 * Handles the side-menu buttons through one Click method that switches on the serialized
 * buttonIdent. It opens popups, requests profile data, toggles sound or sends the leaderboard
 * request, and in most cases then closes the menu. The script also closes the menu on the local
 * player's turn or when OnCloseMenu is raised.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonLogic : MonoBehaviour
{
    [SerializeField]
    private GameObject _menu;

    public MenuButtonIdent buttonIdent;

    void Awake()
    {
        Provider.Instance.EventManager.PlayTurnEvent += new EventManager.PlayTurnDelegate(TurnHandler);
        Provider.Instance.EventManager.OnCloseMenu += CloseMenu;
    }

    void OnDestroy()
    {
        // A new delegate instance still unsubscribes, because delegate removal matches by target
        // and method.
        Provider.Instance.EventManager.PlayTurnEvent -= new EventManager.PlayTurnDelegate(TurnHandler);
        Provider.Instance.EventManager.OnCloseMenu -= CloseMenu;
    }

    void TurnHandler(int id)
    {
        // Only the local player's turn closes the menu; other players' turns leave it open.
        if (id == Singleton<PlayerHolder>.Instance.userInfo.id)
        {
            CloseMenu();
        }
    }

    private void CloseMenu()
    {
        // _menu is optional; with none assigned, closing does nothing.
        if (_menu != null)
        {
            _menu.SetActive(false);
        }
    }

    public void Click()
    {
        switch (buttonIdent)
        {
            case MenuButtonIdent.Achievements:
                // Achievements, HandHistory and Profile all request the profile and differ only in
                // the ProfilePage stored on the popup manager before the request.
                Singleton<PopupViewManager>.Instance.profilePage = ProfilePage.Achievement;
                Provider.Instance.ConnectionManager.GetProfile();
                CloseMenu();
                break;
            case MenuButtonIdent.BuyChips:
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.BuyChips, WindowState.BuyChips);
                CloseMenu();
                break;
            case MenuButtonIdent.BuyVIP:
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.BuyChips, WindowState.BuyVip);
                CloseMenu();
                break;
            case MenuButtonIdent.CreateClub:
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ProClubManager_StartPage);
                CloseMenu();
                break;
            case MenuButtonIdent.FunPage:
                // Opens an external web page through the platform.
                Application.OpenURL("https://www.facebook.com/ExampleFanPage");
                CloseMenu();
                break;
            case MenuButtonIdent.HandHistory:
                Singleton<PopupViewManager>.Instance.profilePage = ProfilePage.Combinations;
                Provider.Instance.ConnectionManager.GetProfile();
                CloseMenu();
                break;
            case MenuButtonIdent.Sound:
                // Any state other than PlayAll switches to PlayAll; this case leaves the menu
                // open.
                if (Singleton<AudioManager>.Instance.State == AudioState.PlayAll)
                {
                    Singleton<AudioManager>.Instance.State = AudioState.MuteAll;
                }
                else
                {
                    Singleton<AudioManager>.Instance.State = AudioState.PlayAll;
                }
                break;
            case MenuButtonIdent.Subscribe:
                // Subscribe has no action and keeps the menu open.
                break;
            case MenuButtonIdent.Support:
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SendSupportTicket);
                CloseMenu();
                break;
            case MenuButtonIdent.CloseMenu:
                CloseMenu();
                break;
            case MenuButtonIdent.Leaderboard:
                Provider.Instance.ApplicationManager.SendLeaderBoard(true);
                CloseMenu();
                break;
            case MenuButtonIdent.Options:
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.Options, WindowState.HelpSupport);
                CloseMenu();
                break;
            case MenuButtonIdent.Profile:
                Singleton<PopupViewManager>.Instance.profilePage = ProfilePage.Profile;
                Provider.Instance.ConnectionManager.GetProfile();
                CloseMenu();
                break;
            default:
                break;
        }
    }
}
