/*
 * A list row for one buddy. InitUserData fills the labels and keeps the user id, and a click asks
 * the server for that buddy's state. If the JSON reply shows the first person in a game, the
 * player joins that room directly when both are on the same server, or otherwise reconnects to the
 * buddy's server with that game, and the popup then closes. A buddy who is not in a game gets a
 * message popup instead.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class BuddieFrame : MonoBehaviour, ICustomButton
{
    public string userId;
    public Text userName;
    public Text roomName;
    public Text stakes;
    public Text players;
    public Buddies.Buddy buddie;

    /// <summary>
    /// A label whose Text reference is not assigned is skipped, but userId is always stored.
    /// </summary>
    public void InitUserData(string userId, string userNameStr, string roomNameStr, string stakesStr, string playersStr)
    {
        this.userId = userId;

        if (userName != null)
        {
            userName.text = userNameStr;
        }
        if (roomName != null)
        {
            roomName.text = roomNameStr;
        }
        if (stakes != null)
        {
            stakes.text = stakesStr;
        }
        if (players != null)
        {
            players.text = playersStr;
        }
    }

    public void Click()
    {
        Provider.Instance.ConnectionManager.CheckBuddyState(CheckAndJoin, userId);
    }

    void CheckAndJoin(string response)
    {
        Debug.LogError(response);
        CheckBuddyResponce checkBudResp = JsonConvert.DeserializeObject<CheckBuddyResponce>(response);
        // A reply that fails to parse, reports no success or has an empty people list does
        // nothing. Otherwise only the first person is read.
        if (checkBudResp != null && checkBudResp.success && checkBudResp.people.Count>0)
        {
            if (!string.IsNullOrEmpty(checkBudResp.people[0].gameInfo) && checkBudResp.people[0].gameInfo != "0")
            {
                if (checkBudResp.people[0].serverId == DirectoryHolder.Instance.user.serverId)
                {
                     // A gameType containing MP_POKER_SITNGO selects the sitngo room kind, and any
                     // other type selects poker.
                     Provider.Instance.ConnectionManager.GetJoinRoom(checkBudResp.people[0].gameInfo, string.Empty,
                                                              checkBudResp.people[0].gameType.Contains("MP_POKER_SITNGO") ? "sitngo" : "poker");
                }
                else
                {
                    Provider.Instance.ApplicationManager.ReconnectToServer(checkBudResp.people[0].serverId, checkBudResp.people[0].gameInfo);
                }
               
                PopupViewManager.Instance.ClosePopup();
            }
            else
            {
                PopupViewManager.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "User is not currently sitting at a table");
            }
          
        }
    }
}
