/*
 * Shows one gift slot filled in by GiftShop. A click sends this gift id to the playerId that
 * GiftShop holds, then closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftShopFrame : MonoBehaviour
{
    public GameObject photo;
    public Text my_name;
    public Text price;

    private const int visible = -2;
    public string id;
    public Sprite defaultSprite;

    public void SetDefault()
    {
        photo.GetComponent<Image>().sprite = defaultSprite;
    }

    public void Click()
    {
        Provider.Instance.ConnectionManager.SendGift(Singleton<GiftShop>
            .Instance.playerId, id, "0");

        Singleton<PopupViewManager>.Instance.ClosePopup();
    }

    public void SetVisible()
    {
    }
}
