/*
 * Drives one buddy entry: it resets the photo sprite, sends a delete for the stored user_id, and
 * opens that user's profile after closing the current popup. OpenProfile parses user_id with
 * Convert.ToInt32, so a non-numeric id throws.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class BuddyUserBlock : MonoBehaviour {
	
	public GameObject photo;
	public Text my_name;
	[HideInInspector]
	public string user_id;

	public GameObject deleteButton;
	public Sprite defaultPhoto;

	public void DeleteBuddy ()
	{
		Provider.Instance.ConnectionManager.SendBuddyDelete (this.user_id);
	}

	public void SetDefaultPhoto()
	{
		photo.GetComponent<Image>().sprite = defaultPhoto;
	}

	public void OpenProfile ()
	{
		Singleton<PopupViewManager>.Instance.ClosePopup ();
		Singleton<PopupViewManager>.Instance.profilePage = ProfilePage.Profile;
		Provider.Instance.ConnectionManager.GetUserProfile(Convert.ToInt32(this.user_id));
	}
}
