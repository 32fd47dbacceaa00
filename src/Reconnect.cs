using UnityEngine;

/// <summary>
/// Shows the loader as soon as the object wakes. A click reconnects to the server id stored on the
/// application manager, passing an empty string, and closes the popup.
/// </summary>
public class Reconnect : MonoBehaviour {

    void Awake()
    {
        Provider.Instance.ApplicationManager.SendLoader(true);
    }

    public void Click()
    {
        Provider.Instance.ApplicationManager.ReconnectToServer(Provider.Instance.ApplicationManager.reconnectServerId, string.Empty);
        Singleton<PopupViewManager>.Instance.ClosePopup();
    }
}
