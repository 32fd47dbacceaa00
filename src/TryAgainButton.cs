/*
 * Reloads the StartGame scene by name, replacing the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TryAgainButton : MonoBehaviour
{
    public void Click()
    {
        SceneManager.LoadScene("StartGame");
    }
}
