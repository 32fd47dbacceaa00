// Part of the stand-in for the game's servers (config, casino API, game servers): the in-memory
// state shared by every route file, the users, their tokens, the WebSocket pushes and the JSON
// helper. ServerState and User are partial: each route file may add its own members.
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Channels;
using Microsoft.AspNetCore.Http;

namespace Server;

/// <summary>One player of the stand-in (a person behind a client, or a bot without a socket).</summary>
public partial class User
{
    public int Id;
    /// <summary>Device id sent by the guest login; a known uid gets the same user again.</summary>
    public string Uid;
    public string Name;
    /// <summary>tokC: casino token (/api/v1/*, /lobby/get_jackpots).</summary>
    public string CasinoToken;
    /// <summary>tokP: game-server token (/lobby/*, /{game}/*, WS; push target "player_"+PokerToken).</summary>
    public string PokerToken;
    public string ServerLogin;
    public string ServerPass;
    public decimal Balance;
    /// <summary>Highest balance seen (CurrentUserInfo.max_amount).</summary>
    public decimal MaxAmount;
    public int Level = 1;
    /// <summary>Total experience (userInfo.xp, CurrentUserInfo.experience); see ServerState.Levels.</summary>
    public long Experience;
    /// <summary>Game server the user last logged in to (1 = port 8080, 2 = port 8081).</summary>
    public int ServerId = 1;
    public string Photo = "";
    public bool IsBot;
    /// <summary>VIP level (0 = none).</summary>
    public int Vip;
    public string Role = "user";
    public bool CanChat = true;
    /// <summary>"CODE|Name"; the client shows the part after '|'.</summary>
    public string Country = "US|United States";
    public string Email = "";
    public string Gender = "";
    public int Age;
    public string FacebookId = "";
    public long CreateTime;
    /// <summary>UTC time at which the time bonus becomes collectable.</summary>
    public DateTime TimeBonusReadyAt;
    /// <summary>Push-notification tokens from /api/v1/casino/subscribe/ (UseData.devices).</summary>
    public List<string> Devices = new();
    /// <summary>users/details "settings" (user_id is the user's id).</summary>
    public UserSettings Settings = new();
    /// <summary>Ids of accepted buddies (UseData.blist, CurrentUserInfo.buddies = count).</summary>
    public List<int> BuddyIds = new();
    /// <summary>Ids of users this user blocked in chat (UseData.ignored).</summary>
    public List<int> IgnoredIds = new();
    /// <summary>UseData.events: objects serialised as they are, in the UserEvents shape
    /// {id, gift_id, type, amount, sender{id,name,photo,online}, gift{id,gid,name,pic}}.</summary>
    public List<object> Events = new();
}

public class UserSettings
{
    public int Volume = 100;
    public int AutoMuck;
    public int AutoRebuy;
    public int BlockGifts;
    public int BlockRequests;
    public int HideCombo;
}

/// <summary>Seat snapshot for LoginEvent (restoring a seated user); GameInfo and RoomInfo are
/// serialised as they are (the GameInfo / RoomInfo shapes the client reads).</summary>
public record SeatInfo(string RoomId, string GameType, object GameInfo, object RoomInfo);

public record GameServer(int Id, string Name, int Port);
public record LevelInfo(int Id, int Xp, int MaxBet, string Name);
public record GiftItem(int Id, string Name, string Pic, string Category, decimal Price, int Vip = 0);
public record VipLevel(int Id, string Name, string Description, decimal Bonus, decimal BonusExtra, decimal ChipsExtra);
/// <summary>Store product (InappSettings.Store / .Vip; all sent as strings). Days > 0 = VIP pack.</summary>
public record StoreProduct(string Id, string Code, string Name, decimal Amount, string Price, int Xp = 0, int Vip = 0, int Days = 0, string Description = "");
public record AchievementInfo(int Id, int LevelId, string Name, string Description, string Type, string Field, decimal Amount, decimal Reward, int Xp, string Pic);
public record NewsItem(int Id, string Text, string Link, string Created);
public record LogEntry(int UserId, string Data, DateTime Time);

public partial class ServerState
{
    public ServerState(string host)
    {
        Host = host;
        RoomMembers = DefaultRoomMembers;
    }

    /// <summary>Loopback address all three ports listen on; named in the config XML.</summary>
    public readonly string Host;
    /// <summary>Lock for changes that touch several users or collections at once.</summary>
    public readonly object Sync = new();

    // ---- tunables (tests may change them) ----
    public decimal StartBalance = 100000;
    /// <summary>Wait between two time bonuses (also the first wait after sign-up).</summary>
    public int TimeBonusSeconds = 20;
    public decimal TimeBonusAmount = 500;
    /// <summary>Jackpot shown on the start screen (/lobby/get_jackpots).</summary>
    public decimal Jackpot = 2500000;

    // ---- configuration data (served in poker.xml and by the casino API) ----
    public List<GameServer> GameServers = new()
    {
        new GameServer(1, "Server 1", 8080),
        new GameServer(2, "Server 2", 8081),
    };

    /// <summary>Index = level-1. Xp = total experience needed for that level; MaxBet = highest room
    /// smallBet the level may play (client-side lock).</summary>
    public List<LevelInfo> Levels = MakeLevels();

    public List<GiftItem> GiftCatalog = new()
    {
        new GiftItem(1, "Rose", "rose.png", "flowers", 100),
        new GiftItem(2, "Tulips", "tulips.png", "flowers", 250),
        new GiftItem(3, "Coffee", "coffee.png", "drinks", 150),
        new GiftItem(4, "Champagne", "champagne.png", "drinks", 1000),
        new GiftItem(5, "Cigar", "cigar.png", "luxury", 2000),
        new GiftItem(6, "Diamond", "diamond.png", "luxury", 10000, 1),
    };

    public List<VipLevel> VipLevels = new()
    {
        new VipLevel(1, "Silver", "Silver VIP", 10, 0, 5),
        new VipLevel(2, "Gold", "Gold VIP", 20, 5, 10),
        new VipLevel(3, "Platinum", "Platinum VIP", 30, 10, 20),
    };

    public List<StoreProduct> StoreProducts = new()
    {
        new StoreProduct("1", "chips_small", "50K chips", 50000, "0.99", 10),
        new StoreProduct("2", "chips_medium", "300K chips", 300000, "4.99", 50),
        new StoreProduct("3", "chips_large", "1M chips", 1000000, "9.99", 100),
    };

    public List<StoreProduct> VipProducts = new()
    {
        new StoreProduct("11", "vip_silver", "Silver VIP", 100000, "2.99", 0, 1, 7, "Silver VIP for 7 days"),
        new StoreProduct("12", "vip_gold", "Gold VIP", 500000, "9.99", 0, 2, 30, "Gold VIP for 30 days"),
    };

    public List<AchievementInfo> Achievements = new()
    {
        new AchievementInfo(1, 1, "First hand", "Play your first hand", "games", "games", 1, 1000, 10, "first_hand.png"),
        new AchievementInfo(2, 1, "First win", "Win your first hand", "wins", "wins", 1, 2000, 20, "first_win.png"),
        new AchievementInfo(3, 2, "Regular", "Play 100 hands", "games", "games", 100, 10000, 100, "regular.png"),
    };

    public List<NewsItem> News = new()
    {
        new NewsItem(1, "More chips in the shop!", "action/chips/buy", "0"),
        new NewsItem(2, "Collect your free chips every few minutes", "", "0"),
    };

    /// <summary>Lines posted to /api/v1/casino/log/.</summary>
    public ConcurrentQueue<LogEntry> ClientLog = new();

    // ---- hooks other route files fill in their Map ----
    /// <summary>Seat of a user for LoginEvent/login (room helper); null = not at a table.</summary>
    public Func<User, SeatInfo> SeatOf = _ => null;
    /// <summary>users/details "club" object (Club shape, strings) or null (club helper).</summary>
    public Func<User, object> ClubOf = _ => null;
    /// <summary>User ids that receive room_&lt;roomId&gt; pushes; callable as state.RoomMembers(roomId).
    /// Default: the users put in RoomChannels with EnterRoomChannel.</summary>
    public Func<string, IEnumerable<int>> RoomMembers;

    /// <summary>roomId → user ids listening to that room (default source of RoomMembers).</summary>
    public readonly ConcurrentDictionary<string, ConcurrentDictionary<int, byte>> RoomChannels = new();

    public void EnterRoomChannel(string roomId, int userId) =>
        RoomChannels.GetOrAdd(roomId, _ => new())[userId] = 0;

    public void LeaveRoomChannel(string roomId, int userId)
    {
        if (RoomChannels.TryGetValue(roomId, out var set))
            set.TryRemove(userId, out _);
    }

    // ---- users ----
    readonly ConcurrentDictionary<int, User> users = new();
    int lastUserId = 1000;

    public IEnumerable<User> Users => users.Values.OrderBy(u => u.Id);

    public User FindUser(int id) => users.TryGetValue(id, out var u) ? u : null;
    public User FindByUid(string uid) =>
        string.IsNullOrEmpty(uid) ? null : users.Values.FirstOrDefault(u => u.Uid == uid);
    public User FindByCasinoToken(string token) =>
        string.IsNullOrEmpty(token) ? null : users.Values.FirstOrDefault(u => u.CasinoToken == token);
    public User FindByPokerToken(string token) =>
        string.IsNullOrEmpty(token) ? null : users.Values.FirstOrDefault(u => u.PokerToken == token);

    /// <summary>A new user with fresh tokens, the start balance and level 1.</summary>
    public User CreateUser(string uid, string name = null)
    {
        var u = new User
        {
            Id = Interlocked.Increment(ref lastUserId),
            Uid = uid,
            CasinoToken = "C" + Token(23),
            PokerToken = "P" + Token(23),
            ServerPass = Token(12),
            Balance = StartBalance,
            MaxAmount = StartBalance,
            CreateTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            TimeBonusReadyAt = DateTime.UtcNow.AddSeconds(TimeBonusSeconds),
        };
        u.Name = string.IsNullOrEmpty(name) ? "Guest" + u.Id : name;
        u.ServerLogin = "u" + u.Id;
        users[u.Id] = u;
        return u;
    }

    /// <summary>A bot player: a normal user (balance, level, tokens) without a socket.</summary>
    public User CreateBot(string name)
    {
        var u = CreateUser("bot-" + Guid.NewGuid().ToString("N"), name);
        u.IsBot = true;
        return u;
    }

    static readonly string TokenChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
    /// <summary>Random [A-Za-z0-9] text (the WS URL carries tokens unescaped).</summary>
    public static string Token(int length) => RandomNumberGenerator.GetString(TokenChars, length);

    /// <summary>Level for a total experience, from Levels.</summary>
    public int LevelFor(long experience)
    {
        int level = 1;
        for (int i = 0; i < Levels.Count; i++)
            if (experience >= Levels[i].Xp) level = i + 1;
        return level;
    }

    /// <summary>Adds experience, recomputes the level and pushes XPEvent {level, xp: increment}.</summary>
    public void AddExperience(User u, int xp)
    {
        lock (Sync)
        {
            u.Experience += xp;
            u.Level = Math.Max(u.Level, LevelFor(u.Experience));
        }
        PushPlayer(u, "XPEvent", new { level = u.Level, xp });
    }

    /// <summary>Seconds left before the time bonus (0 = ready).</summary>
    public int TimeBonusSecondsLeft(User u) =>
        Math.Max(0, (int)Math.Ceiling((u.TimeBonusReadyAt - DateTime.UtcNow).TotalSeconds));

    // ---- shapes shared by several answers ----
    /// <summary>UserInfo (LoginEvent.userInfo).</summary>
    public object UserInfoOf(User u) => new
    {
        userName = u.Name ?? "",
        id = u.Id,
        authToken = u.PokerToken,
        photo = u.Photo ?? "",
        vip = u.Vip,
        canChat = u.CanChat,
        balance = u.Balance,
        role = u.Role,
        xp = (int)u.Experience,
        level = u.Level,
    };

    /// <summary>CurrentUserInfo (users/details player, users/{ID}/info, profile info).</summary>
    public object PlayerInfoOf(User u)
    {
        if (u.Balance > u.MaxAmount) u.MaxAmount = u.Balance;
        return new
        {
            id = u.Id,
            name = u.Name ?? "",
            photo = u.Photo ?? "",
            age = u.Age,
            gender = u.Gender ?? "",
            level = u.Level,
            experience = (int)u.Experience,
            balance = u.Balance,
            max_amount = u.MaxAmount,
            createTime = (int)u.CreateTime,
            facebookId = u.FacebookId ?? "",
            country = u.Country ?? "",
            vip = u.Vip,
            buddies = u.BuddyIds.Count.ToString(),
        };
    }

    /// <summary>Sender/receiver shape {id, name, photo, online} (ids as strings).</summary>
    public object PersonOf(User u) => new
    {
        id = u.Id.ToString(),
        name = u.Name ?? "",
        photo = u.Photo ?? "",
        online = IsOnline(u.Id),
    };

    // ---- JSON and request helpers ----
    /// <summary>Exact property names (no naming policy), fields included, decimals as numbers.</summary>
    public static readonly JsonSerializerOptions JsonOptions = new()
    {
        PropertyNamingPolicy = null,
        DictionaryKeyPolicy = null,
        IncludeFields = true,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    public static string ToJson(object value) => JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object), JsonOptions);

    /// <summary>A 200 answer with that object as JSON.</summary>
    public static IResult Json(object value) =>
        Results.Text(ToJson(value), "application/json; charset=utf-8", Encoding.UTF8);

    /// <summary>BaseResponce failure {success:false, code, cause} (ErrorHandler shape; HTTP 200).</summary>
    public static IResult Error(int code, string cause) =>
        Json(new { success = false, code, cause });

    /// <summary>The smallest valid PNG (1x1, transparent): every picture the files routes serve.</summary>
    public static readonly byte[] Png = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

    /// <summary>Query string and form fields of a request, merged (form wins).</summary>
    public static async Task<Dictionary<string, string>> Params(HttpRequest request)
    {
        var p = new Dictionary<string, string>();
        foreach (var kv in request.Query) p[kv.Key] = kv.Value.ToString();
        if (request.HasFormContentType)
        {
            var form = await request.ReadFormAsync();
            foreach (var kv in form) p[kv.Key] = kv.Value.ToString();
        }
        return p;
    }

    public static string Get(Dictionary<string, string> p, string key) =>
        p.TryGetValue(key, out var v) ? v : null;

    /// <summary>The user of the request's casino token (authToken = tokC), or null.</summary>
    public async Task<(User user, Dictionary<string, string> p)> CasinoUser(HttpRequest request)
    {
        var p = await Params(request);
        return (FindByCasinoToken(Get(p, "authToken")), p);
    }

    /// <summary>The user of the request's game-server token (authToken = tokP), or null.</summary>
    public async Task<(User user, Dictionary<string, string> p)> PokerUser(HttpRequest request)
    {
        var p = await Params(request);
        return (FindByPokerToken(Get(p, "authToken")), p);
    }

    /// <summary>Game server id of the port a request came in on (80 → 1).</summary>
    public int ServerIdOfPort(int port) =>
        GameServers.FirstOrDefault(s => s.Port == port)?.Id ?? GameServers[0].Id;

    // ---- WebSocket pushes ----
    readonly ConcurrentDictionary<int, ConcurrentDictionary<Connection, byte>> sockets = new();
    long pushIndex;

    public bool IsOnline(int userId) => sockets.TryGetValue(userId, out var s) && !s.IsEmpty;

    /// <summary>Envelope {target, eventType, index, timestamp, data}.</summary>
    public object Envelope(string target, string eventType, object data) => new
    {
        target,
        eventType,
        index = (int)(Interlocked.Increment(ref pushIndex) & int.MaxValue),
        timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(),
        data = data ?? new { },
    };

    /// <summary>Sends one envelope to every socket of that user (none for bots / offline users).</summary>
    public void Push(int userId, string target, string eventType, object data) =>
        SendText(userId, ToJson(Envelope(target, eventType, data)));

    /// <summary>Player channel: target "player_"+tokP.</summary>
    public void PushPlayer(User u, string eventType, object data) =>
        Push(u.Id, "player_" + u.PokerToken, eventType, data);

    /// <summary>Lobby channel, to every connected user.</summary>
    public void PushLobby(string eventType, object data)
    {
        string text = ToJson(Envelope("lobby", eventType, data));
        foreach (var id in sockets.Keys) SendText(id, text);
    }

    /// <summary>Room channel "room_"+roomId, to RoomMembers(roomId) except exceptUserId. The client
    /// acts only on RoomEvent batches and InboxEvent, so any other eventType is sent as a
    /// one-event RoomEvent batch.</summary>
    public void PushRoom(string roomId, string eventType, object data, int exceptUserId = 0)
    {
        if (eventType == "RoomEvent" || eventType == "InboxEvent")
            SendRoom(roomId, ToJson(Envelope("room_" + roomId, eventType, data)), exceptUserId);
        else
            PushRoomBatch(roomId, new[] { (eventType, data) }, exceptUserId);
    }

    /// <summary>One RoomEvent whose data.events holds these sub-events, applied in order.</summary>
    public void PushRoomBatch(string roomId, IEnumerable<(string eventType, object data)> events, int exceptUserId = 0)
    {
        string target = "room_" + roomId;
        var list = events.Select(e => Envelope(target, e.eventType, e.data)).ToList();
        SendRoom(roomId, ToJson(Envelope(target, "RoomEvent", new { events = list })), exceptUserId);
    }

    void SendRoom(string roomId, string text, int exceptUserId)
    {
        var members = (RoomMembers ?? DefaultRoomMembers)(roomId) ?? Enumerable.Empty<int>();
        foreach (var id in members.Distinct())
            if (id != exceptUserId) SendText(id, text);
    }

    IEnumerable<int> DefaultRoomMembers(string roomId) =>
        RoomChannels.TryGetValue(roomId, out var set) ? set.Keys : Enumerable.Empty<int>();

    void SendText(int userId, string text)
    {
        if (sockets.TryGetValue(userId, out var set))
            foreach (var c in set.Keys) c.Enqueue(text);
    }

    /// <summary>Closes every socket of that user. code 0 = a close frame without a status code
    /// (what the client reads as close code 0); otherwise an RFC 6455 status (1000..4999).</summary>
    public int CloseSockets(int userId, int code)
    {
        int n = 0;
        if (sockets.TryGetValue(userId, out var set))
            foreach (var c in set.Keys) { c.Close(code); n++; }
        return n;
    }

    internal void CloseAllSockets()
    {
        foreach (var set in sockets.Values)
            foreach (var c in set.Keys) c.Close((int)WebSocketCloseStatus.EndpointUnavailable, 500);
    }

    internal void AddConnection(Connection c) => sockets.GetOrAdd(c.UserId, _ => new())[c] = 0;

    internal void RemoveConnection(Connection c)
    {
        if (sockets.TryGetValue(c.UserId, out var set))
            set.TryRemove(c, out _);
    }

    static List<LevelInfo> MakeLevels()
    {
        string[] names =
        {
            "Beginner", "Novice", "Amateur", "Regular", "Player", "Skilled", "Expert", "Pro", "Shark", "Master",
            "Grand Master", "Champion", "Star", "Superstar", "Hero", "Legend", "Tycoon", "Mogul", "High Roller", "King",
        };
        int[] maxBets =
        {
            1000, 2000, 5000, 10000, 20000, 50000, 100000, 200000, 500000, 1000000,
            2000000, 5000000, 10000000, 20000000, 50000000, 100000000, 200000000, 500000000, 1000000000, 2000000000,
        };
        var list = new List<LevelInfo>();
        for (int i = 0; i < names.Length; i++)
            list.Add(new LevelInfo(i + 1, 50 * i * (i + 1), maxBets[i], names[i]));
        return list;
    }
}

/// <summary>One open /sockets WebSocket; frames go out in push order through one queue.</summary>
internal sealed class Connection
{
    public readonly WebSocket Socket;
    /// <summary>The upgraded connection under Socket (for the status-less close frame).</summary>
    readonly Stream raw;
    public readonly int UserId;
    /// <summary>Set once this side has sent its close frame.</summary>
    public volatile bool CloseSent;
    readonly Channel<(string text, int? close, int waitMs)> outbox = Channel.CreateUnbounded<(string, int?, int)>(new UnboundedChannelOptions { SingleReader = true });

    public Connection(WebSocket socket, Stream raw, int userId)
    {
        Socket = socket;
        this.raw = raw;
        UserId = userId;
    }

    public void Enqueue(string text) => outbox.Writer.TryWrite((text, null, 0));
    /// <summary>Queues a close; the client's answering close is awaited up to waitMs.</summary>
    public void Close(int code, int waitMs = 5000) => outbox.Writer.TryWrite((null, code, waitMs));
    public void Complete() => outbox.Writer.TryComplete();

    /// <summary>Writes queued frames until a close is queued or the socket ends.</summary>
    public async Task SendLoop(CancellationTokenSource cts)
    {
        var ct = cts.Token;
        try
        {
            await foreach (var (text, close, waitMs) in outbox.Reader.ReadAllAsync(ct))
            {
                if (Socket.State != WebSocketState.Open) break;
                if (close is int code)
                {
                    CloseSent = true;
                    if (code == 0)
                    {
                        // A close frame with no payload (FIN + opcode 8, length 0): "no status
                        // code". WebSocket.CloseOutputAsync cannot send it (it would put 1005 on
                        // the wire), so it is written on the raw stream; this loop is the only
                        // writer of the connection.
                        await raw.WriteAsync(new byte[] { 0x88, 0x00 }, ct);
                        await raw.FlushAsync(ct);
                    }
                    else
                    {
                        await Socket.CloseOutputAsync((WebSocketCloseStatus)code, null, ct);
                    }
                    // The client answers with its own close; give up waiting after a while.
                    cts.CancelAfter(waitMs);
                    break;
                }
                await Socket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, ct);
            }
        }
        catch (Exception e) when (e is WebSocketException || e is OperationCanceledException || e is ObjectDisposedException || e is IOException)
        {
        }
        Complete();
    }
}
