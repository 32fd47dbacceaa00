/*
 * Opens the Diller chat through PopupViewManager when clicked.
 */
using UnityEngine;

public class OpenDillerChatButton : MonoBehaviour
{
    public void Click()
    {
        Singleton<PopupViewManager>.Instance.ShowDillerChat();
    }
}
