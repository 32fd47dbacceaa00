/*
 * Handles a click on a seat. It first refuses players whose level caps the room's stake, then
 * opens the sit-in popup for the room kind or a low-balance message, and finally records the
 * clicked seat in RoomGameManager for the later sit-down request.
 */
using System;
using UnityEngine;
public class SitDown : MonoBehaviour
{
    public UserViewController controller;

    public void Click()
    {
        // Level 1 reads levels[0]. A maxBet of 0 means the level has no cap, so only a nonzero
        // maxBet below the room's smallBet blocks the player, and in that case no seat is
        // recorded.
        if (PlayerHolder.Instance.roomInfo.smallBet > Convert.ToDecimal(ConfigurationData.Instance.pokerConfiguration.levels.levels[PlayerHolder.Instance.userInfo.level - 1].maxBet)
        && ConfigurationData.Instance.pokerConfiguration.levels.levels[PlayerHolder.Instance.userInfo.level - 1].maxBet != 0)
        {
            PopupViewManager.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, new string[] { "You don't have enough experience to play this game" });
        }
        else
        {
            if (Provider.Instance.ApplicationManager.currentRoom != CurrentRoom.SitnGo)
            {
                if (PlayerHolder.Instance.userInfo.balance >= PlayerHolder.Instance.roomInfo.minBuyIn)
                {
                    // Skips opening when a SitIn popup is already shown, so repeated clicks do not
                    // stack copies.
                    if (!PopupViewManager.Instance.ContainPopup(WindowType.SitIn))
                    {
                        PopupViewManager.Instance.OpenPopup(WindowType.SitIn);
                    }
                }
                else
                {
                    PopupViewManager.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, new string[] { "Your chips balance is too low! Need " + Provider.Instance.Helper.ConvertMoney(PlayerHolder.Instance.roomInfo.minBuyIn, 0, false) });
                }
            }
            else
            {
                if (PlayerHolder.Instance.userInfo.balance >= (Convert.ToDecimal(PlayerHolder.Instance.roomInfo.payment)))
                {
                    PopupViewManager.Instance.OpenPopup(WindowType.SitInSitnGo);
                }
                else
                {
                    // payment is negated here, and ConvertMoney turns it positive again, so the
                    // shown amount is the payment.
                    PopupViewManager.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, new string[] { "Your chips balance is too low! Need " + Provider.Instance.Helper.ConvertMoney((-1) * (Convert.ToDecimal(PlayerHolder.Instance.roomInfo.payment)), 0, false) });
                }
            }

            // The seat is recorded whichever popup opened above; without a controller -1 is
            // stored.
            if (controller != null)
            {
                RoomGameManager.Instance.selectedPlace = controller.placeId;
            }
            else
            {
                RoomGameManager.Instance.selectedPlace = -1;
            }
        }
    }
}
