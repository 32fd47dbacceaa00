/*
 * Fills the profile page from PlayerHolder.userProfile, the profile being viewed, and compares its
 * id with userInfo, the signed-in user, to choose between own-profile and other-player controls.
 * Start fills every field once through InitProfileData and prepares the gift button. While
 * enabled, the page also listens for balance events and redraws the money text a frame later.
 * UpdateName validates an edited name, sends it to the server, then copies it to the start screen,
 * news, occupied seats and the game's player list. Profile_Page.Instance points at the most
 * recently awakened page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Profile_Page : MonoBehaviour
{
    public Transform buttonBlock;

    public Transform buyVipUsersButton;
    public Transform buyVipSelfButton;

    #region Private fields

    /// <summary>
    /// Only SendGift has setup work in SetupButtonData; the other values fall through with nothing
    /// to do.
    /// </summary>
    enum Button
    {
        SendGift,
        SendChips,
        Invite,
        Pvp,
    }

    [SerializeField]
    private Text uid;
    [SerializeField]
    private Text money;
    [SerializeField]
    private Text level;
    [SerializeField]
    private Text expa;
    [SerializeField]
    private Slider expirienceSlider;
    [SerializeField]
    private Text gaine;
    [SerializeField]
    private Text chips;
    [SerializeField]
    private Text statText1;
    [SerializeField]
    private Text winsAmount;
    [SerializeField]
    private Text achievements;
    [SerializeField]
    private GameObject vip;
    [SerializeField]
    private Sprite[] vipIcons;
    [SerializeField]
    private Text memberSitngo;
    [SerializeField]
    private Text winnerSitngo;
    [SerializeField]
    private GameObject photo;
    public GameObject openBuyChips;
    [SerializeField]
    private OpenChipsShop openGiftShopButton;
    [SerializeField]
    private LoginWithFacebook loginWithFacebookButton;
    [SerializeField]
    private InputField userName;
    [SerializeField]
    private string profileName;
    public  List<Sprite> flags = new List<Sprite>();
    [SerializeField]
    private Image flag;
    #endregion

    #region Public fields
    #endregion

    #region Singletons
    public static Profile_Page Instance;
    #endregion

    #region MonoBehaviours
    private void Awake()
    {
        Instance = this;
    }
    private void Start()
    {
        InitProfileData();

        // A one-element array holds the default enum value, SendGift, so this call prepares only
        // the gift shop button.
        Button[] buttons = new Button[1];
        InitButtonData(buttons);
    }
    private void OnEnable()
    {
        // Text sizes are refitted after the frame ends, once the newly enabled layout is in place.
        StartCoroutine(waitForUpdatingCanvas());
        Provider.Instance.EventManager.OnUserBallanseUpdate += UserBallaceUpdate;
        Provider.Instance.EventManager.OnUserVipUpdate += OnUserVipUpdate;
    }

    public IEnumerator waitForUpdatingCanvas()
    {
        yield return new WaitForEndOfFrame();
        TextFitter.instance.UpdateFitter();
    }

    private void OnDisable()
    {
        Provider.Instance.EventManager.OnUserBallanseUpdate -= UserBallaceUpdate;
        Provider.Instance.EventManager.OnUserVipUpdate -= OnUserVipUpdate;
    }

    private void UserBallaceUpdate(string useId, decimal amount)
    {
        if (Singleton<PlayerHolder>.Instance.userProfile.info.id.ToString() == useId)
        {
            // The coroutine is started by name, so renaming UpdateBallance requires changing this
            // string.
            StartCoroutine("UpdateBallance");
        }
    }

    private IEnumerator UpdateBallance()
    {
        // Reading after the frame ends picks up any balance change made in this frame by another
        // handler of the same event, such as ProfileController adding the amount.
        yield return new WaitForEndOfFrame();
        // A zero balance shows a plain 0; any other value goes through ConvertMoney as text.
        money.text = Singleton<PlayerHolder>.Instance.userProfile.info.balance == 0 ? "0" : Provider.Instance.Helper.ConvertMoney(Singleton<PlayerHolder>.Instance.userProfile.info.balance.ToString());
    }

    /// <summary>
    /// VIP events are received here, but the page's VIP icon is not redrawn.
    /// </summary>
    private void OnUserVipUpdate(string userId, string vipStatus)
    {
    }
    #endregion

    #region Public Methods
    private void InitProfileData()
    {
        if (photo != null)
        {
            // The photo loads asynchronously into the photo object through DataLoadManager's
            // coroutine.
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(Singleton<PlayerHolder>.Instance.userProfile.info.photo, photo));
        }

        if (userName != null && Singleton<PlayerHolder>.Instance.userProfile.info.name.Split(' ').Length > 0)
        {
            // Only the part before the first space is kept: a name of Ann Lee shows Ann, and
            // profileName stores it for OnStartEditName.
            profileName = Singleton<PlayerHolder>.Instance.userProfile.info.name.Split(' ')[0];
            if (Singleton<PlayerHolder>.Instance.userProfile.info.id != Singleton<PlayerHolder>.Instance.userInfo.id)
            {
                userName.text = Singleton<PlayerHolder>.Instance.userProfile.info.name.Split(' ')[0];
            }
            else
            {
                userName.text = Singleton<PlayerHolder>.Instance.userProfile.info.name.Split(' ')[0];
            }
        }

        if (uid != null)
        {
            uid.text = Singleton<PlayerHolder>.Instance.userProfile.info.facebookId;
        }
        if (flag != null)
        {
            var country = Singleton<PlayerHolder>.Instance.userProfile.info.country;

            // country is read as a code before a | separator. For us|x the flag is the sprite
            // named us in any letter case; without a match, Find yields null and the sprite is
            // cleared. With no separator the flag is hidden.
            if (country.Contains("|"))
            {
                string nameFlag = Singleton<PlayerHolder>.Instance.userProfile.info.country.Substring(0,Singleton<PlayerHolder>.Instance.userProfile.info.country.IndexOf("|"));
                if (!string.IsNullOrEmpty(nameFlag))
                {
                    flag.sprite = flags.Find(pred => pred.name.ToUpper() == nameFlag.ToUpper());
                }
            }
            else
            {
                flag.gameObject.SetActive(false);
            }
        }


        if (money != null)
        {
            money.text = Singleton<PlayerHolder>.Instance.userProfile.info.balance == 0 ? "0" : Provider.Instance.Helper.ConvertMoney(Singleton<PlayerHolder>.Instance.userProfile.info.balance.ToString());
        }

        if (level != null)
        {
            // Levels are numbered from 1 while the list is zero-based, so level 3 takes its name
            // from entry 2.
            level.text = Singleton<PlayerHolder>.Instance.userProfile.info.level.ToString() + "  " + Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userProfile.info.level - 1].name;
        }

        if (expa != null)
        {
            // Below the top level, the goal is the XP of the next entry: level 2 with 150 XP and
            // entry 2 at 300 XP shows 150/300 XP and a slider of 0.5. At the top level, where
            // level equals the list count, the slider is full and only the raw XP is shown.
            if (Singleton<PlayerHolder>.Instance.userProfile.info.level != Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels.Count)
            {
                int exp = Singleton<PlayerHolder>.Instance.userProfile.info.experience;
                int nextLevelXp = Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userProfile.info.level].xp;

                if (expa != null)
                {
                    expa.text = exp.ToString() + "/" + nextLevelXp.ToString() + " XP";
                }

                if (expirienceSlider != null)
                {
                    expirienceSlider.value = (float)exp / nextLevelXp;
                }
            }
            else
            {
                if (expirienceSlider != null)
                {
                    expirienceSlider.value = 1;
                }
                if (expa != null)
                {
                    expa.text = Singleton<PlayerHolder>.Instance.userProfile.info.experience.ToString();
                }
            }
        }


        // On someone else's profile the gift button shows, while buying chips, Facebook login and
        // name editing are off. On your own profile buying chips shows, and login and editing are
        // allowed only when the saved LoginType is 2. That is false when the key is missing,
        // because GetInt then returns 0.
        if (Singleton<PlayerHolder>.Instance.userProfile.info.id != Singleton<PlayerHolder>.Instance.userInfo.id)
        {
            openGiftShopButton.transform.gameObject.SetActive(true);
            openBuyChips.SetActive(false);
            loginWithFacebookButton.gameObject.SetActive(false);
            userName.interactable = false;
        }
        else
        {
            openGiftShopButton.transform.gameObject.SetActive(false);
            openBuyChips.SetActive(true);
            loginWithFacebookButton.gameObject.SetActive(PlayerPrefs.GetInt("LoginType") == 2);
            userName.interactable = PlayerPrefs.GetInt("LoginType") == 2;
        }

        if (memberSitngo != null)
        {
            // Missing common stats show zeros, with 0 Wins as the win-count fallback.
            if (Singleton<PlayerHolder>.Instance.userProfile.stats.common != null)
            {
                memberSitngo.text = Singleton<PlayerHolder>.Instance.userProfile.stats.common.sitngo_games.ToString();
            }
            else
            {
                memberSitngo.text = "0";
            }
        }

        if (winnerSitngo != null)
        {
            if (Singleton<PlayerHolder>.Instance.userProfile.stats.common != null)
            {
                winnerSitngo.text = Singleton<PlayerHolder>.Instance.userProfile.stats.common.sitngo_wins.ToString();
            }
            else
            {
                winnerSitngo.text = "0";
            }
        }

        if (vip != null)
        {
            if (Singleton<PlayerHolder>.Instance.userProfile.info.vip != 0)
            {
                vip.SetActive(true);
            }
            else
            {
                vip.SetActive(false);
            }
        }

        if (statText1 != null)
        {
            if (Singleton<PlayerHolder>.Instance.userProfile.stats.common != null)
            {
                statText1.text = Singleton<PlayerHolder>.Instance.userProfile.stats.common.games.ToString();
            }
            else
            {
                statText1.text = "0";
            }
        }

        if (winsAmount != null)
        {
            if (Singleton<PlayerHolder>.Instance.userProfile.stats.common != null)
            {
                winsAmount.text = Singleton<PlayerHolder>.Instance.userProfile.stats.common.wins.ToString();
            }
            else
            {
                winsAmount.text = "0 Wins";
            }
        }

        if (chips != null)
        {
            // A zero maximum shows 0; otherwise the negated value is formatted by ConvertMoney
            // with the arguments 9 and true.
            chips.text = Singleton<PlayerHolder>.Instance.userProfile.info.max_amount == 0 ? "0" : Provider.Instance.Helper.ConvertMoney(-Singleton<PlayerHolder>.Instance.userProfile.info.max_amount, 9, true);
        }

        if (gaine != null)
        {
            if (Singleton<PlayerHolder>.Instance.userProfile.stats.common != null)
            {
                // A formatted maximum gain that is a single character long is shown as 0.
                gaine.text = Provider.Instance.Helper.ConvertMoney(-Singleton<PlayerHolder>.Instance.userProfile.stats.common.max_gain, 9, true).Length != 1 ? Provider.Instance.Helper.ConvertMoney(-Singleton<PlayerHolder>.Instance.userProfile.stats.common.max_gain, 9, true) : "0";
            }
            else
            {
                gaine.text = "0";
            }
        }

        if (achievements != null)
        {
            // Shows earned achievements against all known ones, for example 12/40.
            achievements.text = Singleton<PlayerHolder>.Instance.userProfile.achievements.Count.ToString() + "/" + Singleton<DirectoryHolder>.Instance.achievements.achievements.Count.ToString();
        }

        if (vip != null)
        {
            if (Singleton<PlayerHolder>.Instance.userProfile.info.vip != 0)
            {
                vip.SetActive(true);
                Debug.LogError("index " + Singleton<PlayerHolder>.Instance.userProfile.info.vip);
                // VIP levels start at 1, so vip 2 shows the second icon; this block also overrides
                // the earlier vip toggle.
                vip.GetComponent<Image>().sprite = vipIcons[Singleton<PlayerHolder>.Instance.userProfile.info.vip - 1];
            }
            else
            {
                vip.SetActive(false);
            }
        }
        // The request loader is switched off once the page is filled.
        Singleton<PopupViewManager>.Instance.OpenRequestLoader(false);
    }

    public void OnStartEditName()
    {
        userName.ActivateInputField();
        // Restores the stored first name into the field when editing starts.
        userName.text = profileName;
    }

    public void UpdateName(string name)
    {
        // A rejected name, empty or containing a space, puts back the signed-in user's first name
        // and shows a message without contacting the server.
        if (name == string.Empty)
        {
            userName.text = Singleton<PlayerHolder>.Instance.userInfo.userName.Split(' ')[0];
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null,"Incorrect name!");
            return;
        }
        if (name.Contains(" "))
        {
            userName.text = Singleton<PlayerHolder>.Instance.userInfo.userName.Split(' ')[0];
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null,"Incorrect name! Remove space!");
            return;
        }

        userName.text = name.Split(' ')[0];

        // The fitter must resize the field before its width is measured; a width over 310 units
        // counts as too long and is reverted.
        TextFitter.instance.UpdateFitter();

        if (userName.GetComponent<RectTransform>().sizeDelta.x > 310)
        {
            Debug.Log(userName.GetComponent<RectTransform>().sizeDelta.x);
            userName.text = Singleton<PlayerHolder>.Instance.userInfo.userName.Split(' ')[0];
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null,"Incorrect name! Your name is too long!");

            return;
        }

        // Only after all checks pass is the new name sent, then mirrored into the other views that
        // show it.
        Provider.Instance.ConnectionManager.UpdateProfile(name);

        if (StartScreenUserData.Instance != null)
        {
            StartScreenUserData.Instance.userName.text = name;
        }

        // profileName still holds the old name here, so news titles can replace old with new
        // before profileName is overwritten below.
        ViewNews.Instance.UpdateNewsTitleName(name, profileName);
        Debug.LogError("New - " + name + " ___ Old - " + profileName);
        if (SingletonCustom<RoomGameManager>.Instance != null)
        {
            // Renames only active seats whose UserViewController belongs to the signed-in user.
            foreach (var item in SingletonCustom<RoomGameManager>.Instance.placesGame)
            {
                if (item.rootObject.activeSelf)
                {
                    UserViewController uvc = item.rootObject.GetComponent<UserViewController>();
                    if (uvc != null && uvc.userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        uvc.myName.text = name;
                    }
                }
            }
        }

        profileName = name;

        if (Singleton<PlayerHolder>.Instance.userProfile.info.id != Singleton<PlayerHolder>.Instance.userInfo.id)
        {
            userName.text = name.Split(' ')[0];
        }
        else
        {
            userName.text = name.Split(' ')[0];
        }

        // Spaces were rejected above, so the first word split off is the whole name.
        Singleton<PlayerHolder>.Instance.userInfo.userName = name.Split(' ')[0];

        // Updates the signed-in player's entry in the current game, if a game exists and the
        // player is listed in it.
        if (Singleton<PlayerHolder>.Instance.gameInfo != null && Singleton<PlayerHolder>.Instance.gameInfo.players.FindAll(pred => pred.id == Singleton<PlayerHolder>.Instance.userInfo.id).Count > 0)
        {
            Singleton<PlayerHolder>.Instance.gameInfo.players.Find(pred => pred.id == Singleton<PlayerHolder>.Instance.userInfo.id).userName = name.Split(' ')[0];
        }

        TextFitter.instance.UpdateFitter();
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Runs SetupButtonData for each given button in order.
    /// </summary>
    void InitButtonData(params Button[] buttons)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            SetupButtonData(buttons[i]);
        }
    }
    void SetupButtonData(Button button)
    {
        switch (button)
        {
            case Button.SendGift:
                // The gift shop target is the viewed profile, with its full name rather than the
                // first word shown on the page.
                openGiftShopButton.playerId = Singleton<PlayerHolder>.Instance.userProfile.info.id.ToString();
                openGiftShopButton.playerName = Singleton<PlayerHolder>.Instance.userProfile.info.name;
                break;
            case Button.SendChips:
                break;
            case Button.Invite:
                break;
            case Button.Pvp:
                break;
            default:
                break;
        }
    }
    #endregion
}
