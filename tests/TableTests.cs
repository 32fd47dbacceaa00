// The table: the Room view and its popups, driven as the Player drives
// them (console commands on the names a person reads on the screen), with the server stand-in's
// bots. Every test leaves its table at the end and puts the server's table timing back.
using System.Globalization;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestHost;

public class TableTests : IDisposable
{
    const string Starter = "R1000";      // Texas Starter: 6 seats, bot at place 0 (Seat2), big blind 20, buy-in 400–4000
    const string OmahaStarter = "R2000"; // the same for omaha
    const string Quiet = "R1040";        // Texas Quiet: 6 seats, nobody, big blind 50, buy-in 1000–10000
    const string Duel = "R1050";         // Texas Duel: 2 seats, both taken by bots
    const string SitAndGo = "R1080";     // Texas Sit&Go: 2 seats, one bot, fee 100, stack 1500

    static ServerState S => TestHost.Server.State;
    static RoomGameManager Table => SingletonCustom<RoomGameManager>.Instance;
    static PlayerHolder PlayerHolder => Singleton<PlayerHolder>.Instance;
    static UserViewController MySeat => Table.playerController;

    readonly List<MessageData> moves = new();
    readonly List<ChatData> dealer = new();
    readonly TimeSpan[] timing;
    readonly int sngBlindHands;

    public TableTests()
    {
        timing = new[] { S.HandPause, S.BotThinkTime, S.HandStartDelay, S.StreetPause, S.TurnTimeout };
        sngBlindHands = S.SngBlindHands;
        S.HandPause = TimeSpan.FromSeconds(3);
        S.BotThinkTime = TimeSpan.FromSeconds(0.3);
        S.HandStartDelay = TimeSpan.FromSeconds(0.3);
        S.StreetPause = TimeSpan.FromSeconds(0.2);
    }

    public void Dispose()
    {
        if (PlayerHolder.userInfo != null && Me is Server.User u) S.LeaveTables(u);
        (S.HandPause, S.BotThinkTime, S.HandStartDelay, S.StreetPause, S.TurnTimeout) = (timing[0], timing[1], timing[2], timing[3], timing[4]);
        S.SngBlindHands = sngBlindHands;
    }

    // ---------- the jobs ----------

    [Fact]
    public void SitDown_BuyInBetweenTheRoomLimits_RebuyAndAutoRebuyAddChips()
    {
        S.FindRoom(Quiet).MaxBuyIn = 10030;             // a top off the room's 50 steps
        Join(Quiet);                                    // nobody else: no hand starts, so rebuys are allowed
        string seat = EmptySeat();
        Ok("click " + seat + "/Sit");
        Assert.True(TestHost.RunUntil(() => Active("SitIn/Amount") && TextOf("SitIn/Amount") != ""), TestHost.Screen());
        Assert.Equal(Money(1000), TextOf("SitIn/Min"));
        Assert.Equal(Money(10030), TextOf("SitIn/Max"));
        Assert.Equal(Money(10000), TextOf("SitIn/Amount"));  // opens at the last whole step under the top
        Ok("slide BuyInSlider 0");
        Assert.Equal(Money(1000), TextOf("SitIn/Amount"));
        Ok("click More");
        Assert.Equal(Money(1050), TextOf("SitIn/Amount"));
        decimal balance = PlayerHolder.userInfo.balance;
        Ok("click BuyIn");

        Assert.True(TestHost.RunUntil(() => MySeat != null && TextOf(seat + "/Stack") == Stack(1050)), TestHost.Screen());
        Assert.Equal(PlayerHolder.userInfo.userName.Split(' ')[0], TextOf(seat + "/Name"));
        Assert.Equal(balance - 1050, PlayerHolder.userInfo.balance);
        Assert.Equal(balance - 1050, Me.Balance);
        Assert.Null(EmptySeatOrNull());                 // seated: the empty seats go away

        Ok("click TopUp");                              // rebuy: the same popup, from one big blind up
        Assert.True(TestHost.RunUntil(() => Active("SitIn/Amount") && TextOf("SitIn/Amount") != ""), TestHost.Screen());
        Ok("slide BuyInSlider 0");
        Ok("click More");
        Assert.Equal(Money(100), TextOf("SitIn/Amount"));
        Ok("click BuyIn");
        Assert.True(TestHost.RunUntil(() => TextOf(seat + "/Stack") == Stack(1150)), TestHost.Screen());
        Assert.Equal(balance - 1150, PlayerHolder.userInfo.balance);

        Ok("toggle AutoRebuy");
        Assert.Equal(1, PlayerPrefs.GetInt("AutoreBuy"));
        Assert.True(Table.GetAutoRebuy());              // what the end of a hand asks when the stack is short
        Assert.True(TestHost.RunUntil(() => TextOf(seat + "/Stack") == Stack(10030)), TestHost.Screen());
        Assert.Equal(balance - 10030, Me.Balance);
        S.FindRoom(Quiet).MaxBuyIn = 10000;
    }

    [Fact]
    public void PlayHand_EachActionReachesTheServer_PreselectedActionAndShowdown()
    {
        Join(Starter);
        SitDown("Seat3");

        // The first turn: blinds posted, own cards face up, only the actions the server allows.
        Assert.True(TestHost.RunUntil(MyTurn, 30), TestHost.Screen());
        Assert.Contains(moves, m => m.message == IncommingMessage.SmallBlind);
        Assert.Contains(moves, m => m.message == IncommingMessage.BigBlind);
        foreach (GameObject card in MySeat.texasCards)
        {
            Assert.True(card.activeInHierarchy);
            Assert.NotNull(Table.GetCard(card.GetComponent<Image>().sprite.name));   // a face, e.g. ACE_SPADES
        }
        Assert.True(Active("GameUI/Fold") && Active("GameUI/AllIn"));
        Assert.False(Active("GameUI/Bet"));            // preflop there is a bet to call or check
        Assert.NotEqual(Active("GameUI/Check"), Active("GameUI/Call"));
        int Line(string start) => dealer.FindIndex(c => c.text.Replace("<b>", "").StartsWith(start));
        Assert.True(Line("GameID: ") < Line("New Game Started.") && Line("New Game Started.") < Line("made Small Blind")
            && Line("made Small Blind") < Line("made Big Blind"), string.Join("\n", dealer.Select(c => c.name + " " + c.text)));
        // The turn's countdown: the last-seconds sound waits for the last 5 seconds of the turn.
        var audio = Singleton<AudioManager>.Instance;
        AudioClip lastSeconds = audio.audioClip[(int)AudioClipName.Mp_poker_SecondsLeft];
        Assert.True(TestHost.RunUntil(() => audio.GetComponentsInChildren<AudioSource>().Any(a => a.clip == lastSeconds)), TestHost.Screen());
        Assert.InRange(MySeat.timer.fillAmount * PlayerHolder.roomInfo.autoFold, 0, 5);

        // Every action once: the table shows it (seat label, dealer chat) after the server's event.
        var todo = new List<string> { "Check", "Call", "Bet", "Raise", "Pot", "HalfPot", "Fold" };
        var deadline = DateTime.Now.AddSeconds(150);
        while (todo.Count > 0 && DateTime.Now < deadline)
        {
            if (!TestHost.RunUntil(MyTurn, 30)) break;
            string action = todo.FirstOrDefault(Allowed) ?? (Active("GameUI/Check") ? "Check" : "Call");
            Act(action);
            todo.Remove(action);
        }
        Assert.Empty(todo);

        // A pre-selected action answers the next turn by itself; check/call down to the showdown.
        string game = NewHand();
        int start = dealer.Count, auto = 0;
        bool Won() => dealer.Skip(start).Any(c => c.text.StartsWith("wins "));
        while (!Won())
        {
            Assert.True(TestHost.RunUntil(() => Active("WaitUI") || MyTurn() || Won(), 20), TestHost.Screen());
            if (MyTurn()) Act(Active("GameUI/Check") ? "Check" : "Call");
            else if (Active("WaitUI"))
            {
                int before = moves.Count;
                Ok("click AutoCall");
                Assert.Equal(CheckBoxState.Call, Singleton<CheckBoxController>.Instance.checkBoxState);
                Assert.True(TestHost.RunUntil(() => Mine(before).Any() || Won(), 20), TestHost.Screen());
                if (Mine(before).Any()) auto++;
            }
        }
        Assert.True(auto > 0, "no pre-selected action was sent");
        Assert.Equal(game, PlayerHolder.gameInfo.gameId);
        Assert.True(Active("Seat2/Card1") && Active("Seat2/Card2"), TestHost.Screen());   // the showdown shows the bot's hand
        ChatData win = dealer.Last(c => c.text.StartsWith("wins "));
        var winner = win.name == TextOf("Seat3/Name") ? MySeat : Table.GetController(S.FindRoom(Starter).Seats[0].User.Id);
        Assert.True(TestHost.RunUntil(() => winner.GetUserStack() == S.FindRoom(Starter).SeatOf(winner.userId).Stack, 10));
        Assert.NotEqual(game, NewHand());               // and the next hand starts

        // All-in last: it may end the test's stack.
        Assert.True(TestHost.RunUntil(MyTurn, 30), TestHost.Screen());
        Act("AllIn");
    }

    [Fact]
    public void SitOutAndBack_ShowMuck_StandUp_WaitingList_Leave()
    {
        Join(Starter);
        SitDown("Seat3");
        Assert.True(TestHost.RunUntil(() => Active("SitOut"), 20), TestHost.Screen());
        Ok("toggle SitOut");
        Assert.True(TestHost.RunUntil(() => S.FindRoom(Starter).SeatOf(PlayerHolder.userInfo.id).Status.StartsWith("sitout")), TestHost.Screen());
        Assert.True(TestHost.RunUntil(() => MySeat.playerState == PlayerState.SitOut || MySeat.playerState == PlayerState.SitOutNextRound));
        Ok("toggle SitOut");
        Assert.True(TestHost.RunUntil(() => !S.FindRoom(Starter).SeatOf(PlayerHolder.userInfo.id).Status.StartsWith("sitout")), TestHost.Screen());

        Ok("toggle ShowMuck");
        Assert.Equal(1, PlayerPrefs.GetInt("ShowMuck"));
        Assert.True(Table.showMuck);

        decimal balance = Me.Balance;
        Ok("click StandUp");
        Assert.True(TestHost.RunUntil(() => PlayerHolder.userState == UserState.Room && Active("Seat3/Sit")), TestHost.Screen());
        Assert.True(Me.Balance > balance);   // the stack went back
        Assert.True(Active("RoomButtons/Play"));

        Ok("click Leave");
        Assert.True(TestHost.RunUntil(() => Provider.Instance.ApplicationManager.state == ApplicationState.Lobby && Table == null && TestHost.Shows("Lobby")), TestHost.Screen());
        Assert.True(TestHost.RunUntil(() => PlayerHolder.userInfo.balance == Me.Balance));

        // A full table offers the waiting list, behind another player who waits already.
        int ahead = S.FindRoom(Starter).Seats[0].User.Id;
        Control("/control/wait_list?userId=" + ahead + "&roomId=" + Duel);
        Provider.Instance.ConnectionManager.GetJoinRoom(Duel, "", "poker");
        Assert.True(TestHost.RunUntil(() => Table != null && Table.roomIsInit && Active("RoomButtons/JoinWL")), TestHost.Screen());
        Ok("click JoinWaitList");
        Assert.True(TestHost.RunUntil(() => TextOf("YourPosition") == "YOUR POSITION NUMBER: 2" && Active("RoomButtons/LeaveWL")), TestHost.Screen());
        Assert.Contains(PlayerHolder.userInfo.id, S.FindRoom(Duel).WaitingList);

        // Back at the table after a lost connection, the kept place moves up when the player ahead leaves the list.
        Control("/control/close?userId=" + PlayerHolder.userInfo.id + "&code=0");
        AssertPopup("Disconnect");
        Ok("click Disconnect/Reconnect");
        Assert.True(TestHost.RunUntil(TestHost.StartScreenShown), TestHost.Screen());
        Provider.Instance.ConnectionManager.GetJoinRoom(Duel, "", "poker");
        Assert.True(TestHost.RunUntil(() => Table != null && Table.roomIsInit && TextOf("YourPosition") == "YOUR POSITION NUMBER: 2" && Active("RoomButtons/LeaveWL")), TestHost.Screen());
        Control("/control/wait_list?userId=" + ahead + "&roomId=" + Duel + "&leave=1");
        Assert.True(TestHost.RunUntil(() => TextOf("WaitingPlayers") == "WAITING PLAYERS: 1" && TextOf("YourPosition") == "YOUR POSITION NUMBER: 1"), TestHost.Screen());
        Ok("click LeaveWaitList");
        Assert.True(TestHost.RunUntil(() => Active("RoomButtons/JoinWL") && !TestHost.Shows("YourPosition")), TestHost.Screen());
        Assert.DoesNotContain(PlayerHolder.userInfo.id, S.FindRoom(Duel).WaitingList);
    }

    [Fact]
    public void Chat_DealerLog_PlayerChat_Lock_Block_HandRankings_FeltAndLogo()
    {
        S.TurnTimeout = TimeSpan.FromSeconds(1);          // nobody acts for the test's seat
        S.BotThinkTime = TimeSpan.FromSeconds(60);        // the bot's turn, where the seat menu works, lasts
        Join(Starter);
        SitDown("Seat3");
        string name = TextOf("Seat3/Name");
        Assert.True(TestHost.RunUntil(() => dealer.Any(c => c.text == "made Big Blind"), 20), TestHost.Screen());
        Ok("click DealerChat");
        Assert.True(Shown("DillerChat"));
        Assert.Contains("made Big Blind", TextOf("DillerChat/Log/Text"));

        Ok("click Chat");
        Assert.True(Shown("PlayerChat"));
        Ok("type PlayerChat/Input hello table");
        Ok("click Quick1");
        Assert.Equal("hello table Good luck!", TextOf("PlayerChat/Input"));
        Ok("click PlayerChat/Send");
        Assert.True(TestHost.RunUntil(() => dealer.Any(c => c.name == name && c.text == "hello table Good luck!")), TestHost.Screen());
        Assert.True(Active("Seat3/Player/Says"));   // the seat's chat bubble

        Ok("click LockChat");
        Assert.True(Table.LockChat);
        Assert.False(Active("Chat/ChatOn"));
        Ok("click Chat");                                   // refused while locked
        Assert.False(Shown("PlayerChat"));
        Ok("click LockChat");
        Assert.False(Table.LockChat);

        Ok("click Hands");
        Assert.True(TestHost.RunUntil(() => TestHost.Shows("HandRankings")));
        Assert.Contains("Royal Flush", TextOf("HandRankings/Rankings"));
        Ok("click CloseHandRankings");
        Assert.True(TestHost.RunUntil(() => !TestHost.Shows("HandRankings")));

        Assert.Equal("FELT_GREEN", Felt());
        Ok("toggle Felt3");
        Assert.Equal("FELT_RED", Felt());
        Assert.Equal(2, PlayerPrefs.GetInt("FeltSkin"));
        Ok("toggle Logo2");
        Assert.Equal(1, PlayerPrefs.GetInt("Skin"));

        int bot = S.FindRoom(Starter).Seats[0].User.Id;
        Assert.True(TestHost.RunUntil(() => !RoomButtonsController.Instance.blockClick, 20));   // the seat menu is blocked on one's turn
        Ok("click Seat2/Options");
        Ok("click Seat2/OptionsMenu/Block");
        Assert.True(TestHost.RunUntil(() => Singleton<DirectoryHolder>.Instance.userData.ignored.Any(i => i.id == bot.ToString())), TestHost.Screen());
        // A tap anywhere closes the seat menu 0.3 s later (UserMenuController.Update reads Input.touchCount).
        Assert.True(TestHost.RunUntil(() => Active("Seat2/Options"), 5), "the seat menu stays open after a click (no touch seen):\n" + TestHost.Screen());
        Assert.True(TestHost.RunUntil(() => !RoomButtonsController.Instance.blockClick, 20));
        Ok("click Seat2/Options");
        Ok("click Seat2/OptionsMenu/Unblock");
        Assert.True(TestHost.RunUntil(() => !Singleton<DirectoryHolder>.Instance.userData.ignored.Any(i => i.id == bot.ToString())), TestHost.Screen());
    }

    [Fact]
    public void RoomMessages_ParkedWhileTheTableOpens_KeepTheServersOrder()
    {
        TestHost.LoginAsGuest();
        Provider.Instance.EventManager.OnSendChatMsg += (s, c) => dealer.Add(c);
        Server.User bot = S.FindRoom(Starter).Seats[0].User;
        string Chat(string text) => System.Text.Json.JsonSerializer.Serialize(new
        {
            target = "room_" + Starter, eventType = "RoomEvent", index = 0, timestamp = "0", data = new
            {
                events = new[] { new { target = "room_" + Starter, eventType = "ChatMessageEvent", index = 0, timestamp = "0",
                    data = new { message = text, playerName = bot.Name, playerId = bot.Id, roomId = Starter, playerRole = "user" } } },
            },
        });
        bool sent = false;
        Provider.Instance.EventManager.OnShowRoom += () =>   // the table opens: the first one waits for it
        {
            if (!sent) Singleton<StompMessageHandler>.Instance.RoomMessage(Chat("first"));
            sent = true;
        };
        Provider.Instance.ConnectionManager.GetJoinRoom(Starter, "", "poker");
        Assert.True(TestHost.RunUntil(() => Table != null && Table.roomIsInit), TestHost.Screen());
        Assert.True(sent);
        Singleton<StompMessageHandler>.Instance.RoomMessage(Chat("second"));  // the next one, right after
        Assert.True(TestHost.RunUntil(() => dealer.Count(c => c.name == bot.Name) == 2), TestHost.Screen());
        Assert.Equal(new[] { "first", "second" }, dealer.Where(c => c.name == bot.Name).Select(c => c.text));
    }

    [Fact]
    public void RoomMenu_Opens_ItsClubsEntryOpensTheClubs()
    {
        Join(Starter);
        Ok("click TableMenu");
        Assert.True(Active("RoomMenu/SettingsPanel") && Active("SettingsPanel/ExitTable"), TestHost.Screen());
        Ok("click SettingsPanel/Clubs");
        AssertPopup("ProClubManager_StartPage");
        Assert.False(Active("RoomMenu/SettingsPanel"));
    }

    [Fact]
    public void SitAndGoResult_ShowsPlaceAndPrize()
    {
        S.HandPause = TimeSpan.FromSeconds(2);
        S.SngBlindHands = 1;                              // blinds double every hand
        Join(SitAndGo, "sitngo");
        Assert.Equal("Waiting for 1 players\nGame will start when table is full", TextOf("SitnGoMessage/Message").Replace("\r", ""));
        string seat = EmptySeat();
        Ok("click " + seat + "/Sit");
        Assert.True(TestHost.RunUntil(() => Active("SitInSitnGo/Amount") && TextOf("SitInSitnGo/Amount") != ""), TestHost.Screen());
        Assert.Equal(Money(100), TextOf("SitInSitnGo/Amount"));
        Ok("click BuyIn");
        Assert.True(TestHost.RunUntil(() => MySeat != null, 10), TestHost.Screen());

        // All-in every turn until the Sit&Go is decided.
        var deadline = DateTime.Now.AddSeconds(120);
        while (!TestHost.Shows("SNG_Winner") && DateTime.Now < deadline)
        {
            TestHost.RunUntil(() => MyTurn() || TestHost.Shows("SNG_Winner"), 20);
            if (MyTurn()) Act("AllIn");
        }
        Assert.True(TestHost.RunUntil(() => TextOf("SNG_Winner/Place") is string t && t != ""), TestHost.Screen());
        bool first = TextOf("SNG_Winner/Place") == "The 1 place in Sit'N'Go";
        if (!first) Assert.Equal("The 2nd place in Sit'N'Go", TextOf("SNG_Winner/Place"));
        Assert.Equal(PlayerHolder.userInfo.userName.Split(' ')[0], TextOf("SNG_Winner/WinnerName"));
        Assert.Equal(Provider.Instance.Helper.ConvertMoney(first ? "200" : "0", MoneyDisplayMode.MODE_SHORT_CUT, 1) + " Chips", TextOf("SNG_Winner/Prize"));
        Ok("click SNG_Winner/Close");                     // the winner leaves for the lobby, the second stays to watch
        Assert.True(TestHost.RunUntil(() => !TestHost.Shows("SNG_Winner") && (first ? TestHost.Shows("Lobby") : Table != null && PlayerHolder.userState == UserState.Room)), TestHost.Screen());
        if (first) return;

        // The second comes back for the next one; the bot leaves it, so the test's player wins and leaves for the lobby.
        var room = S.FindRoom(SitAndGo);
        Seat bot = room.Seats.First(s => s != null && s.IsBot);
        Ok("click Leave");
        Assert.True(TestHost.RunUntil(() => TestHost.Shows("Lobby") && Table == null), TestHost.Screen());
        Provider.Instance.ConnectionManager.GetJoinRoom(SitAndGo, "", "sitngo");
        Assert.True(TestHost.RunUntil(() => Table != null && Table.roomIsInit && TestHost.Shows("Room")), TestHost.Screen());
        Ok("click " + EmptySeat() + "/Sit");
        Assert.True(TestHost.RunUntil(() => Active("SitInSitnGo/Amount") && TextOf("SitInSitnGo/Amount") != ""), TestHost.Screen());
        Ok("click BuyIn");
        Assert.True(TestHost.RunUntil(() => MySeat != null && room.SngRunning, 20), TestHost.Screen());
        Control("/control/leave_tables?userId=" + bot.User.Id);
        lock (room.Lock) room.Seats[bot.PlaceId] = new Seat { User = bot.User, PlaceId = bot.PlaceId, Stack = room.StartStack };   // seated again, as the server seeds it
        Assert.True(TestHost.RunUntil(() => TextOf("SNG_Winner/Place") == "The 1 place in Sit'N'Go"), TestHost.Screen());
        Ok("click SNG_Winner/Close");
        Assert.True(TestHost.RunUntil(() => !TestHost.Shows("SNG_Winner") && TestHost.Shows("Lobby") && Table == null), TestHost.Screen());
    }

    [Fact]
    public void SitAndGoMessage_GoesWithTheTable()
    {
        Join(SitAndGo, "sitngo");
        Assert.True(TestHost.Shows("SitnGoMessage"), TestHost.Screen());
        Ok("click Leave");
        Assert.True(TestHost.RunUntil(() => TestHost.Shows("Lobby") && Table == null), TestHost.Screen());
        Assert.False(TestHost.Shows("SitnGoMessage"), TestHost.Screen());
    }

    [Fact]
    public void Jackpot_WonRightAfterAHand_ShowsTheJackpotPopup()
    {
        Join(Starter);
        SitDown("Seat3");
        int me = PlayerHolder.userInfo.id;
        bool Won() => moves.Any(m => m.message == IncommingMessage.Winner && m.userId == me);
        var deadline = DateTime.Now.AddSeconds(90);
        while (!Won() && DateTime.Now < deadline)
        {
            // Raise or bet a third of the stack: the bot folds its weak hands.
            if (!TestHost.RunUntil(() => MyTurn() || Won(), 30) || Won()) break;
            if (Active("GameUI/Raise") || Active("GameUI/Bet"))
            {
                string action = Active("GameUI/Raise") ? "Raise" : "Bet";
                Ok("click " + action);
                Ok("slide " + action + "Slider 0.3");
                Ok("click Do" + action);
                Assert.True(TestHost.RunUntil(() => !MyTurn(), 10));
            }
            else Act(Active("GameUI/Check") ? "Check" : "Call");
        }
        Assert.True(Won(), "no hand won");
        // The jackpot goes to the hand just won: the server's JackpotEvent, before the hand's end.
        decimal balance = S.FindUser(me).Balance;
        Control("/control/jackpot?userId=" + me + "&amount=5000");
        // The popup reads the winners of the hand (RoomGameManager.winners), which every RoundEvent clears:
        // the hand's END_GAME must come after the JackpotEvent, not in the WinnerEvent's batch.
        Winner winner = null;
        Assert.True(TestHost.RunUntil(() => (winner = Table.winners?.FirstOrDefault(w => w.playerId == me) ?? winner) != null && TextOf("JackpotWinner/Winner") == TextOf("Seat3/Name"), 10), "no jackpot popup:\n" + TestHost.Screen());
        Assert.Equal(balance + 5000, S.FindUser(me).Balance);
        Assert.Equal(Provider.Instance.Helper.ConvertMoney("5000", MoneyDisplayMode.MODE_SHORT), TextOf("JackpotWinner/Amount"));
        for (int i = 0; i < winner.comboCards.Length; i++)
            Assert.Equal(winner.comboCards[i], Find("JackpotWinner/Cards/Card" + (i + 1)).GetComponent<Image>().sprite.name);
        Ok("click JackpotWinner/Close");
        Assert.True(TestHost.RunUntil(() => !TestHost.Shows("JackpotWinner")));
    }

    // ---------- the rules the table rests on ----------

    [Fact]
    public void Rules_CardsChipsSeatsSlidersAndPreselection()
    {
        Join(OmahaStarter);
        // Cards: every server name maps to its own sprite source; a bad name gives none.
        var names = new HashSet<string>();
        foreach (string suit in new[] { "SPADES", "CLUBS", "DIAMONDS", "HEARTS" })
            foreach (string rank in new[] { "TWO", "THREE", "FOUR", "FIVE", "SIX", "SEVEN", "EIGHT", "NINE", "TEN", "JACK", "QUEEN", "KING", "ACE" })
                names.Add(Table.GetCardSprite(rank + "_" + suit).name);
        Assert.Equal(52, names.Count);
        Assert.Null(Table.GetCard("ACE_STARS"));
        Assert.Equal("10♥", Provider.Instance.Helper.ConvertCardsNameToSymbol("TEN_HEARTS"));
        GameObject board = Table.communityCards[0];
        RoomHelper.Instance.ChangeCard(board, Table.GetCard("KING_CLUBS"));
        Assert.Equal("KING_CLUBS", board.GetComponent<Image>().sprite.name);
        RoomHelper.Instance.CardToDafault(board);
        Assert.Equal("CARD_BACK", board.GetComponent<Image>().sprite.name);

        // Chips: greedy over 10, 20, 40, 100, 200, 400, 1000, …
        var holder = new GameObject("holder");
        Table.VievChips(holder, 130);
        Assert.Equal(3, holder.transform.childCount);

        // The pot: bets added to it sum up, and its chips are drawn anew for the sum (one 200 chip).
        Table.SetShapeData(100);
        Table.AddShapeData(40);
        Table.AddShapeData(60);
        Assert.Equal(200, Table.GetShapeData());
        Assert.Equal(Money(200), TextOf("Board/Pot/PotAmount"));
        Assert.True(TestHost.RunUntil(() => Table.bankChips.transform.childCount == 1), TestHost.Screen());
        Table.SetShape(false);

        // Seats: the place → seat mask of a 6-seat table, and 4 face cards per omaha seat.
        Assert.Equal(new[] { 1, 2, 3, 5, 6, 7 }, Table.mask.GetMask(6).Take(6));
        Assert.Equal(4, MySeatOrAny().omahaCards.Length);

        // Bet slider: from the big blind to the stack, in half big blind steps.
        SitDown("Seat3");
        var slider = Singleton<SliderDataController>.Instance;
        slider.SetSliderState(SliderState.Bet);
        slider.Init();
        slider.SetData(0.37f);
        decimal step = PlayerHolder.gameInfo.smallBet / 2;
        Assert.Equal(0, slider.amount % step);
        Assert.InRange(slider.amount, PlayerHolder.gameInfo.smallBet, MySeat.GetUserStack());
        slider.SetData(1f);
        Assert.Equal(MySeat.GetUserStack(), slider.amount);
        // A raise from a last raise off the steps (25) never goes under it.
        slider.SetSliderState(SliderState.Raise);
        slider.SetMinAmount(25);
        slider.SetMaxAmount(MySeat.GetUserStack());
        slider.Init();
        slider.SetData(0.001f);
        Assert.Equal(25, slider.amount);

        // Pre-selection: one box at a time, a second click clears it.
        Assert.True(TestHost.RunUntil(() => Active("WaitUI"), 30), TestHost.Screen());
        var boxes = Singleton<CheckBoxController>.Instance;
        boxes.AllToDefault();
        Ok("click AutoFold");
        Assert.Equal(CheckBoxState.Fold, boxes.checkBoxState);
        Ok("click AutoCheckFold");
        Assert.Equal(CheckBoxState.ChkFd, boxes.checkBoxState);
        Ok("click AutoCheckFold");
        Assert.Equal(CheckBoxState.None, boxes.checkBoxState);
    }

    // ---------- helpers ----------

    /// <summary>Logs in as a new guest and opens the table as its lobby row does.</summary>
    void Join(string roomId, string game = "poker")
    {
        TestHost.LoginAsGuest();
        Provider.Instance.EventManager.OnMessage += (s, m) => moves.Add(m);
        Provider.Instance.EventManager.OnSendChatMsg += (s, c) => dealer.Add(c);
        Provider.Instance.ConnectionManager.GetJoinRoom(roomId, "", game);
        Assert.True(TestHost.RunUntil(() => Table != null && Table.roomIsInit && TestHost.Shows("Room")), TestHost.Screen());
    }

    /// <summary>Takes that seat with the popup's default buy-in.</summary>
    static void SitDown(string seat)
    {
        Ok("click " + seat + "/Sit");
        Assert.True(TestHost.RunUntil(() => Active("SitIn/Amount") && TextOf("SitIn/Amount") != ""), TestHost.Screen());
        Ok("click BuyIn");
        Assert.True(TestHost.RunUntil(() => MySeat != null), TestHost.Screen());
    }

    static readonly IncommingMessage[] Moves = { IncommingMessage.Fold, IncommingMessage.Check, IncommingMessage.Call, IncommingMessage.Bet, IncommingMessage.Raise, IncommingMessage.AllIn };

    /// <summary>The own moves recorded since that index.</summary>
    IEnumerable<MessageData> Mine(int since) => moves.Skip(since).Where(m => m.userId == PlayerHolder.userInfo.id && Moves.Contains(m.message));

    /// <summary>The last turn given is the test's and it has not moved since; the buttons are up.</summary>
    bool MyTurn()
    {
        int turn = moves.FindLastIndex(m => m.message == IncommingMessage.NextPlayer);
        return turn >= 0 && moves[turn].userId == PlayerHolder.userInfo.id && !Mine(turn).Any()
            && Table.userMove && Active("GameUI") && !Active("RaisePanel") && !Active("BetPanel");
    }

    static bool Allowed(string action) => action switch
    {
        "Check" or "Call" or "Raise" or "Bet" => Active("GameUI/" + action),
        "Pot" => Active("GameUI/Bet") && Table.GetShapeData() > 0 && MySeat.GetUserStack() > Table.GetShapeData(),
        "HalfPot" => Active("GameUI/Bet") && Table.GetShapeData() > 0 && MySeat.GetUserStack() > Table.GetShapeData() / 2,
        _ => Active("GameUI/Fold"),
    };

    /// <summary>One move as a person makes it; returns when the table shows it.</summary>
    void Act(string action)
    {
        int before = moves.Count;
        decimal stack = MySeat.GetUserStack(), pot = Table.GetShapeData();
        IncommingMessage expected;
        switch (action)
        {
            case "Bet":
            case "Raise":
                Ok("click " + action);
                Assert.True(Active(action + "Panel"));
                Ok("slide " + action + "Slider 0.5");
                Ok("slide " + action + "Slider 0");            // the minimum: the bot keeps calling
                Assert.Equal(Money(Singleton<SliderDataController>.Instance.amount), TextOf(action + "Amount"));
                Ok("click Do" + action);
                expected = action == "Bet" ? IncommingMessage.Bet : IncommingMessage.Raise;
                break;
            case "Pot":
            case "HalfPot":
                Ok("click Bet");
                Assert.True(Active("PotPanel"), TestHost.Screen());
                Ok("click Bet" + action);
                expected = IncommingMessage.Bet;
                break;
            default:
                Ok("click " + action);
                expected = (IncommingMessage)Enum.Parse(typeof(IncommingMessage), action);
                break;
        }
        Assert.True(TestHost.RunUntil(() => Mine(before).Any(m => m.message == expected), 10),
            action + " not shown:\n" + TestHost.Screen());
        string label = expected == IncommingMessage.AllIn ? "All in" : expected.ToString();
        Assert.Contains(dealer, c => c.name == TextOf(MySeat.name + "/Name") && c.text.StartsWith(label));
        if (moves.Skip(before).Any(m => m.message == IncommingMessage.Winner)) return;   // the move ended the hand at once
        Assert.Equal(label, TextOf(MySeat.name + "/LastAction/Text"));
        if (expected == IncommingMessage.Bet)
        {
            decimal put = Mine(before).First(m => m.message == expected).amount;
            decimal want = action == "Pot" ? pot : action == "HalfPot" ? pot / 2 : put;
            Assert.Equal(want, put);
            Assert.Equal(stack - put, MySeat.GetUserStack());
        }
    }

    /// <summary>Checks or calls through the running hand, then returns the next hand's game id.</summary>
    string NewHand()
    {
        string old = PlayerHolder.gameInfo.gameId;
        bool Dealt() => PlayerHolder.gameInfo.gameId != old && PlayerHolder.userState == UserState.Play;
        while (!Dealt())
        {
            Assert.True(TestHost.RunUntil(() => Dealt() || MyTurn(), 30), TestHost.Screen());
            if (!Dealt()) Act(Active("GameUI/Check") ? "Check" : "Call");
        }
        return PlayerHolder.gameInfo.gameId;
    }

    static UserViewController MySeatOrAny() => MySeat ?? Table.places.First();

    /// <summary>The first seat offering its Sit button.</summary>
    static string EmptySeat() => EmptySeatOrNull() ?? throw new Xunit.Sdk.XunitException("no free seat:\n" + TestHost.Screen());

    static string EmptySeatOrNull() => Enumerable.Range(1, 9).Select(i => "Seat" + i).FirstOrDefault(s => Active(s + "/Sit"));

    static void Ok(string command) => Assert.Equal("", TestHost.Do(command));

    static string Money(decimal amount) => Provider.Instance.Helper.ConvertMoney(amount.ToString(CultureInfo.InvariantCulture), MoneyDisplayMode.MODE_FLOAT);

    static string Stack(decimal amount) => Provider.Instance.Helper.ConvertMoney(amount.ToString(CultureInfo.InvariantCulture), MoneyDisplayMode.MODE_SHORT_CUT);

    static string Felt() => Find("Table/Felt").GetComponent<SpriteRenderer>().sprite.name;

    static bool Shown(string name) => Find(name).GetComponent<CanvasGroup>().alpha == 1;

    /// <summary>The active object whose hierarchy path ends with that path, or null.</summary>
    static GameObject Find(string path)
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (!t.gameObject.activeInHierarchy) continue;
            string p = t.name;
            for (Transform up = t.parent; up != null; up = up.parent) p = up.name + "/" + p;
            if (p == path || p.EndsWith("/" + path)) return t.gameObject;
        }
        return null;
    }

    static bool Active(string path) => Find(path) != null;


    /// <summary>The text shown by that active object, or null when it is not shown.</summary>
    static string TextOf(string path) => Find(path) is GameObject go ? go.GetComponent<Text>()?.text ?? go.GetComponent<InputField>()?.text : null;
}
