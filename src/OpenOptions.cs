/*
 * Toggles the options menu object; when the result is visible, it closes the player chat and plays
 * the alert sound.
 */
using UnityEngine;

public class OpenOptions : MonoBehaviour
{
    public GameObject menu;

    public void Click()
    {
        if (menu != null)
        {
            menu.SetActive(!menu.activeSelf);
        }
        if (menu != null && menu.activeSelf)
        {
            Singleton<PopupViewManager>.Instance.ClosePlayerChat();
            Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.Alert);
            Singleton<PopupViewManager>.Instance.ClosePlayerChat();
        }
    }
}
