/*
 * Bare success replies; ClubImages adds a list of club picture names.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class SingleResponce
{
	public bool success;
}

[System.Serializable]
public class ClubImages
{
	public bool success;
	public string[] pics;
}
