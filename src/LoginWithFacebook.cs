/*
 * Resets the local session and returns to the StartGame scene. Click wipes PlayerPrefs, carrying
 * the Firebase token and PlayerHolder's pokerType across the wipe. It then resets the root canvas,
 * detaches ApplicationManager's Firebase handlers and loads the scene at the end of the frame.
 */
using Firebase.Messaging;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoginWithFacebook : MonoBehaviour
{
    public void Click()
    {
        // Login starts the coroutine, but the coroutine yields before loading, so the two
        // unsubscriptions below still run before the scene changes.
        Login();
        FirebaseMessaging.TokenReceived -= Provider.Instance.ApplicationManager.OnTokenReceived;
        FirebaseMessaging.MessageReceived -= Provider.Instance.ApplicationManager.OnMessageReceived;
    }
    private void Login()
    {
        string pokerType = Singleton<PlayerHolder>.Instance.pokerType;
        bool hasKey = PlayerPrefs.HasKey("FirebaseToken");
        string token = string.Empty;

        if (hasKey)
        {
            token = PlayerPrefs.GetString("FirebaseToken");
        }
        // DeleteAll clears every key, which is why the token is read first and written back below
        // only if it existed.
        PlayerPrefs.DeleteAll();

        Singleton<PlayerHolder>.Instance.pokerType = pokerType;

        if (hasKey)
        {
            PlayerPrefs.SetString("FirebaseToken", token);
        }
        Singleton<RootCanvasManager>.Instance.SetCanvasToDefault();
        StartCoroutine(WaitAndLogout());
    }
    private void Logout()
    {
        string pokerType = Singleton<PlayerHolder>.Instance.pokerType;
        bool hasKey = PlayerPrefs.HasKey("FirebaseToken");
        string token = string.Empty;
        if (hasKey)
        {
            token = PlayerPrefs.GetString("FirebaseToken");
        }
        PlayerPrefs.DeleteAll();
        Singleton<PlayerHolder>.Instance.pokerType = pokerType;
        if (hasKey)
        {
            PlayerPrefs.SetString("FirebaseToken", token);
        }
        Singleton<RootCanvasManager>.Instance.SetCanvasToDefault();
        StartCoroutine(WaitAndLogout());
    }
    private IEnumerator WaitAndLogout()
    {
        yield return new WaitForEndOfFrame();
        SceneManager.LoadScene("StartGame");
    }
}
