using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Toggle that sets the empty-room or the full-room visibility flag on the rooms view, chosen by
/// ident, and then reapplies the filter.
/// </summary>
public class CheckEmptyRoom : MonoBehaviour {
    public Toggle control;
    public Ident ident;
    
    public enum Ident { Empty, Full }

    /// <summary>
    /// Copies the toggle's current state into the flag picked by ident, and SetFilter then
    /// reapplies the filter with that flag.
    /// </summary>
    public void Click() {
        Debug.LogError("CLICKED");
        if (ident == Ident.Empty) {
            SingletonCustom<RoomsViewManager>.Instance.emptyView = control.isOn;
        } else {
            SingletonCustom<RoomsViewManager>.Instance.fullView = control.isOn;
        }

        SingletonCustom<RoomsViewManager>.Instance.SetFilter();
    }

    public void ToDefault() {
        Debug.LogError("Default");
        // Unchecks the toggle first, so the flag below is written as false.
        control.isOn = false;
        if (ident == Ident.Empty) {
            SingletonCustom<RoomsViewManager>.Instance.emptyView = control.isOn;
        } else {
            SingletonCustom<RoomsViewManager>.Instance.fullView = control.isOn;
        }

        SingletonCustom<RoomsViewManager>.Instance.SetFilter();
    }
}
