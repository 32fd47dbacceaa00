using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Close buttons name OnClick as their listener; it closes the top pop-up.
/// </summary>
public class CloseError : MonoBehaviour
{
    private void Start()
    {
    }

    private void OnDisable()
    {
    }

    private void OnClick()
    {
        Singleton<PopupViewManager>.Instance.ClosePopup();
    }
}
