/*
 * Owns the room's fixed set of buttons. It wires each RoomButton's click to a handler chosen by
 * its RoomButtonName value, and it shows and hides buttons by that same value. The whole group
 * fades through a CanvasGroup, and other code reaches it through the static Instance set in Awake.
 * Turn events set blockClick, which only the menu handler checks; the other handlers send
 * connection requests or open popups.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomButtonsController : MonoBehaviour
{

    public delegate void ClickListener();

    /// <summary>
    /// Assigned in each Awake; with several instances, the last one to wake is kept.
    /// </summary>
    static RoomButtonsController instance;
    public static RoomButtonsController Instance
    {
        get { return instance; }
    }

    private CanvasGroup m_view;

    /// <summary>
    /// True only when alpha is exactly 1, which SetActive(true) sets. It needs m_view, which is
    /// assigned in Start.
    /// </summary>
    public bool isActive
    {
        get { return m_view.alpha == 1; }
    }

    /// <summary>
    /// Indexed by (int)RoomButtonName, so its order must follow the enum's numeric values: value 0
    /// runs OnOpenMenuClick and value 6 runs OnStopClick.
    /// </summary>
    private ClickListener[] click;
    /// <summary>
    /// ShowButton and HideButton also index this array by (int)RoomButtonName, so element i must be
    /// the button whose m_name has value i.
    /// </summary>
    public RoomButton[] roomButton;

    public bool blockClick = false;

    void Awake()
    {
        instance = this;
        // Runs before any Start, so other components' Start code sees every button hidden.
        HideAllButtons();
    }

    void Start()
    {
        Provider.Instance.EventManager.PlayTurnEvent += TurnHandler;
        Provider.Instance.EventManager.OnShowRoom += ShowRoomHandler;
        // m_view is first set here, so isActive and SetActive need this Start to have run.
        m_view = GetComponent<CanvasGroup>();
        if (isActive)
        {
            SetActive(false);
        }

        click = new ClickListener[]
        {
            OnOpenMenuClick,
            OnExitClick, 
            OnJoinWLClick, 
            OnLeaveWLClick, 
            OnRebuyClick, 
            OnPlayNowClick, 
            OnStopClick
        };

        for (int i = 0; i < roomButton.Length; i++)
        {
            // index is declared inside the loop, so each lambda captures its own value. Capturing
            // i would make every button see roomButton.Length once the loop ends.
            int index = (int)roomButton[i].m_name;
            roomButton[i].button.onClick.AddListener(() =>
            {
                OnButtonClick(index);
            });

            // Buttons left active in the scene are hidden; callers show them later through
            // ShowButton.
            if (roomButton[i].gameObject.activeInHierarchy)
            {
                roomButton[i].gameObject.SetActive(false);
            }
        }

        Provider.Instance.EventManager.OnShowPopup += SetInteactiveState;
    }

    void OnDestroy()
    {
        Provider.Instance.EventManager.OnShowPopup -= SetInteactiveState;
        Provider.Instance.EventManager.PlayTurnEvent -= TurnHandler;
        Provider.Instance.EventManager.OnShowRoom -= ShowRoomHandler;
    }

    void OnButtonClick(int index)
    {
        // The enum value must be below click.Length, which is 7.
        click[index].Invoke();
    }

    public void DisableBlock()
    {
        blockClick = false;
    }

    void OnOpenMenuClick()
    {
        // Only the menu button is blocked during the player's own turn; a blocked press plays a
        // sound instead.
        if (!blockClick)
        {
            Provider.Instance.EventManager.SendOnMenu(true);
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.Mp_poker_Blocked);
        }
    }

    void OnExitClick()
    {
        Provider.Instance.ConnectionManager.GetLeaveRoom();
    }

    void OnJoinWLClick()
    {
		// The room's minBuyIn serves both as the balance threshold and as the amount sent.
		if(Singleton<PlayerHolder>.Instance.userInfo.balance >= Singleton<PlayerHolder>.Instance.roomInfo.minBuyIn)
		{
			Provider.Instance.ConnectionManager.AddToWaitList(Singleton<PlayerHolder>.Instance.roomInfo.minBuyIn);
		}
		else
		{
			Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "Your chips balance is too low! Need " + Provider.Instance.Helper.ConvertMoney(Singleton<PlayerHolder>.Instance.roomInfo.minBuyIn));
		}
    }

    void OnLeaveWLClick()
    {
        Provider.Instance.ConnectionManager.RemoveFromWaitList();
    }

    void OnRebuyClick()
    {
        // Rebuy compares the balance with gameInfo.smallBet, and the message quotes that same
        // value.
        if (Singleton<PlayerHolder>.Instance.userInfo.balance >= Singleton<PlayerHolder>.Instance.gameInfo.smallBet)
        {
            if (!Singleton<PopupViewManager>.Instance.ContainPopup(WindowType.SitIn))
            {
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SitIn);
            }
        }
        else
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "Your chips balance is too low! Need " + Provider.Instance.Helper.ConvertMoney(Singleton<PlayerHolder>.Instance.gameInfo.smallBet));
        }
    }

    void OnPlayNowClick()
    {
		// Same checks as PlayUI's PlayNow: levels[level - 1] needs a level of at least 1, and a
		// maxBet of 0 disables the experience limit.
		if(Singleton<PlayerHolder>.Instance.roomInfo.smallBet > Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userInfo.level - 1].maxBet && Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userInfo.level - 1].maxBet != 0)
		{
			Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "You don't have enough experience to play this game");
		}
		else
		{
			if (Provider.Instance.ApplicationManager.currentRoom != CurrentRoom.SitnGo)
			{
				if (Singleton<PlayerHolder>.Instance.userInfo.balance >= Singleton<PlayerHolder>.Instance.roomInfo.minBuyIn)
				{
					if (!Singleton<PopupViewManager>.Instance.ContainPopup(WindowType.SitIn))
					{
						Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SitIn);
					}
				}
				else
				{
					Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "Your chips balance is too low! Need " + Provider.Instance.Helper.ConvertMoney(Singleton<PlayerHolder>.Instance.roomInfo.minBuyIn));
				}
			}
			else
			{
				if(Singleton<PlayerHolder>.Instance.userInfo.balance >= System.Convert.ToInt64(Singleton<PlayerHolder>.Instance.roomInfo.payment))
				{
					Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SitInSitnGo);
				}
				else
				{
					Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "Your chips balance is too low! Need " + Provider.Instance.Helper.ConvertMoney(-System.Convert.ToInt64(Singleton<PlayerHolder>.Instance.roomInfo.payment)));
				}
			}

			SingletonCustom<RoomGameManager>.Instance.selectedPlace = -1;
		}
    }

    void OnStopClick()
    {
        Provider.Instance.ConnectionManager.StopGame();
    }

    void TurnHandler(int id)
    {
        // blockClick is true exactly while the latest turn event names the local user;
        // DisableBlock also clears it.
        if (id != Singleton<PlayerHolder>.Instance.userInfo.id)
        {
            blockClick = false;
        }
        else
        {
            blockClick = true;
        }
    }

    public void ShowButton(params RoomButtonName[] name)
    {
        int index;
        for (int i = 0; i < name.Length; i++)
        {
            index = (int)name[i];
            // activeInHierarchy also reads false when a parent is inactive, so such a button still
            // gets SetActive(true).
            if (!roomButton[index].gameObject.activeInHierarchy)
            {
                roomButton[index].gameObject.SetActive(true);
            }
        }
    }

    public void HideButton(params RoomButtonName[] name)
    {
        int index;
        for (int i = 0; i < name.Length; i++)
        {
            index = (int)name[i];
            if (roomButton[index].gameObject.activeInHierarchy)
            {
                roomButton[index].gameObject.SetActive(false);
            }
        }
    }

    public void HideAllButtons()
    {
        if (roomButton != null)
        {
            for (int i = 0; i < roomButton.Length; i++)
            {
                if (roomButton[i] != null && roomButton[i].gameObject.activeInHierarchy)
                {
                    roomButton[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            Debug.LogError("roomButton in HideAllButtons is null");
        }
    }

    public void SetActive(bool enable)
    {
        // Alpha, interaction and raycast blocking change together, so a hidden group lets clicks
        // pass to whatever lies behind it.
        m_view.alpha = enable ? 1f : 0;
        m_view.interactable = enable;
        m_view.blocksRaycasts = enable;
    }

    void ShowRoomHandler()
    {
        SetActive(true);
    }

    void SetInteactiveState(bool enable)
    {
    }
}
