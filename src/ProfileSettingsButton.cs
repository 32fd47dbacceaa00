/*
 * Click opens the settings popup and, when a leaderboard is on the popup stack, removes the
 * profile root from that stack.
 */
using UnityEngine;

public class ProfileSettingsButton : MonoBehaviour
{
    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private void Click()
    {
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.Settings);
        if (Singleton<PopupViewManager>.Instance.ContainPopup(WindowType.Leaderboard))
        {
            Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.ProfileRoot);
        }
    }
}
