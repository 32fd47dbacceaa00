/*
 * Loads ranked lists (club, friends, country, world) and a buddy list from the server as JSON, and
 * hands them out one page at a time to the page panels that draw them. Each Set method
 * deserializes a response, resets paging and raises the matching OnSend event with the Center
 * page. Swipes change the page number, send the new page to the Left or Right panel, and raise
 * OnMove or OnBuddiesMove so the panels slide. Further swipes are blocked until three move-end
 * notifications arrive. The ranked tabs share one page counter and current list type, while the
 * buddy list keeps its own, so the two carousels page independently.
 */
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;
using System;
using System.Collections;

namespace RalriRen
{
    public class Leaderboard : MonoBehaviour
    {
        /// <summary>
        /// The single live Leaderboard. Page panels reach it through Instance to subscribe to its
        /// events, so it must be set before they are enabled.
        /// </summary>
        private static Leaderboard instance = null;
        public static Leaderboard Instance
        {
            get
            {
                return Leaderboard.instance;
            }
        }
        /// <summary>
        /// Swipe source for the ranked carousel. Its OnSwipeLeft and OnSwipeRight are pointed at
        /// LeftClick and RightClick in OnEnable.
        /// </summary>
        [SerializeField]
        private SwipeController swipeController;
        [SerializeField]
        private SwipeController buddySwipeController;

        /// <summary>
        /// Entries per page. GetPageElements uses it as the page array size, and GetPageCount
        /// divides by it. It must be positive, or GetPageCount's conversion of an infinite or NaN
        /// quotient to int throws.
        /// </summary>
        public int perPage = 4;

        /// <summary>
        /// Local positions for up to five buttons in a row, one per Button value of
        /// LeaderboardFrame. ShowButton puts the i-th shown button at entry i.
        /// </summary>
        [HideInInspector]
        public Vector3[] buttonsMask = new Vector3[5];
        [HideInInspector]
        public Vector3[] buddyButtonMask = new Vector3[5];

        /// <summary>
        /// The list the ranked carousel is paging through. It is set by the last successful Set*Top
        /// call.
        /// </summary>
        private PageType curPageType;

        public ClubLeaderboard clubLeaderboard;
        public FriendsLeaderboard friendsLeaderboard;
        public CountryLeaderboard countryLeaderboard;
        public WorldLeaderboard worldLeaderboard;
        public Buddies buddies;

        /// <summary>
        /// Current page index of the ranked list. It runs from 0 up to pageCount.
        /// </summary>
        private int page;
        /// <summary>
        /// Index of the last page, not the number of pages. See GetPageCount.
        /// </summary>
        private int pageCount;
        /// <summary>
        /// Counts move-end notifications since the last swipe. The third one clears isMoving.
        /// </summary>
        private int moveEndCounter;
        private bool isMoving;

        /// <summary>
        /// Remembers whether the last buddy tab was the online one, so a delayed search in Find
        /// repeats the same filter.
        /// </summary>
        private bool onlineSearch = false;

        /// <summary>
        /// Paging state for the buddy carousel, kept apart from page and pageCount so a buddy swipe
        /// does not disturb the ranked list.
        /// </summary>
        private int buddyPage;
        private int buddyPageCount;
        private bool isBuddyPageMove;
        private int buddyMoveEndCounter;

        public event EventHandler<FrameMove> OnMove = null;
        public event EventHandler<FrameMove> OnBuddiesMove = null;
        public event EventHandler<SetPage<FriendsLeaderboard.Friend>> OnSendFriendsLeaderboard = null;
        public event EventHandler<SetPage<CountryLeaderboard.Country>> OnSendCountryLeaderboard = null;
        public event EventHandler<SetPage<WorldLeaderboard.World>> OnSendWorldLeaderboard = null;
        public event EventHandler<SetPage<Buddies.Buddy>> OnSendBuddies = null;
        public event EventHandler<SetPage<ClubLeaderboard.Club>> OnSendClubLeaderboard = null;

        /// <summary>
        /// A second Leaderboard destroys its own GameObject and leaves the first one as Instance.
        /// </summary>
        void Awake()
        {
            if (Leaderboard.instance != null)
            {
                Destroy(this.gameObject);
            }
            else
            {
                Leaderboard.instance = this;
            }
        }

        /// <summary>
        /// The swipe callbacks are assigned with '=', so enabling again replaces them instead of
        /// stacking handlers. The static page events are removed in OnDisable so a disabled
        /// leaderboard no longer counts move ends.
        /// </summary>
        void OnEnable()
        {
            LeaderboardPage.OnMoveEnd += LeaderboardPage_OnMoveEnd;
            LeaderboardBuddyPage.OnMoveEnd += LeaderboardBuddyPage_OnMoveEnd;
            swipeController.OnSwipeLeft = LeftClick;
            swipeController.OnSwipeRight = RightClick;
            buddySwipeController.OnSwipeLeft = BuddyLeftClick;
            buddySwipeController.OnSwipeRight = BuddyRightClick;
        }

        void OnDisable()
        {
            LeaderboardPage.OnMoveEnd -= LeaderboardPage_OnMoveEnd;
            LeaderboardBuddyPage.OnMoveEnd -= LeaderboardBuddyPage_OnMoveEnd;
        }

        /// <summary>
        /// The masks are filled before any page is shown. With start -235 and step 97 the buttons
        /// sit at y = -235, -332, -429, -526 and -623, each with z -1. The two requests then answer
        /// later through SetFriendsTop and SetBuddies.
        /// </summary>
        void Start()
        {
            InitButtonsMask(0, -235, 97, buttonsMask);
            InitButtonsMask(0, -235, 97, buddyButtonMask);

            GetFriendsTop();
            GetBuddies();
        }

        /// <summary>
        /// Each Send method raises its event only when something is subscribed, so sending with no
        /// listening panel does nothing. Panels keep only the pages whose position matches their
        /// own.
        /// </summary>
        public void SendFriendsLeaderboard(SetPage<FriendsLeaderboard.Friend> e)
        {
            if (OnSendFriendsLeaderboard != null)
            {
                OnSendFriendsLeaderboard(this, e);
            }
        }

        public void SendCountryLeaderboard(SetPage<CountryLeaderboard.Country> e)
        {
            if (OnSendCountryLeaderboard != null)
            {
                OnSendCountryLeaderboard(this, e);
            }
        }

        public void SendWorldLeaderboard(SetPage<WorldLeaderboard.World> e)
        {
            if (OnSendWorldLeaderboard != null)
            {
                OnSendWorldLeaderboard(this, e);
            }
        }

        public void SendBuddies(SetPage<Buddies.Buddy> e)
        {
            if (OnSendBuddies != null)
            {
                OnSendBuddies(this, e);
            }
        }

        public void SendClubLeaderboard(SetPage<ClubLeaderboard.Club> e)
        {
            if (OnSendClubLeaderboard != null)
            {
                OnSendClubLeaderboard(this, e);
            }
        }

        /// <summary>
        /// Cuts the current page from the list named by type and sends it tagged with the panel
        /// position that should draw it. Buddies are paged by buddyPage, the other lists by page.
        /// Female, Full and Male send nothing.
        /// </summary>
        private void SendPage(PageType type, FramePosition position)
        {
            switch (type)
            {
                case PageType.Club:
                    SetPage<ClubLeaderboard.Club> clubElements = new SetPage<ClubLeaderboard.Club>(GetPageElements(clubLeaderboard.top_chips_club, page), position);
                    SendClubLeaderboard(clubElements);
                    break;
                case PageType.Country:
                    SetPage<CountryLeaderboard.Country> countryElements = new SetPage<CountryLeaderboard.Country>(GetPageElements(countryLeaderboard.top_chips_country, page), position);
                    SendCountryLeaderboard(countryElements);
                    break;
                case PageType.Female:
                    break;
                case PageType.Friends:
                    SetPage<FriendsLeaderboard.Friend> friendsElements = new SetPage<FriendsLeaderboard.Friend>(GetPageElements(friendsLeaderboard.top_chips_friends, page), position);
                    SendFriendsLeaderboard(friendsElements);
                    break;
                case PageType.Full:
                    break;
                case PageType.Male:
                    break;
                case PageType.World:
                    SetPage<WorldLeaderboard.World> worldElements = new SetPage<WorldLeaderboard.World>(GetPageElements(worldLeaderboard.top_chips_world, page), position);
                    SendWorldLeaderboard(worldElements);
                    break;
                case PageType.Buddies:
                    SetPage<Buddies.Buddy> buddyElements = new SetPage<Buddies.Buddy>(GetPageElements(buddies.buddies, buddyPage), position);
                    SendBuddies(buddyElements);
                    break;
            }
        }

        /// <summary>
        /// Copies one page into a new array of exactly perPage slots. For example, with 10 entries,
        /// perPage 4 and page 2, startPos is 8 and endPos 12 is clamped to 10, so entries 8 and 9
        /// fill slots 0 and 1. Slots 2 and 3 keep their default value, which is null for reference
        /// types, and panels show such slots as empty. A page past the end yields all defaults.
        /// </summary>
        private T[] GetPageElements<T>(T[] entries, int page)
        {
            int startPos = page * perPage;
            int endPos = startPos + perPage;

            if (endPos > entries.Length)
            {
                endPos = entries.Length;
            }

            T[] leaders = new T[perPage];

            int index = 0;
            while (startPos < endPos)
            {
                leaders[index] = entries[startPos];
                startPos++;
                index++;
            }

            return leaders;
        }

        /// <summary>
        /// Lays out mask[i] as a vertical column at posX, going down by step for each index, with z
        /// fixed at -1.
        /// </summary>
        private void InitButtonsMask(int posX, int startY, int step, Vector3[] mask)
        {
            for (int i = 0; i < mask.Length; i++)
            {
                mask[i] = new Vector3(posX, startY - step * i, -1);
            }
        }

        #region CLUB

        private void GetClubTop()
        {
        }

        /// <summary>
        /// On a null result or success false the old list and paging stay as they were. Otherwise
        /// the club list becomes the paged list from page 0, and its first page goes to the Center
        /// panel.
        /// </summary>
        private void SetClubTop(string response)
        {
            ClubLeaderboard club = JsonConvert.DeserializeObject<ClubLeaderboard>(response);

            if (club != null && club.success)
            {
                clubLeaderboard = club;
                page = 0;
                pageCount = GetPageCount(clubLeaderboard.top_chips_club.Length);
                curPageType = PageType.Club;

                SendPage(PageType.Club, FramePosition.Center);
            }
        }

        /// <summary>
        /// Fills the controller's player frame from the first row whose id equals the player's own
        /// id. With no match, the frame is left unchanged. The photo coroutine runs on this
        /// component, so it stops if this object is deactivated.
        /// </summary>
        private void SetupPlayerFrameClub(ClubLeaderboard.Club[] leaderboard)
        {
            for (int i = 0; i < leaderboard.Length; i++)
            {
                if (leaderboard[i].id == Singleton<PlayerHolder>.Instance.userInfo.id)
                {
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard[i].name, 10);
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.level.text = leaderboard[i].rank;
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.user_id = leaderboard[i].id + "";
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.balance.text = Provider.Instance.Helper.SmallMoney(leaderboard[i].balance.ToString(), 2, true);
                    StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard[i].photo, SingletonCustom<LeaderBoardController>.Instance.playerFrame.photo));
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.playerPhoto = leaderboard[i].photo;
                    break;
                }
            }
        }

        #endregion

        #region FRIENDS

        private void GetFriendsTop()
        {
            Provider.Instance.ConnectionManager.GetLeaderboard(SetFriendsTop, PageType.Friends, "all");
        }

        /// <summary>
        /// Same flow as SetClubTop: a failed or null response is ignored, and a good one resets to
        /// page 0, makes friends the paged list and sends its first page to Center.
        /// </summary>
        private void SetFriendsTop(string response)
        {
            FriendsLeaderboard friends = JsonConvert.DeserializeObject<FriendsLeaderboard>(response);

            if (friends != null && friends.success)
            {
                friendsLeaderboard = friends;
                page = 0;
                pageCount = GetPageCount(friendsLeaderboard.top_chips_friends.Length);
                curPageType = PageType.Friends;

                SendPage(PageType.Friends, FramePosition.Center);
            }
        }

        private void SetupPlayerFrameFriends(FriendsLeaderboard.Friend[] leaderboard)
        {
            for (int i = 0; i < leaderboard.Length; i++)
            {
                if (leaderboard[i].id == Singleton<PlayerHolder>.Instance.userInfo.id)
                {
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard[i].name, 10);
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.level.text = leaderboard[i].rank;
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.user_id = leaderboard[i].id + "";
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.balance.text = Provider.Instance.Helper.SmallMoney(leaderboard[i].balance.ToString(), 2, true);
                    StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard[i].photo, SingletonCustom<LeaderBoardController>.Instance.playerFrame.photo));
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.playerPhoto = leaderboard[i].photo;
                    break;
                }
            }
        }
        #endregion

        #region Country

        private void GetCountryTop()
        {
            Provider.Instance.ConnectionManager.GetLeaderboard(SetCountryTop, PageType.Country, "all");
        }


        /// <summary>
        /// Same flow as the other Set*Top methods, for the country list.
        /// </summary>
        private void SetCountryTop(string response)
        {
            CountryLeaderboard country = JsonConvert.DeserializeObject<CountryLeaderboard>(response);

            if (country != null && country.success)
            {
                countryLeaderboard = country;
                page = 0;
                pageCount = GetPageCount(countryLeaderboard.top_chips_country.Length);
                curPageType = PageType.Country;

                SendPage(PageType.Country, FramePosition.Center);
            }
        }

        private void SetupPlayerFrameCountry(CountryLeaderboard.Country[] leaderboard)
        {
            for (int i = 0; i < leaderboard.Length; i++)
            {
                if (leaderboard[i].id == Singleton<PlayerHolder>.Instance.userInfo.id)
                {
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard[i].name, 10);
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.level.text = leaderboard[i].rank;
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.user_id = leaderboard[i].id + "";
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.balance.text = Provider.Instance.Helper.SmallMoney(leaderboard[i].balance.ToString(), 2, true);
                    StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard[i].photo, SingletonCustom<LeaderBoardController>.Instance.playerFrame.photo));
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.playerPhoto = leaderboard[i].photo;
                    break;
                }
            }
        }
        #endregion

        #region World
        private void GetWorldTop()
        {
            Provider.Instance.ConnectionManager.GetLeaderboard(SetWorldTop, PageType.World, "all");
        }


        /// <summary>
        /// Same flow as the other Set*Top methods, for the world list.
        /// </summary>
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
            }
        }

        private void SetupPlayerFrameWorld(WorldLeaderboard.World[] leaderboard)
        {
            for (int i = 0; i < leaderboard.Length; i++)
            {
                if (leaderboard[i].id == Singleton<PlayerHolder>.Instance.userInfo.id)
                {
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.my_name.text = Provider.Instance.Helper.ConvertPlayerName(leaderboard[i].name, 10);
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.level.text = leaderboard[i].rank;
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.user_id = leaderboard[i].id + "";
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.balance.text = Provider.Instance.Helper.SmallMoney(leaderboard[i].balance.ToString(), 2, true);
                    StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(leaderboard[i].photo, SingletonCustom<LeaderBoardController>.Instance.playerFrame.photo));
                    SingletonCustom<LeaderBoardController>.Instance.playerFrame.playerPhoto = leaderboard[i].photo;
                    break;
                }
            }
        }
        #endregion

        #region Buddies

        public void GetBuddies()
        {
            Provider.Instance.ConnectionManager.GetBuddies(SetBuddies);
        }

        /// <summary>
        /// Resets only the buddy paging state, so the ranked list's page and type stay as they
        /// were.
        /// </summary>
        private void SetBuddies(string response)
        {
            Buddies result = JsonConvert.DeserializeObject<Buddies>(response);

            if (result != null && result.success)
            {
                buddies = result;
                buddyPage = 0;
                buddyPageCount = GetPageCount(buddies.buddies.Length);

                SendPage(PageType.Buddies, FramePosition.Center);
            }
        }

        private void GetBuddiesSearch(string online)
        {
        }

        /// <summary>
        /// Unlike SetBuddies, this writes page, pageCount and curPageType, making buddies the list
        /// paged by the ranked swipes.
        /// </summary>
        private void SetBuddiesSearch(string response)
        {
            Buddies result = JsonConvert.DeserializeObject<Buddies>(response);

            if (result != null && result.success)
            {
                buddies = result;
                page = 0;
                pageCount = GetPageCount(buddies.buddies.Length);
                curPageType = PageType.Buddies;

                SendPage(PageType.Buddies, FramePosition.Center);
            }
        }
        #endregion

        /// <summary>
        /// Returns the last page index. For example, 10 entries with perPage 4 give ceil(2.5) = 3,
        /// minus 1 = 2, so pages 0 to 2 exist. 8 entries give 1. 0 entries give -1, so RightClick
        /// never advances.
        /// </summary>
        private int GetPageCount(int arrayLenght)
        {
            return Convert.ToInt32(Math.Ceiling(((double)arrayLenght / perPage))) - 1;
        }

        /// <summary>
        /// A list shorter than perPage fits on one page, so the arrows are turned off. At perPage
        /// or more they are turned on.
        /// </summary>
        private void SetArrowsState(int arrayLenght)
        {
            if (arrayLenght < perPage)
            {
                SetArrowEnable(false);
            }
            else
            {
                SetArrowEnable(true);
            }
        }

        /// <summary>
        /// The two buddy tabs pass "0" or "1" as the online filter and store it in onlineSearch, so
        /// FindBuddies can repeat it.
        /// </summary>
        private void LoadTabData(TabLeaderbordName name)
        {
            switch (name)
            {
                case TabLeaderbordName.ClubTop:
                    GetClubTop();
                    break;
                case TabLeaderbordName.CountryTop:
                    GetCountryTop();
                    break;
                case TabLeaderbordName.FriendsTop:
                    GetFriendsTop();
                    break;
                case TabLeaderbordName.WorldTop:
                    GetWorldTop();
                    break;
                case TabLeaderbordName.AllBuddies:
                    onlineSearch = false;
                    GetBuddiesSearch("0");
                    break;
                case TabLeaderbordName.Online:
                    onlineSearch = true;
                    GetBuddiesSearch("1");
                    break;
            }
        }

        /// <summary>
        /// The page number is lowered first, so SendPage fills the Left panel with the new page
        /// before the move starts and it slides in already drawn. isMoving blocks further swipes
        /// until the slide ends.
        /// </summary>
        private void LeftClick()
        {
            if (page > 0 && !isMoving)
            {
                page--;
                isMoving = true;

                SendPage(curPageType, FramePosition.Left);

                Move(new FrameMove(true));
            }
        }

        /// <summary>
        /// Mirror of LeftClick. The upper bound is pageCount, the last page index, and the new page
        /// is sent to the Right panel.
        /// </summary>
        private void RightClick()
        {
            if (page < pageCount && !isMoving)
            {
                page++;
                isMoving = true;

                SendPage(curPageType, FramePosition.Right);

                Move(new FrameMove(false));
            }
        }

        /// <summary>
        /// Same steps as LeftClick, but on buddyPage and isBuddyPageMove, so the buddy carousel
        /// moves on its own.
        /// </summary>
        private void BuddyLeftClick()
        {
            if (buddyPage > 0 && !isBuddyPageMove)
            {
                buddyPage--;
                isBuddyPageMove = true;

                SendPage(PageType.Buddies, FramePosition.Left);

                BuddyMove(new FrameMove(true));
            }
        }

        private void BuddyRightClick()
        {
            if (buddyPage < buddyPageCount && !isBuddyPageMove)
            {
                buddyPage++;
                isBuddyPageMove = true;

                SendPage(PageType.Buddies, FramePosition.Right);

                BuddyMove(new FrameMove(false));
            }
        }

        private void Move(FrameMove e)
        {
            if (OnMove != null)
            {
                OnMove(this, e);
            }
        }

        private void BuddyMove(FrameMove e)
        {
            if (OnBuddiesMove != null)
            {
                OnBuddiesMove(this, e);
            }
        }

        /// <summary>
        /// The lock is released only on the third notification, one from each panel, so the next
        /// swipe waits for the whole slide to finish.
        /// </summary>
        private void LeaderboardPage_OnMoveEnd(object sender, EventArgs e)
        {
            moveEndCounter++;

            if (moveEndCounter == 3)
            {
                moveEndCounter = 0;
                isMoving = false;
            }
        }

        private void LeaderboardBuddyPage_OnMoveEnd(object sender, EventArgs e)
        {
            buddyMoveEndCounter++;

            if (buddyMoveEndCounter == 3)
            {
                buddyMoveEndCounter = 0;
                isBuddyPageMove = false;
            }
        }

        private void SetArrowEnable(bool enable)
        {
        }

        #region Search
        /// <summary>
        /// Stopping by name and restarting makes the search wait for a second of quiet. Calls made
        /// within that second each restart the wait, and only the last one reaches the server.
        /// </summary>
        public void FindBuddies()
        {
            StopCoroutine("Find");
            StartCoroutine("Find");
        }

        IEnumerator Find()
        {
            yield return new WaitForSeconds(1f);

            // Convert.ToInt32 turns the bool into 1 or 0, so this sends "1" or "0", the same
            // values LoadTabData passes.
            GetBuddiesSearch(Convert.ToInt32(onlineSearch).ToString());
        }
        #endregion
    }
}
