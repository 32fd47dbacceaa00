/*
 * Notification payloads for received chips, gifts, VIP purchases, and buddy requests and replies,
 * plus message types for PvP room invites. The top-level Sender shape, with id, name, photo and an
 * online flag, is shared by these and by SendChipsResponce.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Notification_Chips
{
	public string id;
	public decimal amount;
	public string why;
	public Sender sender;
    public decimal balance;
}

[System.Serializable]
public class Sender
{
    public string id;
    public string name;
    public string photo;
	public bool online;
}

[System.Serializable]
public class Notification_Gift
{	
	public Gift gift;
	public Sender receiver;
	public Sender sender;

	[System.Serializable]
	public class Gift
	{
		public int id;
		public string gid;
		public string name;
		public string pic;
    }
}


[System.Serializable]
public class Notification_GetVip
{	
	public string id;
	public string vip;
	public string vipLeft;
	public Buyer buyer;

	[System.Serializable]
	public class Buyer
	{
		public string id;
		public string name;
		public string photo;
    }
}

[System.Serializable]
public class Notification_BuddyRequest
{
	public Sender sender;
}

[System.Serializable]
public class Notification_BuddyRequest_Response
{
	public Sender receiver;
}

[System.Serializable]
public class Message
{
	public string type;
	public string aaid;
    public string serverId;
    public string gameType;
    public string roomId;
    public string roomName;

    /// <summary>
    /// Only type and aaid are set here; serverId, gameType, roomId and roomName stay null until
    /// assigned.
    /// </summary>
    public Message(string type, string aaid)
    {
        this.type = type;
        this.aaid = aaid;
    }
}

[System.Serializable]
public class PvpData
{
    public string message;
    public string[] receivers;

    public PvpData()
    {
        
    }
}
[System.Serializable]
public class PvpRoomReady
{
	public string[] receivers;
	public Message message;
	
	/// <summary>
	/// This nested Message hides the top-level Message inside PvpRoomReady; it has the same fields
	/// but no constructor.
	/// </summary>
	[System.Serializable]
	public class Message
	{
		public string type;
		public string gameType;
		public string serverId;
		public string aaid;
		public string roomName;
		public string roomId;
	}
}
