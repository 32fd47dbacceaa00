/*
 * Paged club list reply whose entries use the top-level Club shape, not ClubLeaderboard.Club.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Clubs
{
	public bool success;
	public int total;
	public int page;
	public int perPage;
	public string q;
	public Club[] list;
}
