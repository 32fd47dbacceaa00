/*
 * Awake turns the loader on. Click hides the room buttons, loads build index 1 and closes the
 * popup before the scene swaps on the next frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReloadButton : MonoBehaviour
{
    private void Awake()
    {
        Provider.Instance.ApplicationManager.SendLoader(true);
    }

    public void Click()
    {
        RoomButtonsController.Instance.SetActive(false);
        SceneManager.LoadScene(1);
        Singleton<PopupViewManager>.Instance.ClosePopup();
    }
}
