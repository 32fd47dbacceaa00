/*
 * Fills and slides one page of a three-slot leaderboard carousel. While enabled it listens to the
 * leaderboard controller, and it takes a page-data event only when the event's position equals
 * curPosition. The matching Setup method writes the entries into the child frames collected at
 * Start and hides the frames the page does not use. A move event slides the page along x with
 * SmoothDamp. MoveNow then snaps it into place, ClarifyPosition advances curPosition with
 * wrap-around and places x again, and the static OnMoveEnd is raised.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalriRen;

public class LeaderboardPage : MonoBehaviour
{

	/// <summary>
	/// Static, so subscribers hear from every page instance; each page raises it once when its own
	/// slide finishes.
	/// </summary>
	public static event System.EventHandler OnMoveEnd;

	/// <summary>
	/// The carousel slot this page occupies. Page events for other slots are ignored, and
	/// ClarifyPosition changes it after every move.
	/// </summary>
	public FramePosition curPosition;
	/// <summary>
	/// Child frames in hierarchy order. Index i shows page entry i, so a page must not hold more
	/// entries than there are frames.
	/// </summary>
	LeaderboardFrame[] frames;

	/// <summary>
	/// Roughly how long SmoothDamp takes to reach the target.
	/// </summary>
	float smoothTime = 0.2f;
	/// <summary>
	/// The slide stops once x is within this many units of the target, and then the page snaps.
	/// </summary>
	float delta = 0.8f;
	/// <summary>
	/// Distance in x between neighbouring slots; ClarifyPosition places Left, Center and Right at
	/// -step, 0 and step.
	/// </summary>
	float step = 1600f;

	public void OnEnable ()
	{
		// OnDisable undoes each of these subscriptions, so a disabled page receives no data or
		// move events.
		SingletonCustom<LeaderBoardController>.Instance.OnMove += LiderBoardController_OnMove;
		SingletonCustom<LeaderBoardController>.Instance.OnSendFriendsLeaderboard += LiderBoardController_OnSendFriendsLeaderboard;
		SingletonCustom<LeaderBoardController>.Instance.OnSendCountryLeaderboard += LiderBoardController_OnSendCountryLeaderboard;
		SingletonCustom<LeaderBoardController>.Instance.OnSendWorldLeaderboard += LiderBoardController_OnSendWorldLeaderboard;
		SingletonCustom<LeaderBoardController>.Instance.OnSendBuddies += LiderBoardController_OnSendBuddies;
		SingletonCustom<LeaderBoardController>.Instance.OnSendClubLeaderboard += LiderBoardController_OnSendClubLeaderboard;
	}

	public void OnDisable ()
	{
		SingletonCustom<LeaderBoardController>.Instance.OnMove -= LiderBoardController_OnMove;
		SingletonCustom<LeaderBoardController>.Instance.OnSendFriendsLeaderboard -= LiderBoardController_OnSendFriendsLeaderboard;
		SingletonCustom<LeaderBoardController>.Instance.OnSendCountryLeaderboard -= LiderBoardController_OnSendCountryLeaderboard;
		SingletonCustom<LeaderBoardController>.Instance.OnSendWorldLeaderboard -= LiderBoardController_OnSendWorldLeaderboard;
		SingletonCustom<LeaderBoardController>.Instance.OnSendBuddies -= LiderBoardController_OnSendBuddies;
		SingletonCustom<LeaderBoardController>.Instance.OnSendClubLeaderboard -= LiderBoardController_OnSendClubLeaderboard;
	}

	void Start ()
	{
		// The true argument includes inactive frames, which the Setup methods switch back on as
		// entries arrive.
		frames = GetComponentsInChildren<LeaderboardFrame> (true);
	}

	#region Event Handlers

	void LiderBoardController_OnSendFriendsLeaderboard (object sender, SetPage<FriendsLeaderboard.Friend> e)
	{
		// Every page receives every event; this check makes only the page at the event's slot fill
		// its frames.
		if (e.position == curPosition) {
			SetupFriendsFrames (e);
		}
	}

	void LiderBoardController_OnSendCountryLeaderboard (object sender, SetPage<CountryLeaderboard.Country> e)
	{
		if (e.position == curPosition) {
			SetupCountryFrames (e);
		}
	}

	void LiderBoardController_OnSendWorldLeaderboard (object sender, SetPage<WorldLeaderboard.World> e)
	{
		if (e.position == curPosition) {
			SetupWorldFrames (e);
		}
	}

	void LiderBoardController_OnSendBuddies (object sender, SetPage<Buddies.Buddy> e)
	{
		if (e.position == curPosition) {
			SetupBuddiesFrame (e);
		}
	}

	void LiderBoardController_OnSendClubLeaderboard (object sender, SetPage<ClubLeaderboard.Club> e)
	{
		if (e.position == curPosition) {
			SetupClubFrames (e);
		}
	}

	#endregion

	#region Setup

	void SetupFriendsFrames (SetPage<FriendsLeaderboard.Friend> leaderboard)
	{
		// Unlike the other setups, every frame is turned on first, then frames past the page and
		// null entries are hidden again.
		foreach (LeaderboardFrame frame in frames) {
			frame.gameObject.SetActive (true);
		}
		// Hides the frames from index frame.Length onward, undoing part of the blanket activation
		// above.
		SetActiveImages (leaderboard.frame.Length);

		for (int i = 0; i < leaderboard.frame.Length; i++) {

			// A null entry hides its frame, so a page can have gaps inside its range.
			if (leaderboard.frame [i] != null) {

				frames [i].my_name.text = Provider.Instance.Helper.ConvertPlayerName (leaderboard.frame [i].name, 10);
				frames [i].level.text = leaderboard.frame [i].rank;
				frames [i].user_id = leaderboard.frame [i].id.ToString ();
				frames [i].balance.text = Provider.Instance.Helper.ConvertMoney (leaderboard.frame [i].balance.ToString (), MoneyDisplayMode.MODE_SHORT_CUT);
				// The photo loads in a coroutine run by this page, so deactivating the page's
				// GameObject stops loads still in progress.
				StartCoroutine (Singleton<DataLoadManager>.Instance.LoadPhoto (leaderboard.frame [i].photo, frames [i].photo));
				frames [i].playerPhoto = leaderboard.frame [i].photo;

				frames [i].ChangeState (LeaderboardFrame.State.FriendActive);
				frames [i].EnableBragButton (true);

				// The player's own row passes false to DeactivateBragSendGift, and every other row
				// passes true.
				if (leaderboard.frame [i].id == Singleton<PlayerHolder>.Instance.userInfo.id) {
					frames [i].DeactivateBragSendGift (false);
				} else {
					frames [i].DeactivateBragSendGift (true);
					// DeactivetaBrag gets true only when the entry's facebook field is exactly
					// "1"; any other value, null included, gives false.
					if (leaderboard.frame[i].facebook != "1") {
						frames [i].DeactivetaBrag (false);
					} else {
						frames [i].DeactivetaBrag (true);
					}
				}

			} else {
				frames [i].gameObject.SetActive (false);
			}
		}
	}

	void SetupCountryFrames (SetPage<CountryLeaderboard.Country> leaderboard)
	{
		SetActiveImages (leaderboard.frame.Length);

		for (int i = 0; i < leaderboard.frame.Length; i++) {
			if (leaderboard.frame [i] != null) {
				// SetActiveImages with a shorter page leaves the earlier frames as they were, and
				// a frame hidden by an earlier null entry is turned back on here.
				if (!frames [i].gameObject.activeInHierarchy) {
					frames [i].gameObject.SetActive (true);
				}
				frames [i].my_name.text = Provider.Instance.Helper.ConvertPlayerName (leaderboard.frame [i].name, 10);
				frames [i].level.text = leaderboard.frame [i].rank;
				frames [i].user_id = leaderboard.frame [i].id.ToString ();
				frames [i].balance.text = Provider.Instance.Helper.ConvertMoney (leaderboard.frame [i].balance.ToString (), MoneyDisplayMode.MODE_SHORT_CUT);
				StartCoroutine (Singleton<DataLoadManager>.Instance.LoadPhoto (leaderboard.frame [i].photo, frames [i].photo));
				frames [i].playerPhoto = leaderboard.frame [i].photo;

				frames [i].ChangeState (LeaderboardFrame.State.CountryTop);
				// Country rows never turn the brag button on. Only the DeactivateBragSendGift
				// argument depends on whether the row is the player's.
				frames [i].EnableBragButton (false);

				if (leaderboard.frame [i].id == Singleton<PlayerHolder>.Instance.userInfo.id) {
					frames [i].DeactivateBragSendGift (false);
				} else {
					frames [i].DeactivateBragSendGift (true);
				}

			} else {
				frames [i].gameObject.SetActive (false);
			}
		}
	}

	void SetupWorldFrames (SetPage<WorldLeaderboard.World> leaderboard)
	{
		// Same flow as the country setup, differing only in the WorldTop state.
		SetActiveImages (leaderboard.frame.Length);

		for (int i = 0; i < leaderboard.frame.Length; i++) {

			if (leaderboard.frame [i] != null) {
				if (!frames [i].gameObject.activeInHierarchy) {
					frames [i].gameObject.SetActive (true);
				}
				frames [i].my_name.text = Provider.Instance.Helper.ConvertPlayerName (leaderboard.frame [i].name, 10);
				frames [i].level.text = leaderboard.frame [i].rank;
				frames [i].user_id = leaderboard.frame [i].id.ToString ();
				frames [i].balance.text = Provider.Instance.Helper.ConvertMoney (leaderboard.frame [i].balance.ToString (), MoneyDisplayMode.MODE_SHORT_CUT);
				StartCoroutine (Singleton<DataLoadManager>.Instance.LoadPhoto (leaderboard.frame [i].photo, frames [i].photo));
				frames [i].playerPhoto = leaderboard.frame [i].photo;

				frames [i].ChangeState (LeaderboardFrame.State.WorldTop);
				frames [i].EnableBragButton (false);

				if (leaderboard.frame [i].id == Singleton<PlayerHolder>.Instance.userInfo.id) {
					frames [i].DeactivateBragSendGift (false);
				} else {
					frames [i].DeactivateBragSendGift (true);
				}

			} else {
				frames [i].gameObject.SetActive (false);
			}
		}
	}

	void SetupBuddiesFrame (SetPage<Buddies.Buddy> buddies)
	{
		SetActiveImages (buddies.frame.Length);

		for (int i = 0; i < buddies.frame.Length; i++) {
			if (buddies.frame [i] != null) {
				if (!frames [i].gameObject.activeInHierarchy) {
					frames [i].gameObject.SetActive (true);
				}
				// Buddy entries also carry online status and game info. Their id is already a
				// string and is stored as it is.
				frames [i].online = buddies.frame [i].online;
				frames [i].gameInfo = buddies.frame [i].gameInfo;
				frames [i].my_name.text = Provider.Instance.Helper.ConvertPlayerName (buddies.frame [i].name, 10);
				frames [i].user_id = buddies.frame [i].id;
				frames [i].balance.text = Provider.Instance.Helper.ConvertMoney (buddies.frame [i].balance.ToString (), MoneyDisplayMode.MODE_SHORT_CUT);
				StartCoroutine (Singleton<DataLoadManager>.Instance.LoadPhoto (buddies.frame [i].photo, frames [i].photo));
				frames [i].playerPhoto = buddies.frame [i].photo;

				// The state follows the controller's current tab: AllBuddies gives Buddy and
				// Online gives Buddy_Online. Any other tab leaves the frame's previous state.
				if (SingletonCustom<LeaderBoardController>.Instance.curTad == TabLeaderbordName.AllBuddies) {
					frames [i].ChangeState (LeaderboardFrame.State.Buddy);
				} else if (SingletonCustom<LeaderBoardController>.Instance.curTad == TabLeaderbordName.Online) {
					frames [i].ChangeState (LeaderboardFrame.State.Buddy_Online);
				}

			} else {
				frames [i].gameObject.SetActive (false);
			}
		}
	}

	void SetupClubFrames (SetPage<ClubLeaderboard.Club> leaderboard)
	{
		// Read again in their present order: the leaderboard list's slides move frames between its ends.
		frames = GetComponentsInChildren<LeaderboardFrame> (true);
		SetActiveImages (leaderboard.frame.Length);

		for (int i = 0; i < leaderboard.frame.Length; i++) {

			if (leaderboard.frame [i] != null) {
				if (!frames [i].gameObject.activeInHierarchy) {
					frames [i].gameObject.SetActive (true);
				}
				frames [i].my_name.text = Provider.Instance.Helper.ConvertPlayerName (leaderboard.frame [i].name, 10);
				frames [i].level.text = leaderboard.frame [i].rank;
				frames [i].user_id = leaderboard.frame [i].id.ToString ();
				frames [i].balance.text = Provider.Instance.Helper.ConvertMoney (leaderboard.frame [i].balance.ToString (), MoneyDisplayMode.MODE_SHORT_CUT);
				StartCoroutine (Singleton<DataLoadManager>.Instance.LoadPhoto (leaderboard.frame [i].photo, frames [i].photo));
				frames [i].playerPhoto = leaderboard.frame [i].photo;

				// Unlike the other top lists, club rows make no brag or gift calls here.
				frames [i].ChangeState (LeaderboardFrame.State.ClubTop);

			} else {
				frames [i].gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Fits the frames to a page of length entries before a Setup loop fills them.
	/// </summary>
	void SetActiveImages (int length)
	{
		if (frames.Length != length) {

			// With length above the frame count, hiddenCount is negative and the loop does nothing.
			int hiddenCount = frames.Length - length;

			// The start index frames.Length - hiddenCount equals length. For example, 10 frames
			// and a page of 7 hide indices 7, 8 and 9 and leave 0 to 6 untouched.
			for (int i = frames.Length - hiddenCount; i < frames.Length; i++) {
				frames [i].gameObject.SetActive (false);
			}

		} else {

			// An exact fit turns every frame on, restoring any that an earlier shorter page or a
			// null entry hid.
			foreach (LeaderboardFrame frame in frames) {
				if (!frame.gameObject.activeInHierarchy) {
					frame.gameObject.SetActive (true);
				}
			}

		}
	}

	#endregion

	#region Movement

	void LiderBoardController_OnMove (object sender, FrameMove e)
	{
		// A left move raises world x by step and a right move lowers it. For example, from x 0 a
		// left move targets 1600.
		if (e.moveLeft) {
			Vector3 endPos = new Vector3 (transform.position.x + step, transform.position.y, transform.position.z);
			Move (endPos, e.moveLeft);
		} else {
			Vector3 endPos = new Vector3 (transform.position.x - step, transform.position.y, transform.position.z);
			Move (endPos, e.moveLeft);
		}
	}

	void Move (Vector3 endPos, bool moveLeft)
	{
		MoveSettings settings = new MoveSettings (endPos, moveLeft);
		// The coroutine is started by method name, which takes a single argument, so target and
		// direction travel together in MoveSettings.
		StartCoroutine ("MoveNow", settings);
	}

	IEnumerator MoveNow (MoveSettings settings)
	{
		// The velocity is local, so each slide starts from rest.
		Vector3 velocity = Vector3.zero;
		if (settings.moveLeft) {
			// With target 1600 the loop runs while x + 0.8 < 1600 and ends once x passes 1599.2.
			// SmoothDamp slows near the target, so the loop stops at a threshold rather than
			// waiting for equality.
			while (transform.position.x + delta < settings.position.x) {
				transform.position = Vector3.SmoothDamp (transform.position, settings.position, ref velocity, smoothTime);
				yield return new WaitForEndOfFrame ();
			}
		} else {
			while (transform.position.x - delta > settings.position.x) {
				transform.position = Vector3.SmoothDamp (transform.position, settings.position, ref velocity, smoothTime);
				yield return new WaitForEndOfFrame ();
			}
		}
		// Removes the leftover gap of up to delta.
		transform.position = settings.position;
		// Must come after the snap, because ClarifyPosition overwrites x from the new slot and so
		// decides the final place.
		ClarifyPosition (settings.moveLeft);
		MoveEnd ();
		yield break;
	}

	void ClarifyPosition (bool moveLeft)
	{
		// A left move steps curPosition to the next enum value and wraps Right to Left. A right
		// move steps back and wraps Left to Right.
		if (moveLeft) {
			if (curPosition != FramePosition.Right) {
				curPosition++;
			} else {
				curPosition = FramePosition.Left;
			}
		} else {
			if (curPosition != FramePosition.Left) {
				curPosition--;
			} else {
				curPosition = FramePosition.Right;
			}				
		}

		// The slot, not the slide target, fixes the final x. For example, a page at Right (x 1600)
		// moving left slides to 3200, becomes Left, and jumps to -1600.
		switch (curPosition) {
		case FramePosition.Left:
			transform.position = new Vector3 (-step, transform.position.y, transform.position.z);
			break;
		case FramePosition.Center:
			transform.position = new Vector3 (0, transform.position.y, transform.position.z);
			break;
		case FramePosition.Right:
			transform.position = new Vector3 (step, transform.position.y, transform.position.z);
			break;
		}
	}

	void MoveEnd ()
	{
		// The check skips raising the event when it has no subscribers.
		if (OnMoveEnd != null) {
			OnMoveEnd (this, System.EventArgs.Empty);
		}
	}

	#endregion
}
