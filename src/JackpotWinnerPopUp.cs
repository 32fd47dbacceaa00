using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Jackpot winner pop-up. msg is laid out as PopupViewManager.CheckWinCards builds it: name,
/// combination, short money, photo, then the combo cards.
/// </summary>
public class JackpotWinnerPopUp : MonoBehaviour, IPopUpMsg
{
    public Text winnerName;
    public Text combination;
    public Text amount;
    public GameObject photo;
    public Image[] cards;

    public void InitMessage(WindowState state, params string[] msg)
    {
        winnerName.text = msg[0];
        combination.text = msg[1];
        amount.text = msg[2];
        StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(msg[3], photo));
        for (int i = 0; i < cards.Length && i + 4 < msg.Length; i++)
        {
            cards[i].sprite = SingletonCustom<RoomGameManager>.Instance.GetCardSprite(msg[i + 4]);
        }
    }
}
