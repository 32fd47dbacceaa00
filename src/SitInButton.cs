/*
 * Handles the sit-in popup's two buttons. SitIn reports the player's current userState through
 * SitInClick, Cancel calls CancelBuyIn, and both then close the popup.
 */
using UnityEngine;

public class SitInButton : MonoBehaviour {
	public enum State{
		SitIn,
		Cancel
	}

	public State state;

	public void Click(){
		if (state == State.SitIn) {
			Provider.Instance.EventManager.SitInClick (Singleton<PlayerHolder>.Instance.userState);
            Singleton<PopupViewManager>.Instance.ClosePopup();
		} else {
			SingletonCustom<RoomGameManager>.Instance.CancelBuyIn ();
            Singleton<PopupViewManager>.Instance.ClosePopup();
		}
	}
}
