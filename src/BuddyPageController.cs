/*
 * Shows one page of a profile's buddy list in a fixed set of frames and pages through it. OnEnable
 * subscribes to buddy state updates and requests the current page, and SetBuddiesSearch stores the
 * reply and fills the frames through InitUserBlocks. LeftClick and RightClick change the page and
 * request again, and a removal event for the shown profile reloads the same page.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class BuddyPageController : MonoBehaviour {

	[SerializeField]
	public List<GameObject> frames;

	private Buddies buddies;
	/// <summary>
	/// Pages count from 1, and LeftClick never moves below it.
	/// </summary>
	private int page = 1;
	private void OnEnable ()
	{
		Provider.Instance.EventManager.OnBuddyStateUpdate += this.UpdateBuddy;
		this.GetBuddys();
	}

	private void OnDisable ()
	{
		Provider.Instance.EventManager.OnBuddyStateUpdate -= this.UpdateBuddy;
	}

	void GetBuddys()
	{
		Provider.Instance.ConnectionManager.SearchBuddiesFromId (new System.Action<String>(SetBuddiesSearch), String.Empty, page.ToString(), "0", Singleton<PlayerHolder>.Instance.userProfile.info.id, "2", 10);
	}

	private void SetBuddiesSearch (string response)
	{
		this.buddies = Newtonsoft.Json.JsonConvert.DeserializeObject<Buddies> (response);
		
		// A null or unsuccessful reply leaves the frames as they were.
		if (this.buddies != null && this.buddies.success) {
			this.InitUserBlocks (buddies);
		}
	}

	private void InitUserBlocks (Buddies buddyes)
	{
		if (buddyes.buddies.Length >= 0) {
			// Every frame is hidden first, so frames left over from a longer earlier page do not
			// stay visible.
			foreach (GameObject frame in frames) {
				frame.SetActive (false);
			}
			for (int i = 0; i < buddyes.buddies.Length; i++) {
				Buddies.Buddy buddy = buddyes.buddies [i];
				GameObject frame = frames [i];
				frame.SetActive(true);

				BuddyUserBlock block = frame.GetComponent<BuddyUserBlock> ();
				if (block != null) {
					block.SetDefaultPhoto();
					block.my_name.text = buddy.name.Split(' ')[0];
					block.user_id = buddy.id;
					// The delete button shows only when the profile's id equals the user info id.
					if (Singleton<PlayerHolder>.Instance.userProfile.info.id != Singleton<PlayerHolder>.Instance.userInfo.id)
					{
						block.deleteButton.SetActive(false);
					}
					else
					{
						block.deleteButton.SetActive(true);
					}
					StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto (buddy.photo, block.photo, null));
				}

				frames.Add (frame);
			}
		}
	}

	public void LeftClick ()
	{
		if (page > 1) {
			page--;
			this.GetBuddys();
		}
	}

	public void RightClick ()
	{
		if (this.buddies != null) {
			// The page count is bTotal divided by ten, rounded up: a bTotal of 25 gives 2, and
			// because 20 < 25 it becomes 3.
			int max = this.buddies.bTotal/10;
			if (max*10 < this.buddies.bTotal) 
			{
				max++;
			}
			if (page < max){
				page++;
				this.GetBuddys();
			}
		}
	}

	private void UpdateBuddy(string playerId, string targetId, bool add)
	{
		if (playerId == Singleton<PlayerHolder>.Instance.userProfile.info.id.ToString () && add == false) {
			this.GetBuddys();
		}
	}
}
