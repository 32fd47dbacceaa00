/*
 * Two small serializable payloads: a chat line with its sender and room, and a sit-out status
 * change for one player in a room.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ChatMessageData
{
	public string message;
	public string playerName;
	public int playerId;
	public string roomId;
	public string playerRole;
}

[System.Serializable]
public class SitOutEvent
{
	public string status;
	public int playerId;
	public string roomId;
}
