/*
 * Routes a UI button press to one game or popup action, chosen by the ident value set on the
 * component. Click is the single entry point. Betting idents send moves through the connection
 * manager, using the slider amount for Bet and Raise and the GetShapeData value for Pot and
 * HalfPot. The other idents open, close or check popups through PopupViewManager. PlayNow and
 * BuyCips first check the player's level, balance or in-app state, and fall back to a message
 * popup or to initialising purchases.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayUI : MonoBehaviour {
	public enum Ident{
		Check,
		Bet,
		Fold,
		AllIn,
		Call,
		Raise,
		Pot,
		HalfPot,
		Controller,
		Back,
		Rebuy,
        Hands,
        ToLobby,
		PlayNow,
		Stop,
        ToWaitList,
        LeaveWaitList,
        BuyCips,
        ScreenShot,
        Sound,
        LockChat
	}

	/// <summary>
	/// Picks the case Click runs; each button instance holds one value, so one script serves every
	/// button kind.
	/// </summary>
	public Ident ident;
	
	public void Click() {

		switch (ident) {
		case Ident.AllIn:
			Provider.Instance.ConnectionManager.AllIn ();
			break;
		case Ident.Bet:
			// Bet and Raise both send the amount currently held by SliderDataController, so the
			// slider must be set before the press.
			Provider.Instance.ConnectionManager.Bet(Singleton<SliderDataController>.Instance.amount);
			break;
		case Ident.Check:
			Provider.Instance.ConnectionManager.Check ();
			break;
		case Ident.Fold:
			Provider.Instance.ConnectionManager.Fold ();
			break;
		case Ident.Call:
			Provider.Instance.ConnectionManager.Call ();
			break;
		case Ident.Raise:
			Provider.Instance.ConnectionManager.Raise(Singleton<SliderDataController>.Instance.amount);
			break;
		case Ident.Pot:
                UnityEngine.Debug.Log(SingletonCustom<RoomGameManager>.Instance.playerController.GetMoney());
                UnityEngine.Debug.Log(SingletonCustom<RoomGameManager>.Instance.GetShapeData());
                // When the player's stack is no larger than the GetShapeData value, the move
                // becomes AllIn instead. Example: stack 500 with value 800 sends AllIn, while
                // stack 1000 sends Pot(800).
                if (SingletonCustom<RoomGameManager>.Instance.playerController.GetUserStack() <= SingletonCustom<RoomGameManager>.Instance.GetShapeData())
                {
                    Provider.Instance.ConnectionManager.AllIn();
                }
                else
                {
                    Provider.Instance.ConnectionManager.Pot(SingletonCustom<RoomGameManager>.Instance.GetShapeData());
                }

                Debug.Log("Pot");
			break;
		case Ident.HalfPot:
                // Same rule against half the GetShapeData value. Example: value 800 gives 400, so
                // a stack of 300 sends AllIn and a stack of 1000 sends HalfPot(400).
                if (SingletonCustom<RoomGameManager>.Instance.playerController.GetUserStack() <= SingletonCustom<RoomGameManager>.Instance.GetShapeData() / 2)
                {
                    Provider.Instance.ConnectionManager.AllIn();
                }
                else
                {
                    Provider.Instance.ConnectionManager.HalfPot(SingletonCustom<RoomGameManager>.Instance.GetShapeData() / 2);
                }
                Debug.Log("HalfPot");
			break;
		case Ident.Back:
			// Restores the action buttons that RaiseController hid when it opened the raise or bet
			// panel.
			Singleton<RaiseController>.Instance.EnableButton ();
			break;
		case Ident.Rebuy:
                // The ContainPopup check stops a second SitIn popup from stacking on one already
                // open.
                if (!Singleton<PopupViewManager>.Instance.ContainPopup(WindowType.SitIn))
                {
                    Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SitIn);
                }
			break;
        case Ident.ToLobby:
			Provider.Instance.ConnectionManager.GetLeaveRoom();
			break;
		case Ident.PlayNow:
				// Level 1 maps to levels[0], so userInfo.level must be at least 1 and within the
				// list. A maxBet of 0 turns the limit off; otherwise a room whose small bet
				// exceeds it is refused. Example: smallBet 200 with maxBet 100 shows the message,
				// while maxBet 0 lets it pass.
				if(Singleton<PlayerHolder>.Instance.roomInfo.smallBet > Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userInfo.level - 1].maxBet && Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userInfo.level - 1].maxBet != 0)
				{
					Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "You don't have enough experience to play this game");
				}
				else
				{
					// Sit and Go rooms are checked against roomInfo.payment converted to long;
					// every other room is checked against roomInfo.minBuyIn.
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
							// The payment is negated here, and ConvertMoney turns it positive again,
							// so the message shows the payment.
							Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "Your chips balance is too low! Need " + Provider.Instance.Helper.ConvertMoney(-System.Convert.ToInt64(Singleton<PlayerHolder>.Instance.roomInfo.payment)));
						}
					}
					// Runs after whichever popup or message was shown, once the level check has
					// passed.
					SingletonCustom<RoomGameManager>.Instance.selectedPlace = -1;
				}
			break;
		case Ident.Stop:
			Provider.Instance.ConnectionManager.StopGame();
			break;
        case Ident.ToWaitList:
			Provider.Instance.ConnectionManager.AddToWaitList(Singleton<PlayerHolder>.Instance.roomInfo.minBuyIn);
			break;
        case Ident.LeaveWaitList:
			Provider.Instance.ConnectionManager.RemoveFromWaitList();
			break;
        case Ident.BuyCips:
                // Both branches open BuyChips when the in-app manager is initialized, or else set
                // openBeforeInitInApp and call Init. The second branch is taken when
                // RoomGameManager is absent or userMove is true. It also removes ProfileRoot from
                // the popup stack when a Leaderboard popup is present.
                if (SingletonCustom<RoomGameManager>.Instance != null && !SingletonCustom<RoomGameManager>.Instance.userMove)
                {
                    if (Provider.Instance.InAppManager.IsInitialized())
                    {
                        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.BuyChips, WindowState.BuyChips);
                    }
                    else
                    {
                        StartScreenUserData.Instance.openBeforeInitInApp = true;
                        Provider.Instance.InAppManager.Init();
                    }
                }
                else
                {
                    if (Provider.Instance.InAppManager.IsInitialized())
                    {
                        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.BuyChips, WindowState.BuyChips);
                    }
                    else
                    {
                        StartScreenUserData.Instance.openBeforeInitInApp = true;
                        Provider.Instance.InAppManager.Init();
                    }

                    if (Singleton<PopupViewManager>.Instance.ContainPopup(WindowType.Leaderboard))
                    {
                        Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.ProfileRoot);
                    }
                }
			break;
        case Ident.Hands:
            Singleton<PopupViewManager>.Instance.OpenHandRankings();
            break;
        case Ident.ScreenShot:
                // While userMove is true, the screenshot is refused and the blocked sound plays.
                if (!SingletonCustom<RoomGameManager>.Instance.userMove)
                {
                    // Only a stored LoginType of 1 posts the screenshot. Any other value,
                    // including a missing key that GetInt reads as 0, calls ClosePopup and then
                    // opens ConnectToFacebookPopup.
                    if (PlayerPrefs.GetInt("LoginType") == 1)
                    {
                        Provider.Instance.FacebookPost.SetScreenshotTexture();
                    }
                    else
                    {
                        Singleton<PopupViewManager>.Instance.ClosePopup();
                        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ConnectToFacebookPopup);
                    }
                }
                else
                {
                    Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.Mp_poker_Blocked);
                }
            break;
        case Ident.LockChat:
                // Sends the opposite of RoomGameManager.LockChat, so each press toggles the lock.
                if(SingletonCustom<RoomGameManager>.Instance.LockChat )
                {
                    Provider.Instance.EventManager.LockChat(false);
                }
                else
                {
                    Provider.Instance.EventManager.LockChat(true);
                }

			break;
		}
	}
}
