/*
 * Opens the buy-chips popup if the in-app store is initialized, else raises the start screen's
 * flag and starts store init; then removes the profile popup from the stack.
 */
using UnityEngine;
using iCore;

public class BuyVipButton : MonoBehaviour 
{
	public void Click()
	{
		if(Provider.Instance.InAppManager.IsInitialized())
    		Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.BuyChips, WindowState.BuyChips);
		else
		{
			StartScreenUserData.Instance.openBeforeInitInApp = true;
			Provider.Instance.InAppManager.Init();
		}

		Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.ProfileRoot);
	}
}
