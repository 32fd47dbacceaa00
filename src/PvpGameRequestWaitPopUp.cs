/*
 * Waiting popup shown after sending a PvP request: InitMessage loads the photos from msg[0] and
 * msg[1], so it needs at least two entries, and each photo's z is set to 0 when its load finishes.
 */
using UnityEngine;

public class PvpGameRequestWaitPopUp : MonoBehaviour, IPopUpMsg
{
    public GameObject senderPhoto;

    public GameObject playerPhoto;

    int visible = 0;
    public void InitMessage(WindowState state, params string[] msg)
    {
        StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[0], senderPhoto, SetSenderPhotoVisible));
        StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[1], playerPhoto, SetPlayerPhotoVisible));
    }
    void SetSenderPhotoVisible()
    {
        senderPhoto.transform.localPosition = new Vector3(senderPhoto.transform.localPosition.x, senderPhoto.transform.localPosition.y, visible);
    }
    void SetPlayerPhotoVisible()
    {
        playerPhoto.transform.localPosition = new Vector3(playerPhoto.transform.localPosition.x, playerPhoto.transform.localPosition.y, visible);
    }
}
