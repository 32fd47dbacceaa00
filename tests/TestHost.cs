// Shared set-up of the tests: one server stand-in per test run (on env POKER_TEST_HOST, default
// 127.0.0.1), the client started as the Player starts it (same scenes, same console commands), and
// the helpers more than one test class uses.
using System.Diagnostics;
using System.Net.Http;
using System.Text.Json;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestHost
{
    static readonly object Sync = new();
    static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(10) };
    static PokerServer server;

    /// <summary>Loopback address of the server stand-in.</summary>
    public static string Host { get; } =
        string.IsNullOrEmpty(Environment.GetEnvironmentVariable("POKER_TEST_HOST")) ? "127.0.0.1" : Environment.GetEnvironmentVariable("POKER_TEST_HOST");

    public static string ConfigUrl => "http://" + Host + "/files/configs/poker.xml";

    /// <summary>The in-process server stand-in, started on first use and stopped when the run ends.</summary>
    public static PokerServer Server
    {
        get
        {
            lock (Sync)
            {
                if (server == null)
                {
                    server = PokerServer.Start(Host);
                    AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Stop();
                }
                return server;
            }
        }
    }

    /// <summary>Destroys whatever ran before, optionally wipes the prefs, and loads scene 0 as the
    /// Player does, with the config pointed at the stand-in.</summary>
    public static void Start(bool clearPrefs = true)
    {
        _ = Server;
        EngineHost.Reset();
        if (clearPrefs)
        {
            PlayerPrefs.DeleteAll();
            // A new guest plays now: earlier tests' guests leave their tables.
            foreach (var user in Server.State.Users.Where(u => !u.IsBot).ToList()) Server.State.LeaveTables(user);
        }
        Program.RegisterScenes();
        ConstantData.POKER_CONFIG_PATH = ConfigUrl;
        SceneManager.LoadScene(0);
    }

    /// <summary>One console command, as typed into the Player.</summary>
    public static string Do(string command) => EngineHost.Execute(command);

    public static string Screen() => Do("screen");

    /// <summary>Runs frames until cond holds or the time is up; returns cond.</summary>
    public static bool RunUntil(Func<bool> cond, double seconds = 20)
    {
        var sw = Stopwatch.StartNew();
        while (!cond())
        {
            if (sw.Elapsed.TotalSeconds > seconds) return cond();
            EngineHost.Frame();
            Thread.Sleep(10);
        }
        return true;
    }

    /// <summary>True when an active object of that name is on the screen.</summary>
    public static bool Shows(string name)
    {
        foreach (string line in Screen().Split('\n'))
        {
            string l = line.TrimStart();
            if (l == name || l.StartsWith(name + " ")) return true;
        }
        return false;
    }

    /// <summary>The start screen is up with its data (user name set, loaders gone).</summary>
    public static bool StartScreenShown() =>
        Provider.Instance != null && Provider.Instance.ApplicationManager.state == ApplicationState.StartScreen
        && StartScreenUserData.Instance != null && StartScreenUserData.Instance.userName.text != ""
        && !Shows("Loader");

    /// <summary>Start, click the login panel's guest button, run until the start screen shows.</summary>
    public static void LoginAsGuest()
    {
        Start();
        Assert.True(RunUntil(() => Shows("GuestLogin")), "no login panel:\n" + Screen());
        Assert.Equal("", Do("click GuestLogin"));
        Assert.True(RunUntil(StartScreenShown), "no start screen after the guest login:\n" + Screen());
    }

    /// <summary>The logged-in player's user on the server stand-in.</summary>
    public static Server.User Me => Server.State.FindUser(Singleton<PlayerHolder>.Instance.userInfo.id);

    /// <summary>The console's click; asserts the command was taken.</summary>
    public static void Click(string name) => Assert.Equal("", Do("click " + name));

    /// <summary>Calls a control endpoint of the server stand-in; asserts {success:true} and returns
    /// the answer.</summary>
    public static JsonElement Control(string pathAndQuery)
    {
        _ = Server;
        string body = Http.GetStringAsync("http://" + Host + pathAndQuery).GetAwaiter().GetResult();
        JsonElement root = JsonDocument.Parse(body).RootElement.Clone();
        Assert.True(root.GetProperty("success").GetBoolean(), pathAndQuery + " → " + body);
        return root;
    }

    /// <summary>The name of the popup shown on top, "" when none is.</summary>
    public static string Popup() => Singleton<PopupViewManager>.Instance.GetOpenedPopup() is GameObject g && g != null && g.activeInHierarchy ? g.name : "";

    /// <summary>Runs until that popup is the one shown.</summary>
    public static void AssertPopup(string name, double seconds = 20)
    {
        Assert.True(RunUntil(() => Popup() == name, seconds), "no " + name + " popup:\n" + Screen());
        Do("wait 0.1");   // its Start has run
    }

    /// <summary>The game menu's leaderboard entry; runs until the friends' list is shown.</summary>
    public static void OpenLeaderboard()
    {
        Click("OpenGameMenu");
        Click("MenuLeaderboard");
        Assert.True(RunUntil(() => SingletonCustom<LeaderBoardController>.Instance != null && Shows("Leaderboard")
            && SingletonCustom<LeaderBoardController>.Instance.friendsLeaderboard.top_chips_friends?.Length > 0
            && !Shows("RequestLoader")), Screen());
    }
}
