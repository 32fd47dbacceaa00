/*
 * Holds the buy button and text references for one VIP offer entry; it has no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyVipFrame : MonoBehaviour {
    public BuyProduct buttonBuy;
    public Text buyText;
    public Text descriptionText;
}
