using UnityEngine;

/// <summary>
/// Sends an app invite through Facebook when the stored LoginType is 1. Otherwise it closes the
/// current popup and opens the connect-to-Facebook popup.
/// </summary>
public class InviteToApp : MonoBehaviour {

	public void Click()
    {

        // A missing LoginType key reads as 0, so it takes the popup path.
        if (PlayerPrefs.GetInt("LoginType") == 1)
        {
            Provider.Instance.FacebookPost.InviteToApp();
        }
        else
        {
            Singleton<PopupViewManager>.Instance.ClosePopup();
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ConnectToFacebookPopup);
        }
    }
}
