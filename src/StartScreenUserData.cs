/*
 * Start-screen profile panel that exposes the last awakened instance through a static Instance.
 * While enabled it subscribes to EventManager events to keep the balance, VIP badge and jackpot
 * text current, and it asks the server for the jackpot value on each enable. openBeforeInitInApp
 * is raised by buy-chips buttons when they start store init instead of opening the popup.
 */
using UnityEngine;
using iCore;
using UnityEngine.UI;

public class StartScreenUserData : MonoBehaviour
{
	private static StartScreenUserData instance;
	public static StartScreenUserData Instance{ get{ return instance;} }
	public Text userName;
	public Text moneyData;
	public Text levelData;
	public Text levelNumber;
	public Text country;
	public Text expirience;
	public Text jackpotValue;
	public Slider expirienceSlider;
	public GameObject photo;
	public GameObject vip;
	public Sprite[] vipIcons;
	public GameObject loginWithFacebook;

	public Canvas UIObject;

	public bool openBeforeInitInApp;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		Provider.Instance.EventManager.OnUpdateBallance += UpdateBallance;
		Provider.Instance.EventManager.OnUserVipUpdate += UserVipUpdate;
		Provider.Instance.EventManager.OnGetJackpot += UpdateJackpot;
		// The request goes out after subscribing, so the OnGetJackpot reply reaches UpdateJackpot.
		Provider.Instance.ConnectionManager.GetJackpotValue();
	}

	void Start()
	{
		UIObject.worldCamera = Provider.Instance.ApplicationManager.SceneCamera;
		TextFitter.instance.UpdateFitter();
	}

	void OnDisable()
	{
		Provider.Instance.EventManager.OnUpdateBallance -= UpdateBallance;
		Provider.Instance.EventManager.OnUserVipUpdate -= UserVipUpdate;
		Provider.Instance.EventManager.OnGetJackpot -= UpdateJackpot;
	}

	public void UserVipUpdate(string usierId, string vipStatus)
	{
		// Ignores updates for other users by comparing against the logged-in player's id as text.
		if (usierId == Singleton<PlayerHolder>.Instance.userInfo.id.ToString())
		{
			if (vipStatus != "0")
			{
				vip.SetActive(true);
				Image img = vip.GetComponent<Image>();
				// Status n selects vipIcons[n-1]: "2" shows vipIcons[1], while "0" hides the
				// badge.
				img.sprite = vipIcons[System.Int32.Parse(vipStatus) - 1];
			}
			else
			{
				vip.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Same mapping as the string overload, with no user check.
	/// </summary>
	public void UserVipUpdate(int vipStatus)
	{
		if (vipStatus != 0)
		{
			vip.SetActive(true);
			Image img = vip.GetComponent<Image>();
			img.sprite = vipIcons[vipStatus - 1];
		}
		else
		{
			vip.SetActive(false);
		}
	}

	private void UpdateBallance(decimal ballance)
	{
		moneyData.text = Provider.Instance.Helper.ConvertMoney(ballance.ToString(), MoneyDisplayMode.MODE_SHORT_CUT);
	}

	private void UpdateJackpot(string value)
	{
		jackpotValue.text = Provider.Instance.Helper.ConvertMoney(value, MoneyDisplayMode.MODE_SHORT, 0);
	}
}
