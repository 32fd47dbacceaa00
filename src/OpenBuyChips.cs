/*
 * Opens the buy-chips popup when in-app purchasing is ready; otherwise it records the request in
 * openBeforeInitInApp and starts initialization instead of opening.
 */
using UnityEngine;

public class OpenBuyChips : MonoBehaviour
{
    public void Click()
    {
        if (Provider.Instance.InAppManager.IsInitialized())
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.BuyChips, WindowState.BuyChips);
        }
        else
        {
            StartScreenUserData.Instance.openBeforeInitInApp = true;
            Provider.Instance.InAppManager.Init();
        }
    }
}
