/*
 * Requests the linked user's profile and opens it on the Profile page. While the user state is
 * Play, the request is made only when the game UI is not active.
 */
using UnityEngine;

public class OpenUserProfileButton : MonoBehaviour
{
	private UserViewController controller;

	private void Start()
	{
	}

	private void OnDestroy()
	{

	}

	private void Click()
	{
		if (Singleton<PlayerHolder>.Instance.userState == UserState.Play)
		{
			if (!SingletonCustom<RoomGameManager>.Instance.isGameUIActive())
			{
				Singleton<PopupViewManager>.Instance.profilePage = ProfilePage.Profile;
				Provider.Instance.ConnectionManager.GetUserProfile(this.controller.userId);
			}
		} else {
			Singleton<PopupViewManager>.Instance.profilePage = ProfilePage.Profile;
			Provider.Instance.ConnectionManager.GetUserProfile(this.controller.userId);
		}
	}
}
