/*
 * Buy button that stores a store product key and an id. On click it hands the id to the in-app
 * manager and then starts the purchase of the key.
 */
using UnityEngine;

public class BuyProduct : MonoBehaviour {
    public string key;
    public string id;

    public void Click () {
        Provider.Instance.InAppManager.productId = id;
        Provider.Instance.InAppManager.buy (key);
    }

    public void InitKey (string key, string id) {
        this.key = key;
        this.id = id;
    }
}
