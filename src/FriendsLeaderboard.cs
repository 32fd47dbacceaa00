/*
 * Leaderboard replies for friends, a country and the world, each a success flag plus an array of
 * entries, and an InvitedList of friends with id, name and photo. Country and world entries share
 * one field set that includes before; the friend entry adds facebook and has no before. Level,
 * experience and rank arrive as strings, while balance is a decimal.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class FriendsLeaderboard
{
	public bool success;
	public Friend[] top_chips_friends;
	
	[System.Serializable]
	public class Friend
	{
		public int id;
		public string facebook;
		public string name;
		public string login;
		public string photo;
		public string country;
		public string level;
		public decimal balance;
		public string experience;
		public string rank;
	}
}

[System.Serializable]
public class CountryLeaderboard
{
	public bool success;
	public Country[] top_chips_country;
	
	[System.Serializable]
	public class Country
	{
		public int id;
		public string name;
		public string login;
		public string photo;
		public string country;
		public string level;
		public decimal balance;
		public string experience;
		public string rank;
		public string before;
	}
}

[System.Serializable]
public class WorldLeaderboard
{
	public bool success;
	public World[] top_chips_world;
	
	[System.Serializable]
	public class World
	{
		public int id;
		public string name;
		public string login;
		public string photo;
		public string country;
		public string level;
		public decimal balance;
		public string experience;
		public string rank;
		public string before;
	}
}

public class InvitedList
{
	public bool success;
	public Friend[] friends;

	public class Friend
	{
		public string id;
		public string name;
		public string photo;
	}
}
