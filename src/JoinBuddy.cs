/*
 * Fills a scrolling list with one row per buddy who sits in a known room on a configured server,
 * and joins a selected buddy's game. On start and on refresh it asks for a buddy search. The reply
 * handler destroys the old rows, builds a row per qualifying buddy from the userFrame template and
 * updates the friend counter. Rows report selection through SetSelectedFrame. Join checks the
 * selected buddy's state before joining the room or reconnecting to its server. JoinMore either
 * invites friends or asks the player to connect to Facebook.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Collections.Generic;

public class JoinBuddy : MonoBehaviour
{
    [SerializeField]
    GameObject userFrame;

    [SerializeField]
    GameObject content;

    [SerializeField]
    RectTransform viewPort;

    [SerializeField]
    ScrollRect scroll;

    [SerializeField]
    Text frendCount;

    BuddieFrame selectedFrame;
    List<GameObject> budiesList = new List<GameObject>();

    void Start()
    {
        GetBuddies();
    }

    void OnDestroy ()
    {
     
    }

    void GetBuddies()
    {
        Provider.Instance.ConnectionManager.SearchBuddies(SetBuddiesSearch, string.Empty, "0", "1", "2", 0);
    }

    void SetBuddiesSearch(string response)
    {
        Buddies buddies = JsonConvert.DeserializeObject<Buddies>(response);

        // Old rows are destroyed before success is checked, so a failed reply still leaves the
        // list empty.
        if(budiesList.Count>0)
        {
            foreach(var row in budiesList)
            {
                Destroy(row);
            }
            budiesList.Clear();
        }
        if (buddies != null && buddies.success)
        {
            int frendCount = 0;
            // The counter, scroll position and layout update only when the reply holds at least
            // one buddy and a template is set.
            if (buddies.buddies != null && buddies.buddies.Length>0 && userFrame!=null)
            {
                for(int i =0; i < buddies.buddies.Length;i++)
                {
                    // Finds the room whose roomId equals the buddy's gameInfo. The result is null
                    // when the buddy is in no listed room.
                    PocketRoom room = Singleton<DirectoryHolder>.Instance.allRooms.rooms.Find(pocketRoom => buddies.buddies[i].gameInfo == pocketRoom.roomId);
                    // A buddy is listed only when three things hold: the buddy's server id is in
                    // the configuration, its gameInfo is not "0", and a matching room was found.
                    if (!string.IsNullOrEmpty(GetServerName(buddies.buddies[i].serverId)) && buddies.buddies[i].gameInfo != "0" && room!=null)
                    {
                        GameObject go = Instantiate(userFrame);
                        budiesList.Add(go);
                        go.SetActive(true);
                        go.transform.SetParent(content.transform, false);
                        BuddieFrame frame = go.GetComponent<BuddieFrame>();
                        if (frame != null)
                        {
                            Debug.LogError(buddies.buddies[i].gameInfo + "-" + buddies.buddies[i].gameType + "-" + room + "-");
                            // The row shows the first word of the name, the negated min and max
                            // buy-ins formatted and joined as min/max, and the seats as taken/max,
                            // for example 3/9.
                            frame.InitUserData(buddies.buddies[i].id, buddies.buddies[i].name.Split(' ')[0], room.roomName,Provider.Instance.Helper.ConvertMoney(-room.minBuyIn, 0, false) + "/" + Provider.Instance.Helper.ConvertMoney(-room.maxBuyIn, 0, false),
                                                room.takenPlaces + "/" + room.maxPlaces);

                            frame.buddie = buddies.buddies[i];
                        }
                        // This local counter shadows the Text field of the same name, which is why
                        // the label below is reached through this.
                        frendCount++;
                    }
                }
                this.frendCount.text = "MY FRIENDS IN THE GAME: <color=white>" + frendCount + "</color>";
                scroll.verticalNormalizedPosition = 10.0f;
                // Rebuilds the layout immediately so the content size already includes the new
                // rows in this frame.
                LayoutRebuilder.ForceRebuildLayoutImmediate(content.GetComponent<RectTransform>());
            }
        }
    }

    /// <summary>
    /// Searches the configured servers for an id whose text form matches. It returns an empty
    /// string when none matches, and that empty result excludes the buddy from the list.
    /// </summary>
    string GetServerName(string serverId)
    {
        string name = string.Empty;
        if (Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers.Count > 0)
        {
            foreach (ConfigurationData.Servers.Server server in Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers)
            {
                if (server.id.ToString() == serverId)
                {
                    name = server.name;
                    break;
                }
            }
        }
        return name;
    }

    public void Refrash()
    {
        // Selection is cleared because the rebuild destroys the row it pointed to.
        selectedFrame = null;
        GetBuddies();
    }

    public void Join()
    {
        if(selectedFrame != null)
        {
            // The id goes through int.Parse and back to a string for the request, so an id that is
            // not numeric throws a FormatException.
            CheckBuddyStateAndJoin(int.Parse(selectedFrame.buddie.id));
        }
    }

    void CheckBuddyStateAndJoin(int buddyId)
    {
        Provider.Instance.ConnectionManager.CheckBuddyState(CheckAndJoin, buddyId.ToString());
  
    }

     /// <summary>
     /// Handles the reply the same way as a row's own click: first person only, a direct join on
     /// the same server or a reconnect otherwise, then the popup closes.
     /// </summary>
     void CheckAndJoin(string response)
    {
        Debug.LogError(response);
        CheckBuddyResponce checkBudResp = JsonConvert.DeserializeObject<CheckBuddyResponce>(response);
        if (checkBudResp != null && checkBudResp.success && checkBudResp.people.Count > 0)
        {
            if (!string.IsNullOrEmpty(checkBudResp.people[0].gameInfo) && checkBudResp.people[0].gameInfo != "0")
            {
                if (checkBudResp.people[0].serverId == DirectoryHolder.Instance.user.serverId)
                {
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

    public void JoinMore()
    {
        // A LoginType of 1 sends an app invite. Any other value, including the default 0 when the
        // key is missing, closes this popup and opens the Facebook connect popup.
        if(PlayerPrefs.GetInt("LoginType") == 1)
        {
            Provider.Instance.FacebookPost.InviteToApp();
        }
        else
        {
            PopupViewManager.Instance.ClosePopup();
            PopupViewManager.Instance.OpenPopup(WindowType.ConnectToFacebookPopup);
        }
    }

    public void SetSelectedFrame(BuddieFrame frame)
    {
        selectedFrame = frame;
    }
}
