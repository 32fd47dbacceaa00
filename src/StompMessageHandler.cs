/*
 * Routes JSON messages pushed from a game server to the client code that acts on them. Each of
 * three public entry points (lobby, player and room messages) parses the text and hands the result
 * to its own chain of small handler objects. In a chain, a handler that recognises the eventType
 * acts on it and stops; otherwise it passes the message to its successor, and a message no handler
 * matches is dropped at the end. Init must run once before any message arrives, because it builds
 * all three chains. Room messages that arrive before the table is ready are held in coroutines,
 * which share the parkedRoomMessages counter with RoomMessage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System;

public class StompMessageHandler : Singleton<StompMessageHandler>
{
    /// <summary>
    /// Inspector switches that make LobbyMessage, PlayerMessage and RoomMessage write every raw
    /// incoming message to the Unity console; they change logging only, never routing.
    /// </summary>
    [SerializeField]
    private bool viewLobbyMessage;
    [SerializeField]
    private bool viewPlayerMessage;
    [SerializeField]
    private bool viewRoomMessage;

    /// <summary>
    /// Set by the first Init call, so that later calls do not build the chains again and replace
    /// the handler objects already in use.
    /// </summary>
    private bool isInit = false;

    /// <summary>
    /// Init
    /// </summary>
    public void Init()
    {
        // The entry points call their chain heads without checking for null, so a message that
        // parses before Init has run throws a NullReferenceException. The three chains do not
        // depend on each other, so the order of these calls does not matter.
        if(!isInit)
        {
            isInit = true;
            InitLobbyChain();
            InitPlayerChain();
            InitRoomChain();
        }
    }

    #region lobby
    /// <summary>
    /// Head of the lobby chain, set by InitLobbyChain; LobbyMessage always starts dispatch here.
    /// </summary>
    private Handler entryLobbyHandler;

    /// <summary>
    /// Lobby Message Entry Point
    /// </summary>
    /// <param name="msg"></param>
    public void LobbyMessage(string msg)
    {
        // The log line is written before parsing, so a message that fails to deserialize still
        // shows up when this switch is on.
        if (viewLobbyMessage)
        {
            Debug.Log("<color=greey>Lobby message:   </color>" + msg);
        }

        // Lobby messages are parsed with the same PlayerMessageData shape as player messages; only
        // eventType and the data entries are read by the lobby handlers. Text that is not valid
        // JSON throws here, while text that deserializes to null is ignored by the check below.
        PlayerMessageData data = JsonConvert.DeserializeObject<PlayerMessageData>(msg);
        if (data != null)
        {
            // The message walks the chain from ServerEventHandler until one handler's eventType
            // matches.
            entryLobbyHandler.Handledata(data);
        }
    }

    /// <summary>
    /// init lobby chain
    /// </summary>
    private void InitLobbyChain()
    {

        // Builds the seven lobby handlers and links them in a line. Each handler matches a
        // different eventType string, so the order changes only how many checks a message passes,
        // not which handler acts. A new handler class has no effect until it is both created here
        // and linked with SetSuccessor, and the last handler keeps a null successor, which is what
        // ends the walk.
        entryLobbyHandler = new ServerEventHandler();

        Handler RoomRemovedEventHandler = new RoomRemovedEventHandler();
        Handler RoomCreatedEventHandler = new RoomCreatedEventHandler();
        Handler AnnouncementEventHandler = new AnnouncementEventHandler();
        Handler SitNGoStartedEventHandler = new SitNGoStartedEventHandler();
        Handler SitNGoWinnerEventHandler = new SitNGoWinnerEventHandler();
        Handler JackpotEventHandler = new JackpotEventHandler();

        // Each SetSuccessor call sets the one field that Handledata forwards to, so a missing link
        // here cuts off every handler after it.
        entryLobbyHandler.SetSuccessor(RoomRemovedEventHandler);
        RoomRemovedEventHandler.SetSuccessor(RoomCreatedEventHandler);
        RoomCreatedEventHandler.SetSuccessor(AnnouncementEventHandler);
        AnnouncementEventHandler.SetSuccessor(SitNGoStartedEventHandler);
        SitNGoStartedEventHandler.SetSuccessor(SitNGoWinnerEventHandler);
        SitNGoWinnerEventHandler.SetSuccessor(JackpotEventHandler);
    }

    /// <summary>
    /// Shared base for the lobby and player chains, which both pass PlayerMessageData; the room
    /// chain uses a separate base because room events arrive as RoomData.
    /// </summary>
    abstract class Handler
    {
        /// <summary>
        /// Null on the last handler of a chain; each subclass checks it before forwarding, so an
        /// unmatched message simply stops there.
        /// </summary>
        protected Handler successor;
        /// <summary>
        /// Implementations follow one pattern: act if data.eventType equals their own string, and
        /// otherwise forward to successor when there is one.
        /// </summary>
        public abstract void Handledata(PlayerMessageData data);
        public void SetSuccessor(Handler successor) { this.successor = successor; }
    }



    /// <summary>
    /// Lobby Message Data
    /// </summary>
    public class LobbyMessageData
    {
    }

    private class ServerEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            // Only a "type" entry equal to "shutdown" opens the server-reload popup; a ServerEvent
            // with any other type is matched and consumed here with no visible effect.
            if (data.eventType == "ServerEvent")
            {
                // The null check comes first so that a payload without a "type" entry does not
                // throw when ToString is called on it.
                if (data.data["type"] != null && data.data["type"].ToString() == "shutdown")
                {
                    Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.ServerReload);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class RoomRemovedEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "RoomRemovedEvent")
            {
                // The room list is refreshed only when the client is in the lobby, a
                // RoomButtonController exists and reports the Choose tab, and a RoomsViewManager
                // exists. In every other case the event is matched and dropped, so a room removed
                // while the player is at a table changes nothing on screen.
                if (Provider.Instance.ApplicationManager.state == ApplicationState.Lobby &&
                    SingletonCustom<RoomButtonController>.Instance != null &&
                    SingletonCustom<RoomButtonController>.Instance.GetCurrentRoom() == Rooms.Choose &&
                    SingletonCustom<RoomsViewManager>.Instance != null)
                {
                    SingletonCustom<RoomsViewManager>.Instance.RefrashRoom();
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class RoomCreatedEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "RoomCreatedEvent")
            {
                // The whole data payload goes to LobbyHandler unchanged, with no state or screen
                // check at this level.
                Singleton<LobbyHandler>.Instance.CreateRoomHandler(data.data);
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class AnnouncementEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "AnnouncementEvent")
            {
                // An AnnouncementEvent without a "message" entry is consumed silently rather than
                // passed on down the chain.
                if (data.data["message"] != null)
                {
                    Provider.Instance.EventManager.SendAnnouncementEvent(data.data["message"].ToString());
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class SitNGoStartedEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "SitNGoStartedEvent")
            {
                // The payload is not used; the event alone is reported to PlayerHandler, whatever
                // the application state.
                Singleton<PlayerHandler>.Instance.SNG_GameStarted();
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class SitNGoWinnerEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "SitNGoWinnerEvent")
            {
                // Two cases are handled. At a table, the winner popup is shown only for the room
                // the player is sitting in. In the lobby, the Sit&Go room list is refreshed when
                // that tab is open. In any other state the event is dropped.
                if (Provider.Instance.ApplicationManager.state == ApplicationState.Room)
                {
                    // Comparing against the current roomId keeps results of other Sit&Go games
                    // from showing at this table. The payload must carry every key read below; a
                    // missing key makes ToString on its value throw before the popup opens.
                    if (Singleton<PlayerHolder>.Instance.roomInfo.roomId == data.data["roomId"].ToString())
                    {
                        Singleton<PopupViewManager>.Instance.SetSitNGoWinner(
                            new SitNGoWinner(
                                data.data["amount"].ToString(),
                                data.data["balance"].ToString(),
                                data.data["playerId"].ToString(),
                                data.data["name"].ToString(),
                                data.data["gameId"].ToString(),
                                data.data["roomId"].ToString(),
                                data.data["experience"].ToString(),
                                Convert.ToInt32(data.data["place"]),
                                data.data["photo"].ToString())
                            );
                        // Convert.ToInt32 accepts a boxed number or a numeric string for "place".
                        // For example, a place of 1 sets the application state to Lobby, while a
                        // place of 3 shows the popup and leaves the state unchanged.
                        if (Convert.ToInt32(data.data["place"]) == 1)
                        {
                            Provider.Instance.ApplicationManager.state = ApplicationState.Lobby;
                        }
                    }
                }
                else if (Provider.Instance.ApplicationManager.state == ApplicationState.Lobby && SingletonCustom<RoomButtonController>.Instance != null && SingletonCustom<RoomButtonController>.Instance.GetCurrentRoom() == Rooms.SitnGo && SingletonCustom<RoomsViewManager>.Instance != null)
                {
                    // This refresh uses the same guards as the RoomRemovedEvent branch, but needs
                    // the SitnGo tab instead of Choose.
                    SingletonCustom<RoomsViewManager>.Instance.RefrashRoom();
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class JackpotEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "JackpotEvent")
            {
                // Jackpot data is passed on only while the client is at a table; in the lobby the
                // event is consumed and lost.
                if (Provider.Instance.ApplicationManager.state == ApplicationState.Room)
                {
                    Singleton<PlayerHandler>.Instance.GetJackpot(data.data);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }
    #endregion

    #region player
    /// <summary>
    /// Head of the player chain, set by InitPlayerChain; PlayerMessage always starts dispatch here.
    /// </summary>
    private Handler entryPlayerHandler;

    /// <summary>
    /// Player Message Entry Point
    /// </summary>
    /// <param name="msg"></param>
    public void PlayerMessage(string msg)
    {
        if (viewPlayerMessage)
        {
            Debug.Log("<color=magenta>Player Message:  </color> " + msg);
        }

        // Player messages are parsed the same way as lobby messages and go to a separate chain, so
        // an eventType name shared with another chain is not confused with it.
        PlayerMessageData data = JsonConvert.DeserializeObject<PlayerMessageData>(msg);
        if (data != null)
        {
            // A message walks up to fourteen handlers, from AchievementEventHandler to
            // ConnectedEventHandler, and stops at the first match.
            entryPlayerHandler.Handledata(data);
        }
    }

    /// <summary>
    /// init Player chain
    /// </summary>
    private void InitPlayerChain()
    {

        // Fourteen handlers are created and linked. Their eventType strings are all different, so
        // the link order does not decide which one acts. The same rule as the lobby chain holds: a
        // handler that is created but not linked never runs.
        entryPlayerHandler = new AchievementEventHandler();

        Handler BestFiveCardsEventHandler   = new BestFiveCardsEventHandler();
        Handler ChatBlockedEventHandler     = new ChatBlockedEventHandler();
        Handler JoinRoomEventHandler        = new JoinRoomEventHandler();
        Handler LoginEventHandler           = new LoginEventHandler();
        Handler LogoutEventHandler          = new LogoutEventHandler();
        Handler PocketCardsEventHandler     = new PocketCardsEventHandler();
        Handler PrivateMessageEventHandler  = new PrivateMessageEventHandler();
        Handler WaitingListEventHandler     = new WaitingListEventHandler();
        Handler XPEventHandler              = new XPEventHandler();
        Handler NotificationEventHandler    = new NotificationEventHandler();
        Handler ErrorEventHandler           = new ErrorEventHandler();
        Handler LeaveRoomEventHandler       = new LeaveRoomEventHandler();
        Handler ConnectedEventHandler       = new ConnectedEventHandler();

    

        // Each link must name the next object created above; skipping one leaves every handler
        // after the gap unreachable.
        entryPlayerHandler.SetSuccessor(BestFiveCardsEventHandler);
        BestFiveCardsEventHandler.SetSuccessor(ChatBlockedEventHandler);
        ChatBlockedEventHandler.SetSuccessor(JoinRoomEventHandler);
        JoinRoomEventHandler.SetSuccessor(LoginEventHandler);
        LoginEventHandler.SetSuccessor(LogoutEventHandler);
        LogoutEventHandler.SetSuccessor(PocketCardsEventHandler);
        PocketCardsEventHandler.SetSuccessor(PrivateMessageEventHandler);
        PrivateMessageEventHandler.SetSuccessor(WaitingListEventHandler);
        WaitingListEventHandler.SetSuccessor(XPEventHandler);
        XPEventHandler.SetSuccessor(NotificationEventHandler);
        NotificationEventHandler.SetSuccessor(ErrorEventHandler);
        ErrorEventHandler.SetSuccessor(LeaveRoomEventHandler);
        LeaveRoomEventHandler.SetSuccessor(ConnectedEventHandler);
    }

    private class  ConnectedEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "ConnectedEvent")
            {
                // The payload is ignored; the ConnectedEvent only starts the login to the game
                // socket through the ConnectionManager.
                Provider.Instance.ConnectionManager.LoginToGameSocket();
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class ErrorEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "ErrorEvent")
            {
                // The error payload is passed unchanged to PlayerHandler, which decides how to
                // show it.
                Singleton<PlayerHandler>.Instance.ErrorPlayer(data.data);
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class LogoutEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "LogoutEvent")
            {
                // This is logged at error level for every LogoutEvent, including ones aimed at
                // another player.
                Debug.LogError("logout event");
                // The target is compared with "player_" followed by the stored auth token, so a
                // logout sent for any other target is consumed without effect.
                if (data.target == "player_" + Singleton<DirectoryHolder>.Instance.pockerUser.authToken)
                {
                    
                    // FindObjectOfType searches the loaded scene, so this check finds a FakeReset
                    // object only if one is active somewhere in it.
                    FakeReset fakeReset = (FakeReset) FindObjectOfType(typeof(FakeReset));
                    
                    //if not mistake
                    if (fakeReset == null)
                    {
                        // The connection is closed before the logout popup opens, so no further
                        // server messages reach this handler after a confirmed logout.
                        Provider.Instance.SocketIOManager.CloseConnection();
                        Singleton<PopupViewManager>.Instance.OpenPopup(WindowType.LogOut);
                    }
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class LoginEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "LoginEvent")
            {
                Singleton<PlayerHandler>.Instance.LoginPlayer(data.data);
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }


    private class LeaveRoomEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "LeaveRoomEvent")
            {
                LeaveRoomEventObject leaveRoomEventObject = new LeaveRoomEventObject();
                // Both keys must be present, or the event is consumed with no call to RoomHandler.
                // int.Parse throws if playerId is not plain integer text, for example "12.0",
                // while a value of 12 gives the string "12" and parses.
                if (data.data["playerId"] != null && data.data["roomId"] != null)
                {
                    // Unlike the room-chain LeaveRoomEvent, which deserializes a whole
                    // LeaveRoomEventObject, this builds the object by hand from just these two
                    // fields.
                    leaveRoomEventObject.playerId = int.Parse(data.data["playerId"].ToString());
                    leaveRoomEventObject.roomId = data.data["roomId"].ToString();

                    if (leaveRoomEventObject != null)
                    {
                        Singleton<RoomHandler>.Instance.SetLeaveRoom(leaveRoomEventObject);
                    }
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class JoinRoomEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            // This player-level JoinRoomEvent goes to PlayerHandler with the raw payload; the room
            // chain has its own JoinRoomEvent handler, which goes to RoomHandler instead.
            if (data.eventType == "JoinRoomEvent")
            {
                Singleton<PlayerHandler>.Instance.JoinRoom(data.data);
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class BestFiveCardsEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "BestFiveCardsEvent")
            {

            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class PocketCardsEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "PocketCardsEvent")
            {
                // The pocket-card payload is forwarded unparsed; decoding it is left to
                // PlayerHandler.
                Singleton<PlayerHandler>.Instance.PocketCards(data.data);
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class ChatBlockedEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "ChatBlockedEvent")
            {

            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class AchievementEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "AchievementEvent")
            {
                // Achievement payloads go straight to PlayerHandler; as the chain head, this
                // handler sees every player message first.
                Singleton<PlayerHandler>.Instance.GetAchievement(data.data);
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class XPEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "XPEvent")
            {
                // Both "level" and "xp" are turned to text and then to int, so a value such as 7
                // or "7" works; a missing key or a non-integer string throws before UpdateLevel is
                // called.
                Singleton<PlayerHolder>.Instance.UpdateLevel(new GetXP(Convert.ToInt32(data.data["level"].ToString()), Convert.ToInt32(data.data["xp"].ToString())));
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class WaitingListEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "WaitingListEvent")
            {
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class PrivateMessageEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "PrivateMessageEvent")
            {
                // The raw payload goes to PlayerHandler, which handles display of the private
                // message.
                Singleton<PlayerHandler>.Instance.GetPrivateMessage(data.data);
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class NotificationEventHandler : Handler
    {
        public override void Handledata(PlayerMessageData data)
        {
            if (data.eventType == "NotificationEvent")
            {
                Singleton<PlayerHandler>.Instance.GetNotification(data.data);
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }
    #endregion

    #region room

    /// <summary>
    /// Head of the room chain, set by InitRoomChain; each event unpacked from a RoomEvent starts
    /// here.
    /// </summary>
    private Room_Handler entryRoomHandler;

    /// <summary>
    /// Room messages parked in WaitInitAndSend and not yet delivered or dropped.
    /// </summary>
    private int parkedRoomMessages;

    /// <summary>
    /// The outer envelope of a room message. Newtonsoft fills the Hashtable with its top-level
    /// keys, and nested JSON such as "events" becomes a JSON token, which ToString turns back into
    /// JSON text.
    /// </summary>
    public class RoomMessageData
    {
        public string target { get; set; }
        public string eventType { get; set; }
        public int index { get; set; }
        public string timestamp { get; set; }
        public Hashtable data { get; set; }

    }
    /// <summary>
    /// One event unpacked from a RoomEvent's "events" array. Because data is typed object,
    /// Newtonsoft stores it as a JSON token, so each room handler calls data.ToString() to get JSON
    /// text and then deserializes that into its own event type.
    /// </summary>
    public class RoomData
    {
        public string target { get; set; }
        public string eventType { get; set; }
        public int index { get; set; }
        public string timestamp { get; set; }
        public object data { get; set; }
    }
    /// <summary>
    /// Room Message Entry Point
    /// </summary>
    /// <param name="msg"></param>
    public void RoomMessage(string msg)
    {
        if (viewRoomMessage)
        {
            Debug.Log("Time: " + Time.time + "  Room Message:   " + msg);
        }

        // Parsing happens before the readiness check, so malformed text throws here even while
        // earlier messages are still parked.
        RoomMessageData data = JsonConvert.DeserializeObject<RoomMessageData>(msg);
        if (data != null)
        {

            // Room messages can arrive before the table scene has built its RoomGameManager or
            // finished setting it up. Such a message is parked in a coroutine instead of being
            // dropped, and the coroutine delivers it once the room reports it is initialised.
            // While earlier messages are still parked, a new one is parked behind them, so the
            // server's order is kept.
            if (SingletonCustom<RoomGameManager>.Instance == null || !SingletonCustom<RoomGameManager>.Instance.roomIsInit || parkedRoomMessages > 0)
            {
                // The counter goes up here and down only at the end of WaitInitAndSend, so it
                // counts coroutines that have been started but have not yet finished.
                parkedRoomMessages++;
                StartCoroutine(WaitInitAndSend(data));
            }
            else
            {
                // The direct path is taken only when the room manager exists, reports roomIsInit,
                // and no earlier message is still waiting.
                RoomHandlerEntryPoint(data);
            }
        }
    }

    /// <summary>
    /// handle room event in right time
    /// </summary>
    /// <param name="data"></param>
    private void RoomHandlerEntryPoint(RoomMessageData data)
    {

        // Outside the Room state both event types are dropped; a state change between parking and
        // delivery is checked again in WaitInitAndSend.
        if (Provider.Instance.ApplicationManager.state == ApplicationState.Room)
        {
            if (data.eventType == "RoomEvent")
            {
                if (data.data["events"] != null)
                {
                    // "events" holds a JSON array; each element becomes a RoomData with its own
                    // eventType and data. A null or empty array gives no dispatch.
                    RoomData[] roomEvents = JsonConvert.DeserializeObject<RoomData[]>(data.data["events"].ToString());

                    if (roomEvents != null)
                    {
                        if (roomEvents.Length > 0)
                        {
                            for (int i = 0; i < roomEvents.Length; i++)
                            {
                                // Events are dispatched in array order, one full chain walk per
                                // event, so an event is fully handled before the next one starts.
                                entryRoomHandler.Handledata(roomEvents[i]);
                            }
                        }
                    }
                }
            }
            else if (data.eventType == "InboxEvent")
            {
                // Inbox events skip the room chain and go straight to InBoxHandler with the
                // envelope's data table.
                InBoxHandler(data.data);
            }
        }

    }

    /// <summary>
    /// wair for init game and send data
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    IEnumerator WaitInitAndSend(RoomMessageData data)
    {

        // A message that arrives while the client is not in a room is discarded without waiting.
        // If the client leaves the room during the wait, the message is discarded too.
        if (Provider.Instance.ApplicationManager.state == ApplicationState.Room)
        {
            // This waits for the room manager to exist and then for roomIsInit to become true,
            // checking once per frame. There is no timeout, so the coroutine stays alive for as
            // long as the client is in the room and neither condition is met.
            while (Provider.Instance.ApplicationManager.state == ApplicationState.Room && SingletonCustom<RoomGameManager>.Instance == null)
            {
                yield return new WaitForEndOfFrame();
            }

            // The first loop exits either because the manager exists or because the state left
            // Room. In the second case this condition fails on the state check first, because &&
            // stops at the first false test, so roomIsInit is not read on a null instance.
            while (Provider.Instance.ApplicationManager.state == ApplicationState.Room && !SingletonCustom<RoomGameManager>.Instance.roomIsInit)
            {
                yield return new WaitForEndOfFrame();
            }

            //wait 
            yield return new WaitForEndOfFrame();
            // This dispatch is a copy of RoomHandlerEntryPoint. A change to either copy has to be
            // made in the other as well.
            if (Provider.Instance.ApplicationManager.state == ApplicationState.Room && data.eventType == "RoomEvent")
            {
                // The same array unpacking as RoomHandlerEntryPoint: a null "events" entry, a null
                // result or an empty array dispatch nothing.
                if (data.data["events"] != null)
                {
                    RoomData[] roomEvents = JsonConvert.DeserializeObject<RoomData[]>(data.data["events"].ToString());
                    if (roomEvents != null)
                    {
                        if (roomEvents.Length > 0)
                        {
                            for (int i = 0; i < roomEvents.Length; i++)
                            {
                                entryRoomHandler.Handledata(roomEvents[i]);
                            }
                        }
                    }
                }
            }
            else if (Provider.Instance.ApplicationManager.state == ApplicationState.Room && data.eventType == "InboxEvent")
            {
                InBoxHandler(data.data);
            }
        }
        // This line runs on every path that ends normally, including the early discard when the
        // client is not in a room, so the counter drops back to zero and RoomMessage can use the
        // direct path again.
        parkedRoomMessages--;
    }

    /// <summary>
    /// init chain
    /// </summary>
    private void InitRoomChain()
    {
        // Builds the twenty-three room handlers, with ChatMessageEvent_Handler at the head, and
        // links them in a line. Each one matches its own eventType string, so order affects only
        // how many comparisons an event goes through. A handler type has no effect until it is
        // created here and linked below.
        entryRoomHandler = new ChatMessageEvent_Handler();

        Room_Handler JoinRoomEvent_Handler = new JoinRoomEvent_Handler();
        Room_Handler LeaveRoomEvent_Handler = new LeaveRoomEvent_Handler();
        Room_Handler SitInEvent_Handler = new SitInEvent_Handler();
        Room_Handler StopPlayingEvent_Handler = new StopPlayingEvent_Handler();
        Room_Handler WaitingListUpdateEvent_Handler = new WaitingListUpdateEvent_Handler();
        Room_Handler SitOutEvent_Handler = new SitOutEvent_Handler();
        Room_Handler SitBackEvent_Handler = new SitBackEvent_Handler();
        Room_Handler AllInEvent_Handler = new AllInEvent_Handler();
        Room_Handler RaiseEvent_Handler = new RaiseEvent_Handler();
        Room_Handler BetEvent_Handler = new BetEvent_Handler();
        Room_Handler BlindEvent_Handler = new BlindEvent_Handler();
        Room_Handler CallEvent_Handler = new CallEvent_Handler();
        Room_Handler CheckEvent_Handler = new CheckEvent_Handler();
        Room_Handler FoldEvent_Handler = new FoldEvent_Handler();
        Room_Handler DealEvent_Handler = new DealEvent_Handler();
        Room_Handler RoundEvent_Handler = new RoundEvent_Handler();
        Room_Handler NextPlayerEvent_Handler = new NextPlayerEvent_Handler();
        Room_Handler ShowHandEvent_Handler = new ShowHandEvent_Handler();
        Room_Handler CommunityCardsEvent_Handler = new CommunityCardsEvent_Handler();
        Room_Handler WinnerEvent_Handler = new WinnerEvent_Handler();
        Room_Handler BuyInEvent_Handler = new BuyInEvent_Handler();
        Room_Handler FlashEvent_Handler = new FlashEvent_Handler();

        // The last link ends at FlashEvent_Handler, whose successor stays null, so a room event
        // matching none of the twenty-three strings is dropped silently.
        entryRoomHandler.SetSuccessor(JoinRoomEvent_Handler);
        JoinRoomEvent_Handler.SetSuccessor(LeaveRoomEvent_Handler);
        LeaveRoomEvent_Handler.SetSuccessor(SitInEvent_Handler);
        SitInEvent_Handler.SetSuccessor(StopPlayingEvent_Handler);
        StopPlayingEvent_Handler.SetSuccessor(WaitingListUpdateEvent_Handler);
        WaitingListUpdateEvent_Handler.SetSuccessor(SitOutEvent_Handler);
        SitOutEvent_Handler.SetSuccessor(SitBackEvent_Handler);
        SitBackEvent_Handler.SetSuccessor(AllInEvent_Handler);
        AllInEvent_Handler.SetSuccessor(RaiseEvent_Handler);
        RaiseEvent_Handler.SetSuccessor(BetEvent_Handler);
        BetEvent_Handler.SetSuccessor(BlindEvent_Handler);
        BlindEvent_Handler.SetSuccessor(CallEvent_Handler);
        CallEvent_Handler.SetSuccessor(CheckEvent_Handler);
        CheckEvent_Handler.SetSuccessor(FoldEvent_Handler);
        FoldEvent_Handler.SetSuccessor(DealEvent_Handler);
        DealEvent_Handler.SetSuccessor(RoundEvent_Handler);
        RoundEvent_Handler.SetSuccessor(NextPlayerEvent_Handler);
        NextPlayerEvent_Handler.SetSuccessor(ShowHandEvent_Handler);
        ShowHandEvent_Handler.SetSuccessor(CommunityCardsEvent_Handler);
        CommunityCardsEvent_Handler.SetSuccessor(WinnerEvent_Handler);
        WinnerEvent_Handler.SetSuccessor(BuyInEvent_Handler);
        BuyInEvent_Handler.SetSuccessor(FlashEvent_Handler);
    }

    /// <summary>
    /// Same pattern as Handler, but carries RoomData, whose data is still JSON to be turned into a
    /// typed event object.
    /// </summary>
    private abstract class Room_Handler
    {
        /// <summary>
        /// Null only on FlashEvent_Handler, the last handler in the room chain.
        /// </summary>
        protected Room_Handler successor;
        public abstract void Handledata(RoomData data);
        public void SetSuccessor(Room_Handler successor) { this.successor = successor; }
    }


    private class JoinRoomEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "JoinRoomEvent")
            {
                Debug.Log("        JoinRoomEvent  " + data.data.ToString());

                // Each room handler follows this shape: log the raw JSON, deserialize it into a
                // typed object, and pass it to RoomHandler only when the result is not null; JSON
                // that does not parse throws instead.
                JoinRoomEventObject joinRoomEventObject = JsonConvert.DeserializeObject<JoinRoomEventObject>(data.data.ToString());

                if (joinRoomEventObject != null)
                {
                    Singleton<RoomHandler>.Instance.SetJoinRoomEvent(joinRoomEventObject);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class LeaveRoomEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "LeaveRoomEvent")
            {
                Debug.Log("        LeaveRoomEvent  " + data.data.ToString());

                // Room-level leave events arrive as full JSON objects, unlike the player-chain
                // version that copies two fields by hand.
                LeaveRoomEventObject leaveRoomEventObject = JsonConvert.DeserializeObject<LeaveRoomEventObject>(data.data.ToString());

                if (leaveRoomEventObject != null)
                {
                    Singleton<RoomHandler>.Instance.SetLeaveRoom(leaveRoomEventObject);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class SitInEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "SitInEvent")
            {
                Debug.Log("        SitInEvent  " + data.data.ToString());

                // The parsed SetInEventObject goes to RoomHandler.SetInEvent; a "null" JSON
                // payload yields null and is skipped.
                SetInEventObject eventObject = JsonConvert.DeserializeObject<SetInEventObject>(data.data.ToString());

                if (eventObject != null)
                {
                    Singleton<RoomHandler>.Instance.SetInEvent(eventObject);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class StopPlayingEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "StopPlayingEvent")
            {
                Debug.Log("        StopPlayingEvent  " + data.data.ToString());

                StopPlayingEventObject eventObject = JsonConvert.DeserializeObject<StopPlayingEventObject>(data.data.ToString());

                if (eventObject != null)
                {
                    Singleton<RoomHandler>.Instance.SetStopPlayingEvent(eventObject);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class WaitingListUpdateEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "WaitingListUpdateEvent")
            {
                Debug.Log("        WaitingListUpdateEvent  " + data.data.ToString());

                // A waiting-list update rebuilds the list through InitWaitList rather than
                // changing it item by item, as far as this call goes.
                UpdateWaitListData updateWaitListData = JsonConvert.DeserializeObject<UpdateWaitListData>(data.data.ToString());

                if (updateWaitListData != null)
                {
                    Singleton<RoomHandler>.Instance.InitWaitList(updateWaitListData);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class SitOutEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "SitOutEvent")
            {
                Debug.Log("<color=green>        SitOutEvent  </color>" + data.data.ToString());

                // The payload is read as a SitOutEvent for its status and playerId; it is not
                // passed on to RoomHandler.
                SitOutEvent sitOutEvent = JsonConvert.DeserializeObject<SitOutEvent>(data.data.ToString());

                if (sitOutEvent != null)
                {
                    // "sitout_next_round" maps to the SitOut message and "sitout_now" to
                    // SitOutNow; any other status is consumed with no message.
                    if (sitOutEvent.status == "sitout_next_round")
                    {
                        Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.SitOut, sitOutEvent.playerId));
                    }
                    else if (sitOutEvent.status == "sitout_now")
                    {
                        Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.SitOutNow, sitOutEvent.playerId));
                    }
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class SitBackEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "SitBackEvent")
            {
                Debug.Log("<color=green>        SitBackEvent  </color>" + data.data.ToString());

                // SitBackEvent payloads share the SitOutEvent shape, so the same status and
                // playerId fields are read here.
                SitOutEvent sitOutEvent = JsonConvert.DeserializeObject<SitOutEvent>(data.data.ToString());

                if (sitOutEvent != null)
                {
                    // "sitin" is reported as a user state update with the playerId turned to a
                    // string; every other status, null included, is sent as a SitBack incoming
                    // message.
                    if (sitOutEvent.status == "sitin")
                    {
                        Provider.Instance.EventManager.SendOnUserUpdateEvent(sitOutEvent.playerId.ToString(), PlayerState.SitIn);
                    }
                    else
                    {
                        // A SitBack message passes the playerId in the same form as the sit-out
                        // messages above.
                        Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.SitBack, sitOutEvent.playerId));
                    }
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class AllInEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "AllInEvent")
            {
                Debug.Log("        AllInEvent  " + data.data.ToString());

                AllInEventObject eventObject = JsonConvert.DeserializeObject<AllInEventObject>(data.data.ToString());

                if (eventObject != null)
                {
                    Singleton<RoomHandler>.Instance.SetAllInEvent(eventObject);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class RaiseEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "RaiseEvent")
            {
                Debug.Log("        RaiseEvent  " + data.data.ToString());

                RaiseEventObject eventObject = JsonConvert.DeserializeObject<RaiseEventObject>(data.data.ToString());

                if (eventObject != null)
                {
                    Singleton<RoomHandler>.Instance.SetRaiseEvent(eventObject);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class BetEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "BetEvent")
            {
                Debug.Log("        BetEvent  " + data.data.ToString());

                // Bet payloads are parsed with the raise object's shape but go to SetBetEvent, so
                // RoomHandler still tells a bet apart from a raise by the method called.
                RaiseEventObject eventObject = JsonConvert.DeserializeObject<RaiseEventObject>(data.data.ToString());

                if (eventObject != null)
                {
                    Singleton<RoomHandler>.Instance.SetBetEvent(eventObject);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class BlindEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "BlindEvent")
            {
                Debug.Log("        BlindEvent  " + data.data.ToString());

                BlindEventObject eventObject = JsonConvert.DeserializeObject<BlindEventObject>(data.data.ToString());

                if (eventObject != null)
                {
                    Singleton<RoomHandler>.Instance.SetBlindEvent(eventObject);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class CallEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "CallEvent")
            {
                Debug.Log("        CallEvent  " + data.data.ToString());

                // The parsed CallEventObject goes to RoomHandler.SetCallEvent; nothing else in
                // this handler reads its fields.
                CallEventObject eventObject = JsonConvert.DeserializeObject<CallEventObject>(data.data.ToString());

                if (eventObject != null)
                {
                    Singleton<RoomHandler>.Instance.SetCallEvent(eventObject);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class CheckEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "CheckEvent")
            {
                Debug.Log("        CheckEvent  " + data.data.ToString());

                CheckEventObject eventObject = JsonConvert.DeserializeObject<CheckEventObject>(data.data.ToString());

                if (eventObject != null)
                {
                    Singleton<RoomHandler>.Instance.SetCheckEvent(eventObject);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class FoldEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "FoldEvent")
            {
                Debug.Log("        FoldEvent  " + data.data.ToString());

                FoldEventObject eventObject = JsonConvert.DeserializeObject<FoldEventObject>(data.data.ToString());

                if (eventObject != null)
                {
                    Singleton<RoomHandler>.Instance.SetFoldEvent(eventObject);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class DealEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "DealEvent")
            {
                Debug.Log("        DealEvent  " + data.data.ToString());

                DealEventObject eventObject = JsonConvert.DeserializeObject<DealEventObject>(data.data.ToString());

                if (eventObject != null)
                {
                    Singleton<RoomHandler>.Instance.SetDealEvent(eventObject);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class RoundEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "RoundEvent")
            {
                Debug.Log("       RoundEvent  " + data.data.ToString());

                RoundEventObject eventObject = JsonConvert.DeserializeObject<RoundEventObject>(data.data.ToString());

                if (eventObject != null)
                {
                    Singleton<RoomHandler>.Instance.SetRoundEvent(eventObject);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class NextPlayerEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "NextPlayerEvent")
            {
                Debug.Log("        NextPlayerEvent  " + data.data.ToString());

                NextPlayerEventObject eventObject = JsonConvert.DeserializeObject<NextPlayerEventObject>(data.data.ToString());

                if (eventObject != null)
                {
                    Singleton<RoomHandler>.Instance.SetNextPlayerEvent(eventObject);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class ShowHandEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "ShowHandEvent")
            {
                Debug.Log("        ShowHandEvent  " + data.data.ToString());

                ShowHandEventObject eventObject = JsonConvert.DeserializeObject<ShowHandEventObject>(data.data.ToString());

                if (eventObject != null)
                {
                    Singleton<RoomHandler>.Instance.SetShowHandEvent(eventObject);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class CommunityCardsEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "CommunityCardsEvent")
            {
                Debug.Log("        CommunityCardsEvent  " + data.data.ToString());

                CommunityCardsEventObject eventObject = JsonConvert.DeserializeObject<CommunityCardsEventObject>(data.data.ToString());

                if (eventObject != null)
                {
                    Singleton<RoomHandler>.Instance.SetCommunityCardsEvent(eventObject);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class WinnerEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "WinnerEvent")
            {
                Debug.Log("        WinnerEvent  " + data.data.ToString());

                WinnerEventObject eventObject = JsonConvert.DeserializeObject<WinnerEventObject>(data.data.ToString());

                if (eventObject != null)
                {
                    Singleton<RoomHandler>.Instance.SetWinnerEvent(eventObject);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class BuyInEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "BuyInEvent")
            {
                Debug.Log("        BuyInEvent  " + data.data.ToString());

                BuyInEventObject eventObject = JsonConvert.DeserializeObject<BuyInEventObject>(data.data.ToString());

                if (eventObject != null)
                {
                    // RoomHandler receives the buy-in first; only then are sit-out messages sent,
                    // so whoever listens for them sees the buy-in already applied.
                    Singleton<RoomHandler>.Instance.BuyInEvent(eventObject);

                    // Same status mapping as SitOutEvent_Handler: "sitout_now" gives SitOutNow and
                    // "sitout_next_round" gives SitOut, and other statuses add no message.
                    if (eventObject.status == "sitout_now")
                    {
                        Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.SitOutNow, eventObject.playerId));
                    }
                    else if (eventObject.status == "sitout_next_round")
                    {
                        Provider.Instance.EventManager.SendIncommingMessage(new MessageData(IncommingMessage.SitOut, eventObject.playerId));
                    }
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class FlashEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            if (data.eventType == "FlashEvent")
            {
                // Flash events are only logged; matching here also ends the chain for them.
                Debug.Log("        FlashEvent  " + data.data.ToString());
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    private class ChatMessageEvent_Handler : Room_Handler
    {
        public override void Handledata(RoomData data)
        {
            // As the chain head, this handler compares every room event against "ChatMessageEvent"
            // before passing it on.
            if (data.eventType == "ChatMessageEvent")
            {
                Debug.Log("        ChatMessageEvent  " + data.data.ToString());

                // The chat payload is parsed as ChatMessageData and handed to
                // RoomHandler.GetChatMessage when the result is not null.
                ChatMessageData eventObject = JsonConvert.DeserializeObject<ChatMessageData>(data.data.ToString());

                if (eventObject != null)
                {
                    Singleton<RoomHandler>.Instance.GetChatMessage(eventObject);
                }
            }
            else if (successor != null)
            {
                successor.Handledata(data);
            }
        }
    }

    #endregion

    /// <summary>
    /// Inbox Event messages handler
    /// </summary>
    /// <param name="data"></param>
    private void InBoxHandler(Hashtable data)
    {
        InBoxEventData inboxEvent = new InBoxEventData();
        // Requires "playerId", "gameId" and "value" in the table. Convert.ToInt32 accepts a boxed
        // number or numeric text, while a missing gameId or value makes ToString throw before
        // SetInboxEvent is reached.
        inboxEvent.playerId = Convert.ToInt32(data["playerId"]);
        inboxEvent.gameId = data["gameId"].ToString();
        // "value" is a nested JSON object; its text form is parsed into InBoxEventData.Value, so
        // its shape must match that nested type.
        inboxEvent.value = JsonConvert.DeserializeObject<InBoxEventData.Value>(data["value"].ToString());
        Singleton<RoomHandler>.Instance.SetInboxEvent(inboxEvent);
    }

}
