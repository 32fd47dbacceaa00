/*
 * Shows or hides one leaderboard tab by club membership. It is hidden at start when the user has
 * no club and shown after a successful join. A successful leave hides it and resets the
 * leaderboard controller to its friends state.
 */
using UnityEngine;

public class DisableLeaderboardTab : MonoBehaviour
{

	public GameObject leaderboardTab;

	void OnEnable ()
	{
		Provider.Instance.ConnectionManager.OnClubLeave += ConnectionManager_OnClubLeave;
		Provider.Instance.ConnectionManager.OnJoinClub += ConnectionManager_OnJoinClub;
	}

	void OnDisable ()
	{
		Provider.Instance.ConnectionManager.OnClubLeave -= ConnectionManager_OnClubLeave;
		Provider.Instance.ConnectionManager.OnJoinClub -= ConnectionManager_OnJoinClub;
	}

	void ConnectionManager_OnClubLeave (object sender, ConnectionManager.ClubResponse e)
	{
		// A response without success leaves the tab as it is.
		if (e.success) {
			leaderboardTab.gameObject.SetActive (false);
			SingletonCustom<LeaderBoardController>.Instance.ResetToFriendsState ();
		}
	}

	void ConnectionManager_OnJoinClub (object sender, ConnectionManager.ClubResponse e)
	{
		if (e.success) {
			leaderboardTab.gameObject.SetActive (true);
		}
	}

	void Start ()
	{
		// At start the tab stays as set in the scene only when userData.club is non-null.
		if (Singleton<DirectoryHolder>.Instance.userData.club != null) {
			return;
		}

		leaderboardTab.gameObject.SetActive (false);
	}
}
