/*
 * Button that holds the target player's id, name and photo. When in-app purchasing is ready, Click
 * opens the chips shop for that player. Otherwise it stores itself on LeaderBoardController, flags
 * the pending open and starts initialisation. OpenPopUp reads a JSON chips-limit response and
 * chooses between two error messages and the send-chips popup.
 */
using UnityEngine;
using UnityEngine.UI;
using JsonFx.Json;

public class OpenSendChipsButton : MonoBehaviour, ICustomButton
{
    [HideInInspector]
    public string playerId;
    [HideInInspector]
    public string playerName;
    [HideInInspector]
    public string playerPhoto;

    private void OpenPopUp(string response)
    {
        if (Provider.Instance.InAppManager.IsInitialized())
        {
            ChipsLimit limit = JsonReader.Deserialize<ChipsLimit>(response);
            if (limit != null && limit.success)
            {
                // An amount of zero means nothing more may be sent today, and an amount above the
                // user's balance cannot be covered.
                if (limit.amount == 0)
                {
                    Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, ErrorMsg.GetError(Error.Daily_Limit_Reached));
                }
                else if (limit.amount > Singleton<PlayerHolder>.Instance.userInfo.balance)
                {
                    Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, ErrorMsg.GetError(Error.Not_Enough_Chips));
                }
                else
                {
                    // limit and send arrive as strings, and int.Parse throws on text that is not a
                    // number. For example, a limit of "1000" and a send of "400" leave 600.
                    int remainingLimit = int.Parse(limit.limit) - int.Parse(limit.send);
                    Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SendChips, WindowState.Null, playerId, playerName, limit.amount.ToString(), limit.limit, remainingLimit.ToString()
                        );
                    Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.ProfileRoot);
                }
            }
        }
        else
        {
            // Same fallback as Click: the pending open is recorded before Init starts.
            SingletonCustom<LeaderBoardController>.Instance.openBeforeInitInApp = true;
            SingletonCustom<LeaderBoardController>.Instance.tempOpenSendChips = this;
            Provider.Instance.InAppManager.Init();
        }

    }

    public void Click()
    {
        if (Provider.Instance.InAppManager.IsInitialized())
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ChipsShop, WindowState.Null, playerId, playerName, playerPhoto);
        }
        else
        {
            SingletonCustom<LeaderBoardController>.Instance.openBeforeInitInApp = true;
            SingletonCustom<LeaderBoardController>.Instance.tempOpenSendChips = this;
            Provider.Instance.InAppManager.Init();
        }
    }
}
