/*
 * Toggles the given description object, showing it if it is not active in the hierarchy and hiding
 * it otherwise; the descriptions array is not read here.
 */
using UnityEngine;
using UnityEngine.UI;

public class VipDescription : MonoBehaviour {
    public GameObject[] descriptions;

    public void ShowDescription (GameObject description) {
        description.SetActive (!description.activeInHierarchy);
    }
}
