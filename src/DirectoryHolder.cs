/*
 * Holds the shared user, room, club, jackpot and achievement data, and keeps the user's blist of
 * integer ids in step with buddy add and remove events from the EventManager, subscribing in Start
 * and unsubscribing in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Directory holder.
/// Use ot  poker play.
/// </summary>
[System.Serializable]
public class DirectoryHolder : Singleton<DirectoryHolder>
{
	public User user;
	public PockerUser pockerUser;
	public UseData userData;
	public Achievements achievements;
	public Clubs clubs;
	public Jackpot[] jackpot;
	public CurrentRooms rooms;
	public CurrentRooms allRooms;

	void Start()
	{
		Provider.Instance.EventManager.OnBuddyStateUpdate += BuddyStateUpdate;
	}

	void OnDestroy()
	{
		Provider.Instance.EventManager.OnBuddyStateUpdate -= BuddyStateUpdate;
	}

	/// <summary>
	/// targetId goes through int.Parse, which throws on a non-integer string; adding an id already
	/// in the list is skipped, so the ids stay unique.
	/// </summary>
	void BuddyStateUpdate(string playerId, string targetId, bool add)
	{
		if (add) 
		{
			if (!userData.blist.Contains (int.Parse (targetId))) 
			{
				userData.blist.Add (int.Parse (targetId));
			}
		}
		else if (userData.blist.Count > 0)
		{
			if (userData.blist.Contains (int.Parse (targetId))) 
			{
				userData.blist.Remove (int.Parse (targetId));
			}
		}
	}

	/// <summary>
	/// Linear search returning the first achievement with a matching id, or null.
	/// </summary>
	public Achievements.Achievement GetAchievement(int id)
	{
		foreach (Achievements.Achievement item in achievements.achievements) {
			if (item.id == id) {
				return item;
			}
		}

		return null;
	}

	public void RemoveGift(string giftId)
	{
		if (userData.events.Count > 0) 
		{
			// The loop stops right after the first removal, so at most one matching event goes per
			// call; RemoveBuddyRequest works the same way for buddy requests.
			foreach (var item in userData.events) 
			{
				if (item.type == "gift" && item.gift != null) 
				{
					if (item.gift.id == giftId) 
					{
						userData.events.Remove (item);
						break;
					}
				}
			}
		}
	}
		
	public void RemoveBuddyRequest(string senderId)
	{
		if (userData.events.Count > 0) 
		{
			foreach (var item in userData.events) 
			{
				if (item.type == "buddy_request" && item.sender != null) 
				{
					if (item.sender.id == senderId) 
					{
						userData.events.Remove (item);
						break;
					}
				}
			}
		}
	}
}
