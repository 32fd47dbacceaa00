/*
 * Turns server event payloads (Hashtables whose values are often JSON strings) into client state
 * and UI. Login and room-join events fill the shared PlayerHolder singleton with the user, game
 * and room data. They work out the user's state and the kind of room, then move the application
 * into the room or to the start screen. Coroutines wait frame by frame until scene objects exist
 * before filling the start screen, the table seats or the pocket cards. Notifications and private
 * messages are dispatched on a type string to popups, balance and buddy updates, and a PvP
 * handshake. That handshake chains through the LeaveRoom and JoinRoomEvent callbacks, using
 * ApplicationManager.currentRoom as the marker that picks between creating a room and joining one.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using iCore;

/// <summary>
/// One shared handler whose public methods each take one kind of server payload, write the result
/// into PlayerHolder, DirectoryHolder and ApplicationManager, and open popups through
/// PopupViewManager.
/// </summary>
public class PlayerHandler : Singleton<PlayerHandler>
{
	/// <summary>
	/// Raised with an empty EventArgs by SendOnLogin; it stays null until a listener subscribes.
	/// </summary>
	public EventHandler OnLogin;

	/*   EVENTS  */

	private void SendOnLogin()
	{
		// Invoking a delegate with no subscribers throws a NullReferenceException, so the call is
		// skipped when nothing is attached.
		if (OnLogin != null)
		{
			OnLogin(this, new EventArgs());
		}
	}

	public void LoginPlayer(Hashtable data)
	{
		// userInfo is a required key: it is read with ToString here and again for deserialization,
		// before any check.
		Debug.Log("         LoginEvent  " + data["userInfo"].ToString());

		// The application is put into the Play state before the payload is parsed, whichever
		// branch below runs.
		Provider.Instance.ApplicationManager.currentState = CurrentState.Play;

		Singleton<PlayerHolder>.Instance.userInfo = JsonConvert.DeserializeObject<UserInfo>(data["userInfo"].ToString());
		// The stored user name is shortened through ConvertPlayerName with a limit of 20; the
		// start screen later applies a limit of 12 to this already shortened name.
		Singleton<PlayerHolder>.Instance.userInfo.userName = Provider.Instance.Helper.ConvertPlayerName(Singleton<PlayerHolder>.Instance.userInfo.userName, 20);
		// A login without both gameInfo and roomInfo, or with one of them empty, is a fresh login,
		// not a room restore, so the start screen is loaded instead.
		if (data["gameInfo"] != null && data["roomInfo"] != null
			&& !string.IsNullOrEmpty(data["gameInfo"].ToString()) && !string.IsNullOrEmpty(data["roomInfo"].ToString()))
		{
			var gameInfo = data["gameInfo"].ToString();
			var roomInfo = data["roomInfo"].ToString();

			if (!string.IsNullOrEmpty(gameInfo) && !string.IsNullOrEmpty(roomInfo))
			{
				Singleton<PlayerHolder>.Instance.gameInfo = JsonConvert.DeserializeObject<GameInfo>(gameInfo);
				// A game that has ended or not yet started has no pot to show, so the bank amount
				// is zeroed. Any other round keeps the amount sent by the server.
				if (Singleton<PlayerHolder>.Instance.gameInfo.round == "END_GAME" || Singleton<PlayerHolder>.Instance.gameInfo.round == "START_GAME")
				{
					Singleton<PlayerHolder>.Instance.gameInfo.bankAmount = 0;
				}
				Singleton<PlayerHolder>.Instance.roomInfo = JsonConvert.DeserializeObject<RoomInfo>(roomInfo);
				// Room is the default when the user is not found among the game's players, for
				// example when only watching the table.
				Singleton<PlayerHolder>.Instance.userState = UserState.Room;

				// The first player entry whose id matches the local user decides the state:
				// "player" gives Play, "no_money" gives NoMoney, and any other status gives SitIn.
				foreach (RoomUser item in Singleton<PlayerHolder>.Instance.gameInfo.players)
				{
					if (item.id == Singleton<PlayerHolder>.Instance.userInfo.id)
					{
						if (item.state.status == "player")
						{
							Singleton<PlayerHolder>.Instance.userState = UserState.Play;
						}
						else
						{
							if (item.state.status == "no_money")
							{
								Singleton<PlayerHolder>.Instance.userState = UserState.NoMoney;
							}
							else
							{
								Singleton<PlayerHolder>.Instance.userState = UserState.SitIn;
							}
						}
						break;
					}
				}

				// Only "MP_POKER" maps to "poker"; every other game type, including
				// "MP_POKER_SITNGO", becomes "sitngo".
				Singleton<PlayerHolder>.Instance.gameType = Singleton<PlayerHolder>.Instance.roomInfo.gameType == "MP_POKER" ? "poker" : "sitngo";

				// The room kind is chosen in this order: sit-and-go by game type, then creatorId
				// -1 for Public, then any positive creatorId for Private. Only a remaining
				// creatorId (0 or below -1) with vip set gives Vip. If none of these match,
				// currentRoom keeps its earlier value.
				if (Singleton<PlayerHolder>.Instance.roomInfo.gameType == "MP_POKER_SITNGO")
				{
					Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.SitnGo;
				}
				else
				{
					if (Singleton<PlayerHolder>.Instance.roomInfo.creatorId == -1)
					{
						Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.Public;
					}
					else
					{
						if (Singleton<PlayerHolder>.Instance.roomInfo.creatorId > 0)
						{
							Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.Private;
						}
						else
						{
							if (Singleton<PlayerHolder>.Instance.roomInfo.vip == true)
							{
								Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.Vip;
							}
						}
					}
				}
				// SetRoom runs only after userState, gameType and currentRoom are all set, so it
				// sees the restored room completely.
				Provider.Instance.ApplicationManager.SetRoom();
			}

		}
		else
		{
			// When leaving an in-game state (anything other than None, StartScreen or Lobby), the
			// start screen is loaded with a short delay behind a loader. From those three states
			// it is loaded at once.
			if (Singleton<PlayerHolder>.Instance.userState != UserState.None
				&& Singleton<PlayerHolder>.Instance.userState != UserState.StartScreen
				&& Singleton<PlayerHolder>.Instance.userState != UserState.Lobby)
			{
				StartCoroutine(WaitAndLoadStartScrren());
			}
			else
			{
				Provider.Instance.ApplicationManager.LoadStartScreen();
			}
		}
	}

	/// <summary>
	/// Turns the loader on, waits half a second of scaled game time, then loads the start screen.
	/// The loader is not turned off here.
	/// </summary>
	IEnumerator WaitAndLoadStartScrren()
	{
		Provider.Instance.ApplicationManager.SendLoader(true);

		yield return new WaitForSeconds(0.5f);
		Provider.Instance.ApplicationManager.LoadStartScreen();
	}

	public IEnumerator InitStartScreenData()
	{

		// The start screen's view object is created by scene loading, so this polls once per frame
		// until it exists.
		while (StartScreenUserData.Instance == null)
		{
			yield return new WaitForEndOfFrame();
		}

		StartScreenUserData controller = StartScreenUserData.Instance;
		// The Facebook login control is shown only when the saved login type is 2.
		// PlayerPrefs.GetInt returns 0 for a missing key, so the control is hidden then.
		controller.loginWithFacebook.gameObject.SetActive(PlayerPrefs.GetInt("LoginType") == 2);

		StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(Singleton<PlayerHolder>.Instance.userInfo.photo, controller.photo));

		controller.userName.text = Provider.Instance.Helper.ConvertPlayerName(Singleton<PlayerHolder>.Instance.userInfo.userName, 12);

		// levels is zero-based while the user level starts at 1, so level N's own name is at index
		// N-1. For example, level 3 reads levels[2].name.
		if (Provider.Instance.ResourcesLoader.skin == GameSkinType.Gold)
		{
			controller.levelData.text = Singleton<PlayerHolder>.Instance.userInfo.level.ToString() + "  " + Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userInfo.level - 1].name;
		}
		else if (Provider.Instance.ResourcesLoader.skin == GameSkinType.CasinoGlobal)
		{
			controller.levelNumber.text = "Level: " + Singleton<PlayerHolder>.Instance.userInfo.level.ToString();
			controller.levelData.text = Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userInfo.level - 1].name;
		}
		else
		{
			controller.levelData.text = Singleton<PlayerHolder>.Instance.userInfo.level.ToString();
		}

		if (controller.expirienceSlider != null)
		{
			// levels[level] is the entry after the user's own, whose xp is the target for the bar.
			// For example, at level 3 with 4 levels and 150 xp against levels[3].xp of 600, the
			// slider shows 0.25. At the last level (level equals Count) there is no next entry, so
			// the bar is full.
			if (Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels.Count != Singleton<PlayerHolder>.Instance.userInfo.level)
			{
				controller.expirienceSlider.value = ((float)Singleton<PlayerHolder>.Instance.userInfo.xp / Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userInfo.level].xp);
			}
			else
			{
				controller.expirienceSlider.value = 1;
			}
		}

		if (controller.expirience != null)
		{
			if (Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels.Count != Singleton<PlayerHolder>.Instance.userInfo.level)
			{
				// Uses the same next-level lookup as the slider: it shows "xp/target" below the
				// top level and only the xp at the top level.
				controller.expirience.text = Singleton<PlayerHolder>.Instance.userInfo.xp + "/" + Singleton<ConfigurationData>.Instance.pokerConfiguration.levels.levels[Singleton<PlayerHolder>.Instance.userInfo.level].xp;
			}
			else
			{
				controller.expirience.text = Singleton<PlayerHolder>.Instance.userInfo.xp.ToString();
			}
		}

		// A zero balance is written as "0" directly; any other amount goes through ConvertMoney in
		// short-cut mode.
		controller.moneyData.text = "$ " + (Singleton<PlayerHolder>.Instance.userInfo.balance == 0 ? "0" : Provider.Instance.Helper.ConvertMoney(Singleton<PlayerHolder>.Instance.userInfo.balance.ToString(), MoneyDisplayMode.MODE_SHORT_CUT));

		if (controller.vip != null)
		{
			// A positive VIP value is handed to the view to display; zero or below hides the VIP
			// object.
			if (Singleton<PlayerHolder>.Instance.userInfo.vip > 0) controller.UserVipUpdate(Singleton<PlayerHolder>.Instance.userInfo.vip);
			else
				controller.vip.SetActive(false);
		}
		// The directory user data can arrive later than userInfo, so the fields above are filled
		// first and the country waits for it here.
		while (Singleton<DirectoryHolder>.Instance.userData == null)
		{
			yield return new WaitForEndOfFrame();
		}

		if (Singleton<DirectoryHolder>.Instance.userData.country != null)
		{
			if (Singleton<DirectoryHolder>.Instance.userData.country.Contains("|"))
			{
				// Keeps only the text after the first "|", for example "A|B" becomes "B". The
				// stored value itself is overwritten, so later readers see the shortened form.
				Singleton<DirectoryHolder>.Instance.userData.country = Singleton<DirectoryHolder>.Instance.userData.country.Substring(Singleton<DirectoryHolder>.Instance.userData.country.IndexOf("|") + 1, (Singleton<DirectoryHolder>.Instance.userData.country.Length - (Singleton<DirectoryHolder>.Instance.userData.country.IndexOf("|") + 1)));
			}
			if (controller.country != null)
			{
				controller.country.text = Singleton<DirectoryHolder>.Instance.userData.country;
			}
		}
		else
		{
			Debug.LogError("COUNTRY = NULL");
		}

		// Raised last, after every field above is written, including the wait for directory data.
		Provider.Instance.ApplicationManager.SendAllDataInitEvent();
	}

	public void JoinRoom(Hashtable data)
	{
		// Ignored while the application is already in the Room state.
		if (Provider.Instance.ApplicationManager.state != ApplicationState.Room)
		{
			// Unlike LoginPlayer, this branch also stores pokerType from the room type, which
			// InitCards uses to choose Texas or Omaha cards.
			if (data["gameInfo"] != null && data["roomInfo"] != null)
			{
				var gameInfo = data["gameInfo"].ToString();
				var roomInfo = data["roomInfo"].ToString();

				if (!string.IsNullOrEmpty(gameInfo) && !string.IsNullOrEmpty(roomInfo))
				{
					Singleton<PlayerHolder>.Instance.gameInfo = JsonConvert.DeserializeObject<GameInfo>(gameInfo);
					if (Singleton<PlayerHolder>.Instance.gameInfo.round == "END_GAME" || Singleton<PlayerHolder>.Instance.gameInfo.round == "START_GAME")
					{
						Singleton<PlayerHolder>.Instance.gameInfo.bankAmount = 0;
					}
					Singleton<PlayerHolder>.Instance.roomInfo = JsonConvert.DeserializeObject<RoomInfo>(roomInfo);
					Singleton<PlayerHolder>.Instance.userState = UserState.Room;

					Singleton<PlayerHolder>.Instance.gameType = Singleton<PlayerHolder>.Instance.roomInfo.gameType == "MP_POKER" ? "poker" : "sitngo";
					Singleton<PlayerHolder>.Instance.pokerType = Singleton<PlayerHolder>.Instance.roomInfo.roomType;

					// VIP takes priority over sit-and-go. A non-VIP "poker" room leaves
					// currentRoom unchanged, for example PvpAccept or PvpReady set during the PvP
					// handshake.
					if (Singleton<PlayerHolder>.Instance.roomInfo.vip == true)
					{
						Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.Vip;
					}
					else if (Singleton<PlayerHolder>.Instance.gameType == "sitngo")
					{
						Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.SitnGo;
					}
				}
			}
			// The state switches to Room even when gameInfo or roomInfo is missing or empty, in
			// which case PlayerHolder keeps its previous room data.
			Provider.Instance.ApplicationManager.SetApplicationState(ApplicationState.Room);
		}
	}


	/// <summary>
	/// Waits for three things in order: room data, the room manager, then its seat objects. It then
	/// waits one more frame before seating.
	/// </summary>
	public IEnumerator WaitInitPlace()
	{

		while (Singleton<PlayerHolder>.Instance.roomInfo == null)
		{
			yield return new WaitForEndOfFrame();
		}

		while (SingletonCustom<RoomGameManager>.Instance == null)
		{
			yield return new WaitForEndOfFrame();
		}

		while (SingletonCustom<RoomGameManager>.Instance.placesGame == null)
		{
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		// A room with no free places is treated as a game already in progress.
		if (Singleton<PlayerHolder>.Instance.roomInfo.freePlaces == 0)
		{
			SingletonCustom<RoomGameManager>.Instance.gameIsStarted = true;
		}

		Debug.LogError(SingletonCustom<RoomGameManager>.Instance);
		Debug.LogError(Singleton<PlayerHolder>.Instance);

		// The seats are built from the room's maximum place count.
		SingletonCustom<RoomGameManager>.Instance.InitPlace(Singleton<PlayerHolder>.Instance.roomInfo.maxPlaces);
	}

	/// <summary>
	/// Card display is deferred to a coroutine because the payload can arrive before the room scene
	/// and its player view exist.
	/// </summary>
	public void PocketCards(Hashtable data)
	{
		StartCoroutine(InitCards(data));
	}

	private IEnumerator InitCards(Hashtable data)
	{
		while (SingletonCustom<RoomGameManager>.Instance == null)
		{
			yield return new WaitForEndOfFrame();
		}

		while (SingletonCustom<RoomGameManager>.Instance.playerController == null)
		{
			yield return new WaitForEndOfFrame();
		}

		// pocketCards is a JSON array of card codes that GetCard turns into card visuals.
		if (data["pocketCards"] != null)
		{
			var pocketCards = JsonConvert.DeserializeObject<List<string>>(data["pocketCards"].ToString());

			if (pocketCards != null)
			{
				UserViewController playerContoller = SingletonCustom<RoomGameManager>.Instance.playerController;
				// SetCards(false, 2) is always called before the type-specific cards are enabled.
				playerContoller.SetCards(false, 2);
				// Only "texas" and "omaha" are handled; any other poker type leaves the cards as
				// SetCards set them. Each loop runs over the view's card slots and reads
				// pocketCards by the same index, so the list needs at least that many entries.
				if (Singleton<PlayerHolder>.Instance.pokerType == "texas")
				{
					for (int i = 0; i < playerContoller.texasCards.Length; i++)
					{
						playerContoller.EnableTexasCards(true, i);
						RoomHelper.Instance.ChangeCard(playerContoller.texasCards[i], SingletonCustom<RoomGameManager>.Instance.GetCard(pocketCards[i]));
					}
				}
				else if (Singleton<PlayerHolder>.Instance.pokerType == "omaha")
				{
					for (int i = 0; i < playerContoller.omahaCards.Length; i++)
					{
						playerContoller.EnableOmahaCards(true, i);
						RoomHelper.Instance.ChangeCard(playerContoller.omahaCards[i], SingletonCustom<RoomGameManager>.Instance.GetCard(pocketCards[i]));
					}
				}
			}
		}
	}
	/// <summary>
	/// Each field is copied only when its key is present. The code must be an integer string,
	/// because Int32.Parse throws on other text and the switch is then never reached.
	/// </summary>
	public void ErrorPlayer(Hashtable data)
	{
		ErrorEventData errorData = new ErrorEventData();
		if (data["cause"] != null)
		{
			errorData.cause = data["cause"].ToString();
		}
		if (data["action"] != null)
		{
			errorData.action = data["action"].ToString();
		}
		if (data["code"] != null)
		{
			errorData.code = Int32.Parse(data["code"].ToString());
		}
		// Only some codes open a popup: 13 (sit-down error), 51, 59, 61, 62, 77, 78, 101, 105,
		// 106, 203 and 503. Listed codes without a popup and any unlisted code do nothing. The
		// order of the cases does not affect which one runs.
		switch (errorData.code)
		{
			case 1:
				break;
			case 13:
				Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SitDownError, WindowState.Null, new string[] { "Wrong password!!!" });
				break;
			case 51:
				Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, new string[] { "You don't have enought \nexperience to play this game" });
				break;
			case 52:
				break;
			case 53:
				break;
			case 54:
				break;
			case 55:
				break;
			case 56:
				break;
			case 57:
				break;
			case 58:
				break;
			case 59:
				Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, new string[] { "You cannot do rebuy if you have cards or you are not at the table." });
				break;
			case 60:
				break;
			case 61:
				Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, new string[] { "People with the same IP-address can't play on one table" });
				break;
			case 77:
				Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, new string[] { "This player blocked gifts!" });
				break;
			case 78:
				Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, new string[] { "This player blocked buddy requests!" });
				break;
			case 101:
				// The required amount comes from the current room's minimum buy-in, formatted by
				// ConvertMoney, so roomInfo must be set when this code arrives.
				Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, new string[] { "Your chip balance is too low! Need " + Provider.Instance.Helper.ConvertMoney(-Singleton<PlayerHolder>.Instance.roomInfo.minBuyIn, 0, false) + " chips!" });
				break;

			case 105:
				Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, new string[] { "This seat is already taken!" });
				break;
			case 106:
				Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, new string[] { "Not enough money!" });
				break;

			case 203:
				Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, new string[] { "Daily limit reached!" });
				break;
			case 400:
				break;
			case 401:
				break;
			case 503:
				Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, new string[] { "Server is not RUNNING" });
				break;
			case 62:
				Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, new string[] { "This room is only for VIP users!" });
				break;
		}
	}

	/// <summary>
	/// type and details must both be present, because they are read with ToString before the
	/// emptiness test. A payload with either value empty is ignored.
	/// </summary>
	public void GetNotification(Hashtable data)
	{
		var type = data["type"].ToString();
		var details = data["details"].ToString();
		if (!string.IsNullOrEmpty(details) && !string.IsNullOrEmpty(type))
		{
			Debug.Log("<color=green>Type: </color>" + type);
			switch (type)
			{
				case "balance_update":
					var message_Chips = JsonConvert.DeserializeObject<Notification_Chips>(details);
					// balance_update is handled only when playerId is present.
					if (data["playerId"] != null)
					{
						var playerID = data["playerId"].ToString();
						// For the local user, a sender on the message opens a received-chips
						// popup. The balance is then set from an absolute balance when one is
						// non-zero; otherwise the amount is added to the local balance. For
						// example, balance 0 and amount 500 with 1000 held locally gives 1500.
						if (playerID == Singleton<PlayerHolder>.Instance.userInfo.id.ToString())
						{
							if (message_Chips != null && message_Chips.sender != null)
							{
								Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.NewChips, WindowState.Null, new string[] { message_Chips.sender.name, message_Chips.sender.photo, message_Chips.amount.ToString() });
							}
							if (message_Chips.balance != 0)
							{
								Provider.Instance.EventManager.UpdateBallance(message_Chips.balance);
							}
							else if (message_Chips.amount != 0)
							{
								Provider.Instance.EventManager.UpdateBallance(message_Chips.amount + Singleton<PlayerHolder>.Instance.userInfo.balance);
							}
						}
						else
						{
							// Other players' changes are forwarded only as the amount, with their
							// id, for their seat or profile to update.
							if (message_Chips.amount != 0)
							{
								Provider.Instance.EventManager.SendUserBallanceUpdate(playerID, message_Chips.amount);
							}
						}
						// A chips change caused by a gift is marked as read on the server by its
						// event id, whether or not it was for the local user.
						if (message_Chips.why == "gift")
						{
							Provider.Instance.ConnectionManager.ReadEvent(message_Chips.id);
						}
					}
					break;
				case "gift":
					var message_Gift = JsonConvert.DeserializeObject<Notification_Gift>(details);
					if (message_Gift != null)
					{
						// The popup receives the sender's photo and name, then the gift's picture,
						// name and id, in that order.
						Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.NewGift, WindowState.Null, new string[] { message_Gift.sender.photo, message_Gift.sender.name, message_Gift.gift.pic, message_Gift.gift.name,message_Gift.gift.id.ToString() });
					}
					break;
				case "gift_accepted":
					// gift_accepted and gift_refused are deserialized but trigger no action.
					var giftAccepted = JsonConvert.DeserializeObject<Notification_Gift>(details);
					if (giftAccepted != null)
					{
					}
					break;
				case "gift_refused":
					var giftRefused = JsonConvert.DeserializeObject<Notification_Gift>(details);
					if (giftRefused != null)
					{
					}
					break;
				case "vip_update":
					var messagevip = JsonConvert.DeserializeObject<Notification_GetVip>(details);
					if (messagevip != null)
					{
						// A VIP purchase made by another player is marked as read when it carries
						// an id. The update is then broadcast with the buyer's id and VIP value in
						// every case.
						if (messagevip.buyer.id != Singleton<PlayerHolder>.Instance.userInfo.id.ToString())
						{
							if (!string.IsNullOrEmpty(messagevip.id))
							{
								Provider.Instance.ConnectionManager.ReadEvent(messagevip.id);
							}
						}
						Debug.LogError("test");
						Provider.Instance.EventManager.SendOnUserVipUpdate(messagevip.buyer.id, messagevip.vip);
						// The feed post is prepared only when the local user bought a VIP value
						// other than empty or "0" and a Facebook access token exists.
						if (messagevip.buyer.id == Singleton<PlayerHolder>.Instance.userInfo.id.ToString() && !string.IsNullOrEmpty(messagevip.vip) && messagevip.vip != "0" && Facebook.Unity.AccessToken.CurrentAccessToken != null)
						{
							var postContex = new FbPostObject(Facebook.Unity.AccessToken.CurrentAccessToken.UserId);
							if (Singleton<ConfigurationData>.Instance.pokerConfiguration.apps.apps.Count > 0)
							{
								// The feed link comes from the first configured app whose network
								// is "facebook".
								foreach (ConfigurationData.Apps.App app in Singleton<ConfigurationData>.Instance.pokerConfiguration.apps.apps)
								{
									if (app.network == "facebook")
									{
										postContex.FeedLink = app.link;
										break;
									}
								}
							}
							string key = "vip";

							// The post texts are looked up under "feed-vip-name",
							// "feed-vip-caption" and "feed-vip-description". The texts are filled
							// only when all three exist and a feed image is configured for "vip".
							string name = "feed-" + key + "-name";
							string caption = "feed-" + key + "-caption";
							string description = "feed-" + key + "-description";

							if (Provider.Instance.FacebookPost.feedDataList != null && Provider.Instance.FacebookPost.feedDataList.Count > 0)
							{
								Dictionary<string, string> feedTexts = Provider.Instance.FacebookPost.feedDataList;
								if (feedTexts.ContainsKey(name)
									&& feedTexts.ContainsKey(caption)
									&& feedTexts.ContainsKey(description)
									&& Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds.ContainsKey(key))
								{
									// "[user]" in each text is replaced with the local (already
									// shortened) user name.
									postContex.FeedLinkName = feedTexts[name].Replace("[user]", Singleton<PlayerHolder>.Instance.userInfo.userName);
									postContex.FeedLinkCaption = feedTexts[caption].Replace("[user]", Singleton<PlayerHolder>.Instance.userInfo.userName);
									postContex.FeedLinkDescription = feedTexts[description].Replace("[user]", Singleton<PlayerHolder>.Instance.userInfo.userName);

									string urlPath = string.Empty;
									if (Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls.Count > 0)
									{
										// The picture URL is the path of the first url entry of
										// type "feeds" followed by the image name configured for
										// "vip". It is set only when both are non-empty.
										foreach (ConfigurationData.Urls.Url url in Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls)
										{
											if (url.type == "feeds")
											{
												urlPath = url.path;
												break;
											}
										}
									}
									if (!string.IsNullOrEmpty(urlPath) && Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds.ContainsKey(key))
									{
										string imageName = Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds[key];
										if (!string.IsNullOrEmpty(imageName))
										{
											postContex.FeedPicture = urlPath + imageName;
										}
									}
								}
							}
						}
					}
					break;
				case "buddy_request":
					var messageReq = JsonConvert.DeserializeObject<Notification_BuddyRequest>(details);
					if (messageReq != null)
					{
						// A sender blocked by the anti-spam check gets an automatic refusal
						// instead of a popup.
						if (!Provider.Instance.AntiSpamManager.BlockBaddyAntispam(messageReq.sender.id))
						{
							Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.Buddy_Request, WindowState.Null, new string[] { messageReq.sender.photo, Singleton<PlayerHolder>.Instance.userInfo.photo, messageReq.sender.id, Singleton<PlayerHolder>.Instance.userInfo.userName, messageReq.sender.name });
						}
						else
						{
							Provider.Instance.ConnectionManager.SendBuddyRefuse(messageReq.sender.id);

						}
					}
					break;
				case "buddy_accepted":
					var messageReqAccepted = JsonConvert.DeserializeObject<Notification_BuddyRequest_Response>(details);
					if (messageReqAccepted != null)
					{
						Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.Buddy_Notification, WindowState.Buddy_Accepted, new string[] { messageReqAccepted.receiver.photo, Singleton<PlayerHolder>.Instance.userInfo.photo, string.Empty, messageReqAccepted.receiver.name });
						// The receiver's id is passed for both id arguments; true marks the pair
						// as buddies.
						Provider.Instance.EventManager.SenBuddyStateUpdate(messageReqAccepted.receiver.id, messageReqAccepted.receiver.id, true);
					}
					break;
				case "buddy_refused":
					var messageReqDecline = JsonConvert.DeserializeObject<Notification_BuddyRequest_Response>(details);
					if (messageReqDecline != null)
					{
						Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.Buddy_Notification, WindowState.Buddy_Declined, new string[] { messageReqDecline.receiver.photo, Singleton<PlayerHolder>.Instance.userInfo.photo, string.Empty, messageReqDecline.receiver.name });
						Provider.Instance.EventManager.SenBuddyStateUpdate(messageReqDecline.receiver.id, messageReqDecline.receiver.id, false);
						// Refusal also removes any buddy-request popup still open for that
						// receiver.
						Singleton<PopupViewManager>.Instance.RemoveBuddyRequestPopup(messageReqDecline.receiver.id);
					}
					break;
				case "buddy_delete":
					var messageReqDelete = JsonConvert.DeserializeObject<Notification_BuddyRequest_Response>(details);
					if (messageReqDelete != null)
					{
						Provider.Instance.EventManager.SenBuddyStateUpdate(messageReqDelete.receiver.id, messageReqDelete.receiver.id, false);
					}
					break;
				default:
					break;
			}

		}

	}

	/// <summary>
	/// message is a required key holding JSON. senderPhoto and senderId are read for every message
	/// type, so they must be present whenever the message parses.
	/// </summary>
	public void GetPrivateMessage(Hashtable data)
	{
		var perMessageString = data["message"].ToString();

		if (!string.IsNullOrEmpty(perMessageString))
		{
			var privateMessage = JsonConvert.DeserializeObject<Message>(perMessageString);
			if (privateMessage != null)
			{
				Debug.LogError("Message type: " + privateMessage.type);
				string senderPhoto = data["senderPhoto"].ToString();
				string senderId = data["senderId"].ToString();
				switch (privateMessage.type)
				{
					case "1x1":
						// An incoming PvP challenge either opens a request popup or, when the
						// anti-spam check blocks the sender, is answered with a "1x1_refuse"
						// message carrying the same aaid.
						if (!Provider.Instance.AntiSpamManager.BlockPvPAntispam(senderId))
						{
							Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.PvPGameRequest, WindowState.Null,
								new string[] { senderPhoto, Singleton<PlayerHolder>.Instance.userInfo.photo, privateMessage.aaid.ToString(), senderId });
						}
						else
						{
							string[] receivers = { senderId };
							string identityId = privateMessage.aaid.ToString();
							Provider.Instance.ConnectionManager.ProposalRefused(receivers, new Message("1x1_refuse", identityId));
						}
						break;
					case "1x1_ready":
						// The ready and accept cases both store the PvP data, subscribe LeaveRoom
						// before asking to leave so the result is not missed, and set a
						// currentRoom marker. LeaveRoom reads that marker to choose between
						// joining the opponent's room (ready) and creating one (accept).
						Singleton<PlayerHolder>.Instance.SetPvpRoomData(senderId, privateMessage.aaid, data["senderName"].ToString(), privateMessage.roomId);
						Provider.Instance.ConnectionManager.LeaveRoomEvent += LeaveRoom;
						Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.PvpReady;
						Provider.Instance.ConnectionManager.GetLeaveRoom();
						break;
					case "1x1_accept":

						// When an earlier PvP attempt failed, the flag is cleared and a
						// "1x1_failed" message is sent instead of starting the handshake. Its
						// identity is a random integer from 0 to 65484, since Random.Range with
						// int arguments excludes the upper bound.
						if (!Singleton<PlayerHolder>.Instance.pvpFailed)
						{
							Singleton<PlayerHolder>.Instance.SetPvpRoomData(senderId, privateMessage.aaid, data["senderName"].ToString(), privateMessage.roomId);
							Provider.Instance.ConnectionManager.LeaveRoomEvent += LeaveRoom;
							Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.PvpAccept;
							Provider.Instance.ConnectionManager.GetLeaveRoom();
						}
						else
						{
							Singleton<PlayerHolder>.Instance.pvpFailed = false;
							Provider.Instance.ConnectionManager.PvpRequest(new string[] { Singleton<PlayerHolder>.Instance.userProfile.info.id.ToString() }, new Message("1x1_failed", UnityEngine.Random.Range(0, 65485).ToString()));
						}
						break;
					case "1x1_refuse":
						// The refusing player is recorded by the anti-spam manager before the
						// declined notice is shown.
						Provider.Instance.AntiSpamManager.AddToMyPvpRequestList(senderId);
						StartCoroutine(Wait_1X1_Decline(senderPhoto));
						break;
					case "1x1_failed":
						Singleton<PopupViewManager>.Instance.RemovePvpRequestPopup(senderId);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Does the same as ViewPvPDecline, but after a one-second wait in scaled game time: it clears
	/// pvpFailed, closes the waiting popup and shows the declined notice.
	/// </summary>
	public IEnumerator Wait_1X1_Decline(string senderPhoto)
	{
		yield return new WaitForSeconds(1);
		if (Singleton<PlayerHolder>.Instance.pvpFailed)
		{
			Singleton<PlayerHolder>.Instance.pvpFailed = false;
		}
		Singleton<PopupViewManager>.Instance.ClosePvPGameRequestWait();
		Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.Buddy_Notification, WindowState.PvpDeclined, new string[] { senderPhoto, Singleton<PlayerHolder>.Instance.userInfo.photo, "pvp_declined" });
	}

	public void ViewPvPDecline(string senderPhoto)
	{
		if (Singleton<PlayerHolder>.Instance.pvpFailed)
		{
			Singleton<PlayerHolder>.Instance.pvpFailed = false;
		}
		Singleton<PopupViewManager>.Instance.ClosePvPGameRequestWait();
		Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.Buddy_Notification, WindowState.PvpDeclined, new string[] { senderPhoto, Singleton<PlayerHolder>.Instance.userInfo.photo, "pvp_declined" });
	}

	/// <summary>
	/// Unsubscribes itself first, so each subscription handles exactly one leave result. A status
	/// other than OK leaves the PvP flow where it is.
	/// </summary>
	void LeaveRoom(RequestStatus leaveStatus)
	{
		Debug.Log("<color=red> LeaveRoom </color>" + leaveStatus);
		Provider.Instance.ConnectionManager.LeaveRoomEvent -= LeaveRoom;
		if (leaveStatus == RequestStatus.OK)
		{
			// The PvP message is forced to the "poker" game type before it is used to create or
			// join a room.
			Singleton<PlayerHolder>.Instance.pvpRoomData.message.gameType = "poker";
			if (Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.PvpAccept)
			{
				Debug.Log("<color=red>Start CreateRoom  </color>");
				// JoinRoomEvent is subscribed before CreateRoom, so the result of the creation is
				// caught. The small bet and auto-fold settings are taken from the room just left.
				Provider.Instance.ConnectionManager.JoinRoomEvent += JoinRoomEvent;
				Provider.Instance.ConnectionManager.CreateRoom(Singleton<PlayerHolder>.Instance.pvpRoomData.message.roomName, Singleton<PlayerHolder>.Instance.roomInfo.smallBet.ToString(), "2", Singleton<PlayerHolder>.Instance.roomInfo.autoFold.ToString(), string.Empty);
			}
			else if (Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.PvpReady)
			{
				Debug.Log("<color=red> PlayerHolder.Instance.pvpRoomData.message.roomId: </color>" + Singleton<PlayerHolder>.Instance.pvpRoomData.message.roomId);
				Debug.Log("<color=red> PlayerHolder.Instance.pvpRoomData.message.gameType: </color>" + Singleton<PlayerHolder>.Instance.pvpRoomData.message.gameType);
				Provider.Instance.ConnectionManager.GetJoinRoom(Singleton<PlayerHolder>.Instance.pvpRoomData.message.roomId, string.Empty, Singleton<PlayerHolder>.Instance.pvpRoomData.message.gameType);
			}
			else
			{
				// A leave without a PvP marker resets the room kind to Public.
				Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.Public;
			}
		}
	}

	/// <summary>
	/// Unsubscribes itself like LeaveRoom. On success, the new room's id is copied into the PvP
	/// message so that RoomReady tells the stored receivers which room to join.
	/// </summary>
	void JoinRoomEvent(RequestStatus joinStatus)
	{
		Debug.Log("<color=red>JoinRoomEvent </color>" + joinStatus);
		Provider.Instance.ConnectionManager.JoinRoomEvent -= JoinRoomEvent;
		if (joinStatus == RequestStatus.OK)
		{
			Singleton<PlayerHolder>.Instance.pvpRoomData.message.roomId = Singleton<PlayerHolder>.Instance.roomInfo.roomId;
			Provider.Instance.ConnectionManager.RoomReady(Singleton<PlayerHolder>.Instance.pvpRoomData.receivers, Singleton<PlayerHolder>.Instance.pvpRoomData.message);
		}
	}

	public void GetJackpot(Hashtable data)
	{
		// winnerId must be numeric; the popup opens only for the local user and only when an
		// amount is present.
		var userID = Convert.ToInt32(data["winnerId"].ToString());

		if (userID == Singleton<PlayerHolder>.Instance.userInfo.id)
		{
			if (data["amount"] != null)
			{
				Singleton<PopupViewManager>.Instance.OpenJackpotWinner(userID.ToString(), data["amount"].ToString());
			}
		}
	}

	public void GetAchievement(Hashtable data)
	{
		// All three keys are required. Nothing is shown unless both ids are positive, the bonus
		// text is non-empty and the achievement exists in the directory.
		var userID = Convert.ToInt32(data["playerId"].ToString());
		var achievementID = Convert.ToInt32(data["achievementId"].ToString());
		var amount = data["bonus"].ToString();
		if (userID > 0 && achievementID > 0 && !string.IsNullOrEmpty(amount))
		{
			Achievements.Achievement _achievement = Singleton<DirectoryHolder>.Instance.GetAchievement(achievementID);
			if (_achievement != null)
			{
				Singleton<PopupViewManager>.Instance.SaveNewAchievement(_achievement.pic, amount, _achievement.name, _achievement.description, achievementID);

			}
		}
	}

	/// <summary>
	/// Copies the bonus timer state, adds the collected amount to the local balance and refreshes
	/// the start-screen money text if that screen is open. Any exception in these steps is logged,
	/// and every step after the failing one is skipped, including the update event and the popup.
	/// </summary>
	public void GetTimeBonus(Collect_TimeBonus timeBonus)
	{
		try
		{
			Singleton<DirectoryHolder>.Instance.userData.bonuses.time_bonus.ready = timeBonus.bonus.ready;
			Singleton<DirectoryHolder>.Instance.userData.bonuses.time_bonus.seconds = timeBonus.bonus.seconds;

			Singleton<PlayerHolder>.Instance.userInfo.balance += timeBonus.amount;

			if (StartScreenUserData.Instance != null)
			{
				StartScreenUserData.Instance.moneyData.text = "$ " + (Singleton<PlayerHolder>.Instance.userInfo.balance == 0 ? " 0" : Provider.Instance.Helper.ConvertMoney(Singleton<PlayerHolder>.Instance.userInfo.balance.ToString(), MoneyDisplayMode.MODE_SHORT_CUT));
			}


			Provider.Instance.EventManager.UpdateTimeBonus();
			Debug.LogError("TimeBonus");
			Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.GetTimeBonus, WindowState.Null, new string[] { timeBonus.amount.ToString() });

		}
		catch
		{
			Debug.LogError("GetTimeBonusError");
		}

	}

	public void SNG_GameStarted()
	{
		// Shows sit-and-go message 0 through PopupViewManager.
		Singleton<PopupViewManager>.Instance.ViewSitnGoMessage(0);
	}


}
