/*
 * Shows or hides the one assigned panel on a UI click, and logs an error when no panel is set.
 */
using UnityEngine;

public class ActivatePanel : MonoBehaviour
{
    public GameObject panel;

    public void Click (bool enable)
    {
        if (panel != null)
        {
            panel.SetActive(enable);
        }
        else
        {
            Debug.LogError("Null reference");
        }
    }
}
