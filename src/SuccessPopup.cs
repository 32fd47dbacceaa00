/*
 * Popup message that loads a photo, named by the first message string, into the photo object
 * through the data load manager's coroutine; msg must hold at least one entry.
 */
using UnityEngine;

public class SuccessPopup : MonoBehaviour, IPopUpMsg {
    public GameObject photo;

    public void InitMessage (WindowState state, string[] msg) {
        if (photo != null) {
            StartCoroutine (Singleton<DataLoadManager>.Instance.LoadPhoto (msg [0], photo, null));
        }
    }
}
