// Part of the stand-in for the game's servers: the rooms (tables) of the game server, their seats
// and the JSON shapes the client reads for them (PocketRoom, RoomInfo, GameInfo, RoomUser).
// The hands themselves are run by TableEngine.cs.
using System.Collections.Concurrent;

namespace Server;

public partial class User
{
    /// <summary>Room the user has joined (seated or watching), or null.</summary>
    public string TableRoomId;
}

public partial class ServerState
{
    // ---- table timing (tests may shorten them) ----
    /// <summary>Pause after a WinnerEvent before the next hand (WinnerEvent.pause, whole seconds).</summary>
    public TimeSpan HandPause = TimeSpan.FromSeconds(5);
    /// <summary>How long a bot thinks before it acts.</summary>
    public TimeSpan BotThinkTime = TimeSpan.FromSeconds(1);
    /// <summary>Wait between a sit-down (or rebuy / sit back) and the first hand.</summary>
    public TimeSpan HandStartDelay = TimeSpan.FromSeconds(1);
    /// <summary>Wait between the streets dealt without betting (everybody all-in).</summary>
    public TimeSpan StreetPause = TimeSpan.FromSeconds(1);
    /// <summary>A person who does not act in this time checks or folds (roomInfo.autoFold shows 15).</summary>
    public TimeSpan TurnTimeout = TimeSpan.FromSeconds(15);
    /// <summary>Sit&amp;Go blinds double every this many hands.</summary>
    public int SngBlindHands = 3;

    /// <summary>All rooms by id.</summary>
    public readonly ConcurrentDictionary<string, Room> Rooms = new();
    int lastRoomNumber = 300;  // created rooms: "R3010", "R3020", …
    long lastGameNumber = 1000;

    internal string NextGameId() => "G" + Interlocked.Increment(ref lastGameNumber);

    public Room FindRoom(string id) => id != null && Rooms.TryGetValue(id, out var r) ? r : null;

    /// <summary>The room a user sits at or watches.</summary>
    public Room RoomOf(User u) => u == null ? null : FindRoom(u.TableRoomId);

    /// <summary>Adds a room and seats one bot per entry of bots (place 0, 1, …).</summary>
    public Room AddRoom(Room room, int bots = 1)
    {
        room.State = this;
        if (room.Id == null) room.Id = "R" + Interlocked.Increment(ref lastRoomNumber) * 10;
        for (int i = 0; i < bots && i < room.MaxPlaces; i++)
        {
            var bot = CreateBot(BotNames[botCount++ % BotNames.Length]);
            room.Seats[i] = new Seat { User = bot, PlaceId = i, Stack = room.StartStack };
        }
        Rooms[room.Id] = room;
        return room;
    }

    // One word each: the seat shows a name up to its first space.
    static readonly string[] BotNames = { "Alice", "Bruno", "Clara", "Dmitri", "Elena", "Felix", "Greta", "Hugo", "Irene", "Jonas", "Karla" };
    int botCount;

    /// <summary>Standing rooms of both games: public (one locked by level, one empty, one full),
    /// private with a password, VIP, Sit&amp;Go (2 seats) and Spin&amp;Go (3 seats).</summary>
    internal void SeedRooms()
    {
        foreach (var (game, g, n) in new[] { ("texas", "Texas", 1000), ("omaha", "Omaha", 2000) })
        {
            // Ids "R1000", "R1010", …: the lobby row shows the 3 characters before the last one.
            int k = 0;
            Room R(string name, decimal bet, int places) => new Room(places)
            {
                Id = "R" + (n + 10 * k++), Name = g + " " + name, Game = game, SmallBet = bet,
                MinBuyIn = bet * 20, MaxBuyIn = bet * 200,
            };
            AddRoom(R("Starter", 20, 6));
            AddRoom(R("Classic", 100, 9));
            AddRoom(R("Pro", 1000, 6));
            AddRoom(R("Highroller", 5000, 6));
            AddRoom(R("Quiet", 50, 6), bots: 0);
            AddRoom(R("Duel", 40, 2), bots: 2);
            var priv = R("Private", 20, 6);
            priv.SubType = "private";
            priv.Password = DefaultPrivatePassword;
            AddRoom(priv);
            priv.CreatorId = priv.Seats[0].User.Id;
            var vip = R("VIP Lounge", 200, 6);
            vip.SubType = "vip";
            vip.Vip = true;
            AddRoom(vip);
            var sng = R("Sit&Go", 20, 2);
            sng.GameType = "MP_POKER_SITNGO"; sng.SubType = "sitngo"; sng.Flags = "sng:static";
            sng.Payment = 100; sng.SngStack = 1500; sng.Prizes = "200";
            AddRoom(sng);
            var spin = R("Spin&Go", 20, 3);
            spin.GameType = "MP_POKER_SITNGO"; spin.SubType = "sitngo"; spin.Flags = "sng:random";
            spin.Payment = 100; spin.SngStack = 500; spin.Prizes = "300";
            AddRoom(spin, bots: 2);
        }
    }

    /// <summary>Password of the two seeded private rooms ("Texas Private", "Omaha Private").</summary>
    public string DefaultPrivatePassword = "1234";

    /// <summary>Takes a user away from every table (stack back to the balance), without pushes to
    /// that user; for tests that must not leave a seat behind for the next login.</summary>
    public void LeaveTables(User u)
    {
        var room = TableOf(u);
        if (room != null)
            lock (room.Lock) room.Leave(u, notifySelf: false);
    }
}

/// <summary>One seat at a table.</summary>
public sealed class Seat
{
    public User User;
    public int PlaceId;
    /// <summary>Chips behind (not counting Bet).</summary>
    public decimal Stack;
    /// <summary>Chips put in on the current street.</summary>
    public decimal Bet;
    /// <summary>Chips put in during the whole hand.</summary>
    public decimal Committed;
    /// <summary>RoomUser.state.status: sitin | player | sitout_next_round | sitout_now | no_money.</summary>
    public string Status = "sitin";
    public string Position = "";
    public List<int> Cards = new();
    public bool InHand, Folded, AllIn, Acted;
    /// <summary>Last command of this hand (RoomUser.state.commands), e.g. "fold", "all_in".</summary>
    public string LastCommand;
    public bool IsBot => User.IsBot;
}

/// <summary>A table: its settings (PocketRoom / RoomInfo), seats, watchers and the running hand.</summary>
public sealed partial class Room
{
    public Room(int maxPlaces)
    {
        MaxPlaces = maxPlaces;
        Seats = new Seat[maxPlaces];
    }

    public string Id;
    public string Name = "";
    /// <summary>"texas" or "omaha" (roomType; the lobby's game filter).</summary>
    public string Game = "texas";
    /// <summary>"MP_POKER" or "MP_POKER_SITNGO".</summary>
    public string GameType = "MP_POKER";
    /// <summary>Lobby list: "default", "private", "vip" or "sitngo".</summary>
    public string SubType = "default";
    /// <summary>"" / "sng:static" (Sit&amp;Go tab) / "sng:random" (Spin&amp;Go tab).</summary>
    public string Flags = "";
    /// <summary>-1 public; the creator's user id for private rooms.</summary>
    public int CreatorId = -1;
    /// <summary>Empty = no password.</summary>
    public string Password = "";
    public bool Vip;
    public readonly int MaxPlaces;
    public int AutoFold = 15;
    /// <summary>The big blind (the client shows smallBet/2 / smallBet).</summary>
    public decimal SmallBet;
    public decimal MinBuyIn, MaxBuyIn;
    /// <summary>Sit&amp;Go entry fee, starting stack and prize text.</summary>
    public decimal Payment, SngStack;
    public string Prizes;
    /// <summary>Rooms made by /lobby/create_room go away when the last person leaves.</summary>
    public bool RemoveWhenEmpty;
    public readonly Seat[] Seats;
    public readonly List<int> WaitingList = new();
    public readonly object Lock = new();
    internal ServerState State;

    public bool IsSitNGo => GameType == "MP_POKER_SITNGO";
    public int TakenPlaces => Seats.Count(s => s != null);
    public decimal StartStack => IsSitNGo ? SngStack : MaxBuyIn / 2;
    public Seat SeatOf(int userId) => Seats.FirstOrDefault(s => s != null && s.User.Id == userId);
    public IEnumerable<int> Watchers => State.RoomChannels.TryGetValue(Id, out var set) ? set.Keys : Enumerable.Empty<int>();

    /// <summary>The fields the lobby row and the room info share.</summary>
    Dictionary<string, object> Shape() => new()
    {
        ["roomId"] = Id,
        ["roomName"] = Name,
        ["creatorId"] = CreatorId,
        ["gameType"] = GameType,
        ["path"] = "",
        ["autoFold"] = AutoFold,
        ["smallBet"] = SmallBet,
        ["minBuyIn"] = MinBuyIn,
        ["maxBuyIn"] = MaxBuyIn,
        ["maxPlaces"] = MaxPlaces,
        ["takenPlaces"] = TakenPlaces,
        ["freePlaces"] = MaxPlaces - TakenPlaces,
        ["joinedUsersCount"] = Watchers.Count(),
        ["password"] = Password.Length > 0,
        ["specialPlaces"] = 0,
        ["payment"] = Payment,
        ["stack"] = SngStack,
        ["prizes"] = Prizes,
        ["vip"] = Vip,
    };

    /// <summary>PocketRoom (lobby list row).</summary>
    public object PocketRoom()
    {
        var row = Shape();
        row["flags"] = Flags;
        return row;
    }

    /// <summary>RoomInfo (JoinRoomEvent, LoginEvent, RoomCreatedEvent): payment is a string here.</summary>
    public object RoomInfo()
    {
        var info = Shape();
        info["roomType"] = Game;
        info["payment"] = Payment.ToString(System.Globalization.CultureInfo.InvariantCulture);
        info["interval"] = 0;
        return info;
    }

    /// <summary>RoomUser of a seat; the pocket cards only for the viewer's own seat.</summary>
    public object RoomUser(Seat s, int viewerId = 0) => new
    {
        id = s.User.Id,
        userName = s.User.Name ?? "",
        placeId = s.PlaceId,
        lastActiveTime = "0",
        pocketCards = s.InHand && s.User.Id == viewerId && s.Cards.Count > 0 ? TableCards.Names(s.Cards) : null,
        stack = new { value = s.Stack },
        inbox = Array.Empty<string>(),
        photo = s.User.Photo ?? "",
        role = s.User.Role ?? "user",
        betChips = new { value = s.Bet },
        canChat = s.User.CanChat,
        vip = s.User.Vip,
        state = new
        {
            commands = s.LastCommand == null ? Array.Empty<string>() : new[] { s.LastCommand },
            position = s.Position ?? "",
            status = s.Status,
        },
        cardsCombination = (object)null,
        waitingListPosition = 0,
        sitoutCount = 0,
    };

    public List<object> Players(int viewerId = 0) => Seats.Where(s => s != null).Select(s => RoomUser(s, viewerId)).ToList();

    /// <summary>GameInfo as the viewer sees it (an idle table is "END_GAME").</summary>
    public object GameInfo(int viewerId = 0)
    {
        var me = SeatOf(viewerId);
        return new
        {
            gameId = GameId ?? "",
            roomId = Id,
            round = Round,
            freePlaces = MaxPlaces - TakenPlaces,
            takenPlaces = TakenPlaces,
            currentPlayerId = Turn?.User.Id ?? 0,
            actions = Turn != null && Turn == me ? ActionsOf(me) : new Actions(),
            currentPlayerTimeLeft = AutoFold,
            bankAmount = Pot,
            ante = 0,
            smallBet = BigBlind,
            communityCards = TableCards.Names(Board),
            players = Players(viewerId),
            waitingListCount = WaitingList.Count,
            lastBetAmount = CurrentBet,
            lastRaiseAmount = LastRaise,
            eventIndex = 0,
            waitingListPosition = WaitingList.IndexOf(viewerId) + 1,
        };
    }

    /// <summary>NextPlayerEvent.actions / GameInfo.actions.</summary>
    public sealed class Actions
    {
        public bool call, check, raise, bet, all_in, fold;
    }
}
