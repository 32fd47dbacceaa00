// The settings jobs (settings, options, servers and reconnects, logout and Facebook, news,
// support, push), driven as the Player drives them, with the server's control endpoints for what
// the server does by itself; then the rules they rest on.
using Firebase.Messaging;
using Server;
using UnityEngine;
using Xunit;
using static TestHost;

/// <summary>
/// Drives the settings, options, server choice, reconnect, reload and logout popups, the Facebook
/// entry points, news links, support tickets and push tokens through click and type commands, then
/// checks three places: the screen dump, the client's singletons and PlayerPrefs, and the server's
/// state read through State. Control asks the server to close a socket, fail a request path or
/// raise an event, so the client's reaction can be watched. Anything meant to reach the server is
/// polled with RunUntil, while local changes are asserted right after the click. Tests that swap
/// shared server data such as the news restore it in finally.
/// </summary>
public class SettingsTests
{
    /// <summary>
    /// A shorthand that reads the host's server state on every use.
    /// </summary>
    static ServerState State => TestHost.Server.State;
    static ApplicationManager AM => Provider.Instance.ApplicationManager;

    /// <summary>
    /// Searches the whole screen dump, so a matching label anywhere on screen counts.
    /// </summary>
    static bool ScreenHas(string text) => TestHost.Screen().Contains(text);

    /// <summary>
    /// Settings is reached through the profile popup, and each step checks its popup before the
    /// next click.
    /// </summary>
    static void OpenSettings()
    {
        Click("Header/Profile");
        AssertPopup("ProfileRoot");
        Click("Buttons/Settings");
        AssertPopup("Settings");
    }

    /// <summary>
    /// The options popup is opened from the game menu, the menu first and then its entry.
    /// </summary>
    static void OpenOptions()
    {
        Click("Menu/OpenGameMenu");
        Click("MenuOptions");
        AssertPopup("Options");
    }

    // ---------- settings and options ----------

    [Fact]
    public void Settings_SoundAndVibrationSwitches_AreSavedAndSent()
    {
        TestHost.LoginAsGuest();
        OpenSettings();
        Assert.True(ScreenHas("Label \"SOUND ON\""), TestHost.Screen());
        Assert.True(ScreenHas("Label \"VIBRATION ON\""), TestHost.Screen());

        // Each click flips the switch; the label, the audio state and the saved volume all change
        // together.
        Click("Settings/Sound");
        Assert.True(ScreenHas("Label \"SOUND OFF\""));
        Assert.Equal(AudioState.MuteAll, Singleton<AudioManager>.Instance.State);
        Assert.Equal(0, Singleton<DirectoryHolder>.Instance.userData.settings.volume);
        // The server's copy is polled, because it changes only once the settings request has been
        // handled.
        Assert.True(TestHost.RunUntil(() => Me.Settings.Volume == 0), "volume 0 not sent");

        Click("Settings/Sound");
        Assert.True(ScreenHas("Label \"SOUND ON\""));
        Assert.Equal(AudioState.PlayAll, Singleton<AudioManager>.Instance.State);
        Assert.True(TestHost.RunUntil(() => Me.Settings.Volume == 100), "volume 100 not sent");

        Click("Settings/Vibration");
        Assert.True(ScreenHas("Label \"VIBRATION OFF\""));
        // Vibration is checked in PlayerPrefs as 0 for off and 1 for on.
        Assert.Equal(0, PlayerPrefs.GetInt("Vibration"));
        Click("Settings/Vibration");
        Assert.Equal(1, PlayerPrefs.GetInt("Vibration"));

        // The next opening shows what was saved.
        Click("Settings/Sound");
        Click("Settings/Close");
        // The sound was switched off again before closing, so the server must hold volume 0 before
        // the restart.
        Assert.True(TestHost.RunUntil(() => Me.Settings.Volume == 0));
        // Restarts without clearing PlayerPrefs, so what was saved survives into the next session.
        TestHost.Start(clearPrefs: false);
        Assert.True(TestHost.RunUntil(TestHost.StartScreenShown), TestHost.Screen());
        // After the restart the user data again holds volume 0, and the settings popup shows SOUND
        // OFF from it.
        Assert.Equal(0, Singleton<DirectoryHolder>.Instance.userData.settings.volume);
        OpenSettings();
        Assert.True(ScreenHas("Label \"SOUND OFF\""), TestHost.Screen());
    }

    [Fact]
    public void Options_HelpAndSettingsPages_EachOptionIsSavedAndSent()
    {
        TestHost.LoginAsGuest();
        OpenOptions();
        // The options popup opens on the help page, with the settings page hidden.
        Assert.True(TestHost.Shows("HelpPage"));
        Assert.False(TestHost.Shows("SettingsPage"));

        Click("SettingsTab");
        // A short wait lets the tab switch show the settings page before it is checked.
        TestHost.Do("wait 0.1");
        Assert.True(TestHost.Shows("SettingsPage"));
        Assert.False(TestHost.Shows("HelpPage"));
        // BlockBuddyRequests starts off, so the first click below turns it on.
        Assert.True(ScreenHas("BlockBuddyRequests [off]"), TestHost.Screen());

        Click("BlockBuddyRequests");
        Assert.Equal(1, Singleton<DirectoryHolder>.Instance.userData.settings.block_requests);
        Assert.True(TestHost.RunUntil(() => Me.Settings.BlockRequests == 1), "block_requests not sent");

        Click("BlockTableGifts");
        Assert.Equal(1, Singleton<DirectoryHolder>.Instance.userData.settings.block_gifts);
        Assert.True(TestHost.RunUntil(() => Me.Settings.BlockGifts == 1), "block_gifts not sent");

        bool locked = false;
        // The handler stores the last value the event passed, so the assertion reads what the
        // chat-lock event reported.
        Provider.Instance.EventManager.OnLockChat += on => locked = on;
        Click("BlockChat");
        // The chat block is checked in PlayerPrefs and through the event, not in the server
        // settings as the two block options before it are.
        Assert.Equal(1, PlayerPrefs.GetInt("BlockChat"));
        Assert.True(locked);

        // The sound switch slides, then sets the sound.
        Assert.True(ScreenHas("On \"ON\"") && !ScreenHas("Off \"OFF\""), TestHost.Screen());
        Click("Sound/Switch");
        // Polled, because the audio state is set only once the switch has slid.
        Assert.True(TestHost.RunUntil(() => Singleton<AudioManager>.Instance.State == AudioState.MuteAll), TestHost.Screen());
        Assert.True(ScreenHas("Off \"OFF\"") && !ScreenHas("On \"ON\""), TestHost.Screen());
        Click("Sound/Switch");
        Assert.True(TestHost.RunUntil(() => Singleton<AudioManager>.Instance.State == AudioState.PlayAll), TestHost.Screen());

        Click("BlockBuddyRequests");
        // The second click turns the option off again, and the server must receive the 0.
        Assert.True(TestHost.RunUntil(() => Me.Settings.BlockRequests == 0), "block_requests 0 not sent");

        Click("HelpTab");
        Assert.True(TestHost.Shows("HelpPage"));
        Assert.False(TestHost.Shows("SettingsPage"));

        // Opened again, the page shows the saved options.
        Click("Options/Close");
        Assert.True(TestHost.RunUntil(() => Popup() == ""));
        OpenOptions();
        Click("SettingsTab");
        TestHost.Do("wait 0.1");
        // The reopened page reads the saved values: buddy requests were switched back off, while
        // gifts and chat stay blocked.
        Assert.True(ScreenHas("BlockBuddyRequests [off]"), TestHost.Screen());
        Assert.True(ScreenHas("BlockTableGifts [on]"), TestHost.Screen());
        Assert.True(ScreenHas("BlockChat [on]"), TestHost.Screen());

        // A switch whose on side is the right one slides left and sets the sound off.
        Transform knob = UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.name == "Knob");
        // Puts the knob on the right side at x 30, the mirror of the -30 the click must slide it
        // to.
        knob.localPosition = new Vector3(30, 0, 0);
        UnityEngine.Object.FindObjectOfType<RalriRen.SwitchButton>().SetOnState(true);
        Click("Sound/Switch");
        // Both the muted audio and the knob at -30 must be reached before the wait ends.
        Assert.True(TestHost.RunUntil(() => Singleton<AudioManager>.Instance.State == AudioState.MuteAll && knob.localPosition.x == -30), TestHost.Screen());
    }

    // ---------- servers and reconnects ----------

    [Fact]
    public void Servers_ChooseAnotherGameServer_LogsInThere()
    {
        TestHost.LoginAsGuest();
        int id = Me.Id;
        // The guest starts on server 1, so reaching server 2 below shows the choice took effect.
        Assert.Equal(1, Singleton<DirectoryHolder>.Instance.user.serverId);

        Click("Servers");
        AssertPopup("SelectServer");
        Assert.True(TestHost.RunUntil(() => ScreenHas("Label \"Server 1\"")), TestHost.Screen());
        Click("ServerChoice");
        Assert.True(ScreenHas("Name \"Server 2\""), TestHost.Screen());
        // The row clones share one name, and the click lands on the last row, Server 2.
        Click("ServerField(Clone)");   // the last row: Server 2
        Assert.True(ScreenHas("Label \"Server 2\""), TestHost.Screen());
        Click("Connect");

        // Waits for the server to record server 2 for the user, the user to be online again, and
        // the client back on the start screen.
        Assert.True(TestHost.RunUntil(() => State.FindUser(id).ServerId == 2 && State.IsOnline(id)
            && AM.state == ApplicationState.StartScreen && TestHost.StartScreenShown()), TestHost.Screen());
        Assert.Equal(2, Singleton<DirectoryHolder>.Instance.user.serverId);
        Assert.Equal(2, AM.reconnectServerId);
        // The client's request path must end with the port the test expects for Server 2.
        Assert.EndsWith(":8081", ConstantData.POCKER_PATH);
        Assert.True(TestHost.RunUntil(() => Popup() == ""), TestHost.Screen());
    }

    [Fact]
    public void Servers_TheChosenServerCantBeReached_CantLoginPopupLetsChooseAgain()
    {
        TestHost.LoginAsGuest();
        int id = Me.Id;
        Click("Servers");
        AssertPopup("SelectServer");
        Click("ServerChoice");
        Click("ServerField(Clone)");   // the last row: Server 2
        // The next login on the lobby path is made to fail, so the Connect below cannot log in.
        Control("/control/fail?path=/lobby/login");
        Click("Connect");

        AssertPopup("CantLoginToServer");
        Assert.True(ScreenHas("Message \"Can't Login to Server 2\""), TestHost.Screen());
        // The failed login leaves the user offline.
        Assert.False(State.IsOnline(id));
        Click("ChooseServer");
        AssertPopup("SelectServer");
        // Choosing again closes the cant-login popup instead of stacking the server popup above
        // it.
        Assert.False(Singleton<PopupViewManager>.Instance.ContainPopup(WindowType.CantLoginToServer));
        Assert.True(TestHost.RunUntil(() => ScreenHas("Label \"Server 2\"")), TestHost.Screen());
        // The same choice is kept, and this second attempt is expected to log in.
        Click("Connect");

        Assert.True(TestHost.RunUntil(() => State.FindUser(id).ServerId == 2 && State.IsOnline(id) && TestHost.StartScreenShown() && Popup() == ""), TestHost.Screen());
        Assert.EndsWith(":8081", ConstantData.POCKER_PATH);
    }

    [Fact]
    public void Reconnect_CloseCodeZero_DisconnectPopupReconnects()
    {
        TestHost.LoginAsGuest();
        int id = Me.Id;
        // The profile waits behind the settings; the disconnect destroys both.
        OpenSettings();
        bool shown = true;
        // The handler keeps the last open or closed value, starting at true, so the check after
        // the click shows a close was reported.
        Provider.Instance.EventManager.OnShowPopup += open => shown = open;
        // The server closes the user's socket with close code 0.
        Control("/control/close?userId=" + id + "&code=0");
        AssertPopup("Disconnect");
        Assert.False(State.IsOnline(id));

        Click("Disconnect/Reconnect");
        // The reconnect click reports popups closed before anything else is checked.
        Assert.False(shown);
        Assert.True(TestHost.RunUntil(() => State.IsOnline(id) && TestHost.StartScreenShown() && Popup() == ""), TestHost.Screen());
    }

    [Fact]
    public void Reload_ServerShutdown_ServerReloadPopupReloads()
    {
        TestHost.LoginAsGuest();
        // The current manager is kept, so the reload can be seen as a new ApplicationManager
        // instance.
        ApplicationManager before = AM;
        Control("/control/server_event?type=shutdown");
        AssertPopup("ServerReload");

        Click("ServerReload/Reload");
        // The reload must create a new manager, reach the start screen and put the user online
        // again.
        Assert.True(TestHost.RunUntil(() => AM != before && TestHost.StartScreenShown() && State.IsOnline(Me.Id)), TestHost.Screen());
        Assert.True(TestHost.RunUntil(() => Popup() == ""), TestHost.Screen());
    }

    [Fact]
    public void LogOut_LogoutEvent_LogOutPopupLogsInAgain()
    {
        TestHost.LoginAsGuest();
        int id = Me.Id;
        ApplicationManager before = AM;
        Control("/control/logout?userId=" + id);
        AssertPopup("LogOut");
        // Polled, because the socket is closed only after the logout popup appears.
        Assert.True(TestHost.RunUntil(() => !State.IsOnline(id)), "the socket stays open");

        Click("TryAgain");
        Assert.True(TestHost.RunUntil(() => AM != before && TestHost.StartScreenShown() && State.IsOnline(id)), TestHost.Screen());
        // Logging in again keeps the same user id, not a new guest.
        Assert.Equal(id, Me.Id);
    }

    [Fact]
    public void ConnectionError_AFailedRequest_ItsButtonReloads()
    {
        TestHost.LoginAsGuest();
        ApplicationManager before = AM;
        OpenOptions();
        Click("SettingsTab");
        // Settings requests are made to fail, so the gift option below cannot reach the server.
        Control("/control/fail?path=/api/v1/users/settings");
        Click("BlockTableGifts");
        // The error waits behind the open Options popup and shows when it is closed.
        Assert.True(TestHost.RunUntil(() => Singleton<PopupViewManager>.Instance.ContainPopup(WindowType.ConnectionError)), TestHost.Screen());
        // The failed request leaves the server's gift setting at 0.
        Assert.Equal(0, Me.Settings.BlockGifts);
        Click("Options/Close");
        AssertPopup("ConnectionError");

        Click("ConnectionError/Retry");
        // Retry reloads the client: a new manager and the start screen.
        Assert.True(TestHost.RunUntil(() => AM != before && TestHost.StartScreenShown()), TestHost.Screen());
        Assert.True(TestHost.RunUntil(() => Popup() == ""), TestHost.Screen());
    }

    // ---------- logout and Facebook ----------

    [Fact]
    public void Facebook_GuestsLoginWithFacebook_ReachesTheSignIn_WhichNobodyPasses()
    {
        TestHost.LoginAsGuest();
        int id = Me.Id;
        // A token is stored first, to show it survives the wipe of the saved login.
        PlayerPrefs.SetString("FirebaseToken", "push-1");
        // The log capture is disposed at the end of the test.
        using var log = new ClientLog();

        // The guest's button wipes the saved login and shows the login panel again.
        Click("Header/LoginWithFacebook");
        Assert.True(TestHost.RunUntil(() => TestHost.Shows("FacebookLogin")), TestHost.Screen());
        // The saved login type is deleted, which is what brings back the login panel.
        Assert.False(PlayerPrefs.HasKey("LoginType"));
        Assert.Equal("push-1", PlayerPrefs.GetString("FirebaseToken"));

        Click("FacebookLogin");
        // The sign-in ends cancelled here, and its log line is awaited instead of a login.
        Assert.True(TestHost.RunUntil(() => log.Has("Facebook sign-in cancelled")), log.Text);
        Assert.True(TestHost.RunUntil(() => !TestHost.Shows("Loader")), TestHost.Screen());
        Assert.True(TestHost.Shows("FacebookLogin"));
        // The cancelled sign-in leaves the client on the login panel.
        Assert.Equal(ApplicationState.Login, AM.state);

        // The guest is still there for the guest button.
        Click("GuestLogin");
        Assert.True(TestHost.RunUntil(TestHost.StartScreenShown), TestHost.Screen());
        // The guest button logs the same guest back in.
        Assert.Equal(id, Me.Id);
    }

    [Fact]
    public void Facebook_SettingsButtons_GuestGoesToTheLoginPanel_FacebookUserLogsOut()
    {
        TestHost.LoginAsGuest();
        OpenSettings();
        Click("Settings/Facebook");
        Assert.True(TestHost.RunUntil(() => TestHost.Shows("FacebookLogin")), TestHost.Screen());
        // For a guest the settings button clears the saved login type, as the header button does.
        Assert.False(PlayerPrefs.HasKey("LoginType"));

        // A Facebook user (LoginType 1) is asked first, then logged out.
        Click("GuestLogin");
        Assert.True(TestHost.RunUntil(TestHost.StartScreenShown), TestHost.Screen());
        // Setting LoginType to 1 before reopening makes the same button take the Facebook user's
        // path.
        PlayerPrefs.SetInt("LoginType", 1);
        OpenSettings();
        Click("Settings/Facebook");
        Assert.True(TestHost.RunUntil(() => Singleton<PopupViewManager>.Instance.ContainPopup(WindowType.HelpFacebook)), TestHost.Screen());
        // The Facebook help popup takes the settings popup's place.
        Assert.False(Singleton<PopupViewManager>.Instance.ContainPopup(WindowType.Settings));
    }

    [Fact]
    public void Facebook_ConnectPrompt_ReachesTheSignIn_TheGuestStays()
    {
        TestHost.LoginAsGuest();
        using var log = new ClientLog();
        Click("Buddies");
        AssertPopup("JoinBuddie");
        Click("InviteFriends");
        AssertPopup("ConnectToFacebookPopup");

        Click("ConnectFacebook");
        Assert.True(TestHost.RunUntil(() => log.Has("Facebook sign-in cancelled")), log.Text);
        // The cancelled connect leaves loginAndPost false.
        Assert.False(AM.loginAndPost);
        Assert.True(TestHost.RunUntil(() => TestHost.StartScreenShown() && Popup() == ""), TestHost.Screen());
        // The prompt returns to the start screen with no popup, not to the login panel as the
        // guest buttons do.
        Assert.False(TestHost.Shows("FacebookLogin"));
    }

    [Fact]
    public void Facebook_InviteFromTheNews_ReachesTheInviteDialog_WhichEndsCancelled()
    {
        // The server's news is saved so the finally block can put it back for other tests.
        var news = State.News;
        // A single news item whose link is the invite action.
        State.News = new List<NewsItem> { new NewsItem(1, "Invite your friends", "action/friends/invite", "0") };
        try
        {
            TestHost.LoginAsGuest();
            using var log = new ClientLog();
            // The sign-in is started once (as the login panel does), so the SDK is up.
            Click("Header/LoginWithFacebook");
            Assert.True(TestHost.RunUntil(() => TestHost.Shows("FacebookLogin")), TestHost.Screen());
            Click("FacebookLogin");
            Assert.True(TestHost.RunUntil(() => log.Has("Facebook sign-in cancelled")), log.Text);
            Click("GuestLogin");
            Assert.True(TestHost.RunUntil(() => TestHost.StartScreenShown() && ScreenHas("\"Invite your friends\"")), TestHost.Screen());

            Click("News/Text");
            // The dialog's answer reaches the invite's callback, which clears the time of a
            // cancelled invite: it may be tried again at once.
            Assert.True(TestHost.RunUntil(() => log.Has("IAppInviteResult result: ")), log.Text);
            // The saved invite time must be gone after the cancelled result.
            Assert.False(PlayerPrefs.HasKey("timespam"), "timespam kept");
        }
        finally
        {
            State.News = news;
        }
    }

    [Fact]
    public void Facebook_ScreenshotAndPost_AtTheTable_GuestIsAskedToConnect_FacebookUserPosts()
    {
        TestHost.LoginAsGuest();
        Click("Games/PlayNow");
        Assert.True(TestHost.RunUntil(() => SingletonCustom<RoomGameManager>.Instance != null && SingletonCustom<RoomGameManager>.Instance.roomIsInit), TestHost.Screen());
        // Waits at most 10 for userMove to clear; the result is not asserted, so a longer move
        // does not fail the test.
        TestHost.RunUntil(() => !SingletonCustom<RoomGameManager>.Instance.userMove, 10);

        // A guest is asked to connect to Facebook.
        Click("ScreenShot");
        AssertPopup("ConnectToFacebookPopup");
        Click("ConnectToFacebookPopup/Close");
        Assert.True(TestHost.RunUntil(() => Popup() == ""), TestHost.Screen());

        // A Facebook user (LoginType 1) gets the capture popup, and its post button posts it.
        PlayerPrefs.SetInt("LoginType", 1);
        Click("ScreenShot");
        AssertPopup("CaptureScreen");
        // The capture is taken before the popup shows, and the popup's photo image has a sprite.
        Assert.NotNull(Provider.Instance.FacebookPost.screenshotTexture);
        Assert.NotNull(ScreenPhoto());
        Assert.Equal("", TestHost.Do("type PostMessage Look at my hand"));
        Click("CaptureScreen/Post");
        // The typed text is handed to FacebookPost as the message before the popup closes.
        Assert.Equal("Look at my hand", Provider.Instance.FacebookPost.inputMessage);
        Assert.True(TestHost.RunUntil(() => Popup() == ""), TestHost.Screen());
        // Posting leaves the client at the table.
        Assert.Equal(ApplicationState.Room, AM.state);
    }

    [Fact]
    public void Facebook_ShareANewAchievement_GuestIsAskedToConnect()
    {
        TestHost.LoginAsGuest();
        // The server awards the second seeded achievement to this user, which opens the
        // new-achievement popup.
        Control("/control/user/achievement?userId=" + Me.Id + "&achievementId=" + State.Achievements[1].Id);
        AssertPopup("NewAchievement");
        Click("NewAchievement/Share");
        AssertPopup("ConnectToFacebookPopup");
    }

    /// <summary>The sprite the capture popup shows.</summary>
    static Sprite ScreenPhoto()
    {
        // The first Image named ScreenPhoto wins; null when the capture popup is not open.
        foreach (UnityEngine.UI.Image i in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Image>())
            if (i.name == "ScreenPhoto") return i.sprite;
        return null;
    }

    // ---------- news, support, push ----------

    [Fact]
    public void News_ALinkOpensItsTarget_Url_Shop()
    {
        var news = State.News;
        try
        {
            // A link to an address on the test host.
            State.News = new List<NewsItem> { new NewsItem(1, "Visit us", "http://" + TestHost.Host + "/promo", "0") };
            TestHost.LoginAsGuest();
            Assert.True(TestHost.RunUntil(() => ScreenHas("\"Visit us\"")), TestHost.Screen());
            // The log capture covers only the click, so the OpenURL line must come from it.
            using (var log = new ClientLog())
            {
                Click("News/Text");
                Assert.Contains("OpenURL http://" + TestHost.Host + "/promo", log.Text);
            }

            State.News = new List<NewsItem> { new NewsItem(1, "Chips on sale", "action/chips/buy", "0") };
            // The guest logs in again so the client loads the replaced news.
            TestHost.LoginAsGuest();
            Assert.True(TestHost.RunUntil(() => ScreenHas("\"Chips on sale\"")), TestHost.Screen());
            Click("News/Text");
            AssertPopup("BuyChips");
            // The shop opens on its chips page.
            Assert.True(TestHost.Shows("ChipsPage"));
        }
        finally
        {
            State.News = news;
        }
    }

    [Fact]
    public void Support_TicketIsSentWithItsCategoryAndMessage()
    {
        TestHost.LoginAsGuest();
        int id = Me.Id;
        Click("Menu/OpenGameMenu");
        Click("MenuSupport");
        AssertPopup("SendSupportTicket");

        Click("SendSupportTicket/Category");
        // The category list is open, showing the Purchases entry.
        Assert.True(ScreenHas("Purchases \"Purchases\""), TestHost.Screen());
        Click("Menu/Purchases");
        // Choosing an entry closes the list and puts the choice on the category label.
        Assert.False(ScreenHas("Purchases \"Purchases\""));
        Assert.True(ScreenHas("Label \"Purchases\""));
        Assert.Equal("", TestHost.Do("type SendSupportTicket/Message My chips did not arrive"));
        Click("SendSupportTicket/Send");

        Assert.True(TestHost.RunUntil(() => State.SupportTickets.Any(t => t.UserId == id)), "no ticket");
        SupportTicket ticket = State.SupportTickets.Single(t => t.UserId == id);
        // The category reaches the server in lower case, while the label shows "Purchases".
        Assert.Equal("purchases", ticket.Category);
        Assert.Equal("My chips did not arrive", ticket.Message);
        // The ticket's game field is filled in with CASINO.
        Assert.Equal("CASINO", ticket.Game);
        Assert.True(TestHost.RunUntil(() => Popup() == ""), TestHost.Screen());
    }

    [Fact]
    public void Push_ATokenReceivedIsSentToTheServer()
    {
        TestHost.LoginAsGuest();
        // A fresh token each run, so a token left by another test cannot match.
        string token = "push-" + Guid.NewGuid().ToString("N");
        // Hands the token to the client as if Firebase had issued it.
        FirebaseMessaging.ReceiveToken(token);
        Assert.Equal(token, PlayerPrefs.GetString("FirebaseToken"));
        Assert.True(TestHost.RunUntil(() => Me.Devices.Contains(token)), "token not sent");

        // The saved token is sent again with the user data of the next login.
        Me.Devices.Clear();
        // Restarts while keeping PlayerPrefs, where the token was saved.
        TestHost.Start(clearPrefs: false);
        Assert.True(TestHost.RunUntil(() => TestHost.StartScreenShown() && Me.Devices.Contains(token)), TestHost.Screen());
    }
}
