/*
 * Opens the player chat through PopupViewManager when clicked.
 */
using UnityEngine;

public class OpenPlayerChatButton : MonoBehaviour
{
    public void Click()
    {
        Singleton<PopupViewManager>.Instance.ShowPlayerChat();
    }
}
