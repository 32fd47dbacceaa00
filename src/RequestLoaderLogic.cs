/*
 * Times out a request: 30 seconds after the loader starts, it opens the connection error popup and
 * drops the loader. Destroying or disabling the loader before then stops the coroutine.
 */
using System.Collections;
using UnityEngine;

public class RequestLoaderLogic : MonoBehaviour
{
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(30);

        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ConnectionError);
        Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.RequestLoader);
    }
}
