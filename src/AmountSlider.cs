using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a flag that follows the enabled state.
/// </summary>
public class AmountSlider : MonoBehaviour
{
    private Slider component;
    private bool check;

    private void OnEnable()
    {
        this.check = true;
    }

    private void OnDisable()
    {
        this.check = false;
    }

    private void Update()
    {
    }
}
