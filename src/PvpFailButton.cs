/*
 * OnClick records the PvP attempt as failed in PlayerHolder and then closes the current popup; the
 * other hooks are empty.
 */
using UnityEngine;

public class PvpFailButton : MonoBehaviour
{
    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private void OnClick()
    {
        Singleton<PlayerHolder>.Instance.pvpFailed = true;
        Singleton<PopupViewManager>.Instance.ClosePopup();
    }
}
