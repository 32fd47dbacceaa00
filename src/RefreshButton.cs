/*
 * On click, hides the room buttons and reloads the scene at build index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RefreshButton : MonoBehaviour
{
    public void Click()
    {
        RoomButtonsController.Instance.SetActive(false);
        SceneManager.LoadScene(0);
    }
}
