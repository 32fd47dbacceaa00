/*
 * Hides this object when the server sends checkBack for the local user. The handler stays
 * subscribed from Start until OnDestroy, so it also runs while the object is hidden and checks
 * activeInHierarchy first.
 */
using UnityEngine;
using UnityEngine.UI;

public class SitOutCheckBox : MonoBehaviour {

    // Use this for initialization
    void Start () {
        Provider.Instance.EventManager.OnMessage += EventManager_OnMessage;
	}

    private void EventManager_OnMessage(object sender, MessageData data)
    {
        if (data.userId == Singleton<PlayerHolder>.Instance.userInfo.id && data.message == ServerMsg.checkBack)
        {
            if (gameObject.activeInHierarchy)
            {
                gameObject.SetActive(false);
           }
        }
    }

    private void OnDestroy()
    {
        Provider.Instance.EventManager.OnMessage -= EventManager_OnMessage;
    }
}
