/*
 * Opens the chip-buying popup, then drops the VIP message popup from the popup stack.
 */
using UnityEngine;

public class CloseBuyVipMessage : MonoBehaviour
{
    public void Click()
    {
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.BuyChips, WindowState.BuyChips);
        Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.BuyVipMessage);
    }
}
