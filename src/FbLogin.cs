/*
 * Button handler that tells the application manager to log in and post, asks it to re-login, then
 * closes the current popup.
 */
using UnityEngine;

public class FbLogin : MonoBehaviour {
    void OnEnable () {}

    void OnDisable () {}

    public void OnClick () {
        Provider.Instance.ApplicationManager.loginAndPost = true;
        Provider.Instance.ApplicationManager.Relogin ();
        Singleton<PopupViewManager>.Instance.ClosePopup ();
    }
}
