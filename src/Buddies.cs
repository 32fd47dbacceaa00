/*
 * Holds a paged buddy-list reply: a success flag, one page of Buddy records, and the total, page
 * number and page size used to request further pages.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Buddies
{
	public bool success;
	public Buddy[] buddies;
	public int bTotal;
	public int bPage;
	public int bPerPage;

	[System.Serializable]
	public class Buddy
	{
		public string id;
		public string accepted;
		public string request;
		public bool online;
		public string login;
		public string name;
		public string photo;
		public string serverId;
		public string gameType;
		public string gameInfo;
		public decimal balance;
	}
}
