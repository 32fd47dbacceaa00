/*
 * Forwards a click to SitDownController.InitRate, passing -1 when ident is Left and 1 for any
 * other value.
 */
using UnityEngine;

public class AddRateButton : MonoBehaviour
{
    public AddRateButton.Ident ident;

    public void Click()
    {
        if (this.ident == AddRateButton.Ident.Left)
            Singleton<SitDownController>.Instance.InitRate(-1);
        else
            Singleton<SitDownController>.Instance.InitRate(1);
    }

    public enum Ident
    {
        Left,
        Right,
    }
}
