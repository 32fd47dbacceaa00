/*
 * Shows the first string given to InitMessage as the popup text, so msg must hold at least one
 * string.
 */
using UnityEngine;
using UnityEngine.UI;

public class SitDownErrorPopUp : MonoBehaviour, IPopUpMsg
{
    [SerializeField]
    private Text message;


    public void InitMessage(WindowState state, params string[] msg)
    {
        message.text = msg[0];
    }
}
