/*
 * Opens the leaderboard on the tab the popup manager requested and forwards later tab choices to
 * LeaderBoardController. Each choice is deferred by one frame and dropped while the controller's
 * isMoving is true. WaitAndSend loads data only when the tab differs from the recorded currentTab.
 * SendButtonState then records that tab and, for the friends, country and world tabs, the matching
 * toggle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardTopButtonController : SingletonCustom<LeaderboardTopButtonController>
{
    public Toggle friends; 
    public Toggle country;
    public Toggle global;

    [SerializeField]
    private static Toggle currentButton;
    [SerializeField]
    private GameObject block;

    private Dictionary<float, Toggle> buttonList = new Dictionary<float, Toggle>();
    private TabLeaderbordName currentTab;

    void Start()
    {
        // A non-friends start tab is used only once: after it is sent, the popup manager's field
        // is reset to FriendsTop so later opens default to friends.
        if (Singleton<PopupViewManager>.Instance.startLeaderboardPage == TabLeaderbordName.FriendsTop)
        {
            SendButton(TabLeaderbordName.FriendsTop);
        }
        else
        {
            SendButton(Singleton<PopupViewManager>.Instance.startLeaderboardPage);
            Singleton<PopupViewManager>.Instance.startLeaderboardPage = TabLeaderbordName.FriendsTop;
        }
    }

    private void OnDestroy()
    {
    }

    public void SendButton(TabLeaderbordName tab)
    {
        // Clicks that arrive during a move are dropped, not queued.
        if (!SingletonCustom<LeaderBoardController>.Instance.isMoving)
            StartCoroutine(WaitAndSend(tab));
    }

    public void SendButtonState(TabLeaderbordName tab)
    {
        // If a move started during the one-frame wait, currentTab is not updated, and the same tab
        // would load again on the next click.
        if (!SingletonCustom<LeaderBoardController>.Instance.isMoving)
        {
            switch (tab)
            {
                case TabLeaderbordName.FriendsTop:
                    currentButton = friends;
                    break;
                case TabLeaderbordName.CountryTop:
                    currentButton = country;
                    break;
                case TabLeaderbordName.WorldTop:
                    currentButton = global;
                    break;
            }
            currentTab = tab;
        }
    }

    private void SetButtonPosition()
    {

    }

    private IEnumerator WaitAndSend(TabLeaderbordName tab)
    {
        yield return new WaitForEndOfFrame();
        // Choosing the already recorded tab only records it again. AllBuddies and Online are
        // passed on to LoadTabData, which has no case for them.
        if (currentTab != tab)
        {
            switch (tab)
            {
                case TabLeaderbordName.FriendsTop:
                    SingletonCustom<LeaderBoardController>.Instance.LoadTabData(TabLeaderbordName.FriendsTop);
                    break;
                case TabLeaderbordName.CountryTop:
                    SingletonCustom<LeaderBoardController>.Instance.LoadTabData(TabLeaderbordName.CountryTop);
                    break;
                case TabLeaderbordName.WorldTop:
                    SingletonCustom<LeaderBoardController>.Instance.LoadTabData(TabLeaderbordName.WorldTop);
                    break;

                case TabLeaderbordName.Invite:
                    SingletonCustom<LeaderBoardController>.Instance.LoadTabData(TabLeaderbordName.Invite);
                    break;
                case TabLeaderbordName.ClubTop:
                    SingletonCustom<LeaderBoardController>.Instance.LoadTabData(TabLeaderbordName.ClubTop);
                    break;
                case TabLeaderbordName.AllBuddies:
                    SingletonCustom<LeaderBoardController>.Instance.LoadTabData(TabLeaderbordName.AllBuddies);
                    break;
                case TabLeaderbordName.Online:
                    SingletonCustom<LeaderBoardController>.Instance.LoadTabData(TabLeaderbordName.Online);
                    break;
            }
        }
        SendButtonState(tab);
    }

    public void EnableBlock(bool enable)
    {
        // A missing block object makes this a no-op.
        if (block != null)
            block.SetActive(enable);
    }
}
