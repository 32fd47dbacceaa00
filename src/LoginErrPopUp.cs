/*
 * Shows only msg[0] in the text field, so callers must pass at least one string.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginErrPopUp : MonoBehaviour, IPopUpMsg
{
    public Text message;

    public void InitMessage(WindowState state, params string[] msg)
    {
        message.text = msg[0];
    }
}
