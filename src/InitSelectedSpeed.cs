/*
 * Each time it is enabled, turns every button off and turns on only the one whose list index
 * equals the rooms view's current speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class InitSelectedSpeed : MonoBehaviour
{
	public List <GameObject> buttons;

	void OnEnable()
	{
		InitButton ();
	}

	public void InitButton ()
	{
		if (buttons.Count > 0) {

			foreach (GameObject button in buttons) {
				if (button.activeSelf) {
					button.SetActive (false);
				}
			}

			buttons [(int)SingletonCustom<RoomsViewManager>.Instance.speed].SetActive (true);
		}
	}
}
