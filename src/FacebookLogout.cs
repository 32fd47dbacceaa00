/*
 * Signs the user out by ending any active Facebook session and wiping all saved PlayerPrefs,
 * keeping only the Firebase token and the poker type. It then resets the canvas and loads the
 * StartGame scene one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class FacebookLogout : MonoBehaviour {
    public void Click()
    {
        Logout();
    }

	private void Logout()
    {
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            FB.LogOut();
        }
        // The token is read before DeleteAll so that it can be written back after the wipe.
        bool hasToken = PlayerPrefs.HasKey("FirebaseToken");
        string token = string.Empty;
        if (hasToken)
        {
            token = PlayerPrefs.GetString("FirebaseToken");
        }
        string pokerType = Singleton<PlayerHolder>.Instance.pokerType;
        PlayerPrefs.DeleteAll();
        Singleton<PlayerHolder>.Instance.pokerType = pokerType;
        if (hasToken)
        {
            PlayerPrefs.SetString("FirebaseToken", token);
        }
        // DeleteAll clears FirebaseInit as well, so it is set again here.
        PlayerPrefs.SetInt("FirebaseInit", 1);
        Singleton<RootCanvasManager>.Instance.SetCanvasToDefault();

        StartCoroutine(WaitAndLogout());
    }

    private IEnumerator WaitAndLogout()
    {
        yield return new WaitForEndOfFrame();
        SceneManager.LoadScene("StartGame");
    }
}
