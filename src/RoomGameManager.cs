/*
 * Drives a poker table's on-screen state in a Unity scene: it seats users, deals and reveals
 * cards, animates chip stacks between players, the pot and winners, and switches the action
 * buttons. InitPlace rebuilds the whole table from the game, room and user data held in
 * PlayerHolder. SitDownUser, Flop, CardsDeal and the chip-move methods then apply single events on
 * top of that. Seats are matched to users through the userId of each seat's UserViewController,
 * and amounts become stacks of chip prefabs through VievChips and the chipsMask denominations
 * built in Start. Three dictionaries track chip stacks in flight: Flop waits for bets to land, and
 * ClearMovedList drops the stacks when the winner sequence signals a table reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PlayerLoop;
using UnityEngine.UI;
using iCore;

public partial class RoomGameManager : SingletonCustom<RoomGameManager>
{
	/// <summary>
	/// Turns a place id into an index in placesGame. SitDownUser and InitPlace take mask[placeId]
	/// from GetMask(seat count) and use the result as the seat index.
	/// </summary>
	public Mask mask = new Mask();
	public Canvas UICanvas;

	/// <summary>
	/// Seat objects. Each rootObject carries a UserViewController, and seats are matched to users
	/// by that controller's userId, with 0 meaning an empty seat.
	/// </summary>
	public PlaceGame[] placesGame;

	/// <summary>
	/// InitPlace rebuilds this as the controllers of every seat, in placesGame order, whether the
	/// seat is occupied or not.
	/// </summary>
	public List<UserViewController> places;

	public GameObject defaultCard;
	public GameObject[] Chips;
	/// <summary>
	/// Chip denominations in ascending order, filled in Start. GetChips relies on that order to
	/// pick the largest value not above an amount.
	/// </summary>
	public decimal[] chipsMask;
	public GameObject[] communityCards;
	public Transform cardDeck;
	public GameObject shape;
	public Text shapeData;
	/// <summary>
	/// Pot amount behind shapeData. CardsDeal zeroes it, SetShapeData replaces it and AddShapeData
	/// adds to it. SetShape(false) clears only the label, not this value.
	/// </summary>
	decimal shapeMoney;
	public GameObject movedCards;
	public GameObject bankChips;
	public int selectedPlace;
	public GameObject waitUi;
	public GameObject gameUI;
	public GameObject Call;
	public GameObject Check;
	public GameObject Bet;
	public GameObject AllIn;
	public GameObject Fold;
	public GameObject Rase;

	[HideInInspector]
	public bool gameIsStarted;

	[HideInInspector]
	public GameState gameState;

	[HideInInspector]
	public bool userMove;

	[HideInInspector]
	public bool roomIsInit;

	public UserViewController playerController;
	public GameObject rebuyButton;
	[SerializeField]
	private bool autoRebuy = false;
	public bool showMuck;
	/// <summary>
	/// Minimum raise restored by InitPlace: the last raise amount when it is nonzero, otherwise the
	/// small bet.
	/// </summary>
	public decimal lastMoneyData;

	[HideInInspector]
	public List<int> userSequence = new List<int>();
	public CardsIdent Cards = new CardsIdent();
	public WinnerState winnerState;
	public Color normalClolor;
	public Color grayColor;
	/// <summary>
	/// Last state received through OnWinnerStateHandler. SetWinnerPart compares against it so that
	/// an unchanged state is not sent again.
	/// </summary>
	private WinnerCheckState winnerCheckState;
	public Winner[] winners;

	/// <summary>
	/// Written by isFrrely as a side effect and read by InitPlace right after that call to reach
	/// the seated player's data.
	/// </summary>
	private int playerIndex;

	public bool LockChat { get; private set; }
	public Material grayscale;

	[SerializeField] private Transform screenFill;

	/// <summary>
	/// Path of the configured URL entry of type "gifts"; if several entries match, Start keeps the
	/// last one. Gift images load from this path plus "160x160x3/" plus the picture name.
	/// </summary>
	private string giftUrlPath;

	[SerializeField]
	public GameObject giftPrefab;

	/// <summary>
	/// Holds only the most recent gift made from a player's inbox in InitPlace; each such gift is
	/// also handed to its seat through AddGiftObj.
	/// </summary>
	private GameObject gift;

	//=============GIFT Anjimation
	private Vector3 startGiftPos = Vector3.zero;
	/// <summary>
	/// Start and end points of a flying gift, written by MoveGift and read later by ShowGift and
	/// Move. Because the fields are shared, they hold the values of the latest MoveGift call at the
	/// moment the image load finishes.
	/// </summary>
	private Vector3 endGiftPos = Vector3.zero;

	/// <summary>
	/// These two handlers follow the enable state. The winner and play-state handlers are added in
	/// Start and removed only in OnDestroy, so they still run while this object is disabled.
	/// </summary>
	void OnEnable()
	{
		Provider.Instance.EventManager.OnShowLeaderBoard += EventManager_OnShowLeaderBoard;
		Provider.Instance.EventManager.OnLockChat += EventManager_OnLockChat;
	}

	// Use this for initialization
	void Start()
	{
		Provider.Instance.EventManager.OnWinnerPartState += OnWinnerStateHandler;
		Provider.Instance.EventManager.OnPlayState += OnPlayStateHandler;

		// Falls back to Camera.main when the application manager has no scene camera.
		if (Provider.Instance.ApplicationManager.SceneCamera != null) UICanvas.worldCamera = Provider.Instance.ApplicationManager.SceneCamera;
		else UICanvas.worldCamera = Camera.main;
		foreach (var url in Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls) {
			if (url.type == "gifts")
				giftUrlPath = url.path;
		}

		// index cycles 2, 3, 1, so the factors run ×2, ×2.5, ×2 over and over: 10, 20, 50, 100,
		// 200, 500, 1000 and so on, ten times larger every three entries. Entry 81 is 10^28, and
		// the last entry, 83, is 5×10^28, still inside the decimal range.
		chipsMask = new decimal[84];

		int index = 2;
		chipsMask[0] = 10;

		for (int i = 1; i < 84; i++) {
			// The first two branches both double the previous value; only index 3 multiplies by
			// 2.5.
			if (index == 1) chipsMask[i] = chipsMask[i - 1] * 2; 
			else if (index == 2) chipsMask[i] = chipsMask[i - 1] * 2;
			else chipsMask[i] = chipsMask[i - 1] * 2.5M;

			index++;
			if (index > 3) index = 1;
		}
	}

	void OnDisable()
	{
		Provider.Instance.EventManager.OnShowLeaderBoard -= EventManager_OnShowLeaderBoard;
		Provider.Instance.EventManager.OnLockChat -= EventManager_OnLockChat;
	}

	void OnDestroy()
	{
		Provider.Instance.EventManager.OnWinnerPartState -= OnWinnerStateHandler;
		Provider.Instance.EventManager.OnPlayState -= OnPlayStateHandler;
	}

	/// <summary>
	/// Scans every seat without stopping at a match, so if two seats hold the same userId, the
	/// later one in placesGame is returned. Returns null when no seat holds it.
	/// </summary>
	public UserViewController GetController(int userId)
	{
		UserViewController controller = null;
		foreach (PlaceGame place in placesGame) {
			if (place != null && place.rootObject != null) {
				UserViewController uvc = place.rootObject.GetComponent<UserViewController>();
				if (uvc != null && uvc.userId == userId) controller = uvc;
			}
		}

		return controller;
	}

	/// <summary>
	/// Gift place of that user's seat; pos stays as it is when the user has no seat.
	/// </summary>
	public void GetPosition(int userId, ref Vector3 pos)
	{
		UserViewController controller = GetController(userId);
		if (controller != null)
			pos = controller.giftPlace.position;
	}

	/// <summary>
	/// True only when exactly one seat is active and held by a nonzero, non-disabled user. Zero
	/// such seats, or two or more, give false.
	/// </summary>
	public bool GetAutoWin()
	{
		bool result = false;
		int activePlayers = 0;
		for (int j = 0; j < placesGame.Length; j++) {
			if (placesGame[j].rootObject.activeSelf) {
				var field = placesGame[j].rootObject.GetComponent<UserViewController>();
				if (field != null && field.userId != 0 && field.isDisable == false) {
					activePlayers++;
				}
			}
		}

		if (activePlayers == 1) result = true;
		return result;
	}


	public void AddUserToSequence(int id)
	{
		userSequence.Add(id);
	}

	/// <summary>
	/// Expects names of the form RANK_SUIT; for example, "QUEEN_HEARTS" resolves to
	/// Cards.heats.QUEEN. The text is split at the first underscore, so the name must contain one.
	/// An unknown rank or suit, and a null or empty name, all return null.
	/// </summary>
	public GameObject GetCard(string name)
	{
		if (!string.IsNullOrEmpty(name)) {
				string card = name.Substring(0, name.IndexOf("_"));
				string color = name.Substring(name.IndexOf("_") + 1, name.Length - (name.IndexOf("_") + 1));
				switch (color) {
					case "SPADES":
						switch (card) {
							case "TWO":
								return Cards.spades.TWO;
							case "THREE":
								return Cards.spades.THREE;
							case "FOUR":
								return Cards.spades.FOUR;
							case "FIVE":
								return Cards.spades.FIVE;
							case "SIX":
								return Cards.spades.SIX;
							case "SEVEN":
								return Cards.spades.SEVEN;
							case "EIGHT":
								return Cards.spades.EIGHT;
							case "NINE":
								return Cards.spades.NINE;
							case "TEN":
								return Cards.spades.TEN;
							case "JACK":
								return Cards.spades.JACK;
							case "QUEEN":
								return Cards.spades.QUEEN;
							case "KING":
								return Cards.spades.KING;
							case "ACE":
								return Cards.spades.ACE;
							default:
								return null;
						}
					case "CLUBS":
						switch (card) {
							case "TWO":
								return Cards.clubs.TWO;
							case "THREE":
								return Cards.clubs.THREE;
							case "FOUR":
								return Cards.clubs.FOUR;
							case "FIVE":
								return Cards.clubs.FIVE;
							case "SIX":
								return Cards.clubs.SIX;
							case "SEVEN":
								return Cards.clubs.SEVEN;
							case "EIGHT":
								return Cards.clubs.EIGHT;
							case "NINE":
								return Cards.clubs.NINE;
							case "TEN":
								return Cards.clubs.TEN;
							case "JACK":
								return Cards.clubs.JACK;
							case "QUEEN":
								return Cards.clubs.QUEEN;
							case "KING":
								return Cards.clubs.KING;
							case "ACE":
								return Cards.clubs.ACE;
							default:
								return null;
						}
					case "DIAMONDS":
						switch (card) {
							case "TWO":
								return Cards.diamonds.TWO;
							case "THREE":
								return Cards.diamonds.THREE;
							case "FOUR":
								return Cards.diamonds.FOUR;
							case "FIVE":
								return Cards.diamonds.FIVE;
							case "SIX":
								return Cards.diamonds.SIX;
							case "SEVEN":
								return Cards.diamonds.SEVEN;
							case "EIGHT":
								return Cards.diamonds.EIGHT;
							case "NINE":
								return Cards.diamonds.NINE;
							case "TEN":
								return Cards.diamonds.TEN;
							case "JACK":
								return Cards.diamonds.JACK;
							case "QUEEN":
								return Cards.diamonds.QUEEN;
							case "KING":
								return Cards.diamonds.KING;
							case "ACE":
								return Cards.diamonds.ACE;
							default:
								return null;
						}
					case "HEARTS":
						switch (card) {
							case "TWO":
								return Cards.heats.TWO;
							case "THREE":
								return Cards.heats.THREE;
							case "FOUR":
								return Cards.heats.FOUR;
							case "FIVE":
								return Cards.heats.FIVE;
							case "SIX":
								return Cards.heats.SIX;
							case "SEVEN":
								return Cards.heats.SEVEN;
							case "EIGHT":
								return Cards.heats.EIGHT;
							case "NINE":
								return Cards.heats.NINE;
							case "TEN":
								return Cards.heats.TEN;
							case "JACK":
								return Cards.heats.JACK;
							case "QUEEN":
								return Cards.heats.QUEEN;
							case "KING":
								return Cards.heats.KING;
							case "ACE":
								return Cards.heats.ACE;
							default:
								return null;
						}
					default:
						return null;
				}

		}

		return null;
	}

	public Sprite GetCardSprite(string name)
	{
		// Callers must pass a name that GetCard resolves, because its result is used directly.
		return GetCard(name).GetComponent<SpriteRenderer>().sprite;
	}

	public void SetCommunityCard(GameObject card)
	{
		// Fills the first hidden community slot. When every slot is already shown, the card is
		// dropped.
		if (card != null && communityCards.Length > 0) {
			foreach (var item in communityCards) {
				if (!item.activeSelf) {
					item.SetActive(true);
					RoomHelper.Instance.ChangeCard(item, card);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Resets the hand between games: hides the community cards, returns every seat's hole cards
	/// for the current poker type to default, then hides the pot.
	/// </summary>
	public void AllCardTodefaults()
	{
		foreach (var item in communityCards) {
			RoomHelper.Instance.CardToDafault(item);
			item.SetActive(false);
		}

		foreach (PlaceGame item in placesGame) {
			UserViewController component = item.rootObject.GetComponent<UserViewController>();
			if (component != null) {
				if (Singleton<PlayerHolder>.Instance.pokerType == "texas") {
					for (int i = 0; i < component.texasCards.Length; i++) {
						RoomHelper.Instance.CardToDafault(component.texasCards[i]);
					}
				}
				else if (Singleton<PlayerHolder>.Instance.pokerType == "omaha") {
					for (int i = 0; i < component.omahaCards.Length; i++) {
						RoomHelper.Instance.CardToDafault(component.omahaCards[i]);
					}
				}

				// Other players' hole cards are hidden. The local player's cards stay visible
				// unless there is no local seat or only one player is left in the game.
				if ((playerController != null && component.userId != playerController.userId) || (playerController == null || Singleton<PlayerHolder>.Instance.gameInfo.players.Count == 1)) {
					if (Singleton<PlayerHolder>.Instance.pokerType == "texas") component.EnableTexasCards(false);
					else if (Singleton<PlayerHolder>.Instance.pokerType == "omaha") component.EnableOmahaCards(false);
				}

				component.SetCards(false, 2);
			}
		}

		SetShape(false);
	}

	public void SetGameUI(bool open)
	{
		if (gameUI != null) {
			// Closing the action panel calls RaiseController.EnableButton first; the slider is
			// re-initialised on both open and close.
			if (!open) Singleton<RaiseController>.Instance.EnableButton();
			gameUI.SetActive(open);
			Singleton<SliderDataController>.Instance.Init();
		}
	}

	public bool isGameUIActive()
	{
		return gameUI.activeInHierarchy;
	}

	/// <summary>
	/// SetShape and SetShapeData call each other but cannot loop. SetShape(false) calls
	/// SetShapeData(0), which only writes "0". SetShapeData with a positive amount calls
	/// SetShape(true), which does not call back.
	/// </summary>
	public void SetShape(bool open)
	{
		if (shape != null) {
			if (!open) SetShapeData(0);
			// The pot and its chips are toggled only when the state actually changes, so repeated
			// calls with the same value do nothing.
			if (shape.activeSelf != open) {
				shape.SetActive(open);
				if (bankChips != null) bankChips.SetActive(open);
			}
		}
	}

	public void SetShapeData(decimal money)
	{
		if (shapeData != null) {
			// A zero or negative amount only resets the label; shapeMoney keeps its old value.
			if (money > 0) {
				SetShape(true);
				shapeMoney = money;
				shapeData.text = Provider.Instance.Helper.ConvertMoney(money.ToString(), MoneyDisplayMode.MODE_FLOAT);
				// The pot's chips are drawn anew for the new amount.
				foreach (Transform chip in bankChips.transform) Destroy(chip.gameObject);
				VievChips(bankChips, money);
			}
			else shapeData.text = "0";
		}
	}

	/// <summary>
	/// Unlike SetShapeData, this adds to the current pot. Example: with 300 in the pot, adding 150
	/// shows 450 and rebuilds the chips as 200, 200 and 50. Zero or negative amounts are ignored.
	/// </summary>
	public void AddShapeData(decimal money)
	{
		if (shapeData != null) {
			decimal previousMoney = 0;
			if (money > 0) {
				SetShape(true);
				previousMoney = shapeMoney;
				shapeMoney = previousMoney + money;
				shapeData.text = Provider.Instance.Helper.ConvertMoney((previousMoney + money).ToString(), MoneyDisplayMode.MODE_FLOAT);
				foreach (Transform chip in bankChips.transform) Destroy(chip.gameObject);
				VievChips(bankChips, previousMoney + money);
			}
		}
	}

	/// <summary>
	/// The outer loop body runs at most once, because userSequence is cleared at its end. Each
	/// active seat whose user has status "player" gets 2 cards in texas, or 4 otherwise.
	/// </summary>
	public void CardsDeal()
	{
		shapeMoney = 0;
		for (int i = 0; i < userSequence.Count; i++) {
			if (placesGame.Length > 0) {
				int cardDealPos = 0;
				for (int j = 0; j < placesGame.Length; j++) {
					if (placesGame[j].rootObject.activeSelf) {
						UserViewController field = placesGame[j].rootObject.GetComponent<UserViewController>();
						if (field != null && CheckPlayerInGame(field.userId)) {
							int count = (Singleton<PlayerHolder>.Instance.pokerType == "texas") ? 2 : 4;
							// Cards are moved back to the deck only when the seat has enough
							// moving cards for the hand size.
							if (count - 1 < field.movingCards.Length) {
								for (int k = 0; k < count; k++) {
									field.movingCards[k].transform.position = cardDeck.position;
									field.movingCards[k].transform.rotation = cardDeck.rotation;
								}
							}
							field.SetCards(true, (Singleton<PlayerHolder>.Instance.pokerType == "texas") ? 2 : 4);
							cardDealPos++;
							// Deal delays grow per seat. In texas the first seated player waits
							// 0.075 × 2 × 2 = 0.3 s, the second 0.45 s and the third 0.6 s.
							StartCoroutine(MoveCards(field, 0.075f * count * (cardDealPos + 1)));
						}
					}
				}

				userSequence.Clear();
			}
		}
	}

	/// <summary>
	/// True when gameInfo lists userId with status "player"; a seated user who is only sitting in
	/// or out is skipped by CardsDeal.
	/// </summary>
	private bool CheckPlayerInGame(int userId)
	{
		bool result = false;
		foreach (var item in Singleton<PlayerHolder>.Instance.gameInfo.players) {
			if (item.id == userId && item.state.status == "player") {
				result = true;
			}
		}

		return result;
	}


	IEnumerator MoveCards(UserViewController component, float delay)
	{
		yield return new WaitForSeconds(delay);
		// Checked after the wait because the room may have been left, or the seat emptied, in the
		// meantime.
		if (movedCards != null && Provider.Instance.ApplicationManager.state == ApplicationState.Room && component.userId != 0) {
			component.SetCards(true, Singleton<PlayerHolder>.Instance.pokerType == "texas" ? 2 : 4);
			// Only other players' cards fly from the deck; for the local seat, SetCards(false, 2)
			// is called instead.
			if (Singleton<PlayerHolder>.Instance.userInfo.id != component.userId) 
				StartCoroutine(StartMoveCards(component));
			else component.SetCards(false, 2);
		}
	}


	IEnumerator StartMoveCards(UserViewController component)
	{
		int cardCount = (Singleton<PlayerHolder>.Instance.pokerType == "texas") ? 2 : 4;
		if (cardCount - 1 < component.movingCards.Length) {
			// Each card starts its own move 0.15 s after the previous one, travelling from
			// cardDeck to the matching cardPositons entry.
			for (int i = 0; i < cardCount; i++) {
				component.movingCards[i].SetActive(true);
				StartCoroutine(RoomHelper.Instance.MoveCard(0.01f, cardDeck, component.cardPositons[i], component.movingCards[i]));
				yield return new WaitForSeconds(0.15f);
			}
		}

		yield return new WaitForSeconds(0.1f);
	}

	IEnumerator FinalizireMove(GameObject cards, UserViewController component)
	{
		yield return new WaitForSeconds(0.3f);
	}

	/// <summary>
	/// Destroys any chip stacks still in flight and empties all three lists; this runs on
	/// PlayStep.ChechState. Emptying moveToShapeList also releases a Flop coroutine that is waiting
	/// on it.
	/// </summary>
	public void ClearMovedList()
	{
		if (moveToShapeList.Count > 0) {
			foreach (var item in moveToShapeList) {
				if (item.Value != null) Destroy(item.Value);
			}
		}
		moveToShapeList.Clear();

		if (moveToBankList.Count > 0) {
			foreach (var item in moveToBankList) {
				if (item.Value != null) Destroy(item.Value);
			}
		}
		moveToBankList.Clear();

		if (movedFrombankList.Count > 0) {
			foreach (var item in movedFrombankList) {
				if (item.Value != null) Destroy(item.Value);
			}
		}
		movedFrombankList.Clear();
	}

	/// <summary>
	/// In-flight chip stacks keyed by user id string: bets moving to a seat, bets moving into the
	/// pot, and winnings moving out of the pot. Each entry is removed when its move finishes.
	/// </summary>
	private Dictionary<string, GameObject> moveToShapeList = new Dictionary<string, GameObject>();
	private Dictionary<string, GameObject> moveToBankList = new Dictionary<string, GameObject>();
	private Dictionary<string, GameObject> movedFrombankList = new Dictionary<string, GameObject>();

	/// <summary>
	/// Shows a bet leaving a player's stack: a chip stack starts 20 units from the seat on z and
	/// flies to targetChips in 0.5 s. The UpdateUserShape message with the amount is sent at once,
	/// not after the move.
	/// </summary>
	public void MoveFromStackToUserShape(UserViewController controller, decimal amount)
	{
		GameObject moveChips = new GameObject();
		// When an entry for this user already exists, the new stack is not stored, yet
		// FinalizeMoveChips still removes the key after 0.5 s.
		if (!moveToShapeList.ContainsKey(controller.userId.ToString()))
			moveToShapeList.Add(controller.userId.ToString(), moveChips);

		VievChips(moveChips, amount);
		moveChips.transform.position = new Vector3(controller.transform.position.x, controller.transform.position.y, controller.transform.position.z +  20);
		moveChips.transform.parent = transform;
		MoveChips(moveChips, controller.targetChips.transform.position, controller.userId.ToString());

		Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.UpdateUserShape, controller.userId, amount));
	}

	/// <summary>
	/// Sweeps a seat's bet into the pot over 1 s. With update true, the amount is added to the pot
	/// when the move ends; Flop passes false and sets the pot total itself.
	/// </summary>
	public void MoveFromUserToBank(int userId, bool update = false)
	{
		UserViewController component = GetController(userId);

		if (bankChips != null && component != null) {
			decimal userMoney = component.GetShapeData();
			// A seat with no bet produces no animation.
			if (userMoney > 0) {
				GameObject moveChips = new GameObject();
				if (!moveToBankList.ContainsKey(userId.ToString()))
					moveToBankList.Add(userId.ToString(), moveChips);
				VievChips(moveChips, userMoney);

				moveChips.transform.position = component.targetChips.transform.position;
				moveChips.transform.parent = transform;
				iTween.MoveTo(moveChips, bankChips.transform.position, 1f);
				StartCoroutine(FinalizeMoveToBankChips(moveChips, 1f, userMoney, userId.ToString(), update));

				// The seat's bet display is cleared at once, before the chips arrive.
				component.DisableUserShape();
				component.SetChips(false);
			}
		}
	}

	/// <summary>
	/// Winnings are shown only if the user has a seat and bankChips exists.
	/// </summary>
	public void MoveFromBankToUser(int useId, decimal money, float delay = 0)
	{
		UserViewController component = GetController(useId);
		if (component != null && bankChips != null) {
			StartCoroutine(MoneyToUser(component, money, delay));
		}
	}

	private void MoveChips(GameObject chips, Vector3 targetPosition, string _userId)
	{
		iTween.MoveTo(chips, targetPosition, 0.5f);
		StartCoroutine(FinalizeMoveChips(chips, 0.5f, _userId));
	}

	private IEnumerator FinalizeMoveChips(GameObject chips, float delay, string _userId)
	{
		yield return new WaitForSeconds(delay);
		if (moveToShapeList.ContainsKey(_userId)) moveToShapeList.Remove(_userId);
		if (chips != null) Destroy(chips);
	}

	private IEnumerator FinalizeMoveToBankChips(GameObject chips, float delay, decimal money, string _userid, bool update)
	{
		yield return new WaitForSeconds(delay);
		// Nothing is added to the pot or cleaned up if the room was left during the move.
		if (Provider.Instance.ApplicationManager.state == ApplicationState.Room) {
			if (update) AddShapeData(money);
			if (moveToBankList.ContainsKey(_userid)) moveToBankList.Remove(_userid);
			if (chips != null) Destroy(chips);
		}
	}

	/// <summary>
	/// Runs the payout after delay. The pot is hidden as the chips leave it, the arrival is
	/// finalized 0.8 s later, and the seat's chip view updates after a second wait of delay.
	/// Example: with delay 2 the move starts at 2 s, finalizes at 2.8 s, and the view updates at 4
	/// s; with delay 0 the view updates at once.
	/// </summary>
	IEnumerator MoneyToUser(UserViewController component, decimal money, float delay)
	{
		yield return new WaitForSeconds(delay);
		if (Provider.Instance.ApplicationManager.state == ApplicationState.Room) {
			SetWinnerPart(WinnerCheckState.CheckShape);
			GameObject moveChips = new GameObject();
			// A second payout to the same user replaces the stored entry; the earlier stack is
			// still destroyed by its own finalize coroutine.
			if (!movedFrombankList.ContainsKey(component.userId.ToString()))
				movedFrombankList.Add(component.userId.ToString(), moveChips);
			else
				movedFrombankList[component.userId.ToString()] = moveChips;
			VievChips(moveChips, money);
			moveChips.transform.position = bankChips.transform.position;
			moveChips.transform.parent = transform;
			iTween.MoveTo(moveChips, component.targetChips.transform.position, 1f);
			SetShape(false);
			SetWinnerPart(WinnerCheckState.checkMoney);
			StartCoroutine(FinalizeMoveToUserChips(component, money, moveChips, 1f));

			yield return new WaitForSeconds(delay);

			if (Provider.Instance.ApplicationManager.state == ApplicationState.Room) {
				component.UpdateViewUserChips();
			}
		}
	}

	IEnumerator FinalizeMoveToUserChips(UserViewController component, decimal money, GameObject chips, float delay)
	{
		// Fires at 80% of the move time, so the user's amount is set just before the chips land.
		// The method then ends the game state and clears userMove.
		yield return new WaitForSeconds(delay * .8f);
		Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.SetUserShape, component.userId, money));

		if (movedFrombankList.ContainsKey(component.userId.ToString()))
			movedFrombankList.Remove(component.userId.ToString());
		if (chips != null) Destroy(chips);
		gameState = GameState.EndGame;
		SingletonCustom<RoomGameManager>.Instance.userMove = false;
	}


	/// <summary>
	/// Only active seats change: bets and cards are hidden, the timer wheel stops, and the photo
	/// turns gray. When the seat is the local user's, all action UI is hidden too.
	/// </summary>
	public void DisabelUser(int userId)
	{
		UserViewController controller = GetController(userId);
		if (controller != null) {
			if (controller.transform.gameObject.activeSelf) {
				controller.DisableUserShape();
				controller.SetCards(false, 2);
				controller.isDisable = true;
				controller.SetStaticWheel(false);
				SetUserGrayscale(controller, UserImageState.Grayscale);
				if (controller.userId == Singleton<PlayerHolder>.Instance.userInfo.id)
					SingletonCustom<RoomGameManager>.Instance.DisableAllUI();
			}
		}
		else {
			Debug.Log("Component not found");
		}
	}

	/// <summary>
	/// The material is applied at once and, if the photo is not loaded yet, applied again once it
	/// is, so images present after loading are covered too.
	/// </summary>
	public void SetUserGrayscale(UserViewController controller, UserImageState state)
	{
		if (controller != null) {
			if (controller.PhotoLoaded) {
				SetUserPhoto(controller, state);
			} else {
				SetUserPhoto(controller, state);
				StartCoroutine(WaitForPhoto(controller, state));
			}
		}
	}

	private IEnumerator WaitForPhoto(UserViewController controller, UserImageState state)
	{
		while (!controller.PhotoLoaded) {
			yield return new WaitForEndOfFrame();
		}
		SetUserPhoto(controller, state);
	}

	private void SetUserPhoto(UserViewController controller, UserImageState imageState)
	{
		// Includes inactive children, so hidden images switch as well.
		Image[] img = controller.photo.GetComponentsInChildren<Image>(true);
		if (imageState == UserImageState.Grayscale) {
			for (int i = 0; i < img.Length; i++) {
				img[i].material = grayscale;
			}
		}
		else {
			for (int i = 0; i < img.Length; i++) {
				img[i].material = null;
			}
		}
	}


	/// <summary>
	/// For the local user this leaves the room and returns to the lobby of the current poker type;
	/// for anyone else it only raises the leave-user event.
	/// </summary>
	public void LeaveUser(int userId)
	{
		if (userId == Singleton<PlayerHolder>.Instance.userInfo.id) {
			Provider.Instance.ConnectionManager.SendLeaveRoomEvent(RequestStatus.OK);
			Provider.Instance.ApplicationManager.SetLobby(Singleton<PlayerHolder>.Instance.pokerType);
			playerController = null;
			Singleton<RoomHandler>.Instance.StopAllIEnumerator();
			RoomButtonsController.Instance.DisableBlock();
		}
		else {
			Provider.Instance.EventManager.SendOnLeaveUser(userId);
		}
	}

	/// <summary>
	/// Seats a user at the seat that mask maps from their place id, fills in name, photo, money and
	/// VIP icon, and sends their status. When the user is the local player, every still-empty seat
	/// is hidden.
	/// </summary>
	public void SitDownUser(RoomUser roomUser)
	{
		Debug.LogError("OPENED");

		int maxPlaces = Singleton<PlayerHolder>.Instance.roomInfo.maxPlaces;
		int[] mask = this.mask.GetMask(maxPlaces);

		int placeIndex = mask[roomUser.placeId];
		UserViewController controller = placesGame[placeIndex].rootObject.GetComponent<UserViewController>();

		if (!controller.transform.gameObject.activeSelf)
			controller.transform.gameObject.SetActive(true);
		if (controller != null) {
			controller.userId = roomUser.id;
			controller.SetName(roomUser.userName);
			controller.openUserMenu.SetActive(true);
			controller.SetPhoto(roomUser.photo);
			controller.SetUserStack(0);
			controller.UpdateMoney(roomUser.stack.value);
			controller.SetButtonPlayState(false);
			controller.SetVipIcon(roomUser.vip);
			if (roomUser.id == Singleton<PlayerHolder>.Instance.userInfo.id) {
				playerController = controller;
			}
		}

		UpdateUserStatus(roomUser);

		if (roomUser.id == Singleton<PlayerHolder>.Instance.userInfo.id) {
			foreach (PlaceGame item in placesGame) {
				UserViewController component = item.rootObject.GetComponent<UserViewController>();
				if (component != null) {
					component.SetButtonPlayState(false);
					if (component.userId == 0)
						component.transform.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Waits until no bet is still flying to a seat, then sweeps every active seat's bet into the
	/// pot and shows the new community cards.
	/// </summary>
	public IEnumerator Flop(string[] cards, RoundEventObject obj)
	{
		while (moveToShapeList.Count > 0) {
			yield return new WaitForEndOfFrame();
		}

		foreach (PlaceGame item in placesGame) {
			if (item != null) {
				UserViewController controller = item.rootObject.GetComponent<UserViewController>();
				if (controller != null && controller.transform.gameObject.activeSelf) {
					MoveFromUserToBank(controller.userId);
				}
			}
		}

		// The pot total comes from the server, so the sweep above passes update false to avoid
		// counting the bets twice.
		if (obj.bankAmount != 0) {
			SetShapeData(obj.bankAmount);
			bankChips.SetActive(true);
		}

		if (cards != null) {
			if (cards.Length > 0) {
				foreach (string card in cards) {
					SetCommunityCard(GetCard(card));
				}
			}
			// The card sound plays whenever cards is non-null, even when the array is empty.
			Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.Card, 0);
		}
	}

	public void CancelBuyIn()
	{
		// Stops the game for the local player when they are playing, folded or out of money and
		// their stack is below the small bet. Requires playerController to be set.
		if (Singleton<PlayerHolder>.Instance.userState == UserState.Play || Singleton<PlayerHolder>.Instance.userState == UserState.Fold || Singleton<PlayerHolder>.Instance.userState == UserState.NoMoney) {
			if (playerController.GetUserStack() < Singleton<PlayerHolder>.Instance.roomInfo.smallBet)
				Provider.Instance.ConnectionManager.StopGame();
		}
	}

	/// <summary>
	/// Hides the action panel, every action button that is assigned, and the wait UI.
	/// </summary>
	public void DisableAllUI()
	{
		SetGameUI(false);
		if (Call != null)
			Call.SetActive(false);
		if (Check != null)
			Check.SetActive(false);
		if (Bet != null)
			Bet.SetActive(false);
		if (AllIn != null)
			AllIn.SetActive(false);
		if (Fold != null)
			Fold.SetActive(false);
		if (Rase != null)
			Rase.SetActive(false);
		EnabLeWaitUI(false);
	}

	public bool isEnableWaitUI()
	{
		return waitUi.activeSelf;
	}

	public void EnabLeWaitUI(bool enable)
	{
		if (waitUi != null)
			waitUi.SetActive(enable);
		// This branch uses all six button references without null checks, so they must all be
		// assigned before the wait UI is shown.
		if (enable) {
			SetGameUI(false);
			Call.SetActive(false);
			Check.SetActive(false);
			Bet.SetActive(false);
			AllIn.SetActive(false);
			Fold.SetActive(false);
			Rase.SetActive(false);
		}
	}

	public void SetRebuyButton(bool visible)
	{
		// No rebuy button is shown in Sit'n'Go rooms.
		if (Provider.Instance.ApplicationManager.currentRoom != CurrentRoom.SitnGo) {
			if (visible) RoomButtonsController.Instance.ShowButton(RoomButtonName.Rebuy);
			else RoomButtonsController.Instance.HideButton(RoomButtonName.Rebuy);
		}
	}

	public void SetAutoRebuyState(bool enable)
	{
		autoRebuy = enable;
	}

	/// <summary>
	/// Besides returning the flag, this sends a rebuy when the flag is on outside Sit'n'Go, topping
	/// the stack up toward maxBuyIn. Example with maxBuyIn 1000 and a stack of 300: a balance of
	/// 500 gives 800 ≤ 1000, so 500 is rebought; a balance of 900 gives 1200, so 700 is rebought; a
	/// balance of 1200 is not below maxBuyIn, so 700 is rebought as well.
	/// </summary>
	public bool GetAutoRebuy()
	{
		if (autoRebuy && Provider.Instance.ApplicationManager.currentRoom != CurrentRoom.SitnGo) {
			if (Singleton<PlayerHolder>.Instance.userInfo.balance < Singleton<PlayerHolder>.Instance.roomInfo.maxBuyIn) {
				if (playerController.GetUserStack() + Singleton<PlayerHolder>.Instance.userInfo.balance <= Singleton<PlayerHolder>.Instance.roomInfo.maxBuyIn) {
					Provider.Instance.ConnectionManager.Rebuy(Singleton<PlayerHolder>.Instance.userInfo.balance);
				}
				else {
					Provider.Instance.ConnectionManager.Rebuy(Singleton<PlayerHolder>.Instance.roomInfo.maxBuyIn - playerController.GetUserStack());
				}
			}
			else {
				Provider.Instance.ConnectionManager.Rebuy(Singleton<PlayerHolder>.Instance.roomInfo.maxBuyIn - playerController.GetUserStack());
			}
		}

		return autoRebuy;
	}

	public void SetShowMuckState(bool enable)
	{
		// Stored inverted: enabling the option sets showMuck to false.
		showMuck = !enable;
	}

	public void SetSitOut(bool enable)
	{
		if (enable)
			Provider.Instance.ConnectionManager.SitOut();
		else
			Provider.Instance.ConnectionManager.SitBack();
	}

	/// <summary>
	/// True when no player in gameInfo holds place id. Otherwise it records that player's index in
	/// playerIndex and returns false.
	/// </summary>
	private bool isFrrely(int id)
	{
		bool result = true;
		for (int i = 0; i < Singleton<PlayerHolder>.Instance.gameInfo.players.Count; i++) {
			if (Singleton<PlayerHolder>.Instance.gameInfo.players[i].placeId == id) {
				result = false;
				playerIndex = i;
				break;
			}
		}

		return result;
	}

	private void InifGift()
	{
	}

	/// <summary>
	/// Maps the server status string to a PlayerState init event; unknown statuses send nothing.
	/// Only the last command in the list is applied on top, as Fold or AllIn.
	/// </summary>
	private void InitUserStatus(RoomUser roomUser, UserViewController component)
	{
		if (roomUser.state.status == "player") {
			Provider.Instance.EventManager.SendOnUserInintEvent(component.userId.ToString(), PlayerState.Play);
		}
		else if (roomUser.state.status == "sitin") {
			Provider.Instance.EventManager.SendOnUserInintEvent(component.userId.ToString(), PlayerState.SitIn);
		}
		else if (roomUser.state.status == "sitout_next_round") {
			Provider.Instance.EventManager.SendOnUserInintEvent(component.userId.ToString(), PlayerState.SitOutNextRound);
		}
		else if (roomUser.state.status == "sitout_now") {
			Provider.Instance.EventManager.SendOnUserInintEvent(component.userId.ToString(), PlayerState.SitOut);
		}
		else if (roomUser.state.status == "no_money") {
			Provider.Instance.EventManager.SendOnUserInintEvent(component.userId.ToString(), PlayerState.NoMoney);
		}

		if (roomUser.state.commands.Count > 0) {
			InitComands(component, roomUser.state.commands[roomUser.state.commands.Count - 1]);
		}
	}

	private void InitComands(UserViewController controller, string command)
	{
		if (!string.IsNullOrEmpty(command)) {
			if (command == "fold") {
				Provider.Instance.EventManager.SendOnUserInintEvent(controller.userId.ToString(), PlayerState.Fold);
			}
			else if (command == "all_in") {
				Provider.Instance.EventManager.SendOnUserInintEvent(controller.userId.ToString(), PlayerState.AllIn);
			}
		}

	}


	/// <summary>
	/// Same mapping as InitUserStatus, but it raises update events keyed by roomUser.id rather than
	/// by the seat's userId.
	/// </summary>
	public void UpdateUserStatus(RoomUser roomUser)
	{
		if (roomUser.state.status == "player") {
			Provider.Instance.EventManager.SendOnUserUpdateEvent(roomUser.id.ToString(), PlayerState.Play);
		}
		else if (roomUser.state.status == "sitin") {
			Provider.Instance.EventManager.SendOnUserUpdateEvent(roomUser.id.ToString(), PlayerState.SitIn);
		}
		else if (roomUser.state.status == "sitout_next_round") {
			Provider.Instance.EventManager.SendOnUserUpdateEvent(roomUser.id.ToString(), PlayerState.SitOutNextRound);
		}
		else if (roomUser.state.status == "sitout_now") {
			Provider.Instance.EventManager.SendOnUserUpdateEvent(roomUser.id.ToString(), PlayerState.SitOut);
		}
		else if (roomUser.state.status == "no_money") {
			Provider.Instance.EventManager.SendOnUserUpdateEvent(roomUser.id.ToString(), PlayerState.NoMoney);
		}

		if (roomUser.state.commands.Count > 0) {
			UpdateComands(roomUser.id.ToString(), roomUser.state.commands[roomUser.state.commands.Count - 1]);
		}
	}

	private void UpdateComands(string userId, string command)
	{
		if (!string.IsNullOrEmpty(command)) {
			if (command == "fold") {
				Provider.Instance.EventManager.SendOnUserUpdateEvent(userId, PlayerState.Fold);
			}
			else if (command == "all_in") {
				Provider.Instance.EventManager.SendOnUserUpdateEvent(userId, PlayerState.AllIn);
			}
		}
	}


	/// <summary>
	/// Builds the table from PlayerHolder state: seats, players, bets, blinds, hole cards, turn UI,
	/// community cards, pot and popups. Per-hand details are restored only when the round is
	/// neither END_GAME nor START_GAME.
	/// </summary>
	public void InitPlace(int count)
	{
		places.Clear();
		// A room name containing "allin" marks an all-in room, which later limits the turn buttons
		// to All In and Fold. This method only sets the flag; it does not clear it.
		if (Singleton<PlayerHolder>.Instance.roomInfo.roomName.Contains("allin")) {
			Provider.Instance.ApplicationManager.isAllInRoom = true;
		}
		roomIsInit = false;
		SingletonCustom<LeftUIController>.Instance.DisableAllCheckboxes();
		int[] mask = this.mask.GetMask(count);
		DisableAllUI();
		if (placesGame != null) {
			for (int i = 0; i < placesGame.Length; i++) {
				places.Add(placesGame[i].rootObject.GetComponent<UserViewController>());
			}
			// Only the first count place ids are used; mask[i] gives the seat for place i.
			for (int i = 0; i < count; i++) {
				if (placesGame[mask[i]] != null) {
					placesGame[mask[i]].rootObject.SetActive(true);
					UserViewController controller = placesGame[mask[i]].rootObject.GetComponent<UserViewController>();
					if (controller != null) {
						controller.placeId = i;
						if (Singleton<PlayerHolder>.Instance.gameInfo.players.Count > 0) {
							// isFrrely must run first, because it sets playerIndex, which every
							// read below relies on.
							if (!(isFrrely(i))) {
								controller.SetButtonPlayState(false);
								controller.userId = Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].id;
								controller.openUserMenu.SetActive(true);
								controller.SetName(Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].userName);
								controller.SetPhoto(Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].photo);
								if (controller.userId == Singleton<PlayerHolder>.Instance.userInfo.id) {
									playerController = controller;
									// Rotates the table by the index of the seat whose placeId is
									// i, which is the local user's seat.
									UsersMover.Instance.RotateUsers(Array.FindIndex(placesGame, (pred) => pred.rootObject.GetComponent<UserViewController>().placeId == i));
								}
								controller.SetMoney(Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].stack.value);


								if (Singleton<PlayerHolder>.Instance.gameInfo.round != "END_GAME" && Singleton<PlayerHolder>.Instance.gameInfo.round != "START_GAME") {
									if (Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].betChips.value != 0) {
										Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.SetUserShape, controller.userId, Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].betChips.value));
										controller.SetUserChips(Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].betChips.value);
									}
								}

								if (Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].inbox.Count > 0) {
									for (int k = 0; k < Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].inbox.Count; k++) {
										string jsonString = Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].inbox[k];
										// Only inbox entries whose text contains "gift" are
										// parsed. Each one becomes a gift at the seat's gift
										// place, at z -150.
										if (jsonString.Contains("gift")) {
											InboxGift giftJson = JsonReader.Deserialize<InboxGift>(jsonString);
											if (giftJson != null) {
												gift = Instantiate(giftPrefab);
												Vector3 giftUserPos = Vector3.zero;
												GetPosition(controller.userId, ref giftUserPos);
												giftUserPos = new Vector3(giftUserPos.x, giftUserPos.y, -150);
												gift.transform.position = giftUserPos;
												controller.AddGiftObj(gift);
												StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(giftUrlPath + "160x160x3/" + giftJson.gift.pic, gift, InifGift));
											}
										}
									}
								}
								controller.SetVipIcon(Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].vip);
								if (Singleton<PlayerHolder>.Instance.gameInfo.round != "END_GAME" && Singleton<PlayerHolder>.Instance.gameInfo.round != "START_GAME") {
									// A "dealer_SB" position gets both the dealer icon here and
									// the small blind icon below, because it contains "SB".
									if (Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].state.position == "dealer" || Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].state.position == "dealer_SB") {
										Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.Diller, controller.userId));

									}

								}

								if (Singleton<PlayerHolder>.Instance.gameInfo.round != "END_GAME" && Singleton<PlayerHolder>.Instance.gameInfo.round != "START_GAME") {
									if (Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].state.position.Contains("SB")) {
										Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.SmallBlindIcon, controller.userId));

									}
									else if (Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].state.position.Contains("BB")) {
										Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.BigBlindIcon, controller.userId));

									}

								}


								InitUserStatus(Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex], controller);

								if (Singleton<PlayerHolder>.Instance.gameInfo.round != "END_GAME" && Singleton<PlayerHolder>.Instance.gameInfo.round != "START_GAME") {
									// Hole cards are shown only when more than one place is taken
									// and the server sent exactly 2 or 4 cards.
									if (Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].pocketCards != null && Singleton<PlayerHolder>.Instance.roomInfo.takenPlaces > 1) {
										if (Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].pocketCards.Length == 2 || Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].pocketCards.Length == 4) {
											for (int j = 0; j < Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].pocketCards.Length; j++) {
												if (Singleton<PlayerHolder>.Instance.pokerType == "texas") {
													if (j < controller.texasCards.Length) {
														controller.EnableTexasCards(true, j);
														RoomHelper.Instance.ChangeCard(controller.texasCards[j], GetCard(Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].pocketCards[j]));
													}
													else {
														Debug.LogError("Wrong index");
													}
												}
												else if (Singleton<PlayerHolder>.Instance.pokerType == "omaha") {
													if (j < controller.omahaCards.Length) {
														controller.EnableOmahaCards(true, j);

														RoomHelper.Instance.ChangeCard(controller.omahaCards[j], GetCard(Singleton<PlayerHolder>.Instance.gameInfo.players[playerIndex].pocketCards[j]));
													}
													else {
														Debug.LogError("Wrong index");
													}
												}
											}
										}
									}
								}
							}
							else {
								// For an empty place outside Sit'n'Go, a sit button is offered. In
								// Sit'n'Go the button appears only while free places remain;
								// otherwise the seat is hidden.
								if (Provider.Instance.ApplicationManager.currentRoom != CurrentRoom.SitnGo)
									controller.SetButtonPlayState(true);
								else {
									if (Singleton<PlayerHolder>.Instance.roomInfo.freePlaces > 0) {
										controller.SetButtonPlayState(true);
									}
									else {
										controller.SetButtonPlayState(false);
										controller.transform.gameObject.SetActive(false);
									}
								}
							}
						}
						else {
							// With no players listed yet, every place offers a sit button.
							controller.SetButtonPlayState(true);
						}
					}
				}
			}
		}

		// A nonzero current player means a turn is running, so the timer wheel resumes with the
		// time left.
		if (Singleton<PlayerHolder>.Instance.gameInfo.currentPlayerId != 0) {
			Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.EnableWeel, Singleton<PlayerHolder>.Instance.gameInfo.currentPlayerId, Singleton<PlayerHolder>.Instance.gameInfo.currentPlayerTimeLeft));
			if (Singleton<PlayerHolder>.Instance.userState == UserState.Play) {
				if (Singleton<PlayerHolder>.Instance.gameInfo.currentPlayerId != Singleton<PlayerHolder>.Instance.userInfo.id) {
					SingletonCustom<RoomGameManager>.Instance.userMove = false;
					if (Singleton<PlayerHolder>.Instance.gameInfo.round != "END_GAME" && Singleton<PlayerHolder>.Instance.gameInfo.round != "START_GAME")
						EnabLeWaitUI(true);

					// When rejoining the same game, the wait check box saved in PlayerPrefs is
					// switched back on by matching its state name.
					if(PlayerPrefs.HasKey("gameid")) {
						string savedGameId = PlayerPrefs.GetString("gameid");
						if(!string.IsNullOrEmpty(savedGameId) && savedGameId == Singleton<PlayerHolder>.Instance.gameInfo.gameId.ToString()) {
							if (PlayerPrefs.HasKey("waitui")) {
								string savedWaitState = PlayerPrefs.GetString("waitui");
								if (!string.IsNullOrEmpty(savedWaitState)) {
								
									CheckBoxButton[] waitUiButtons = FindObjectsOfType<CheckBoxButton>();
									if (waitUiButtons.Length > 0) {
										foreach (var item in waitUiButtons) {
										if (item.state.ToString() == savedWaitState) {
												item.SetState();
												break;
											}
										}
									}

								}
							}
						}
					}
				}
				else {
					SetGameUI(true);
					RoomButtonsController.Instance.blockClick = true;
					if(Singleton<PlayerHolder>.Instance.gameInfo.lastRaiseAmount != 0) {
						lastMoneyData = Singleton<PlayerHolder>.Instance.gameInfo.lastRaiseAmount;
						// The raise slider starts at the larger of the last raise and the small
						// bet, and ends at the stack minus what is already bet. Example: last
						// raise 40, small bet 20, stack 500 and 60 already bet give a range of 40
						// to 440.
						decimal minBet = lastMoneyData > Singleton<PlayerHolder>.Instance.gameInfo.smallBet
							? lastMoneyData : Singleton<PlayerHolder>.Instance.gameInfo.smallBet;
						Singleton<SliderDataController>.Instance.SetMinAmount(minBet);
						Singleton<SliderDataController>.Instance.SetMaxAmount(
							SingletonCustom<RoomGameManager>.Instance.playerController.GetUserStack() -
							Singleton<PlayerHolder>.Instance.gameInfo.lastBetAmount);
					}
					else {
						lastMoneyData = Singleton<PlayerHolder>.Instance.gameInfo.smallBet;
						Singleton<SliderDataController>.Instance.SetMinAmount(lastMoneyData);
						Singleton<SliderDataController>.Instance.SetMaxAmount(
							SingletonCustom<RoomGameManager>.Instance.playerController.GetUserStack() -
							Singleton<PlayerHolder>.Instance.gameInfo.lastBetAmount);
					}

					// In all-in rooms, Call, Check, Bet and Raise stay as DisableAllUI left them
					// earlier in this method; only All In and Fold follow the server's allowed
					// actions.
					if (!Provider.Instance.ApplicationManager.isAllInRoom) {
						Call.SetActive(Singleton<PlayerHolder>.Instance.gameInfo.actions.call);
					}

					if (!Provider.Instance.ApplicationManager.isAllInRoom) {
						Check.SetActive(Singleton<PlayerHolder>.Instance.gameInfo.actions.check);
					}

					if (!Provider.Instance.ApplicationManager.isAllInRoom) {
						Bet.SetActive(Singleton<PlayerHolder>.Instance.gameInfo.actions.bet);
					}
					AllIn.SetActive(Singleton<PlayerHolder>.Instance.gameInfo.actions.all_in);
					Fold.SetActive(Singleton<PlayerHolder>.Instance.gameInfo.actions.fold);
					if (!Provider.Instance.ApplicationManager.isAllInRoom) {
						Rase.SetActive(Singleton<PlayerHolder>.Instance.gameInfo.actions.raise);
					}
					SingletonCustom<RoomGameManager>.Instance.userMove = true;
				}
			}
		}

		if (Singleton<PlayerHolder>.Instance.gameInfo != null && Singleton<PlayerHolder>.Instance.gameInfo.round != "END_GAME" && Singleton<PlayerHolder>.Instance.gameInfo.round != "START_GAME") {
			string[] cards = Singleton<PlayerHolder>.Instance.gameInfo.communityCards;
			// All community slots are hidden first and then refilled from the server list, so a
			// rerun does not add duplicates.
			if (communityCards.Length > 0) {
				foreach (var item in communityCards) {
					item.SetActive(false);
				}
			}

			if (cards != null && cards.Length > 0) {
				foreach (string card in cards) {
					SetCommunityCard(GetCard(card));
				}
			}

			if (Singleton<PlayerHolder>.Instance.gameInfo.bankAmount != 0) {
				SetShapeData(Singleton<PlayerHolder>.Instance.gameInfo.bankAmount);
			}
		}

		// Once the local player has a seat, empty seats are hidden.
		if (playerController != null) {
			foreach (PlaceGame item in placesGame) {
				UserViewController component = item.rootObject.GetComponent<UserViewController>();
				if (component != null) {
					if (component.userId == 0)
						component.transform.gameObject.SetActive(false);
				}
			}

		}

		if (Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.SitnGo) {
			if (Singleton<PlayerHolder>.Instance.roomInfo.freePlaces > 0) {
				if (Provider.Instance.ApplicationManager.state == ApplicationState.Room)
					Singleton<PopupViewManager>.Instance.ViewSitnGoMessage(Singleton<PlayerHolder>.Instance.roomInfo.maxPlaces - Singleton<PlayerHolder>.Instance.gameInfo.players.Count);
			}
		}

		// On a Pvp entry, a balance below minBuyIn opens the buy popup; otherwise the sit-in popup
		// opens once. The room is then treated as Private with no selected place.
		if (Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.PvpReady || Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.PvpAccept) {
			if (Singleton<PlayerHolder>.Instance.userInfo.balance < Singleton<PlayerHolder>.Instance.roomInfo.minBuyIn) {
				Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.BuyNow);
			}
			else {
				if (!Singleton<PopupViewManager>.Instance.ContainPopup(WindowType.SitIn))
					Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SitIn);
			}
			selectedPlace = -1;
			Provider.Instance.ApplicationManager.currentRoom = CurrentRoom.Private;
		}

		gameState = (Singleton<PlayerHolder>.Instance.gameInfo.round != "END_GAME" && Singleton<PlayerHolder>.Instance.gameInfo.round != "START_GAME") ? GameState.InProcess : GameState.EndGame;

		roomIsInit = true;
		Provider.Instance.ApplicationManager.SendAllDataInitEvent();
		Provider.Instance.ApplicationManager.SendLoader(false);

		// After initialisation, a seated local user whose balance is below the small bet is
		// offered chips, with in-app purchases initialised first if needed. Otherwise a sit-in
		// popup opens when their stack is below the small bet and they are neither playing nor all
		// in.
		RoomUser user = Singleton<PlayerHolder>.Instance.gameInfo.players.Find((pred) => pred.id == Singleton<PlayerHolder>.Instance.userInfo.id);

		if (user != null) {
			if (Singleton<PlayerHolder>.Instance.userInfo.balance < Singleton<PlayerHolder>.Instance.roomInfo.smallBet) {
				if (Provider.Instance.InAppManager.IsInitialized()) Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.BuyChips, WindowState.BuyChips);
				else Provider.Instance.InAppManager.Init();
			}
			else {
				if (user.stack.value < Singleton<PlayerHolder>.Instance.roomInfo.smallBet && Singleton<PlayerHolder>.Instance.userState != UserState.Play &&
						Singleton<PlayerHolder>.Instance.userState != UserState.AllIn &&
						!Singleton<PopupViewManager>.Instance.ContainPopup(WindowType.SitIn)) {
					Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SitIn);
				}
			}

		}
	}

	private void OnPlayStateHandler(PlayStep step)
	{
		// Only StartGame, Winner and ChechState do anything here; the other steps are ignored.
		switch (step) {
			case PlayStep.StartGame:
				SetShape(false);
				break;
			case PlayStep.Preflop:

				break;
			case PlayStep.Flop:
				break;
			case PlayStep.River:
				break;
			case PlayStep.Turn:
				break;
			case PlayStep.Schowdown:
				break;
			case PlayStep.Endgame:
				break;
			case PlayStep.Winner:
				DisableAllUI();
				break;
			case PlayStep.ChechState:
				ClearMovedList();
				break;
		}

	}

	private void EventManager_OnShowLeaderBoard(bool enable)
	{
		if (screenFill != null) {
			screenFill.transform.gameObject.SetActive(enable);
		}
		else {
			Debug.LogError("Screen Fill error");
		}
	}

	/// <summary>
	/// Same effect as the leaderboard handler, for direct callers.
	/// </summary>
	public void EnableScreenFill(bool enable)
	{
		if (screenFill != null) {
			screenFill.transform.gameObject.SetActive(enable);
		}
		else {
			Debug.LogError("Screen Fill error");
		}
	}

	private void EventManager_OnLockChat(bool enable)
	{
		LockChat = enable;
	}

	/// <summary>
	/// Returns the local user's stack from their active seat, or 0 when they have none.
	/// </summary>
	public decimal GetUserChips()
	{
		decimal amount = 0;
		if (placesGame.Length > 0) {
			foreach (PlaceGame item in placesGame) {
				if (item.rootObject.activeSelf) {
					UserViewController field = item.rootObject.GetComponent<UserViewController>();
					if (field != null)
						if (field.userId == Singleton<PlayerHolder>.Instance.userInfo.id)
							amount = field.GetUserStack();
				}
			}
		}

		return amount;
	}

	public void CheckPlayerCount()
	{
		int currentCount = Singleton<PlayerHolder>.Instance.gameInfo.players.Count;
		// With exactly one listed player, the action UI is hidden.
		if (currentCount == 1) {
			DisableAllUI();
		}
	}

	public decimal GetShapeData()
	{
		return shapeMoney;
	}

	/// <summary>
	/// Sends a state only when it differs from the last one this object received; the stored state
	/// itself is updated in OnWinnerStateHandler.
	/// </summary>
	public void SetWinnerPart(WinnerCheckState state)
	{
		if (winnerCheckState != state) {
			Provider.Instance.EventManager.SendWinnerPartState(state);
		}
	}

	private void OnWinnerStateHandler(WinnerCheckState state)
	{
		winnerCheckState = state;
		switch (state) {
			case (WinnerCheckState.None):
				break;
			case (WinnerCheckState.MoveChipsToUser):
				break;
			case (WinnerCheckState.CheckShape):
				break;
			case (WinnerCheckState.checkMoney):
				break;
			case (WinnerCheckState.TableToDafault):
				// The table-reset stage sends the ChechState play step, which OnPlayStateHandler
				// answers with ClearMovedList.
				Provider.Instance.EventManager.SendPlayStep(PlayStep.ChechState);
				break;
		}
	}

	/// <summary>
	/// Acts only when the receiver is listed in gameInfo. With a positive senderId, the gift flies
	/// from sender to receiver after its image loads; otherwise it appears directly at the
	/// receiver's gift place.
	/// </summary>
	public void MoveGift(int senderId, int reciverId, string pic)
	{
		foreach (RoomUser user in Singleton<PlayerHolder>.Instance.gameInfo.players) {
			if (user.id == reciverId) {
				GameObject giftGO = Instantiate(giftPrefab);

				if (senderId > 0) {
					GetPosition(senderId, ref startGiftPos);
					GetPosition(reciverId, ref endGiftPos);
					StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(giftUrlPath + "160x160x3/" + pic, giftGO, () => ShowGift(reciverId, giftGO)));
				}
				else {
					StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(giftUrlPath + "160x160x3/" + pic, giftGO));
					// If no seat holds the receiver, the gift keeps its prefab position and is not
					// attached to any seat.
					for (int i = 0; i < placesGame.Length; i++) {
						UserViewController controller = placesGame[i].rootObject.GetComponent<UserViewController>();
						if (controller.userId == reciverId) {
							giftGO.transform.position = controller.giftPlace.position;
							controller.AddGiftObj(giftGO);
							break;
						}
					}
				}

				break;
			}
		}
	}

	/// <summary>
	/// Places the gift at the sender's x and y with z -150, then starts the flight.
	/// </summary>
	private void ShowGift(int recieverId, GameObject newGift)
	{
		if (newGift != null) {
			Vector3 giftPos = newGift.transform.position;
			giftPos.x = startGiftPos.x;
			giftPos.y = startGiftPos.y;
			giftPos.z = -150;
			newGift.transform.position = giftPos;
			StartCoroutine(Move(recieverId, newGift));
		}
	}

	public void StopGiftMove()
	{
		StopCoroutine("Move");
	}

	private IEnumerator Move(int recieverId, GameObject newGift)
	{
		// The tween takes 1 s and the wait 1.2 s, so the final snap to endGiftPos happens after
		// the tween has finished.
		Vector3 direction = endGiftPos - startGiftPos;
		direction.z = 0;
		direction.Normalize();
		iTween.MoveTo(newGift, endGiftPos, 1);
		yield return new WaitForSeconds(1.2f);
		if (newGift != null) {
			newGift.transform.position = endGiftPos;
			SetupUserGift(recieverId, newGift);
		}
	}

	private void SetupUserGift(int recieverId, GameObject newGift)
	{
		// A receiver who has left by this point gets no gift, and the object is destroyed.
		UserViewController control = null;
		for (int i = 0; i < placesGame.Length; i++) {
			if (placesGame[i].rootObject.GetComponent<UserViewController>().userId == recieverId) {
				control = placesGame[i].rootObject.GetComponent<UserViewController>();
				break;
			}
		}

		if (control != null) {
			control.AddGiftObj(newGift);
		}
		else {
			Destroy(newGift);
		}
	}

	/// <summary>
	/// Renders amount as a chip stack under target. The chips are added as children, so destroying
	/// target also removes them.
	/// </summary>
	public void VievChips(GameObject target, decimal amount)
	{
		List<GameObject> chips = new List<GameObject>();
		var action = new Action<List<GameObject>>(FinalizeCalculateChips);
		chips.Add(target);
		GetChips(amount, chips, action);
	}

	/// <summary>
	/// Builds a chip stack greedily: picks the largest denomination not above amount, adds one chip
	/// of it, and recurses on the remainder until nothing is left. Example with 130: 100 is taken,
	/// leaving 30; 20 is taken, leaving 10; 10 is taken, leaving 0, so three chips are produced.
	/// </summary>
	private void GetChips(decimal amount, List<GameObject> _chips, Action<List<GameObject>> action)
	{
		// If amount is below 10, or the loop never breaks because amount reaches the top
		// denomination, this stays 0 and a 10 chip is used. Any amount that is zero or negative
		// still produces exactly one chip and then stops.
		int carrentMask = 0;
		for (int i = 0; i < chipsMask.Length; i++) {
			if (amount < chipsMask[i]) {
				carrentMask = i - 1;
				if (carrentMask < 0) carrentMask = 0;
				break;
			}
		}
		int masIndex = carrentMask;

		if (masIndex >= Chips.Length) {
			int wraps = (masIndex / Chips.Length);
			masIndex = masIndex - (Chips.Length * wraps);
		}
		// Denominations beyond the prefab count wrap around: with 6 prefabs, for example,
		// denomination index 7 uses prefab 1.
		GameObject chip = Instantiate(Chips[masIndex]);
		_chips.Add(chip);

		// Amounts that are not multiples of 10 end with an extra 10 chip. For 15, a 10 is taken;
		// the remaining 5 is below the smallest value, so index 0 adds another 10, and the
		// remainder of −5 ends the recursion.
		if (amount - (chipsMask[carrentMask]) > 0) {
			GetChips(amount - chipsMask[carrentMask], _chips, action);
		}
		else {
			// Completion runs synchronously at the deepest call, so the stack is fully built when
			// VievChips returns.
			action.Invoke(_chips);
		}
	}

	/// <summary>
	/// Entry 0 is the target, and each chip becomes its child, stacked 5 units higher and 1 unit
	/// lower in z per step. For example, entry 1 sits at (0, 5, -1) and entry 3 at (0, 15, -3).
	/// </summary>
	private void FinalizeCalculateChips(List<GameObject> resultChipsCollection)
	{
		if (resultChipsCollection.Count > 1) {
			for (int i = 1; i < resultChipsCollection.Count; i++) {
				resultChipsCollection[i].transform.parent = resultChipsCollection[0].transform;
				resultChipsCollection[i].transform.localPosition = new Vector3(0, i * 5, i * -1);
			}
		}
	}
}
