/*
 * Click handler that tells the shared RaiseController to enable its button.
 */
using UnityEngine;

public class CloseRaiseBetSlider : MonoBehaviour
{
    public void Click()
    {
        Singleton<RaiseController>.Instance.EnableButton();
    }
}
