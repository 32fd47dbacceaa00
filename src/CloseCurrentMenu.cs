using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hides the assigned menu object on click, and does nothing if no menu is assigned. Option buttons
/// on child objects also call OnClick directly.
/// </summary>
public class CloseCurrentMenu : MonoBehaviour
{
    public GameObject currentMenu;
    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    public void OnClick()
    {
        if (currentMenu != null)
        {
            currentMenu.SetActive(false);
        }
    }
}
