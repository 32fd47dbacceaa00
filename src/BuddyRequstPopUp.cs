/*
 * Popup for an incoming buddy request. InitMessage takes its strings by position: 0 and 1 are the
 * photo sources for the sender and the player, 2 is the sender id and 4 is the sender's name. It
 * then starts loading both photos. Accept and Decline each send their reply for senderId, remove
 * the stored request and close the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BuddyRequstPopUp : MonoBehaviour, IPopUpMsg
{
    public GameObject senderPhoto;
    public GameObject playerPhoto;
    public Text playerName;
    public Text senderName;
    int visible;

    public string senderId;
    public bool _isLoaded;
    string[] _msg;

    public void AcceptButtonClick()
    {
        Provider.Instance.ConnectionManager.SendBuddyAccepted(senderId);
        Singleton<DirectoryHolder>.Instance.RemoveBuddyRequest(senderId);
        PopupViewManager.Instance.ClosePopup();
    }

    public void DeclineButtonClick()
    {
        Provider.Instance.ConnectionManager.SendBuddyRefuse(senderId);
        Singleton<DirectoryHolder>.Instance.RemoveBuddyRequest(senderId);
        PopupViewManager.Instance.ClosePopup();
    }

    /// <summary>
    /// At least three strings are needed. Index 4 is read only when more than four are given, and
    /// only its first word is shown.
    /// </summary>
    public void InitMessage(WindowState state, params string[] msg)
    {
        _msg = msg;
        senderId = msg[2];
        if(senderPhoto != null)
        {
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[0], senderPhoto, Loaded));
        }

        if (playerPhoto != null)
        {
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[1], playerPhoto, Loaded));
        }

        if (playerName != null)
        {
            playerName.text = PlayerHolder.Instance.userInfo.userName;
        }

        if (senderName != null && msg.Length>4)
        {
            senderName.text = msg[4].Split(' ')[0];
        }
    }

    /// <summary>
    /// Either photo finishing sets the flag, so one loaded photo is enough to keep OnEnable from
    /// loading again.
    /// </summary>
    void Loaded()
    {
        _isLoaded = true;
    }

    void OnEnable()
    {
        // Disabling the object stops its coroutines. If no photo finished before that, enabling it
        // again restarts both loads from the saved message.
        if(!_isLoaded && _msg!=null)
        {
            if (senderPhoto != null)
            {
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(_msg[0], senderPhoto, Loaded));
            }

            if (playerPhoto != null)
            {
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(_msg[1], playerPhoto, Loaded));
            }
        }
    }
}
