/*
 * Maps server response codes to user-facing popups through PopupViewManager; the static Instance
 * points at whichever component last ran Awake and is null before any has.
 */
using UnityEngine;

/// <summary>
/// Error Manager.
/// </summary>
public class ErrorHandler : MonoBehaviour
{
    private static ErrorHandler _instance;

    public static ErrorHandler Instance
    {
        get
        {
            return _instance;
        }
    }
    
    private void Awake()
    {
        // Each Awake overwrites the instance, so with two handlers in the scene the later one
        // wins.
        _instance = this;
    }
    
    /// <summary>
    /// Handle the specified data
    /// and Open corresponding window.
    /// </summary>
    /// <param name="data">Data.</param>
    public void Handle(BaseResponce data)
    {
        // Codes not listed do nothing. Code 13 opens SitDownError, 500 opens FbLoginError with the
        // server's cause text, and every other listed code shows its fixed text in ViewMessage.
        switch (data.code)
        {
            case 13:                                                //     Wrong Password
				Singleton <PopupViewManager>.Instance.OpenPopup (WindowType.SitDownError, WindowState.Null, new string[]{"Wrong password!!!"});
                break;
            case 51:
				Singleton <PopupViewManager>.Instance.OpenPopup (WindowType.ViewMessage, WindowState.Null, new string[]{"You don't have enought \nexperience to play this game"});
                break;
            case 59:
				Singleton <PopupViewManager>.Instance.OpenPopup (WindowType.ViewMessage, WindowState.Null, new string[]{"You cannot do rebuy if you have cards or you are not at the table."});
                break;
            case 61:
				Singleton <PopupViewManager>.Instance.OpenPopup (WindowType.ViewMessage, WindowState.Null, new string[]{"People with the same IP-address can't play on one table"});
                break;
            case 77:
				Singleton <PopupViewManager>.Instance.OpenPopup (WindowType.ViewMessage, WindowState.Null, new string[]{"This player blocked gifts!"});
                break;
            case 78:
				Singleton <PopupViewManager>.Instance.OpenPopup (WindowType.ViewMessage, WindowState.Null, new string[]{"This player blocked buddy requests!"});
                break;
            case 101:
				// The amount comes from the current roomInfo.minBuyIn in PlayerHolder, negated and
				// formatted by Helper.ConvertMoney, read at the moment the error arrives.
				Singleton <PopupViewManager>.Instance.OpenPopup (WindowType.ViewMessage, WindowState.Null, new string[]{"Your chip balance is too low! Need " + Provider.Instance.Helper.ConvertMoney(-Singleton<PlayerHolder>.Instance.roomInfo.minBuyIn, 0, false) + " chips!"});
                break;
            case 105:
				Singleton <PopupViewManager>.Instance.OpenPopup (WindowType.ViewMessage, WindowState.Null, new string[]{"This seat is already taken!"});
                break;
            case 106:
				Singleton <PopupViewManager>.Instance.OpenPopup (WindowType.ViewMessage, WindowState.Null, new string[]{"Not enough money!"});
                break;
            case 203:
				Singleton <PopupViewManager>.Instance.OpenPopup (WindowType.ViewMessage, WindowState.Null, new string[]{"Daily limit reached!"});
                break;
            case 500:
				Singleton <PopupViewManager>.Instance.OpenPopup (WindowType.FbLoginError, WindowState.Null, new string[]{data.cause});
				// Besides the popup, a 500 deletes the stored FACEBOOK_TOKEN key from PlayerPrefs.
				PlayerPrefs.DeleteKey ("FACEBOOK_TOKEN");
                break;
            case 503:
				Singleton <PopupViewManager>.Instance.OpenPopup (WindowType.ViewMessage, WindowState.Null, new string[]{"Server is not RUNNING"});
                break;
			// Case order in a switch does not affect matching, so 62 sitting after 503 changes
			// nothing.
			case 62:
				Singleton <PopupViewManager>.Instance.OpenPopup (WindowType.ViewMessage, WindowState.Null, new string[]{"This room is only for VIP users!"});
				break;
        }
    }
}
