// The club jobs (create, find and join, club leaderboard), driven as the Player drives them, and
// the rules they rest on (paging of the club sets, the server's refusal).
using Server;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ClubTests
{
    /// <summary>
    /// The client's saved user data; its club is what the client believes the player belongs to,
    /// and the tests check it against the server after each club job.
    /// </summary>
    static UseData UserData => Singleton<DirectoryHolder>.Instance.userData;
    /// <summary>
    /// The in-process server's state: tests seed bots and clubs on it directly and read it back to
    /// see what the client's requests changed there.
    /// </summary>
    static ServerState State => TestHost.Server.State;

    /// <summary>
    /// First live object of that type, or null; the waits below use null to tell whether a page has
    /// opened or closed.
    /// </summary>
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    /// <summary>A name no other test of the run uses.</summary>
    static string Unique(string prefix) => prefix + " " + Guid.NewGuid().ToString("N").Substring(0, 5);

    /// <summary>Guest login, then the menu's clubs entry: the clubs start page.</summary>
    static void OpenStartPage()
    {
        TestHost.LoginAsGuest();
        // Each Do result is compared with "", so any other text the host returns becomes the
        // failure message.
        Assert.Equal("", TestHost.Do("click OpenGameMenu"));
        Assert.Equal("", TestHost.Do("click MenuClubs"));
        // RunUntil returns false if the condition never comes true, and the screen text then
        // explains the failure.
        Assert.True(TestHost.RunUntil(() => Find<CreateJoinClubPage>() != null), TestHost.Screen());
    }

    /// <summary>From the start page to the find page, searching for that text.</summary>
    static JoinClub OpenFindPage(string search)
    {
        Assert.Equal("", TestHost.Do("click FindClubButton"));
        // The find page counts as open only once its page counter is filled, so the search is
        // typed into a page that has loaded.
        Assert.True(TestHost.RunUntil(() => Find<JoinClub>() != null && Find<JoinClub>().pageText.text != ""), TestHost.Screen());
        Assert.Equal("", TestHost.Do("type Search " + search));
        Assert.Equal("", TestHost.Do("click FindButton"));
        JoinClub page = Find<JoinClub>();
        // Every centre name must start with the search text, which rules out the unfiltered
        // listing still shown before the search result arrives.
        Assert.True(TestHost.RunUntil(() => CentreNames() is var names && names.Count > 0 && names.All(n => n.StartsWith(search))), TestHost.Screen());
        return page;
    }

    /// <summary>
    /// True once the slide between sets has stopped; reading names mid-move would see a set still
    /// on its way to the centre.
    /// </summary>
    static bool Settled(JoinClub page) => TestHost.RunUntil(() => !page.isMoving);

    /// <summary>Names on the cards of the set in the centre slot, in order (shown cards only).</summary>
    static List<string> CentreNames()
    {
        // Single throws unless exactly one set holds the centre slot, so every name read here also
        // checks that rule.
        ClubFrameSet centre = Find<JoinClub>().frameSets.Single(s => s.curPosition == FramePosition.Center);
        return centre.GetComponentsInChildren<ClubFrame>().Select(f => f.clubName.text).ToList();
    }

    /// <summary>The club page (ProClubManager) once its details and members are in.</summary>
    static JoinClub ClubPage()
    {
        JoinClub page = null;
        Assert.True(TestHost.RunUntil(() =>
        {
            // The club page is picked out by object name because the find page is a JoinClub too;
            // it counts as loaded only when both the club name and the members page counter are
            // filled.
            page = Object.FindObjectsOfType<JoinClub>().FirstOrDefault(j => j.name == "ProClubManager");
            return page != null && page.clubFrame.clubName.text != "" && page.membersPageText.text != "";
        }), TestHost.Screen());
        return page;
    }

    static List<string> MemberNames(JoinClub page) =>
        page.memberFrames.Where(f => f.gameObject.activeSelf).Select(f => f.GetComponentInChildren<UnityEngine.UI.Text>().text).ToList();

    /// <summary>
    /// Builds a club straight on the server: a new bot owns it with the first club picture, and
    /// members − 1 more bots join, so members counts the owner (1 gives an owner-only club).
    /// ClubList.Count makes each owner's name differ, and any refusal fails the test.
    /// </summary>
    static ClubRecord SeedClub(string name, int members)
    {
        Server.User owner = State.CreateBot("Owner" + State.ClubList.Count);
        ClubRecord club = State.CreateClub(owner, name, State.ClubPics[0], out string cause);
        Assert.Null(cause);
        for (int i = 1; i < members; i++)
            Assert.True(State.JoinClub(State.CreateBot("Member" + i), club));
        return club;
    }

    [Fact]
    public void CreateClub_FromTheMenu_ShowsTheClubWithThePlayerAsOnlyMember()
    {
        OpenStartPage();
        Assert.True(TestHost.Shows("CreateClubButton"));
        // A player without a club is offered creation, not an own club.
        Assert.False(TestHost.Shows("MyClubButton"));

        Assert.Equal("", TestHost.Do("click CreateClubButton"));
        // Waits until the second badge has its picture, the one Badge2 picks below.
        Assert.True(TestHost.RunUntil(() => Find<CreateClub>() != null && Find<CreateClub>().badges[1].pic != ""), TestHost.Screen());
        // A fresh name, since the server refuses a name already taken, as the last test shows.
        string name = Unique("Owls");
        Assert.Equal("", TestHost.Do("type ClubName " + name));
        Assert.Equal("", TestHost.Do("click Badge2"));
        Assert.Equal("", TestHost.Do("click CreateButton"));

        JoinClub page = ClubPage();
        string me = Singleton<PlayerHolder>.Instance.userInfo.userName;
        Assert.Equal(name, page.clubFrame.clubName.text);
        Assert.Equal("1", page.clubFrame.users.text);
        Assert.Equal(new[] { me }, MemberNames(page));
        Assert.Equal(me, page.leader.text);
        Assert.Contains("\"" + name + "\"", TestHost.Screen());
        Assert.True(TestHost.Shows("LeaveButton"));
        Assert.False(TestHost.Shows("JoinButton"));

        // Both sides must agree: the client's saved club carries the chosen badge's file, and the
        // server lists the player as its only member.
        Assert.Equal(name, UserData.club.name);
        Assert.Equal("badge2.png", UserData.club.pic);
        Server.User user = State.FindUser(Singleton<PlayerHolder>.Instance.userInfo.id);
        Assert.Equal(name, user.Club.Name);
        Assert.Equal(new[] { user.Id }, user.Club.Members);

        // Back on the start page, the player's club is offered instead of creating one.
        Assert.Equal("", TestHost.Do("click ProClubManager/Close"));
        Assert.True(TestHost.RunUntil(() => TestHost.Shows("MyClubButton")), TestHost.Screen());
        Assert.False(TestHost.Shows("CreateClubButton"));

        // The next start brings the club with the user's details.
        TestHost.Start(clearPrefs: false);
        Assert.True(TestHost.RunUntil(TestHost.StartScreenShown), TestHost.Screen());
        Assert.Equal(name, UserData.club.name);
        Assert.Equal("1", UserData.club.users);
    }

    [Fact]
    public void ClubLeaderboard_WithAClub_ListsTheClubsPlayersRichestFirst()
    {
        OpenStartPage();
        Assert.Equal("", TestHost.Do("click ProClubManager_StartPage/Close"));
        Assert.True(TestHost.RunUntil(() => Find<CreateJoinClubPage>() == null), TestHost.Screen());
        TestHost.OpenLeaderboard();
        // Before the player has a club, the leaderboard offers no Club tab.
        Assert.False(TestHost.Shows("Club"), TestHost.Screen());
        Assert.Equal("", TestHost.Do("click Leaderboard/Close"));
        Assert.True(TestHost.RunUntil(() => !TestHost.Shows("Leaderboard")), TestHost.Screen());

        // A club made in the client, joined by a richer and a poorer player on the server.
        Assert.Equal("", TestHost.Do("click OpenGameMenu"));
        Assert.Equal("", TestHost.Do("click MenuClubs"));
        Assert.True(TestHost.RunUntil(() => TestHost.Shows("CreateClubButton")), TestHost.Screen());
        Assert.Equal("", TestHost.Do("click CreateClubButton"));
        Assert.True(TestHost.RunUntil(() => Find<CreateClub>() != null && Find<CreateClub>().badges[0].pic != ""), TestHost.Screen());
        Assert.Equal("", TestHost.Do("type ClubName " + Unique("Top")));
        Assert.Equal("", TestHost.Do("click Badge1"));
        Assert.Equal("", TestHost.Do("click CreateButton"));
        ClubPage();
        Assert.Equal("", TestHost.Do("click ProClubManager/Close"));
        Assert.True(TestHost.RunUntil(() => TestHost.Shows("ProClubManager_StartPage")), TestHost.Screen());
        Assert.Equal("", TestHost.Do("click ProClubManager_StartPage/Close"));
        Assert.True(TestHost.RunUntil(() => Find<CreateJoinClubPage>() == null && Find<JoinClub>() == null), TestHost.Screen());
        Server.User me = State.FindUser(Singleton<PlayerHolder>.Instance.userInfo.id);
        // Ten times and a tenth of the player's balance put the player in the middle; with 1000
        // the bots get 10000 and 100, so the order must be rich, player, poor.
        Server.User rich = State.CreateBot("Rich"), poor = State.CreateBot("Poor");
        rich.Balance = me.Balance * 10;
        poor.Balance = me.Balance / 10;
        // Both join on the server after the client's club pages have closed, so the leaderboard
        // must fetch them itself.
        Assert.True(State.JoinClub(poor, me.Club) && State.JoinClub(rich, me.Club));

        TestHost.OpenLeaderboard();
        Assert.True(TestHost.Shows("Club"), TestHost.Screen());
        Assert.Equal("", TestHost.Do("click Tabs/Club"));
        LeaderBoardController lb = SingletonCustom<LeaderBoardController>.Instance;
        Assert.True(TestHost.RunUntil(() => lb.userList.frames[0].user_id == rich.Id.ToString()), TestHost.Screen());
        Assert.Equal(new[] { rich.Id, me.Id, poor.Id }.Select(id => id.ToString()), lb.userList.frames.Take(3).Select(f => f.user_id));
        // The frames' level text shows the places 1, 2, 3.
        Assert.Equal(new[] { "1", "2", "3" }, lb.userList.frames.Take(3).Select(f => f.level.text));
        // Exactly three: the club's only members.
        Assert.Equal(3, lb.clubLeaderboard.top_chips_club.Length);
        Assert.Contains("\"Rich\"", TestHost.Screen());
    }

    [Fact]
    public void FindAndJoin_PagesByName_JoinShowsThePlayerAmongTheMembers_ThenLeave()
    {
        string prefix = Unique("Sharks");
        SeedClub(Unique("Other"), 1);   // the page before the search is not the search's page
        // Six matches at four cards a page give two pages: 1 to 4, then 5 and 6.
        for (int i = 1; i <= 6; i++) SeedClub(prefix + " " + i, 1);
        OpenStartPage();

        JoinClub find = OpenFindPage(prefix);
        Assert.Equal("1/2", find.pageText.text);
        Assert.Equal(Enumerable.Range(1, 4).Select(i => prefix + " " + i), CentreNames());
        Assert.Equal("", TestHost.Do("click NextPage"));
        // Both the new counter and the end of the slide are awaited before names are read.
        Assert.True(TestHost.RunUntil(() => find.pageText.text == "2/2") && Settled(find), TestHost.Screen());
        Assert.Equal(new[] { prefix + " 5", prefix + " 6" }, CentreNames());

        // The first card of the page shown: the club page, with Join for a player without a club.
        Assert.Equal("", TestHost.Do("click Club1"));
        JoinClub page = ClubPage();
        Assert.Equal(prefix + " 5", page.clubFrame.clubName.text);
        Assert.True(TestHost.RunUntil(() => TestHost.Shows("JoinButton")), TestHost.Screen());
        Assert.False(TestHost.Shows("LeaveButton"));

        string me = Singleton<PlayerHolder>.Instance.userInfo.userName;
        Assert.Equal("", TestHost.Do("click JoinButton"));
        // The count goes from 1, the seeded owner, to 2 with the player.
        Assert.True(TestHost.RunUntil(() => MemberNames(page).Contains(me) && page.clubFrame.users.text == "2"), TestHost.Screen());
        Assert.Equal(prefix + " 5", UserData.club.name);
        Assert.True(TestHost.Shows("LeaveButton"));
        Assert.False(TestHost.Shows("JoinButton"));
        Server.User user = State.FindUser(Singleton<PlayerHolder>.Instance.userInfo.id);
        Assert.Equal(prefix + " 5", user.Club.Name);

        Assert.Equal("", TestHost.Do("click LeaveButton"));
        Assert.True(TestHost.RunUntil(() => UserData.club == null && !MemberNames(page).Contains(me)), TestHost.Screen());
        Assert.True(TestHost.RunUntil(() => TestHost.Shows("JoinButton")), TestHost.Screen());
        Assert.Null(user.Club);
        // Back to the owner alone.
        Assert.Equal("1", page.clubFrame.users.text);

        // Closing the club page gives the find page back where it was.
        Assert.Equal("", TestHost.Do("click ProClubManager/Close"));
        Assert.True(TestHost.RunUntil(() => TestHost.Shows("ProClubManager_FindClub")), TestHost.Screen());
        Assert.Equal("2/2", find.pageText.text);
        Assert.Equal("", TestHost.Do("click ProClubManager_FindClub/Close"));
        Assert.True(TestHost.RunUntil(() => Find<JoinClub>() == null), TestHost.Screen());
    }

    [Fact]
    public void ClubSets_RotateThroughTheThreeSlots_PageByPage()
    {
        string prefix = Unique("Pager");
        SeedClub(Unique("Other"), 1);
        // Thirteen matches at four a page give four pages, the last holding only 13; two-digit
        // numbers keep the names in order, so 10 follows 09.
        for (int i = 1; i <= 13; i++) SeedClub(prefix + " " + i.ToString("00"), 1);
        OpenStartPage();
        JoinClub find = OpenFindPage(prefix);
        Assert.Equal("1/4", find.pageText.text);

        // Forward past the end: each page lands in the centre, the sets keep one per slot, step
        // apart, and nothing happens past the last page.
        for (int page = 2; page <= 5; page++)
        {
            Assert.Equal("", TestHost.Do("click NextPage"));
            // Pages 5 and beyond go past the end, so the counter must stay at 4/4.
            Assert.True(TestHost.RunUntil(() => !find.isMoving && find.pageText.text == Math.Min(page, 4) + "/4"), TestHost.Screen());
            TestHost.Do("wait 0.2");
            Assert.Equal(new[] { FramePosition.Left, FramePosition.Center, FramePosition.Right },
                find.frameSets.Select(s => s.curPosition).OrderBy(p => p));
            foreach (ClubFrameSet set in find.frameSets)
                Assert.Equal(((int)set.curPosition - 1) * JoinClub.step, set.transform.position.x, 3);
            // The side sets' cards start hidden in the view; the page filled into them shows.
            Assert.Equal(prefix + " " + ((Math.Min(page, 4) - 1) * 4 + 1).ToString("00"), CentreNames().FirstOrDefault());
        }
        Assert.Equal(new[] { prefix + " 13" }, CentreNames());

        Assert.Equal("", TestHost.Do("click PrevPage"));
        Assert.True(TestHost.RunUntil(() => find.pageText.text == "3/4") && Settled(find), TestHost.Screen());
        // One page back: 09 to 12.
        Assert.Equal(Enumerable.Range(9, 4).Select(i => prefix + " " + i.ToString("00")), CentreNames());

        // A new search starts again on its first page, in the centre, without a move.
        Assert.Equal("", TestHost.Do("type Search " + prefix + " 1"));
        Assert.Equal("", TestHost.Do("click FindButton"));
        // With two-digit numbers the search "… 1" matches only 10 to 13, not 01, so one page of
        // four.
        Assert.True(TestHost.RunUntil(() => find.pageText.text == "1/1"), TestHost.Screen());
        Assert.False(find.isMoving);
        Assert.Equal(Enumerable.Range(10, 4).Select(i => prefix + " " + i), CentreNames());

        // Nothing found: no cards and no pages.
        Assert.Equal("", TestHost.Do("type Search " + prefix + " none"));
        Assert.Equal("", TestHost.Do("click FindButton"));
        // With no match the counter reads 0/0, and the page buttons must then start no move.
        Assert.True(TestHost.RunUntil(() => find.pageText.text == "0/0"), TestHost.Screen());
        Assert.Empty(CentreNames());
        Assert.Equal("", TestHost.Do("click PrevPage"));
        Assert.Equal("", TestHost.Do("click NextPage"));
        Assert.False(find.isMoving);
    }

    [Fact]
    public void CreateClub_ARefusalShowsTheServersCause()
    {
        string taken = Unique("Taken");
        // The name is taken on the server before the client tries it.
        SeedClub(taken, 1);
        OpenStartPage();
        Assert.Equal("", TestHost.Do("click CreateClubButton"));
        Assert.True(TestHost.RunUntil(() => Find<CreateClub>() != null && Find<CreateClub>().badges[0].pic != ""), TestHost.Screen());

        Assert.Equal("", TestHost.Do("type ClubName " + taken));
        Assert.Equal("", TestHost.Do("click Badge1"));
        Assert.Equal("", TestHost.Do("click CreateButton"));
        ViewMessagePopup message = null;
        Assert.True(TestHost.RunUntil(() => (message = Find<ViewMessagePopup>()) != null), TestHost.Screen());
        // The popup shows the server's refusal text, and neither the client nor the server may
        // record a club for the player.
        Assert.Contains("already exists", message.message.text);
        Assert.Null(UserData.club);
        Server.User user = State.FindUser(Singleton<PlayerHolder>.Instance.userInfo.id);
        Assert.Null(user.Club);
    }
}
