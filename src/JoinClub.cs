using System;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

/// <summary>
/// Drives the two club pop-ups that list and join clubs.
/// ProClubManager_FindClub (frameSets given): pages the club list through three ClubFrameSets that
/// sit step apart in the Left, Center and Right slots. A new page is filled into the set of the
/// slot it comes from, then every set moves one slot, so that set ends in the centre.
/// ProClubManager (InitMessage gives the club id): one club with its details, a page of members,
/// and Join for a player without a club or Leave for a member.
/// </summary>
public class JoinClub : Singleton<JoinClub>, IPopUpMsg
{
    /// <summary>
    /// Distance between two slots, from setStep when the find page starts.
    /// </summary>
    public static float step;

    public event EventHandler<SetClub> OnSetFrameClub;
    public event EventHandler<FrameMove> OnMove;

    // Find page
    public float setStep = 20f;
    public int perPage = 4;
    public ClubFrameSet[] frameSets;
    public InputField search;
    public Text pageText;

    // Club page
    public ClubFrame clubFrame;
    public Text rank;
    public Text leader;
    public ClubMemberFrame[] memberFrames;
    public Text membersPageText;
    public GameObject joinButton;
    public GameObject leaveButton;

    /// <summary>
    /// True from the answer of a new page until every set has finished its move.
    /// </summary>
    public bool isMoving { get; private set; }

    private string query = string.Empty;
    private int page;
    private int pageCount;
    private int requestedPage;
    private FramePosition requestedPosition;
    private bool isLoading;
    private int moveEndCounter;

    private string clubId;
    private ClubInfo.ClubInfoData details;
    private int memberPage;
    private int memberPageCount;

    public void InitMessage(WindowState state, params string[] msg)
    {
        if (msg.Length > 0)
        {
            clubId = msg[0];
        }
    }

    void OnEnable()
    {
        Provider.Instance.ConnectionManager.OnJoinClub += ConnectionManager_OnJoinClub;
        Provider.Instance.ConnectionManager.OnClubLeave += ConnectionManager_OnClubLeave;
        ClubFrameSet.OnMoveEnd += ClubFrameSet_OnMoveEnd;
    }

    void OnDisable()
    {
        Provider.Instance.ConnectionManager.OnJoinClub -= ConnectionManager_OnJoinClub;
        Provider.Instance.ConnectionManager.OnClubLeave -= ConnectionManager_OnClubLeave;
        ClubFrameSet.OnMoveEnd -= ClubFrameSet_OnMoveEnd;
    }

    void Start()
    {
        if (!string.IsNullOrEmpty(clubId))
        {
            GetDetails();
            GetMembers();
        }
        else if (frameSets.Length > 0)
        {
            step = setStep;
            for (int i = 0; i < frameSets.Length; i++)
            {
                Vector3 position = frameSets[i].transform.position;
                position.x = ((int)frameSets[i].curPosition - 1) * step;
                frameSets[i].transform.position = position;
            }
            Find();
        }
    }

    #region Find

    /// <summary>
    /// Searches by the text of the search field, from the first page. Later pages keep this search.
    /// </summary>
    public void Find()
    {
        if (isLoading || isMoving)
            return;

        query = search.text.Trim();
        RequestPage(0, FramePosition.Center);
    }

    public void NextPage()
    {
        if (isLoading || isMoving || page + 1 >= pageCount)
            return;

        RequestPage(page + 1, FramePosition.Right);
    }

    public void PrevPage()
    {
        if (isLoading || isMoving || page == 0)
            return;

        RequestPage(page - 1, FramePosition.Left);
    }

    void RequestPage(int newPage, FramePosition position)
    {
        isLoading = true;
        requestedPage = newPage;
        requestedPosition = position;
        Provider.Instance.ConnectionManager.GetClubs(newPage.ToString(), query, SetClubs, perPage.ToString());
    }

    /// <summary>
    /// A failed answer keeps the page that is shown.
    /// </summary>
    void SetClubs(string response)
    {
        isLoading = false;
        Clubs clubs = string.IsNullOrEmpty(response) ? null : JsonConvert.DeserializeObject<Clubs>(response);
        if (clubs == null || !clubs.success || clubs.list == null)
            return;

        page = requestedPage;
        pageCount = GetPageCount(clubs.total, perPage);
        pageText.text = pageCount == 0 ? "0/0" : (page + 1) + "/" + pageCount;

        if (OnSetFrameClub != null)
            OnSetFrameClub(this, new SetClub(clubs.list, requestedPosition));

        if (requestedPosition == FramePosition.Center)
        {
            HideSideSets();
        }
        else
        {
            isMoving = true;
            moveEndCounter = 0;
            // The sets move towards the slot the page came from: a left page moves them right.
            if (OnMove != null)
                OnMove(this, new FrameMove(requestedPosition == FramePosition.Left));
        }
    }

    /// <summary>
    /// Each set reports its own end, so the move is over once every set has.
    /// </summary>
    void ClubFrameSet_OnMoveEnd()
    {
        if (!isMoving)
            return;

        moveEndCounter++;
        if (moveEndCounter >= frameSets.Length)
        {
            moveEndCounter = 0;
            isMoving = false;
            HideSideSets();
        }
    }

    /// <summary>
    /// Only the centre set is on screen: the cards of the side sets stay hidden until a page is
    /// filled into their set.
    /// </summary>
    void HideSideSets()
    {
        for (int i = 0; i < frameSets.Length; i++)
        {
            if (frameSets[i].curPosition != FramePosition.Center)
            {
                foreach (ClubFrame frame in frameSets[i].GetComponentsInChildren<ClubFrame>())
                {
                    frame.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Number of pages; 9 clubs at 4 a page make 3, none make 0.
    /// </summary>
    static int GetPageCount(int total, int perPage)
    {
        return (total + perPage - 1) / perPage;
    }

    #endregion

    #region Club

    void GetDetails()
    {
        Provider.Instance.ConnectionManager.GetClubDetails(SetDetails, clubId);
    }

    void SetDetails(string response)
    {
        ClubInfo data = string.IsNullOrEmpty(response) ? null : JsonConvert.DeserializeObject<ClubInfo>(response);
        if (data == null || !data.success || data.info == null)
            return;

        details = data.info;
        clubFrame.Setup(ToClub(details));
        rank.text = details.rank;
        SetButtons();
    }

    void GetMembers()
    {
        Provider.Instance.ConnectionManager.GetClubUsers(SetMembers, memberPage.ToString(), "balance", clubId, memberFrames.Length.ToString());
    }

    /// <summary>
    /// Members come richest first. The frame's background colour follows its place on the page.
    /// </summary>
    void SetMembers(string response)
    {
        ClubPeople data = string.IsNullOrEmpty(response) ? null : JsonConvert.DeserializeObject<ClubPeople>(response);
        if (data == null || !data.success || data.people == null)
            return;

        for (int i = 0; i < memberFrames.Length; i++)
        {
            ClubMemberFrame frame = memberFrames[i];
            if (i < data.people.Length)
            {
                frame.gameObject.SetActive(true);
                frame.GetComponentInChildren<Text>().text = Provider.Instance.Helper.ConvertPlayerName(data.people[i].name, 10);
                frame.redBg.SetActive(i % 4 == 0);
                frame.greenBg.SetActive(i % 4 == 1);
                frame.bluBg.SetActive(i % 4 == 2);
                frame.yellowBg.SetActive(i % 4 == 3);
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(data.people[i].photo, frame.photo));
            }
            else
            {
                frame.gameObject.SetActive(false);
            }
        }

        leader.text = data.leader != null ? Provider.Instance.Helper.ConvertPlayerName(data.leader.name, 10) : string.Empty;
        memberPageCount = GetPageCount(data.total, memberFrames.Length);
        membersPageText.text = memberPageCount == 0 ? "0/0" : (memberPage + 1) + "/" + memberPageCount;
    }

    public void NextMembers()
    {
        if (memberPage + 1 < memberPageCount)
        {
            memberPage++;
            GetMembers();
        }
    }

    public void PrevMembers()
    {
        if (memberPage > 0)
        {
            memberPage--;
            GetMembers();
        }
    }

    /// <summary>
    /// Join is offered to a player without a club, Leave to a member of this club.
    /// </summary>
    void SetButtons()
    {
        Club myClub = Singleton<DirectoryHolder>.Instance.userData.club;

        joinButton.SetActive(myClub == null);
        leaveButton.SetActive(myClub != null && myClub.id == clubId);
    }

    public void Join()
    {
        if (details != null)
        {
            Provider.Instance.ConnectionManager.JoinClub(clubId);
        }
    }

    public void Leave()
    {
        if (details != null)
        {
            Provider.Instance.ConnectionManager.LeaveClub(clubId);
        }
    }

    void ConnectionManager_OnJoinClub(object sender, ConnectionManager.ClubResponse e)
    {
        if (details == null)
            return;

        if (e.success)
        {
            Singleton<DirectoryHolder>.Instance.userData.club = ToClub(details);
            memberPage = 0;
            GetDetails();
            GetMembers();
        }
        else
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "You can't join this club");
        }
    }

    void ConnectionManager_OnClubLeave(object sender, ConnectionManager.ClubResponse e)
    {
        if (details == null)
            return;

        if (e.success)
        {
            Singleton<DirectoryHolder>.Instance.userData.club = null;
            memberPage = 0;
            GetDetails();
            GetMembers();
        }
    }

    #endregion

    public static Club ToClub(ClubInfo.ClubInfoData info)
    {
        Club club = new Club();
        club.id = info.id;
        club.user_id = info.user_id;
        club.name = info.name;
        club.users = info.users;
        club.is_abstract = info.is_abstract;
        club.create_time = info.create_time;
        club.pic = info.pic;
        return club;
    }
}
