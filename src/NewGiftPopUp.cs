/*
 * Shows a received gift and lets the player accept or refuse it. InitMessage reads a five-string
 * message (sender photo URL, sender name, gift image file, gift text, gift id), starts the photo
 * and gift image loads, and keeps the strings so OnEnable can retry the loads. Accept and refuse
 * both drop the gift from DirectoryHolder, send the answer to the server and close the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewGiftPopUp : MonoBehaviour, IPopUpMsg
{
    public GameObject photo;
    public Text senderName;
    public Text playerName;
    public GameObject senderPhoto;
    public GameObject recipientPhoto;
    public GameObject image;
    public Text gift;
    public Canvas UIObject;

    private string urlPath;
    /// <summary>
    /// Size segment placed between the gifts base path and the image file name.
    /// </summary>
    private const string imageSize = "160x160x3/";
    private string giftId;
    
    /// <summary>
    /// Set by the first load callback of any image, so one finished load stops OnEnable from
    /// retrying all of them.
    /// </summary>
    private bool _isLoaded;
    private string[] _msg;
    private int visible = -1;

    void Start()
    {
        UIObject.worldCamera = Provider.Instance.ApplicationManager.SceneCamera;
    }

    public void refuseButton_Click()
    {
        // Refuse removes the gift locally before sending; accept sends first, then removes.
        Singleton<DirectoryHolder>.Instance.RemoveGift(giftId);
        Provider.Instance.ConnectionManager.RefuseGift(giftId);
        Singleton<PopupViewManager>.Instance.ClosePopup();
    }

    public void acceptButton_Click()
    {
        Provider.Instance.ConnectionManager.AcceptGift(giftId);
        Singleton<DirectoryHolder>.Instance.RemoveGift(giftId);
        Singleton<PopupViewManager>.Instance.ClosePopup();
    }

    private void InitMainPath()
    {
        foreach (ConfigurationData.Urls.Url url in Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls)
        {
            // There is no break, so when several entries have type gifts the last one wins; with
            // none, urlPath keeps its previous value.
            if (url.type == "gifts")
            {
                urlPath = url.path;
            }
        }
    }
    
    public void InitMessage(WindowState state, params string[] msg)
    {
        // The base path must be read before the gift image URL is built below.
        InitMainPath();
        _msg = msg;
        if (photo != null)
        {
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[0], photo, () => IsLoaded()));
        }

        if (playerName != null)
        {
            playerName.text = Provider.Instance.Helper.ConvertPlayerName(Singleton<PlayerHolder>.Instance.userInfo.userName, 10);
        }
        if (senderPhoto)
        {
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[0], senderPhoto, () => IsLoaded()));
        }
        if (recipientPhoto)
        {
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(Singleton<PlayerHolder>.Instance.userInfo.photo, recipientPhoto, () => IsLoaded()));
        }
        if (senderName != null)
        {
            senderName.text = Provider.Instance.Helper.ConvertPlayerName(msg[1], 10);
        }

        if (image != null)
        {
            StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(urlPath + imageSize + msg[2], image, () => IsLoaded()));
        }

        // msg[4] is the gift id that the accept and refuse buttons send, so msg needs at least
        // five strings.
        gift.text = msg[3];
        giftId = msg[4];
    }

    private void IsLoaded()
    {
        _isLoaded = true;
    }

    void OnEnable()
    {
        if (!_isLoaded && _msg != null)
        {
            if (photo != null)
            {
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(_msg[0], photo, () => IsLoaded()));
            }
            if (senderPhoto != null)
            {
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(_msg[0], senderPhoto, () => IsLoaded()));
            }
            if (recipientPhoto != null)
            {
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(Singleton<PlayerHolder>.Instance.userInfo.photo, recipientPhoto, () => IsLoaded()));
            }
            if (image != null)
            {
                StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(urlPath + imageSize + _msg[2], image, () => IsLoaded()));
            }
        }
    }
}
