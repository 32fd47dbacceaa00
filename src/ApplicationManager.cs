using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using Firebase.Messaging;
using iCore;

/// <summary>
/// Drives the start: loads the configuration, logs in (guest or Facebook), and owns which root
/// window is shown (StartScreen, Lobby or Room) and the two loaders. Lives on the Provider object.
/// </summary>
public class ApplicationManager : MonoBehaviour, IManager
{
    public ApplicationState state { get; set; }
    public CurrentRoom currentRoom { get; set; }
    public CurrentState currentState { get; set; }
    public bool isAllInRoom { get; set; }
    public bool loginAndPost { get; set; }
    public bool closePause { get; set; }
    public bool inAppLoaded { get; set; }
    public int reconnectServerId { get; private set; }
    public Dictionary<string, string> convertDataList { get; set; } = new Dictionary<string, string>();

    [SerializeField]
    private Camera sceneCamera;
    [SerializeField]
    private Camera popupsCamera;
    public Camera SceneCamera { get { return sceneCamera; } }
    public Camera PopupsCamera { get { return popupsCamera; } }

    private GameObject root;
    private WindowType rootType;
    private GameObject loader;
    private GameObject simpleLoader;
    private string guestUid;
    private bool promoDue;

    public void Init()
    {
        state = ApplicationState.CheckChashe;
        guestUid = PlayerPrefs.GetString("GuestUid");
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
        Singleton<StompMessageHandler>.Instance.Init();
        StartCoroutine(Boot());
    }

    /// <summary>
    /// Waits one frame, so the other scene objects have run Awake, then loads the configuration.
    /// </summary>
    IEnumerator Boot()
    {
        yield return null;
        SendLoader(true);
        Singleton<ConfigurationData>.Instance.InitData(OnConfigLoaded);
    }

    void OnConfigLoaded(RequestStatus status)
    {
        // On failure DataLoadManager has already opened the ConnectionError popup.
        if (status != RequestStatus.OK)
        {
            SendLoader(false);
            return;
        }
        state = ApplicationState.Login;
        LoginBySavedType();
    }

    void OnDestroy()
    {
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
        // The logout flows wipe every pref a frame before they reload the scene; the guest uid is
        // written back here, as they write back FirebaseToken, so the device keeps its guest.
        if (!string.IsNullOrEmpty(guestUid) && !PlayerPrefs.HasKey("GuestUid"))
        {
            PlayerPrefs.SetString("GuestUid", guestUid);
        }
    }

    #region Login

    /// <summary>
    /// LoginType 2 is guest, 1 is Facebook; with none saved the login panel waits for a button.
    /// </summary>
    void LoginBySavedType()
    {
        int loginType = PlayerPrefs.GetInt("LoginType");
        if (loginType == 2)
        {
            GuestLogin();
        }
        else if (loginType == 1)
        {
            FacebookLogin();
        }
        else
        {
            SendLoader(false);
            Singleton<PopupViewManager>.Instance.ShowStartLogginScreen();
        }
    }

    public void GuestLogin()
    {
        if (string.IsNullOrEmpty(guestUid))
        {
            guestUid = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString("GuestUid", guestUid);
        }
        PlayerPrefs.SetInt("LoginType", 2);
        CasinoLogin(string.Empty, guestUid, 2);
    }

    public void FacebookLogin()
    {
        SendLoader(true);
        if (FB.IsInitialized)
        {
            FacebookSignIn();
        }
        else
        {
            FB.Init(FacebookSignIn, null, null);
        }
    }

    void FacebookSignIn()
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "email", "user_friends" }, OnFacebookSignIn);
    }

    void OnFacebookSignIn(ILoginResult result)
    {
        loginAndPost = false;
        if (FB.IsLoggedIn)
        {
            PlayerPrefs.SetInt("LoginType", 1);
            PlayerPrefs.SetString("FACEBOOK_TOKEN", AccessToken.CurrentAccessToken.TokenString);
            CasinoLogin(AccessToken.CurrentAccessToken.TokenString, AccessToken.CurrentAccessToken.UserId, 1);
        }
        else
        {
            Debug.Log("[ApplicationManager] Facebook sign-in " + (result.Cancelled ? "cancelled" : "failed: " + result.Error));
            SendLoader(false);
            if (!string.IsNullOrEmpty(result.Error))
            {
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.FbLoginError, WindowState.Null, result.Error);
            }
            // A user already past the login keeps the screen he is on.
            if (state == ApplicationState.Login)
            {
                Singleton<PopupViewManager>.Instance.ShowStartLogginScreen();
            }
        }
    }

    void CasinoLogin(string token, string uid, int loginType)
    {
        SendLoader(true);
        Provider.Instance.ConnectionManager.LoginEvent -= OnCasinoLogin;
        Provider.Instance.ConnectionManager.LoginEvent += OnCasinoLogin;
        Provider.Instance.ConnectionManager.CasinoAutorization(token, uid, loginType);
    }

    void OnCasinoLogin(RequestStatus status)
    {
        Provider.Instance.ConnectionManager.LoginEvent -= OnCasinoLogin;
        // A failed request has already opened the ConnectionError popup.
        if (status != RequestStatus.OK)
        {
            SendLoader(false);
            return;
        }
        reconnectServerId = Singleton<DirectoryHolder>.Instance.user.serverId;
        promoDue = true;
        // Club and bonus replies raise the same event, so the handler is removed on arrival.
        Provider.Instance.ConnectionManager.GetUserDataEvent -= OnUserData;
        Provider.Instance.ConnectionManager.GetUserDataEvent += OnUserData;
        Provider.Instance.ConnectionManager.GetUserData();
        Provider.Instance.ConnectionManager.GetAchievements();
        Provider.Instance.ConnectionManager.GetPayments("android");
    }

    /// <summary>
    /// The game server is chosen by the user data reply, so the socket login waits for it. From
    /// there the socket's LoginEvent brings the start screen (PlayerHandler.LoginPlayer).
    /// </summary>
    void OnUserData(RequestStatus status)
    {
        Provider.Instance.ConnectionManager.GetUserDataEvent -= OnUserData;
        if (status == RequestStatus.OK)
        {
            Provider.Instance.ConnectionManager.Login_Socket();
        }
        else
        {
            SendLoader(false);
        }
    }

    public void Relogin()
    {
        if (loginAndPost || PlayerPrefs.GetInt("LoginType") == 1)
        {
            FacebookLogin();
        }
        else
        {
            SendLoader(false);
            Singleton<PopupViewManager>.Instance.ShowStartLogginScreen();
        }
    }

    public void ReloginFacebook()
    {
        LoginBySavedType();
    }

    #endregion Login

    #region Windows

    /// <summary>
    /// Root windows are exclusive: showing one destroys the one shown before.
    /// </summary>
    void ShowRoot(WindowType type)
    {
        if (root != null)
        {
            Destroy(root);
        }
        root = Provider.Instance.ResourcesLoader.GetRoot(type);
        rootType = type;
    }

    /// <summary>
    /// Runs only when the Room root is the one shown.
    /// </summary>
    void LeaveRoomWindow()
    {
        if (root != null && rootType == WindowType.Room)
        {
            Provider.Instance.EventManager.ResetRoom();
            Singleton<PopupViewManager>.Instance.ResetChats();
            Singleton<PopupViewManager>.Instance.ClearGamePopupsList();
            Singleton<PopupViewManager>.Instance.ViewSitnGoMessage(0);
        }
    }

    public void SetApplicationState(ApplicationState newState)
    {
        switch (newState)
        {
            case ApplicationState.Room:
                // Set before the Room root exists: room messages are parked until the room is ready.
                state = ApplicationState.Room;
                currentState = CurrentState.Play;
                ShowRoot(WindowType.Room);
                StartCoroutine(Singleton<PlayerHandler>.Instance.WaitInitPlace());
                Provider.Instance.EventManager.ShowRoom();
                break;
            case ApplicationState.StartScreen:
                LoadStartScreen();
                break;
            case ApplicationState.Lobby:
                SetLobby(Singleton<PlayerHolder>.Instance.pokerType);
                break;
            default:
                state = newState;
                break;
        }
    }

    public void SetRoom()
    {
        SetApplicationState(ApplicationState.Room);
    }

    public void SetLobby(string pokerType)
    {
        Singleton<PlayerHolder>.Instance.pokerType = pokerType;
        LeaveRoomWindow();
        // The lobby has tabs only for these kinds; a room of another kind returns to Public. An
        // accepted 1x1 keeps PvpAccept: the lobby waits there for the new room.
        if (currentRoom != CurrentRoom.Public && currentRoom != CurrentRoom.Vip && currentRoom != CurrentRoom.SitnGo && currentRoom != CurrentRoom.SpinNGo && currentRoom != CurrentRoom.PvpAccept)
        {
            currentRoom = CurrentRoom.Public;
        }
        state = ApplicationState.Lobby;
        Singleton<PlayerHolder>.Instance.userState = UserState.Lobby;
        ShowRoot(WindowType.Lobby);
    }

    public void LoadStartScreen()
    {
        LeaveRoomWindow();
        state = ApplicationState.StartScreen;
        Singleton<PlayerHolder>.Instance.userState = UserState.StartScreen;
        ShowRoot(WindowType.StartScreen);
        StartCoroutine(Singleton<PlayerHandler>.Instance.InitStartScreenData());
        // The first promo of the configuration opens with the first start screen of a login.
        ConfigurationData.Promos promos = Singleton<ConfigurationData>.Instance.pokerConfiguration.promos;
        if (promoDue && promos != null && promos.promos.Count > 0)
        {
            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.SpecialPopup, WindowState.Null, promos.promos[0].pic, promos.promos[0].link);
        }
        promoDue = false;
        // Joining a buddy's table looks the room up among all rooms.
        Provider.Instance.ConnectionManager.GetRoomInfo();
    }

    public void PutInRoom(string roomId, decimal minBuyIn, string password, string type)
    {
        Provider.Instance.ConnectionManager.GetJoinRoom(roomId, password, type);
    }

    public void SendLoader(bool show)
    {
        if (show)
        {
            if (loader == null)
            {
                loader = Provider.Instance.ResourcesLoader.GetRoot(WindowType.Loader);
            }
        }
        else if (loader != null)
        {
            Destroy(loader);
            loader = null;
        }
    }

    public void SendSimpleLoader(bool show, string message)
    {
        if (show)
        {
            if (simpleLoader == null)
            {
                simpleLoader = Provider.Instance.ResourcesLoader.GetRoot(WindowType.SimpleLoader);
            }
            SimpleLoader view = simpleLoader.GetComponent<SimpleLoader>();
            if (view != null && view.message != null)
            {
                view.message.text = message;
            }
        }
        else if (simpleLoader != null)
        {
            Destroy(simpleLoader);
            simpleLoader = null;
        }
    }

    /// <summary>
    /// The shown screen has its data: the loaders go. After a server switch (FakeReset) the room
    /// asked for is joined.
    /// </summary>
    public void SendAllDataInitEvent()
    {
        SendSimpleLoader(false, string.Empty);
        SendLoader(false);
        FakeReset fakeReset = (FakeReset)FindObjectOfType(typeof(FakeReset));
        if (fakeReset != null && state != ApplicationState.Room)
        {
            if (!string.IsNullOrEmpty(fakeReset.roomId))
            {
                PutInRoom(fakeReset.roomId, 0, string.Empty, GetGameType(fakeReset.roomId));
            }
            Destroy(fakeReset.gameObject);
        }
    }

    string GetGameType(string roomId)
    {
        CurrentRooms allRooms = Singleton<DirectoryHolder>.Instance.allRooms;
        if (allRooms != null && allRooms.rooms != null)
        {
            PocketRoom room = allRooms.rooms.Find(r => r.roomId == roomId);
            if (room != null && !string.IsNullOrEmpty(room.gameType) && room.gameType != MP_GAME_TYPE.MP_POKER.ToString())
            {
                return "sitngo";
            }
        }
        return "poker";
    }

    public void SendLeaderBoard(bool open)
    {
        if (open)
        {
            if (!Singleton<PopupViewManager>.Instance.ContainPopup(WindowType.Leaderboard))
            {
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.Leaderboard);
            }
            Provider.Instance.EventManager.ShowLeaderBoard(true);
        }
        else
        {
            Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.Leaderboard);
            Singleton<PopupViewManager>.Instance.OpenRequestLoader(false);
            Provider.Instance.EventManager.ShowLeaderBoard(false);
        }
    }

    #endregion Windows

    /// <summary>
    /// Switches to another game server: logs in there again, then (SendAllDataInitEvent) joins
    /// roomId if one is given.
    /// </summary>
    public void ReconnectToServer(int serverId, string roomId)
    {
        ConfigurationData.Servers.Server server = Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers.Find(s => s.id == serverId && s.active == 1);
        if (server == null)
        {
            return;
        }
        reconnectServerId = serverId;
        FakeReset fakeReset = new GameObject("FakeReset").AddComponent<FakeReset>();
        fakeReset.serverId = serverId;
        fakeReset.roomId = roomId;
        Provider.Instance.SocketIOManager.CloseConnection();
        ConstantData.CASINO_PORT = Convert.ToInt32(server.ports.Split(',')[0]);
        ConstantData.POCKER_PATH = "http://" + server.host + ":" + ConstantData.CASINO_PORT;
        Provider.Instance.ConnectionManager.portIndex = 0;
        SendLoader(true);
        Provider.Instance.ConnectionManager.Login_SocketReconnect(serverId);
    }

    /// <summary>
    /// Fills Helper.convertDataKeys from the config's money postfixes (",K,M,..."); key 0 is no
    /// suffix.
    /// </summary>
    public void InitPostfixes()
    {
        ConfigurationData.Money money = Singleton<ConfigurationData>.Instance.pokerConfiguration.money;
        List<string> keys = money != null && !string.IsNullOrEmpty(money.postfixes) ? new List<string>(money.postfixes.Split(',')) : new List<string> { "K", "M", "B", "T" };
        if (keys[0] != string.Empty)
        {
            keys.Insert(0, string.Empty);
        }
        Provider.Instance.Helper.convertDataKeys = keys;
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        PlayerPrefs.SetString("FirebaseToken", token.Token);
        if (Singleton<DirectoryHolder>.Instance.user != null)
        {
            Provider.Instance.ConnectionManager.SendNotificationToken(token.Token);
        }
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log("Received a new message from: " + e.Message.From);
    }

    /// <summary>
    /// Pauses caused by the store's purchase screen or the Facebook dialog are not a sleep.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (closePause || (loginAndPost && pause))
        {
            return;
        }
        currentState = pause ? CurrentState.Sleep : CurrentState.Play;
        Provider.Instance.EventManager.SendOnSleep(pause);
    }
}
