/*
 * Keeps the playing user's session data in a singleton: user, game, room and profile info, a queue
 * of Sit & Go winners, and the data for a one-versus-one room request. While enabled it listens to
 * the EventManager balance event and copies each new balance into both its private balance record
 * and the user info. Assigning userInfo also reseeds that record, so Balance reflects whichever of
 * the two happened last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// info about game user Playing
public class PlayerHolder : Singleton<PlayerHolder> {

	public string gameType;

	public UserState userState;

	[SerializeField]
	private UserInfo info;

    public CurrentUserInfo currentUserInfo;//get current game user

	public GameInfo gameInfo;

	public RoomInfo roomInfo;

	public UserProfile userProfile;

	public DateTime timeBonusDate = new DateTime();

    //save pvp failed rest
    [HideInInspector]
	public bool pvpFailed;
	#region property

	/// <summary>
	/// Stored in Unity PlayerPrefs under the key pokerType rather than in a field, so the value
	/// persists between sessions.
	/// </summary>
	public string pokerType
	{
		get { return PlayerPrefs.GetString("pokerType");}
		set { PlayerPrefs.SetString("pokerType", value);}
	}

	public UserInfo userInfo
	{
		get {
			return info;
			}
		// Assigning here also copies the new info's balance into userData; changing fields of the
		// current object does not.
		set {
			info = value;
            OnInitUserInfo();
        }
	}

	///saving of sng winner message that is not delivered in room
	private Queue<SitNGoWinner> sngWinner = new Queue<SitNGoWinner>(3);
	/// <summary>
	/// The 3 given to the queue's constructor is only an initial capacity; the queue grows past it
	/// when more winners are added.
	/// </summary>
	public Queue<SitNGoWinner> GetWinners
	{
		get { return sngWinner; }
	}

	public int WinnerCount
	{
		get { return sngWinner.Count; }
	}

	//create PVP room object
	public PvpRoomReady pvpRoomData = new PvpRoomReady();

	public int MessageReciverId { get; private set; }

	//Current user in room game balance
	private CurrentUserData userData = new CurrentUserData();

	public decimal Balance { get { return userData.balance; }}
	#endregion
	/// <summary>
	/// Subscribes in OnEnable and unsubscribes in OnDisable.
	/// </summary>
	private void OnEnable ()
	{
		// Subscription follows the enabled state, so balance updates raised while this object is
		// disabled are not received.
		Provider.Instance.EventManager.OnUpdateBallance += EventManagerOnOnUpdateBallance;
	}
	private void OnDisable()
	{
		Provider.Instance.EventManager.OnUpdateBallance -= EventManagerOnOnUpdateBallance;
	}

	private void OnInitUserInfo()
	{
        userData.balance = userInfo.balance;
    }
    #region Events
    public event EventHandler OnInit;
	public void SendOnInit()
	{
		if (OnInit != null)
			OnInit(this, new EventArgs());
	}

    public event EventHandler OnLevelUp;
    public void LevelUp()
    {
        if (OnLevelUp != null)
            OnLevelUp(this, EventArgs.Empty);
    }
	#endregion

	private void EventManagerOnOnUpdateBallance(decimal money)
	{
		userData.balance = money;
		// Writing both keeps Balance and userInfo.balance equal; this requires userInfo to be set
		// before the first balance event.
		userInfo.balance = money;
	}
    /// <summary>
	/// Add Winner to list
	/// </summary>
	/// <param name="winner"></param>
	/// 
	public void AddSNGWinner(SitNGoWinner winner)
	{
		Debug.Log ("<color=red>AddSNGWinner</color>: " + sngWinner.Count);
		sngWinner.Enqueue(winner);
	}

	//get first in list
	public SitNGoWinner GetSNGWinner()
	{
		Debug.Log ("<color=red>GetSNGWinner</color>: " + sngWinner.Count);
		// Requires WinnerCount above zero, since Dequeue throws InvalidOperationException on an
		// empty queue; winners come out in the order AddSNGWinner queued them.
		return sngWinner.Dequeue();
	}
	/// <summary>
	/// Recieved from getLevel.cs
	/// </summary>
	/// <param name="update"></param>
    /// /// after win win xp and level
	public void UpdateLevel(GetXP update)
	{
		// Level only moves up: with level 4, an update of level 5 sets level 5, saves the popup
		// and fires LevelUp, while an update of level 3 keeps level 4; xp is added in both cases.
		if(userInfo.level < update.level)
		{
			userInfo.level = update.level;
            //018 trrigger popup level up
            Singleton<PopupViewManager>.Instance.SaveLevelUp(userInfo.level);
            LevelUp();
		}
		userInfo.xp += update.xp;
    }

    public string GetUserPhoto(int userId)
    {
        // Linear search over the current game's players; a null gameInfo or player list, or no
        // matching id, logs an error and returns an empty string.
        if(gameInfo != null && gameInfo.players != null)
        {
            foreach (var player in gameInfo.players)
            {
                if(player.id == userId)
                {
                    return player.photo;
                }
            }
        }
        Debug.LogError("Invalid id");
        return string.Empty;
    }

    public void ChangeMessageReciver()
    {
        // Requires userProfile and its info to be set before this is called.
        MessageReciverId = userProfile.info.id;
    }
    //set data and clear
    public void SetPvpRoomData(string senderId, string aaid, string senderName, string roomId)
    {
        // Each call replaces the receivers with the sender alone and builds a new Message, so
        // nothing from an earlier request carries over.
        pvpRoomData.receivers = new string[] { senderId };
        pvpRoomData.message = new PvpRoomReady.Message();
        pvpRoomData.message.type = "1x1_ready";
        pvpRoomData.message.gameType = Singleton<PlayerHolder>.Instance.gameType;
        // Always targets the first configured server, so the server list needs at least one entry.
        pvpRoomData.message.serverId = Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers[0].id.ToString();
        pvpRoomData.message.aaid = aaid;
        // Names the room after both players, so userName A and senderName B give "A VS B".
        pvpRoomData.message.roomName = userInfo.userName + " VS " + senderName;
        pvpRoomData.message.roomId = roomId;
    }
}
