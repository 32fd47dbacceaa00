/*
 * Coordinates the game's modal popups. One popup is shown through openedGamePopup, others wait
 * deactivated in _stack, and gamePopUpHolder lists live popups so they can be found and destroyed
 * by type, name or component. OpenPopup queues the type name and starts WaitAndView, which may
 * wait out the room's result view, loads the popup, asks CheckTypeAndClose whether the new or the
 * current popup goes to the stack, then hides or shows it. CloseGamePopup destroys the shown popup
 * and reactivates the top stacked one. Chats, hand rankings, the sit-and-go message and the
 * request loader are toggled alongside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupViewManager : Singleton<PopupViewManager>
{

	/// <summary>
	/// Set by OpenHandRankings and destroyed by its next call, so this reference also serves as the
	/// toggle state.
	/// </summary>
	private GameObject handRankings = null;
	/// <summary>
	/// Loaded once by ViewSitnGoMessage and reused for text updates until a count of zero or less
	/// destroys it.
	/// </summary>
	private GameObject sitNgoMessage = null;
	private GameObject createClub = null;
	[SerializeField]
	private DillerChat dillerChat;
	[SerializeField]
	private PlayerChat playerChat;
	[SerializeField]
	private Transform canvas;

	[SerializeField]
	private GameObject startLogin;

	private string[] jackpotWinnerCards = null;

	public TabLeaderbordName startLeaderboardPage = TabLeaderbordName.FriendsTop;
	/// <summary>
	/// When true, HidePopup also hides SitIn and BuyChips popups, which otherwise stay visible
	/// while other popups are hidden.
	/// </summary>
	public bool hideAll;
	/// <summary>
	/// Unity's overloaded null test becomes true once the referenced object is destroyed, which is
	/// how later checks notice a closed popup without this field being cleared.
	/// </summary>
	public GameObject openedGamePopup;
	/// <summary>
	/// Live popups from WaitAndView in opening order, SNG_Winner ones excluded by the parameterless
	/// overload; several closers fall back to its last entry as the shown popup. Destroyed entries
	/// stay until CheckPopupList or a removal prunes them.
	/// </summary>
	private List<GameObject> gamePopUpHolder = new List<GameObject>();
	/// <summary>
	/// Type names queued by OpenPopup and not yet sounded; PlaySound plays only for a name found
	/// here and then removes one occurrence, so each open call yields at most one sound.
	/// </summary>
	private List<string> openedType = new List<string>();
    /// <summary>
    /// Deactivated popups waiting behind the shown one; CloseGamePopup reactivates the last
    /// element.
    /// </summary>
    public List<GameObject> _stack = new List<GameObject>();

    /// <summary>
    /// Pairs a window type with message arguments; both values are set only by the constructor.
    /// </summary>
    private class PopUpHolder
    {	  
		public PopUpHolder(WindowType type, string[] args)
		{
			name = type;
			msg = args;
		}
		public string[] msg { get; private set; }
		public WindowType name { get; private set; }
    }

    public ProfilePage profilePage { set; get; }


	private GameObject requestLoader;

	/// <summary>
	/// Each subscription here has a matching removal in OnDestroy. The jackpot table is filled with
	/// Add, which throws on a duplicate key, so it must be filled once per instance.
	/// </summary>
	void Start()
	{
		UnloadResources += UnloadResourcesHandler;
		Provider.Instance.EventManager.PlayTurnEvent += TurnHandler;
		Provider.Instance.EventManager.OnPlayState += PlayStateHandler;
		Provider.Instance.EventManager.OnLockChat += OnLockChat;
		Provider.Instance.EventManager.OnAnnouncement += AnnocoumentHandler;
		Provider.Instance.EventManager.OnServerReboot += OnServerRebootHandler;

	
		// Keys are the codes found in a winner's shortDescription; CheckWinCards shows an empty
		// name for any code missing here.
		jackpotCombination.Add("HC", "High Card");
		jackpotCombination.Add("1P", "One Pair");
		jackpotCombination.Add("2P", "Two Pairs");
		jackpotCombination.Add("3K", "Three Of A Kind");
		jackpotCombination.Add("S", "Straight");
		jackpotCombination.Add("F", "Flush");
		jackpotCombination.Add("FH", "Full House");
		jackpotCombination.Add("4K", "Four Of A Kind");
		jackpotCombination.Add("SF", "Straight Flush");
		jackpotCombination.Add("RF", "Royal Flush");

	}

	void OnDestroy()
	{
		UnloadResources -= UnloadResourcesHandler;
		Provider.Instance.EventManager.PlayTurnEvent -= TurnHandler;
		Provider.Instance.EventManager.OnPlayState -= PlayStateHandler;
		Provider.Instance.EventManager.OnLockChat -= OnLockChat;
		Provider.Instance.EventManager.OnAnnouncement -= AnnocoumentHandler;
		Provider.Instance.EventManager.OnServerReboot -= OnServerRebootHandler;
    }

	public void ShowStartLogginScreen()
	{
		startLogin.SetActive(true);
	}

	public void HideStartStartScreen()
	{
		startLogin.SetActive(false);
	}

	public delegate void BoolDelegate(bool open);

	public delegate void EmptyDelegate();

	public event EmptyDelegate UnloadResources;

	/// <summary>
	/// The manager's own handler, subscribed in Start, answers this event with
	/// Resources.UnloadUnusedAssets.
	/// </summary>
	public void SendUnloadResources()
	{
		if (UnloadResources != null)
		{
			UnloadResources();
		}
	}

	private void AnnocoumentHandler(string message)
	{
		OpenPopup(WindowType.ViewMessage, WindowState.Null, message);
	}
	private void UnloadResourcesHandler()
	{
		Resources.UnloadUnusedAssets();
	}
	private void TurnHandler(int id)
	{
	}
	/// <summary>
	/// After the Winner step, VieiFromFolder waits three seconds and reshows a popup hidden during
	/// the hand. The coroutine is started by its name string, so renaming the method means changing
	/// the string too.
	/// </summary>
	private void PlayStateHandler(PlayStep step)
	{
		if (step == PlayStep.Winner)
		{	
			StartCoroutine("VieiFromFolder");
		}
	}

	IEnumerator VieiFromFolder()
	{	
		
		yield return new WaitForSeconds(3.0f);
		UnHideGamePopup();
	}

	/// <summary>
	/// Locking closes an open player chat; unlocking does not reopen it.
	/// </summary>
	private void OnLockChat(bool enable)
	{
		if (enable && playerChat.isActive)
		{
			playerChat.SetActive(false);
		}
	}
	/// <summary>
	/// On sleep, all held popups are destroyed unless ApplicationManager.loginAndPost is set; then
	/// the flag is consumed instead and only a later sleep clears them.
	/// </summary>
	void OnSleepHandler(bool sleep)
	{
		if (sleep)
		{
			if (!Provider.Instance.ApplicationManager.loginAndPost)
			{
				ClearGamePopupsList();
			}
			else
			{
				Provider.Instance.ApplicationManager.loginAndPost = false;
			}

		}
	}

	/// <summary>
	/// Held popups are destroyed before the Disconnect popup is queued, so it does not stack behind
	/// them.
	/// </summary>
	void OnServerRebootHandler()
	{
		ClearGamePopupsList();
		OpenPopup(WindowType.Disconnect);
	}

	public GameObject GetOpenedPopup()
	{
		return openedGamePopup;
	}

	/// <summary>
	/// The name is queued before the coroutine starts so PlaySound finds it once the popup is
	/// shown. The menu panel is hidden only while the menu controller is inactive.
	/// </summary>
	public void OpenPopup(WindowType type)
	{
		Debug.Log("<color=red>Open popup with type</color> " + type );
		openedType.Add(type.ToString());
		StartCoroutine(WaitAndView(type));
		if (MenuButtonController.Instance != null)
		{
			if (!MenuButtonController.Instance.isActive)
			{
				MenuButtonController.Instance.HidePanel();
			}
		}
	}

	/// <summary>
	/// A ViewMessage during play becomes a red chat line built from msg[0] and is not queued in
	/// openedType, so msg must then hold at least one element. Other calls pass state and msg on to
	/// the popup's IPopUpMsg.
	/// </summary>
	public void OpenPopup(WindowType type, WindowState state, params string[] msg)
	{
		Debug.Log("<color=red>Open popup with message</color> " );
		if (type == WindowType.ViewMessage && PlayerHolder.Instance.userState == UserState.Play)
		{
			Provider.Instance.EventManager.SendChatMsg(new ChatData("<b>Incomming message: </b>" + msg[0], TextColor.red));
		}else
		{
			openedType.Add(type.ToString());
			StartCoroutine(WaitAndView(type, state, msg));
			if (!MenuButtonController.Instance.isActive)
			{
				MenuButtonController.Instance.HidePanel();
			}
		}
	}

	/// <summary>
	/// Sound is picked by exact match of the popup name against a type name: a popup named
	/// DailyBonus plays the DayliBonus clip, other pending names play Alert, and names absent from
	/// openedType play nothing, so reshowing an already sounded popup is silent.
	/// </summary>
	void PlaySound(string name)
	{
		if (openedType.Contains(name))
		{
			
			if(name == WindowType.CaptureScreen.ToString())
			{
				AudioManager.Instance.PlaySFX_WithoutStop(AudioClipName.Camera);
			}else if (name == WindowType.DailyBonus.ToString())
			{
				AudioManager.Instance.PlaySFX_WithoutStop(AudioClipName.DayliBonus);
			}else if(name == WindowType.GetTimeBonus.ToString())
			{
				AudioManager.Instance.PlaySFX_WithoutStop(AudioClipName.TimeBonus);
			}else if (name == WindowType.NewGift.ToString())
			{
				AudioManager.Instance.PlaySFX_WithoutStop(AudioClipName.Gift);
			}else if (name == WindowType.JackpotWinner.ToString())
			{
				AudioManager.Instance.PlaySFX_WithoutStop(AudioClipName.Mp_poker_JackPotWinner);
			}else if (name == WindowType.BuyNow.ToString())
			{
				AudioManager.Instance.PlaySFX_WithoutStop(AudioClipName.NoMoney);
			}else if (name == WindowType.NewAchievement.ToString())
			{
				AudioManager.Instance.PlaySFX_WithoutStop(AudioClipName.Achievement);
			}else
			{
				AudioManager.Instance.PlaySFX_WithoutStop(AudioClipName.Alert);
			}
			CheckOpenedType(name);
		}
	}

	/// <summary>
	/// Only one occurrence is removed; names queued by repeated opens remain until each is
	/// consumed.
	/// </summary>
	void CheckOpenedType(string name)
	{
		if (openedType.Count > 0 && openedType.Contains(name))
		{
			openedType.Remove(name);
		}
	}

	/// <summary>
	/// _stack and openedGamePopup are not touched here, but Unity's null test reports their
	/// destroyed objects as null afterwards.
	/// </summary>
	public void ClearGamePopupsList()
	{
		if (gamePopUpHolder.Count > 0)
		{
			foreach (var heldPopup in gamePopUpHolder)
			{
				if (heldPopup != null)
				{
					Destroy(heldPopup);
				}
			}
			gamePopUpHolder.Clear();
		}
		if (openedType.Count > 0)
		{
			openedType.Clear();
		}
	}

    /// <summary>
    /// The shown popup is removed from the holder, the pending names and the stack before being
    /// destroyed, so no list keeps a reference that later needs pruning.
    /// </summary>
    public void CloseGamePopup()
    {
        if (openedGamePopup != null)
		{
			if (gamePopUpHolder.Contains(openedGamePopup))
			{
				gamePopUpHolder.Remove(openedGamePopup);
			}
			CheckOpenedType(openedGamePopup.name);
            if (_stack.IndexOf(openedGamePopup)>=0)
            {
				_stack.Remove(openedGamePopup);
            }
			Destroy(openedGamePopup);
        }
		if (!HasStackedPopups())
		{
			Provider.Instance.EventManager.ShowPopup(false);
		}
        else
        {
			// Destroyed entries compare equal to null under Unity's overload and are removed one
			// at a time until none remain.
			while (_stack.FindAll(pred => pred == null).Count > 0)
			{
				_stack.Remove(_stack.Find(pred => pred == null));
            }
			if (_stack.Count !=0)
			{
				// The reactivated popup stays in _stack; when it is closed in turn, its stack
				// entry is removed with it.
				_stack[_stack.Count - 1].SetActive(true);
				openedGamePopup = _stack[_stack.Count - 1];
			}
			else
			{
				Provider.Instance.EventManager.ShowPopup(false);
			}

        }
		// Releases assets that nothing references any more.
		Resources.UnloadUnusedAssets();
	}

    /// <summary>
    /// Only the references are dropped; the deactivated objects stay in the scene and in
    /// gamePopUpHolder.
    /// </summary>
    public void ClearPopupStack()
    {
		if (_stack!=null)
        {
			_stack.Clear();
        }
    }

	/// <summary>
	/// Both wrappers skip HidePopup when nothing is shown, so the request loader is then left as it
	/// is.
	/// </summary>
	public void HideGamePopup()
	{
		if (openedGamePopup != null)
		{
			HidePopup(true);
		}
		
	}

	public void UnHideGamePopup()
	{
		if (openedGamePopup != null)
		{
			HidePopup(false);
		}
	}

    /// <summary>
    /// Stacked popups are deactivated at once and appear again only when CloseGamePopup pops them.
    /// </summary>
    private void AddToStack(GameObject _popUp)
    {
		_stack.Add(_popUp);
		_popUp.SetActive(false);
    }

    private bool HasStackedPopups()
    {
		return _stack.Count > 0;
    }

    /// <summary>
    /// Popups whose names contain LogOut, ConnectionError, CantLoginToServer or Disconnect are
    /// neither hidden nor reshown here. Hiding spares SitIn and BuyChips unless hideAll is set;
    /// showing turns the overlay on, plays a pending sound and reactivates. The request loader
    /// follows the hide flag whenever a popup is shown.
    /// </summary>
    void HidePopup(bool hide)
	{
        if (openedGamePopup != null)
		{
			if (!openedGamePopup.name.Contains(WindowType.LogOut.ToString()) )
			{
				if (!openedGamePopup.name.Contains(WindowType.ConnectionError.ToString()))
				{
					if (!openedGamePopup.name.Contains(WindowType.CantLoginToServer.ToString()))
					{
						if (!openedGamePopup.name.Contains(WindowType.Disconnect.ToString()))
						{
							if (hide)
							{
                                string name = openedGamePopup.name;
								if (!hideAll)
								{
									if (!name.Contains(WindowType.SitIn.ToString()))
									{
										if (!name.Contains(WindowType.BuyChips.ToString()))
										{
											Provider.Instance.EventManager.ShowPopup(false);
											openedGamePopup.SetActive(false);
										}
									}
								}
								else
								{
									Provider.Instance.EventManager.ShowPopup(false);
									openedGamePopup.SetActive(false);
								}
							}
							else
							{
								Provider.Instance.EventManager.ShowPopup(true);
								PlaySound(openedGamePopup.name);
								openedGamePopup.SetActive(true);
							}
						}
					}
				}
			}
		}
		if (requestLoader != null)
		{
			requestLoader.SetActive(!hide);
		}
	}

	/// <summary>
	/// true means the new popup waits in the stack behind the shown one; false means the shown one
	/// is stacked and the new one takes over, as for every listed type. FindClub and StartPage also
	/// destroy a held club page first.
	/// </summary>
	bool CheckTypeAndClose(WindowType type)
	{
		bool result = true;
		switch (type)
		{
			case WindowType.SitDownError:
			case WindowType.BuyChips:
			case WindowType.ProfileRoot:
			case WindowType.ViewMessage:
			case WindowType.ProClubManager:
			case WindowType.ProClubManager_CreateClub:
			case WindowType.SendChips:
			case WindowType.NewChips:
			case WindowType.GiftsShop:
			case WindowType.Settings:
			case WindowType.FbLogout:
			case WindowType.LogOut:
			case WindowType.Buddy_Notification:
			case WindowType.PvPGameRequest:
			case WindowType.ChipsShop:
				result = false;
				// i ends as the last index of each component, so when the held JoinClub sits
				// before the CreateClub they swap: JoinClub at 1 and CreateClub at 3 become
				// CreateClub at 1 and JoinClub at 3.
				if (type == WindowType.ViewMessage)
				{
					int holderJoin = -1;
					int holderCreate = -1;
					for (int i = 0; i < gamePopUpHolder.Count; i++)
					{
						if (gamePopUpHolder[i] != null)
						{
							if (gamePopUpHolder[i].GetComponent<JoinClub>() != null)
							{
								holderJoin = i;

							}else if (gamePopUpHolder[i].GetComponent<CreateClub>() != null)
							{
								holderCreate = i;
							}
						}
					}
					if (holderJoin != -1 && holderCreate != -1 && holderJoin < holderCreate)
					{
						GameObject item = gamePopUpHolder[holderJoin];
						gamePopUpHolder[holderJoin] = gamePopUpHolder[holderCreate];
						gamePopUpHolder[holderCreate] = item;
					}
				}
				break;
			case WindowType.ProClubManager_FindClub:
				if (gamePopUpHolder.Count > 0)
				{
					foreach (var heldPopup in gamePopUpHolder)
					{
						if (heldPopup != null)
						{
							if (heldPopup.GetComponent<CreateJoinClubPage>() != null)
							{
								// The break is required: changing the list inside foreach would
								// make the enumerator throw InvalidOperationException on its next
								// step.
								gamePopUpHolder.Remove(heldPopup);
								CheckOpenedType(heldPopup.name);
								Destroy(heldPopup);
								break;
							}
						}
					}
				}
				result = false;
				break;
			case WindowType.ProClubManager_StartPage:
				foreach (var heldPopup in gamePopUpHolder)
				{
					if (heldPopup != null)
					{
						if(heldPopup.GetComponent<JoinClub>() != null)
						{
							gamePopUpHolder.Remove(heldPopup);
                            CheckOpenedType(heldPopup.name);
                            Destroy(heldPopup);
							break;
						}
                    }
				}
				result = false;
				break;
			default:
				break;
		}
		return result;
	}

	/// <summary>
	/// BuyChips, SitIn and SNG_Winner skip the wait while the room shows results, so they can
	/// appear during it.
	/// </summary>
	private IEnumerator WaitAndView(WindowType type)
	{
		CheckPopupList();
		if (SingletonCustom<RoomGameManager>.Instance != null)
		{
			if (type != WindowType.BuyChips && type != WindowType.SitIn && type != WindowType.SNG_Winner)
			{
                while (SingletonCustom<RoomGameManager>.Instance.gameState == GameState.ViewResult)
                {
					yield return new WaitForEndOfFrame();
                }
			}
		}
		yield return new WaitForEndOfFrame();
        // A held ProfileRoot or GiftsShop is destroyed first, so the new one does not sit beside
        // an older copy.
        if (type == WindowType.ProfileRoot || type == WindowType.GiftsShop)
        {
			RemovePopupFromStackFromType(type);
        }
		GameObject popUp = Provider.Instance.ResourcesLoader.GetPopUp(type);
		if (popUp != null)
		{
            // Example: A shown, Settings opened as B, so A is deactivated into the stack and B
            // shown. With a type missing from CheckTypeAndClose's list, B is stacked and A stays.
            if (openedGamePopup == null)
            {
				openedGamePopup = popUp;
            }
            else
            {
                if (CheckTypeAndClose(type))
                {
                    AddToStack(popUp);
                }
                else
                {
					AddToStack(openedGamePopup);
					openedGamePopup = popUp;
                }
            }
            // SNG_Winner popups stay out of the holder, so ClearGamePopupsList and the name-based
            // closers leave them; DestroyWinner removes them from the stack.
            if (popUp.GetComponent<SNG_Winner>() == null)
            {
				gamePopUpHolder.Add(popUp);
			}
		}
		// During the user's move the popup is hidden at once and shown later by UnHideGamePopup.
		// If the new popup was stacked, the sound is looked up for the older shown popup and plays
		// only if its name is still pending.
		if (SingletonCustom<RoomGameManager>.Instance && SingletonCustom<RoomGameManager>.Instance.userMove)
		{
			HideGamePopup();
		}
		else
		{
			Provider.Instance.EventManager.ShowPopup(true);
			PlaySound(openedGamePopup.name);
		}
	}

	void View(WindowType type, WindowState state, params string[] msg)
	{
		CheckPopupList();
	}

    /// <summary>
    /// Names are compared exactly here, unlike the substring checks run on gamePopUpHolder.
    /// </summary>
    public bool HasInStack(WindowType type)
    {
      return _stack.FindAll(pred => pred.name == type.ToString()).Count > 0;

    }

	/// <summary>
	/// Unlike the other overload, SNG_Winner waits out results here and is added to the holder; the
	/// message reaches the popup's IPopUpMsg before the popup is placed.
	/// </summary>
	IEnumerator WaitAndView(WindowType type, WindowState state, params string[] msg)
	{
		CheckPopupList();
		if (SingletonCustom<RoomGameManager>.Instance != null)
		{
			if (type != WindowType.BuyChips && type != WindowType.SitIn)
			{
                while (SingletonCustom<RoomGameManager>.Instance.gameState == GameState.ViewResult)
                {
					yield return new WaitForEndOfFrame();

				}
			}
		}
		yield return new WaitForEndOfFrame();
		GameObject popUp = Provider.Instance.ResourcesLoader.GetPopUp(type);
		IPopUpMsg popUpmsg = popUp != null ? popUp.GetComponent(typeof(IPopUpMsg)) as IPopUpMsg : null;
		if (popUpmsg != null)
		{
			popUpmsg.InitMessage(state, msg);
		}
		if (popUp != null)
		{
            if (openedGamePopup == null)
            {
				openedGamePopup = popUp;
            }
            else
            {
                if (CheckTypeAndClose(type))
                {
					AddToStack(popUp);

				}
                else
                {
					AddToStack(openedGamePopup);
					openedGamePopup = popUp;

                }
            }
			gamePopUpHolder.Add(popUp);
		}
		if (SingletonCustom<RoomGameManager>.Instance && SingletonCustom<RoomGameManager>.Instance.userMove)
		{
			HideGamePopup();
		}
		else
		{
			Provider.Instance.EventManager.ShowPopup(true);
			PlaySound(openedGamePopup.name);
		}
	}

	/// <summary>
	/// Unity's overloaded null test drops popups already destroyed elsewhere.
	/// </summary>
	void CheckPopupList()
	{
		gamePopUpHolder.RemoveAll(item => item == null);

	}

	/// <summary>
	/// Closes the first held popup named with PvPGameRequest_Wait, turns the overlay off and makes
	/// the last remaining held entry the shown popup, or null if none remain; _stack is left alone.
	/// </summary>
	public void ClosePvPGameRequestWait()
	{
		if (gamePopUpHolder.Count > 0)
		{
			foreach (var heldPopup in gamePopUpHolder)
			{
				if (heldPopup.name.Contains(WindowType.PvPGameRequest_Wait.ToString()))
				{
					gamePopUpHolder.Remove(heldPopup);
					Provider.Instance.EventManager.ShowPopup(false);
					CheckOpenedType(heldPopup.name);
					Destroy(heldPopup);
					openedGamePopup = null;
					if (gamePopUpHolder.Count > 0)
					{
						openedGamePopup = gamePopUpHolder[gamePopUpHolder.Count - 1];
					}
					break;
				}
			}
		}
	}

    public void OpenNextWinner()
    {
        CloseGamePopup();
	}

	public void ClosePopup()
    {
        CloseGamePopup();

    }

    /// <summary>
    /// The type argument is ignored; this and the three neighbouring methods all close the shown
    /// popup.
    /// </summary>
    public void CloseNotPopUp(WindowType type)
    {
        CloseGamePopup();

    }

    public void CloseNotPopUps()
    {
        CloseGamePopup();

    }


    /// <summary>
    /// Searches gamePopUpHolder, not _stack, by substring, so ProClubManager also matches a
    /// ProClubManager_CreateClub popup. Only the first match is destroyed, and the shown popup
    /// resets to the last held entry or null.
    /// </summary>
    public void RemovePopupFromStackFromType(WindowType type)
    {
        if (gamePopUpHolder.Count > 0)
        {
            foreach (var heldPopup in gamePopUpHolder)
            {
                if (heldPopup.name.Contains(type.ToString()))
                {
                    gamePopUpHolder.Remove(heldPopup);
                    CheckOpenedType(heldPopup.name);
                    Destroy(heldPopup);
                    openedGamePopup = null;
                    if (gamePopUpHolder.Count > 0)
                    {
                        openedGamePopup = gamePopUpHolder[gamePopUpHolder.Count - 1];
                    }
                    break;
                }
            }
        }
    }

	/// <summary>
	/// Example: a count of 3 shows "Waiting for 3 players", a line break, then the table-full line.
	/// A count of zero or less destroys the message.
	/// </summary>
	public void ViewSitnGoMessage(int count)
	{
		if (count > 0)
		{
			if (sitNgoMessage == null)
			{
				sitNgoMessage = Provider.Instance.ResourcesLoader.GetPopUp(WindowType.SitnGoMessage);
			}
			sitNgoMessage.GetComponentInChildren<Text>().text = "Waiting for " + count + " players" + System.Environment.NewLine + "Game will start when table is full";
		}else
		{
			if (sitNgoMessage != null)
			{
				Destroy(sitNgoMessage);
			}
		}
	}

	/// <summary>
	/// The five values reach the popup's IPopUpMsg in this order, with the id converted to text.
	/// </summary>
	public void SaveNewAchievement(string photo, string chips, string achievementName, string achievementDescription, int id)
    {
		OpenPopup(WindowType.NewAchievement, WindowState.Null, photo, chips, achievementName, achievementDescription, id.ToString());
	}

    public void SaveLevelUp(int level)
    {
		OpenPopup(WindowType.LevelUp, WindowState.Null, level.ToString());
	}

	Dictionary<string, string> jackpotCombination = new Dictionary<string, string>();
	public void OpenJackpotWinner(string winnerId, string amount)
	{
		StartCoroutine(CheckWinCards(winnerId, amount));
	}

	/// <summary>
	/// Polls each frame until the room manager has a winners list, then fills slots: name,
	/// combination name, short money text, photo, then the combo cards. Five cards give an array of
	/// nine with cards in slots four to eight. If no winner id matches, nothing opens.
	/// </summary>
	IEnumerator CheckWinCards(string winnerId, string amount)
	{
		while (SingletonCustom<RoomGameManager>.Instance.winners == null)
		{
			yield return new WaitForEndOfFrame();
		}
		foreach (Winner winner in SingletonCustom<RoomGameManager>.Instance.winners)
		{
			if ( winner.playerId.ToString() == winnerId  )
			{
                string[] jackpotMessage = new string[winner.comboCards.Length + 4];
                jackpotMessage[0] = winner.userName;
				if (jackpotCombination.ContainsKey(winner.shortDescription))
				{
					jackpotMessage[1] = jackpotCombination[winner.shortDescription];
				}
				else
				{
					jackpotMessage[1] = string.Empty;
				}
				
				jackpotMessage[2] = Provider.Instance.Helper.ConvertMoney(amount, MoneyDisplayMode.MODE_SHORT);
				jackpotMessage[3] = Singleton<PlayerHolder>.Instance.GetUserPhoto(int.Parse(winnerId));
				int index = 4;
				int cardIndex = 0;
				while (index < jackpotMessage.Length)
				{
					jackpotMessage[index] = winner.comboCards[cardIndex];
					index++;
					cardIndex++;
				}
				OpenPopup(WindowType.JackpotWinner, WindowState.Null, jackpotMessage);
			
				break;
			}
		}
	}

	public void OpenPlayInvite(string name, string gameName, string roomName, string photo, string aaid)
	{
		OpenPopup(WindowType.PlayInvite, WindowState.Null, name, gameName, roomName, photo, aaid);
	}

	/// <summary>
	/// Toggle: an existing panel is destroyed; otherwise it is loaded with the alert sound and
	/// parented under canvas with worldPositionStays false, keeping its local layout.
	/// </summary>
	public void OpenHandRankings()
	{
		if (handRankings != null)
		{
			Destroy(handRankings);
		}else
		{
			AudioManager.Instance.PlaySFX_WithoutStop(AudioClipName.Alert);
			handRankings = Provider.Instance.ResourcesLoader.GetPopUp(WindowType.HandRankings);
			if (canvas != null)
			{
				handRankings.transform.SetParent(canvas, false);
			}
		}
	}

	public void CloseHandRankings()
	{
		if (handRankings != null)
		{
			Destroy(handRankings);
		}
	}

	

	/// <summary>
	/// Toggle; input and send button are enabled only while the room has a player controller, and
	/// ChatActiveHandlelling re-checks that every frame until the chat closes.
	/// </summary>
	public void ShowDillerChat()
	{
		if (dillerChat.isActive)
		{
			dillerChat.SetActive(false);
		}
		else
		{
			dillerChat.SetActive(true);
			var chat = dillerChat.GetComponent<PlayerChat>();
			if (SingletonCustom<RoomGameManager>.Instance != null && SingletonCustom<RoomGameManager>.Instance.playerController != null)
			{
				chat.inputText.interactable = true;
				chat.button.interactable = true;
			}
			else
			{
				chat.inputText.interactable = false;
				chat.button.interactable = false;
			}
			AudioManager.Instance.PlaySFX_WithoutStop(AudioClipName.Alert);
			StartCoroutine(ChatActiveHandlelling());
		}
	}

	public IEnumerator ChatActiveHandlelling()
	{
		var chat = dillerChat.GetComponent<PlayerChat>();
		while (dillerChat.isActive)
		{
			if (SingletonCustom<RoomGameManager>.Instance != null && SingletonCustom<RoomGameManager>.Instance.playerController != null)
			{
				chat.inputText.interactable = true;
				chat.button.interactable = true;
			}
			else
			{
				chat.inputText.interactable = false;
				chat.button.interactable = false;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// While the room's LockChat is set, the toggle is refused with the blocked sound; this reads
	/// the room manager without a null check.
	/// </summary>
	public void ShowPlayerChat()
	{
		if (!SingletonCustom<RoomGameManager>.Instance.LockChat)
		{
			if (playerChat.isActive)
			{
				playerChat.SetActive(false);
			}
			else
			{
				playerChat.SetActive(true);
				AudioManager.Instance.PlaySFX_WithoutStop(AudioClipName.Alert);
			}
		}
		else
		{
			AudioManager.Instance.PlaySFX_WithoutStop(AudioClipName.Mp_poker_Blocked);
		}
	}

	public void ClosePlayerChat()
	{
		if (playerChat != null)
		{
			if (playerChat.isActive)
			{
				playerChat.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Closes both chats and destroys the hand rankings panel; popups are not affected.
	/// </summary>
	public void ResetChats()
	{
		if (playerChat != null)
		{
			if (playerChat.isActive)
			{
				playerChat.SetActive(false);
			}
		}
		if (dillerChat != null)
		{
			if (dillerChat.isActive)
			{
				dillerChat.SetActive(false);
			}
		}
		if (handRankings != null)
		{
			Destroy(handRankings);
		}
	}

	public void ClearDillerChat()
	{
	}
	public void OpenPopUpFromHolder()
	{
		UnHideGamePopup();
	}

	/// <summary>
	/// The inner break leaves only the receivers loop, so the outer loop continues and the last
	/// matching popup is chosen. Removing after the loop avoids changing the list while enumerating
	/// it. If no entries remain, openedGamePopup is not changed.
	/// </summary>
	public void RemovePvpRequestPopup(string senderId)
	{
		if (gamePopUpHolder.Count > 0)
        {
			GameObject popup = null;
            foreach (var heldPopup in gamePopUpHolder)
            {
				string name = heldPopup.transform.name;
				if (name.Contains(WindowType.PvPGameRequest.ToString()))
				{
					PvpGameRequestPopUp pvpRequest = heldPopup.GetComponent<PvpGameRequestPopUp>();
					if (pvpRequest != null)
					{
						if (pvpRequest.receivers.Length > 0)
						{
                            foreach (var r in pvpRequest.receivers)
                            {
								if (r == senderId)
								{
									popup = heldPopup;
									break;
								}
                            }	
						}
					}
				}
            }
			if (popup != null)
			{
				gamePopUpHolder.Remove(popup);
				CheckOpenedType(popup.name);
				Destroy(popup);
				if (gamePopUpHolder.Count > 0)
				{
					openedGamePopup = gamePopUpHolder[gamePopUpHolder.Count - 1];
				}
			}
		}
	}

	/// <summary>
	/// Here the break leaves the outer loop, so the first popup with a matching sender is removed.
	/// </summary>
	public void RemoveBuddyRequestPopup(string senderId)
	{
		if (gamePopUpHolder.Count > 0)
		{
			GameObject popup = null;
			foreach (var heldPopup in gamePopUpHolder)
			{
				string name = heldPopup.transform.name;
				if (name.Contains(WindowType.Buddy_Request.ToString()))
				{
					BuddyRequstPopUp buddyRequest = heldPopup.GetComponent<BuddyRequstPopUp>();
					if (buddyRequest != null)
					{
						if (buddyRequest.senderId == senderId)
						{
							popup = heldPopup;
							break;
						}
					}
				}
			}
			if (popup != null)
			{
				gamePopUpHolder.Remove(popup);
				CheckOpenedType(popup.name);
				Destroy(popup);
				if (gamePopUpHolder.Count > 0)
				{
					openedGamePopup = gamePopUpHolder[gamePopUpHolder.Count - 1];
				}
			}
		}
	}

	/// <summary>
	/// Closes the first held popup whose name contains SitIn, turns the overlay off and falls back
	/// to the last held entry or null.
	/// </summary>
	public void CloseTableCasher()
	{
		if (gamePopUpHolder.Count > 0)
		{
			foreach (var heldPopup in gamePopUpHolder)
			{
				if (heldPopup.name.Contains(WindowType.SitIn.ToString()))
				{
					gamePopUpHolder.Remove(heldPopup);
					Provider.Instance.EventManager.ShowPopup(false);
					CheckOpenedType(heldPopup.name);
					Destroy(heldPopup);
					openedGamePopup = null;
					if (gamePopUpHolder.Count > 0)
					{
						openedGamePopup = gamePopUpHolder[gamePopUpHolder.Count - 1];
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Unlike CloseTableCasher, the overlay stays on and openedGamePopup is not reset when no
	/// entries remain.
	/// </summary>
	public void CloseUserProfile()
	{
		if (gamePopUpHolder.Count > 0)
		{
			foreach (var heldPopup in gamePopUpHolder)
			{
				if (heldPopup.name.Contains(WindowType.ProfileRoot.ToString()))
				{
					gamePopUpHolder.Remove(heldPopup);
					CheckOpenedType(heldPopup.name);
					Destroy(heldPopup);
					if (gamePopUpHolder.Count > 0)
					{
						openedGamePopup = gamePopUpHolder[gamePopUpHolder.Count - 1];
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Substring match, so a type also finds popups whose names contain it as part of a longer type
	/// name.
	/// </summary>
	public bool ContainPopup(WindowType type)
	{
		bool contains = false;
		if (gamePopUpHolder.Count > 0)
		{
			foreach (var heldPopup in gamePopUpHolder)
			{
				if (heldPopup.name.Contains(type.ToString()))
				{
					contains = true;
					break;
				}
			}
		}
		return contains;
	}

	/// <summary>
	/// Returns false whenever nothing is shown, even if the stack holds winner popups.
	/// </summary>
	public bool HasWinnersInStack()
	{
		if (_stack == null || openedGamePopup == null)
        {
			return false;
		}
		if (_stack.FindAll(pred => pred.GetComponent<SNG_Winner>() != null).Count > 0 || openedGamePopup.GetComponent<SNG_Winner>() != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// At the SHOWDOWN round the popup opens five seconds later, and userMove is cleared first so
	/// WaitAndView shows it instead of hiding it.
	/// </summary>
	public void SetSitNGoWinner(SitNGoWinner winner)
	{
		Singleton<PlayerHolder>.Instance.AddSNGWinner(winner);
		if (Singleton<PlayerHolder>.Instance.gameInfo.round == "SHOWDOWN")
		{
			StartCoroutine(ShowSitNGoWinnerWithTiming(5.0f));
		}else
		{
			Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SNG_Winner);
		}
	}

	public IEnumerator ShowSitNGoWinnerWithTiming(float time)
	{
		yield return new WaitForSeconds(time);
		SingletonCustom<RoomGameManager>.Instance.userMove = false;
		Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SNG_Winner);
	}

	public void DestroyWinner()
	{
		if (HasWinnersInStack())
        {	
			Debug.LogError("TestName");
			if (openedGamePopup.GetComponent<SNG_Winner>() != null)
			{
				Destroy(openedGamePopup);
			}
            var forDestroy = _stack.FindAll(pred => pred.GetComponent<SNG_Winner>() != null);
            for (int i = 0; i < forDestroy.Count; i++)
            {
				// Destroy waits for the frame's end, so the entry leaves the stack now.
				_stack.Remove(forDestroy[i]);
				Destroy(forDestroy[i]);
            }

            // Entries destroyed earlier by other paths are pruned as well, so CloseGamePopup finds
            // only live popups.
            while (_stack.FindAll(pred => pred == null).Count > 0)
            {
                _stack.Remove(_stack.Find(pred => pred == null));
            }
        }
	}

	/// <summary>
	/// The loader is created on the first open and reused; closing destroys it, and HidePopup shows
	/// or hides it with the shown popup.
	/// </summary>
	public void OpenRequestLoader(bool open)
	{
		if (open)
		{
			if (requestLoader == null)
			{
				requestLoader = Provider.Instance.ResourcesLoader.GetRoot(WindowType.RequestLoader);
            }
		}
		else
		{
			if (requestLoader != null)
			{
				CheckOpenedType(requestLoader.name);
				Destroy(requestLoader);
			}
		}
	}

}
