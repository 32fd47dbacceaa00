/*
 * Handles one leaderboard tab. A click resets the list's frames. Unless the controller reports a
 * move in progress, it then sends this tab's name to the top-button controller and raises the
 * static OnChangeToggle. OnSelect colours the title.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardTabs : MonoBehaviour
{

	public TabLeaderbordName myName;
	public Text title;

	public Color active;
	public Color inactive;

	public LeaderboardList userList;

	public static event System.EventHandler OnChangeToggle;

	#region SendData

	public void Click ()
	{
		if (userList != null) {
			userList.ToStartPosition ();
			for (int i = 0; i < userList.frames.Count; i++) {
				userList.frames [i].SetDefault ();
				// Returns each photo to Unity's default tag.
				userList.frames [i].photo.tag = "Untagged";
			}
		}
		// The list reset above runs even while moving; only the tab switch is skipped.
		if (!SingletonCustom<LeaderBoardController>.Instance.isMoving) {
			SingletonCustom<LeaderboardTopButtonController>.Instance.SendButton (myName);
			if (OnChangeToggle != null) {
				OnChangeToggle (this, null);
			}
		}
	}

	#endregion

	#region Visual

	public void OnSelect (bool enable)
	{
		if (enable) {
			title.color = active;
		} else {
			title.color = inactive;
		}
	}

	#endregion
}
