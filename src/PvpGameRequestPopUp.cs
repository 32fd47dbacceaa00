/*
 * Popup for an incoming PvP request. InitMessage takes the sender and player photo references, the
 * request id and the receiver, then loads both photos. The two button handlers answer with a
 * refuse or accept message carrying that id before closing.
 */
using UnityEngine;

public class PvpGameRequestPopUp : MonoBehaviour, IPopUpMsg
{
    public GameObject senderPhoto;

    public GameObject playerPhoto;

    private string aaid;

    public string[] receivers;

    int visible = -2;
    public void InitMessage(WindowState state, params string[] msg)
    {
        // msg needs at least four entries: 0 sender photo, 1 player photo, 2 id returned in the
        // answer, 3 receiver; fewer throws IndexOutOfRangeException.
        receivers = new string[1] { msg[3] };

        aaid = msg[2];

        StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[0], senderPhoto, SetSenderPhotoVisible));
        StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[1], playerPhoto, SetPlayerPhotoVisible));
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private void ignorButton_OnClick()
    {
        Provider.Instance.ConnectionManager.ProposalRefused(receivers, new Message("1x1_refuse", aaid));
        Singleton<PopupViewManager>.Instance.ClosePopup();
    }

    private void acceptButton_OnClick()
    {
        Provider.Instance.ConnectionManager.ProposalAccepted(receivers, new Message("1x1_accept", aaid));
        Singleton<PopupViewManager>.Instance.ClosePopup();
    }

    void SetSenderPhotoVisible()
    {
        // Each photo's z is set to -2 once that photo has loaded.
        senderPhoto.transform.localPosition = new Vector3(senderPhoto.transform.localPosition.x, senderPhoto.transform.localPosition.y, visible);
    }


    void SetPlayerPhotoVisible()
    {
        playerPhoto.transform.localPosition = new Vector3(playerPhoto.transform.localPosition.x, playerPhoto.transform.localPosition.y, visible);
    }
}
