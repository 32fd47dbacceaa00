/*
 * Stores the chosen table skin index in PlayerPrefs and turns its toggle back on when enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabelChanger : MonoBehaviour 
{
	public Toggle[] skinToglles;

	public void OnChengeSkin(int id)
	{
		PlayerPrefs.SetInt("Skin", id);
	}

	void OnEnable()
	{
		skinToglles[PlayerPrefs.GetInt("Skin")].isOn = true;
	}
}
