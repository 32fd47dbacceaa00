/*
 * Turns incoming room event objects for a poker table into changes to shared singleton state and
 * the matching UI, audio, chat and connection calls. Each public Set* method handles one event
 * type, and most of them forward a MessageData through Provider.Instance.EventManager. The
 * handlers share state across events: SetRoundEvent writes gameInfo.round, which the winner,
 * Sit-n-Go and stop-playing handlers read later; gameInfo.players is rebuilt by SetDealEvent and
 * SetWinnerEvent and edited by the join, leave and stop handlers. SetWinnerEvent sets winnerState
 * to WinnerShow, a delayed coroutine later moves it to WinnerShowEnd, and WaitAndStop polls for
 * that change. Every coroutine runs on this object, so StopAllIEnumerator cancels all of them at
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Holds no state of its own apart from the coroutines it starts; all data lives in PlayerHolder,
/// RoomGameManager and the other singletons it reaches.
/// </summary>
public class RoomHandler : Singleton<RoomHandler> {
    public void SetJoinRoomEvent(JoinRoomEventObject obj) {

    }

    /// <summary>
    /// Only relays the call to the message stream, with the player id and amount; no local stack or
    /// bank value changes here.
    /// </summary>
    public void SetCallEvent(CallEventObject obj) {
        Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.Call, obj.playerId, obj.amount));
    }

    /// <summary>
    /// Runs when the turn moves to a player. The local user's turn builds the action UI and may
    /// fire a preselected action. Everyone else's turn shows the waiting state. The play-turn event
    /// is always sent last, after all UI changes.
    /// </summary>
    public void SetNextPlayerEvent(NextPlayerEventObject obj) {
        // Both countdown warning sounds from the previous turn are stopped before the new turn is
        // announced, so they do not carry over.
        Singleton<AudioManager>.Instance.StopSFX(AudioClipName.Mp_poker_SecondsHalf);
        Singleton<AudioManager>.Instance.StopSFX(AudioClipName.Mp_poker_SecondsLeft);
        Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.NextPlayer, obj.playerId));

        // An empty placesGame array means no seats are built yet; the whole turn-UI block is then
        // skipped, but the all-in/fold/no-money check and SendPlayTurnEvent below still run.
        if(SingletonCustom<RoomGameManager>.Instance.placesGame.Length > 0) {
            if(Singleton<PlayerHolder>.Instance.userState == UserState.Play) {
                // Only the local user's turn enables the action controls; for any other player id
                // the else branch hides the controls and shows the wait UI.
                if(Singleton<PlayerHolder>.Instance.userInfo.id == obj.playerId) {
                    // Vibration is opt-in: only a stored value of exactly 1 triggers it, so a
                    // missing key (which reads as 0) does not vibrate.
                    if(PlayerPrefs.GetInt("Vibration") == 1) {
                        Handheld.Vibrate();
                    }

                    // hideAll is raised only for this one HideGamePopup call and lowered right
                    // after, so the flag does not stay set for later popup calls.
                    Singleton<PopupViewManager>.Instance.hideAll = true;
                    Singleton<PopupViewManager>.Instance.HideGamePopup();
                    Singleton<PopupViewManager>.Instance.hideAll = false;

                    // The slider minimum depends on the allowed action. Bet uses
                    // gameInfo.smallBet. Raise uses the larger of lastRaiseAmount and smallBet:
                    // with lastRaiseAmount 40 and smallBet 10 the minimum is 40. If neither action
                    // is allowed, the minimum stays 0. When both are allowed, bet wins because it
                    // is tested first.
                    decimal min = new decimal(0);
                    if(obj.actions.bet) {
                        Singleton<SliderDataController>.Instance.SetSliderState(SliderState.Bet);
                        min = Singleton<PlayerHolder>.Instance.gameInfo.smallBet;
                    }
                    else if(obj.actions.raise) {
                        Singleton<SliderDataController>.Instance.SetSliderState(SliderState.Raise);
                        min = obj.lastRaiseAmount > Singleton<PlayerHolder>.Instance.gameInfo.smallBet ? obj.lastRaiseAmount : Singleton<PlayerHolder>.Instance.gameInfo.smallBet;
                    }
                    Singleton<SliderDataController>.Instance.SetMinAmount(min);
                    // The maximum is the user's stack minus obj.currentBetAmount; for example, a
                    // stack of 500 and currentBetAmount 20 give 480. With no player controller the
                    // maximum is simply left as it was.
                    if(SingletonCustom<RoomGameManager>.Instance.playerController != null) {
                        decimal stack = SingletonCustom<RoomGameManager>.Instance.playerController.GetUserStack();
                        Singleton<SliderDataController>.Instance.SetMaxAmount(stack - obj.currentBetAmount);
                    }

                    SingletonCustom<RoomGameManager>.Instance.SetGameUI(true);
                    // In an all-in room the call, check, bet and raise buttons are left untouched;
                    // only all-in and fold follow the allowed actions.
                    if(SingletonCustom<RoomGameManager>.Instance.Call != null && !Provider.Instance.ApplicationManager.isAllInRoom) {
                        SingletonCustom<RoomGameManager>.Instance.Call.SetActive(obj.actions.call);
                    }
                    if(SingletonCustom<RoomGameManager>.Instance.Check != null && !Provider.Instance.ApplicationManager.isAllInRoom) {
                        SingletonCustom<RoomGameManager>.Instance.Check.SetActive(obj.actions.check);
                    }
                    if(SingletonCustom<RoomGameManager>.Instance.Bet != null && !Provider.Instance.ApplicationManager.isAllInRoom) {
                        SingletonCustom<RoomGameManager>.Instance.Bet.SetActive(obj.actions.bet);
                    }

                    if(SingletonCustom<RoomGameManager>.Instance.AllIn != null) {                        
                        SingletonCustom<RoomGameManager>.Instance.AllIn.SetActive(obj.actions.all_in);
                    }

                    if(SingletonCustom<RoomGameManager>.Instance.Fold != null) {
                        
                        SingletonCustom<RoomGameManager>.Instance.Fold.SetActive(obj.actions.fold);
                    }
                    if(SingletonCustom<RoomGameManager>.Instance.Rase != null && !Provider.Instance.ApplicationManager.isAllInRoom) {                       
                        SingletonCustom<RoomGameManager>.Instance.Rase.SetActive(obj.actions.raise);

                        // Even when raising is allowed, the raise button is hidden if the stack is
                        // below smallBet: a stack of 5 against a small bet of 10 hides it.
                        if(SingletonCustom<RoomGameManager>.Instance.playerController.GetUserStack() < Singleton<PlayerHolder>.Instance.gameInfo.smallBet) {
                            SingletonCustom<RoomGameManager>.Instance.Rase.SetActive(false);
                        }
                    }
                    // Fires an action the user ticked in advance, as soon as their turn arrives.
                    // None means nothing was preselected, and then the checkboxes are not reset.
                    CheckBoxController chkController = Singleton<CheckBoxController>.Instance;
                    if(chkController.checkBoxState != CheckBoxState.None) {
                        switch(chkController.checkBoxState) {
                            case CheckBoxState.Fold:
                                Provider.Instance.ConnectionManager.Fold();
                                break;
                            // The check-or-fold option checks when checking is allowed and
                            // otherwise folds.
                            case CheckBoxState.ChkFd:
                                if(obj.actions.check) {
                                    Provider.Instance.ConnectionManager.Check();
                                } else {
                                    Provider.Instance.ConnectionManager.Fold();
                                }
                                break;
                            // The check option sends nothing when checking is not allowed, so the
                            // user still has to act manually.
                            case CheckBoxState.Check:
                                if(obj.actions.check) {
                                    Provider.Instance.ConnectionManager.Check();
                                }
                                break;
                            // The call option falls back in order: check if allowed, else call if
                            // allowed, else all-in.
                            case CheckBoxState.Call:
                                if(obj.actions.check) {
                                    Provider.Instance.ConnectionManager.Check();
                                }
                                else if(obj.actions.call) {
                                    Provider.Instance.ConnectionManager.Call();
                                } else {
                                    Provider.Instance.ConnectionManager.AllIn();
                                }
                                break;
                            case CheckBoxState.AllIn:
                                Provider.Instance.ConnectionManager.AllIn();
                                break;
                        }
                        // The checkboxes are reset only after a preselected action was dispatched,
                        // so one selection produces one action.
                        Singleton<CheckBoxController>.Instance.AllToDefault();
                    }
                    // userMove marks whether the local user is the one to act; every branch of
                    // this block sets it.
                    SingletonCustom<RoomGameManager>.Instance.userMove = true;
                }
                else {
                    SingletonCustom<RoomGameManager>.Instance.userMove = false;
                    Singleton<PopupViewManager>.Instance.UnHideGamePopup();
                    if(!SingletonCustom<RoomGameManager>.Instance.isEnableWaitUI()) {
                        SingletonCustom<RoomGameManager>.Instance.EnabLeWaitUI(true);
                    }
                }
            }
            else {
                // A local user who is not in the Play state (seated out, watching and so on) never
                // gets the action UI, even if the id matches.
                SingletonCustom<RoomGameManager>.Instance.userMove = false;
                Singleton<PopupViewManager>.Instance.UnHideGamePopup();
            }
        }
        // This check runs after the setup above and outside the seat check. An all-in, folded or
        // broke user therefore has all controls disabled, even on a turn where the block above
        // just enabled them.
        if(Singleton<PlayerHolder>.Instance.userState == UserState.AllIn ||
            Singleton<PlayerHolder>.Instance.userState == UserState.Fold || Singleton<PlayerHolder>.Instance.userState == UserState.NoMoney) {
            SingletonCustom<RoomGameManager>.Instance.DisableAllUI();
        }
        Provider.Instance.EventManager.SendPlayTurnEvent(obj.playerId);
    }

    /// <summary>
    /// raisedAmount is passed along with amount, so the message can show both figures.
    /// </summary>
    public void SetRaiseEvent(RaiseEventObject obj) {        
        Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.Raise, obj.playerId, obj.amount, obj.raisedAmount));
    }

    /// <summary>
    /// Bet events arrive in the same object shape as raises, but only the player id and amount are
    /// forwarded.
    /// </summary>
    public void SetBetEvent(RaiseEventObject obj) {
        Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.Bet, obj.playerId, obj.amount));
    }

    /// <summary>
    /// The round name is stored before anything else, so later handlers that compare gameInfo.round
    /// see the current street. Winners from the previous hand are cleared on every round change. A
    /// round name that matches none of the branches is only stored.
    /// </summary>
    public void SetRoundEvent(RoundEventObject obj) {
        Singleton<PlayerHolder>.Instance.gameInfo.round = obj.round;
        SingletonCustom<RoomGameManager>.Instance.winners = null;
        if(obj.round == "START_GAME") {
            SingletonCustom<RoomGameManager>.Instance.winnerState = WinnerState.None;

            // The cashier and game popup close only for a user who is not just in the room and
            // whose chips cover roomInfo.smallBet; with 8 chips against a small bet of 10 they
            // stay open.
            if(Singleton<PlayerHolder>.Instance.userState != UserState.Room) {
                if(SingletonCustom<RoomGameManager>.Instance.GetUserChips() >= Singleton<PlayerHolder>.Instance.roomInfo.smallBet) {
                    Singleton<PopupViewManager>.Instance.CloseTableCasher();
                    Singleton<PopupViewManager>.Instance.HideGamePopup();
                }                
            }

            SingletonCustom<RoomGameManager>.Instance.userMove = false;
            SingletonCustom<RoomGameManager>.Instance.gameState = GameState.PlayGame;
            // gameIsStarted is set only for Sit-n-Go rooms; the stop-playing handlers use it to
            // decide whether empty seats are hidden.
            if(Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.SitnGo) {
                SingletonCustom<RoomGameManager>.Instance.gameIsStarted = true;
            }
            Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.Mp_poker_NewDeal,0);
            Provider.Instance.EventManager.SendChatMsg(new ChatData("<b>GameID: </b>" +  obj.gameId, TextColor.red));
           
            Provider.Instance.EventManager.SendPlayStep(PlayStep.StartGame);
            
            // Preselected actions from the previous hand are cleared at the start of each new
            // hand.
            Singleton<CheckBoxController>.Instance.AllToDefault();
        }
        else if(obj.round == "PREFLOP") {
            Provider.Instance.EventManager.SendPlayStep(PlayStep.Preflop);
            // lastMoneyData is reset to zero at the start of each betting street, here and in the
            // branches below.
            SingletonCustom<RoomGameManager>.Instance.lastMoneyData = new decimal(0);
            SingletonCustom<RoomGameManager>.Instance.CardsDeal();                        
        }
        else if(obj.round == "FLOP") {
            Provider.Instance.EventManager.SendPlayStep(PlayStep.Flop);
            // Flop, turn, river and showdown all run the same Flop coroutine with the event's
            // community cards. Because it is started on this handler, StopAllIEnumerator also
            // stops it.
            StartCoroutine(SingletonCustom<RoomGameManager>.Instance.Flop(obj.communityCards, obj));
            SingletonCustom<RoomGameManager>.Instance.lastMoneyData = new decimal(0);
        }
        else if(obj.round == "TURN") {
            Provider.Instance.EventManager.SendPlayStep(PlayStep.Turn);
            StartCoroutine(SingletonCustom<RoomGameManager>.Instance.Flop(obj.communityCards, obj));
            SingletonCustom<RoomGameManager>.Instance.lastMoneyData = new decimal(0);
        }
        else if(obj.round == "RIVER") {
            Provider.Instance.EventManager.SendPlayStep(PlayStep.River);
            StartCoroutine(SingletonCustom<RoomGameManager>.Instance.Flop(obj.communityCards, obj));
            SingletonCustom<RoomGameManager>.Instance.lastMoneyData = new decimal(0);
        }
        else if(obj.round == "SHOWDOWN") {
            Provider.Instance.EventManager.SendPlayStep(PlayStep.Schowdown);
            StartCoroutine(SingletonCustom<RoomGameManager>.Instance.Flop(obj.communityCards, obj));
            SingletonCustom<RoomGameManager>.Instance.lastMoneyData = new decimal(0);
        }
        else if(obj.round == "END_GAME") {
            Provider.Instance.EventManager.SendPlayStep(PlayStep.Endgame);
        }
    }

    /// <summary>
    /// Checks carry no amount, so only the player id is forwarded.
    /// </summary>
    public void SetCheckEvent(CheckEventObject obj) {
        Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.Check, obj.playerId));
    }

    /// <summary>
    /// Marking the local user as AllIn makes the next SetNextPlayerEvent disable the whole action
    /// UI for them.
    /// </summary>
    public void SetAllInEvent(AllInEventObject obj) {
        Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.AllIn, obj.playerId, obj.amount));
        if(obj.playerId == Singleton<PlayerHolder>.Instance.userInfo.id) {
            Singleton<PlayerHolder>.Instance.userState = UserState.AllIn;
        }
    }

    /// <summary>
    /// Only hands of exactly 2 or 4 pocket cards are shown; any other count sends nothing. Each
    /// card is sent with its index, in the order the event lists them.
    /// </summary>
    public void SetShowHandEvent(ShowHandEventObject obj) {
        if(obj.pocketCards.Length == 2 || obj.pocketCards.Length == 4) {
            for(int i = 0; i < obj.pocketCards.Length; ++i) {
                Provider.Instance.EventManager.SendOnShowHand(obj.playerId, i, obj.pocketCards[i]);
            }
        }
    }

    /// <summary>
    /// Shows the hand result. It moves the pot to winners and "rest" entries, posts a chat line for
    /// each, plays a sound if the user did not win, refreshes every player's stack from the event,
    /// and then starts three timers to end the display.
    /// </summary>
    public void SetWinnerEvent(WinnerEventObject obj) {
        SingletonCustom<RoomGameManager>.Instance.winnerState = WinnerState.WinnerShow;
        // The game popup is hidden only when the user has a seat controller; spectators keep
        // theirs.
        if(SingletonCustom<RoomGameManager>.Instance.playerController != null) {
            Singleton<PopupViewManager>.Instance.HideGamePopup();
        }

        SingletonCustom<RoomGameManager>.Instance.gameState = GameState.ViewResult;
        // The winner phase is first set to None. It advances to MoveChipsToUser only when the
        // event lists at least one winner.
        SingletonCustom<RoomGameManager>.Instance.SetWinnerPart(WinnerCheckState.None);
        
        Winner[] winners = obj.winners;
        bool isMyWin = false;

        if((winners != null) && (winners.Length > 0)) {
            SingletonCustom<RoomGameManager>.Instance.winners = winners;
            SingletonCustom<RoomGameManager>.Instance.SetWinnerPart(WinnerCheckState.MoveChipsToUser);
            foreach(Winner item in winners) {
                if(item.playerId == Singleton<PlayerHolder>.Instance.userInfo.id) {
                    isMyWin = true;
                    // A local winner sends a show-muck request only if showMuck is off and the
                    // last stored round is RIVER.
                    if(!SingletonCustom<RoomGameManager>.Instance.showMuck && 
                        Singleton<PlayerHolder>.Instance.gameInfo.round == "RIVER") {
                        Provider.Instance.ConnectionManager.ShowMuck(true);
                    }
                }
                // Chip movement is skipped for zero or negative amounts, but a chat message is
                // still posted for that entry.
                if(item.amount > 0) {
                    SingletonCustom<RoomGameManager>.Instance.MoveFromBankToUser(item.playerId, item.amount);   
                }

                string cardNames = string.Empty;
                foreach(string card in item.comboCards) {
                    cardNames += Provider.Instance.Helper.ConvertCardsNameToSymbol(card);
                }
                // The message is "wins <money>". The hand description and card symbols are
                // appended only when a description exists and the result is not automatic.
                string message = "wins " + Provider.Instance.Helper.ConvertMoney(item.amount.ToString());
                if(!string.IsNullOrEmpty(item.description) && !obj.auto) {
                    message += " with " + item.description + " (" + cardNames + ")";
                }

                Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.Winner, item.playerId, message));
            }
        }
        // Rest entries are handled like winners but use the short money format and the Gets
        // message type. Being listed here also counts as a win for the sound choice below.
        Winner[] rest = obj.rest;
        if((rest != null) && (rest.Length > 0)) {

            foreach(Winner item in rest) {
                if(item.playerId == Singleton<PlayerHolder>.Instance.userInfo.id) {
                    isMyWin = true;
                }
                if(item.amount > 0) {
                    SingletonCustom<RoomGameManager>.Instance.MoveFromBankToUser(item.playerId, item.amount);
                }

                string cardNames = string.Empty;
                foreach(string card in item.comboCards) {
                    cardNames += Provider.Instance.Helper.ConvertCardsNameToSymbol(card);
                }

                string message = "gets " + Provider.Instance.Helper.ConvertMoney(item.amount.ToString(), MoneyDisplayMode.MODE_SHORT);
                if(!string.IsNullOrEmpty(item.description) && !obj.auto) {
                    message += " gets " + item.description + " (" + cardNames + ")";
                }

                Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.Gets, item.playerId, message));
            }

        }
        // When the user did not win: a seated user in SitIn state hears the generic win sound, any
        // other seated state hears the loser sound, and a spectator with no controller hears the
        // generic win sound.
        if(!isMyWin) {
            if(SingletonCustom<RoomGameManager>.Instance.playerController != null) {
                if(SingletonCustom<RoomGameManager>.Instance.playerController.playerState == PlayerState.SitIn) {
                    Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.SomeWin, 2);
                }
                else {
                    Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.Mp_poker_Looser, 2);
                }
            }

            else {
                Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.SomeWin, 2);
            }
        }

        

        // The player list is replaced with the event's list. SetWinnerShowEnd later iterates this
        // same list, so it sees the post-hand players.
        Singleton<PlayerHolder>.Instance.gameInfo.players.Clear();
        foreach(RoomUser item in obj.players) {
            Singleton<PlayerHolder>.Instance.gameInfo.players.Add(item);
        }

        foreach(RoomUser player in obj.players) {
            UserViewController controller = SingletonCustom<RoomGameManager>.Instance.GetController(player.id);
            if(controller != null) {
                controller.SetUserStack(player.stack.value);
                SingletonCustom<RoomGameManager>.Instance.UpdateUserStatus(player);
            }
        }

        if(Singleton<PlayerHolder>.Instance.userState != UserState.Room) {
            // Rebuy is offered when chips are at most maxBuyIn minus smallBet. With maxBuyIn 1000
            // and smallBet 10, it appears at 990 chips or fewer.
            if(SingletonCustom<RoomGameManager>.Instance.GetUserChips() <= Singleton<PlayerHolder>.Instance.roomInfo.maxBuyIn - Singleton<PlayerHolder>.Instance.gameInfo.smallBet) {
                SingletonCustom<RoomGameManager>.Instance.SetRebuyButton(true);
            }
        }

        Singleton<PlayerHolder>.Instance.gameInfo.bankAmount = 0;
        Singleton<PlayerHolder>.Instance.gameInfo.communityCards = null;
        // All three end-of-result timers wait pause minus 2 seconds; a pause of 7 gives 5 seconds.
        // Because they run on this handler, StopAllIEnumerator cancels any that have not yet
        // fired.
        StartCoroutine(SetWinnerShowEnd(obj.pause - 2));
        StartCoroutine(SetToDefault(obj.pause - 2));
        StartCoroutine(TableToDefault(obj.pause - 2));
        
        Provider.Instance.EventManager.SendPlayStep(PlayStep.Winner);
    }

    /// <summary>
    /// After the delay, marks the result display as finished, which also releases any WaitAndStop
    /// loop. It then restores each player's seat view from the stored player list.
    /// </summary>
    private IEnumerator SetWinnerShowEnd(float delay) {
        yield return new WaitForSeconds(delay);
        SingletonCustom<RoomGameManager>.Instance.winnerState = WinnerState.WinnerShowEnd;

        foreach(RoomUser item in Singleton<PlayerHolder>.Instance.gameInfo.players) {
            UserViewController userController = SingletonCustom<RoomGameManager>.Instance.GetController(item.id);
            if(userController != null) {
                // Players with money return to normal. Players in NoMoney state are greyed out and
                // lose their card display only outside Sit-n-Go; in Sit-n-Go they are left as they
                // are.
                if(userController.playerState != PlayerState.NoMoney) {
                    userController.SetUserToNormal();    
                }
                else {
                    if(Provider.Instance.ApplicationManager.currentRoom != CurrentRoom.SitnGo) {
                        userController.SetUserToGrayScale();

                        // The card set that gets hidden is chosen by pokerType. Any value other
                        // than "texas" or "omaha" hides no cards.
                        if(Singleton<PlayerHolder>.Instance.pokerType == "texas") {
                            userController.EnableTexasCards(false);
                        }
                        else if(Singleton<PlayerHolder>.Instance.pokerType == "omaha") {
                            userController.EnableOmahaCards(false);
                        }
                    }
                }
                // The user shape is disabled for every controller found, whatever its state.
                userController.DisableUserShape();
            }
        }
    }

    /// <summary>
    /// After the delay, moves the winner phase to the table-reset step.
    /// </summary>
    private IEnumerator SetToDefault(float delay) {
        yield return new WaitForSeconds(delay);
        SingletonCustom<RoomGameManager>.Instance.SetWinnerPart(WinnerCheckState.TableToDafault);
    }

    /// <summary>
    /// Sit-n-Go results are stored and shown only while the application is in the Room state;
    /// otherwise the event is dropped. During SHOWDOWN the popup waits 5 seconds so the showdown
    /// stays visible; in any other round it opens at once.
    /// </summary>
    public void SetSitNGoWinner(SitNGoWinner winner) {
        if(Provider.Instance.ApplicationManager.state == ApplicationState.Room) {
            Debug.LogError("SitNGo roiund:" + Singleton<PlayerHolder>.Instance.gameInfo.round);
            Singleton<PlayerHolder>.Instance.AddSNGWinner(winner);
            if(Singleton<PlayerHolder>.Instance.gameInfo.round == "SHOWDOWN") {
                StartCoroutine(ShowSitNGoWinnerWithTiming(5));
            }
            else {
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SNG_Winner);
            }
        }
    }

    /// <summary>
    /// Clears userMove before the popup opens, so the user is no longer treated as the one to act.
    /// </summary>
    public IEnumerator ShowSitNGoWinnerWithTiming(float time) {
        yield return new WaitForSeconds(time);
        SingletonCustom<RoomGameManager>.Instance.userMove = false;
        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SNG_Winner);
    }

    /// <summary>
    /// After the delay, resets all cards and removes the room buttons block.
    /// </summary>
    private IEnumerator TableToDefault(float delay) {
        yield return new WaitForSeconds(delay);

        SingletonCustom<RoomGameManager>.Instance.AllCardTodefaults();
        RoomButtonsController.Instance.DisableBlock();
    }

    /// <summary>
    /// Stops every coroutine started on this handler: Flop animations, the three winner timers,
    /// delayed Sit-n-Go popups, delayed seat resets and WaitAndStop. State changes those coroutines
    /// had not yet reached never happen; for example, winnerState is not moved to WinnerShowEnd.
    /// </summary>
    public void StopAllIEnumerator() {
        StopAllCoroutines();
    }

    /// <summary>
    /// Updates the money of any seated player who buys in. For the local user it also updates the
    /// balance, the rebuy button and the NoMoney state.
    /// </summary>
    public void BuyInEvent(BuyInEventObject obj) {
        UserViewController controller = SingletonCustom<RoomGameManager>.Instance.GetController(obj.playerId);
        if(controller != null) {
            controller.UpdateMoney(obj.buyIn);
            if(controller.userId == Singleton<PlayerHolder>.Instance.userInfo.id) {
                Provider.Instance.EventManager.UpdateBallance(obj.balance);
                // Chips are read after UpdateMoney above, so the rebuy decision uses the value
                // taken after the buy-in was applied.
                decimal playerMoney = SingletonCustom<RoomGameManager>.Instance.GetUserChips();

                Singleton<PlayerHolder>.Instance.userInfo.balance = obj.balance;

                decimal roomMaxBuy = Singleton<PlayerHolder>.Instance.roomInfo.maxBuyIn;

                // This is the inverse of the winner-event test. With maxBuyIn 1000 and smallBet
                // 10, 991 chips hide rebuy and 990 show it.
                if(playerMoney > roomMaxBuy - Singleton<PlayerHolder>.Instance.gameInfo.smallBet) {
                    SingletonCustom<RoomGameManager>.Instance.SetRebuyButton(false);
                }
                else {
                    SingletonCustom<RoomGameManager>.Instance.SetRebuyButton(true);
                }
                // A buy-in lifts a broke user back to SitIn; every other state is kept.
                if(Singleton<PlayerHolder>.Instance.userState == UserState.NoMoney) {
                    Singleton<PlayerHolder>.Instance.userState = UserState.SitIn;
                }
            }
        }
    }

    /// <summary>
    /// Animates a gift from the sender's id to the receiving player's seat.
    /// </summary>
    public void SetInboxEvent(InBoxEventData data) {        
        SingletonCustom<RoomGameManager>.Instance.MoveGift(data.value.sender.id, data.playerId, data.value.gift.pic);
    }

    public void SetCommunityCardsEvent(CommunityCardsEventObject obj) {
        
    }

    /// <summary>
    /// The fold message is sent first, then the player's chips are moved to the bank.
    /// </summary>
    public void SetFoldEvent(FoldEventObject obj) {
        Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.Fold, obj.playerId));
        SingletonCustom<RoomGameManager>.Instance.MoveFromUserToBank(obj.playerId);
    }

    /// <summary>
    /// The blind type is inferred, not sent: when userSequence is empty the blind is announced as
    /// small, otherwise as big.
    /// </summary>
    public void SetBlindEvent(BlindEventObject obj) {
        if(SingletonCustom<RoomGameManager>.Instance.userSequence.Count == 0) {
            Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.SmallBlind, obj.playerId, obj.amount));
        }
        else {
            Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.BigBlind, obj.playerId, obj.amount));
        }

    }

    /// <summary>
    /// Starts a new hand: rebuilds the player list and the taken-seat count from the event,
    /// announces the dealer, and stores the game id and small bet that the turn handler uses for
    /// slider minimums.
    /// </summary>
    public void SetDealEvent(DealEventObject obj) {
        Singleton<PlayerHolder>.Instance.gameInfo.players.Clear();
        Singleton<PlayerHolder>.Instance.gameInfo.takenPlaces = 0;      

        string anteStr = string.Empty;
        // The ante text is added only for a positive ante; otherwise the chat line ends after the
        // new-game text.
        if(obj.ante > 0) {
            anteStr = "Ante is " + obj.ante;
        }

        Provider.Instance.EventManager.SendChatMsg(new ChatData("<b>New Game Started. </b>" + anteStr, TextColor.yellow));

        foreach(RoomUser item in obj.players) {
            Singleton<PlayerHolder>.Instance.gameInfo.players.Add(item);

            // Only players whose status is "player" count as taken places; other statuses are
            // listed but not counted.
            if(item.state.status == "player") {
                Singleton<PlayerHolder>.Instance.gameInfo.takenPlaces++;
            }
        }

        foreach(RoomUser item in Singleton<PlayerHolder>.Instance.gameInfo.players) {
            // Both "dealer" and "dealer_SB" positions get the dealer message. If several entries
            // match, each is announced.
            if(item.state.position == "dealer" || item.state.position == "dealer_SB") {
                Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.Diller, item.id));
            }
            SingletonCustom<RoomGameManager>.Instance.UpdateUserStatus(item);
        }
        Singleton<PlayerHolder>.Instance.gameInfo.gameId = obj.gameId;
        Singleton<PlayerHolder>.Instance.gameInfo.smallBet = obj.smallBet;

        SingletonCustom<RoomGameManager>.Instance.lastMoneyData = new decimal(0);
    }

    /// <summary>
    /// Removes a leaving player from the list and the table. Each level of the list check guards
    /// the next, so a missing gameInfo or player list skips everything, including LeaveUser.
    /// </summary>
    public void SetLeaveRoom(LeaveRoomEventObject obj) {
        if(Singleton<PlayerHolder>.Instance.gameInfo != null) {
            if(Singleton<PlayerHolder>.Instance.gameInfo.players != null) {
                if(Singleton<PlayerHolder>.Instance.gameInfo.players.Count > 0) {
                    foreach(RoomUser item in Singleton<PlayerHolder>.Instance.gameInfo.players) {
                        if(item.id == obj.playerId) {
                            // Removing from a list during foreach would make the next iteration
                            // throw, so the loop breaks right after the removal.
                            Singleton<PlayerHolder>.Instance.gameInfo.players.Remove(item);

                            if(Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.SitnGo) {
                                if(obj.playerId != Singleton<PlayerHolder>.Instance.userInfo.id) {
                                    // In Sit-n-Go, another player leaving mid-hand (any round
                                    // other than START_GAME or END_GAME) shows the free seat count
                                    // after removal; 6 places with 4 players left shows 2.
                                    if(Singleton<PlayerHolder>.Instance.gameInfo != null && Singleton<PlayerHolder>.Instance.gameInfo.round != "END_GAME" && Singleton<PlayerHolder>.Instance.gameInfo.round != "START_GAME") {
                                        if(Provider.Instance.ApplicationManager.state == ApplicationState.Room) {
                                            Singleton<PopupViewManager>.Instance.ViewSitnGoMessage(Singleton<PlayerHolder>.Instance.roomInfo.maxPlaces - Singleton<PlayerHolder>.Instance.gameInfo.players.Count);
                                        }
                                    }
                                }
                            }
                            break;
                        }
                    }

                    // CheckPlayerCount runs only when the list had players, but LeaveUser runs
                    // whenever the list exists, even if the id was not found.
                    SingletonCustom<RoomGameManager>.Instance.CheckPlayerCount();
                }
                SingletonCustom<RoomGameManager>.Instance.LeaveUser(obj.playerId);
            }
        }
    }

    /// <summary>
    /// A player already in the list, matched by id text, is ignored entirely: no sound, no seat and
    /// no gifts.
    /// </summary>
    public void SetInEvent(SetInEventObject obj) {
        if(!ContainUser(obj.player.id.ToString())) {

            Singleton<AudioManager>.Instance.PlaySFX_WithoutStop(AudioClipName.NewPlayer,0);
            Singleton<PlayerHolder>.Instance.gameInfo.players.Add(obj.player);            

            if(Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.SitnGo) {
                // A Sit-n-Go table that becomes full clears earlier Sit-n-Go winners and their
                // popup, before the remaining seat count (then 0) is shown.
                if(Singleton<PlayerHolder>.Instance.roomInfo.maxPlaces - Singleton<PlayerHolder>.Instance.gameInfo.players.Count == 0) {
                    Singleton<PlayerHolder>.Instance.GetWinners.Clear();
                    Singleton<PopupViewManager>.Instance.DestroyWinner();
                }
                
                if(Provider.Instance.ApplicationManager.state == ApplicationState.Room) {
                    Singleton<PopupViewManager>.Instance.ViewSitnGoMessage(Singleton<PlayerHolder>.Instance.roomInfo.maxPlaces - Singleton<PlayerHolder>.Instance.gameInfo.players.Count);
                }
            }

            SingletonCustom<RoomGameManager>.Instance.SitDownUser(obj.player);

            // Once every place is taken, the Play button is hidden.
            if(Singleton<PlayerHolder>.Instance.roomInfo.maxPlaces == Singleton<PlayerHolder>.Instance.gameInfo.players.Count) {
                RoomButtonsController.Instance.HideButton(RoomButtonName.Play);
            }
            if(obj.playerId == Singleton<PlayerHolder>.Instance.userInfo.id) {
                // The event balance is converted with Convert.ToDecimal before use, and only for
                // the local user's own sit-in.
                Provider.Instance.EventManager.UpdateBallance(Convert.ToDecimal(obj.balance));
                Singleton<PlayerHolder>.Instance.userInfo.balance = Convert.ToDecimal(obj.balance);
            }
            if(obj.player.inbox.Count > 0) {
                // Each inbox entry is a JSON string read into InboxGift. Only entries of type
                // "gift" are animated, with -1 as the sender id.
                foreach(string item in obj.player.inbox) {
                    InboxGift inboxGift = JsonReader.Deserialize<InboxGift>(item);
                    if(inboxGift != null) {
                        if(inboxGift.type == "gift") {
                            SingletonCustom<RoomGameManager>.Instance.MoveGift(-1, obj.player.id, inboxGift.gift.pic);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Compares ids by their string form. An empty list returns false without looping.
    /// </summary>
    private bool ContainUser(string userId) {
        bool contains = false;
        if(Singleton<PlayerHolder>.Instance.gameInfo.players.Count > 0) {
            foreach(RoomUser item in Singleton<PlayerHolder>.Instance.gameInfo.players) {
                if(item.id.ToString() == userId) {
                    contains = true;
                    break;
                }
            }
        }
        return contains;
    }

    /// <summary>
    /// The error popup opens only when the event reports failure; a successful result does nothing.
    /// </summary>
    public void SetInError(SetInErrorObject obj) {
        if(!obj.success) {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SitDownError);
        }
    }

    /// <summary>
    /// In Sit-n-Go, a stop that arrives while a result is being shown is deferred to WaitAndStop
    /// until the display ends. All other stops are handled at once.
    /// </summary>
    public void SetStopPlayingEvent(StopPlayingEventObject obj) {
        if(Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.SitnGo  && SingletonCustom<RoomGameManager>.Instance.winnerState != WinnerState.None) {
            StartCoroutine(WaitAndStop(obj));
        }
        else {
            Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.StopPlaying, obj.playerId));
            if(obj.playerId == Singleton<PlayerHolder>.Instance.userInfo.id) {
                Provider.Instance.EventManager.UpdateBallance(obj.balance);
                Singleton<PopupViewManager>.Instance.ClosePlayerChat();
                // Clearing playerController makes later null checks in the turn and winner
                // handlers treat the user as having no seat.
                SingletonCustom<RoomGameManager>.Instance.playerController = null;
            }
            if(Singleton<PlayerHolder>.Instance.gameInfo != null) {
                if(Singleton<PlayerHolder>.Instance.gameInfo.players != null) {
                    // Everything below runs only when the player list had entries before removal.
                    // With an empty list, the local user's seats are not reset and userState is
                    // not set to Room.
                    if(Singleton<PlayerHolder>.Instance.gameInfo.players.Count > 0) {
                        foreach(RoomUser item in Singleton<PlayerHolder>.Instance.gameInfo.players) {
                            if(item.id == obj.playerId) {
                                Singleton<PlayerHolder>.Instance.gameInfo.players.Remove(item);
                                break;
                            }
                        }



                        // In Sit-n-Go, a started game shows 0 free seats. A game not yet started
                        // shows maxPlaces minus players, and only while the application is in the
                        // Room state.
                        if(Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.SitnGo) {
                            if(SingletonCustom<RoomGameManager>.Instance.gameIsStarted) {
                                Singleton<PopupViewManager>.Instance.ViewSitnGoMessage(0);
                            }
                            else {
                                if(Provider.Instance.ApplicationManager.state == ApplicationState.Room) {
                                    Singleton<PopupViewManager>.Instance.ViewSitnGoMessage(Singleton<PlayerHolder>.Instance.roomInfo.maxPlaces - Singleton<PlayerHolder>.Instance.gameInfo.players.Count);
                                }
                            }
                        }
                        else {
                            // In a regular room, the wait list is disabled when exactly one seat
                            // is free, for example 8 players at 9 places.
                            if(Singleton<PlayerHolder>.Instance.roomInfo.maxPlaces - Singleton<PlayerHolder>.Instance.gameInfo.players.Count == 1) {
                                Singleton<RightUIController>.Instance.DisableWaitList();
                            }
                        }

                        SingletonCustom<RoomGameManager>.Instance.CheckPlayerCount();
                        if(obj.playerId == Singleton<PlayerHolder>.Instance.userInfo.id) {
                            Singleton<PlayerHolder>.Instance.userInfo.balance = obj.balance;
                            Singleton<RightUIController>.Instance.StopGame();
                            SingletonCustom<LeftUIController>.Instance.DisableAllCheckboxes();
                            int maxPl = Singleton<PlayerHolder>.Instance.roomInfo.maxPlaces;
                            // mask maps each index from 0 to maxPlaces minus 1 to a slot in
                            // placesGame. Only slots whose view has userId 0, which are the empty
                            // seats, are reset.
                            int[] mask = SingletonCustom<RoomGameManager>.Instance.mask.GetMask(maxPl);
                            for(int i = 0; i < maxPl; i++) {
                                UserViewController userView = SingletonCustom<RoomGameManager>.Instance.placesGame[mask[i]].rootObject.GetComponent<UserViewController>();
                                if(userView.userId == 0) {
                                    if(Provider.Instance.ApplicationManager.currentRoom != CurrentRoom.SitnGo) {
                                        userView.gameObject.SetActive(true);
                                        userView.SetPlaceTodefault();
                                    }
                                    else {
                                        // In Sit-n-Go, empty seats are hidden once the game has
                                        // started and shown before it starts.
                                        if(SingletonCustom<RoomGameManager>.Instance.gameIsStarted) {
                                            userView.gameObject.SetActive(false);
                                        }
                                        else {
                                            userView.gameObject.SetActive(true);
                                        }

                                        if(Singleton<PlayerHolder>.Instance.roomInfo.gameType == MP_GAME_TYPE.MP_POKER_SITNGO.ToString()) {
                                            // During SHOWDOWN or RIVER of a Sit-n-Go game type,
                                            // the seat reset is delayed 3 seconds on this handler,
                                            // and continue skips the immediate reset.
                                            if(Singleton<PlayerHolder>.Instance.gameInfo.round == "SHOWDOWN" || Singleton<PlayerHolder>.Instance.gameInfo.round == "RIVER") {
                                                StartCoroutine(userView.WaitAndSetPlaceToDefault(3f));
                                                continue;
                                            }
                                        }
                                        userView.SetPlaceTodefault();                                        
                                    }
                                }
                            }
                            SingletonCustom<RoomGameManager>.Instance.SetRebuyButton(false);

                            RoomButtonsController.Instance.DisableBlock();
                            SingletonCustom<RoomGameManager>.Instance.DisableAllUI();
                            SingletonCustom<RoomGameManager>.Instance.StopGiftMove();
                            // The local user ends in the Room state, which the round, winner and
                            // sit-in checks use to tell spectators from seated users.
                            Singleton<PlayerHolder>.Instance.userState = UserState.Room;

                        }
                        else {
                            // When another player stops and only one player remains, sit-out is
                            // disabled unless the local user already chose to sit out next round.
                            if(Singleton<PlayerHolder>.Instance.gameInfo.players.Count == 1) {
                                if(SingletonCustom<RoomGameManager>.Instance.playerController != null) {
                                    if(SingletonCustom<RoomGameManager>.Instance.playerController.playerState != PlayerState.SitOutNextRound) {
                                        SingletonCustom<LeftUIController>.Instance.DisableSitout();
                                    }
                                }
                            }
                        }
                    }
                }
            }            
        }
    }

    /// <summary>
    /// Waits, checking every frame, until winnerState becomes WinnerShowEnd, which SetWinnerShowEnd
    /// sets after its delay. If no result is showing at the start, it continues at once. It then
    /// runs the same removal and seat handling as the immediate path.
    /// </summary>
    IEnumerator WaitAndStop(StopPlayingEventObject obj) {
        if(SingletonCustom<RoomGameManager>.Instance.winnerState != WinnerState.None) {
            while(SingletonCustom<RoomGameManager>.Instance.winnerState != WinnerState.WinnerShowEnd) {
                yield return new WaitForEndOfFrame();
            }
        }
        Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.StopPlaying, obj.playerId));
        if(obj.playerId == Singleton<PlayerHolder>.Instance.userInfo.id) {
            Provider.Instance.EventManager.UpdateBallance(obj.balance);
            Singleton<PopupViewManager>.Instance.ClosePlayerChat();
        }
        if(Singleton<PlayerHolder>.Instance.gameInfo != null) {
            if(Singleton<PlayerHolder>.Instance.gameInfo.players != null) {
                if(Singleton<PlayerHolder>.Instance.gameInfo.players.Count > 0) {
                    // As in the immediate path, the loop breaks right after Remove so the
                    // enumerator is never advanced over a changed list.
                    foreach(RoomUser item in Singleton<PlayerHolder>.Instance.gameInfo.players) {
                        if(item.id == obj.playerId) {
                            Singleton<PlayerHolder>.Instance.gameInfo.players.Remove(item);
                            break;
                        }
                    }
                    if(Provider.Instance.ApplicationManager.currentRoom == CurrentRoom.SitnGo) {
                        if(SingletonCustom<RoomGameManager>.Instance.gameIsStarted) {
                            Singleton<PopupViewManager>.Instance.ViewSitnGoMessage(0);
                        }
                        else {
                            if(Provider.Instance.ApplicationManager.state == ApplicationState.Room) {
                                Singleton<PopupViewManager>.Instance.ViewSitnGoMessage(Singleton<PlayerHolder>.Instance.roomInfo.maxPlaces - Singleton<PlayerHolder>.Instance.gameInfo.players.Count);
                            }
                        }
                    }
                    else {
                        if(Singleton<PlayerHolder>.Instance.roomInfo.maxPlaces - Singleton<PlayerHolder>.Instance.gameInfo.players.Count == 1) {
                            Singleton<RightUIController>.Instance.DisableWaitList();
                        }
                    }

                    SingletonCustom<RoomGameManager>.Instance.CheckPlayerCount();
                    if(obj.playerId == Singleton<PlayerHolder>.Instance.userInfo.id) {
                        Singleton<PlayerHolder>.Instance.userInfo.balance = obj.balance;
                        Singleton<RightUIController>.Instance.StopGame();
                        SingletonCustom<LeftUIController>.Instance.DisableAllCheckboxes();
                        int maxPl = Singleton<PlayerHolder>.Instance.roomInfo.maxPlaces;
                        int[] mask = SingletonCustom<RoomGameManager>.Instance.mask.GetMask(maxPl);
                        for(int i = 0; i < maxPl; i++) {
                            UserViewController userView = SingletonCustom<RoomGameManager>.Instance.placesGame[mask[i]].rootObject.GetComponent<UserViewController>();
                            if(userView.userId == 0) {
                                if(Provider.Instance.ApplicationManager.currentRoom != CurrentRoom.SitnGo) {
                                    userView.gameObject.SetActive(true);

                                }
                                else {
                                    if(SingletonCustom<RoomGameManager>.Instance.gameIsStarted) {
                                        userView.gameObject.SetActive(false);
                                    }
                                    else {
                                        userView.gameObject.SetActive(true);
                                    }

                                    // The delayed seat reset applies only to the Sit-n-Go game
                                    // type during SHOWDOWN or RIVER; other empty seats are reset
                                    // at once.
                                    if(Singleton<PlayerHolder>.Instance.roomInfo.gameType == MP_GAME_TYPE.MP_POKER_SITNGO.ToString()) {
                                        if(Singleton<PlayerHolder>.Instance.gameInfo.round == "SHOWDOWN" || Singleton<PlayerHolder>.Instance.gameInfo.round == "RIVER") {
                                            StartCoroutine(userView.WaitAndSetPlaceToDefault(3f));
                                            continue;
                                        }
                                    }
                                    userView.SetPlaceTodefault();
                                }
                            }
                        }

                        SingletonCustom<RoomGameManager>.Instance.SetRebuyButton(false);

                        SingletonCustom<RoomGameManager>.Instance.DisableAllUI();
                        SingletonCustom<RoomGameManager>.Instance.StopGiftMove();
                        // As in the immediate path, the local user returns to the Room state after
                        // the seats and controls are cleared.
                        Singleton<PlayerHolder>.Instance.userState = UserState.Room;

                    }
                    else {
                        if(Singleton<PlayerHolder>.Instance.gameInfo.players.Count == 1) {
                            if(SingletonCustom<RoomGameManager>.Instance.playerController != null) {
                                if(SingletonCustom<RoomGameManager>.Instance.playerController.playerState != PlayerState.SitOutNextRound) {
                                    SingletonCustom<LeftUIController>.Instance.DisableSitout();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Passes the wait list data on unchanged.
    /// </summary>
    public void InitWaitList(UpdateWaitListData data) {
        Provider.Instance.EventManager.SendInitWaitList(data);
    }

    /// <summary>
    /// Null chat data is dropped; anything else is forwarded as is.
    /// </summary>
    public void GetChatMessage(ChatMessageData data) {
        if(data != null) {
            Provider.Instance.EventManager.GetChatMsg(data);
        }
    }
}
