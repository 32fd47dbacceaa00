/*
 * Activates the assigned target object on click, unless it is unassigned or already active.
 */
using UnityEngine;

public class ActivateObject : MonoBehaviour {
    [SerializeField]
    GameObject targetObject;

    void Start () {}

    void OnDestroy () {}

    void OnClick () {
        if (targetObject != null && !targetObject.activeSelf) {
            targetObject.SetActive (true);
        }
    }
}
