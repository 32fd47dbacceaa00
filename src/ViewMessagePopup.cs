/*
 * Popup that shows the first message string as its text; msg needs at least one entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewMessagePopup : MonoBehaviour, IPopUpMsg
{
    public Text message;

    public void InitMessage(WindowState state, params string[] msg)
    {
        message.text = msg[0];
    }
}
