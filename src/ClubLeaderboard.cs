/*
 * Reply listing top clubs by chips. Inside this class the nested Club hides the top-level Club, so
 * top_chips_club uses the nested shape, which has an int id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ClubLeaderboard
{
	public bool success;
	public Club[] top_chips_club;
	
	[System.Serializable]
	public class Club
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
