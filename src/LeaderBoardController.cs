/*
 * Drives a paged leaderboard view. A tab choice in LoadTabData asks the connection manager for a
 * ranking, and the matching Set*Top callback parses the JSON with Newtonsoft, resets paging and
 * calls SendPage. SendPage cuts the first perPage entries with GetPageElements. For friends,
 * country and world it fills the userList frames directly, and for club it hands the page to
 * listeners through OnSendClubLeaderboard. LeftClick and RightClick are also bound to swipes. Each
 * slides the list by one row, refilling the freed edge frame from the ranking that curPageType
 * selects, with userIndex tracking the ranking index of the rightmost filled frame. A move ends
 * only after LeaderboardPage's static move-end event has fired three times, and then listeners are
 * told.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using Newtonsoft.Json;
using RalriRen;

public class LeaderBoardController : SingletonCustom <LeaderBoardController>
{
    public TabLeaderbordName curTad { get; private set; }
    private MoveDirection move;

    /// <summary>
    /// Raised by Move together with OnMoveActionEvent(true).
    /// </summary>
    public event EventHandler<FrameMove> OnMove;
    public event EventHandler<SetPage<FriendsLeaderboard.Friend>> OnSendFriendsLeaderboard;
    public event EventHandler<SetPage<CountryLeaderboard.Country>> OnSendCountryLeaderboard;
    public event EventHandler<SetPage<WorldLeaderboard.World>> OnSendWorldLeaderboard;
    public event EventHandler<SetPage<Buddies.Buddy>> OnSendBuddies;
    public event EventHandler<SetPage<ClubLeaderboard.Club>> OnSendClubLeaderboard;

    public GameObject root;
    public float speedMove = 10;

    /// <summary>
    /// Chooses which stored ranking LeftClick and RightClick read. Each Set*Top callback sets it,
    /// but neither click handler has a branch for Club.
    /// </summary>
    private PageType curPageType;
    private LeaderboardTabs[] tabs;

    public LeaderboardList userList;
    public FriendsLeaderboard friendsLeaderboard;
    public CountryLeaderboard countryLeaderboard;
    public WorldLeaderboard worldLeaderboard;
    public ClubLeaderboard clubLeaderboard;
    public LeaderboardFrame playerFrame;
    /// <summary>
    /// Becomes true only when SetupPlayerFrameFriends finds the current player in the friends
    /// ranking. The country and world versions never set it.
    /// </summary>
    private bool playetIsInit;

    [SerializeField]
    private SwipeController controller;

    /// <summary>
    /// Ranking index of the last filled frame. The visible window runs from userIndex - perPage + 1
    /// to userIndex, and the click handlers move it one step at a time.
    /// </summary>
    public int userIndex;
    /// <summary>
    /// Holds the length of the whole ranking, not of one page. RightClick uses it as the upper
    /// bound for userIndex.
    /// </summary>
    public int countInCurrentPage;

    /// <summary>
    /// Size of every array GetPageElements returns. LoadWorldPage and LoadCountryPage index
    /// userList.frames up to this count, so the list needs at least perPage frames.
    /// </summary>
    public int perPage = 4;

    /// <summary>
    /// Only ever set to 0 here, so GetPageElements always starts at the top of the ranking and slot
    /// indexes equal ranking indexes.
    /// </summary>
    private int page;
    /// <summary>
    /// Zero-based index of the last page, computed by GetPageCount when a ranking arrives.
    /// </summary>
    private int pageCount;
    /// <summary>
    /// Counts LeaderboardPage move-end reports until three have arrived.
    /// </summary>
    private int moveEndCounter = 0;
    /// <summary>
    /// Cleared in LeaderboardPage_OnMoveEnd. LeaderboardTopButtonController ignores tab clicks
    /// while this is true.
    /// </summary>
    public bool isMoving;

    private bool onlineSearch;

    [SerializeField]
    private GameObject invitePage;
    [SerializeField]
    private GameObject arrows;

    [Space]
    public Canvas UIObject;
    public System.Action OnInitDone;
    public bool openBeforeInitInApp;

    public System.Action OnStopFrameMove;

    [HideInInspector]
    public Vector3[] buttonsMask = new Vector3[5];
    [HideInInspector]
    public Vector3[] buddyButtonMask = new Vector3[5];

    public OpenSendChipsButton tempOpenSendChips;

    private Position position;

    private enum Position
    {
        Down,
        Up
    }

    /// <summary>
    /// Called at the end of Start, after the request loader is shown.
    /// </summary>
    private void InitDone()
    {
        if (OnInitDone != null)
            OnInitDone();
    }

    /// <summary>
    /// Each Send* method raises its event with this controller as sender and does nothing when no
    /// handler is attached. Within this class only the club one is raised, from SendPage.
    /// </summary>
    public void SendFriendsLeaderboard(SetPage<FriendsLeaderboard.Friend> e)
    {
        if (OnSendFriendsLeaderboard != null)
            OnSendFriendsLeaderboard(this, e);
    }

    public void SendCountryLeaderboard(SetPage<CountryLeaderboard.Country> e)
    {
        if (OnSendCountryLeaderboard != null)
            OnSendCountryLeaderboard(this, e);
    }

    public void SendWorldLeaderboard(SetPage<WorldLeaderboard.World> e)
    {
        if (OnSendWorldLeaderboard != null)
            OnSendWorldLeaderboard(this, e);
    }

    public void SendBuddies(SetPage<Buddies.Buddy> e)
    {
        if (OnSendBuddies != null)
            OnSendBuddies(this, e);
    }

    public void SendClubLeaderboard(SetPage<ClubLeaderboard.Club> e)
    {
        if (OnSendClubLeaderboard != null)
            OnSendClubLeaderboard(this, e);
    }

    /// <summary>
    /// The invite page and the arrows are set to opposite states here. If the invite page is
    /// already in the requested state nothing changes, and a null invitePage makes the call a
    /// no-op.
    /// </summary>
    public void EnableInvitePage(bool open)
    {
        if (invitePage== null)
            return;
        if (open)
        {
            if (!invitePage.activeSelf)
            {
                invitePage.SetActive(true);
                arrows.SetActive(false);
            }
        }
        else
        {
            if (invitePage.activeSelf)
            {
                invitePage.SetActive(false);
                arrows.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The swipe callbacks are assigned, not added, so enabling the object again replaces them
    /// instead of stacking duplicates.
    /// </summary>
    private void OnEnable()
    {
        LeaderboardPage.OnMoveEnd += LeaderboardPage_OnMoveEnd;
        controller.OnSwipeLeft = LeftClick;
        controller.OnSwipeRight = RightClick;
    }

    private void OnDisable()
    {
        // The event is static, so without this it would keep calling this controller after it is
        // disabled.
        LeaderboardPage.OnMoveEnd -= LeaderboardPage_OnMoveEnd;
    }

    /// <summary>
    /// ToStartPosition runs before any frame is filled, so each new page starts from the list's
    /// start layout. The position argument travels inside the SetPage object.
    /// </summary>
    private void SendPage(PageType type, FramePosition position)
    {
        userList.ToStartPosition();

        switch (type)
        {
            case PageType.Country:
                SetPage<CountryLeaderboard.Country> country = new SetPage<CountryLeaderboard.Country>(GetPageElements(countryLeaderboard.top_chips_country), position);
                LoadCountryPage(country);
                break;
            case PageType.Friends:
                SetPage<FriendsLeaderboard.Friend> friends = new SetPage<FriendsLeaderboard.Friend>(GetPageElements(friendsLeaderboard.top_chips_friends), position);
                LoadFriendsPage(friends);
                break;
            case PageType.World:
                SetPage<WorldLeaderboard.World> world = new SetPage<WorldLeaderboard.World>(GetPageElements(worldLeaderboard.top_chips_world), position);
                LoadWorldPage(world);
                break;
            case PageType.Club:
                // The club page goes to the LeaderboardPage at that position (SetupClubFrames),
                // which hides empty slots itself but does not unblock frames an earlier page blocked.
                foreach (LeaderboardFrame frame in userList.frames)
                    frame.ActivateBlock(true);
                SetPage<ClubLeaderboard.Club> club = new SetPage<ClubLeaderboard.Club>(GetPageElements(clubLeaderboard.top_chips_club), position);
                SendClubLeaderboard(club);
                break;
        }
    }

    public void LoadWorldPage(SetPage<WorldLeaderboard.World> leaderboard)
    {
        // An empty SetPage is ignored and leaves the frames as they were. Pages built by
        // GetPageElements are perPage long, with null padding.
        if (leaderboard.frame.Length > 0)
        {
            // Stores the full ranking length, which caps RightClick.
            countInCurrentPage = worldLeaderboard.top_chips_world.Length;

            for (int i = 0; i < leaderboard.frame.Length; i++)
            {
                var currentFrame = userList.frames[i];
                currentFrame.gameObject.SetActive(true);

                // Null slots are the padding GetPageElements adds past the end of the ranking.
                // Those frames stay active but get ActivateBlock(false).
                if (i < leaderboard.frame.Length && leaderboard.frame[i] != null)
                {
                    currentFrame.ActivateBlock(true);
                    currentFrame.my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard.frame[i].name, 10);
                    currentFrame.level.text = leaderboard.frame[i].rank;

                    currentFrame.user_id = leaderboard.frame[i].id.ToString();
                    // A zero balance is shown as the literal "0" and skips ConvertMoney.
                    currentFrame.balance.text = leaderboard.frame[i].balance == 0 ? "0" : Provider.Instance.Helper.ConvertMoney(leaderboard.frame[i].balance.ToString(), MoneyDisplayMode.MODE_SHORT_CUT);
                    // The photo loads as a coroutine on this controller, so the text fields are
                    // already set before the picture arrives.
                    StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard.frame[i].photo, currentFrame.photo));
                    currentFrame.playerPhoto = leaderboard.frame[i].photo;
                    currentFrame.ChangeState(LeaderboardFrame.State.WorldTop);
                    currentFrame.EnableBragButton(false);
                    // Ends as the index of the last non-null slot. For example, with perPage 4 and
                    // 10 entries ranked it becomes 3.
                    userIndex = i;

                    // The current player's own row gets DeactivateBragSendGift(false), and every
                    // other row gets true.
                    if (leaderboard.frame[i].id == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        currentFrame.DeactivateBragSendGift(false);
                    }
                    else
                    {
                        currentFrame.DeactivateBragSendGift(true);
                    }

                  
                }
                else
                {
                    currentFrame.ActivateBlock(false);
                }
            }
            // Fills playerFrame by searching the whole ranking, not just the shown page.
            SetupPlayerFrameWorld(worldLeaderboard.top_chips_world);
        }
    }

  

    /// <summary>
    /// Same steps as LoadWorldPage but over the country ranking, including the WorldTop frame state
    /// and the disabled brag button.
    /// </summary>
    public void LoadCountryPage(SetPage<CountryLeaderboard.Country> leaderboard)
    {
        if (leaderboard.frame.Length > 0)
        {
            countInCurrentPage = countryLeaderboard.top_chips_country.Length;

            for (int i = 0; i < leaderboard.frame.Length; i++)
            {
                var currentFrame = userList.frames[i];
                currentFrame.gameObject.SetActive(true);

                if (i < leaderboard.frame.Length && leaderboard.frame[i] != null)
                {
                    currentFrame.ActivateBlock(true);
                    currentFrame.my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard.frame[i].name, 10);
                    currentFrame.level.text = leaderboard.frame[i].rank;

                    currentFrame.user_id = leaderboard.frame[i].id.ToString();
                    currentFrame.balance.text = leaderboard.frame[i].balance == 0 ? "0" : Provider.Instance.Helper.ConvertMoney(leaderboard.frame[i].balance.ToString(), MoneyDisplayMode.MODE_SHORT_CUT);
                    StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard.frame[i].photo, currentFrame.photo));
                    currentFrame.playerPhoto = leaderboard.frame[i].photo;
                    currentFrame.ChangeState(LeaderboardFrame.State.WorldTop);
                    currentFrame.EnableBragButton(false);
                    userIndex = i;

                    if(leaderboard.frame[i].id == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        currentFrame.DeactivateBragSendGift(false);
                    }
                    else
                    {
                        currentFrame.DeactivateBragSendGift(true);
                    }

                   
                }
                else
                {
                    currentFrame.ActivateBlock(false);
                }
            }
            SetupPlayerFrameCountry(countryLeaderboard.top_chips_country);
        }
    }

    /// <summary>
    /// Unlike the world and country loaders, this loops over every frame in the list. Frames past
    /// the page's slots are therefore blocked instead of left as they were. Rows use FriendActive
    /// and an enabled brag button.
    /// </summary>
    public void LoadFriendsPage(SetPage<FriendsLeaderboard.Friend> leaderboard)
    {
        if (leaderboard.frame.Length > 0)
        {
            countInCurrentPage = friendsLeaderboard.top_chips_friends.Length;

            for (int i = 0; i < userList.frames.Count; i++)
            {
                var currentFrame = userList.frames[i];
                currentFrame.gameObject.SetActive(true);

                if (i < leaderboard.frame.Length && leaderboard.frame[i] != null)
                {
                    currentFrame.ActivateBlock(true);
                    currentFrame.my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard.frame[i].name, 10);
                    currentFrame.level.text = leaderboard.frame[i].rank;

                    currentFrame.user_id = leaderboard.frame[i].id.ToString();
                    currentFrame.balance.text = leaderboard.frame[i].balance == 0 ? "0" : Provider.Instance.Helper.ConvertMoney(leaderboard.frame[i].balance.ToString(), MoneyDisplayMode.MODE_SHORT_CUT);
                    StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard.frame[i].photo, currentFrame.photo));
                    currentFrame.playerPhoto = leaderboard.frame[i].photo;
                    currentFrame.ChangeState(LeaderboardFrame.State.FriendActive);
                    userIndex = i;
                    currentFrame.EnableBragButton(true);
                    if (leaderboard.frame[i].id == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        currentFrame.DeactivateBragSendGift(false);
                    }
                    else
                    {
                        currentFrame.DeactivateBragSendGift(true);
                        // For other players the facebook field sets the brag flag: any value but
                        // "1" gives DeactivetaBrag(false), and "1" gives true.
                        if (leaderboard.frame[i].facebook != "1")
                            currentFrame.DeactivetaBrag(false);
                        else
                            currentFrame.DeactivetaBrag(true);
                    }
                }
                else
                {
                    currentFrame.ActivateBlock(false);
                }
            }
            SetupPlayerFrameFriends(friendsLeaderboard.top_chips_friends);
        }
    }

    /// <summary>
    /// Copies ranking[page*perPage .. end) into a fresh perPage-long array, with end clamped to the
    /// ranking length. For example, page 0, perPage 4 and a ranking of 3 gives [a, b, c, null]. An
    /// empty ranking gives all nulls.
    /// </summary>
    private T[] GetPageElements<T> (T[] ranking)
    {
        int startIndex = (page * perPage);
        int end = startIndex + perPage;

        if (end > ranking.Length)
            end = ranking.Length;

        // Unfilled slots keep the element type's default, which is null for class types. The
        // loaders treat null as an empty frame.
        T[] elements = new T[perPage];

        int j = 0;
        for (int i = startIndex; i < end; i++)
        {
            elements[j] = ranking[i];
            j++;
        }
        return elements;
    }


    private void Start()
    {
        // Produces x = -275 with y stepping down by 120 at z = -1. buttonsMask gets y = -582,
        // -702, -822, -942, -1062, and buddyButtonMask starts at -462.
        InitButtonsMask(-275,-582, 120, buttonsMask);
        InitButtonsMask(-275, -462, 120, buddyButtonMask);

        // Passing true also collects tabs on inactive children.
        tabs = GetComponentsInChildren<LeaderboardTabs>(true);
        // Shows the loader. Only SetFriendsTop and the Invite tab hide it again in this class.
        Singleton<PopupViewManager>.Instance.OpenRequestLoader(true);
        InitDone();
        // Points the canvas at the application's scene camera.
        UIObject.worldCamera = Provider.Instance.ApplicationManager.SceneCamera;
    }

    /// <summary>
    /// Writes into the given array in place, so its length sets how many points are made.
    /// </summary>
    private void InitButtonsMask(int posX, int startY, int step, Vector3[] mask)
    {
        for (int i = 0; i < mask.Length; i++)
        {
            mask[i] = new Vector3(posX, startY - step * i, -1f);
        }
    }

    /// <summary>
    /// EnableTab has an empty body, so this only requests the friends ranking.
    /// </summary>
    public void ResetToFriendsState()
    {
        EnableTab(TabLeaderbordName.FriendsTop);
        GetFriendsTop();
    }

    private void GetFriendsTop()
    {
        // Passes SetFriendsTop as the callback that receives the raw response string.
        Provider.Instance.ConnectionManager.GetLeaderboard(SetFriendsTop, PageType.Friends, "all");
    }

    private void SetFriendsTop(string response)
    {
        FriendsLeaderboard friends = JsonConvert.DeserializeObject<FriendsLeaderboard>(response);

        // If the result is null or success is false, the stored ranking, paging and page type stay
        // unchanged and the loader stays open.
        if (friends != null && friends.success)
        {
            friendsLeaderboard = friends;
            page = 0;
            pageCount = GetPageCount(friendsLeaderboard.top_chips_friends.Length);
            // Must be set for LeftClick and RightClick to read this ranking after the page is
            // shown.
            curPageType = PageType.Friends;
            SendPage(PageType.Friends, FramePosition.Center);
            SetupPlayerFrameFriends(friendsLeaderboard.top_chips_friends);

            // Zeroes only the y of this object's position and keeps x and z.
            Vector3 screenPosition = transform.position;
            screenPosition.y = 0;
            transform.position = screenPosition;

            Singleton<PopupViewManager>.Instance.OpenRequestLoader(false);
        }
    }

    /// <summary>
    /// Scans linearly for the first entry whose id matches the logged-in player's id and stops
    /// there. If there is no match, playerFrame keeps its old content. Unlike page rows, the
    /// balance always goes through ConvertMoney, even when it is zero.
    /// </summary>
    private void SetupPlayerFrameFriends(FriendsLeaderboard.Friend[] leaderboard)
    {
        for (int u = 0; u < leaderboard.Length; u++)
        {
            if (leaderboard[u].id == Singleton<PlayerHolder>.Instance.userInfo.id)
            {
               // Writes through the singleton's Instance, not through this, for every field of
               // playerFrame.
               SingletonCustom <LeaderBoardController>.Instance.playerFrame.user_id = leaderboard[u].id.ToString();
                SingletonCustom<LeaderBoardController>.Instance.playerFrame.balance.text = Provider.Instance.Helper.ConvertMoney(leaderboard[u].balance.ToString(), MoneyDisplayMode.MODE_SHORT_CUT);
                SingletonCustom<LeaderBoardController>.Instance.playerFrame.my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard[u].name, 10);
                SingletonCustom<LeaderBoardController>.Instance.playerFrame.level.text = leaderboard[u].rank;
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard[u].photo, SingletonCustom<LeaderBoardController>.Instance.playerFrame.photo));
                SingletonCustom<LeaderBoardController>.Instance.playerFrame.playerPhoto = leaderboard[u].photo;
                playetIsInit = true;
                break;
            }
        }
    }

    private void GetCountryTop()
    {
        Provider.Instance.ConnectionManager.GetLeaderboard(SetCountryTop, PageType.Country, "all");
    }

    private void SetCountryTop(string response)
    {
        CountryLeaderboard country = JsonConvert.DeserializeObject<CountryLeaderboard>(response);

        if (country != null && country.success)
        {
            countryLeaderboard = country;
            page = 0;
            pageCount = GetPageCount(countryLeaderboard.top_chips_country.Length);
            // Set before SendPage, as in the other callbacks. The country and world callbacks do
            // not close the request loader.
            curPageType = PageType.Country;
            SendPage(PageType.Country, FramePosition.Center);
        }
    }

    /// <summary>
    /// Same match-and-fill as the friends version, but it does not set playetIsInit.
    /// </summary>
    private void SetupPlayerFrameCountry(CountryLeaderboard.Country[] leaderboard)
    {
        for (int u = 0; u < leaderboard.Length; u++)
        {
            if (leaderboard[u].id == Singleton<PlayerHolder>.Instance.userInfo.id)
            {
                SingletonCustom<LeaderBoardController>.Instance.playerFrame.user_id = leaderboard[u].id.ToString();
                SingletonCustom<LeaderBoardController>.Instance.playerFrame.balance.text = Provider.Instance.Helper.ConvertMoney(leaderboard[u].balance.ToString(), MoneyDisplayMode.MODE_SHORT_CUT);
                SingletonCustom<LeaderBoardController>.Instance.playerFrame.my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard[u].name, 10);
                SingletonCustom<LeaderBoardController>.Instance.playerFrame.level.text = leaderboard[u].rank;
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard[u].photo, SingletonCustom<LeaderBoardController>.Instance.playerFrame.photo));
                SingletonCustom<LeaderBoardController>.Instance.playerFrame.playerPhoto = leaderboard[u].photo;
                break;
            }
        }
    }

    private void GetWorldTop()
    {
        Provider.Instance.ConnectionManager.GetLeaderboard(SetWorldTop, PageType.World, "all");
    }

    private void SetWorldTop(string response)
    {
        WorldLeaderboard world = JsonConvert.DeserializeObject<WorldLeaderboard>(response);

        if (world != null && world.success)
        {
            worldLeaderboard = world;
            page = 0;
            pageCount = GetPageCount(worldLeaderboard.top_chips_world.Length);
            curPageType = PageType.World;
            SendPage(PageType.World, FramePosition.Center);
            SetupPlayerFrameWorld(worldLeaderboard.top_chips_world);
        }
    }

    private void SetClubTop(string response)
    {
        // Stored before the success check, so a failed response still replaces the previous club
        // data. Paging is reset only on success.
        clubLeaderboard = JsonConvert.DeserializeObject<ClubLeaderboard>(response);

        if (clubLeaderboard != null && clubLeaderboard.success)
        {
            page = 0;
            pageCount = GetPageCount(clubLeaderboard.top_chips_club.Length);
            curPageType = PageType.Club;
            SendPage(PageType.Club, FramePosition.Center);
        }
    }

    /// <summary>
    /// Same match-and-fill over the world ranking. It also runs inside LoadWorldPage.
    /// </summary>
    private void SetupPlayerFrameWorld(WorldLeaderboard.World[] leaderboard)
    {
        for (int u = 0; u < leaderboard.Length; u++)
        {
            if (leaderboard[u].id == Singleton<PlayerHolder>.Instance.userInfo.id)
            {
                SingletonCustom<LeaderBoardController>.Instance.playerFrame.user_id = leaderboard[u].id.ToString();
                SingletonCustom<LeaderBoardController>.Instance.playerFrame.balance.text = Provider.Instance.Helper.ConvertMoney(leaderboard[u].balance.ToString(), MoneyDisplayMode.MODE_SHORT_CUT);
                SingletonCustom<LeaderBoardController>.Instance.playerFrame.my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard[u].name, 10);
                SingletonCustom<LeaderBoardController>.Instance.playerFrame.level.text = leaderboard[u].rank;
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard[u].photo, SingletonCustom<LeaderBoardController>.Instance.playerFrame.photo));
                SingletonCustom<LeaderBoardController>.Instance.playerFrame.playerPhoto = leaderboard[u].photo;
                break;
            }
        }
    }

    /// <summary>
    /// Returns the zero-based index of the last page. For example, 10 entries with perPage 4 gives
    /// ceil(2.5) - 1 = 2, and an empty ranking gives -1. With perPage 0 the division yields NaN or
    /// infinity, and Convert.ToInt32 throws OverflowException.
    /// </summary>
    private int GetPageCount(int arrayLenght)
    {
        return Convert.ToInt32(Math.Ceiling((double)arrayLenght / perPage)) - 1;
    }

    private void SetArrowsState(int arrayLenght)
    {

    }

    /// <summary>
    /// Tabs without a case here, such as AllBuddies and Online, do nothing.
    /// </summary>
    public void LoadTabData(TabLeaderbordName name)
    {
        switch (name)
        {
            case TabLeaderbordName.CountryTop:
                EnableInvitePage(false);
                GetCountryTop();
                break;
            case TabLeaderbordName.FriendsTop:
                EnableInvitePage(false);
                GetFriendsTop();
                break;
            case TabLeaderbordName.WorldTop:
                EnableInvitePage(false);
                GetWorldTop();
                break;
            case TabLeaderbordName.ClubTop:
                EnableInvitePage(false);
                // The club request calls the connection manager inline, and SetClubTop handles the
                // reply.
                Provider.Instance.ConnectionManager.GetLeaderboard(SetClubTop, PageType.Club, "all");
                break;
            case TabLeaderbordName.Invite:
                // Invite requests no data. It shows the invite page, zeroes y as SetFriendsTop
                // does, and closes the loader.
                EnableInvitePage(true);
                Vector3 screenPosition = transform.position;
                screenPosition.y = 0;
                transform.position = screenPosition;
                Singleton<PopupViewManager>.Instance.OpenRequestLoader(false);
                break;
        }
    }

    /// <summary>
    /// Slides the window one entry toward the start of the ranking and refills frame 0 with the
    /// entry that comes into view.
    /// </summary>
    public void LeftClick()
    {
        // Ignored while the list is still animating, so userIndex and the frames stay in step.
        if (userList.isMoving)
            return;
        // Passes only while an entry exists before the window. With perPage 4, userIndex 4 passes
        // (4 - 4 = 0) and userIndex 3 does not.
        if (userIndex - perPage >= 0)
        {
            userList.MoveLeft();

            LeaderboardFrame currentFrame = userList.frames[0];
            // After the decrement the window is userIndex - perPage + 1 to userIndex. For example,
            // going from 4 to 3 with perPage 4 makes frame 0 show entry 0.
            userIndex -= 1;

            // Reset runs before the refill. For Club pages no branch below matches, so the frame
            // is only reset.
            currentFrame.SetDefault();

            if (curPageType == PageType.Friends)
            {
                FriendsLeaderboard.Friend[] leaderboard = friendsLeaderboard.top_chips_friends;
                currentFrame.ActivateBlock(true);
                Debug.LogError(userIndex - perPage);
                currentFrame.my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard[userIndex - perPage + 1].name, 10);
                currentFrame.level.text = leaderboard[userIndex - perPage + 1].rank;
                currentFrame.user_id = leaderboard[userIndex - perPage + 1].id.ToString();
                currentFrame.balance.text = leaderboard[userIndex - perPage + 1].balance == 0 ? "0" : Provider.Instance.Helper.ConvertMoney(leaderboard[userIndex - perPage + 1].balance.ToString(), MoneyDisplayMode.MODE_SHORT_CUT);
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard[userIndex - perPage + 1].photo, currentFrame.photo));
                currentFrame.playerPhoto = leaderboard[userIndex - perPage + 1].photo;
                currentFrame.ChangeState(LeaderboardFrame.State.FriendActive);
                currentFrame.EnableBragButton(true);

                if (leaderboard[userIndex - perPage + 1].id == Singleton<PlayerHolder>.Instance.userInfo.id)
                {
                    currentFrame.DeactivateBragSendGift(false);
                }
                else
                {
                    currentFrame.DeactivateBragSendGift(true);
                    if (leaderboard[userIndex - perPage + 1].facebook != "1")
                        currentFrame.DeactivetaBrag(false);
                    else
                        currentFrame.DeactivetaBrag(true);
                }
            }
            else if (curPageType == PageType.Country)
            {
                CountryLeaderboard.Country[] leaderboard = countryLeaderboard.top_chips_country;
                currentFrame.ActivateBlock(true);
                currentFrame.my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard[userIndex - perPage + 1].name, 10);
                currentFrame.level.text = leaderboard[userIndex - perPage + 1].rank;

                currentFrame.user_id = leaderboard[userIndex - perPage + 1].id.ToString();
                currentFrame.balance.text = leaderboard[userIndex - perPage + 1].balance == 0 ? "0" : Provider.Instance.Helper.ConvertMoney(leaderboard[userIndex - perPage + 1].balance.ToString(), MoneyDisplayMode.MODE_SHORT_CUT);
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard[userIndex - perPage + 1].photo, currentFrame.photo));
                currentFrame.playerPhoto = leaderboard[userIndex - perPage + 1].photo;
                currentFrame.ChangeState(LeaderboardFrame.State.WorldTop);
                currentFrame.EnableBragButton(false);
                if (leaderboard[userIndex - perPage + 1].id == Singleton<PlayerHolder>.Instance.userInfo.id)
                {
                    currentFrame.DeactivateBragSendGift(false);
                }
                else
                {
                    currentFrame.DeactivateBragSendGift(true);
                }
            }
            else if (curPageType == PageType.World)
            {
                WorldLeaderboard.World[] leaderboard = worldLeaderboard.top_chips_world;
                currentFrame.ActivateBlock(true);
                currentFrame.my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard[userIndex - perPage + 1].name, 10);
                currentFrame.level.text = leaderboard[userIndex - perPage + 1].rank;

                currentFrame.user_id = leaderboard[userIndex - perPage + 1].id.ToString();
                currentFrame.balance.text = leaderboard[userIndex - perPage + 1].balance == 0 ? "0" : Provider.Instance.Helper.ConvertMoney(leaderboard[userIndex - perPage + 1].balance.ToString(), MoneyDisplayMode.MODE_SHORT_CUT);
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard[userIndex - perPage + 1].photo, currentFrame.photo));
                currentFrame.playerPhoto = leaderboard[userIndex - perPage + 1].photo;
                currentFrame.ChangeState(LeaderboardFrame.State.WorldTop);
                currentFrame.EnableBragButton(false);
                if (leaderboard[userIndex - perPage + 1].id == Singleton<PlayerHolder>.Instance.userInfo.id)
                {
                    currentFrame.DeactivateBragSendGift(false);
                }
                else
                {
                    currentFrame.DeactivateBragSendGift(true);
                }
            }
        }
    }

    /// <summary>
    /// Mirror of LeftClick: slides the window one entry toward the end of the ranking and refills
    /// the last frame with ranking[userIndex].
    /// </summary>
    public void RightClick()
    {
        if (userList.isMoving)
            return;
        // Passes while a further entry exists. For example, with 10 entries, userIndex 3 moves to
        // 4 and the last frame shows entry 4. Moves stop once userIndex reaches 9.
        if (userIndex + 1 < countInCurrentPage)
        {
            userList.MoveRight();

            LeaderboardFrame currentFrame = userList.frames[userList.frames.Count - 1];
            userIndex += 1;

            currentFrame.SetDefault();

            if (curPageType == PageType.Friends)
            {
                FriendsLeaderboard.Friend[] leaderboard = friendsLeaderboard.top_chips_friends;
                currentFrame.ActivateBlock(true);
                currentFrame.my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard[userIndex].name, 10);
                currentFrame.level.text = leaderboard[userIndex].rank;

                currentFrame.user_id = leaderboard[userIndex].id.ToString();
                currentFrame.balance.text = leaderboard[userIndex].balance == 0 ? "0" : Provider.Instance.Helper.ConvertMoney(leaderboard[userIndex].balance.ToString(), MoneyDisplayMode.MODE_SHORT_CUT);
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard[userIndex].photo, currentFrame.photo));
                currentFrame.playerPhoto = leaderboard[userIndex].photo;
                currentFrame.ChangeState(LeaderboardFrame.State.FriendActive);
                currentFrame.EnableBragButton(true);
                if (leaderboard[userIndex].id == Singleton<PlayerHolder>.Instance.userInfo.id)
                {
                    currentFrame.DeactivateBragSendGift(false);
                }
                else
                {
                    currentFrame.DeactivateBragSendGift(true);
                    if (leaderboard[userIndex].facebook != "1")
                        currentFrame.DeactivetaBrag(false);
                    else
                        currentFrame.DeactivetaBrag(true);
                }
            }
            else if (curPageType == PageType.Country)
            {
                CountryLeaderboard.Country[] leaderboard = countryLeaderboard.top_chips_country;
                currentFrame.ActivateBlock(true);
                currentFrame.my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard[userIndex].name, 10);
                currentFrame.level.text = leaderboard[userIndex].rank;

                currentFrame.user_id = leaderboard[userIndex].id.ToString();
                currentFrame.balance.text = leaderboard[userIndex].balance == 0 ? "0" : Provider.Instance.Helper.ConvertMoney(leaderboard[userIndex].balance.ToString(), MoneyDisplayMode.MODE_SHORT_CUT);
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard[userIndex].photo, currentFrame.photo));
                currentFrame.playerPhoto = leaderboard[userIndex].photo;
                currentFrame.ChangeState(LeaderboardFrame.State.WorldTop);
                currentFrame.EnableBragButton(false);

                if (leaderboard[userIndex].id == Singleton<PlayerHolder>.Instance.userInfo.id)
                {
                    currentFrame.DeactivateBragSendGift(false);
                }
                else
                {
                    currentFrame.DeactivateBragSendGift(true);
                }
            }
            else if (curPageType == PageType.World)
            {
                WorldLeaderboard.World[] leaderboard = worldLeaderboard.top_chips_world;
                currentFrame.ActivateBlock(true);
                currentFrame.my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard[userIndex].name, 10);
                currentFrame.level.text = leaderboard[userIndex].rank;

                currentFrame.user_id = leaderboard[userIndex].id.ToString();
                currentFrame.balance.text = leaderboard[userIndex].balance == 0 ? "0" : Provider.Instance.Helper.ConvertMoney(leaderboard[userIndex].balance.ToString(), MoneyDisplayMode.MODE_SHORT_CUT);
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard[userIndex].photo, currentFrame.photo));
                currentFrame.playerPhoto = leaderboard[userIndex].photo;
                currentFrame.ChangeState(LeaderboardFrame.State.WorldTop);
                currentFrame.EnableBragButton(false);
                if (leaderboard[userIndex].id == Singleton<PlayerHolder>.Instance.userInfo.id)
                {
                    currentFrame.DeactivateBragSendGift(false);
                }
                else
                {
                    currentFrame.DeactivateBragSendGift(true);
                }
            }
        }
    }

    private void switchButton_OnToggle()
    {
    }


    /// <summary>
    /// Yields once per frame until isMoving is false. It finishes at once when no move is running.
    /// </summary>
    private IEnumerator WaitMoveEnd()
    {
        while (isMoving)
        {
            yield return new WaitForEndOfFrame();
        }
    }
    
    private void EnableTab(TabLeaderbordName name)
    {

    }

    /// <summary>
    /// Signals the start of a move. LeaderboardPage_OnMoveEnd sends the matching false through
    /// OnMoveActionEvent.
    /// </summary>
    private void Move(FrameMove e)
    {
        if (OnMove != null)
            OnMove(this, e);
        if (OnMoveActionEvent != null)
            OnMoveActionEvent(true);
    }

    public event EventManager.OnActionBool OnMoveActionEvent;

    /// <summary>
    /// Each report raises the counter, and only the third completes the move. Then the counter goes
    /// back to 0, isMoving is cleared, and OnStopFrameMove fires before OnMoveActionEvent(false). A
    /// fourth report starts a new count.
    /// </summary>
    private void LeaderboardPage_OnMoveEnd(object sender, EventArgs e)
    {
        moveEndCounter++;


        if (moveEndCounter == 3)
        {
            moveEndCounter = 0;
            isMoving = false;

            if (OnStopFrameMove != null)
                OnStopFrameMove();

            if (OnMoveActionEvent != null)
                OnMoveActionEvent(false);
        }
    }

    public void FindBuddies()
    {
    }
}
