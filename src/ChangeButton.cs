/*
 * Swaps the raise button for the all-in button when SliderDataController raises OnMaxAmount with
 * true, and swaps back when it is raised with false. The handler is subscribed in OnEnable and
 * removed in OnDisable, so it only reacts while this object is enabled.
 */
using System;
using UnityEngine;

public class ChangeButton : MonoBehaviour
{
    public GameObject raiseBetButton;
    public GameObject allinButton;

    private void OnEnable()
    {
        Singleton<SliderDataController>.Instance.OnMaxAmount += new Action<bool>(this.EnableEndButton);
    }

    private void OnDisable()
    {
        Singleton<SliderDataController>.Instance.OnMaxAmount -= new Action<bool>(this.EnableEndButton);
    }

    private void EnableEndButton(bool max)
    {
        if (max)
        {
            // Returning when the all-in button is already shown keeps repeated true notifications
            // from setting the viewer text again.
            if (this.allinButton.activeInHierarchy)
                return;
            this.raiseBetButton.SetActive(false);
            this.allinButton.SetActive(true);
            Singleton<SliderDataController>.Instance.SetViewerText("All In");
        }
        else
        {
            // Likewise, a false notification while the raise button is already shown changes
            // nothing.
            if (!this.allinButton.activeInHierarchy)
                return;
            this.allinButton.SetActive(false);
            this.raiseBetButton.SetActive(true);
            Singleton<SliderDataController>.Instance.DisableViverText();
        }
    }
}
