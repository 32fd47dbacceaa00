/*
 * A single in-game menu that sends each menu button to a popup, a profile request, the store or an
 * external page, and opens or closes itself by playing the "Open" and "Close" clips on its
 * Animation component. Start subscribes to event-manager and connection-manager events, and
 * OnDestroy removes them. Those handlers reopen the menu, hide the panel when sleep begins, and
 * react to turn, leave-room and winner events. Almost every action ends in SetActive(false), which
 * plays Close and turns off interactable on every entry in buttons. PopupViewManager, PlayerHolder
 * and the InApp manager are shared singletons read and written along the way.
 */
using UnityEngine;
using UnityEngine.UI;
using iCore;

/// <summary>
/// Single-instance menu: a second copy destroys its own GameObject in Awake.
/// </summary>
public class MenuButtonController : MonoBehaviour
{
    public Button[] buttons;
    /// <summary>
    /// Read through Instance; only the first copy to reach Awake is stored here.
    /// </summary>
    private static MenuButtonController instance;
    public Animation animationController;
    public GameObject settingsPanel;
    public GameObject background;
    public GameObject exitButton;

    public static MenuButtonController Instance
    {
        get
        {
            return MenuButtonController.instance;
        }
    }

    public bool isActive
    {
        get
        {
            // Follows settingsPanel's own active flag only, not its parents or how far the Open or
            // Close animation has played.
            return this.settingsPanel.activeSelf;
        }
    }

    private void Awake()
    {
        if (MenuButtonController.instance != null)
            Object.Destroy(this.gameObject);
        else
            MenuButtonController.instance = this;
    }

    private void Start()
    {
        // If the panel starts open, playing Open from time 1 jumps the animation to its opened
        // pose.
        if (this.isActive)
        {
            this.animationController["Open"].time = 1f;
            this.animationController.Play("Open");
        }
        // Every handler added here is removed in OnDestroy; add and remove new ones in pairs.
        Provider.Instance.EventManager.OnShowPopup += new EventManager.OnActionBool(this.SetInteactiveState);
        Provider.Instance.EventManager.OnSleep += new EventManager.OnActionBool(this.OnSleepHandler);
        Provider.Instance.EventManager.PlayTurnEvent += new EventManager.PlayTurnDelegate(this.PlayTurnEvent);
        Provider.Instance.EventManager.OnMenu += new EventManager.OnActionBool(this.OnMenu);
        Provider.Instance.ConnectionManager.LeaveRoomEvent += new ConnectionManager.RequesttDelegate(this.LeaveRoomEvent);
        Provider.Instance.EventManager.OnPlayState += new EventManager.PlayStepDelegate(this.OnPlayStateHandler);
    }

    private void OnDestroy()
    {
        Provider.Instance.EventManager.OnShowPopup -= new EventManager.OnActionBool(this.SetInteactiveState);
        Provider.Instance.EventManager.OnSleep -= new EventManager.OnActionBool(this.OnSleepHandler);
        Provider.Instance.EventManager.PlayTurnEvent -= new EventManager.PlayTurnDelegate(this.PlayTurnEvent);
        Provider.Instance.EventManager.OnMenu -= new EventManager.OnActionBool(this.OnMenu);
        Provider.Instance.ConnectionManager.LeaveRoomEvent -= new ConnectionManager.RequesttDelegate(this.LeaveRoomEvent);
        Provider.Instance.EventManager.OnPlayState -= new EventManager.PlayStepDelegate(this.OnPlayStateHandler);
    }

    /// <summary>
    /// Handlers that close the menu themselves are followed by another close call, so Close is
    /// played twice.
    /// </summary>
    public void OnButtonClick(GameObject button)
    {
        // The clicked object must carry a MenuButton component, or reading m_name throws. A name
        // without a case here only closes the menu.
        switch (button.GetComponent<MenuButton>().m_name)
        {
            case MenuButtonName.Achievements:
                this.OnAchievementsClick();
                break;
            case MenuButtonName.Back:
                this.OnBackClick();
                break;
            case MenuButtonName.BuyChips:
                this.OnBuyChipsClick();
                break;
            case MenuButtonName.OpenProfile:
                this.OnOpenProfileClick();
                break;
            case MenuButtonName.Settings:
                this.OnSettingsClick();
                break;
            case MenuButtonName.Support:
                this.OnSupportClick();
                break;
            case MenuButtonName.BuyVip:
                // Unlike OnBuyChipsClick, this case opens the store popup without checking whether
                // the in-app manager is initialized.
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.BuyChips, WindowState.BuyVip);
                break;
        }
        this.SetActive(false);
    }

    public void OnBackClick()
    {
        this.SetActive(false);
    }

    public void OnOpenProfileClick()
    {
        // The page choice is stored on PopupViewManager before the profile request.
        // OnAchievementsClick makes the same request, so the two differ only in this field.
        Singleton<PopupViewManager>.Instance.profilePage = ProfilePage.Profile;
        Provider.Instance.ConnectionManager.GetProfile();
        this.SetActive(false);
    }

    public void OnBuyChipsClick()
    {
        // Without an initialized store it asks for Init and sets a flag, likely so the purchase
        // window opens once it is ready.
        if (Provider.Instance.InAppManager.IsInitialized())
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.BuyChips, WindowState.BuyChips);
        }
        else
        {
            StartScreenUserData.Instance.openBeforeInitInApp = true;
            Provider.Instance.InAppManager.Init();
        }
        this.SetActive(false);
    }

    public void OnAchievementsClick()
    {
        Singleton<PopupViewManager>.Instance.profilePage = ProfilePage.Achievement;
        Provider.Instance.ConnectionManager.GetProfile();
        this.SetActive(false);
    }

    public void OnCreateClubClick()
    {
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ProClubManager_StartPage);
        this.SetActive(false);
    }

    public void OnSupportClick()
    {
        // Opens the first facebook entry with a non-empty page url; with none, just closes the
        // menu.
        if (Singleton<ConfigurationData>.Instance.pokerConfiguration.apps.apps.Count > 0)
        {
            foreach (ConfigurationData.Apps.App app in Singleton<ConfigurationData>.Instance.pokerConfiguration.apps.apps)
            {
                // The network name must match "facebook" exactly, since the comparison is ordinal
                // and case-sensitive.
                if (app.network == "facebook" && !string.IsNullOrEmpty(app.page_url))
                {
                    Application.OpenURL(app.page_url);
                    break;
                }
            }
        }
        this.SetActive(false);
    }

    public void OnSettingsClick()
    {
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.Settings);
        this.SetActive(false);
    }

    private void ShowAllButton()
    {
    }

    private void HideAllButtons()
    {
    }

    public void HidePanel()
    {
        // Deactivates the objects directly, with no Close animation and no change to the buttons'
        // interactable state.
        this.background.SetActive(false);
        this.settingsPanel.SetActive(false);
    }

    /// <summary>
    /// Opening shows the exit button only in Room, AllIn, Play, Fold or SitIn states. Both
    /// directions set the buttons' interactable to match.
    /// </summary>
    private void SetActive(bool enable)
    {
        if (enable)
        {
            this.animationController.Play("Open");
            // Any other user state hides the exit button, so the same menu offers leaving only
            // while the user is in one of these states.
            if (Singleton<PlayerHolder>.Instance.userState == UserState.Room || Singleton<PlayerHolder>.Instance.userState == UserState.AllIn || Singleton<PlayerHolder>.Instance.userState == UserState.Play || Singleton<PlayerHolder>.Instance.userState == UserState.Fold || Singleton<PlayerHolder>.Instance.userState == UserState.SitIn)
                this.exitButton.SetActive(true);
            else
                this.exitButton.SetActive(false);
        }
        else
            this.animationController.Play("Close");
        // The button loop runs in both directions, so while the menu is closed none of its buttons
        // accept clicks, even if they are still visible.
        for (int index = 0; index < this.buttons.Length; ++index)
            this.buttons[index].interactable = enable;
    }

    private void SetInteactiveState(bool enable)
    {
    }

    private void OnSleepHandler(bool sleep)
    {
        // Only the start of sleep acts. Waking does nothing, and the panel stays hidden until
        // something opens the menu again.
        if (!sleep)
            return;
        this.ShowAllButton();
        this.HidePanel();
    }

    private void PlayTurnEvent(int userId)
    {
        // Ignored when there is no player controller at the table.
        if (!(SingletonCustom<RoomGameManager>.Instance.playerController != null))
            return;
        // Compares the turn's user id with the local user's id from PlayerHolder. For example, a
        // turn for id 42 when the local id is 42 takes the HideAllButtons branch.
        if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
            this.HideAllButtons();
        else
            this.ShowAllButton();
    }

    /// <summary>
    /// Always opens, whatever value open has.
    /// </summary>
    private void OnMenu(bool open)
    {
        this.SetActive(true);
    }

    private void LeaveRoomEvent(RequestStatus status)
    {
        // Failed or pending leave requests are ignored, and only an OK status reaches
        // ShowAllButton.
        if (status != RequestStatus.OK)
            return;
        this.ShowAllButton();
    }

    private void OnPlayStateHandler(PlayStep step)
    {
        // Every play step other than Winner returns here without changing anything.
        if (step != PlayStep.Winner)
            return;
        this.ShowAllButton();
    }

    public void OnExitClick()
    {
        // The leave request is sent and the menu closes at once, without waiting for the result.
        // The result arrives later through LeaveRoomEvent.
        Provider.Instance.ConnectionManager.GetLeaveRoom();
        this.SetActive(false);
    }
}
