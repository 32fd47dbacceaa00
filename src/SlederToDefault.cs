/*
 * Resets a Slider on the same object to zero whenever the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlederToDefault : MonoBehaviour
{
    private void OnEnable()
    {
        Slider slider = gameObject.GetComponent<Slider>();
        if(slider != null)
        {
            slider.value = 0;
        }
    }
}
