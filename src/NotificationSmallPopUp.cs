/*
 * Shows a short buddy or PvP notification. The window state picks the text and whether the
 * accepted or declined sprite shows, and the message supplies two photo URLs plus, optionally, a
 * sender id or name. The strings are kept so OnEnable can retry the photo loads until one of them
 * completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationSmallPopUp : MonoBehaviour, IPopUpMsg
{
    public GameObject senderPhoto;
    public GameObject playerPhoto;
    public string senderId;
    public Text text;
    public GameObject acceptedSprite;
    public GameObject declinedSprite;
    public Text senderName;
    public Text userName;
    public bool _isLoaded;
    private string[] _msg;

    public void InitMessage(WindowState state, params string[] msg)
    {
        _msg = msg;
        // Any other state leaves the text and both sprites as they were.
        switch (state)
        {
            case WindowState.Buddy_Accepted:
                text.text = "The player has accepted your buddy request invitation. You can now search and play with your new buddy!";
                acceptedSprite.SetActive(true);
                break;
            case WindowState.Buddy_Declined:
                text.text = "The player you tried to add as a buddy has declined your buddy request invitation";
                declinedSprite.SetActive(true);
                break;
            case WindowState.PvpDeclined:
                text.text = "PvP GAME REQUEST <color=red>DECLINED</color>";
                declinedSprite.SetActive(true);
                break;
        }

        if (senderPhoto != null)
        {
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[0], senderPhoto, () => Loaded()));
        }

        if (playerPhoto != null)
        {
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[1], playerPhoto, () => Loaded()));
        }
        // Optional parts depend on the exact length: with three strings msg[2] becomes senderId;
        // with four, the first word of msg[3] becomes senderName and senderId is not set.
        if (msg.Length == 3)
        {
            senderId = msg[2];
        }
        if (msg.Length == 4 && senderName != null)
        {
            senderName.text = msg[3].Split(' ')[0];
        }

        if (userName != null)
        {
            userName.text = Singleton<PlayerHolder>.Instance.userInfo.userName;
        }
    }

    void OnEnable()
    {
        // Any single finished load sets _isLoaded, which stops both retries.
        if (!_isLoaded && _msg != null)
        {
            if (senderPhoto != null)
            {
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(_msg[0], senderPhoto, () => Loaded()));
            }

            if (playerPhoto != null)
            {
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(_msg[1], playerPhoto, () => Loaded()));
            }
        }
    }

    private void Loaded()
    {
        _isLoaded = true;
    }
}
