/*
 * Records in isEnabled whether the component is currently enabled, setting it from Unity's
 * OnEnable and OnDisable callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

public class AmountSlider : MonoBehaviour
{
    private Slider slider;
    private bool isEnabled;

    private void OnEnable()
    {
        this.isEnabled = true;
    }

    private void OnDisable()
    {
        this.isEnabled = false;
    }

    private void Update()
    {
    }
}
