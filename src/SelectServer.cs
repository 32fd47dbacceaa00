/*
 * Opens the server selection popup and drops any cannot-login popup from the popup stack.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectServer : MonoBehaviour
{
    public void Click()
    {
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SelectServer);
        Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.CantLoginToServer);
    }
}
