/*
 * Routes a left-panel toggle change by ident to RoomGameManager and to LeftUIController for
 * saving. Auto-rebuy passes the toggle value as is. Show-muck passes its inverse to
 * SetShowMuckState but saves the value itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeftUiCheckBoxLogic : MonoBehaviour
{
    public LeftUiCheckBoxLogic.Ident ident;

    public void Click(Toggle button)
    {
        if (this.ident == LeftUiCheckBoxLogic.Ident.AutoRebuy)
        {
            SingletonCustom<RoomGameManager>.Instance.SetAutoRebuyState(button.isOn);
            SingletonCustom<LeftUIController>.Instance.SaveAutoreBuy(button.isOn);
        }
        else
        {
            SingletonCustom<RoomGameManager>.Instance.SetShowMuckState(!button.isOn);
            SingletonCustom<LeftUIController>.Instance.SaveShowMuck(button.isOn);
        }
    }

    public enum Ident
    {
        AutoRebuy,
        ShowMuck,
    }
}
