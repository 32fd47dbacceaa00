/*
 * Click reloads the application by loading build index 0; the other hooks are empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReloadApplication : MonoBehaviour
{
    private void Awake()
    {
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private void Click()
    {
        SceneManager.LoadScene(0);
    }
}
