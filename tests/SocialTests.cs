// Social jobs (buddies, gifts, chips, profiles, leaderboards, 1-vs-1, notifications), driven as the
// Player drives them: console commands on the client, control endpoints for the bot's side.
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestHost;

/// <summary>
/// xUnit builds a new instance for each test, so the constructor and Dispose bracket every test:
/// the constructor records the server's hand delay and existing rooms, and Dispose puts both back
/// and takes the player off any table.
/// </summary>
public class SocialTests : IDisposable
{
    /// <summary>
    /// Every test and helper reads and changes this one shared server state, so anything a test
    /// alters must be undone in Dispose or later tests see it.
    /// </summary>
    static ServerState S => TestHost.Server.State;
    /// <summary>
    /// Hand start delay as it was before the test, written back in Dispose.
    /// </summary>
    readonly TimeSpan handStartDelay;
    /// <summary>
    /// Ids of the rooms present before the test; Dispose removes every room not in this set.
    /// </summary>
    readonly HashSet<string> roomsBefore;

    public SocialTests()
    {
        // ToHashSet copies the keys now, so tables added later by the test are not in the
        // snapshot.
        roomsBefore = S.Rooms.Keys.ToHashSet();
        // No hand starts at the social test tables unless a test asks for one: during a hand
        // popups wait for the player's move and messages go to the dealer chat.
        handStartDelay = S.HandStartDelay;
        // One hour is far longer than any wait here (15 seconds by default, 30 at most), so no
        // hand can start during a test that does not lower it.
        S.HandStartDelay = TimeSpan.FromHours(1);
    }

    public void Dispose()
    {
        // Runs even when the test changed the delay itself, as the announcement test does.
        S.HandStartDelay = handStartDelay;
        // Leaving is skipped when no user is logged in, on the client or on the server side.
        if (Singleton<PlayerHolder>.Instance.userInfo != null && Me != null) S.LeaveTables(Me);
        // The tables made here leave the lobby again (other tests click its newest row).
        foreach (var id in S.Rooms.Keys.Where(id => !roomsBefore.Contains(id)).ToList())
            S.Rooms.TryRemove(id, out _);
    }

    // ---------- Buddies ----------

    [Fact]
    public void BuddyRequestFromSeatMenu_BotAcceptsOrRefuses()
    {
        // Each test logs in afresh as a guest, so Me is a new user with no buddies, gifts or
        // achievements.
        TestHost.LoginAsGuest();
        // Two bots are seated; the test reads them from seats 0 and 1, where the table puts its
        // bots.
        var room = NewTable(bots: 2).room;
        SitAt(room);
        var accepting = room.Seats[0].User;
        var refusing = room.Seats[1].User;
        // SeatOf gives the name of the seat's game object, which prefixes every path inside that
        // seat.
        string seat = SeatOf(accepting.Id);
        OpenSeatMenu(seat);
        Click(seat + "/OptionsMenu/AddBuddy");
        // This message appears as soon as the request is sent, before the bot has answered.
        WaitFor(() => TextOn("Message") == "Poker Buddy Added!");
        Assert.Contains(BotLog(accepting), l => l.Contains("buddy_request from " + Me.Id));
        Click("Close");

        // The bot's answer comes through the control endpoint, not through the client.
        Control($"/control/bot/buddy_accept?bot={accepting.Id}&from={Me.Id}");
        WaitFor(() => TestHost.Shows("Buddy_Notification") && TestHost.Shows("Accepted"));
        Assert.Contains("accepted", TextOn("Message"));
        // Acceptance shows on the server's own buddy list, not only in the popup.
        Assert.Contains(accepting.Id, Me.BuddyIds);
        Click("Close");

        // The other bot refuses.
        seat = SeatOf(refusing.Id);
        // The seat name is looked up again because the second bot sits elsewhere.
        OpenSeatMenu(seat);
        Click(seat + "/OptionsMenu/AddBuddy");
        WaitFor(() => TextOn("Message") == "Poker Buddy Added!");
        Click("Close");
        // Refusing must leave the server list without this bot, checked below.
        Control($"/control/bot/buddy_refuse?bot={refusing.Id}&from={Me.Id}");
        WaitFor(() => TestHost.Shows("Declined"));
        Assert.Contains("declined", TextOn("Message"));
        Assert.DoesNotContain(refusing.Id, Me.BuddyIds);
    }

    [Fact]
    public void BotBuddyRequest_AcceptedInThePopup()
    {
        TestHost.LoginAsGuest();
        // This bot sits at no table; its request reaches the player on the start screen.
        var bot = S.CreateBot("Bot Request");
        Control($"/control/bot/buddy_request?bot={bot.Id}&to={Me.Id}");
        WaitFor(() => TestHost.Shows("Buddy_Request"));
        // The popup shows only the first word of the sender's name, "Bot" from "Bot Request".
        Assert.Equal("Bot", TextOn("SenderName"));
        Click("AcceptBuddy");
        // Both sides must agree: the server lists the bot as a buddy and the bot logged the
        // acceptance.
        WaitFor(() => Me.BuddyIds.Contains(bot.Id) && BotLog(bot).Any(l => l.Contains("buddy_accepted by " + Me.Id)));
        // The client reloads its user data: the buddy is in its list.
        WaitFor(() => Singleton<DirectoryHolder>.Instance.userData.blist.Contains(bot.Id));

        // Within the minute, a second sender's repeated request is refused without a popup.
        var other = S.CreateBot("Bot Again");
        // The first request from this bot opens a popup, which the test leaves open.
        Control($"/control/bot/buddy_request?bot={other.Id}&to={Me.Id}");
        WaitFor(() => TestHost.Shows("Buddy_Request"));
        // The same sender again shortly after is answered with a refusal, which the bot's log
        // shows.
        Control($"/control/bot/buddy_request?bot={other.Id}&to={Me.Id}");
        WaitFor(() => BotLog(other).Any(l => l.Contains("buddy_refused by " + Me.Id)));
    }

    [Fact]
    public void DeleteBuddyFromSeatMenu()
    {
        TestHost.LoginAsGuest();
        var (_, bot) = NewTable();
        // The link is made only on the server, so the client must reload its user data before its
        // list holds the bot.
        MakeBuddies(Me, bot);
        Provider.Instance.ConnectionManager.GetUserData();
        WaitFor(() => Singleton<DirectoryHolder>.Instance.userData.blist.Contains(bot.Id));
        SitAt(S.TableOf(bot));
        string seat = SeatOf(bot.Id);
        OpenSeatMenu(seat);
        // For a player who is already a buddy the menu offers no AddBuddy button.
        Assert.False(TestHost.Shows("AddBuddy"));
        Click(seat + "/OptionsMenu/RemoveBuddy");
        // The delete must reach both the server's list and the bot's log.
        WaitFor(() => !Me.BuddyIds.Contains(bot.Id) && BotLog(bot).Any(l => l.Contains("buddy_delete by " + Me.Id)));
        // The client's list follows after it reloads.
        WaitFor(() => !Singleton<DirectoryHolder>.Instance.userData.blist.Contains(bot.Id));
    }

    [Fact]
    public void BlockAndForgiveInChat_FromSeatMenu()
    {
        TestHost.LoginAsGuest();
        var (_, bot) = SitAtNewTable();
        string seat = SeatOf(bot.Id);
        OpenSeatMenu(seat);
        Click(seat + "/OptionsMenu/Block");
        // The client keeps ignored ids as strings, hence the ToString comparison.
        WaitFor(() => Me.IgnoredIds.Contains(bot.Id) && Singleton<DirectoryHolder>.Instance.userData.ignored.Any(i => i.id == bot.Id.ToString()));
        // The menu shows Unblock once it is opened again; its button is pressed here.
        var menu = SingletonCustom<RoomGameManager>.Instance.GetController(bot.Id).GetComponentsInChildren<UserMenuController>(true)[0];
        // Invoking onClick directly presses Unblock without reopening the menu first.
        ButtonIn(menu, "Unblock").onClick.Invoke();
        WaitFor(() => !Me.IgnoredIds.Contains(bot.Id) && !Singleton<DirectoryHolder>.Instance.userData.ignored.Any(i => i.id == bot.Id.ToString())
            && BotLog(bot).Any(l => l.Contains("forgiven by " + Me.Id)));
    }

    [Fact]
    public void ProfileBuddiesTab_ListsBuddiesWithPaging()
    {
        TestHost.LoginAsGuest();
        // Two-digit names (Pal01 to Pal12) keep the expected order below: Pal01 first, Pal11 and
        // Pal12 on the second page.
        for (int i = 1; i <= 12; i++) MakeBuddies(Me, S.CreateBot("Pal" + i.ToString("00")));
        Click("Header/Profile");
        WaitFor(() => TestHost.Shows("ProfileRoot") && TestHost.Shows("Balance"));
        Click("Tabs/Buddies");
        // A full first page has ten rows, Buddy1 to Buddy10.
        WaitFor(() => TestHost.Shows("Buddy10"));
        Assert.Equal("Pal01", TextOn("Buddy1/Name"));
        Click("NextBuddies");
        // With 12 buddies and ten per page the second page has 2 rows, so Buddy3 is absent.
        WaitFor(() => TextOn("Buddy1/Name") == "Pal11" && !TestHost.Shows("Buddy3"));
        Assert.Equal("Pal12", TextOn("Buddy2/Name"));
        // The wait below only passes if Next on the last page stays there, so that one Previous
        // returns to the first page.
        Click("NextBuddies");
        Click("PreviousBuddies");
        WaitFor(() => TextOn("Buddy1/Name") == "Pal01" && TestHost.Shows("Buddy10"));
    }

    [Fact]
    public void JoinBuddyTable_FromJoinBuddie()
    {
        TestHost.LoginAsGuest();
        var (room, bot) = NewTable();
        MakeBuddies(Me, bot);
        // The buddy list shows only tables the lobby has loaded.
        Click("TexasHoldem");
        // The room list must be loaded before going back, since the buddy frame names the buddy's
        // table.
        WaitFor(() => Singleton<DirectoryHolder>.Instance.allRooms != null && TestHost.Shows("Lobby"));
        Click("Back");
        WaitFor(TestHost.StartScreenShown);
        Click("Buddies");
        WaitFor(() => TestHost.Shows("BuddieFrame(Clone)"));
        // As in the request popup, only the first word of the bot's name is shown.
        Assert.Equal(bot.Name.Split(' ')[0], TextOn("BuddyName"));
        Assert.Equal(room.Name, TextOn("RoomName"));
        // The bot is the only player at its table, so the count is 1.
        Assert.Contains("IN THE GAME: <color=white>1", TextOn("FriendCount"));
        // Clicking the frame joins the buddy's table.
        Click("BuddieFrame(Clone)");
        WaitFor(() => InRoom(room.Id));

        // The state of several users is asked in one request.
        var other = S.CreateBot("Bot Other");
        string answer = null;
        // The ids go as separate arguments and one answer covers them all.
        Provider.Instance.ConnectionManager.CheckBuddyState(r => answer = r, bot.Id.ToString(), other.Id.ToString());
        WaitFor(() => answer != null);
        // The trailing comma keeps an id such as 12 from matching inside 123.
        Assert.Contains("\"id\":" + bot.Id + ",", answer);
        Assert.Contains("\"id\":" + other.Id + ",", answer);
    }

    // ---------- Gifts and chips ----------

    [Fact]
    public void GiftShop_ListsByCategory_SendsToSeatedPlayer()
    {
        TestHost.LoginAsGuest();
        var (_, bot) = SitAtNewTable();
        string seat = SeatOf(bot.Id);
        OpenSeatMenu(seat);
        Click(seat + "/OptionsMenu/Gift");
        // A full page of the gift shop shows ten gifts, Gift1 to Gift10.
        WaitFor(() => TestHost.Shows("Gift10"));
        var tabs = UnityEngine.Object.FindObjectsOfType<GlobalGiftShopButton>().Where(b => b.gameObject.activeInHierarchy).ToList();
        // One visible tab per distinct catalog category; both sides are sorted so tab order does
        // not matter.
        Assert.Equal(S.GiftCatalog.Select(g => g.Category).Distinct().OrderBy(c => c), tabs.Select(t => t.category).OrderBy(c => c));
        var flowers = S.GiftCatalog.Where(g => g.Category == "flowers").ToList();
        // The shop opens on the flowers category, whose first gift fills the first slot.
        Assert.Equal(flowers[0].Name, TextOn("Gift1/Name"));
        Click("NextGifts");
        // With, say, 14 flowers the second page starts at flowers[10] and shows four slots, so
        // Gift5 (14 minus 9) is absent; the category must hold more than ten gifts.
        WaitFor(() => TextOn("Gift1/Name") == flowers[10].Name && !TestHost.Shows("Gift" + (flowers.Count - 9)));

        // Category tabs are game objects named after their category.
        Click("drinks");
        var drinks = S.GiftCatalog.Where(g => g.Category == "drinks").ToList();
        // Drinks fit on one page: with 6 drinks, Gift7 is absent.
        WaitFor(() => TextOn("Gift1/Name") == drinks[0].Name && !TestHost.Shows("Gift" + (drinks.Count + 1)));
        decimal before = Me.Balance;
        Click("Gift1");
        WaitFor(() => BotLog(bot).Any(l => l.Contains("gift") && l.Contains(drinks[0].Name) && l.Contains("from " + Me.Id)));
        // The sender pays exactly the gift's catalog price.
        Assert.Equal(before - drinks[0].Price, Me.Balance);
        WaitFor(() => !TestHost.Shows("GiftsShop"));
        // The gift flies to the bot's seat and stays there.
        var controller = SingletonCustom<RoomGameManager>.Instance.GetController(bot.Id);
        // The gift's flight to the seat takes time, hence its own 10-second wait; one child under
        // giftPlace means it landed.
        WaitFor(() => controller.giftPlace.childCount == 1, 10);
    }

    [Fact]
    public void ReceivedGift_OpensNewGift_AcceptAndRefuseReachTheServer()
    {
        TestHost.LoginAsGuest();
        var bot = S.CreateBot("Bot Giver");
        var rose = S.GiftCatalog.First();
        // The control endpoint answers with JSON whose id is the gift send's key in GiftSends.
        int first = Control($"/control/bot/gift?bot={bot.Id}&to={Me.Id}&gift={rose.Id}").GetProperty("id").GetInt32();
        WaitFor(() => TestHost.Shows("NewGift"));
        Assert.Equal(rose.Name, TextOn("GiftName"));
        Assert.Equal("Bot Giver", TextOn("SenderName"));
        Click("AcceptGift");
        // Accepting must change the server's state, close the popup and be reported to the sender
        // bot.
        WaitFor(() => S.GiftSends[first].State == "accepted" && !TestHost.Shows("NewGift") && BotLog(bot).Any(l => l.Contains("gift_accepted " + first)));

        // No gift is named this time; only the refusal path is checked for it.
        int second = Control($"/control/bot/gift?bot={bot.Id}&to={Me.Id}").GetProperty("id").GetInt32();
        WaitFor(() => TestHost.Shows("NewGift"));
        Click("RefuseGift");
        WaitFor(() => S.GiftSends[second].State == "refused" && BotLog(bot).Any(l => l.Contains("gift_refused " + second)));
    }

    [Fact]
    public void FreeChips_WithinTheLimit_ThenLimitAndNotEnoughChips()
    {
        TestHost.LoginAsGuest();
        var bot = S.CreateBot("Bot Friend");
        MakeBuddies(Me, bot);
        OpenLeaderboard();
        // The leaderboard lists the bot because it is a buddy; its row carries the SendChips
        // button.
        var row = WaitForFrame(bot.Id);
        decimal myBalance = Me.Balance, botBalance = bot.Balance;
        ButtonIn(row, "SendChips").onClick.Invoke();
        WaitFor(() => TestHost.Shows("SendFreeChips"));
        Click("SendFreeChips");
        // The bot gains exactly FreeChipsAmount and its log records the sum.
        WaitFor(() => bot.Balance == botBalance + S.FreeChipsAmount && BotLog(bot).Any(l => l.Contains("chips " + S.FreeChipsAmount)));
        Assert.Equal(myBalance - S.FreeChipsAmount, Me.Balance);
        // The client's balance catches up with the server's after the send.
        WaitFor(() => Singleton<PlayerHolder>.Instance.userInfo.balance == Me.Balance);

        // Setting the counter to the limit triggers the limit message without sending many times.
        Me.FreeChipsSent = S.FreeChipsDailyLimit;
        ButtonIn(row, "SendChips").onClick.Invoke();
        WaitFor(() => TextOn("Message") == "Daily Limit Reached!");
        Click("Close");

        // The counter is reset so the next refusal can only come from the balance.
        Me.FreeChipsSent = 0;
        // The amount is the difference to 500, so a balance of 2000 gives -1500; invariant culture
        // writes the decimal point as a dot in the query.
        Control($"/control/user/chips?userId={Me.Id}&amount={(500 - Me.Balance).ToString(System.Globalization.CultureInfo.InvariantCulture)}");
        WaitFor(() => Singleton<PlayerHolder>.Instance.userInfo.balance == 500);
        ButtonIn(row, "SendChips").onClick.Invoke();
        WaitFor(() => TextOn("Message") == "You don't have enough chips!");
        // The balance stays 500, so nothing was sent.
        Assert.Equal(500, Me.Balance);
    }

    // ---------- Profile and leaderboards ----------

    [Fact]
    public void OwnProfile_TabsAndRename()
    {
        TestHost.LoginAsGuest();
        Click("Header/Profile");
        // A non-empty balance means the profile data has arrived.
        WaitFor(() => TestHost.Shows("ProfileRoot") && TextOn("Balance") != "");
        // The player's own profile offers BuyChips; another player's offers BuyChipsForPlayer
        // instead, as checked in the seat-menu profile test.
        Assert.True(TestHost.Shows("BuyChips") && !TestHost.Shows("BuyChipsForPlayer"));
        // A new guest has none of the achievements.
        Assert.Equal("0/" + S.Achievements.Count, TextOn("AchievementCount"));
        foreach (var (tab, page) in new[] { ("Achievements", "Achievements"), ("Gifts", "Gifts"), ("Buddies", "Buddies"), ("Profile", "Profile") })
        {
            Click("Tabs/" + tab);
            WaitFor(() => TestHost.Shows(page) && Shown("Pages/" + page));
            // Exactly one of the five pages is visible after each tab click, including
            // Combinations, which has no tab in this loop.
            Assert.Equal(1, new[] { "Profile", "Achievements", "Gifts", "Combinations", "Buddies" }.Count(p => Shown("Pages/" + p)));
        }
        // Do returns an empty string when the command works and text starting with "error" when it
        // is refused, as for another player's profile below.
        Assert.Equal("", TestHost.Do("type UserName Maverick"));
        WaitFor(() => Me.Name == "Maverick");
        // The new name reaches the start screen and the client's user info as well as the server.
        Assert.Equal("Maverick", StartScreenUserData.Instance.userName.text);
        Assert.Equal("Maverick", Singleton<PlayerHolder>.Instance.userInfo.userName);
        Click("Close");
        WaitFor(() => !TestHost.Shows("ProfileRoot"));
    }

    [Fact]
    public void MenuAchievements_OpensTheProfileOnItsTab_TheLoaderCloses()
    {
        TestHost.LoginAsGuest();
        Click("Menu/OpenGameMenu");
        Click("MenuAchievements");
        // The menu entry opens the profile directly on its achievements page.
        WaitFor(() => TestHost.Shows("ProfileRoot") && Shown("Pages/Achievements"));
        WaitFor(() => !TestHost.Shows("RequestLoader"));
    }

    [Fact]
    public void OtherPlayersProfile_FromTheSeatMenu()
    {
        TestHost.LoginAsGuest();
        var (_, bot) = SitAtNewTable();
        // The statistics are set on the server directly so the profile has known numbers to show.
        bot.Games = 12; bot.Wins = 5;
        Control($"/control/user/achievement?userId={bot.Id}&achievementId=2");
        var gifter = S.CreateBot("Gifter");
        // A gift sent and then accepted gives the bot exactly one gift on its profile.
        S.SendGift(gifter, bot, S.GiftCatalog.First(), out var send);
        S.AnswerGift(bot, send, true);
        string seat = SeatOf(bot.Id);
        OpenSeatMenu(seat);
        Click(seat + "/OptionsMenu/Profile");
        // HandsPlayed reading 12 shows that the bot's profile has loaded, not the player's own.
        WaitFor(() => TestHost.Shows("ProfileRoot") && TextOn("HandsPlayed") == "12" && TextOn("AchievementCount") != "");
        Assert.Equal("5", TextOn("HandsWon"));
        Assert.Equal("1/" + S.Achievements.Count, TextOn("AchievementCount"));
        Assert.True(TestHost.Shows("BuyChipsForPlayer") && !TestHost.Shows("BuyChips"));
        Assert.Equal(bot.Name, Singleton<PlayerHolder>.Instance.userProfile.info.name);
        Assert.Single(Singleton<PlayerHolder>.Instance.userProfile.gifts);
        // Renaming is refused on another player's profile.
        Assert.StartsWith("error", TestHost.Do("type UserName Maverick"));
        Assert.False(UnityEngine.Object.FindObjectOfType<Profile_Page>() == null);
        Click("Tabs/Gifts");
        WaitFor(() => Shown("Pages/Gifts") && !Shown("Pages/Profile"));
    }

    [Fact]
    public void Leaderboards_FriendsCountryWorld_PagingAndClose()
    {
        TestHost.LoginAsGuest();
        var pal = S.CreateBot("Bot Pal");
        MakeBuddies(Me, pal);
        OpenLeaderboard();
        var lb = SingletonCustom<LeaderBoardController>.Instance;
        // The friends board holds the player and the one buddy, two entries.
        WaitFor(() => lb.friendsLeaderboard.success && lb.friendsLeaderboard.top_chips_friends.Length == 2);
        // The player's own frame is filled with the player's id.
        Assert.Equal(Me.Id.ToString(), lb.playerFrame.user_id);
        Assert.Contains(lb.userList.frames, f => f.user_id == pal.Id.ToString());

        Click("Tabs/Country");
        WaitFor(() => lb.countryLeaderboard.success);
        Click("Tabs/World");
        // A filled first row shows that the list has been redrawn with world data.
        WaitFor(() => lb.worldLeaderboard.success && lb.userList.frames[0].user_id != "");
        // TopRows gives the rows the server is expected to send; only their count is compared.
        var world = S.TopRows(S.Users);
        Assert.Equal(world.Count, lb.worldLeaderboard.top_chips_world.Length);
        // Names are compared by their first word only, as other displays shorten them.
        Assert.Equal(lb.worldLeaderboard.top_chips_world[0].name.Split(' ')[0], lb.userList.frames[0].my_name.text.Split(' ')[0]);
        Assert.Equal("1", lb.userList.frames[0].level.text);

        Click("Next");
        // userIndex is the index of the entry in the last visible row and Next moves one row: with
        // 10 per page it goes from 9 to 10, and the last row then holds entry 10.
        WaitFor(() => !lb.userList.isMoving && lb.userIndex == lb.perPage);
        Assert.Equal(lb.worldLeaderboard.top_chips_world[lb.perPage].id.ToString(), lb.userList.frames[lb.userList.frames.Count - 1].user_id);
        Click("Previous");
        WaitFor(() => !lb.userList.isMoving && lb.userIndex == lb.perPage - 1);
        // At the first page userIndex stays at perPage minus 1.
        Click("Previous");                              // the first page is the end
        Assert.Equal(lb.perPage - 1, lb.userIndex);

        // Refreshes the server refuses (the session's token no longer valid) keep the friends
        // shown, and the arrows still page them.
        for (int i = 1; i <= 4; i++) MakeBuddies(Me, S.CreateBot("Bot Mate" + i));
        Click("Tabs/Friends");
        // A filled first row shows that the list has been redrawn with the six friends.
        WaitFor(() => lb.friendsLeaderboard.top_chips_friends.Length == 6 && lb.userList.frames[0].user_id != "");
        // The friends list is kept here to check the rows after the refused refreshes.
        var friends = lb.friendsLeaderboard.top_chips_friends;
        var me = Me;
        // The real token is saved so the finally block can restore it whatever fails.
        string token = me.CasinoToken;
        try
        {
            // ClientLog gathers the client's log while in scope and stops when disposed.
            using var log = new ClientLog();
            // Counts occurrences by splitting: two "Invalid token" texts give three parts, hence
            // minus one.
            int Refused() => log.Text.Split("Invalid token").Length - 1;
            me.CasinoToken = "expired";
            Click("Tabs/Country");
            // Each tab click makes one refresh, and each is refused.
            WaitFor(() => Refused() == 1);
            Click("Tabs/Friends");
            WaitFor(() => Refused() == 2);
        }
        finally { me.CasinoToken = token; }
        // Paging still works on the kept friends list.
        Click("Next");
        WaitFor(() => !lb.userList.isMoving && lb.userIndex == lb.perPage);
        // friends[perPage] must exist, so with six friends perPage is at most 5.
        Assert.Equal(friends[lb.perPage].id.ToString(), lb.userList.frames[lb.userList.frames.Count - 1].user_id);

        Click("Close");
        // Closing must also remove the leaderboard from the popup manager, not only hide it.
        WaitFor(() => !TestHost.Shows("Leaderboard") && !Singleton<PopupViewManager>.Instance.ContainPopup(WindowType.Leaderboard));
    }

    // ---------- 1-vs-1 ----------

    [Fact]
    public void Challenge_FromProfile_BotAccepts_BothAtANewTwoSeatTable()
    {
        TestHost.LoginAsGuest();
        var (room, bot) = SitAtNewTable();
        // Challenge sends the request and waits until the bot has it and the wait popup shows.
        Challenge(bot);
        Control($"/control/bot/challenge_accept?bot={bot.Id}&to={Me.Id}");
        // Any room counts, as long as it is not the starting table; moving tables may take up to
        // 30 seconds.
        WaitFor(() => InRoom(null) && Singleton<PlayerHolder>.Instance.roomInfo.roomId != room.Id, 30);
        var info = Singleton<PlayerHolder>.Instance.roomInfo;
        // The new table has two seats.
        Assert.Equal(2, info.maxPlaces);
        WaitFor(() => Singleton<PlayerHolder>.Instance.gameInfo.players.Any(p => p.id == bot.Id));
        // Server and client agree that the bot sits at the same table.
        Assert.Equal(info.roomId, S.TableOf(bot).Id);
        Assert.Contains(BotLog(bot), l => l.Contains("1x1_ready"));
    }

    [Fact]
    public void Challenge_BotRefuses_TheSenderIsTold()
    {
        TestHost.LoginAsGuest();
        var (_, bot) = SitAtNewTable();
        Challenge(bot);
        Control($"/control/bot/challenge_refuse?bot={bot.Id}&to={Me.Id}");
        // The refusal closes the waiting popup and opens a notification.
        WaitFor(() => TestHost.Shows("Buddy_Notification") && !TestHost.Shows("PvPGameRequest_Wait"));
        Assert.Contains("DECLINED", TextOn("Message"));
    }

    [Fact]
    public void BotChallenge_Accepted_BothAtANewTwoSeatTable()
    {
        TestHost.LoginAsGuest();
        var (room, bot) = SitAtNewTable();
        // This time the bot is the challenger.
        Control($"/control/bot/challenge?bot={bot.Id}&to={Me.Id}");
        WaitFor(() => TestHost.Shows("PvPGameRequest"));
        Click("AcceptChallenge");
        // Accepting moves the player off the starting table onto a new one, as in the reverse
        // case.
        WaitFor(() => InRoom(null) && Singleton<PlayerHolder>.Instance.roomInfo.roomId != room.Id, 30);
        Assert.Equal(2, Singleton<PlayerHolder>.Instance.roomInfo.maxPlaces);
        Assert.Contains(Singleton<PlayerHolder>.Instance.gameInfo.players, p => p.id == bot.Id);
        Assert.Equal(S.TableOf(bot).Id, Singleton<PlayerHolder>.Instance.roomInfo.roomId);
    }

    [Fact]
    public void BotChallenge_Ignored_TheBotIsTold()
    {
        TestHost.LoginAsGuest();
        // A bot with no table can still challenge.
        var bot = S.CreateBot("Bot Challenger");
        Control($"/control/bot/challenge?bot={bot.Id}&to={Me.Id}");
        WaitFor(() => TestHost.Shows("PvPGameRequest"));
        Click("IgnoreChallenge");
        // Ignoring is reported to the bot as a refusal and closes the popup.
        WaitFor(() => BotLog(bot).Any(l => l.Contains("1x1_refuse")) && !TestHost.Shows("PvPGameRequest"));
    }

    // ---------- Notifications ----------

    [Fact]
    public void ChipsReceived_NewChipsWithTheNewBalance()
    {
        TestHost.LoginAsGuest();
        var bot = S.CreateBot("Bot Generous");
        decimal before = Me.Balance;
        // The chips come from a bot, not from the player.
        Control($"/control/bot/chips?bot={bot.Id}&to={Me.Id}");
        WaitFor(() => TestHost.Shows("NewChips"));
        Assert.Equal("Bot", TextOn("SenderName"));
        Assert.NotEqual("", TextOn("Amount"));
        // The client's balance grows by FreeChipsAmount, the same sum a player sends.
        Assert.Equal(before + S.FreeChipsAmount, Singleton<PlayerHolder>.Instance.userInfo.balance);
        // The header's text is built with the client's own money formatter, so the test needs no
        // knowledge of its short format.
        WaitFor(() => TextOn("Header/Balance") == Provider.Instance.Helper.ConvertMoney((before + S.FreeChipsAmount).ToString(), MoneyDisplayMode.MODE_SHORT_CUT));
    }

    [Fact]
    public void VipUpdate_OwnBadgeAndASeatedPlayersBadge()
    {
        TestHost.LoginAsGuest();
        // A new guest has no VIP badge in the header.
        Assert.False(Shown("Header/Vip"));
        Control($"/control/user/vip?userId={Me.Id}&vip=2");
        WaitFor(() => Shown("Header/Vip"));
        // At VIP level 2 the badge uses the sprite named VipGold.
        Assert.Equal("VipGold", StartScreenUserData.Instance.vip.GetComponent<Image>().sprite.name);

        var (_, bot) = SitAtNewTable();
        string seat = SeatOf(bot.Id);
        // The seated bot has no badge before its update.
        Assert.False(Shown(seat + "/Vip"));
        Control($"/control/user/vip?userId={bot.Id}&vip=1");
        WaitFor(() => Shown(seat + "/Vip"));
    }

    [Fact]
    public void Achievement_XpAndLevelUp()
    {
        TestHost.LoginAsGuest();
        // The achievement at index 1 of the server's list is granted.
        var a = S.Achievements[1];
        Control($"/control/user/achievement?userId={Me.Id}&achievementId={a.Id}");
        WaitFor(() => TestHost.Shows("NewAchievement"));
        Assert.Equal(a.Name, TextOn("AchievementName"));
        Assert.NotEqual("", TextOn("Reward"));
        Click("Close");

        // XP before the update; the next wait checks it rises by exactly 10.
        int xp = Singleton<PlayerHolder>.Instance.userInfo.xp;
        Control($"/control/user/xp?userId={Me.Id}&xp=10");
        WaitFor(() => Singleton<PlayerHolder>.Instance.userInfo.xp == xp + 10);
        // Ten XP is not enough to level up.
        Assert.False(TestHost.Shows("LevelUp"));
        // The XP of Levels[1] on top of that is enough to reach level 2.
        Control($"/control/user/xp?userId={Me.Id}&xp={S.Levels[1].Xp}");
        WaitFor(() => TestHost.Shows("LevelUp"));
        Assert.Equal("2", TextOn("Level"));
        Assert.Equal(2, Singleton<PlayerHolder>.Instance.userInfo.level);
    }

    [Fact]
    public void Announcement_PopupOrDealerChatWhilePlaying()
    {
        TestHost.LoginAsGuest();
        // EscapeDataString encodes the spaces for the query string.
        Control("/control/announce?message=" + Uri.EscapeDataString("Tournament at eight"));
        // Away from a table an announcement opens a message popup.
        WaitFor(() => TextOn("Message") == "Tournament at eight");
        Click("Close");

        // A short delay lets a hand start; Dispose restores the old value.
        S.HandStartDelay = TimeSpan.FromMilliseconds(200);
        SitAtNewTable();
        // Only once the player is in a hand does the announcement go to the dealer chat.
        WaitFor(() => Singleton<PlayerHolder>.Instance.userState == UserState.Play, 20);
        Control("/control/announce?message=" + Uri.EscapeDataString("Server restarts soon"));
        WaitFor(() => TextOn("DillerChat/Log/Text").Contains("Incomming message: </b>Server restarts soon"));
        // During the hand no message popup opens.
        Assert.False(TestHost.Shows("ViewMessage"));
    }

    // ---------- rules these rest on ----------

    [Fact]
    public void BlockedGiftsAndBuddyRequests_ShowTheirMessages()
    {
        TestHost.LoginAsGuest();
        var (_, bot) = SitAtNewTable();
        // A value of 1 sets each block on the bot's settings.
        bot.Settings.BlockGifts = 1;
        bot.Settings.BlockRequests = 1;
        string seat = SeatOf(bot.Id);
        OpenSeatMenu(seat);
        Click(seat + "/OptionsMenu/AddBuddy");
        WaitFor(() => TextOn("Message") == "This player blocked buddy requests!");
        Click("Close");
        OpenSeatMenu(seat);
        Click(seat + "/OptionsMenu/Gift");
        // The shop still opens; the refusal only comes when a gift is chosen.
        WaitFor(() => TestHost.Shows("Gift1"));
        Click("Gift1");
        WaitFor(() => TextOn("Message") == "This player blocked gifts!");
        // Neither blocked action reached the bot.
        Assert.DoesNotContain(BotLog(bot), l => l.Contains("gift") || l.Contains("buddy_request"));
    }

    // ---------- helpers ----------

    static void WaitFor(Func<bool> cond, double seconds = 15) =>
        Assert.True(TestHost.RunUntil(cond, seconds), "timed out:\n" + TestHost.Screen());

    /// <summary>
    /// Fetches a fresh copy of the bot's log on every call, as a list of strings.
    /// </summary>
    static List<string> BotLog(Server.User bot) =>
        Control("/control/bot/log?bot=" + bot.Id).GetProperty("log").EnumerateArray().Select(e => e.GetString()).ToList();

    /// <summary>Links two users as buddies on the server, telling neither.</summary>
    static void MakeBuddies(Server.User a, Server.User b)
    {
        // Both sides are linked under the server's lock, so code taking the same lock never sees a
        // one-sided link.
        lock (S.Sync) { a.BuddyIds.Add(b.Id); b.BuddyIds.Add(a.Id); }
    }

    /// <summary>A table of its own with one bot seated (other tests' players never sit there).</summary>
    static (Room room, Server.User bot) NewTable(int bots = 1)
    {
        // Six seats and a random six-character suffix, the first six of the Guid's 32 hex digits,
        // give each test its own table name.
        var room = S.AddRoom(new Room(6) { Name = "Social " + Guid.NewGuid().ToString("N")[..6], Game = "texas", SmallBet = 20, MinBuyIn = 400, MaxBuyIn = 4000 }, bots);
        // The first bot is returned; further bots sit in the following seats.
        return (room, room.Seats[0].User);
    }

    static (Room room, Server.User bot) SitAtNewTable()
    {
        // Sitting uses the default of one bot.
        var t = NewTable();
        SitAt(t.room);
        return t;
    }

    /// <summary>
    /// A null roomId accepts any room, which the challenge tests need since the new table's id is
    /// not known in advance.
    /// </summary>
    static bool InRoom(string roomId) =>
        SingletonCustom<RoomGameManager>.Instance != null && SingletonCustom<RoomGameManager>.Instance.roomIsInit
        && Provider.Instance.ApplicationManager.state == ApplicationState.Room
        && (roomId == null || Singleton<PlayerHolder>.Instance.roomInfo.roomId == roomId);

    /// <summary>Joins the table and sits down on a free seat with the smallest buy-in.</summary>
    static void SitAt(Room room)
    {
        // Joining is requested through the client's connection, as the lobby would do.
        Provider.Instance.ConnectionManager.GetJoinRoom(room.Id, "", "poker");
        WaitFor(() => InRoom(room.Id));
        // Sit opens the SitIn dialog, where BuyIn seats the player.
        Click("Sit");
        WaitFor(() => TestHost.Shows("SitIn"));
        Click("BuyIn");
        // A player controller appears only once the player is seated.
        WaitFor(() => SingletonCustom<RoomGameManager>.Instance.playerController != null);
    }

    /// <summary>Opens a seat's menu (a click elsewhere may have closed it again).</summary>
    static void OpenSeatMenu(string seat)
    {
        // Waits until either the closed Options button or the open menu is visible.
        WaitFor(() => Shown(seat + "/Options") || Shown(seat + "/OptionsMenu"));
        // Options is clicked only when the button shows, so an open menu is not clicked again.
        if (Shown(seat + "/Options")) Click(seat + "/Options");
        WaitFor(() => Shown(seat + "/OptionsMenu"));
    }

    /// <summary>
    /// Includes inactive buttons; First throws when no button has that name.
    /// </summary>
    static Button ButtonIn(Component row, string name) =>
        row.GetComponentsInChildren<Button>(true).First(b => b.gameObject.name == name);

    static string SeatOf(int userId)
    {
        // A user who is not seated has no controller, and the assert fails at once.
        var c = SingletonCustom<RoomGameManager>.Instance.GetController(userId);
        Assert.NotNull(c);
        return c.gameObject.name;
    }

    static RalriRen.LeaderboardFrame WaitForFrame(int userId)
    {
        // The lambda stores the found frame in row, so it can be returned after the wait.
        RalriRen.LeaderboardFrame row = null;
        WaitFor(() => (row = SingletonCustom<LeaderBoardController>.Instance.userList.frames.FirstOrDefault(f => f.user_id == userId.ToString())) != null);
        return row;
    }

    /// <summary>Opens the bot's profile from its seat menu and challenges it.</summary>
    static void Challenge(Server.User bot)
    {
        string seat = SeatOf(bot.Id);
        OpenSeatMenu(seat);
        Click(seat + "/OptionsMenu/Profile");
        // Challenge is only offered on another player's profile.
        WaitFor(() => TestHost.Shows("ProfileRoot") && TestHost.Shows("Challenge"));
        Click("Challenge");
        // The bot's log must show a private 1x1 request from the player.
        WaitFor(() => TestHost.Shows("PvPGameRequest_Wait") && BotLog(bot).Any(l => l.Contains("private 1x1 ") && l.Contains("from " + Me.Id)));
    }

    /// <summary>Active objects of the screen by path (parent/child/...), with their text ("" if none).</summary>
    static List<(string path, string text)> ScreenLines()
    {
        // The screen dump is a tree in text; each line is turned into its full path and its text.
        var result = new List<(string, string)>();
        // Names of the ancestors of the current line, one per level.
        var stack = new List<string>();
        foreach (string raw in TestHost.Screen().Split('\n'))
        {
            // A trailing carriage return is dropped so CRLF dumps parse like LF dumps.
            string line = raw.TrimEnd('\r');
            if (line.Trim().Length == 0) continue;
            // Two spaces mean one level: four leading spaces give depth 2.
            int depth = (line.Length - line.TrimStart(' ').Length) / 2;
            string rest = line.TrimStart(' ');
            // A space and a quote start the text.
            int q = rest.IndexOf(" \"");
            // The name ends at the first of a quote, bracket or angle bracket after a space;
            // DefaultIfEmpty gives -1 when none occurs.
            int cut = new[] { q, rest.IndexOf(" ["), rest.IndexOf(" <") }.Where(i => i >= 0).DefaultIfEmpty(-1).Min();
            string name = cut >= 0 ? rest[..cut] : rest;
            // For the line Message "Hi there" [Text], q is 7, the name is Message and the text is
            // Hi there.
            string text = q >= 0 ? rest[(q + 2)..rest.IndexOf('"', q + 2)] : "";
            while (stack.Count > depth) stack.RemoveAt(stack.Count - 1);
            // With the stack cut back to depth names, the name takes the slot for its level: going
            // from depth 3 to depth 1 drops two names.
            stack.Add(name);
            // Each line's path joins its ancestors and itself with slashes.
            result.Add((string.Join("/", stack), text));
        }
        return result;
    }

    /// <summary>Text of the newest active object whose path ends with name ("" when none).</summary>
    static string TextOn(string name) =>
        ScreenLines().LastOrDefault(l => l.path == name || l.path.EndsWith("/" + name)).text ?? "";

    /// <summary>
    /// Matching a whole path segment after a slash keeps a name such as Vip from matching an object
    /// named HeaderVip.
    /// </summary>
    static bool Shown(string name) => ScreenLines().Any(l => l.path == name || l.path.EndsWith("/" + name));
}
