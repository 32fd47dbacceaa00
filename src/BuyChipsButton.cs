/*
 * Stores which WindowState is the chip-buying page. Its enable, disable and click methods have
 * empty bodies.
 */
using UnityEngine;

public class BuyChipsButton : MonoBehaviour
{
    public WindowState buyChipsPage;

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void ButtonClick()
    {

    }
}
