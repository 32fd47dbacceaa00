/*
 * Click handler that opens the JoinBuddie popup through the popup manager.
 */
using UnityEngine;

public class OpenJoinBuddiePopup : MonoBehaviour
{
    public void Click ()
    {
        PopupViewManager.Instance.OpenPopup(WindowType.JoinBuddie);
    }
}
