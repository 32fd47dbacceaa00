/*
 * Subscribes to Firebase Messaging in Awake when no token is stored yet, then in Start frees
 * unused assets and asynchronously loads the StartGame scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Firebase.Messaging;
public class SceneLoader : MonoBehaviour
{

    public void InitializeFirebase()
    {
        // Once OnTokenReceived has stored a token, later launches skip subscribing entirely.
        if (!PlayerPrefs.HasKey("FirebaseToken"))
        {
            FirebaseMessaging.TokenReceived += OnTokenReceived;
            FirebaseMessaging.MessageReceived += OnMessageReceived;
            PlayerPrefs.SetInt("FirebaseInit", 1);
        }
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        PlayerPrefs.SetString("FirebaseToken", token.Token);
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log("Received a new message from: " + e.Message.From);
    }
    void Awake()
    {
        InitializeFirebase();
    }
    IEnumerator Start()
    {
        Resources.UnloadUnusedAssets();
        // The scene load starts only after the first frame has ended.
        yield return new WaitForEndOfFrame();
        SceneManager.LoadSceneAsync("StartGame");
    }


}
