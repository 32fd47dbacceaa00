/*
 * Button handler that asks the event manager to open the menu.
 */
using UnityEngine;

public class OpenMenu : MonoBehaviour
{
    public void Click()
    {
        Provider.Instance.EventManager.SendOnMenu(true);
    }
}
