/*
 * Requests the jackpot once on Awake. While enabled, it shows each OnGetJackpot value as converted
 * money followed by a dollar sign.
 */
using UnityEngine;
using UnityEngine.UI;

public class JackpotViewer : MonoBehaviour {
    public Text jackpotValue;

    private void Awake()
    {
        Provider.Instance.ConnectionManager.GetJackpotValue();
    }

    private void OnEnable () {
		Provider.Instance.EventManager.OnGetJackpot += UpdateJackpot;
	}

	private void OnDisable () {
        Provider.Instance.EventManager.OnGetJackpot -= UpdateJackpot;
	}

	void UpdateJackpot (string value) {
        jackpotValue.text = Provider.Instance.Helper.ConvertMoney(value, MoneyDisplayMode.MODE_NUMBER, 0, null, null) + " $";
    }
}
