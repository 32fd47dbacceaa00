using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens the chips shop popup for playerId and playerName, and adds the viewed profile's photo when
/// PlayerHolder holds a profile. The public Click first requires the in-app manager to be
/// initialized. If it is not, Click stores itself on ProfileController, sets chipsInit and starts
/// initialization without opening the shop. ICustomButton.Click skips that check. When it opens the
/// shop from a profile, it also removes the profile popup from the stack and clears the held
/// profile.
/// </summary>
public class OpenChipsShop : MonoBehaviour, ICustomButton
{
    [HideInInspector]
    public string playerId;
    [HideInInspector]
    public string playerName;

    public void Click()
    {
        if (Provider.Instance.InAppManager.IsInitialized())
        {
            if (Singleton<PlayerHolder>.Instance.userProfile != null)
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ChipsShop, WindowState.Null, playerId, playerName, Singleton<PlayerHolder>.Instance.userProfile.info.photo);
            else
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ChipsShop, WindowState.Null, playerId, playerName);
        }
        else
        {
            SingletonCustom<ProfileController>.Instance.chipsInit = true;
            SingletonCustom<ProfileController>.Instance.tempChipsData = this;
            Provider.Instance.InAppManager.Init();
        }
    }

    /// <summary>
    /// Explicit interface implementation: it runs only when the object is called through
    /// ICustomButton, not when Click is called on OpenChipsShop directly, such as from a UI event
    /// bound to the public method.
    /// </summary>
    void ICustomButton.Click()
    {
        if (Singleton<PlayerHolder>.Instance.userProfile != null)
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ChipsShop, WindowState.Null, playerId, playerName, Singleton<PlayerHolder>.Instance.userProfile.info.photo);
            // userProfile is cleared after its photo has been passed in, so a later open without a
            // new profile takes the no-photo branch.
            Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.ProfileRoot);
            Singleton<PlayerHolder>.Instance.userProfile = null;
        }
        else
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ChipsShop, WindowState.Null, playerId, playerName);
        }
    }
}
