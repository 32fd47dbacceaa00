/*
 * Builds one tab per gift category by cloning a template toggle, and switches the gift shop to a
 * chosen category. InitPage only walks the clones stored in buttons, so InitButtons must run
 * before InitPage can change any tab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GlobalGiftShopController : Singleton<GlobalGiftShopController> {
    [SerializeField]
    UnityEngine.UI.Toggle targetButton;

    public Transform tabsContent;

    List<GameObject> buttons = new List<GameObject> ();

    public void InitPage (string category) {
        foreach (var item in buttons) {
            Toggle toggle = item.GetComponent<Toggle> ();
            GlobalGiftShopButton shopButton = item.GetComponent<GlobalGiftShopButton> ();
            if (toggle != null && shopButton != null) {
                // Tabs of other categories are switched off at once, while the matching tab is
                // switched on a frame later through EnableButton.
                if (shopButton.category != category) {
                    toggle.isOn = false;
                } else {
                    StartCoroutine (EnableButton (toggle));
                }
            }
        }

        Singleton<GiftShop>.Instance.SetGifts (category);
    }

    IEnumerator EnableButton (Toggle toggle) {
        // Waiting until the end of the frame sets the matching toggle after the others were turned
        // off in the same InitPage call.
        yield return new WaitForEndOfFrame ();
        toggle.isOn = true;
    }

    public void InitButtons (List<string> categories) {
        if (categories.Count > 0) {
            for (int i = 0; i < categories.Count; i++) {
                if (targetButton != null) {
                    GameObject newButton = Instantiate<GameObject> (targetButton.transform.gameObject);
                    newButton.transform.SetParent (tabsContent, false);
                    GlobalGiftShopButton shopButton = newButton.GetComponent<GlobalGiftShopButton> ();
                    if (shopButton != null) {
                        shopButton.InitButton (categories [i]);
                    }
                    buttons.Add (newButton);
                }
            }

            // The template is hidden after cloning, so only the category clones show.
            targetButton.transform.gameObject.SetActive (false);

            // The first category opens by default. SetGifts for it then runs twice: once inside
            // InitPage and once on the next line.
            InitPage (categories [0]);
            Singleton<GiftShop>.Instance.SetGifts (categories [0]);
        }
    }
}
