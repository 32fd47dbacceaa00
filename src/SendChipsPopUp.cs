/*
 * Stores the recipient id from the first message string. On Click it asks the server to send chips
 * to that user and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class SendChipsPopUp : MonoBehaviour, IPopUpMsg
{
    private string user_id;

    private void OnEnable()
    {

    }

    private void OnDisable()
    {

    }

    private void Click()
    {
        Provider.Instance.ConnectionManager.SendChips(user_id);
        Singleton<PopupViewManager>.Instance.ClosePopup();
    }
    public void InitMessage(WindowState state, string[] msg)
    {
        user_id = msg[0];
    }
}
