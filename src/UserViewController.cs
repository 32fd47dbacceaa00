 /*
  * Drives one seat at a poker table. It listens to the shared event manager, filters each event by
  * the seat's userId, and turns bets, blinds, folds, status changes, chat and shown cards into
  * updates on the seat's photo, name, stack label, bet pile, action label and turn timer. OnEnable
  * subscribes and OnDisable unsubscribes, so the seat reacts only while its GameObject is active.
  * A userId of 0 marks an empty seat, and SetPlaceTodefault or ResetPlace return the seat to that
  * state. Money lives in two decimals: the stack behind the seat and the amount already pushed
  * forward this round. Chip piles are drawn from the sum of the two through RoomGameManager.
  */
 using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Many handlers compare an id against PlayerHolder's userInfo.id to tell the local player's own
/// seat from the others. Only that seat writes PlayerHolder.userState, and only that seat drives
/// the left and right UI controllers, so the same message can have side effects on one seat and not
/// on another.
/// </summary>
public class UserViewController : MonoBehaviour
{
    /// <summary>
    /// Id of the player in this seat; 0 means empty, and MessageHandler ignores every message while
    /// it is 0. Some handlers compare it as an int and others compare its string form, so an event
    /// reaches a seat only when the ids match exactly.
    /// </summary>
    public int userId;
    public int placeId;
    public int staticElementsID = 0;
    /// <summary>
    /// Set to true when this seat folds, and set back to false when WaitAndSetPlaceToDefault clears
    /// the seat.
    /// </summary>
    public bool isDisable = false;
    public GameObject userPhoto;
    public GameObject photo;
    public GameObject smallPhoto;
    public Sprite defaultPhoto;
    public GameObject UIElements;
    public GameObject photoBg;
    public GameObject buttonPlay;
    public Text myName;
    public Text money;
    public GameObject gift;
    public GameObject chips;
    public GameObject dealer;
    public GameObject shape;
    public Text shapeData;
    /// <summary>
    /// Amount this seat has pushed forward in the current betting round. SetShapeData writes it,
    /// UpdateShape adds to it, and DisableUserShape and SetPlaceTodefault clear it to 0. The pile
    /// drawers add it to every new amount, so a pile shows the whole sum in front of the seat, not
    /// only the latest action.
    /// </summary>
    decimal shapeMoney;
    /// <summary>
    /// Face-down card backs that SetCards shows or hides, indexed from 0. The count that is shown
    /// depends on the poker type.
    /// </summary>
    public GameObject[] movingCards;
    public Transform[] cardPositons;
    /// <summary>
    /// Face-up card slots that OnShowHand fills one index at a time. The texas or omaha set is
    /// chosen by PlayerHolder.pokerType everywhere in this class.
    /// </summary>
    public GameObject[] texasCards;
    public GameObject[] omahaCards;
    public GameObject targetChips;
    public Text movingText;
    public Image actionFrame;
    public Image timer;
    public Animation timerAnimation;
    public GameObject timerParticle;
    /// <summary>
    /// True while a RadialMove chain is running. SetRadialTimer starts a chain only when this is
    /// false. SetStaticWheel(false) clears it, which makes the next RadialMove step stop
    /// rescheduling itself.
    /// </summary>
    bool moveTimer;
    [SerializeField]
    ChatField chatField;
    [SerializeField]
    GameObject afkState;
    public Transform giftPlace;
    [SerializeField]
    GameObject vipIcon;
    public Sprite[] vipIcons;

    public PlayerState playerState;

    /// <summary>
    /// Chips in the seat's stack. UpdateMoney adds a signed change, so a 50 bet on a stack of 200
    /// leaves 150. SetMoney also refreshes the label, while SetUserStack changes the value without
    /// touching the view.
    /// </summary>
    decimal userStack;

    public GameObject userMenu;
    public GameObject openUserMenu;

    [SerializeField]
    GameObject sbIcon;
    [SerializeField]
    GameObject bBIcon;
    public GameObject blinds;
    [SerializeField]
    ParticleSystem winnerAnimator;
    [SerializeField]
    ParticleSystem startStep;

    public GameObject myFrame;

    public bool PhotoLoaded { get; private set; }

    /// <summary>
    /// Subscribes every handler and resets playerState to None, so a re-enabled seat keeps no
    /// status from before. The order matters little here, but OnDisable must remove exactly the
    /// same set.
    /// </summary>
    void OnEnable()
    {
        Provider.Instance.EventManager.OnMessage += MessageHandler;
        Provider.Instance.EventManager.OnPlayState += OnPlayStateHandler;
        Provider.Instance.EventManager.OnGetChatMsg += new Action<ChatMessageData>(EventManager_OnGetChatMsg);
        Provider.Instance.EventManager.OnUserInintEvent += OnUserInintEventHandler;
        Provider.Instance.EventManager.OnUserUpdateEvent += OnUserUpdateEventHandler;
        Provider.Instance.EventManager.OnLeaveUser += OnLeaveUser;
        Provider.Instance.EventManager.OnShowHand += OnShowHand;
        playerState = PlayerState.None;
        Provider.Instance.EventManager.OnUserVipUpdate += OnUserVipUpdate;
        UIElements.SetActive(true);
        Image image = photo.GetComponent<Image>();
        if (timerParticle != null)
        {
            // Raises the timer particle above the photo in proportion to the photo's mean side. A
            // 100 by 100 photo rect gives a mean of 100, and the local y becomes 100 × 0.00725 =
            // 0.725. x and z are kept.
            timerParticle.transform.localPosition = new Vector3(timerParticle.transform.localPosition.x, ((image.rectTransform.rect.height + image.rectTransform.rect.width) / 2f) * 0.00725f, timerParticle.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Mirrors OnEnable so a hidden seat stops receiving table events. Any handler left attached
    /// here would keep changing this seat after it is disabled.
    /// </summary>
    void OnDisable()
    {
        Provider.Instance.EventManager.OnMessage -= MessageHandler;
        Provider.Instance.EventManager.OnPlayState -= OnPlayStateHandler;
        // A new delegate that wraps the same method on the same instance compares equal to the one
        // added in OnEnable, so this removal still detaches the chat handler.
        Provider.Instance.EventManager.OnGetChatMsg -= new Action<ChatMessageData>(EventManager_OnGetChatMsg);
        Provider.Instance.EventManager.OnUserInintEvent -= OnUserInintEventHandler;
        Provider.Instance.EventManager.OnUserUpdateEvent -= OnUserUpdateEventHandler;
        Provider.Instance.EventManager.OnLeaveUser -= OnLeaveUser;
        Provider.Instance.EventManager.OnShowHand -= OnShowHand;
        Provider.Instance.EventManager.OnUserVipUpdate -= OnUserVipUpdate;

        UIElements.SetActive(false);
    }

    /// <summary>
    /// Routes a click on the seat and does nothing while RoomButtonsController blocks clicks. For
    /// another player's seat, both paths need userMenu: with a player controller present, the menu
    /// opens only for an occupied seat; without one, the player's profile is requested from the
    /// server. For the local player's own seat, the profile is requested unless the player is in
    /// the Play state with the game UI active.
    /// </summary>
    public void OpenUserMenu()
    {
        if (!RoomButtonsController.Instance.blockClick)
        {
            if (userId != Singleton<PlayerHolder>.Instance.userInfo.id)
            {
                if (userMenu != null)
                {
                    if (SingletonCustom<RoomGameManager>.Instance.playerController != null)
                    {
                        if (userId != 0)
                        {
                            userMenu.GetComponent<UserMenuController>().SetActiveMenu();
                        }
                    }
                    else
                    {
                        Singleton<PopupViewManager>.Instance.profilePage = ProfilePage.Profile;
                        Provider.Instance.ConnectionManager.GetUserProfile(userId);
                    }
                }
            }
            else
            {
                if (Singleton<PlayerHolder>.Instance.userState == UserState.Play)
                {
                    if (!SingletonCustom<RoomGameManager>.Instance.isGameUIActive())
                    {
                        Singleton<PopupViewManager>.Instance.profilePage = ProfilePage.Profile;
                        Provider.Instance.ConnectionManager.GetUserProfile(userId);
                    }
                }
                else
                {
                    Singleton<PopupViewManager>.Instance.profilePage = ProfilePage.Profile;
                    Provider.Instance.ConnectionManager.GetUserProfile(userId);
                }
            }
        }
    }

    /// <summary>
    /// Posts the "stopped playing" chat line at once, then clears the seat after the delay.
    /// MessageHandler uses a 4 second delay when a Sit&amp;Go player stops during the RIVER or
    /// SHOWDOWN round. The lines after SetPlaceTodefault repeat some of its resets and may
    /// deactivate the object a second time.
    /// </summary>
    public IEnumerator WaitAndSetPlaceToDefault(float time)
    {
        Provider.Instance.EventManager.SendChatMsg(new ChatData(myName.text, "stopped playing", TextColor.white));
        yield return new WaitForSeconds(time);
        // playerState is reset before SetUserToNormal, which skips sat-out seats. Setting None
        // first makes the grayscale reset always apply to the cleared seat.
        playerState = PlayerState.None;
        SetPlaceTodefault();
        SetUserToNormal();
        isDisable = false;
        userId = 0;
        if (SingletonCustom<RoomGameManager>.Instance.playerController != null)
        {
            gameObject.SetActive(false);
        }
        if (Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.SitnGo && SingletonCustom<RoomGameManager>.Instance.gameIsStarted)
        {
            gameObject.SetActive(false);
        }
        playerState = PlayerState.None;
    }

    /// <summary>
    /// Central dispatcher for table messages, which reach every seat. Most cases act only when
    /// data.userId matches this seat. DisableWeel has no such check and turns off the timer on
    /// every occupied seat. EnableWeel and Diller turn the feature on for the matching seat and off
    /// for all the others.
    /// </summary>
    void MessageHandler(object sender, MessageData data)
    {
        if (userId != 0)
            switch (data.message)
            {
                case IncommingMessage.StopPlaying:
                    if (data.userId == userId)
                    {
                        // Sit&Go seats that stop on the RIVER or at SHOWDOWN are cleared after 4
                        // seconds. In any other round, and in every other game type, the seat is
                        // cleared at once.
                        if (Singleton<PlayerHolder>.Instance.roomInfo.gameType == "MP_POKER_SITNGO")
                        {
                            if (Singleton<PlayerHolder>.Instance.gameInfo.round == "SHOWDOWN" || Singleton<PlayerHolder>.Instance.gameInfo.round == "RIVER")
                            {
                                StartCoroutine(WaitAndSetPlaceToDefault(4.0f));
                            }
                            else
                            {
                                SetPlaceTodefault();
                            }
                        }
                        else
                        {
                            SetPlaceTodefault();
                        }
                    }
                    break;
                // The stack loses the full data.amount, while the chat line and lastMoneyData use
                // raiseAmount. The pile is redrawn after half a second. MoveFromStackToUserShape,
                // the action label and stopping the timer happen even when the amount is 0.
                case IncommingMessage.Raise:
                    if (data.userId == userId)
                    {
                        if (data.amount != 0)
                        {
                            Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.Mp_poker_Raise, 0f);
                            UpdateMoney(-data.amount);
                            SetUserChips(data.amount, 0.5f);
                            decimal raise = data.raiseAmount;
                            Provider.Instance.EventManager.SendChatMsg(new ChatData(myName.text, "Raise " + Provider.Instance.Helper.ConvertMoney(raise.ToString(), MoneyDisplayMode.MODE_SHORT, 0, null, null), TextColor.white));
                            SingletonCustom<RoomGameManager>.Instance.lastMoneyData = raise;
                        }
                        SingletonCustom<RoomGameManager>.Instance.MoveFromStackToUserShape(this, data.amount);
                        ViewProgress("Raise");
                        SetStaticWheel(false);
                    }
                    break;
                // Same flow as Raise, except the chat line and lastMoneyData use data.amount
                // itself. Here MoveFromStackToUserShape runs after the label and timer updates
                // rather than before them.
                case IncommingMessage.Bet:
                    if (data.userId == userId)
                    {
                        if (data.amount != 0)
                        {
                            Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.Mp_poker_Bet, 0f);
                            UpdateMoney(-data.amount);
                            SetUserChips(data.amount, 0.5f);
                            decimal bet = data.amount;
                            Provider.Instance.EventManager.SendChatMsg(new ChatData(myName.text, "Bet " + Provider.Instance.Helper.ConvertMoney(bet.ToString(), MoneyDisplayMode.MODE_SHORT, 0, null, null), TextColor.white));
                            SingletonCustom<RoomGameManager>.Instance.lastMoneyData = bet;
                        }
                        ViewProgress("Bet");
                        SetStaticWheel(false);
                        SingletonCustom<RoomGameManager>.Instance.MoveFromStackToUserShape(this, data.amount);
                    }
                    break;
                case IncommingMessage.Check:
                    if (data.userId == userId)
                    {
                        Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.Mp_poker_Check, 0f);
                        Provider.Instance.EventManager.SendChatMsg(new ChatData(myName.text, "Check", TextColor.white));
                        ViewProgress("Check");
                        SetStaticWheel(false);
                    }
                    break;
                // Greys the seat, hides its card backs and sets isDisable. For the local player it
                // also records the fold in PlayerHolder and dims the revealed cards to a quarter
                // of their opacity. It offers a rebuy when RoomGameManager.GetUserChips is at most
                // maxBuyIn minus smallBet: with 1000 and 10, a stack of 990 qualifies and 991 does
                // not.
                case IncommingMessage.Fold:
                    if (data.userId == userId)
                    {
                        Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.Mp_poker_Fold, 0f);
                        Provider.Instance.EventManager.SendChatMsg(new ChatData(myName.text, "Fold", TextColor.white));
                        ViewProgress("Fold");
                        SetStaticWheel(false);
                        SetUserToGrayScale();
                        if (Singleton<PlayerHolder>.Instance.userInfo.id == data.userId)
                        {
                            Singleton<PlayerHolder>.Instance.userState = UserState.Fold;
                            decimal userChips = SingletonCustom<RoomGameManager>.Instance.GetUserChips();
                            if (userChips <= (Singleton<PlayerHolder>.Instance.roomInfo.maxBuyIn - Singleton<PlayerHolder>.Instance.gameInfo.smallBet))
                            {
                                SingletonCustom<RoomGameManager>.Instance.SetRebuyButton(true);
                            }
                            SetCardsAlpha(0.25f);
                        }
                        SetCards(false);
                        isDisable = true;
                    }
                    break;
                // The pushed amount comes from this seat's own stack, not from data.amount.
                // betAmount is read before UpdateMoney zeroes the stack, so a stack of 300 pushes
                // 300 and leaves 0. MoveFromStackToUserShape still receives data.amount.
                case IncommingMessage.AllIn:
                    if (data.userId == userId)
                    {
                        if (data.amount != 0)
                        {
                            Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.Mp_poker_AllIn, 0f);
                            decimal betAmount = GetUserStack();
                            UpdateMoney(-GetUserStack());
                            SetUserChips(betAmount, 0.5f);
                            Provider.Instance.EventManager.SendChatMsg(new ChatData(myName.text, "All in", TextColor.white));
                        }
                        ViewProgress("All in");
                        SetStaticWheel(false);
                        SingletonCustom<RoomGameManager>.Instance.MoveFromStackToUserShape(this, data.amount);
                    }
                    break;
                // A call adds the seat to RoomGameManager's user sequence only when that sequence
                // already has entries. The blind cases add to it unconditionally. A zero-amount
                // call still shows the label but moves no money and posts no chat line.
                case IncommingMessage.Call:
                    if (data.userId == userId)
                    {
                        if (data.amount != 0)
                        {
                            Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.Mp_poker_Call, 0f);
                            UpdateMoney(-data.amount);
                            SetUserChips(data.amount, 0.5f);
                            Provider.Instance.EventManager.SendChatMsg(new ChatData(myName.text, "Call", TextColor.white));
                            SingletonCustom<RoomGameManager>.Instance.MoveFromStackToUserShape(this, data.amount);
                        }
                        if (SingletonCustom<RoomGameManager>.Instance.userSequence.Count != 0)
                        {
                            SingletonCustom<RoomGameManager>.Instance.AddUserToSequence(userId);
                        }
                        ViewProgress("Call");
                        SetStaticWheel(false);
                    }
                    break;
                // Starts this seat's turn. It shows the ring, plays the turn cue only for the
                // local player, and passes autoFold itself to SetRadialTimer, which treats that
                // value as a fresh full-length turn. The wait UI is turned off only for a local
                // player in the Play state.
                case IncommingMessage.NextPlayer:
                    if (data.userId == userId)
                    {
                        SetStaticWheel(true);
                        if (data.userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                        {
                            Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.Mp_poker_YourTurn, 0f);
                        }
                        SetRadialTimer(Singleton<PlayerHolder>.Instance.roomInfo.autoFold);
                        if (Singleton<PlayerHolder>.Instance.userInfo.id == data.userId && Singleton<PlayerHolder>.Instance.userState == UserState.Play)
                        {
                            SingletonCustom<RoomGameManager>.Instance.EnabLeWaitUI(false);
                        }
                        if (SingletonCustom<RoomGameManager>.Instance.userSequence.Count != 0)
                        {
                            SingletonCustom<RoomGameManager>.Instance.AddUserToSequence(userId);
                        }
                    }
                    break;
                case IncommingMessage.DisableWeel:
                    SetStaticWheel(false);
                    break;
                // Resumes a turn already in progress. data.amount carries the seconds left and is
                // cast to int, so any fraction is dropped before SetRadialTimer converts it to an
                // offset.
                case IncommingMessage.EnableWeel:
                    if (data.userId == userId)
                    {
                        SetStaticWheel(true);
                        SetRadialTimer((int)data.amount);
                    }
                    else
                    {
                        SetStaticWheel(false);
                    }
                    break;
                // Posts the blind at once: the stack is reduced, the pile is drawn with no delay
                // and the seat is added to the user sequence. The marker stays until ChechState or
                // a seat reset hides it.
                case IncommingMessage.BigBlind:
                    if (data.userId == userId)
                    {
                        UpdateMoney(-data.amount);
                        SingletonCustom<RoomGameManager>.Instance.MoveFromStackToUserShape(this, data.amount);
                        SingletonCustom<RoomGameManager>.Instance.AddUserToSequence(userId);
                        SetUserChips(data.amount);
                        ViewProgress("Big Blind");
                        Provider.Instance.EventManager.SendChatMsg(new ChatData(myName.text, "made Big Blind", TextColor.white));

                        if (bBIcon != null)
                        {
                            bBIcon.SetActive(true);
                        }
                    }
                    break;
                // Shows only the big blind marker, with no change to money or the sequence.
                case IncommingMessage.BigBlindIcon:
                    if (data.userId == userId && bBIcon != null)
                    {
                        bBIcon.SetActive(true);
                    }
                    break;
                // Same flow as BigBlind, using the small blind label, chat text and marker.
                case IncommingMessage.SmallBlind:
                    if (data.userId == userId)
                    {
                        UpdateMoney(-data.amount);
                        SingletonCustom<RoomGameManager>.Instance.MoveFromStackToUserShape(this, data.amount);
                        SingletonCustom<RoomGameManager>.Instance.AddUserToSequence(userId);
                        SetUserChips(data.amount);
                        ViewProgress("Small Blind");
                        Provider.Instance.EventManager.SendChatMsg(new ChatData(myName.text, "made Small Blind", TextColor.white));

                        if (sbIcon != null)
                        {
                            sbIcon.SetActive(true);
                        }
                    }
                    break;
                case IncommingMessage.SmallBlindIcon:
                    if (data.userId == userId && sbIcon != null)
                    {
                        sbIcon.SetActive(true);
                    }
                    break;
                // Every seat handles this message: the matching seat shows the dealer button, and
                // every other seat hides its own.
                case IncommingMessage.Diller:
                    if (data.userId == userId)
                    {
                        SetDealer(true);
                    }
                    else
                    {
                        SetDealer(false);
                    }
                    break;
                // When RoomGameManager's winnerState is not None, the local player's state becomes
                // SitIn and ViewSitOut waits for the winner phase to end before showing the afk
                // view. Otherwise the seat only records SitOutNextRound.
                case IncommingMessage.SitOut:
                    if (data.userId == userId)
                    {
                        if (SingletonCustom<RoomGameManager>.Instance.winnerState != WinnerState.None)
                        {
                            if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                            {
                                Singleton<PlayerHolder>.Instance.userState = UserState.SitIn;
                            }
                            StartCoroutine("ViewSitOut");
                        }
                        else
                        {
                            playerState = PlayerState.SitOutNextRound;
                        }
                    }
                    break;
                // The playerState check keeps a repeated message from starting a second
                // ViewSitOut. The local-player updates still run each time.
                case IncommingMessage.SitOutNow:
                    if (data.userId == userId)
                    {
                        if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                        {
                            Singleton<PlayerHolder>.Instance.userState = UserState.SitIn;
                            SingletonCustom<LeftUIController>.Instance.EnableSitoutChecbox(true);
                        }
                        if (playerState != PlayerState.SitOut)
                        {
                            playerState = PlayerState.SitOut;
                            StartCoroutine("ViewSitOut");
                        }
                    }

                    break;
                // Restores the seat only while winnerState is not None and the seat is sat out. In
                // every matching case it stops a pending ViewSitOut by name, which works because
                // that coroutine was also started by name.
                case IncommingMessage.SitBack:
                    if (data.userId == userId)
                    {
                        if (SingletonCustom<RoomGameManager>.Instance.winnerState != WinnerState.None && playerState == PlayerState.SitOut)
                        {
                            playerState = PlayerState.SitIn;
                            SetUserToNormal();
                            afkState.SetActive(false);

                            money.gameObject.SetActive(true);
                            actionFrame.gameObject.SetActive(false);

                            if (data.userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                            {
                                SingletonCustom<LeftUIController>.Instance.DisableSitout();
                            }
                        }
                        StopCoroutine("ViewSitOut");
                    }
                    break;
                // The stack label is shown only if the afk label is hidden, so the two labels
                // never show at once here.
                case IncommingMessage.EnableUser:
                    if (data.userId == userId)
                    {
                        SetUserToNormal();
                        actionFrame.gameObject.SetActive(false);
                        if (!afkState.activeSelf)
                            money.gameObject.SetActive(true);
                    }
                    break;
                case IncommingMessage.SitIn:
                    if (data.userId == userId)
                    {
                    }

                    break;
                // Records the state without any visual change. For the local player it also
                // updates PlayerHolder and turns off the sit-out control.
                case IncommingMessage.NoMoney:
                    if (data.userId == userId)
                    {
                        if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                        {
                            Singleton<PlayerHolder>.Instance.userState = UserState.NoMoney;
                            SingletonCustom<LeftUIController>.Instance.DisableSitout();
                        }
                        playerState = PlayerState.NoMoney;
                    }

                    break;
                // The winner label fades more slowly than other actions. The particle starts after
                // 1.5 seconds through EnableWinnerAnimation and hides 2 seconds later. The chat
                // line uses data.text in yellow, and only the local player hears the cue.
                case IncommingMessage.Winner:
                    if (data.userId == userId)
                    {
                        ViewProgress("Winner");
                        Provider.Instance.EventManager.SendChatMsg(new ChatData(myName.text, data.text, TextColor.yellow));
                        StartCoroutine("EnableWinnerAnimation");
                        if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                        {
                            Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.Mp_poker_Winner, 2f);
                        }
                    }
                    break;
                case IncommingMessage.Gets:
                    if (data.userId == userId)
                    {
                        Provider.Instance.EventManager.SendChatMsg(new ChatData(myName.text, data.text, TextColor.yellow));
                        if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                        {
                            Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.SomeWin, 2f);
                        }
                    }
                    break;
                // UpdateUserShape adds data.amount to the current forward amount after half a
                // second, while SetUserShape replaces that amount at once.
                case IncommingMessage.UpdateUserShape:
                    if (data.userId == userId)
                    {
                        StartCoroutine(UpdateShape(data.amount));
                    }
                    break;
                case IncommingMessage.SetUserShape:
                    if (data.userId == userId)
                    {
                        SetShapeData(data.amount);
                    }
                    break;
            }
    }

    /// <summary>
    /// Waits 1.5 seconds, shows and plays the winner particle, then chains DisableWinnerAnimation
    /// to hide it 2 seconds later. Nothing happens if no particle is assigned.
    /// </summary>
    IEnumerator EnableWinnerAnimation()
    {
        yield return new WaitForSeconds(1.5f);
        if (winnerAnimator != null)
        {
            winnerAnimator.transform.gameObject.SetActive(true);
            winnerAnimator.Play();
            StartCoroutine("DisableWinnerAnimation");
        }
    }

    IEnumerator DisableWinnerAnimation()
    {
        yield return new WaitForSeconds(2);
        if (winnerAnimator != null)
        {
            winnerAnimator.transform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Started at the end of ViewSitOut. Two seconds later it swaps the afk label back for the
    /// stack label and hides the action label.
    /// </summary>
    IEnumerator DisableAfkText()
    {
        yield return new WaitForSeconds(2);
        afkState.SetActive(false);

        actionFrame.gameObject.SetActive(false);
        money.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sat-out seats stay grey. Every other state is returned to normal through RoomGameManager.
    /// </summary>
    public void SetUserToNormal()
    {
        if (playerState != PlayerState.SitOut)
        {
            SingletonCustom<RoomGameManager>.Instance.SetUserGrayscale(this, UserImageState.Normal);
        }
    }

    public void SetUserToGrayScale()
    {
        SingletonCustom<RoomGameManager>.Instance.SetUserGrayscale(this, UserImageState.Grayscale);
    }

    /// <summary>
    /// true turns the seat into an empty, joinable place. The play button replaces the photo, and
    /// the menu, chat, photo sprites, stack label, card backs, revealed cards and VIP icon are all
    /// reset. false only swaps the button back for the photo and changes nothing else.
    /// </summary>
    public void SetButtonPlayState(bool enable)
    {
        if (buttonPlay != null)
        {
            buttonPlay.SetActive(enable);
        }
        if (userPhoto != null)
        {
            userPhoto.SetActive(!enable);
        }
        if (enable)
        {
            chatField.gameObject.SetActive(false);

            userMenu.gameObject.SetActive(false);
            // The menu's open button is made interactable but hidden, so it is ready when the seat
            // is taken again.
            userMenu.GetComponent<UserMenuController>().OpenUserMenuButton.interactable = true;
            userMenu.GetComponent<UserMenuController>().OpenUserMenuButton.gameObject.SetActive(false);
            photo.GetComponent<Image>().sprite = defaultPhoto;
            smallPhoto.GetComponent<Image>().sprite = defaultPhoto;
            money.transform.gameObject.SetActive(false);
            SetCards(false);
            if (Singleton<PlayerHolder>.Instance.pokerType == "texas")
            {
                EnableTexasCards(false);
            }
            else if (Singleton<PlayerHolder>.Instance.pokerType == "omaha")
            {
                EnableOmahaCards(false);
            }
            SetVipIcon(0);
        }
    }

    /// <summary>
    /// An empty name clears and hides the label. Any other name is cut at its first space, so a
    /// two-word name shows only its first word, and the label is shown again if it was hidden.
    /// </summary>
    public void SetName(string userName)
    {
        if (myName != null)
        {
            if (userName != string.Empty)
            {
                if (!myName.transform.gameObject.activeSelf)
                {
                    myName.transform.gameObject.SetActive(true);
                }
                if (userName.Contains(" "))
                {
                    userName = userName.Substring(0, userName.IndexOf(" "));
                }
                myName.text = userName;
            }
            else
            {
                myName.text = userName;
                myName.transform.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Marks the photo as not loaded and starts DataLoadManager's loader with SetPhotoState as the
    /// callback. PhotoLoaded stays false until that callback runs.
    /// </summary>
    public void SetPhoto(string url)
    {
        PhotoLoaded = false;
        StartCoroutine(Singleton<DataLoadManager>.Instance.LoadPhoto(url, photo, SetPhotoState));
    }

    /// <summary>
    /// Hides the placeholder background, sets PhotoLoaded, and builds a second sprite from the
    /// loaded sprite's texture, rect, pivot and pixels per unit, so the small photo shows the same
    /// picture.
    /// </summary>
    void SetPhotoState()
    {
        SetPhoto(true);
        PhotoLoaded = true;
        Image image = photo.GetComponent<Image>();
        smallPhoto.GetComponent<Image>().sprite = Sprite.Create(image.sprite.texture, image.sprite.rect, image.sprite.pivot, image.sprite.pixelsPerUnit);
    }

    /// <summary>
    /// true hides photoBg because a real photo is in place; false shows the background again.
    /// </summary>
    void SetPhoto(bool enable)
    {
        if (photoBg != null)
        {
            photoBg.SetActive(!enable);
        }
    }

    /// <summary>
    /// Clears every trace of the occupant: id, name, stack, forward amount, timer, dealer button,
    /// pile, cards, afk label, menu button, gifts and blind markers. In a Sit&amp;Go with no free
    /// places the play button is not offered. The seat is also deactivated when a player controller
    /// exists, or in a Sit&amp;Go that has started.
    /// </summary>
    public void SetPlaceTodefault()
    {
        userId = 0;
        SetName(string.Empty);
        SetUserStack(0);
        money.text = " ";
        money.gameObject.SetActive(false);
        shapeMoney = 0;
        SetPhoto(false);
        SetStaticWheel(false);
        SetDealer(false);
        DisableUserShape();
        SetCards(false);
        DisableUserChips();
        afkState.SetActive(false);
        openUserMenu.SetActive(false);
        if (Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.SitnGo && Singleton<PlayerHolder>.Instance.roomInfo.freePlaces == 0)
        {
            SetButtonPlayState(false);
        }
        else
        {
            SetButtonPlayState(true);
        }
        actionFrame.gameObject.SetActive(false);
        // Destroy takes effect at the end of the frame, so removing children while enumerating
        // giftPlace does not disturb the loop.
        foreach (Transform child in giftPlace)
        {
            if (child.gameObject != null)
            {
                Destroy(child.gameObject);
            }
        }
        if (sbIcon != null)
        {
            sbIcon.SetActive(false);
        }
        if (bBIcon != null)
        {
            bBIcon.SetActive(false);
        }
        if (SingletonCustom<RoomGameManager>.Instance.playerController != null)
        {
            gameObject.SetActive(false);
        }
        if (Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.SitnGo && SingletonCustom<RoomGameManager>.Instance.gameIsStarted)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Like SetPlaceTodefault, but it never offers the play button, also clears the VIP icon, and
    /// leaves openUserMenu as it is. The forward amount is still cleared through DisableUserShape.
    /// </summary>
    public void ResetPlace()
    {
        userId = 0;
        SetName(string.Empty);
        SetUserStack(0);
        money.text = " ";
        money.gameObject.SetActive(false);
        SetPhoto(false);
        SetStaticWheel(false);
        SetDealer(false);
        DisableUserShape();
        SetCards(false);
        DisableUserChips();
        afkState.SetActive(false);
        SetButtonPlayState(false);
        actionFrame.gameObject.SetActive(false);
        foreach (Transform child in giftPlace)
        {
            if (child.gameObject != null)
            {
                Destroy(child.gameObject);
            }
        }
        SetVipIcon(0);
        if (sbIcon != null)
        {
            sbIcon.SetActive(false);
        }
        if (bBIcon != null)
        {
            bBIcon.SetActive(false);
        }
        if (SingletonCustom<RoomGameManager>.Instance.playerController != null)
        {
            gameObject.SetActive(false);
        }
        if (Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.SitnGo && SingletonCustom<RoomGameManager>.Instance.gameIsStarted)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows or hides the ring and its animation. Hiding clears moveTimer and stops RadialMove by
    /// name; on the local seat it also stops TimerCount, matching how SetRadialTimer starts them.
    /// startStep is toggled and played on both enable and disable.
    /// </summary>
    public void SetStaticWheel(bool enable)
    {
        if (timer != null)
        {
            timer.gameObject.SetActive(enable);
        }
        if (timerAnimation != null)
        {
            timerAnimation.gameObject.SetActive(enable);
        }
        if (enable == false)
        {
            moveTimer = false;
            StopCoroutine("RadialMove");
            if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
            {
                StopCoroutine("TimerCount");
            }
        }
        if (startStep != null)
        {
            startStep.gameObject.SetActive(enable);
            startStep.Play();
        }
    }

    /// <summary>
    /// Shared with RadialMove. clockOrigin is the Time.time at which the current count began, and
    /// startTime is the number of seconds already used before that moment.
    /// </summary>
    float clockOrigin = 0;
    float startTime = 0;

    /// <summary>
    /// A time equal to autoFold starts a fresh turn with startTime 0. Any other value is taken as
    /// seconds left: with autoFold 20 and time 15, startTime becomes 5 and the ring opens three
    /// quarters full. clockOrigin is then reset to Time.time after either branch, so counting
    /// resumes from this call.
    /// </summary>
    public void SetRadialTimer(int time)
    {
        if (timer != null)
        {
            if (time != Singleton<PlayerHolder>.Instance.roomInfo.autoFold)
            {
                float maxTime = Singleton<PlayerHolder>.Instance.roomInfo.autoFold;
                startTime = maxTime - time;
                clockOrigin = time;
            }
            else
            {

                clockOrigin = Time.time;
                startTime = 0;
            }

            clockOrigin = Time.time;

            // Only one chain runs while moveTimer is true. A second call only moves the shared
            // fields that the running chain reads on its next step.
            if (!moveTimer)
            {
                moveTimer = true;
                // Started by name with autoFold as its argument, so StopCoroutine("RadialMove") in
                // SetStaticWheel can stop it.
                StartCoroutine("RadialMove", Singleton<PlayerHolder>.Instance.roomInfo.autoFold);
                if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                {
                    StartCoroutine("TimerCount");
                }
            }
        }
    }

    /// <summary>
    /// Polls the ring's fill each frame. It plays one cue once half the turn is gone and a second
    /// cue once the seconds left (fill times autoFold) are no longer above 5.
    /// </summary>
    IEnumerator TimerCount()
    {
        yield return new WaitForEndOfFrame();
        while (timer.fillAmount > 0.5f)
        {
            yield return new WaitForEndOfFrame();
        }
        Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.Mp_poker_SecondsHalf, 0f);
        while (timer.fillAmount * Singleton<PlayerHolder>.Instance.roomInfo.autoFold > 5)
        {
            yield return new WaitForEndOfFrame();
        }
        Singleton<AudioManager>.Instance.PlaySFX_WithStop(AudioClipName.Mp_poker_SecondsLeft);
    }

    /// <summary>
    /// Each step fills the ring and scrubs the stopped Timer animation to the same fraction. It
    /// then waits for the frame end and starts the next step as a new coroutine by name.
    /// </summary>
    IEnumerator RadialMove(float time)
    {
        // Elapsed turn seconds: the offset from SetRadialTimer plus the seconds since clockOrigin,
        // wrapped into 0..time. For example, with autoFold 20 and startTime 5, 3 seconds later
        // elapsed is 8 and the fill is 1 - 8/20 = 0.6.
        float elapsed = startTime + Mathf.Repeat(Time.time - clockOrigin, time);
        timer.fillAmount = 1 - elapsed / time;
        if (timerAnimation != null)
        {
            timerAnimation["Timer"].time = (elapsed / time);
            timerAnimation["Timer"].speed = 0;
            timerAnimation.Play("Timer");
        }

        yield return new WaitForEndOfFrame();
        // The chain ends once 99 percent of the turn has passed, or as soon as moveTimer goes
        // false.
        if (elapsed / time < 0.99 && moveTimer)
        {
            StartCoroutine("RadialMove", time);
        }
    }

    public void SetGift(bool enable)
    {
        if (gift != null)
        {
            gift.SetActive(enable);
        }
    }

    /// <summary>
    /// Only one gift stays shown: existing children are queued for destruction before the new
    /// object is parented. The one-argument SetParent keeps the object's world position.
    /// </summary>
    public void AddGiftObj(GameObject gift)
    {
        foreach (Transform child in giftPlace)
        {
            if (child.gameObject != null)
            {
                Destroy(child.gameObject);
            }
        }
        gift.transform.SetParent(giftPlace);
    }

    public void SetChips(bool enable)
    {
        if (chips != null)
        {
            chips.SetActive(enable);
        }
    }

    public void SetDealer(bool enable)
    {
        if (dealer != null)
        {
            dealer.SetActive(enable);
        }
    }

    /// <summary>
    /// enable shows the first cardCount backs: 2 by default, and 4 for omaha when called from
    /// OnUserInintEventHandler. A count above movingCards.Length logs an error and shows none.
    /// Disabling hides every back whatever cardCount is.
    /// </summary>
    public void SetCards(bool enable, int cardCount = 2)
    {
        if (enable)
        {
            if ((cardCount - 1) < movingCards.Length)
            {
                for (int i = 0; i < cardCount; i++)
                {
                    movingCards[i].SetActive(true);
                }
            }
            else
            {
                Debug.LogError("Wrong card count");
            }
        }
        else
        {
            for (int i = 0; i < movingCards.Length; i++)
            {
                movingCards[i].SetActive(false);
            }
        }
    }

    public decimal GetUserStack()
    {
        return userStack;
    }

    /// <summary>
    /// Changes the value only; the label keeps its old text until SetMoney or UpdateViewUserChips
    /// runs.
    /// </summary>
    public void SetUserStack(decimal stack)
    {
        userStack = stack;
    }

    /// <summary>
    /// Adds a signed change to the stack and refreshes the label. MessageHandler passes negative
    /// amounts, so a stack of 200 and a 30 call give 170.
    /// </summary>
    public void UpdateMoney(decimal amount)
    {
        decimal userMoney = GetUserStack();
        SetMoney(userMoney + amount);
    }

    public void SetMoney(decimal stack)
    {
        userStack = stack;

        UpdateViewUserChips();
    }

    /// <summary>
    /// Hides the action label and shows the stack label unless the afk label is up. An occupied
    /// seat with a stack of zero shows "0" directly; any other stack is formatted in short-cut
    /// mode. An empty seat blanks and hides the label.
    /// </summary>
    public void UpdateViewUserChips()
    {
        actionFrame.gameObject.SetActive(false);
        if (!money.gameObject.activeSelf && !afkState.activeSelf)
        {
            money.gameObject.SetActive(true);
        }
        if (userId != 0)
        {
            money.text = userStack != 0 ? Provider.Instance.Helper.ConvertMoney(userStack.ToString(), MoneyDisplayMode.MODE_SHORT_CUT, 0, null, null) : "0";
        }
        else
        {
            money.text = string.Empty;
            money.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Waits half a second, then adds the amount to the forward total. The total is read after the
    /// wait, so any change made in between is kept.
    /// </summary>
    IEnumerator UpdateShape(decimal amount)
    {
        yield return new WaitForSeconds(0.5f);
        SetShapeData(GetShapeData() + amount);
    }

    public decimal GetShapeData()
    {
        return shapeMoney;
    }

    /// <summary>
    /// A positive amount shows the shape and pile if they were hidden. Zero or a negative amount
    /// updates the text but never hides them; only DisableUserShape hides. shapeMoney is stored
    /// even when shapeData is not assigned.
    /// </summary>
    void SetShapeData(decimal amount)
    {
        if (shapeData != null)
        {
            shapeData.text = Provider.Instance.Helper.ConvertMoney(amount.ToString(), MoneyDisplayMode.MODE_FLOAT, 0, null, null);
            if (amount > 0 && !shape.activeSelf)
            {
                shape.SetActive(true);
                targetChips.SetActive(true);
            }
        }
        shapeMoney = amount;
    }

    /// <summary>
    /// Hides the shape and pile and zeroes the forward amount. shapeMoney is cleared again outside
    /// the null check, so it is 0 even when no shape object is assigned.
    /// </summary>
    public void DisableUserShape()
    {
        if (shape != null)
        {
            SetShapeData(0);
            if (shape.activeSelf)
            {
                shape.SetActive(false);
                targetChips.SetActive(false);
            }
        }
        shapeMoney = 0;
    }

    /// <summary>
    /// Rebuilds the pile from scratch. Old chip objects are queued for destruction, and VievChips
    /// draws money plus the forward amount. With 60 already forward, a call of 40 draws a pile
    /// worth 100.
    /// </summary>
    public void SetUserChips(decimal money)
    {
        if (targetChips != null)
        {
            targetChips.SetActive(true);

            foreach (Transform child in targetChips.transform)
            {
                Destroy(child.gameObject);
            }
            decimal pileAmount = money + GetShapeData();
            SingletonCustom<RoomGameManager>.Instance.VievChips(targetChips, pileAmount);
        }
    }

    /// <summary>
    /// Reads the forward amount only after the delay, so a shape change that lands in between is
    /// included in the pile.
    /// </summary>
    public void SetUserChips(decimal money, float delay)
    {
        if (targetChips != null)
        {
            StartCoroutine(UpdateUserChipsWithDelay(money, delay));
        }
    }

    /// <summary>
    /// Same redraw as the immediate SetUserChips overload, from money plus the current forward
    /// amount.
    /// </summary>
    public void UpdateUserChips(decimal money)
    {
        if (targetChips != null)
        {
            targetChips.SetActive(true);

            foreach (Transform child in targetChips.transform)
            {
                Destroy(child.gameObject);
            }
            decimal pileAmount = money + GetShapeData();
            SingletonCustom<RoomGameManager>.Instance.VievChips(targetChips, pileAmount);
        }
    }

    IEnumerator UpdateUserChipsWithDelay(decimal money, float delay)
    {
        yield return new WaitForSeconds(delay);

        targetChips.SetActive(true);

        foreach (Transform child in targetChips.transform)
        {
            Destroy(child.gameObject);
        }
        decimal pileAmount = money + GetShapeData();
        SingletonCustom<RoomGameManager>.Instance.VievChips(targetChips, pileAmount);
    }

    /// <summary>
    /// Clears the pile's chip objects and hides the pile holder. The forward amount is left
    /// unchanged.
    /// </summary>
    public void DisableUserChips()
    {
        if (targetChips != null)
        {
            foreach (Transform child in targetChips.transform)
            {
                Destroy(child.gameObject);
            }
            targetChips.SetActive(false);
        }
    }

    /// <summary>
    /// Ids arrive as strings and are matched against this seat's userId. vipStatus is parsed as an
    /// integer VIP level.
    /// </summary>
    private void OnUserVipUpdate(string id, string vipStatus)
    {
        if (id == userId.ToString())
        {
            SetVipIcon(int.Parse(vipStatus));
        }
    }

    /// <summary>
    /// Level n uses vipIcons[n - 1], so level 1 is the first sprite, and n must not exceed
    /// vipIcons.Length. A level of 0 or below hides the icon.
    /// </summary>
    public void SetVipIcon(int index)
    {
        Debug.Log((index+"INDEX"));
        if (index > 0)
        {
            vipIcon.SetActive(true);
            vipIcon.GetComponent<Image>().sprite = vipIcons[index - 1];

        }
        else
        {
            vipIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the forward amount for this round, the same value as GetShapeData, not the stack.
    /// </summary>
    public decimal GetMoney()
    {
        return shapeMoney;
    }

    /// <summary>
    /// Shows an action label at full opacity. alpha is the shared field that SetProgress reads, so
    /// resetting it to 1 makes the fade start again from full. Winner is matched by its exact text
    /// to get the slower fade.
    /// </summary>
    public void ViewProgress(string text)
    {
        actionFrame.gameObject.SetActive(true);
       
        movingText.text = text;
        alpha = 1;
        StopCoroutine("SetProgress");
        if (text == "Winner")
        {
            StartCoroutine(SetProgress(0.2f));
        }
        else
        {
            StartCoroutine(SetProgress(0.6f));
        }
    }

    /// <summary>
    /// Current opacity of the action label and frame, counted down by SetProgress and reset to 1 by
    /// ViewProgress.
    /// </summary>
    float alpha = 0;

    /// <summary>
    /// Fades the action label and frame by deltaTime * fadeSpeed per frame, starting from alpha 1.
    /// Winner uses 0.2, which takes about 5 seconds; other actions use 0.6, about 1.7 seconds. When
    /// the fade ends, the money text comes back in place of the label.
    /// </summary>
    IEnumerator SetProgress(float fadeSpeed)
    {
        SetAlpha(movingText, alpha);
        SetAlpha(actionFrame, alpha);
        yield return null;
        alpha -= Time.deltaTime * fadeSpeed;
        if (alpha > 0)
        {
            StartCoroutine(SetProgress(fadeSpeed));
        }
        else
        {
            actionFrame.gameObject.SetActive(false);
            money.transform.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Color is a struct, so a copy is changed and written back; changing source.color.a in place
    /// would not compile.
    /// </summary>
    void SetAlpha(Text source, float alpha)
    {
        Color color = source.color;
        color.a = alpha;
        source.color = color;
    }

    void SetAlpha(Image source, float alpha)
    {
        Color color = source.color;
        color.a = alpha;
        source.color = color;
    }
    /// <summary>
    /// ChatState (ChechState) checks the local seat when its stack is below smallBet. A balance
    /// below minBuyIn opens BuyNow. Otherwise SitIn opens only when auto rebuy is off, the popup is
    /// not already open and the game type is MP_POKER. With smallBet 10, a stack of 5 triggers the
    /// check. Every seat then hides its blind and dealer markers.
    /// </summary>
    private void OnPlayStateHandler(PlayStep step)
    {
        switch (step)
        {
            case PlayStep.StartGame:
                break;
            case PlayStep.Winner:
                SetStaticWheel(false);
                break;
            case PlayStep.ChechState:
                if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                {
                    if (GetUserStack() < Singleton<PlayerHolder>.Instance.gameInfo.smallBet)
                    {
                        if (Singleton<PlayerHolder>.Instance.userInfo.balance < Singleton<PlayerHolder>.Instance.roomInfo.minBuyIn)
                        {
                            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.BuyNow);
                        }
                        else
                        {
                            if (!SingletonCustom<RoomGameManager>.Instance.GetAutoRebuy())
                                if (!Singleton<PopupViewManager>.Instance.ContainPopup(WindowType.SitIn))
                                    if (Singleton<PlayerHolder>.Instance.roomInfo.gameType == "MP_POKER")
                                        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SitIn);
                        }
                    }
                }

                if (sbIcon != null)
                {
                    sbIcon.SetActive(false);
                }
                if (bBIcon != null)
                {
                    bBIcon.SetActive(false);
                }
                if (dealer != null)
                {
                    dealer.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Shows a chat line only for this seat's player and while RoomGameManager's LockChat is off.
    /// The ignore list is matched by string id, and any match suppresses both the bubble and the
    /// chat log entry.
    /// </summary>
    public void EventManager_OnGetChatMsg(ChatMessageData data)
    {
        if (data.playerId == userId && !SingletonCustom<RoomGameManager>.Instance.LockChat)
        {
            var ignored = Singleton<DirectoryHolder>.Instance.userData.ignored.Where(d => d.id == userId.ToString());
            if (ignored == null || ignored.Count() == 0)
            {
                chatField.ShowMessage();
                Provider.Instance.EventManager.SendChatMsg(new ChatData(myName.text, data.message, TextColor.lime));
            }
        }
    }

    /// <summary>
    /// Applies a player's status when the seat is first set up. Backs are 2 for texas and 4 for any
    /// other type, and they are shown only in the middle of a hand, never in END_GAME or
    /// START_GAME. Every state is stored in playerState; local-seat branches also set
    /// PlayerHolder.userState and the side controls.
    /// </summary>
    private void OnUserInintEventHandler(string eventUserId, PlayerState userStatus)
    {
        int cardCount = Singleton<PlayerHolder>.Instance.pokerType == "texas" ? 2 : 4;
        if (eventUserId == userId.ToString())
        {
            if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
            {
                SingletonCustom<LeftUIController>.Instance.EnableDafaultCheckBoxes();
                Debug.Log("<color=red>Init User Status</color>: " + userStatus.ToString());
            }
            switch (userStatus)
            {
                case PlayerState.Play:
                    playerState = userStatus;
                    if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        Singleton<PlayerHolder>.Instance.userState = UserState.Play;
                        Singleton<RightUIController>.Instance.EnableChatButton();
                        SingletonCustom<RoomGameManager>.Instance.SetRebuyButton(false);
                        SingletonCustom<LeftUIController>.Instance.EnableAndResetSitOutCheckbox();
                    }
                    if (Singleton<PlayerHolder>.Instance.gameInfo.round != "END_GAME" && Singleton<PlayerHolder>.Instance.gameInfo.round != "START_GAME")
                    {
                        SetCards(true, cardCount);
                    }
                    break;
                case PlayerState.SitIn:
                    playerState = userStatus;
                    if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        Singleton<PlayerHolder>.Instance.userState = UserState.SitIn;
                        SingletonCustom<LeftUIController>.Instance.DisableSitout();
                        SingletonCustom<RoomGameManager>.Instance.DisableAllUI();
                        Singleton<RightUIController>.Instance.EnableChatButton();
                        // Rebuy is offered while the stack is at most maxBuyIn minus smallBet:
                        // with 1000 and 10, a stack of 990 or less qualifies.
                        if (userStack <= (Singleton<PlayerHolder>.Instance.roomInfo.maxBuyIn - Singleton<PlayerHolder>.Instance.gameInfo.smallBet))
                        {
                            SingletonCustom<RoomGameManager>.Instance.SetRebuyButton(true);
                        }
                    }
                    if (Singleton<PlayerHolder>.Instance.gameInfo.round != "END_GAME" && Singleton<PlayerHolder>.Instance.gameInfo.round != "START_GAME")
                    {
                        SingletonCustom<RoomGameManager>.Instance.DisabelUser(userId);
                    }
                    break;
                case PlayerState.SitOutNextRound:
                    playerState = userStatus;
                    if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        Singleton<PlayerHolder>.Instance.userState = UserState.Play;
                        Singleton<RightUIController>.Instance.EnableChatButton();
                        SingletonCustom<RoomGameManager>.Instance.SetRebuyButton(false);
                        SingletonCustom<LeftUIController>.Instance.EnableSitoutChecbox(true);
                    }
                    if (Singleton<PlayerHolder>.Instance.gameInfo.round != "END_GAME" && Singleton<PlayerHolder>.Instance.gameInfo.round != "START_GAME")
                    {
                        SetCards(true, cardCount);
                    }
                    break;
                case PlayerState.SitOut:
                    playerState = userStatus;
                    SingletonCustom<RoomGameManager>.Instance.DisabelUser(userId);
                    if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        Singleton<PlayerHolder>.Instance.userState = UserState.SitIn;
                        if (userStack <= (Singleton<PlayerHolder>.Instance.roomInfo.maxBuyIn - Singleton<PlayerHolder>.Instance.gameInfo.smallBet))
                        {
                            SingletonCustom<RoomGameManager>.Instance.SetRebuyButton(true);
                        }
                        SingletonCustom<LeftUIController>.Instance.EnableSitoutChecbox(true);
                        Singleton<RightUIController>.Instance.EnableChatButton();
                    }
                    break;
                case PlayerState.NoMoney:
                    playerState = userStatus;
                    if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        Singleton<PlayerHolder>.Instance.userState = UserState.NoMoney;
                        SingletonCustom<RoomGameManager>.Instance.DisableAllUI();
                        Singleton<RightUIController>.Instance.EnableChatButton();
                    }
                    if (Singleton<PlayerHolder>.Instance.gameInfo.round != "END_GAME" && Singleton<PlayerHolder>.Instance.gameInfo.round != "START_GAME")
                    {
                        SetCards(true, cardCount);
                    }
                    else
                    {
                        SingletonCustom<RoomGameManager>.Instance.DisabelUser(userId);
                    }
                    break;
                case PlayerState.Fold:
                    playerState = userStatus;
                    if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        Singleton<PlayerHolder>.Instance.userState = UserState.Fold;
                        SingletonCustom<RoomGameManager>.Instance.DisableAllUI();
                        Singleton<RightUIController>.Instance.EnableChatButton();
                        if (Singleton<PlayerHolder>.Instance.pokerType == "texas")
                        {
                            EnableTexasCards(false);
                        }
                        else if (Singleton<PlayerHolder>.Instance.pokerType == "omaha")
                        {
                            EnableOmahaCards(false);
                        }
                    }
                    SingletonCustom<RoomGameManager>.Instance.DisabelUser(userId);
                    SetCards(false, 2);
                    break;
                case PlayerState.AllIn:
                    playerState = userStatus;
                    if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        Singleton<PlayerHolder>.Instance.userState = UserState.AllIn;
                        SingletonCustom<RoomGameManager>.Instance.DisableAllUI();
                        Singleton<RightUIController>.Instance.EnableChatButton();
                    }
                    if (Singleton<PlayerHolder>.Instance.gameInfo.round != "END_GAME" && Singleton<PlayerHolder>.Instance.gameInfo.round != "START_GAME")
                    {
                        SetCards(true, cardCount);
                    }
                    break;
            }
        }

        // Runs for every init event, whatever player it names: the seat belonging to the player
        // controller's user always has its backs hidden.
        if (SingletonCustom<RoomGameManager>.Instance.playerController != null && (SingletonCustom<RoomGameManager>.Instance.playerController.userId == userId))
        {
            SetCards(false);
        }
    }

    /// <summary>
    /// Applies later status changes, with fewer view changes than the init handler. SendSitInUser
    /// is sent for every seat entering SitIn, but for Play only from the local seat. A NoMoney seat
    /// is disabled unless the winner is being shown.
    /// </summary>
    private void OnUserUpdateEventHandler(string eventUserId, PlayerState userStatus)
    {
        if (eventUserId == userId.ToString())
        {
            if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
            {
                Debug.Log("<color=red>Update User Status</color>: " + userStatus.ToString());
            }

            switch (userStatus)
            {
                case PlayerState.AllIn:
                    if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        Singleton<PlayerHolder>.Instance.userState = UserState.AllIn;
                    }
                    playerState = userStatus;
                    break;
                case PlayerState.Fold:
                    if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        Singleton<PlayerHolder>.Instance.userState = UserState.Fold;
                    }
                    playerState = userStatus;
                    break;
                case PlayerState.NoMoney:
                    if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        Singleton<PlayerHolder>.Instance.userState = UserState.NoMoney;
                    }
                    if (SingletonCustom<RoomGameManager>.Instance.winnerState != WinnerState.WinnerShow)
                    {
                        SingletonCustom<RoomGameManager>.Instance.DisabelUser(userId);
                    }
                    playerState = userStatus;
                    break;
                case PlayerState.Play:
                    if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        Singleton<PlayerHolder>.Instance.userState = UserState.Play;
                        Singleton<RightUIController>.Instance.EnableChatButton();
                        SingletonCustom<RoomGameManager>.Instance.SetRebuyButton(false);
                        SingletonCustom<LeftUIController>.Instance.EnableAndResetSitOutCheckbox();
                        Provider.Instance.EventManager.SendSitInUser(userId);
                        SingletonCustom<LeftUIController>.Instance.EnableDafaultCheckBoxes();
                    }
                    playerState = userStatus;
                    if (SingletonCustom<RoomGameManager>.Instance.winnerState != WinnerState.WinnerShow)
                    {
                        SetUserToNormal();
                    }
                    break;
                case PlayerState.SitIn:
                    if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        Singleton<PlayerHolder>.Instance.userState = UserState.SitIn;
                        SingletonCustom<LeftUIController>.Instance.EnableDafaultCheckBoxes();
                        Singleton<RightUIController>.Instance.StartGame();
                        Singleton<PlayerHolder>.Instance.userState = UserState.SitIn;
                        if (userStack <= (Singleton<PlayerHolder>.Instance.roomInfo.maxBuyIn - Singleton<PlayerHolder>.Instance.gameInfo.smallBet))
                        {
                            SingletonCustom<RoomGameManager>.Instance.SetRebuyButton(true);
                        }
                        SingletonCustom<LeftUIController>.Instance.DisableSitout();
                    }
                    Provider.Instance.EventManager.SendSitInUser(userId);
                    if (Singleton<PlayerHolder>.Instance.gameInfo.round != "END_GAME"
                        && Singleton<PlayerHolder>.Instance.gameInfo.round != "START_GAME"
                        && SingletonCustom<RoomGameManager>.Instance.winnerState == WinnerState.None)
                    {
                        SingletonCustom<RoomGameManager>.Instance.DisabelUser(userId);
                    }
                    // playerState is assigned after this check, so "joined the game" is posted
                    // only when the seat was not already in SitIn.
                    if (playerState != userStatus)
                    {
                        Provider.Instance.EventManager.SendChatMsg(new ChatData(myName.text, "joined the game", TextColor.white));
                    }
                    playerState = userStatus;
                    break;
                case PlayerState.SitOutNextRound:
                    if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        Singleton<PlayerHolder>.Instance.userState = UserState.Play;
                        SingletonCustom<LeftUIController>.Instance.EnableSitoutChecbox(true);
                    }
                    playerState = userStatus;

                    break;
                case PlayerState.SitOut:
                    if (userId == Singleton<PlayerHolder>.Instance.userInfo.id)
                    {
                        Singleton<PlayerHolder>.Instance.userState = UserState.SitIn;
                        if (SingletonCustom<RoomGameManager>.Instance.winnerState == WinnerState.None)
                        {
                            SingletonCustom<LeftUIController>.Instance.EnableSitoutChecbox(true);
                        }
                    }
                    if (SingletonCustom<RoomGameManager>.Instance.winnerState != WinnerState.None)
                    {
                        StartCoroutine("ViewSitOut");
                    }
                    playerState = userStatus;
                    break;
            }
        }
    }

    /// <summary>
    /// Polls each frame until RoomGameManager reports WinnerShowEnd. It then greys the seat, hides
    /// the revealed cards, shows the afk label in place of the stack and starts DisableAfkText.
    /// SitBack can stop it by name while it is still waiting.
    /// </summary>
    IEnumerator ViewSitOut()
    {
        while (SingletonCustom<RoomGameManager>.Instance.winnerState != WinnerState.WinnerShowEnd)
        {
            yield return new WaitForEndOfFrame();
        }
        SetUserToGrayScale();
        if (Singleton<PlayerHolder>.Instance.pokerType == "texas")
        {
            EnableTexasCards(false);
        }
        else if (Singleton<PlayerHolder>.Instance.pokerType == "omaha")
        {
            EnableOmahaCards(false);
        }

        afkState.SetActive(true);

        money.gameObject.SetActive(false);
        StartCoroutine("DisableAfkText");

    }

    /// <summary>
    /// The parameter has the same name as the field, so this.userId refers to the seat. When the
    /// local player's state is Room, the seat is cleared and then either deactivated in a started
    /// Sit&amp;Go or reported through SendLeaveUser. In any other state it is only deactivated, and
    /// its data stays in place.
    /// </summary>
    void OnLeaveUser(int userId)
    {
        if (this.userId == userId)
        {
            if (Singleton<PlayerHolder>.Instance.userState == UserState.Room)
            {
                this.userId = 0;
                SetPlaceTodefault();
                if (Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.SitnGo && SingletonCustom<RoomGameManager>.Instance.gameIsStarted)
                {
                    this.gameObject.SetActive(false);
                }
                else
                {
                    Provider.Instance.EventManager.SendLeaveUser();
                }
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides the backs and reveals one card using the sprite from GetCard. EnableTexasCards and
    /// EnableOmahaCards treat an index of 0 as meaning all, so revealing index 0 activates every
    /// face slot, and later indices are then filled in one by one.
    /// </summary>
    void OnShowHand(int userId, int index, string card)
    {
        if (userId == this.userId)
        {
            SetCards(false);
            if (Singleton<PlayerHolder>.Instance.pokerType == "texas")
            {
                if (index < texasCards.Length)
                {
                    EnableTexasCards(true, index);
                    RoomHelper.Instance.ChangeCard(texasCards[index], SingletonCustom<RoomGameManager>.Instance.GetCard(card));
                }
                else
                {
                    Debug.LogError("Wrong index");
                }
            }
            else if (Singleton<PlayerHolder>.Instance.pokerType == "omaha")
            {
                if (index < omahaCards.Length)
                {
                    EnableOmahaCards(true, index);
                    RoomHelper.Instance.ChangeCard(omahaCards[index], SingletonCustom<RoomGameManager>.Instance.GetCard(card));
                }
                else
                {
                    Debug.LogError("Wrong index");
                }
            }
        }
    }

    /// <summary>
    /// Tints every revealed card white with the given alpha, replacing any other color that was set
    /// on the image.
    /// </summary>
    public void SetCardsAlpha(float alpha)
    {
        if (Singleton<PlayerHolder>.Instance.pokerType == "texas")
        {
            for (int i = 0; i < texasCards.Length; i++)
            {
                texasCards[i].GetComponent<Image>().color = new Color(1, 1, 1, alpha);
            }
        }
        if (Singleton<PlayerHolder>.Instance.pokerType == "omaha")
        {
            for (int i = 0; i < omahaCards.Length; i++)
            {
                omahaCards[i].GetComponent<Image>().color = new Color(1, 1, 1, alpha);
            }
        }
    }

    /// <summary>
    /// An index of 0 or below, including the default of -1, toggles every card. A positive index
    /// within range toggles one card, and an index past the end logs an error.
    /// </summary>
    public void EnableTexasCards(bool enable, int cardIndex = -1)
    {
        if (cardIndex <= 0)
        {
            for (int i = 0; i < texasCards.Length; i++)
            {
                texasCards[i].SetActive(enable);
            }
        }
        else if (cardIndex < texasCards.Length)
        {
            texasCards[cardIndex].SetActive(enable);
        }
        else
        {
            Debug.LogError("Wrong index");
        }
    }

    /// <summary>
    /// Same rules as EnableTexasCards, applied to the omaha slots.
    /// </summary>
    public void EnableOmahaCards(bool enable, int cardIndex = -1)
    {
        if (cardIndex <= 0)
        {
            for (int i = 0; i < omahaCards.Length; i++)
            {
                omahaCards[i].SetActive(enable);
            }
        }
        else if (cardIndex < omahaCards.Length)
        {
            omahaCards[cardIndex].SetActive(enable);
        }
        else
        {
            Debug.LogError("Wrong index");
        }
    }
}
