/*
 * One seated player as sent with table events: identity and seat, pocket cards, and chip stack and
 * current bet wrapped in value objects. It also holds a state with a commands list, position and
 * status, a hand description, a wait-list place and a sit-out count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class RoomUser
{
	public int id;
	public string userName;
	public int placeId;
	public string lastActiveTime;
	public string[] pocketCards;
	public UserStack stack;
	public List<string> inbox;
	public string photo;
	public string role;
	public BetChips betChips;
    public bool canChat;
	public int vip;
	public State state;
	public CardCombination cardsCombination;
	public int waitingListPosition;
	public int sitoutCount;
	
	[Serializable]
	public class UserStack
	{
		public decimal value;
	}
	
	[Serializable]
	public class BetChips
	{
		public decimal value;
	}

	[Serializable]
	public class State
	{
		public List <string> commands;
		public string position;
		public string status;
	}

	[Serializable]
	public class CardCombination
	{
		public string shortDescription;
		public string description;
	}
}
