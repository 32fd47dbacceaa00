/*
 * Reply to collecting a timed bonus: the decimal amount, plus a Bonus with a ready flag and a
 * seconds count.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Collect_TimeBonus
{
	public bool success;
    public decimal amount;
    public Bonus bonus;
	
	[System.Serializable]
	public class Bonus
	{
		public bool ready;
		public int seconds;
	}
}
