/*
 * Holds the UI references for one chip package entry and switches its promotional stickers.
 * ShowSticker only turns the chosen sticker on and never hides the others, so a caller resets the
 * entry with HideSticker first.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyChipsFrame : MonoBehaviour {
    public BuyProduct buttonBuy;
    public Text chipsName;
    public Text cost;
    public GameObject topPick;
    public GameObject bestValue;
    public GameObject hotDeal;

    public void ShowSticker (StikerType type) {
        switch (type) {
        case StikerType.BestValue:
            bestValue.SetActive (true);
            break;
        case StikerType.HotDeal:
            hotDeal.SetActive (true);
            break;
        case StikerType.TopPick:
            topPick.SetActive (true);
            break;
        }
    }

    public void HideSticker () {
        bestValue.SetActive (false);
        hotDeal.SetActive (false);
        topPick.SetActive (false);
    }
}
