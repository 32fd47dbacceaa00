/*
 * OnClick asks the popup manager to open the hand rankings, and the enable and disable hooks do
 * nothing.
 */
using UnityEngine;

public class CloseHandRankingsButton : MonoBehaviour 
{
	private void OnEnable()
	{

	}

	private void OnDisable()
	{

	}

	private void OnClick()
	{
		Singleton<PopupViewManager>.Instance.OpenHandRankings();
	}
}
