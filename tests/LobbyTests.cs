// The lobby jobs (Texas lobby with tabs, sorting, empty/full filters, refresh and back; the start
// screen's Sit&Go button; Play Now; joining public, Sit&Go and Spin&Go tables; a private table's
// password), driven as the Player drives them, then the lobby rules they rest on (the all-in VIP
// filter, locked rows, sorting and the empty/full toggles).
using System.Globalization;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestHost;

/// <summary>
/// Drives the client through TestHost's console commands and polls with RunUntil, passing the
/// screen dump as the failure message so that a timeout shows what was on screen. The private
/// helpers read the lobby straight from its scroll content: Rows collects the active
/// RoomDataController children in order, and Names, Row and ClickRow build on it. Tests that change
/// shared server state, such as added rooms, cleared rooms or joined tables, undo it in finally
/// blocks so the next test sees the same server. The rule tests skip the server: Show writes a
/// PocketRoom list into DirectoryHolder, sets the tab and all-in flag, runs a filter or sort and
/// one frame, then reads the names back.
/// </summary>
public class LobbyTests
{
    /// <summary>
    /// Expression-bodied, so it is read from the provider on every use and never cached; a test
    /// always sees the manager instance the provider holds at that moment.
    /// </summary>
    static ApplicationManager AM => Provider.Instance.ApplicationManager;
    /// <summary>
    /// Can be null before the lobby exists, which is why Rows checks it before touching the scroll
    /// area.
    /// </summary>
    static RoomsViewManager Lobby => SingletonCustom<RoomsViewManager>.Instance;

    /// <summary>Guest login, then the game's button on the start screen; runs until the list shows.</summary>
    static void OpenLobby(string gameButton = "TexasHoldem")
    {
        TestHost.LoginAsGuest();
        Assert.Equal("", TestHost.Do("click " + gameButton));
        // The condition needs at least one row as well as the Lobby state, so a lobby whose list
        // comes back empty fails here instead of in a later assertion.
        Assert.True(TestHost.RunUntil(() => AM.state == ApplicationState.Lobby && Lobby != null && Rows().Count > 0), TestHost.Screen());
        // Gives the list a further 0.2 of a second after the first rows appear, before the test
        // reads it.
        TestHost.Do("wait 0.2");
    }

    /// <summary>The rows of the room list in their on-screen order.</summary>
    static List<RoomDataController> Rows()
    {
        var rows = new List<RoomDataController>();
        // An empty list, not an exception, while the lobby is absent, so predicates passed to
        // RunUntil can call this before the lobby is up.
        if (Lobby == null) return rows;
        Transform content = Lobby.manualScrollableArea.content;
        for (int i = 0; i < content.childCount; i++)
        {
            var row = content.GetChild(i).GetComponent<RoomDataController>();
            // Children without the row component are skipped, and so are rows inactive in the
            // hierarchy. A row that is deactivated rather than destroyed therefore drops out of
            // every helper built on this.
            if (row != null && row.gameObject.activeInHierarchy) rows.Add(row);
        }
        return rows;
    }

    /// <summary>
    /// Keeps duplicates and order, so tests can compare the whole sequence with SequenceEqual or
    /// check first and last positions.
    /// </summary>
    static List<string> Names() => Rows().Select(r => r.roomName.text).ToList();

    /// <summary>
    /// Gives null when no shown row has that exact name; ClickRow and several RunUntil conditions
    /// rely on that null to mean "not listed yet".
    /// </summary>
    static RoomDataController Row(string name) => Rows().FirstOrDefault(r => r.roomName.text == name);

    /// <summary>Clicks a row as the console's click does (rows share one name on the screen).</summary>
    static void ClickRow(string name)
    {
        // Polled rather than checked once, because the row may appear only after the list is
        // rebuilt.
        Assert.True(TestHost.RunUntil(() => Row(name) != null), "no row " + name + ":\n" + TestHost.Screen());
        Button b = Row(name).GetComponent<Button>();
        // Button.onClick.Invoke calls the listeners even on a non-interactable button, so this
        // check stops the test from clicking a row the player could not click.
        Assert.True(b.interactable);
        b.onClick.Invoke();
    }

    /// <summary>
    /// All four parts must hold. The last one ties the check to this named table, so being seated
    /// at any other room does not count.
    /// </summary>
    static bool InRoom(string roomName) =>
        AM.state == ApplicationState.Room && SingletonCustom<RoomGameManager>.Instance != null
        && SingletonCustom<RoomGameManager>.Instance.roomIsInit && Singleton<PlayerHolder>.Instance.roomInfo.roomName == roomName;

    /// <summary>
    /// First throws if no server room has the name; with two rooms of the same name it takes
    /// whichever the dictionary enumerates first.
    /// </summary>
    static Room ServerRoom(string name) => TestHost.Server.State.Rooms.Values.First(r => r.Name == name);

    /// <summary>Every bot of the server's room is shown in a seat with its name.</summary>
    static void AssertBotsSeated(Room room)
    {
        // Empty seats are null in Seats, so they are filtered out before IsBot is read; the users
        // of the bot seats are collected.
        var bots = room.Seats.Where(s => s != null && s.IsBot).Select(s => s.User).ToList();
        // Every room passed here must hold at least one bot, or the check fails before looking at
        // the client.
        Assert.NotEmpty(bots);
        foreach (var bot in bots)
        {
            // Matches client seats to server bots by user id, not by name; the name is then
            // checked separately against the seat label and the screen dump.
            var seat = SingletonCustom<RoomGameManager>.Instance.places.FirstOrDefault(p => p != null && p.userId == bot.Id);
            Assert.True(seat != null, "no seat for " + bot.Name + ":\n" + TestHost.Screen());
            Assert.Equal(bot.Name, seat.myName.text);
            Assert.Contains("Name \"" + bot.Name + "\"", TestHost.Screen());
        }
    }

    [Fact]
    public void TexasLobby_ListsTablesWithStakesPlayersAndBuyIns()
    {
        OpenLobby();

        Assert.Equal("texas", Singleton<PlayerHolder>.Instance.pokerType);
        Assert.Contains("Title \"TEXAS TABLES\"", TestHost.Screen());
        Assert.True(TestHost.Shows("PublicTab [on] [button]"), TestHost.Screen());
        var names = Names();
        foreach (var n in new[] { "Texas Starter", "Texas Classic", "Texas Pro", "Texas Highroller", "Texas Quiet", "Texas Duel", "Texas Private" })
            Assert.Contains(n, names);
        // The public Texas tab must hold no Omaha tables, no VIP tables and no Sit&Go or Spin&Go
        // entries (both contain "&Go").
        Assert.DoesNotContain(names, n => n.StartsWith("Omaha") || n.Contains("VIP") || n.Contains("&Go"));

        RoomDataController starter = Row("Texas Starter");
        Helper helper = Provider.Instance.Helper;
        Assert.Equal("100", starter.roomId.text);
        Assert.Equal("1/6", starter.players.text);
        // Built with the client's own Helper rather than literal strings. For the stake of 20 it
        // joins the formatted 10 (half of 20) and the formatted 20 with a slash and a line break.
        Assert.Equal(helper.ConvertMoney(-(0.5m * 20m), 0, false) + "/\n" + helper.ConvertMoney(-20m, 0, false), starter.bets.text);
        Assert.Equal(helper.ConvertMoney("400", MoneyDisplayMode.MODE_FLOAT, 0), starter.min.text);
        Assert.Equal(helper.ConvertMoney("4000", MoneyDisplayMode.MODE_FLOAT, 0), starter.max.text);
        // The raw, unformatted buy-in string; the sort test later parses these raw strings to
        // check the order.
        Assert.Equal("400", starter.minBuyInStr);
        Assert.Equal("0/6", Row("Texas Quiet").players.text);
        Assert.Equal("2/2", Row("Texas Duel").players.text);
        Assert.True(Row("Texas Private").password);
        Assert.Contains("Players \"1/6\"", TestHost.Screen());

        // Level 1 may play stakes up to 1000: the 5000 table is locked and listed after the others.
        Assert.True(Row("Texas Highroller").lockImage.activeSelf);
        Assert.False(starter.lockImage.activeSelf);
        // The locked table stays last even though the list is otherwise ordered by players.
        Assert.Equal("Texas Highroller", names.Last());
    }

    [Fact]
    public void SitAndGoButton_OpensTheLobbyOnTheSitAndGoTab()
    {
        OpenLobby("SitAndGo");

        // The start screen's Sit&Go button selects the Sit&Go room kind before the list opens.
        Assert.Equal(CurrentRoom.SitnGo, AM.currentRoom);
        Assert.True(TestHost.Shows("SitAndGoTab [on] [button]"), TestHost.Screen());
        // An exact sequence, so the tab must hold that one table and nothing else.
        Assert.Equal(new[] { "Texas Sit&Go" }, Names());
    }

    [Fact]
    public void LobbyTabs_SwitchTheList()
    {
        OpenLobby();

        Assert.Equal("", TestHost.Do("click VipTab"));
        Assert.True(TestHost.RunUntil(() => Names().SequenceEqual(new[] { "Texas VIP Lounge" })), TestHost.Screen());
        Assert.True(TestHost.Shows("VipTab [on] [button]"));
        Assert.True(TestHost.Shows("PublicTab [off] [button]"));
        Assert.Equal(CurrentRoom.Vip, AM.currentRoom);
        Assert.Contains("Label \"MAX\"", TestHost.Screen());

        Assert.Equal("", TestHost.Do("click SitAndGoTab"));
        Assert.True(TestHost.RunUntil(() => Names().SequenceEqual(new[] { "Texas Sit&Go" })), TestHost.Screen());
        Assert.Contains("Label \"FEE\"", TestHost.Screen());
        Assert.Contains("Label \"PRIZE\"", TestHost.Screen());
        // On this tab the max column holds 200, not a formatted max buy-in as on the public tab.
        Assert.Equal("200", Row("Texas Sit&Go").max.text);
        // SortMax is not clickable on the Sit&Go tab, so the console answers with an error.
        Assert.StartsWith("error:", TestHost.Do("click SortMax"));

        Assert.Equal("", TestHost.Do("click SpinAndGoTab"));
        Assert.True(TestHost.RunUntil(() => Names().SequenceEqual(new[] { "Texas Spin&Go" })), TestHost.Screen());
        // The Spin&Go table's player count is read from the row, as on the public tab.
        Assert.Equal("2/3", Row("Texas Spin&Go").players.text);

        Assert.Equal("", TestHost.Do("click PublicTab"));
        Assert.True(TestHost.RunUntil(() => Names().Contains("Texas Starter")), TestHost.Screen());
        // Coming back to the public tab resets the room kind along with the list.
        Assert.Equal(CurrentRoom.Public, AM.currentRoom);
        Assert.Contains("Label \"MIN\"", TestHost.Screen());
    }

    [Fact]
    public void LobbySortButtons_ReorderTheList()
    {
        OpenLobby();
        // The client's name order is compared with the current culture, so the expected order uses
        // the same comparer.
        var culture = StringComparer.CurrentCulture;

        // The list opens sorted by players, most first: the full two-seat table leads, the empty one
        // comes last among the open tables, the locked one after all of them.
        Assert.Equal("Texas Duel", Open()[0]);
        Assert.Equal("Texas Quiet", Open().Last());
        Assert.Equal("Texas Highroller", Names().Last());

        Assert.Equal("", TestHost.Do("click SortName"));
        // The first SortName click orders names downwards: among the open tables, Starter, Quiet,
        // Pro, Private, Duel, Classic, so Starter leads.
        Assert.True(TestHost.RunUntil(() => Open()[0] == "Texas Starter"), TestHost.Screen());
        Assert.Equal(Open().OrderByDescending(n => n, culture), Open());
        Assert.Equal("", TestHost.Do("click SortName"));
        // A second click reverses the order: Classic, Duel, Private, Pro, Quiet, Starter, so
        // Classic leads.
        Assert.True(TestHost.RunUntil(() => Open()[0] == "Texas Classic"), TestHost.Screen());
        Assert.Equal(Open().OrderBy(n => n, culture), Open());

        Assert.Equal("", TestHost.Do("click SortStakes"));
        // Stakes sort downwards first, so the highest open stake, Texas Pro, leads.
        Assert.True(TestHost.RunUntil(() => Open()[0] == "Texas Pro"), TestHost.Screen());
        // Checks the whole open list, tables added by other tests included, by parsing each row's
        // raw stake string.
        Assert.True(IsSorted(OpenRows().Select(r => Dec(r.minBetsStr)), descending: true));

        Assert.Equal("", TestHost.Do("click SortMin"));
        Assert.Equal("", TestHost.Do("click SortMin"));
        // Either table may lead after the two clicks; only the non-decreasing buy-ins checked
        // below are required.
        Assert.True(TestHost.RunUntil(() => Open()[0] == "Texas Starter" || Open()[0] == "Texas Private"), TestHost.Screen());
        Assert.True(IsSorted(OpenRows().Select(r => Dec(r.minBuyInStr)), descending: false));
        // No sort moves the locked table off the end of the list.
        Assert.Equal("Texas Highroller", Names().Last());
    }

    /// <summary>The seeded open tables (others' tests may add rooms of their own).</summary>
    static List<string> Open() => Names().Where(n => n.StartsWith("Texas ") && n != "Texas Highroller").ToList();

    /// <summary>
    /// Filters by the lock icon, not by name as Open does, so rows from other tests' rooms stay in
    /// while locked rows drop out.
    /// </summary>
    static IEnumerable<RoomDataController> OpenRows() => Rows().Where(r => !r.lockImage.activeSelf);

    /// <summary>
    /// Parses with the current culture, the same culture the expected strings use; a string that is
    /// not a number throws FormatException and fails the test.
    /// </summary>
    static decimal Dec(string s) => decimal.Parse(s, CultureInfo.CurrentCulture);

    /// <summary>
    /// Ties are allowed in either direction, and an empty or one-element list counts as sorted. For
    /// example 400, 400, 600 passes ascending, while 600, 400 fails.
    /// </summary>
    static bool IsSorted(IEnumerable<decimal> values, bool descending)
    {
        // Materialised once so the sequence is read only a single time while neighbouring items
        // are compared.
        var list = values.ToList();
        for (int i = 1; i < list.Count; i++)
            if (descending ? list[i] > list[i - 1] : list[i] < list[i - 1]) return false;
        return true;
    }

    [Fact]
    public void LobbyEmptyAndFullToggles_HideTables()
    {
        OpenLobby();
        Assert.Contains("Texas Quiet", Names());
        Assert.Contains("Texas Duel", Names());

        Assert.Equal("", TestHost.Do("click HideEmpty"));
        // Texas Quiet is the 0/6 table, so hiding empty tables removes it while the 2/2 Duel
        // stays.
        Assert.True(TestHost.RunUntil(() => !Names().Contains("Texas Quiet")), TestHost.Screen());
        Assert.Contains("Texas Duel", Names());
        Assert.True(TestHost.Shows("HideEmpty [on]"));

        Assert.Equal("", TestHost.Do("click HideFull"));
        // With both toggles on, the full 2/2 Duel goes as well, while a partly filled table like
        // Starter stays.
        Assert.True(TestHost.RunUntil(() => !Names().Contains("Texas Duel")), TestHost.Screen());
        Assert.Contains("Texas Starter", Names());

        Assert.Equal("", TestHost.Do("click HideEmpty"));
        // The toggles work independently: turning empty-hiding off brings Quiet back while Duel
        // stays hidden by the full filter.
        Assert.True(TestHost.RunUntil(() => Names().Contains("Texas Quiet")), TestHost.Screen());
        Assert.DoesNotContain("Texas Duel", Names());
    }

    [Fact]
    public void LobbyRefresh_ShowsNewTables_BackGoesToTheStartScreen()
    {
        OpenLobby();
        ServerState state = TestHost.Server.State;
        // AddRoom returns the room, whose Id the finally block needs to remove it again.
        var fresh = state.AddRoom(new Room(6) { Name = "Texas Fresh", Game = "texas", SmallBet = 30, MinBuyIn = 600, MaxBuyIn = 6000 });
        try
        {
            // After a short wait the new table is still absent, which shows the list picks it up
            // only through Refresh.
            TestHost.Do("wait 0.3");
            Assert.DoesNotContain("Texas Fresh", Names());
            Assert.Equal("", TestHost.Do("click Refresh"));
            Assert.True(TestHost.RunUntil(() => Names().Contains("Texas Fresh")), TestHost.Screen());
        }
        finally
        {
            // Removed even when an assertion fails, so later tests never list the extra table.
            state.Rooms.TryRemove(fresh.Id, out _);
        }

        Assert.Equal("", TestHost.Do("click Back"));
        // Both must hold: the start screen is shown and the lobby is no longer on screen.
        Assert.True(TestHost.RunUntil(() => TestHost.StartScreenShown() && !TestHost.Shows("Lobby")), TestHost.Screen());
        Assert.Equal(ApplicationState.StartScreen, AM.state);
    }

    [Fact]
    public void PlayNow_SeatsTheUserAtAnOccupiedTable()
    {
        TestHost.LoginAsGuest();
        // With no room to join, the loader goes and the start screen stays.
        var rooms = TestHost.Server.State.Rooms.ToArray();
        TestHost.Server.State.Rooms.Clear();
        try
        {
            Assert.Equal("", TestHost.Do("click PlayNow"));
            // With nothing to join, the test only waits for the loader to disappear, then checks
            // that the state never left the start screen.
            Assert.True(TestHost.RunUntil(() => !TestHost.Shows("SimpleLoader")), TestHost.Screen());
            Assert.Equal(ApplicationState.StartScreen, AM.state);
        }
        finally
        {
            // Restores the rooms in finally, so a failed assertion cannot leave the shared server
            // without rooms.
            foreach (var kv in rooms) TestHost.Server.State.Rooms[kv.Key] = kv.Value;
        }

        Assert.Equal("", TestHost.Do("click PlayNow"));
        Assert.True(TestHost.RunUntil(() => AM.state == ApplicationState.Room && SingletonCustom<RoomGameManager>.Instance != null
            && SingletonCustom<RoomGameManager>.Instance.roomIsInit), TestHost.Screen());
        try
        {
            RoomInfo info = Singleton<PlayerHolder>.Instance.roomInfo;
            Room room = TestHost.Server.State.FindRoom(info.roomId);
            // Play Now may pick any of these six tables; the empty, full, locked and private Texas
            // tables are not among them.
            Assert.Contains(room.Name, new[] { "Texas Starter", "Texas Classic", "Texas Pro", "Omaha Starter", "Omaha Classic", "Omaha Pro" });
            Assert.Equal(room.Id, Me.TableRoomId);
            AssertBotsSeated(room);
        }
        finally
        {
            // Frees the seat even if an assertion fails, so later tests start from the lobby
            // without a table.
            TestHost.Server.State.LeaveTables(Me);
        }
    }

    [Theory]
    [InlineData(null, "Texas Starter", "poker")]
    [InlineData("SitAndGoTab", "Texas Sit&Go", "sitngo")]
    [InlineData("SpinAndGoTab", "Texas Spin&Go", "sitngo")]
    public void JoinTable_OpensTheRoomWithItsSeatsAndBots(string tab, string roomName, string gameType)
    {
        OpenLobby();
        // A null tab means the public list, where the row is clicked by its table name; the other
        // tabs are first opened and checked to hold just that one table.
        if (tab != null)
        {
            Assert.Equal("", TestHost.Do("click " + tab));
            Assert.True(TestHost.RunUntil(() => Names().SequenceEqual(new[] { roomName })), TestHost.Screen());
            // Every row shares the clone name on screen, which is why this click is only made once
            // the tab is known to list a single row.
            Assert.Equal("", TestHost.Do("click RoomRow(Clone)"));
        }
        else
            ClickRow(roomName);

        Assert.True(TestHost.RunUntil(() => InRoom(roomName)), TestHost.Screen());
        try
        {
            Room room = ServerRoom(roomName);
            Assert.Equal("texas", Singleton<PlayerHolder>.Instance.pokerType);
            Assert.Equal(gameType, Singleton<PlayerHolder>.Instance.gameType);
            // The client's seat count must come from the server room, not from a client default.
            Assert.Equal(room.MaxPlaces, Singleton<PlayerHolder>.Instance.roomInfo.maxPlaces);
            Assert.False(TestHost.Shows("Lobby"));
            Assert.True(TestHost.Shows("Room"));
            AssertBotsSeated(room);
            // The free seats offer a sit-down button.
            Assert.Contains("Sit [button]", TestHost.Screen());
        }
        finally
        {
            TestHost.Server.State.LeaveTables(Me);
        }
    }

    [Fact]
    public void VipTable_AGuestIsRefused_TheLoaderGoes()
    {
        OpenLobby();
        Assert.Equal("", TestHost.Do("click VipTab"));
        Assert.True(TestHost.RunUntil(() => Row("Texas VIP Lounge") != null), TestHost.Screen());
        Assert.Equal("", TestHost.Do("click Texas VIP Lounge"));
        // Waits for both the message popup and the loader's removal, so the refusal is seen after
        // the join attempt ends.
        Assert.True(TestHost.RunUntil(() => TestHost.Shows("ViewMessage") && !TestHost.Shows("SimpleLoader")), TestHost.Screen());
        Assert.Contains("Message \"This room is only for VIP users!\"", TestHost.Screen());
        // A refused join leaves the client in the lobby.
        Assert.Equal(ApplicationState.Lobby, AM.state);
    }

    [Fact]
    public void PrivateTable_WrongPasswordShowsTheError_RightOneJoins()
    {
        OpenLobby();

        ClickRow("Texas Private");
        Assert.True(TestHost.RunUntil(() => TestHost.Shows("JoinPrivateRoom")), TestHost.Screen());
        Assert.Equal("", TestHost.Do("type Password nope"));
        Assert.Equal("", TestHost.Do("click Join"));
        Assert.True(TestHost.RunUntil(() => TestHost.Shows("SitDownError")), TestHost.Screen());
        Assert.Contains("Message \"Wrong password!!!\"", TestHost.Screen());
        // On a wrong password the password popup is closed and the error popup replaces it.
        Assert.False(TestHost.Shows("JoinPrivateRoom"));
        Assert.Equal(ApplicationState.Lobby, AM.state);
        // The error popup is closed before the second attempt, so the row click is not made behind
        // it.
        Assert.Equal("", TestHost.Do("click SitDownError/Close"));
        Assert.True(TestHost.RunUntil(() => !TestHost.Shows("SitDownError")), TestHost.Screen());

        ClickRow("Texas Private");
        Assert.True(TestHost.RunUntil(() => TestHost.Shows("JoinPrivateRoom")), TestHost.Screen());
        // The server state's default private password is typed, so this test does not depend on
        // its value.
        Assert.Equal("", TestHost.Do("type Password " + TestHost.Server.State.DefaultPrivatePassword));
        Assert.Equal("", TestHost.Do("click Join"));
        Assert.True(TestHost.RunUntil(() => InRoom("Texas Private")), TestHost.Screen());
        try
        {
            // The joined room keeps the private flag in the client's room info.
            Assert.True(Singleton<PlayerHolder>.Instance.roomInfo.password);
            AssertBotsSeated(ServerRoom("Texas Private"));
        }
        finally
        {
            TestHost.Server.State.LeaveTables(Me);
        }
    }

    // ---- the rules the lobby rests on (RoomsViewManager on a list the test gives it) ----

    static PocketRoom Pr(string name, decimal smallBet = 20, int taken = 1, int places = 6) => new PocketRoom
    {
        roomId = "R" + (5000 + name.Length * 10 + (int)smallBet), roomName = name, flags = "", gameType = "MP_POKER",
        smallBet = smallBet, takenPlaces = taken, maxPlaces = places, freePlaces = places - taken, minBuyIn = 400, maxBuyIn = 4000, creatorId = -1,
    };

    /// <summary>Puts the list into the lobby, applies the tab and filter, returns the shown names.</summary>
    static List<string> Show(List<PocketRoom> rooms, CurrentRoom tab, bool allIn = false, Action apply = null)
    {
        // Replaces the client's whole room directory with the given list, so the lobby's filter
        // and sort work only on these rooms.
        Singleton<DirectoryHolder>.Instance.rooms = new CurrentRooms { rooms = rooms };
        // The tab and the all-in flag are set directly on the manager before the filter or sort
        // reads them.
        AM.currentRoom = tab;
        AM.isAllInRoom = allIn;
        (apply ?? Lobby.SetFilter)();
        // One engine frame runs before the names are read, so the rebuilt rows are in place.
        EngineHost.Frame();
        return Names();
    }

    [Fact]
    public void RoomListRules_AllInVipTab_LockedRowsLastAndAlternating_SortClearsTheToggles()
    {
        OpenLobby();
        // Both toggles are cleared so no room in the rule lists is hidden by the empty or full
        // filter.
        Lobby.emptyView = false;
        Lobby.fullView = false;

        // The VIP tab of an all-in lobby lists only the rooms named "allin", the other VIP tab the rest.
        var cash = new List<PocketRoom> { Pr("Cash A"), Pr("Cash allin") };
        Assert.Equal(new[] { "Cash A" }, Show(cash, CurrentRoom.Vip));
        // The same two rooms give the other name once the all-in flag is set.
        Assert.Equal(new[] { "Cash allin" }, Show(cash, CurrentRoom.Vip, allIn: true));

        // Locked rooms (stakes above the level's cap) come after the open ones in any order, and the
        // rows alternate their background, counting on past the open rows into the locked ones.
        var stakes = new List<PocketRoom> { Pr("Bravo", smallBet: 40), Pr("Alpha", smallBet: 100), Pr("Delta", smallBet: 2000), Pr("Charlie", smallBet: 10) };
        // A downward name order would give Delta, Charlie, Bravo, Alpha. Delta's 2000 stake is
        // above the cap, so it moves after the open rows and the result is Charlie, Bravo, Alpha,
        // Delta.
        Assert.Equal(new[] { "Charlie", "Bravo", "Alpha", "Delta" }, Show(stakes, CurrentRoom.Public, apply: Lobby.SortBuyNameDown));
        Assert.True(Row("Delta").lockImage.activeSelf);
        // The locked Delta row keeps the alternation going as the fourth row, so the backgrounds
        // read on, off, on, off.
        Assert.Equal(new[] { true, false, true, false }, Rows().Select(r => r.background.enabled));

        // A sort button clears both toggles: the empty and the full room are listed again.
        var seats = new List<PocketRoom> { Pr("Busy"), Pr("Empty", taken: 0), Pr("Full", taken: 2, places: 2) };
        Lobby.emptyView = true;
        Lobby.fullView = true;
        // All three rooms are listed even though both toggles were on before the sort.
        Assert.Equal(3, Show(seats, CurrentRoom.Public, apply: Lobby.SortBuyNameUp).Count);
        Assert.False(Lobby.emptyView || Lobby.fullView);
    }
}
