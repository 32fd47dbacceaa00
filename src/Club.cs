/*
 * Shapes for club replies. Club is a summary. ClubInfo wraps data that repeats those fields and
 * adds bonus, rank, respect and multiplier. ClubPeople is a paged member list with its leader.
 * Numeric-looking values such as users, level and experience arrive as strings, while balances are
 * decimals.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Club
{
	public string id;
	public string user_id;
	public string name;
	public string users;
	public string is_abstract;
	public string create_time;
	public string pic;
}

[System.Serializable]
public class ClubInfo
{
	public bool success;
	public ClubInfoData info;
	
	[System.Serializable]
	public class ClubInfoData
	{
		public string id;
		public string user_id;
		public string name;
		public string users;
		public string is_abstract;
		public string create_time;
		public string pic;
		public string bonus;
		public string rank;
		public string respect;
		public string multiplier;
    }
}

[System.Serializable]
public class ClubPeople
{
	public bool success;
	public People[] people;
	public int total;
	public int page;
	public int perPage;
	public Leader leader;
	
	[System.Serializable]
	public class People
	{
		public string id;
		public string name;
		public string photo;
		/// <summary>
		/// Both rank values come as strings, so they must be parsed before any numeric comparison.
		/// </summary>
		public string rank_chips;
		public string rank_xp;
		public string level;
		public string experience;
		public decimal balance;
    }

	[System.Serializable]
	public class Leader
	{
		public string id;
		public string name;
		public string photo;
		public string level;
		public string experience;
		public decimal balance;
	}
}
