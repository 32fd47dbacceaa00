/*
 * Holds one lobby room row: RoomLobbyData carries the row's data, and RoomDataController.Init
 * copies it into fields, string copies and UI texts. In sit-and-go and spin-and-go view states,
 * the buy-in comes from the payment, the maximum buy-in is zero, and the max label shows the
 * prizes text. The password flag is stored for other code to read, and InitBg toggles the row
 * background.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class RoomLobbyData
{
    public string roomId;
    public string name;
    public decimal minBets;
    public decimal maxBets;
    public decimal minBuyIn;
    public decimal maxBuyIn;
    public int currentPlayers;
    public int maxPlayers;
    public string speed;
    public bool password;
    public decimal payment;
    public string prizes;
}

public class RoomDataController : MonoBehaviour
{
    public Text roomId;
    public Text roomName;
    public Text bets;
    public Text players;
    public Text min;
    public Text max;
    public LoadRoom loader;
    public GameObject lockImage;
    public bool password;
	public GameObject lockPassword;
	public Image background;

    private decimal minBets;
    private decimal maxBets;
    public decimal minBuyIn;
    private decimal maxBuyIn;
    public string payment;

    /// <summary>
    /// These are string copies of the lobby values, set by Init for other code to read.
    /// </summary>
    public string maxBuyInStr;
    public string minBuyInStr;
    public string minBetsStr;
    public string maxPlayersStr;
    public string currentPlayersStr;

    public decimal MinBets
    {
        get { return minBets; }
    }

    public decimal MaxBets
    {
        get { return maxBets; }
    }

    public decimal MinBuyIn
    {
        get { return minBuyIn; }
    }

    public decimal MaxBuyIn
    {
        get { return maxBuyIn; }
    }

    public void Init(RoomLobbyData data)
    {
        minBets = data.minBets;
        maxBets = data.maxBets;

		// The same state check is repeated below for the labels, and both checks must match so
		// that the fields and labels agree.
		if(SingletonCustom<RoomsViewManager>.Instance.currentState != RoomsViewManager.VievState.Sitngo && SingletonCustom<RoomsViewManager>.Instance.currentState != RoomsViewManager.VievState.SpinNGo)
        {
            minBuyIn = data.minBuyIn;
            maxBuyIn = data.maxBuyIn;
            minBuyInStr = data.minBuyIn.ToString();
            maxBuyInStr = data.maxBuyIn.ToString();
        } else {
            minBuyIn = data.payment;
            minBuyInStr = data.payment.ToString();
            maxBuyIn = 0;
            maxBuyInStr = "0";
        }

		maxPlayersStr = data.maxPlayers.ToString();
		currentPlayersStr = data.currentPlayers.ToString();
		minBetsStr = data.minBets.ToString();

        // This shows the three characters before the last one: a roomId of "ab12345" (length 7)
        // gives Substring(3, 3) = "234", and ids shorter than four characters throw.
        roomId.text = data.roomId.Substring(data.roomId.Length - 4, 3);
        roomName.text = data.name;
        // A line break separates the minimum and maximum bet so that they stack in the label.
        bets.text = Provider.Instance.Helper.ConvertMoney(-this.minBets, 0, false) + "/" + "\n" + Provider.Instance.Helper.ConvertMoney(-this.maxBets, 0, false);
        players.text = data.currentPlayers.ToString() + "/" + data.maxPlayers.ToString();

        if(SingletonCustom<RoomsViewManager>.Instance.currentState != RoomsViewManager.VievState.Sitngo && SingletonCustom<RoomsViewManager>.Instance.currentState != RoomsViewManager.VievState.SpinNGo)
        {
            min.text = Provider.Instance.Helper.ConvertMoney(this.minBuyIn.ToString(), MoneyDisplayMode.MODE_FLOAT, 0);
            max.text = Provider.Instance.Helper.ConvertMoney(this.maxBuyIn.ToString(), MoneyDisplayMode.MODE_FLOAT, 0);
		} else {
            min.text = Provider.Instance.Helper.ConvertMoney(this.minBuyIn.ToString(), MoneyDisplayMode.MODE_FLOAT, 0);
            // Here the max label is plain prizes text, not a money amount.
            max.text = data.prizes;
        }
        this.password = data.password;
    }

	public void InitBg (bool hide)
	{
		background.enabled = !hide;
	}
}
