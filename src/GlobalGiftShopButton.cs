/*
 * Category tab for the gift shop. Clicking asks the shop controller to switch to this button's
 * category; InitButton sets the category and its label, and OnSelected colors the label as active
 * or inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlobalGiftShopButton : MonoBehaviour {
    public string category;
    public Text categoryName;

    public Color activeColor;
    public Color inactiveColor;

    public void Click () {
        Singleton<GlobalGiftShopController>.Instance.InitPage (category);
    }

    public void InitButton (string category) {
        this.category = category;
        categoryName.text = category;
    }

    public void OnSelected (bool enable) {
        // Coloring is skipped when no label is assigned.
        if (categoryName != null) {
            categoryName.color = enable ? activeColor : inactiveColor;
        }
    }
}
