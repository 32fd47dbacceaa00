using UnityEngine;

public class ActivateObject : MonoBehaviour {
    [SerializeField]
    GameObject targetObject;

    void Start () {}

    void OnDestroy () {}

    void OnCkick () {
        if (targetObject != null && !targetObject.activeSelf) {
            targetObject.SetActive (true);
        }
    }
}
