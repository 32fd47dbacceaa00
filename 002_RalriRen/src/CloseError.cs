using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// OnClick is private and nothing here calls it.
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
