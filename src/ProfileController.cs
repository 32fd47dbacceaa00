/*
 * Drives the profile popup: it shows one of five pages at a time, ticks the matching toggle, and
 * sets the VIP purchase buttons for the window state. InitMessage, the popup entry point, first
 * shows the page stored in PopupViewManager.profilePage and then applies the state. While enabled
 * it listens to EventManager and keeps the balance, VIP level and buddy flag of the viewed profile
 * (PlayerHolder.userProfile) in step with server events. OnDisable removes the same handlers, so
 * the two methods must change together.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ProfileController : SingletonCustom<ProfileController>, IPopUpMsg
{
    #region Pages
    [SerializeField]
    private Profile_Page _profile;
    [SerializeField]
    private GameObject _gifts;
    [SerializeField]
    private GameObject _achements;
    [SerializeField]
    private GameObject _combinations;
    [SerializeField]
    private GameObject _buddy;

    #endregion

    #region Toggles
    public Toggle ProfileToggle, AchievementToggle, GiftToggle, CombinationsToggle, BuddiesToggle;
    #endregion

    public Canvas UIObject;


    /// <summary>
    /// Page currently shown; it is null until the first InitPage call, hence the null checks before
    /// hiding it.
    /// </summary>
    private GameObject _currentPage;

    public bool chipsInit = false;

    public OpenChipsShop tempChipsData;

    private void Start ()
    {
        // Gives the canvas the scene camera from ApplicationManager, which the canvas uses in
        // camera or world render modes.
        UIObject.worldCamera = Provider.Instance.ApplicationManager.SceneCamera;
    }

    private void OnEnable()
    {
        Provider.Instance.EventManager.OnBuddyStateUpdate += UpdateBuddy;
        Provider.Instance.EventManager.OnUserBallanseUpdate += UserBallaceUpdate;
        Provider.Instance.EventManager.OnUserVipUpdate += UserVipUpdate;
    }

    private void OnDisable()
    {
        Provider.Instance.EventManager.OnBuddyStateUpdate -= UpdateBuddy;
        Provider.Instance.EventManager.OnUserBallanseUpdate -= UserBallaceUpdate;
        Provider.Instance.EventManager.OnUserVipUpdate -= UserVipUpdate;
    }

    /// <summary>
    /// Adds amount as a change, not as a new total: a balance of 1000 with amount -250 becomes 750.
    /// It applies only when the id, compared as text, is the viewed profile's.
    /// </summary>
    private void UserBallaceUpdate(string useId, decimal amount)
    {
        if (Singleton<PlayerHolder>.Instance.userProfile.info.id.ToString() == useId)
        {
            Singleton<PlayerHolder>.Instance.userProfile.info.balance += amount;
        }
    }

    private void UserVipUpdate(string userId, string vipStatus)
    {
        if (Singleton<PlayerHolder>.Instance.userProfile.info.id.ToString() == userId)
        {
            // vipStatus must be a whole number; Int32.Parse throws on any other text.
            Singleton<PlayerHolder>.Instance.userProfile.info.vip = Int32.Parse(vipStatus);
        }
    }

    private void UpdateBuddy(string playerId, string targetId, bool add)
    {
        // Sets the viewed profile's buddy flag to add when playerId matches its id.
        if (playerId == Singleton<PlayerHolder>.Instance.userProfile.info.id.ToString())
        {
            if (add)
            {
                Singleton<PlayerHolder>.Instance.userProfile.buddy = true;
            }
            else
            {
                Singleton<PlayerHolder>.Instance.userProfile.buddy = false;
            }
        }
    }

    #region Public Methods -
    public void InitMessage(WindowState state, params string[] msg)
    {
        // Showing the page first means the tab chosen before opening (for example by OpenProfile)
        // is visible whatever the state.
        InitPage(Singleton<PopupViewManager>.Instance.profilePage);

        switch (state)
        {
            case WindowState.ProFile:
                if (_profile.buyVipSelfButton != null)
                {
                    _profile.buyVipSelfButton.gameObject.SetActive(false);
                }
                if (_profile.buyVipUsersButton != null)
                {
                    _profile.buyVipUsersButton.gameObject.SetActive(false);
                }
                break;
            // For another player's profile the self button is hidden, and the buy-VIP-for-user
            // button appears only when the viewed user's vip is 0 or below. States other than
            // these two leave both buttons untouched.
            case WindowState.Profile_Player:
                if (_profile.buyVipSelfButton != null)
                {
                    _profile.buyVipSelfButton.gameObject.SetActive(false);
                }
                if (_profile.buyVipUsersButton != null)
                {
                    if (Singleton<PlayerHolder>.Instance.userProfile.info.vip > 0)
                    {
                        _profile.buyVipUsersButton.gameObject.SetActive(false);
                    }
                    else
                    {
                        _profile.buyVipUsersButton.gameObject.SetActive(true);
                    }

                }
                break;
        }
    }

    public void InitPage(ProfilePage page)
    {
        // Each case hides the previous page, makes its own page current and active, and ticks its
        // toggle, so pages swap one for another; an unknown page changes nothing.
        switch (page)
        {
            case ProfilePage.Profile:
                if (_currentPage != null)
                {
                    _currentPage.SetActive(false);
                }

                _currentPage = _profile.gameObject;
                _currentPage.SetActive(true);

                ProfileToggle.isOn = true;
                break;
            case ProfilePage.Gifts:
                if (_currentPage != null)
                {
                    _currentPage.SetActive(false);
                }

                _currentPage = _gifts;
                _currentPage.SetActive(true);

                GiftToggle.isOn = true;
                break;
            case ProfilePage.Combinations:
                if (_currentPage != null)
                {
                    _currentPage.SetActive(false);
                }

                _currentPage = _combinations;
                _currentPage.SetActive(true);

                CombinationsToggle.isOn = true;
                break;
            case ProfilePage.Achievement:
                if (_currentPage != null)
                {
                    _currentPage.SetActive(false);
                }

                _currentPage = _achements;
                _currentPage.SetActive(true);

                AchievementToggle.isOn = true;
                break;
            case ProfilePage.Buddy:
                if (_currentPage != null)
                {
                    _currentPage.SetActive(false);
                }

                _currentPage = _buddy;
                _currentPage.SetActive(true);

                BuddiesToggle.isOn = true;
                break;
            default:
                break;
        }
    }


    #endregion

    private void SetButtonPosition()
    {
    }
}
