/*
 * Hides its own object at start unless the application is in the Room state.
 */
using UnityEngine;
using UnityEngine.UI;

public class InviteAllButton : MonoBehaviour
{
     private void Start()
     {
        if (Provider.Instance.ApplicationManager.state != ApplicationState.Room)
        {
            gameObject.SetActive(false);
            return;
        }
     }
}
