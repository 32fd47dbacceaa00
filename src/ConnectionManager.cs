using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System;
using iCore;

public class ConnectionManager : MonoBehaviour
{
	System.Action<RequestStatus> action;
    /// <summary>
    /// Holds the callback last handed to SetRequest by the methods that assign it. Each request
    /// passes the delegate value into its own coroutine when it starts, so assigning this field
    /// again does not redirect a reply that is already in flight.
    /// </summary>
    System.Action<string> responceAction;

    [HideInInspector]
    public int hostIndex = 1;
    [HideInInspector]
	public int portIndex;
    [HideInInspector]
    public WWW currentWWW;
    [HideInInspector]
    public bool blockViewConnectionError;

    /// <summary>
    /// Purchase details kept from SendBuyChips until chip delivery succeeds. SendBuyChipsResponce
    /// then passes them on to PaymentVerification.
    /// </summary>
    private BuyData buyData;
    /// <summary>
    /// Number of failed chip deliveries in a row. SendBuyChipsResponce resends only while this is
    /// below 5 and sets it back to 0 on success.
    /// </summary>
    private int countOfAttempts;
    /// <summary>
    /// Parameters of the last PaymentVerification call. TryPaymentVerification resends them with a
    /// refreshed authToken.
    /// </summary>
    private Dictionary<string, string> tempRequest;
    /// <summary>
    /// Number of failed verification replies. A resend is scheduled only while it is below 5.
    /// </summary>
    private int countOfAttemptsPaymentVerifications;

    /// <summary>
    /// Stays -1 until Login_SocketReconnect stores the chosen server id. ManualReconnecToServer
    /// reads it as one-based, matching it against list position id - 1.
    /// </summary>
    private int manualReconnectServerId = -1;
    private List<BuyData> tempBuyDatas = new List<BuyData>();

    #region RequestMethods

    /// <summary>
    /// Plain GET with no query string. The download starts as soon as the WWW is constructed.
    /// </summary>
    public WWW GetRequest(string url)
    {
        return new WWW(url);
    }

    /// <summary>
    /// Sends the dictionary as form fields in a POST, one field per key. The dictionary forbids
    /// duplicate keys, so each field name appears at most once.
    /// </summary>
    public WWW PostRequest(string url, Dictionary<string, string> post)
    {
        WWWForm form = new WWWForm();

        foreach (KeyValuePair<string, string> post_arg in post)
        {
            form.AddField(post_arg.Key, post_arg.Value);
        }

        return new WWW(url, form);
    }

    /// <summary>
    /// Appends the pairs as a query string. Values are percent-escaped and null values become
    /// empty; keys are used as given. For example, {authToken:"a b", t:"3605"} gives
    /// url?authToken=a%20b&amp;t=3605. An empty dictionary leaves a bare "?" on the end of the URL.
    /// </summary>
    public WWW GetRequest(string url, Dictionary<string, string> get)
    {
        string query = "?";
        bool firstAdded = false;
        foreach (KeyValuePair<string, string> get_arg in get)
        {
            // The first pair gets no leading ampersand; every later pair is preceded by one.
            if (!firstAdded)
            {
                firstAdded = true;
            }
            else
            {
                query += "&";
            }
            query += get_arg.Key + "=" + Uri.EscapeDataString(get_arg.Value ?? string.Empty);
        }

        return new WWW(url + query);
    }

    /// <summary>
    /// Starts the request's coroutine on this component and returns at once. The callback runs on a
    /// later frame, and since Unity stops a component's coroutines when its GameObject is disabled
    /// or destroyed, the reply may then never be delivered.
    /// </summary>
    void SetRequest(WWW www, System.Action<string> responce)
    {
        StartCoroutine(SetRequestCoroutine(www, responce));
    }

    /// <summary>
    /// Waits for one request and always calls the callback exactly once: with the body on success,
    /// or with an empty string on error. Because of this, every handler in the class treats an
    /// empty string as a failed request.
    /// </summary>
    IEnumerator SetRequestCoroutine(WWW www, System.Action<string> responce)
    {
        currentWWW = www;
		Debug.Log ("Time: " + Time.time + "  url: " + www.url);
        // Unity resumes this coroutine only once the WWW has finished downloading or failed.
        yield return www;
        currentWWW = null;
        if(www.error == null)
        {
			Debug.Log ("<color=green>WWW Ok!: </color>" + www.text);
            responce(www.text);
        }
        else
        {
            // The callback runs before the popup decision below, so anything it changes, such as a
            // reconnect attempt setting blockViewConnectionError, is already in place when the
            // checks below read the flag.
            responce(string.Empty);

			Debug.Log ("<color=red>[ConnectionManager][SetRequestCoroutine] WWW error! </color>" + www.error + "from url " + www.url);
            // If a FakeReset object is in the scene, the failure is shown as a failed login to the
            // server with fakeReset.serverId. Its name is looked up in the configured list and
            // stays empty if no entry matches, giving "Can't Login to ". The object is then
            // destroyed, so the next failure falls back to the general connection popup.
            FakeReset fakeReset = (FakeReset)FindObjectOfType(typeof(FakeReset));
            if (fakeReset != null)
            {
                string serverName = string.Empty;
                List<ConfigurationData.Servers.Server> configServerList = Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers;
                if (configServerList != null && configServerList.Count > 0)
                {
                    foreach (ConfigurationData.Servers.Server item in configServerList)
                    {
                        if (item.id == fakeReset.serverId)
                        {
                            serverName = item.name;
                            break;
                        }
                    }
                }

                if(!blockViewConnectionError)
                    Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.CantLoginToServer, WindowState.Null, "Can't Login to " + serverName);

                Destroy(fakeReset.gameObject);
            }
            else
            {
                if (!Provider.Instance.ConnectionManager.blockViewConnectionError)
                    Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ConnectionError);
            }
        }
    }

    /// <summary>
    /// Seconds since local midnight; for example, 01:00:05 gives 3605. The room queries send it as
    /// their "t" parameter.
    /// </summary>
    int GetTime()
    {
        return (int)(DateTime.Now - DateTime.Today).TotalSeconds;
    }

    #endregion RequestMethods

    #region Login Methods
    /// <summary>
    /// Gets a game-server token for the logged-in casino user. It clears the old token, then posts
    /// the user's server login and password to /lobby/login on the current POCKER_PATH. If no
    /// casino user exists, it asks the application manager for a Facebook relogin instead.
    /// pockerUser must already exist, because its token is cleared before any check.
    /// </summary>
    public void Login_Socket()
    {
        Singleton<DirectoryHolder>.Instance.pockerUser.authToken = string.Empty;
        Dictionary<string, string> post = new Dictionary<string, string>();
        if (Singleton<DirectoryHolder>.Instance.user != null)
        {
            // Keeps a failed attempt silent so that Login_SocketResponce can move on to the next
            // server without a popup appearing.
            blockViewConnectionError = true;
            post.Add("login", Singleton<DirectoryHolder>.Instance.user.serverLogin);
            post.Add("password", Singleton<DirectoryHolder>.Instance.user.serverPass);
            post.Add("v", "1");

            responceAction = Login_SocketResponce;

            SetRequest(PostRequest(string.Concat(ConstantData.POCKER_PATH, "/lobby/login"), post), responceAction);
            post = null;
        }
        else
        {
            Provider.Instance.ApplicationManager.ReloginFacebook();
        }
    }

    /// <summary>
    /// Needs both an authToken and a userId in the reply. On success it builds a fresh PockerUser,
    /// with the userId parsed by int.Parse so that a non-numeric id throws, and resets the indices
    /// so the next reconnect starts at the first server's first port. It then records the assigned
    /// serverId and starts the socket with the token. A body containing "success":false moves on to
    /// the next server; any other non-empty reply that lacks the fields does nothing.
    /// </summary>
    void Login_SocketResponce(string responce)
    {
        Debug.Log ("Login_SocketResponce responce: " + responce);
        if (!string.IsNullOrEmpty(responce))
        {
            LoginSocket login = JsonConvert.DeserializeObject<LoginSocket>(responce);

            if(login != null && !string.IsNullOrEmpty(login.authToken) && !string.IsNullOrEmpty(login.userId))
            {
                Singleton<DirectoryHolder>.Instance.pockerUser = new PockerUser();
                Singleton<DirectoryHolder>.Instance.pockerUser.userId = int.Parse(login.userId);
                Singleton<DirectoryHolder>.Instance.pockerUser.authToken = login.authToken;
                portIndex = 0;
                hostIndex = 1;
                Singleton<DirectoryHolder>.Instance.user.serverId = login.serverId;
                Provider.Instance.SocketIOManager.InitSocketManager(Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
            }
            else
            {
                if (responce.Contains("\"success\":false"))
                {
                    Debug.LogError("Reconnect" + (login != null) + " " + string.IsNullOrEmpty(login.authToken) + " :" + login.userId);
                    ReconnectToServer();
                }
            }
        }
        else
        {
            // Takes a queued ConnectionError popup off the stack before trying the next server.
            Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.ConnectionError);
            ReconnectToServer();
        }
    }

    /// <summary>
    /// Picks the next server and port and retries Login_Socket. Inactive entries and exhausted port
    /// lists move hostIndex on, and the popup opens once hostIndex passes the list. Trace with
    /// servers A "8080,8081" and B "9000", both active, starting from 1/0: the first call tries
    /// A:8080, the second A:8081, the third moves to B and tries B:9000, and the fourth opens
    /// ConnectionError. An empty server list does nothing and leaves popups suppressed.
    /// </summary>
    public void ReconnectToServer()
    {
        blockViewConnectionError = true;
        List<ConfigurationData.Servers.Server> servers = Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers;
        if (servers.Count > 0)
        {
            // hostIndex beyond the list means every server has been tried, so popups are enabled
            // again and the error is shown.
            if (hostIndex <= servers.Count)
            {
                // The loop counter only limits how many entries are examined in one call; the
                // entry examined is always servers[hostIndex - 1], which moves forward as
                // hostIndex grows inside the loop.
                for (int i = hostIndex - 1; i < servers.Count; i++)
                {
                    if (servers[hostIndex - 1].active == 1)
                    {
                        ConstantData.POCKER_PATH = "http://" + servers[hostIndex - 1].host;
                        string[] ports = servers[hostIndex - 1].ports.Split(',');
                        // portIndex still names a port of this server, so the attempt goes to this
                        // host. Otherwise, the else branch moves to the next host with port 0.
                        if (ports.Length > 0 && portIndex < ports.Length)
                        {
                            // With several ports, this takes ports[portIndex] and leaves portIndex
                            // on the following port for the next failure. With a single port, the
                            // else branch uses the whole ports string and moves straight on to the
                            // next host.
                            if (ports.Length > 1)
                            {
                                ConstantData.CASINO_PORT = Convert.ToInt32(ports[portIndex]);
                                portIndex++;
                                if (portIndex > ports.Length)
                                {
                                    portIndex = 0;
                                    hostIndex++;
                                    Debug.LogError("host index: " + hostIndex);
                                    if (hostIndex > servers.Count)
                                    {
                                        blockViewConnectionError = false;
                                        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ConnectionError);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                ConstantData.CASINO_PORT = Convert.ToInt32(servers[hostIndex - 1].ports);
                                hostIndex++;

                            }
                            ConstantData.POCKER_PATH = ConstantData.POCKER_PATH + ":" + ConstantData.CASINO_PORT.ToString();
                            // Shows the loader and clears the game token, then sends the login.
                            // The break ends the search, because the reply will call back into
                            // this method if the attempt fails.
                            Provider.Instance.ApplicationManager.SendLoader(true);
                            Singleton<DirectoryHolder>.Instance.pockerUser.authToken = string.Empty;
                            Login_Socket();
                            break;
                        }
                        else
                        {
                            // This server has no port left at portIndex, so the loop goes on with
                            // the next host from its first port.
                            hostIndex++;
                            portIndex = 0;

                            if (hostIndex > servers.Count)
                            {
                                blockViewConnectionError = false;
                                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ConnectionError);
                            }
                        }
                    }
                    else
                    {
                        // Inactive servers are skipped. Running past the last entry re-enables
                        // popups and shows the connection error.
                        hostIndex++;
                        if (hostIndex > servers.Count)
                        {
                            blockViewConnectionError = false;
                            Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ConnectionError);
                        }
                    }
                }
            }
            else
            {
                blockViewConnectionError = false;
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ConnectionError);
            }
        }
    }

    /// <summary>
    /// Works like Login_Socket but is bound to one server the caller chose. It stores that id for
    /// ManualReconnecToServer, writes it to user.serverId, and routes the reply to
    /// Login_SocketReconnectResponce. It expects user and pockerUser to be non-null, since both are
    /// written before the null check below.
    /// </summary>
    public void Login_SocketReconnect(int serverId)
    {
        manualReconnectServerId = serverId;
        Singleton<DirectoryHolder>.Instance.user.serverId = serverId;
        Singleton<DirectoryHolder>.Instance.pockerUser.authToken = string.Empty;
        Dictionary<string, string> post = new Dictionary<string, string>();
        if (Singleton<DirectoryHolder>.Instance.user != null)
        {
            blockViewConnectionError = true;
            post.Add("login", Singleton<DirectoryHolder>.Instance.user.serverLogin);
            post.Add("password", Singleton<DirectoryHolder>.Instance.user.serverPass);
            post.Add("v", "1");

            responceAction = Login_SocketReconnectResponce;

            SetRequest(PostRequest(string.Concat(ConstantData.POCKER_PATH, "/lobby/login"), post), responceAction);
            post = null;
        }
        else
        {
            Provider.Instance.ApplicationManager.ReloginFacebook();
        }
    }

    /// <summary>
    /// Success is handled as in Login_SocketResponce, and in addition the CantLoginToServer popup
    /// is closed. Failures stay on the chosen server: a "success":false body or an empty reply goes
    /// to ManualReconnecToServer instead of moving through the whole list.
    /// </summary>
    void Login_SocketReconnectResponce(string responce)
    {
        Debug.Log ("Login_SocketReconnectResponce responce: " + responce);
        if (!string.IsNullOrEmpty(responce))
        {
            LoginSocket login = JsonConvert.DeserializeObject<LoginSocket>(responce);

            if (login != null && !string.IsNullOrEmpty(login.authToken) && !string.IsNullOrEmpty(login.userId))
            {
                Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.CantLoginToServer);
                Singleton<DirectoryHolder>.Instance.pockerUser = new PockerUser();
                Singleton<DirectoryHolder>.Instance.pockerUser.userId = int.Parse(login.userId);
                Singleton<DirectoryHolder>.Instance.pockerUser.authToken = login.authToken;
                portIndex = 0;
                hostIndex = 1;
                Singleton<DirectoryHolder>.Instance.user.serverId = login.serverId;
                Provider.Instance.SocketIOManager.InitSocketManager(Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
            }
            else
            {
                if (responce.Contains("\"success\":false"))
                {
                    ManualReconnecToServer();
                }
            }
        }
        else
        {
            Singleton<PopupViewManager>.Instance.RemovePopupFromStackFromType(WindowType.ConnectionError);
            ManualReconnecToServer();
        }
    }

    /// <summary>
    /// Retries only the server at list position manualReconnectServerId - 1. portIndex is advanced
    /// before use, so starting from 0 with ports "8080,8081" the retry goes to 8081. The next
    /// failure brings portIndex to 2, which is past the end, so it is reset to 0, popups are
    /// allowed again, and no further attempt is made. An id that matches no position, such as -1,
    /// does nothing.
    /// </summary>
    void ManualReconnecToServer()
    {
        blockViewConnectionError = true;
        List<ConfigurationData.Servers.Server> servers = Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers;
        Debug.LogError("ports[portIndex]: " + portIndex);
        if (servers.Count > 0)
        {
            for (int i = 0; i < servers.Count; i++)
            {
                if (manualReconnectServerId - 1 == i)
                {
                    ConstantData.POCKER_PATH = "http://" + servers[i].host;
                    string[] ports = servers[i].ports.Split(',');
                    if (ports.Length > 0)
                    {
                        portIndex++;
                        if (portIndex >= ports.Length)
                        {
                            blockViewConnectionError = false;
                            portIndex = 0;
                            break;
                        }
                        else
                        {
                            Debug.LogError("ports[portIndex]: " + ports[portIndex]);
                            ConstantData.CASINO_PORT = Convert.ToInt32(ports[portIndex]);
                            ConstantData.POCKER_PATH = ConstantData.POCKER_PATH + ":" + ConstantData.CASINO_PORT.ToString();
                            Provider.Instance.ApplicationManager.SendLoader(true);
                            Singleton<DirectoryHolder>.Instance.pockerUser.authToken = string.Empty;
                            Login_SocketReconnect(manualReconnectServerId);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Posts the game token to /lobby/enter. The reply is only logged.
    /// </summary>
    public void LoginToGameSocket()
	{
		Dictionary<string, string> post = new Dictionary<string, string> ();
        post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
		SetRequest (PostRequest (string.Concat (ConstantData.POCKER_PATH, "/lobby/enter"), post), LoginToGameSocketResponce);
		post = null;
	}

	void LoginToGameSocketResponce(string responce)
	{
		Debug.Log ("LoginToGameSocketResponce responce: " + responce);
	}
    #region Login

    /// <summary>
    /// Raised by LoginResponce with OK on success and TimeOut when the reply is empty or
    /// unreadable.
    /// </summary>
    public event RequesttDelegate LoginEvent;

    void SendLoginEvent(RequestStatus status)
    {
        if (LoginEvent != null)
        {
            LoginEvent(status);
        }
    }

    /// <summary>
    /// Drops every subscriber at once. Because this is an event, only this class can do that.
    /// </summary>
    public void LoginEventToDefault()
    {
        if (LoginEvent != null)
        {
            LoginEvent = null;
        }
    }

    /// <summary>
    /// A loginType of 1 sends a Facebook token and uid, and 2 sends a guest uid. Any other value
    /// sends nothing and raises no event.
    /// </summary>
    public void CasinoAutorization(string facebookToken, string uid, int loginType)
    {
        if (loginType == 1)
        {
            SendFacebookAutorization(facebookToken, uid);
        }
        else if (loginType == 2)
        {
            SendGuestAutorization(uid);
        }
    }

    /// <summary>
    /// Posts the Facebook token and uid together with fixed game and platform values. The reply
    /// goes to LoginResponce.
    /// </summary>
    void SendFacebookAutorization(string facebookToken, string uid)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("game", "MP_POKER");
        post.Add("token", facebookToken);
        post.Add("uid", uid);
        post.Add("platform", "android");
        responceAction = LoginResponce;
        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_AUTH_FACEBOOK, post), responceAction);

        post = null;
    }

    /// <summary>
    /// Guest login sends only the uid with the fixed game and platform values. It shares
    /// LoginResponce with the other login paths.
    /// </summary>
    void SendGuestAutorization(string uid)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("game", "MP_POKER");
        post.Add("uid", uid);
        post.Add("platform", "android");
        responceAction = LoginResponce;

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_AUTH_GUEST, post), responceAction);

        post = null;
    }

    /// <summary>
    /// Re-authenticates with a token stored earlier, posting it to CASINO_AUTH_TOKEN. Its reply is
    /// handled by LoginResponce like the other login paths.
    /// </summary>
    void SendSavedAutorization(string savedToken)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("game", "MP_POKER");
        post.Add("authToken", savedToken);
        post.Add("platform", "android");
        responceAction = LoginResponce;
        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_AUTH_TOKEN, post), responceAction);

        post = null;

    }

    /// <summary>
    /// Deserializes straight into DirectoryHolder.user, replacing the previous user even when the
    /// login failed. On success it saves the token under "gameToken" in PlayerPrefs, hides the
    /// start screen and raises LoginEvent with OK. A failure with code 500 goes to ErrorHandler;
    /// any other failure deletes the saved token and starts Relogin. An empty or unreadable reply
    /// raises TimeOut.
    /// </summary>
    void LoginResponce(string responce)
    {
        if (!string.IsNullOrEmpty(responce))
        {
            Singleton<DirectoryHolder>.Instance.user = JsonConvert.DeserializeObject<User>(responce);
            if (Singleton<DirectoryHolder>.Instance.user != null)
            {
                if (Singleton<DirectoryHolder>.Instance.user.success)
                {
                    PlayerPrefs.SetString("gameToken", Singleton<DirectoryHolder>.Instance.user.authToken);
                    Singleton<PopupViewManager>.Instance.HideStartStartScreen();
                    SendLoginEvent(RequestStatus.OK);
                }
                else
                {
                    if (Singleton<DirectoryHolder>.Instance.user.code == 500)
                    {
                        ErrorHandler.Instance.Handle(Singleton<DirectoryHolder>.Instance.user);
                    }
                    else
                    {
						Debug.Log ("[ConnectionManager][LoginResponce]Incorrect Token");
                        PlayerPrefs.DeleteKey("gameToken");
                        Provider.Instance.ApplicationManager.Relogin();
                    }
                }
            }
            else
            {
                SendLoginEvent(RequestStatus.TimeOut);
            }
        }
        else
        {
            SendLoginEvent(RequestStatus.TimeOut);
        }
    }

	/// <summary>
	/// Raised by PockerLoginResponce: OK when a user id comes back, TimeOut otherwise.
	/// </summary>
	public event RequesttDelegate LoginPockerEvent;
	
	void SendLoginPockerEvent(RequestStatus status)
	{
		if(LoginPockerEvent != null)
			LoginPockerEvent(status);
	}
	/// <summary>
	/// Ends in AuririzationToPoker whatever pockerUser holds.
	/// </summary>
	public void PockerAutorization()
	{
        if (Singleton<DirectoryHolder>.Instance.pockerUser != null)
        {
            if (!string.IsNullOrEmpty(Singleton<DirectoryHolder>.Instance.pockerUser.authToken))
            {
                AuririzationToPoker();
            }
            else
            {
                AuririzationToPoker();
            }
        }
        else
        {
            AuririzationToPoker();
        }
    }

    /// <summary>
    /// Posts the casino user's server login and password to POKER_LOGIN on the game server. Without
    /// a casino user it sends nothing and raises no event.
    /// </summary>
    void AuririzationToPoker()
    {
        if (Singleton<DirectoryHolder>.Instance.user != null)
        {
            Dictionary<string, string> post = new Dictionary<string, string>();
            post.Add("login", Singleton<DirectoryHolder>.Instance.user.serverLogin);
            post.Add("password", Singleton<DirectoryHolder>.Instance.user.serverPass);
            responceAction = PockerLoginResponce;
            SetRequest(PostRequest(ConstantData.POCKER_PATH + ConstantData.POKER_LOGIN, post), responceAction);
        }
    }

    /// <summary>
    /// Asks USER_STATUS about the current user alone. The user id goes inside a UserIdsData object
    /// serialized to JSON in the "data" field, and the game token is sent as authToken.
    /// </summary>
    void GetCurrentUserLocation()
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        UserIdsData data = new UserIdsData();
        data.userIds.Add(Singleton<DirectoryHolder>.Instance.user.userId.ToString());

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
        post.Add("data", JsonConvert.SerializeObject(data));

		responceAction = GetCurrentUserLocationResponce;
        SetRequest(PostRequest(ConstantData.POCKER_PATH + ConstantData.USER_STATUS, post), responceAction);
    }

    /// <summary>
    /// Posts the new display name with the casino token. The reply is not inspected; it only
    /// triggers the text fitter refresh.
    /// </summary>
    public void UpdateProfile(string newName)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("name", newName);
        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);

        responceAction = UpdateResponce;
        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.USER_UPDATE, post), responceAction);
    }

    void UpdateResponce(string responce)
    {
        Debug.Log("Name updated");
        StartCoroutine(UpdateFitters());
    }

    /// <summary>
    /// Runs the fitter now and again at the end of the frame, after Unity has rendered that frame.
    /// </summary>
    IEnumerator UpdateFitters()
    {
        TextFitter.instance.UpdateFitter();
        yield return new WaitForEndOfFrame();
        TextFitter.instance.UpdateFitter();
    }

    /// <summary>
    /// When the first entry carries a room id, nothing is done. In every other case the game-server
    /// login is run: no entries, an empty room id, an unreadable reply or an empty response.
    /// userLocation.data is expected to be non-null whenever the object parses.
    /// </summary>
    void GetCurrentUserLocationResponce(string responce)
    {
        if (!string.IsNullOrEmpty(responce))
        {
            UserLocation userLocation = JsonConvert.DeserializeObject<UserLocation>(responce);
       
            if(userLocation != null)
            {
                if (userLocation.data.Count > 0 && !string.IsNullOrEmpty(userLocation.data[0].roomId))
                {

                }
                else
                {
    				AuririzationToPoker();
                }

                
            }
            else
            {
                AuririzationToPoker();
            }
        }
        else
        {
            AuririzationToPoker();
        }

    }

    /// <summary>
    /// A parsed user with userId 0 counts as a failure and raises TimeOut. A non-zero id replaces
    /// pockerUser and raises OK. A non-empty reply that parses to null raises no event at all.
    /// </summary>
    void PockerLoginResponce(string responce)
    {
        if (!string.IsNullOrEmpty(responce))
        {
            PockerUser user = JsonConvert.DeserializeObject<PockerUser>(responce);


            if (user != null)
            {
                if (user.userId != 0)
                {
                    Singleton<DirectoryHolder>.Instance.pockerUser = user;
                    SendLoginPockerEvent(RequestStatus.OK);
                }
                else
                {
                    SendLoginPockerEvent(RequestStatus.TimeOut);
                }
            }
        }
        else
        {
            SendLoginPockerEvent(RequestStatus.TimeOut);
        }
    }

    #endregion Login
    #endregion LoginMethods

    #region Rooms

    /// <summary>
    /// Raised by GetRoomsResponse after any of the room list requests below.
    /// </summary>
    public event RequesttDelegate GetRoomsDataEvent;

    void SendGetRoomsDataEvent(RequestStatus status)
    {
        if (GetRoomsDataEvent != null)
        {
            GetRoomsDataEvent(status);
        }
    }

    /// <summary>
    /// Fetches the first 1000 rooms of every game into DirectoryHolder.allRooms. No event is
    /// raised, and an empty reply leaves the previous list in place.
    /// </summary>
    public void GetRoomInfo()
    {
        if (Singleton<DirectoryHolder>.Instance.pockerUser != null)
        {
            Dictionary<string, string> get = new Dictionary<string, string>();
            get.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
            get.Add("t", GetTime().ToString());
            get.Add("game", "all");
            get.Add("startRow", "0");
            get.Add("pageSize", "1000");

            responceAction = GetRoomInfoResponse;
            SetRequest(GetRequest(ConstantData.POCKER_PATH + ConstantData.POKER_GET_ROOMS, get), responceAction);
            get = null;
        }
    }
    public void GetRoomInfoResponse(string response)
    {
        if (!string.IsNullOrEmpty(response))
        {
            Singleton<DirectoryHolder>.Instance.allRooms = JsonConvert.DeserializeObject<CurrentRooms>(response);
        }
    }

    /// <summary>
    /// Public rooms of the player's current pokerType. The four list requests differ only in
    /// subType, game and type, and all write DirectoryHolder.rooms through GetRoomsResponse, so
    /// when several overlap, the last reply to arrive wins.
    /// </summary>
    public void GetPublicRoomsData()
    {
        if (Singleton<DirectoryHolder>.Instance.pockerUser != null)
        {
            Dictionary<string, string> get = new Dictionary<string, string>();
            get.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
            get.Add("t", GetTime().ToString());
            get.Add("subType", "default");
            get.Add("game", Singleton<PlayerHolder>.Instance.pokerType);
            get.Add("startRow", "0");
            get.Add("type", "MP_POKER");
            get.Add("pageSize", "1000");
            responceAction = GetRoomsResponse;
            SetRequest(GetRequest(ConstantData.POCKER_PATH + ConstantData.POKER_GET_ROOMS, get), responceAction);

            get = null;
        }
    }

    /// <summary>
    /// Private rooms carry no game filter, so rooms of every poker type are returned.
    /// </summary>
    public void GetPrivateRoomsData()
    {
        if (Singleton<DirectoryHolder>.Instance.pockerUser != null)
        {
            Dictionary<string, string> get = new Dictionary<string, string>();
            get.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
            get.Add("t", GetTime().ToString());
            get.Add("subType", "private");
            get.Add("startRow", "0");
            get.Add("type", "MP_POKER");
            get.Add("pageSize", "1000");
            responceAction = GetRoomsResponse;
            SetRequest(GetRequest(ConstantData.POCKER_PATH + ConstantData.POKER_GET_ROOMS, get), responceAction);

            get = null;
        }
    }

    /// <summary>
    /// VIP rooms of the player's current pokerType.
    /// </summary>
    public void GetVipRoomsData()
    {
        if (Singleton<DirectoryHolder>.Instance.pockerUser != null)
        {
            Dictionary<string, string> get = new Dictionary<string, string>();
            get.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
            get.Add("t", GetTime().ToString());
            get.Add("subType", "vip");
            get.Add("game", Singleton<PlayerHolder>.Instance.pokerType);
            get.Add("startRow", "0");
            get.Add("type", "MP_POKER");
            get.Add("pageSize", "1000");
            responceAction = GetRoomsResponse;
            SetRequest(GetRequest(ConstantData.POCKER_PATH + ConstantData.POKER_GET_ROOMS, get), responceAction);

            get = null;
        }
    }

    /// <summary>
    /// Sit-and-go tables use the MP_POKER_SITNGO type, and subType is sent as the literal text
    /// "null".
    /// </summary>
    public void GetSintgoRoomsData()
    {
        if (Singleton<DirectoryHolder>.Instance.pockerUser != null)
        {
            Dictionary<string, string> get = new Dictionary<string, string>();
            get.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
            get.Add("t", GetTime().ToString());
            get.Add("subType", "null");
            get.Add("game", Singleton<PlayerHolder>.Instance.pokerType);
            get.Add("startRow", "0");
            get.Add("type", "MP_POKER_SITNGO");
            get.Add("pageSize", "1000");
            responceAction = GetRoomsResponse;
            SetRequest(GetRequest(ConstantData.POCKER_PATH + ConstantData.POKER_GET_ROOMS, get), responceAction);

            get = null;
        }
    }
    /// <summary>
    /// Replaces DirectoryHolder.rooms and raises OK. An empty reply, or one that parses to null,
    /// raises TimeOut instead.
    /// </summary>
    void GetRoomsResponse(string response)
    {
        if (!string.IsNullOrEmpty(response))
        {
            Singleton<DirectoryHolder>.Instance.rooms = JsonConvert.DeserializeObject<CurrentRooms>(response);
            if (Singleton<DirectoryHolder>.Instance.rooms != null)
            {
                SendGetRoomsDataEvent(RequestStatus.OK);
            }
            else
            {
                SendGetRoomsDataEvent(RequestStatus.TimeOut);
            }
        }
        else
        {
            SendGetRoomsDataEvent(RequestStatus.TimeOut);
        }
    }

    #endregion Room

    #region UserData
    /// <summary>
    /// Shared by the full user data, club, bonus and user-info replies, so a subscriber cannot tell
    /// from the status alone which of them changed.
    /// </summary>
    public event RequesttDelegate GetUserDataEvent;

    void SendGetUserDataEvent(RequestStatus status)
    {
        if (GetUserDataEvent != null)
        {
            GetUserDataEvent(status);
        }
    }

    /// <summary>
    /// Requests the full user record (list "blist") for poker. The reply also chooses the game
    /// server's address.
    /// </summary>
    public void GetUserData()
    {
        if (Singleton<DirectoryHolder>.Instance.user != null)
        {
			Dictionary<string, string> post = new Dictionary<string, string>();
			post.Add("game", "MP_POKER");
			post.Add("list", "blist");
			post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
			
            responceAction = GetUserResponse;
            SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_USERS_DETAILS, post), responceAction);

        }
    }

    /// <summary>
    /// Stores userData and initialises audio, then points POCKER_PATH at the first active server
    /// whose id equals user.serverId, using that server's first port. It raises OK, refreshes the
    /// time bonus, and re-sends a saved push token if one exists. If no server matches, the path is
    /// left unchanged. Any exception is logged and swallowed, and no event is raised in that case.
    /// </summary>
    void GetUserResponse(string response)
    {
        if (!string.IsNullOrEmpty(response))
        {
            try
            {
                Debug.Log("TestResp:" + response);
				Singleton<DirectoryHolder>.Instance.userData = JsonConvert.DeserializeObject<UseData>(response);
                Singleton<AudioManager>.Instance.Init();
                if (Singleton<DirectoryHolder>.Instance.userData != null)
                {
                    List<ConfigurationData.Servers.Server> servers = Singleton<ConfigurationData>.Instance.pokerConfiguration.servers.servers;
                    foreach (ConfigurationData.Servers.Server server in servers)
                    {
                        if (server.active == 1 && server.id == Singleton<DirectoryHolder>.Instance.user.serverId)
                        {
                            ConstantData.POCKER_PATH = "http://" + server.host;
                            // Uses only the first listed port; for example, "8080,8081" gives
                            // ":8080".
                            if (server.ports.Contains(","))
                            {
                                string firstPort = server.ports.Substring(0, server.ports.IndexOf(","));
                                ConstantData.CASINO_PORT = Convert.ToInt32(firstPort);
                            }
                            else
                            {
                                ConstantData.CASINO_PORT = Convert.ToInt32(server.ports);
                            }
                            ConstantData.POCKER_PATH = ConstantData.POCKER_PATH + ":" + ConstantData.CASINO_PORT.ToString();
                            break;
                        }
                    }
                    SendGetUserDataEvent(RequestStatus.OK);
                    Provider.Instance.EventManager.UpdateTimeBonus();
                }
                else
                {
                    SendGetUserDataEvent(RequestStatus.TimeOut);
                }

                // Re-registers a push token saved earlier under "FirebaseToken" now that the
                // casino token is valid.
                if (PlayerPrefs.HasKey("FirebaseToken"))
                {
                    SendNotificationToken(PlayerPrefs.GetString("FirebaseToken"));
                }
                

            }
            catch
            {
                Debug.LogError("UserInfoError:" + response);
            }
        }
        else
        {
            SendGetUserDataEvent(RequestStatus.TimeOut);
        }
    }

    /// <summary>
    /// Fetches only the club part of the user record. It is merged into userData on success;
    /// failures are silent.
    /// </summary>
    public void GetUserClub()
    {
        if (Singleton<DirectoryHolder>.Instance.user != null)
        {
            Dictionary<string, string> post = new Dictionary<string, string>();
            post.Add("list", "club");
            post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);

            responceAction = GetUserClubResponce;
            SetRequest(GetRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_USERS_DETAILS, post), responceAction);

        }
    }

    void GetUserClubResponce(string response)
    {
        if (!string.IsNullOrEmpty(response))
        {
            UserClub data = JsonConvert.DeserializeObject<UserClub>(response);

            if (Singleton<DirectoryHolder>.Instance.userData != null && data != null)
            {
                if (data.success)
                {
                    Singleton<DirectoryHolder>.Instance.userData.club = data.club;
                    SendGetUserDataEvent(RequestStatus.OK);
                }
            }
        }
    }

    /// <summary>
    /// Fetches only the bonus part of the user record, which the reply below merges into userData.
    /// </summary>
    public void GetUserTimeBonus()
    {
        if (Singleton<DirectoryHolder>.Instance.user != null)
        {
            Dictionary<string, string> post = new Dictionary<string, string>();
            post.Add("list", "bonuses");
            post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);

            responceAction = GetUserTimeBonusResponce;
            SetRequest(GetRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_USERS_DETAILS, post), responceAction);
        }
    }

    /// <summary>
    /// Merges the bonuses into userData, but only when userData is already loaded and the reply
    /// reports success. It then raises OK, and if a time bonus is present it turns that bonus's
    /// remaining seconds into a local deadline.
    /// </summary>
    void GetUserTimeBonusResponce(string response)
    {
        if (!string.IsNullOrEmpty(response))
        {
            UserBonuses data = JsonConvert.DeserializeObject<UserBonuses>(response);
            if (Singleton<DirectoryHolder>.Instance.userData != null && data != null)
            {
                if (data.success)
                {
                    Singleton<DirectoryHolder>.Instance.userData.bonuses = data.bonuses;

                    SendGetUserDataEvent(RequestStatus.OK);
                    
                    if (Singleton<DirectoryHolder>.Instance.userData != null && Singleton<DirectoryHolder>.Instance.userData.bonuses != null && Singleton<DirectoryHolder>.Instance.userData.bonuses.time_bonus != null)
                    {
                        // The deadline is now plus the server's countdown; for example, 600
                        // seconds gives ten minutes from now.
                        Singleton<PlayerHolder>.Instance.timeBonusDate = DateTime.Now.AddSeconds(Singleton<DirectoryHolder>.Instance.userData.bonuses.time_bonus.seconds);
                        // The timer coroutine runs on this component, and each successful reply
                        // starts one more.
                        StartCoroutine(TimeBonusTimer.Instance.TimerUpdater());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the path by putting the current user's id into {ID}. The reply refreshes
    /// currentUserInfo and the balance.
    /// </summary>
    public void GetUserInfo()
    {
		if(Singleton<DirectoryHolder>.Instance.user != null)
		{
            Dictionary<string, string> get = new Dictionary<string, string>();
			get.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
			get.Add("game", "MP_POKER");

            responceAction = GetUserInfoResponse;
			string newPath = ConstantData.CASINO_USERS_INFO.Replace("{ID}", Singleton<PlayerHolder>.Instance.userInfo.id.ToString());

			SetRequest(GetRequest(ConstantData.CASINO_PATH + newPath, get), responceAction);
		}
    }

    /// <summary>
    /// Stores the reply's info as currentUserInfo and announces a balance update only when the
    /// balance differs from the one in userInfo. An empty reply raises TimeOut on GetUserDataEvent.
    /// </summary>
    void GetUserInfoResponse(string response)
    {
        if (!string.IsNullOrEmpty(response))
        {
            GetUserInfoResponce userInfo = JsonConvert.DeserializeObject<GetUserInfoResponce>(response);

            if (userInfo.success)
            {
                Singleton<PlayerHolder>.Instance.currentUserInfo = userInfo.info;
                if (userInfo.info != null && Singleton<PlayerHolder>.Instance.userInfo.balance != userInfo.info.balance)
                {
                    Provider.Instance.EventManager.UpdateBallance(userInfo.info.balance);
                }
            }
        }
        else
        {
            SendGetUserDataEvent(RequestStatus.TimeOut);
        }
    }

    /// <summary>
    /// Sends the casino token to the game server's jackpot route. It expects a logged-in casino
    /// user.
    /// </summary>
    public void GetJackpotValue()
    {
        Dictionary<string, string> get = new Dictionary<string, string>();

        get.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);

        responceAction = GetJackpotResponse;
        SetRequest(GetRequest(ConstantData.POCKER_PATH + ConstantData.GET_JACKPOTS, get), responceAction);
    }

    /// <summary>
    /// Shows the amount of the last jackpot in the returned array; for example, with three entries
    /// it uses index 2.
    /// </summary>
    void GetJackpotResponse(string response)
    {        
        if (!string.IsNullOrEmpty(response))
        {
            Singleton<DirectoryHolder>.Instance.jackpot =  JsonConvert.DeserializeObject<Jackpot[]>(response);

            if (Singleton<DirectoryHolder>.Instance.jackpot != null)
            {
                Provider.Instance.EventManager.UpdateJackpot(Singleton<DirectoryHolder>.Instance.jackpot[Singleton<DirectoryHolder>.Instance.jackpot.Length - 1].amount);
            }
        }
    }

    #endregion UserData
    #region JoinRoom

    /// <summary>
    /// Raised with OK when the server accepts a join and with TimeOut when the reply is empty.
    /// </summary>
    public event RequesttDelegate JoinRoomEvent;

    void SendJoinRoomEvent(RequestStatus status)
    {
        if (JoinRoomEvent != null)
        {
            JoinRoomEvent(status);
        }
    }

    /// <summary>
    /// The room type fills the {game} part of the join path, and the password is posted as given.
    /// </summary>
    public void GetJoinRoom(string roomId, string password, string type)
	{
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
        post.Add("password", password);
        post.Add("roomId", roomId);
		string path = ConstantData.POKER_JOIN_ROOM.Replace ("{game}", type);

        responceAction = GetJoinRoomResponse;
        SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), responceAction);
    }

    /// <summary>
    /// A reply with result false hides the simple loader and raises no event, so subscribers hear
    /// only about success or an empty reply.
    /// </summary>
    void GetJoinRoomResponse(string response)
    {
        if (!string.IsNullOrEmpty(response))
        {
            JoinResponse jResponse = JsonConvert.DeserializeObject<JoinResponse>(response);

            if(jResponse != null && jResponse.result)
            {
                SendJoinRoomEvent(RequestStatus.OK);
            }
            else
            {
                Provider.Instance.ApplicationManager.SendSimpleLoader(false, string.Empty);
            }
        }
        else
        {
            SendJoinRoomEvent(RequestStatus.TimeOut);
        }
    }

    #endregion JoinRoom

    #region Leave
    /// <summary>
    /// Posts the game token to the stop route for the current gameType. The reply is only logged.
    /// </summary>
    public void StopGame()
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
		string path = ConstantData.POKER_STOP_PLAYING.Replace ("{game}", Singleton<PlayerHolder>.Instance.gameType);
        responceAction = StopGameResponce;
        SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), responceAction);
    }

    void StopGameResponce(string response)
    {
		Debug.Log ("Stop game responce: " + response);
    }

    /// <summary>
    /// Builds the data field by hand as {"show":true} or {"show":false}.
    /// </summary>
    public void ShowMuck(bool show)
    {
        Debug.LogError("ShowMuck: " + show);
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
        post.Add("data", "{\"show\":" + (show ? "true" : "false") + "}");
        string path = ConstantData.SHOW_MUCK.Replace("{game}", Singleton<PlayerHolder>.Instance.gameType);
        responceAction = ShowMuckResponce;
        SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), responceAction);
    }

    void ShowMuckResponce(string response)
    {
        Debug.Log("Stop game responce: " + response);
    }

    public event RequesttDelegate LeaveRoomEvent;

    /// <summary>
    /// Public so that other code can raise it. Here it fires only with TimeOut, on an empty reply.
    /// </summary>
    public void SendLeaveRoomEvent(RequestStatus status)
    {
        if (LeaveRoomEvent != null)
        {
            LeaveRoomEvent(status);
        }
    }

    /// <summary>
    /// Clears the game popups before the request goes out, then posts the game token to the leave
    /// route for the current gameType.
    /// </summary>
    public void GetLeaveRoom()
	{
        Singleton<PopupViewManager>.Instance.ClearGamePopupsList();
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
        string path = ConstantData.POKER_LEAVE_ROOM.Replace("{game}", Singleton<PlayerHolder>.Instance.gameType);
        responceAction = GetLeaveRoomResponce;
        SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), responceAction);
    }

    /// <summary>
    /// A confirmed leave refreshes balance and experience through UpdateUserInfo. Only an empty
    /// reply raises LeaveRoomEvent.
    /// </summary>
    void GetLeaveRoomResponce(string response)
    {
		Debug.Log ("Leave room responce: " + response);
        if (!string.IsNullOrEmpty(response))
        {
            JoinResponse jResponse = JsonConvert.DeserializeObject<JoinResponse>(response);

            if (jResponse != null && jResponse.result)
            {
                UpdateUserInfo();
            }
        }
        else
        {
            SendLeaveRoomEvent(RequestStatus.TimeOut);
        }

    }

    /// <summary>
    /// Asks the casino for the "player" part of the user record. The reply copies balance and
    /// experience.
    /// </summary>
    void UpdateUserInfo()
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("list", "player");
        responceAction = GetUpdateUserInfoResponce;
        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_USERS_DETAILS, post), responceAction);
    }

    /// <summary>
    /// Copies balance and experience into PlayerHolder.userInfo when the reply holds a player
    /// object; otherwise nothing changes.
    /// </summary>
    void GetUpdateUserInfoResponce(string response)
    {
		Debug.Log ("responce: " + response);
        if (!string.IsNullOrEmpty(response))
        {
            UpdateUsrInfoData info = JsonConvert.DeserializeObject<UpdateUsrInfoData>(response);

            if (info != null && info.player != null)
            {
                Singleton<PlayerHolder>.Instance.userInfo.balance = info.player.balance;
                Singleton<PlayerHolder>.Instance.userInfo.xp = info.player.experience;
            }
        }
    }



	#endregion Leave

	#region SitDown

	/// <summary>
	/// Schedules the sit-down request instead of sending it at once.
	/// </summary>
	public void SitDown(decimal buyIn, int placeId)
	{
        StartCoroutine(SitDownRequest(buyIn, placeId));
	}

    /// <summary>
    /// Waits half a second before posting. buyIn is written with decimal.ToString, which follows
    /// the current culture's number format.
    /// </summary>
    IEnumerator SitDownRequest(decimal buyIn, int placeId)
    {
        yield return new WaitForSeconds(0.5f);
        Dictionary<string, string> requestData = new Dictionary<string, string>();
        requestData.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
        requestData.Add("buyIn", buyIn.ToString());
        requestData.Add("placeId", placeId.ToString());
        responceAction = SitDownHandler;
        string path = ConstantData.POKER_SIT_IN.Replace("{game}", Singleton<PlayerHolder>.Instance.gameType);
        SetRequest(PostRequest(ConstantData.POCKER_PATH + path, requestData), responceAction);
    }


	/// <summary>
	/// The sit-down reply is ignored.
	/// </summary>
	void SitDownHandler(string response)
	{
	}
	#endregion SitDown

	#region Call

	/// <summary>
	/// The table actions below all post the game token to a route whose {game} is filled from
	/// PlayerHolder.gameType. Their replies are only logged.
	/// </summary>
	public void Call()
	{
		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
		
		responceAction = CallHandler;
		
		string path = ConstantData.CALL.Replace("{game}", Singleton<PlayerHolder>.Instance.gameType);
		SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), responceAction);
	}

	void CallHandler(string response)
	{
		Debug.Log ("Call: " + response);
	}

	#endregion Call

	#region Check

	/// <summary>
	/// Check posts only the game token to the CHECK route.
	/// </summary>
	public void Check()
	{
		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
		
		responceAction = CheckHandler;
		
		string path = ConstantData.CHECK.Replace("{game}", Singleton<PlayerHolder>.Instance.gameType);
		SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), responceAction);
	}
		
	void CheckHandler(string response)
	{
		Debug.Log ("Check: " + response);
	}
	#endregion Check

	#region Fold

	/// <summary>
	/// Fold posts only the game token to the FOLD route.
	/// </summary>
	public void Fold()
	{
		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
		
		responceAction = FoldkHandler;
		
		string path = ConstantData.FOLD.Replace("{game}", Singleton<PlayerHolder>.Instance.gameType);
		SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), responceAction);
	}
	
	void FoldkHandler(string response)
	{
		Debug.Log ("Fold: " + response);
	}
	#endregion Fold

	#region AllIn

	/// <summary>
	/// All-in posts only the game token; the amount is not sent.
	/// </summary>
	public void AllIn()
	{
		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
		
		responceAction = AllInHandler;
		
		string path = ConstantData.ALL_IN.Replace("{game}", Singleton<PlayerHolder>.Instance.gameType);
		SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), responceAction);
	}	
	
	void AllInHandler(string response)
	{
		Debug.Log ("AllIn: " + response);
	}
	#endregion AllIn

	#region Bet

	/// <summary>
	/// Posts the amount as given, formatted by decimal.ToString.
	/// </summary>
	public void Bet(decimal amount)
	{
		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
		post.Add("amount", amount.ToString());
		
		responceAction = BetHandler;
		
		string path = ConstantData.BET.Replace("{game}", Singleton<PlayerHolder>.Instance.gameType);
		SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), responceAction);
	}
	
	void BetHandler(string response)
	{
		Debug.Log ("Bet: " + response);
	}

	#endregion Bet

	#region Raise

	/// <summary>
	/// Raise uses the REASE route with the amount formatted by decimal.ToString.
	/// </summary>
	public void Raise(decimal amount)
	{
        Debug.Log("<color=red> Send Raise data amount: </color>" + amount);
		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
		post.Add("amount", amount.ToString());
		
		responceAction = RaiseHandler;
		
		string path = ConstantData.REASE.Replace("{game}", Singleton<PlayerHolder>.Instance.gameType);
		SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), responceAction);
	}
	
	void RaiseHandler(string response)
	{
		Debug.Log("Rase: " + response);
	}

	#endregion Raise

	#region Pot

	/// <summary>
	/// A pot-sized action is sent as an ordinary bet to the BET route; the amount is whatever the
	/// caller passes.
	/// </summary>
	public void Pot(decimal amount)
	{
        Debug.Log("<color=red> Send Raise data amount: </color>" + amount);
		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
		post.Add("amount", amount.ToString());
		
		responceAction = PotHandler;
		
		string path = ConstantData.BET.Replace("{game}", Singleton<PlayerHolder>.Instance.gameType);
		SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), responceAction);
	}
	
	void PotHandler(string response)
	{
		Debug.Log("Pot: " + response);
	}

	#endregion Pot

	#region HalfPot

	/// <summary>
	/// A half-pot action is also sent to the BET route; the caller supplies the amount.
	/// </summary>
	public void HalfPot(decimal amount)
	{
        Debug.Log("<color=red> Send Raise data amount: </color>" + amount);
		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
		post.Add("amount", amount.ToString());
		
		responceAction = HalfPotHandler;
		
		string path = ConstantData.BET.Replace("{game}", Singleton<PlayerHolder>.Instance.gameType);
		SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), responceAction);
	}
	
	void HalfPotHandler(string response)
	{
		Debug.Log("HalfPot: " + response);
	}

	#endregion HalfPot

	#region Rebuy

	/// <summary>
	/// The rebuy amount is posted under the field name "buyIn".
	/// </summary>
	public void Rebuy(decimal amount)
	{
		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
		post.Add("buyIn", amount.ToString());
		
		responceAction = RebuyHandler;
		
		string path = ConstantData.REBUY.Replace("{game}", Singleton<PlayerHolder>.Instance.gameType);
		SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), responceAction);
	}

	void RebuyHandler(string response)
	{
		Debug.Log("Rebuy: " + response);
	}


	#endregion Rebuy

	#region SitOut

	/// <summary>
	/// Posts the game token to the SIT_OUT route. The reply is only logged.
	/// </summary>
	public void SitOut()
	{
		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
		
		responceAction = SitOutResponse;
		
		string path = ConstantData.SIT_OUT.Replace("{game}", Singleton<PlayerHolder>.Instance.gameType);
		SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), responceAction);
	}

	void SitOutResponse(string response)
	{
		Debug.Log("<color=green>SitOut: </color>" + response);
	}

	#endregion SitOut

	#region SitBack

	/// <summary>
	/// Posts the game token to the SIT_BACK route. The reply is only logged.
	/// </summary>
	public void SitBack()
	{
		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
		
		responceAction = SitBackResponse;
		
		string path = ConstantData.SIT_BACK.Replace("{game}", Singleton<PlayerHolder>.Instance.gameType);
		SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), responceAction);
	}

	void SitBackResponse(string response)
	{
		Debug.Log("<color=green>SitBack: </color>" + response);
	}
	#endregion SitBack

	#region WaitingList

	/// <summary>
	/// Joins the waiting list with the stake to buy in with once a seat opens.
	/// </summary>
	public void AddToWaitList(decimal buyIn)
	{
		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
		post.Add("buyIn", buyIn.ToString());
		
		responceAction = AddToWaitListHandler;
		
		string path = ConstantData.POKER_JOIN_WAITING_LIST.Replace("{game}", Singleton<PlayerHolder>.Instance.gameType);
		SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), responceAction);
	}

	void AddToWaitListHandler(string response)
	{
		Debug.Log("Add to wait list responce: " + response);
	}

	/// <summary>
	/// Leaves the waiting list of the current gameType.
	/// </summary>
	public void RemoveFromWaitList()
	{
		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
		
		responceAction = RemoveFromWaitListHandler;
		
		string path = ConstantData.POKER_LEAWE_WAITING_LIST.Replace("{game}", Singleton<PlayerHolder>.Instance.gameType);
		SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), responceAction);
	}
	
	void RemoveFromWaitListHandler(string response)
	{
		Debug.Log("Remove From wait list responce: " + response);
	}

	#endregion WaitingList

	#region CreateRoom

	/// <summary>
	/// Every setting is passed through as the caller's string. gameType is always MP_POKER, while
	/// the route's {game} comes from PlayerHolder.gameType.
	/// </summary>
	public void CreateRoom(string roomName, string smallBet, string maxPlayers, string autoFold, string password)
	{
		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
		post.Add("gameType", "MP_POKER");
		post.Add("roomName", roomName);
		post.Add("smallBet", smallBet);
		post.Add("maxPlayers", maxPlayers);
		post.Add("autoFold", autoFold);
		post.Add("password", password);
		
		responceAction = CreateRoomHandler;
		
		string path = ConstantData.POKER_CREATE_ROOM.Replace("{game}", Singleton<PlayerHolder>.Instance.gameType);
		SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), responceAction);
	}
	
	void CreateRoomHandler(string response)
	{
		Debug.Log("Create room responce: " + response);
	}

	#endregion CreateRoom

    /// <summary>
    /// Returns false only inside a room while a player controller exists and the winner display is
    /// showing. Every other case allows the profile to open.
    /// </summary>
    bool CanOpenProfile()
    {
        bool canOpen = true;

        if (Provider.Instance.ApplicationManager.state == ApplicationState.Room)
        {
            if(SingletonCustom<RoomGameManager>.Instance.playerController != null)
            {
                if(SingletonCustom<RoomGameManager>.Instance.winnerState == WinnerState.WinnerShow)
                {
                    canOpen = false;
                }
            }                
        }

        return canOpen;
    }

    #region Profile

    /// <summary>
    /// Requests the current user's own profile and opens the request loader, which
    /// GetProfileHandler closes again.
    /// </summary>
    public void GetProfile()
    {
        
        if (CanOpenProfile())
        {
            Dictionary<string, string> post = new Dictionary<string, string>();

            post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
            post.Add("game", "MP_POKER");

            responceAction = GetProfileHandler;
            string path = ConstantData.CASINO_USERS_PROFILE.Replace("{ID}", Singleton<PlayerHolder>.Instance.userInfo.id.ToString());
            SetRequest(GetRequest(ConstantData.CASINO_PATH + path, post), responceAction);

            Singleton<PopupViewManager>.Instance.OpenRequestLoader(true);
        }
    }

    /// <summary>
    /// Requests another user's profile by id. It uses the same handler and loader as GetProfile.
    /// </summary>
    public void GetUserProfile(int userId)
    {
        
        if (CanOpenProfile())
        {
            Dictionary<string, string> post = new Dictionary<string, string>();

            post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
            post.Add("game", "MP_POKER");

            responceAction = GetProfileHandler;
            string path = ConstantData.CASINO_USERS_PROFILE.Replace("{ID}", userId.ToString());
            SetRequest(GetRequest(ConstantData.CASINO_PATH + path, post), responceAction);

            Singleton<PopupViewManager>.Instance.OpenRequestLoader(true);
        }
    }


    /// <summary>
    /// Always closes the loader. When a profile arrives, it shortens the name through
    /// ConvertPlayerName with a limit of 20, then opens the profile window in Profile_Player state
    /// for the user's own id or in ProFile state for anyone else.
    /// </summary>
    void GetProfileHandler(string response)
    {
		Debug.Log ("Get profile responce: " + response);
        Singleton<PlayerHolder>.Instance.userProfile = JsonConvert.DeserializeObject<UserProfile>(response);
        Singleton<PopupViewManager>.Instance.OpenRequestLoader(false);
		if (Singleton<PlayerHolder>.Instance.userProfile != null && Singleton<PlayerHolder>.Instance.userProfile.info != null )
        {
            Singleton<PlayerHolder>.Instance.userProfile.info.name = Provider.Instance.Helper.ConvertPlayerName(Singleton<PlayerHolder>.Instance.userProfile.info.name, 20);

            if (Singleton<PlayerHolder>.Instance.userProfile.info.id == Singleton<PlayerHolder>.Instance.userInfo.id)
            {
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ProfileRoot, WindowState.Profile_Player);
            }
            else
            {
                Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ProfileRoot, WindowState.ProFile);
            }
		}
    }

    #endregion Profile

    #region Achiievements

    /// <summary>
    /// Loads achievements into DirectoryHolder. The handler closes the request loader even though
    /// this method does not open it.
    /// </summary>
    public void GetAchievements()
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("game", "MP_POKER");

        responceAction = GetAchievementsHandler;
        SetRequest(GetRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_ACHIVMENTS, post), responceAction);
    }


    void GetAchievementsHandler(string response)
    {
        Singleton<DirectoryHolder>.Instance.achievements = JsonConvert.DeserializeObject<Achievements>(response);
        Singleton<PopupViewManager>.Instance.OpenRequestLoader(false);
    }

    #endregion Achiievements

    #region Contact Support

    /// <summary>
    /// Support messages are tagged with the game value "CASINO" rather than the poker value used
    /// elsewhere.
    /// </summary>
    public void SendSupportTicket(string message, string category, string email)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("message", message);
        post.Add("category", category);
        post.Add("email", email);
        post.Add("game", "CASINO");

        responceAction = Responce_SendSupportTicket;
        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_SUPPORT, post), responceAction);
    }

    void Responce_SendSupportTicket(string response)
    {
        Debug.Log("SendSupportTicket Responce: " + response);
    }
    #endregion Contact Support

    #region Clubs

    /// <summary>
    /// The club methods that take a callback give it the raw body, or an empty string on failure,
    /// and leave parsing to the caller.
    /// </summary>
    public void CreateClub(System.Action<string> response, string name, string pic)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("name", name);
        post.Add("pic", pic);

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_CLUBS_CREATE, post), response);
    }

    public void GetClubDetails(System.Action<string> response, string club_id)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);

        string path = ConstantData.CASINO_CLUBS_INFO.Replace("{ID}", club_id);
        SetRequest(GetRequest(ConstantData.CASINO_PATH + path, post), response);
    }

    /// <summary>
    /// Raised with the server's success flag after a join reply parses.
    /// </summary>
    public event EventHandler<ClubResponse> OnJoinClub;
    public void JoinClub(string club_id)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);

        string path = ConstantData.CASINO_CLUBS_JOIN.Replace("{ID}", club_id);
        SetRequest(PostRequest(ConstantData.CASINO_PATH + path, post), JoinClubResponse);
    }

    /// <summary>
    /// The event fires only when the reply parses to an object and someone has subscribed.
    /// </summary>
    void JoinClubResponse(string response)
    {
        SingleResponce data = JsonConvert.DeserializeObject<SingleResponce>(response);
        if (data != null && OnJoinClub != null)
        {
            OnJoinClub(this, (new ClubResponse(data.success)));
        }
    }

    /// <summary>
    /// Raised with the server's success flag after a leave reply parses.
    /// </summary>
    public event EventHandler<ClubResponse> OnClubLeave;
    public void LeaveClub(string club_id)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);

        string path = ConstantData.CASINO_CLUBS_LEAVE.Replace("{ID}", club_id);
        SetRequest(PostRequest(ConstantData.CASINO_PATH + path, post), LeaveClubResponse);
    }

    void LeaveClubResponse(string response)
    {
        SingleResponce data = JsonConvert.DeserializeObject<SingleResponce>(response);
        if (data != null && OnClubLeave != null)
        {
            OnClubLeave(this, (new ClubResponse(data.success)));
        }
    }

    /// <summary>
    /// Requests one page of club members in the given order; perPage defaults to "4".
    /// </summary>
    public void GetClubUsers(System.Action<string> response, string page, string order, string club_id, string perPage = "4")
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("page", page);
        post.Add("perPage", perPage);
        post.Add("order", order);

        string path = ConstantData.CASINO_CLUBS_PEOPLE.Replace("{ID}", club_id);
        SetRequest(GetRequest(ConstantData.CASINO_PATH + path, post), response);
    }

    /// <summary>
    /// Searches clubs by text q, page by page.
    /// </summary>
    public void GetClubs(string page, string search, System.Action<string> response, string perPage)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("page", page);
        post.Add("perPage", perPage);
        post.Add("q", search);


        SetRequest(GetRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_CLUBS, post), response);
    }

    public void GetImagesForClub(System.Action<string> response)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);

        SetRequest(GetRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_CLUBS_IMAGE, post), response);
    }

    #endregion Clubs

    #region Leaderboards

    /// <summary>
    /// The leaderboard kind picks the route and type narrows the results. A PageType with no case
    /// leaves the path empty, so the request goes to CASINO_PATH itself.
    /// </summary>
    public void GetLeaderboard(System.Action<string> response, PageType leaderboard, string type = "all")
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("type", type);

        string path = GetLeaderboardPath(leaderboard);
        SetRequest(GetRequest(ConstantData.CASINO_PATH + path, post), response);
    }

    private string GetLeaderboardPath(PageType type)
    {
        string path = string.Empty;
        switch (type)
        {
            case PageType.Club: { path = ConstantData.CASINO_CLUB; break; }
            case PageType.Country: { path = ConstantData.CASINO_COUNTRY; break; }
            case PageType.Female: { path = ConstantData.CASINO_FEMALE; break; }
            case PageType.Friends: { path = ConstantData.CASINO_FRIENDS; break; }
            case PageType.Full: { path = ConstantData.CASINO_FULL; break; }
            case PageType.Male: { path = ConstantData.CASINO_MALE; break; }
            case PageType.World: { path = ConstantData.CASINO_WORLD; break; }
            case PageType.Invited: { path = ConstantData.CASINO_INVITABLE; break; }
                
        }

        return path;
    }

    #endregion Leaderboards

    #region Buddies

    /// <summary>
    /// Lists the user's buddies; the raw reply goes to the callback.
    /// </summary>
    public void GetBuddies(System.Action<string> response)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);

        SetRequest(GetRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_BUDDIES, post), response);
    }

    /// <summary>
    /// Searches buddies. level defaults to "2" and the page size to 8.
    /// </summary>
    public void SearchBuddies(System.Action<string> response, string search, string page, string online, string level = "2", int perpPage = 8)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("online", online);
        post.Add("page", page);
        post.Add("q", search);
        post.Add("level", level);
		post.Add ("perPage", perpPage.ToString());

        SetRequest(GetRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_BUDDIES, post), response);
    }

    /// <summary>
    /// The same search as SearchBuddies, with an extra id parameter for the user whose buddies are
    /// searched.
    /// </summary>
    public void SearchBuddiesFromId(System.Action<string> response, string search, string page, string online, int userId, string level = "2", int perpPage = 8)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("online", online);
        post.Add("page", page);
        post.Add("id", userId.ToString());
        post.Add("q", search);
        post.Add("level", level);
        post.Add("perPage", perpPage.ToString());

        SetRequest(GetRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_BUDDIES, post), response);
    }

    /// <summary>
    /// With no ids, only authToken is posted.
    /// </summary>
    public void CheckBuddyState(System.Action<string> response, params string[] userIds)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);

        foreach (string userId in userIds)
        {
            // list[0], list[1], …: the token is the post's first entry.
            post.Add("list[" + (post.Count - 1) + "]", userId.ToString());
        }

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_BUDDIES_CHECK, post), response);
    }

    /// <summary>
    /// The reply is not inspected: any reply, even an empty one, signals a buddy response of true.
    /// </summary>
    public void SendBuddyRequest(string userId)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("id", userId);

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_REQUEST, post), SendBuddyRequest_Response);
    }

    public void SendBuddyRequest(string userId, System.Action<string> response)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("id", userId);

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_REQUEST, post), response);
    }

    void SendBuddyRequest_Response(string response)
    {
        Debug.Log("<color=green> SendBuddyRequest_Respons: </color>" + response);
        Provider.Instance.EventManager.SendOnBuddyResponce(true);
    }

    /// <summary>
    /// After accepting, the full user data is reloaded whatever the reply says.
    /// </summary>
    public void SendBuddyAccepted(string userId)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("id", userId);

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_ACCEPT, post), SendBuddyAccepted_Response);
    }

    void SendBuddyAccepted_Response(string response)
    {
        Debug.Log("<color=green> SendBuddyAccepted_Response: </color>" + response);

        GetUserData();
    }

    /// <summary>
    /// Posts the refusal for the given user id. The reply is only logged.
    /// </summary>
    public void SendBuddyRefuse(string userId)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("id", userId);

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_REFUSE, post), SendBuddyRefuse_Response);
    }

    void SendBuddyRefuse_Response(string response)
    {
        Debug.Log("<color=green> SendBuddyAccepted_Response: </color>" + response);
    }

    /// <summary>
    /// A DeleteBuddyHandler carries the deleted id into the reply, because the callback itself
    /// receives only the body.
    /// </summary>
    public void SendBuddyDelete(string userId)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("id", userId);

        DeleteBuddyHandler handler = new DeleteBuddyHandler(userId);

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_DELETE, post), handler.GetResponce());
    }

    /// <summary>
    /// Lets the caller handle the raw reply itself instead of using DeleteBuddyHandler.
    /// </summary>
    public void SendBuddyDelete(string userId, System.Action<string> response)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("id", userId);

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_DELETE, post), response);
    }
    /// <summary>
    /// Binds one userId to its own response method, so overlapping deletes each report the right
    /// id.
    /// </summary>
    private class DeleteBuddyHandler
    {
        private System.Action<string> _response;
        private string userId;

        public DeleteBuddyHandler(string userId)
        {
            _response = SendBuddyDelete_Response;
            this.userId = userId;
        }

        public System.Action<string> GetResponce()
        {
            return _response;
        }

        /// <summary>
        /// Signals a buddy response of false first, then, if the reply reports success, announces
        /// that the open profile's user and the deleted user are no longer buddies. That
        /// announcement needs a loaded userProfile with its info set.
        /// </summary>
        private void SendBuddyDelete_Response(string response)
        {
			Provider.Instance.EventManager.SendOnBuddyResponce (false);
            Debug.Log("<color=green> SendBuddyDelete_Response: </color>" + response);
            ResponceDefaultData respoce = JsonConvert.DeserializeObject<ResponceDefaultData>(response);
            if (respoce != null && respoce.success)
            {
                if (Singleton<PlayerHolder>.Instance.userProfile != null)
                    Provider.Instance.EventManager.SenBuddyStateUpdate(Singleton<PlayerHolder>.Instance.userProfile.info.id.ToString(), userId, false);
            }
        }
    }
    #endregion Buddies

    #region Gifts

    /// <summary>
    /// Lists the gifts of type "table".
    /// </summary>
    public void GetAvailableGifts(System.Action<string> response)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("type", "table");

        SetRequest(GetRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_GIFTS, post), response);
    }

    /// <summary>
    /// Sends the daily chip gift to another user. The reply shows a popup on failure and posts a
    /// feed entry on success.
    /// </summary>
    public void SendChips(string user_id)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);

        post.Add("user_id", user_id);

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_GIFTS_SEND_CHIPS, post), SendChipsResponse);
    }

    /// <summary>
    /// On failure, a body containing "Not enough money" shows the chips message, and every other
    /// failure shows the daily-limit message. On success, it builds a Facebook feed post. Whenever
    /// the reply parses, user info is refreshed afterwards.
    /// </summary>
    void SendChipsResponse(string response)
    {
        Debug.Log("SendChips response: " + response);
        SendChipsResponceObject responceData = JsonConvert.DeserializeObject<SendChipsResponceObject>(response);
        if (responceData != null)
        {
            if (!responceData.success)
            {
                if (response.Contains("Not enough money"))
                {
                    Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "You don't have enough chips!");
                }
                else
                {
                    Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ViewMessage, WindowState.Null, "Daily Limit Reached!");
                }
            }
            else
            {
                // Addresses the post to the signed-in Facebook user, or to an empty id when there
                // is no access token. The link comes from the first configured app whose network
                // is "facebook".
                FbPostObject msg = new FbPostObject(Facebook.Unity.AccessToken.CurrentAccessToken != null ? Facebook.Unity.AccessToken.CurrentAccessToken.UserId : string.Empty);
                if (Singleton<ConfigurationData>.Instance.pokerConfiguration.apps.apps.Count > 0)
                {
                    foreach (ConfigurationData.Apps.App item in Singleton<ConfigurationData>.Instance.pokerConfiguration.apps.apps)
                    {
                        if (item.network == "facebook")
                        {
                            msg.FeedLink = item.link;
                            break;
                        }
                    }
                }

                // The texts are looked up under keys built from this one, giving
                // "feed-chips-send-name", "feed-chips-send-caption" and
                // "feed-chips-send-description".
                string feedKey = "chips-send";
                string nameKey = "feed-" + feedKey + "-name";
                string captionKey = "feed-" + feedKey + "-caption";
                string descriptKey = "feed-" + feedKey + "-description";

                // The post is sent only when all three texts exist, a "feeds" URL is configured,
                // and a non-empty picture is set for "chips-send". The picture URL is that path
                // followed by the picture value, and "[user]" in each text becomes the player's
                // name.
                if (Provider.Instance.FacebookPost.feedDataList != null && Provider.Instance.FacebookPost.feedDataList.Count > 0)
                {

                    string feedPicturePath = string.Empty;
                    if (Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls.Count > 0)
                    {
                        foreach (ConfigurationData.Urls.Url item in Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls)
                        {
                            if (item.type == "feeds")
                            {
                                feedPicturePath = item.path;
                                break;
                            }
                        }
                    }
                    Dictionary<string, string> feedData = Provider.Instance.FacebookPost.feedDataList;
                    if (feedData.ContainsKey(nameKey) && feedData.ContainsKey(captionKey) && feedData.ContainsKey(descriptKey))
                    {
                        if (Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds.ContainsKey(feedKey))
                        {
                            msg.FeedLinkName = feedData[nameKey].Replace("[user]", Singleton<PlayerHolder>.Instance.userInfo.userName);
                            msg.FeedLinkCaption = feedData[captionKey].Replace("[user]", Singleton<PlayerHolder>.Instance.userInfo.userName);
                            msg.FeedLinkDescription = feedData[descriptKey].Replace("[user]", Singleton<PlayerHolder>.Instance.userInfo.userName);

                            if (!string.IsNullOrEmpty(feedPicturePath) && Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds.ContainsKey(feedKey))
                            {
                                string feedPicture = Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds[feedKey];
                                if (!string.IsNullOrEmpty(feedPicture))
                                {
                                    msg.FeedPicture = feedPicturePath + feedPicture;
                                    Provider.Instance.FacebookPost.PostFbMessage(msg);
                                }
                            }
                        }
                    }
                }
            }
            GetUserInfo();
        }
    }

    /// <summary>
    /// Keeps the purchase details for later verification, then asks the casino to deliver the chips
    /// to InAppManager.playerId as product InAppManager.productId. Verification waits for that
    /// delivery to succeed.
    /// </summary>
    public void SendBuyChips(string details, string product, string order_id, string platform, string _currency, string _value)
    {
        Debug.LogError("[SendBuyChips] PLAYER ID: " + Provider.Instance.InAppManager.playerId);
        
        buyData = new BuyData();
        buyData.details = details;
        buyData.product = product;
        buyData.order_id = order_id;
        buyData.platform = platform;
        buyData.currency = _currency;
        buyData.value = _value;

        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);

        post.Add("user_id", Provider.Instance.InAppManager.playerId);
        post.Add("id", Provider.Instance.InAppManager.productId);

        System.Action<string> response = SendBuyChipsResponce;
        string path = ConstantData.CASINO_GIFTS_SEND_CHIPS;

        SetRequest(PostRequest(ConstantData.CASINO_PATH + path, post), response);
    }

    /// <summary>
    /// On success it opens the GiftSent popup with the receiver's photo, verifies the purchase with
    /// the reply's id as request_id, clears playerId and resets the counter. A failure or an
    /// exception increments the counter and retries after three seconds while it is below 5, so the
    /// first send plus four resends gives five sends at most.
    /// </summary>
    void SendBuyChipsResponce(string response)
    {
        try
        {
            Debug.Log("SendBuyChip response: " + response);
            SendChipsResponce responceData = JsonConvert.DeserializeObject<SendChipsResponce>(response);
            Debug.LogError("THIS IS DATA " + responceData);
            Debug.LogError("SendBuyChipsResponce Test 0");
            if (responceData != null && responceData.success)
            {
                if (buyData != null)
                {
                    Debug.Log("THIS IS RECIEVER NAME " + responceData.receiver.name + " AND THIS IS RECIEVER PHOTO URL " + responceData.receiver.photo);
                    Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.GiftSent, WindowState.Null, responceData.receiver.photo);
                    PaymentVerification(buyData.details, buyData.product, buyData.order_id, buyData.platform, buyData.currency, buyData.value, responceData.id);
                    Debug.LogError("SendBuyChipsResponce Test 2");
                }
                Debug.LogError("SendBuyChipsResponce Test 3");
                Provider.Instance.InAppManager.playerId = string.Empty;
                countOfAttempts = 0;
            }
            else
            {
                Debug.LogError("DATA IS NULL?" + responceData + " OR IS SUCCESS =false? " + responceData.success);
                Debug.LogError("SendChipsError");
                countOfAttempts++;
                if (countOfAttempts < 5)
                {
                    StartCoroutine(TrySendChips());
                }
            }
        }
        catch(Exception e)
        {
            Debug.LogError("EXCEPTION ON SENDCHIPSERROR " + e.Message);
            Debug.LogError("SendChipsError");
            countOfAttempts++;
            if (countOfAttempts < 5)
            {
                StartCoroutine(TrySendChips());
            }
        }
    }

    /// <summary>
    /// Rebuilds the delivery request after three seconds from the current playerId, productId and
    /// token rather than from a saved copy, so any change made to them in the meantime is used.
    /// </summary>
    public IEnumerator TrySendChips()
    {
        yield return new WaitForSeconds(3);
        Debug.Log("TrySendChips");
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);

        post.Add("user_id", Provider.Instance.InAppManager.playerId);
        post.Add("id", Provider.Instance.InAppManager.productId);

        System.Action<string> response = SendBuyChipsResponce;
        string path = ConstantData.CASINO_GIFTS_SEND_CHIPS;

        SetRequest(PostRequest(ConstantData.CASINO_PATH + path, post), response);
    }

    /// <summary>
    /// Asks for rank data on the user and a friend. The reply is turned into a feed post to that
    /// friend.
    /// </summary>
    public void BragToFriend(string user_id)
    {
        Debug.Log("user_id: " + user_id);
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("id", user_id);

        SetRequest(GetRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_USERS_FRIEND, post), BragToFriendResponce);
    }

    /// <summary>
    /// Builds a feed post to the friend's Facebook id. The link, texts and picture are looked up as
    /// in SendChipsResponse, and "[my_rank]" and "[friend_rank]" are also filled into the
    /// description. Unlike SendChipsResponse, the post goes out even without a picture.
    /// </summary>
    void BragToFriendResponce(string responce)
    {
        Debug.Log("<color=green>BragToFriendResponce : </color>" + responce);
        BragResponceObject responceData = JsonConvert.DeserializeObject<BragResponceObject>(responce);

        if (responceData != null)
        {

            FbPostObject msg = new FbPostObject(responceData.friend_data.facebookId);          
            if (Singleton<ConfigurationData>.Instance.pokerConfiguration.apps.apps.Count > 0)
            {
                foreach (ConfigurationData.Apps.App item in Singleton<ConfigurationData>.Instance.pokerConfiguration.apps.apps)
                {
                    if (item.network == "facebook")
                    {
                        msg.FeedLink = item.link;
                        break;
                    }
                }
            }
            string feedPath = string.Empty;
            if (Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls.Count > 0)
            {
                foreach (ConfigurationData.Urls.Url item in Singleton<ConfigurationData>.Instance.pokerConfiguration.urls.urls)
                {
                    if (item.type == "feeds")
                    {
                        feedPath = item.path;
                        break;
                    }
                }
            }

            string feedKey = string.Empty;

            string myRank = responceData.my_data.rank.ToString();
            string friendRank = responceData.friend_data.rank.ToString();
            // Equal ranks choose "brag-equal". A larger rank number for the user chooses
            // "brag-lower"; for example, my 12 against a friend's 5 gives brag-lower. Anything
            // else chooses "brag-higher".
            if (responceData.my_data.rank == responceData.friend_data.rank)
            {
                feedKey = "brag-equal";
            }
            else if (responceData.my_data.rank > responceData.friend_data.rank)
            {
                feedKey = "brag-lower";
            }
            else
            {
                feedKey = "brag-higher";
            }

            string nameKey = "feed-" + feedKey + "-name";
            string captionKey = "feed-" + feedKey + "-caption";
            string descriptKey = "feed-" + feedKey + "-description";

            if (Provider.Instance.FacebookPost.feedDataList != null && Provider.Instance.FacebookPost.feedDataList.Count > 0)
            {
                Dictionary<string, string> feedData = Provider.Instance.FacebookPost.feedDataList;
                if (feedData.ContainsKey(nameKey) && feedData.ContainsKey(captionKey) && feedData.ContainsKey(descriptKey) && Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds.ContainsKey(feedKey))
                {
                    msg.FeedLinkName = feedData[nameKey].Replace("[user]", Singleton<PlayerHolder>.Instance.userInfo.userName);
                    msg.FeedLinkCaption = feedData[captionKey].Replace("[user]", Singleton<PlayerHolder>.Instance.userInfo.userName);
                    msg.FeedLinkDescription = feedData[descriptKey].Replace("[user]", Singleton<PlayerHolder>.Instance.userInfo.userName);
                    msg.FeedLinkDescription = msg.FeedLinkDescription.Replace("[my_rank]", myRank).Replace("[friend_rank]", friendRank);
                    Debug.LogError("msg.FeedLinkDescription: " + msg.FeedLinkDescription);

                    if (!string.IsNullOrEmpty(feedPath) && Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds.ContainsKey(feedKey))
                    {
                        string feedPicture = Singleton<ConfigurationData>.Instance.pokerConfiguration.feeds.feeds[feedKey];
                        if (!string.IsNullOrEmpty(feedPicture))
                        {
                            msg.FeedPicture = feedPath + feedPicture;
                        }
                    }

                    Debug.LogError("msg.FeedLinkDescription: " + msg.FeedLinkDescription);
                    Debug.LogError("msg.FeedLinkCaption: " + msg.FeedLinkCaption);
                    Provider.Instance.FacebookPost.PostFbMessage(msg);
                }

            }


        }
    }

    /// <summary>
    /// Asks how many chips may still be sent to the given user; the raw reply goes to the callback.
    /// </summary>
    public void GetChipsLimit(System.Action<string> response, string user_id)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);

        post.Add("user_id", user_id);

        SetRequest(GetRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_GIFTS_GET_CHIPS_LIMIT, post), response);
    }

    /// <summary>
    /// game_id defaults to "0". An unsuccessful reply goes to ErrorHandler.
    /// </summary>
    public void SendGift(string user_id, string gift_id, string game_id = "0")
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);

        post.Add("user_id", user_id);
        post.Add("id", gift_id);
        post.Add("game_id", game_id);

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_GIFTS_SEND, post), SendGiftResponse);
    }

    /// <summary>
    /// The reply is read before anything is checked, so it must parse to an object for the success
    /// check to work.
    /// </summary>
    void SendGiftResponse(string responce)
    {
        Debug.Log("<color=green>SendGiftResponse : </color>" + responce);
        BaseResponce response = JsonConvert.DeserializeObject<BaseResponce>(responce);

        if(!response.success)
        {
            ErrorHandler.Instance.Handle(response);
        }
    }

    /// <summary>
    /// Accepts the gift with the given id. The reply is only logged.
    /// </summary>
    public void AcceptGift(string gift_id)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("id", gift_id);

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_GIFTS_ACCEPT, post), AcceptGiftResponse);
    }

    void AcceptGiftResponse(string response)
    {
        Debug.Log("<color=green>AcceptGiftResponse: </color>" + response);
    }

    /// <summary>
    /// Refuses the gift with the given id. The reply is only logged.
    /// </summary>
    public void RefuseGift(string gift_id)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("id", gift_id);

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_GIFTS_REFUSE, post), RefuseGiftResponse);
    }

    void RefuseGiftResponse(string response)
    {
        Debug.Log("<color=green>RefuseGiftResponse: </color>" + response);
    }
    #endregion Gifts

    #region Settings

    /// <summary>
    /// Adds the user to the chat ignore list; the raw reply goes to the caller.
    /// </summary>
    public void BlockInChat(string userId, System.Action<string> responce)
    {
        Debug.LogError("block id: " + userId);
        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("id", userId);

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_USERS_IGNORE, post), responce);
    }

    /// <summary>
    /// Removes the user from the chat ignore list through the forgive route.
    /// </summary>
    public void UnBlockInChat(string userId, System.Action<string> responce)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("id", userId);

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_USERS_FORGIVE, post), responce);
    }

    /// <summary>
    /// The settings route takes one flag per call: block_gifts is "1" to block and "0" to allow.
    /// </summary>
    public void BlockSendGift(bool block)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("block_gifts", block ? "1" : "0");

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_USERS_SETTINGS, post), BlockResponce);
    }

    /// <summary>
    /// block_requests uses the same "1"/"0" convention on the same settings route.
    /// </summary>
    public void BlockBuddyRequest(bool block)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("block_requests", block ? "1" : "0");

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_USERS_SETTINGS, post), BlockResponce);
    }

    void BlockResponce(string responce)
    {
        Debug.Log("<color=green>BlockResponce: </color>" + responce);
    }

    /// <summary>
    /// true stores a volume of "100" and false stores "0"; no level in between is sent.
    /// </summary>
    public void VolumeRequest(bool block)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("volume", block ? "100" : "0");

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_USERS_SETTINGS, post), VolumeResponce);
    }

    void VolumeResponce(string responce)
    {
        Debug.Log("<color=green>VolumeResponce: </color>" + responce);
    }

    /// <summary>
    /// Claims the bonus of the given type. The reply hands the bonus to PlayerHandler.
    /// </summary>
    public void CollectBonus(string type)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("type", type);

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_USERS_COLLECT, post), CollectBonusResponce);
    }

    /// <summary>
    /// Passes a parsed bonus on to PlayerHandler. Whether or not it parsed, it then reloads the
    /// bonus list, which restarts the time-bonus countdown.
    /// </summary>
    void CollectBonusResponce(string responce)
    {
        Debug.Log("<color=green>CollectBonusResponce: </color>" + responce);
        Collect_TimeBonus timeBonus = JsonConvert.DeserializeObject<Collect_TimeBonus>(responce);
        if (timeBonus != null)
        {
            Singleton<PlayerHandler>.Instance.GetTimeBonus(timeBonus);
        }
        Provider.Instance.ConnectionManager.GetUserTimeBonus();
    }

    #endregion Settings

    #region Message

    /// <summary>
    /// The message is serialized to JSON and stored as a string inside PvpData, which is serialized
    /// again. The "data" field therefore carries the message as an escaped JSON string inside the
    /// outer object.
    /// </summary>
    public void PvpRequest(string[] receivers, Message message)
    {
        PvpData data = new PvpData();
        data.receivers = receivers;
        data.message = JsonConvert.SerializeObject(message);

        string requestData = JsonConvert.SerializeObject(data);

        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
        post.Add("data", requestData);

        SetRequest(PostRequest(ConstantData.POCKER_PATH + ConstantData.SEND_PRIVATE_MESSAGE, post), PvpRequestResponce);
    }

    void PvpRequestResponce(string response)
    {
        Debug.Log("<color=green> PvpRequest_Responce: </color>" + response);
    }

    /// <summary>
    /// Uses the same private-message route and double serialization as PvpRequest. Only the reply's
    /// log label differs.
    /// </summary>
    public void ProposalAccepted(string[] receivers, Message message)
    {
        PvpData data = new PvpData();
        data.receivers = receivers;
        data.message = JsonConvert.SerializeObject(message);

        string requestData = JsonConvert.SerializeObject(data);
        Debug.Log(requestData);
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
        post.Add("data", requestData);

        SetRequest(PostRequest(ConstantData.POCKER_PATH + ConstantData.SEND_PRIVATE_MESSAGE, post), ProposalAcceptedResponce);
    }

    void ProposalAcceptedResponce(string response)
    {
        Debug.Log("<color=green> ProposalAccepted_Responce: </color>" + response);
    }

    /// <summary>
    /// Uses the same route and encoding for a refused proposal.
    /// </summary>
    public void ProposalRefused(string[] receivers, Message message)
    {
        PvpData data = new PvpData();
        data.receivers = receivers;
        data.message = JsonConvert.SerializeObject(message);

        string requestData = JsonConvert.SerializeObject(data);
        Debug.Log(requestData);
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
        post.Add("data", requestData);

        SetRequest(PostRequest(ConstantData.POCKER_PATH + ConstantData.SEND_PRIVATE_MESSAGE, post), ProposalRefusedResponce);
    }

    void ProposalRefusedResponce(string response)
    {
        Debug.Log("<color=green> ProposalRefused_Responce: </color>" + response);
    }

    /// <summary>
    /// Sets gameType to MP_POKER on the caller's message object before serializing it. The change
    /// stays on that object after the call.
    /// </summary>
    public void RoomReady(string[] receivers, PvpRoomReady.Message message)
    {
        Debug.LogError("ready");
        PvpData data = new PvpData();
        data.receivers = receivers;
        message.gameType = "MP_POKER";
        data.message = JsonConvert.SerializeObject(message);

        string requestData = JsonConvert.SerializeObject(data);
        Debug.Log("<color=red> RoomReady </color>" + requestData);
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
        post.Add("data", requestData);

        SetRequest(PostRequest(ConstantData.POCKER_PATH + ConstantData.SEND_PRIVATE_MESSAGE, post), RoomReadyResponse);
    }

    void RoomReadyResponse(string response)
    {
        Debug.Log("<color=green> RoomReady_Response: </color>" + response);
    }

    /// <summary>
    /// Posts chat text to the current game's route with the game token. The reply is only logged.
    /// </summary>
    public void SendChatMsg(string message)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.pockerUser.authToken);
        post.Add("message", message);

        string path = ConstantData.SEND_MESSAGE.Replace("{game}", Singleton<PlayerHolder>.Instance.gameType);
        SetRequest(PostRequest(ConstantData.POCKER_PATH + path, post), SendChatMsgResponse);
    }

    void SendChatMsgResponse(string response)
    {
        Debug.LogError("<color=green> SendChatMsgResponse: </color>" + response);
    }

    #endregion Message

    #region InApp

    /// <summary>
    /// Loads the purchase settings for a platform. The reply initialises the shop pages and the
    /// in-app manager.
    /// </summary>
    public void GetPayments(string platform)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("platform", platform);

        System.Action<string> response = GetPaymentsResponse;
        SetRequest(GetRequest(ConstantData.CASINO_PATH + ConstantData.PAYMENTS, post), response);
    }

    /// <summary>
    /// Stores the settings, then initialises each shop page that exists and is not yet initialised.
    /// The in-app manager is initialised only when the reply parsed.
    /// </summary>
    void GetPaymentsResponse(string response)
    {
        Debug.Log("<color=green> GetPaymentsResponse: </color>" + response);
        Provider.Instance.InAppManager.inApSettings = JsonConvert.DeserializeObject<InappSettings>(response);
        if (BuyChipsController.Instance != null && !BuyChipsController.Instance.chipsIsInit)
        {
            BuyChipsController.Instance.InitChipsPage();
        }

        if (BuyChipsController.Instance != null && !BuyChipsController.Instance.vipIsInit)
        {
            BuyChipsController.Instance.InitVipPage();
        }

        if (ChipsShop.Instance != null && !ChipsShop.Instance.chipsIsInit)
        {
            ChipsShop.Instance.InitChipsPage();
        }

        if (Provider.Instance.InAppManager.inApSettings != null)
        {
            Provider.Instance.InAppManager.Init();
        }
    }

    /// <summary>
    /// Saves the parameters in tempRequest before sending, so a failed verification can be resent
    /// unchanged apart from the token. request_id defaults to empty.
    /// </summary>
    public void PaymentVerification(string details, string product, string order_id, string platform, string _currency, string _value, string request_id="")
    {
        Dictionary<string, string> requestParams = new Dictionary<string, string>();
        requestParams.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        requestParams.Add("details", details);
        requestParams.Add("product", product);
        requestParams.Add("order_id", order_id);
        requestParams.Add("request_id", request_id);
        requestParams.Add("platform", platform);
        requestParams.Add("currency", _currency);
        requestParams.Add("value", _value);
        tempRequest = requestParams;

        System.Action<string> response = GetPaymentVerificationResponce;
        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.PAYMENTS_VERIFICATION, requestParams), response);
    }

    /// <summary>
    /// An unsuccessful reply, or one that throws while being read, counts as a failure. A resend is
    /// scheduled after three seconds while fewer than five failures have been seen.
    /// </summary>
    void GetPaymentVerificationResponce(string response)
    {
        Debug.Log("<color=green> GetPaymentVerificationResponce: </color>" + response);
        try
        {
            PaymentVerificationResponce responce = JsonConvert.DeserializeObject<PaymentVerificationResponce>(response);
            if (!responce.success)
            {
                Debug.LogError("Payment verification error");
                countOfAttemptsPaymentVerifications++;

                if (countOfAttemptsPaymentVerifications < 5)
                {
                    StartCoroutine(TryPaymentVerification());
                }
            }
            else
            {
                
            }
        }
        catch
        {
            Debug.LogError("Payment verification error");
            countOfAttemptsPaymentVerifications++;

            if (countOfAttemptsPaymentVerifications < 5)
            {
                StartCoroutine(TryPaymentVerification());
            }
        }
    }

    /// <summary>
    /// Writes the current casino token into the saved parameters before resending, so the resend
    /// carries the token valid at that moment.
    /// </summary>
    IEnumerator TryPaymentVerification()
    {
        yield return new WaitForSeconds(3);

        tempRequest["authToken"] = Singleton<DirectoryHolder>.Instance.user.authToken;
        System.Action<string> response = GetPaymentVerificationResponce;
        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.PAYMENTS_VERIFICATION, tempRequest), response);
    }

    /// <summary>
    /// Marks the event with the given id as read. The reply is only logged.
    /// </summary>
    public void ReadEvent(string eventId)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("id", eventId);

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_USERS_READ_EVENT, post), ReadEventResponce);
    }

    void ReadEventResponce(string responce)
    {
        Debug.Log("<color=green> ReadEventResponce: </color>" + responce);
    }

    /// <summary>
    /// Fetches news with the casino token; the raw reply goes to the callback.
    /// </summary>
    public void GetNews(System.Action<string> response)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);

        SetRequest(GetRequest(ConstantData.CASINO_PATH + ConstantData.CASINO_ADS_NEWS, post), response);
    }

    #endregion InApp

    /// <summary>
    /// Sends the log entry serialized to JSON in the "data" field.
    /// </summary>
    public void ServerLog(LogData _data)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("data", JsonConvert.SerializeObject(_data));

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.SERVER_LOG, post), ServerLogResponce);
    }

    void ServerLogResponce(string responce)
    {
        Debug.Log("<color=green> ServerLogResponce: </color>" + responce);
    }

    /// <summary>
    /// Registers a push token with type "firebase". GetUserResponse calls this after each user data
    /// load.
    /// </summary>
    public void SendNotificationToken(string firebaseToken)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
        post.Add("device", firebaseToken);
        post.Add("type", "firebase");
        Debug.Log("Path:" + ConstantData.CASINO_PATH + ConstantData.PUSH_NOTIFICATION);
        responceAction = SetNotificationResponce;
        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.PUSH_NOTIFICATION, post), responceAction);

        post = null;
    }
    /// <summary>
    /// Registers a push device id and token with a different type, and also sends the platform.
    /// </summary>
    public void SetNotification(string userId, string pushToken)
    {
        Dictionary<string, string> post = new Dictionary<string, string>();

		post.Add("authToken", Singleton<DirectoryHolder>.Instance.user.authToken);
		post.Add("device", userId);
        post.Add("token", pushToken);
        post.Add("platform", "android");
        post.Add("type", "onesignal");
        

        SetRequest(PostRequest(ConstantData.CASINO_PATH + ConstantData.PUSH_NOTIFICATION, post), SetNotificationResponce);
    }

    void SetNotificationResponce(string responce)
    {
        Debug.Log("<color=green> SetNotificationResponce: </color>" + responce);
    }

    /// <summary>
    /// Closes the socket connection when the application quits.
    /// </summary>
    private void OnApplicationQuit()
    {
        Provider.Instance.SocketIOManager.CloseConnection();
    }

    /// <summary>
    /// Event data for OnJoinClub and OnClubLeave, carrying only the server's success flag.
    /// </summary>
    public class ClubResponse : EventArgs
    {
        public ClubResponse(bool success)
        {
            this.success = success;
        }

        public bool success
        {
            get;
            private set;
        }

    }

    /// <summary>
    /// Holds the purchase fields between the chip delivery and the verification request.
    /// </summary>
    private class BuyData
    {
        public string details;
        public string product;
        public string order_id;
        public string platform;
        public string currency;
        public string value;
    }

    public delegate void RequesttDelegate(RequestStatus status);
}
