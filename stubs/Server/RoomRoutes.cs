// Part of the stand-in for the game's servers: the lobby's rooms and the table (lobby requests,
// in-room actions, room channel events). Game server routes (port 8080/8081):
//   GET  /lobby/get_rooms        {rooms:[PocketRoom]} (highest id first); game=all → every room, else filtered by
//                                game (texas/omaha), type (MP_POKER / MP_POKER_SITNGO) and subType
//                                (default = public + private with a password, vip, private;
//                                "null" = any)
//   POST /lobby/create_room      private room (2 seats unless maxPlayers), lobby RoomCreatedEvent
//   POST /{poker|sitngo}/join_room   {result}; player JoinRoomEvent {gameInfo, roomInfo};
//                                wrong password → {result:false} + player ErrorEvent 13,
//                                VIP room and user without VIP → {result:false} + ErrorEvent 62
//   POST /{g}/leave_room, /{g}/sit_in, /{g}/stop_playing, /{g}/room/join_waiting_list,
//        /{g}/room/leave_waiting_list, /{g}/game/{fold,check,call,bet,raise,all_in,rebuy,
//        sit_out,sit_back,show_muck,send_message}   (room batches, see TableEngine.cs)
// Control routes (any port, loopback):
//   /control/jackpot?userId=&amount=        lobby JackpotEvent {winnerId, amount}, amount credited
//   /control/tables                          rooms with their seats and hand state
//   /control/leave_tables?userId=            takes the user away from any table
//   /control/wait_list?userId=&roomId=[&leave=1]  puts the user (a bot: another player) on that room's
//                                            waiting list, or takes it off; WaitingListUpdateEvent
//                                            add / remove with the place it had
//   /control/table_timing?handPause=&botThink=&startDelay=&streetPause=&turnTimeout= (seconds)
using System.Globalization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server;

public static class RoomRoutes
{
    static readonly string[] Methods = { "GET", "POST" };
    static readonly string[] Games = { "poker", "sitngo" };

    public static void Map(WebApplication app, ServerState state)
    {
        state.SeedRooms();
        state.SeatOf = u =>
        {
            var room = state.RoomOf(u);
            if (room == null) return null;
            lock (room.Lock)
                return room.SeatOf(u.Id) == null ? null : new SeatInfo(room.Id, room.GameType, room.GameInfo(u.Id), room.RoomInfo());
        };

        app.MapMethods("/lobby/get_rooms", Methods, async (HttpRequest req) =>
        {
            var p = await ServerState.Params(req);
            return ServerState.Json(new { rooms = FilterRooms(state, p).Select(r => { lock (r.Lock) return r.PocketRoom(); }).ToList() });
        });

        app.MapMethods("/lobby/create_room", Methods, async (HttpRequest req) =>
        {
            var (u, p) = await state.PokerUser(req);
            if (u == null) return ServerState.Json(new { success = false });
            decimal bet = Math.Max(2, Num(p, "smallBet", 20));
            var room = state.AddRoom(new Room(Math.Clamp((int)Num(p, "maxPlayers", 2), 2, 9))
            {
                Name = ServerState.Get(p, "roomName") ?? (u.Name + "'s table"),
                SmallBet = bet, MinBuyIn = bet * 20, MaxBuyIn = bet * 200,
                AutoFold = Math.Max(5, (int)Num(p, "autoFold", 15)),
                CreatorId = u.Id, SubType = "private", Password = ServerState.Get(p, "password") ?? "",
                RemoveWhenEmpty = true,
            }, bots: 0);
            state.PushLobby("RoomCreatedEvent", new { roomInfo = room.RoomInfo() });
            return ServerState.Json(new { success = true, roomId = room.Id });
        });

        foreach (var g in Games)
        {
            app.MapMethods($"/{g}/join_room", Methods, async (HttpRequest req) =>
            {
                var (u, p) = await state.PokerUser(req);
                if (u == null) return Result(false);
                var room = state.FindRoom(ServerState.Get(p, "roomId"));
                if (room == null)
                {
                    Error(state, u, 1, "No such room", "join_room");
                    return Result(false);
                }
                if (room.Vip && u.Vip == 0)
                {
                    Error(state, u, 62, "This room is only for VIP users", "join_room");
                    return Result(false);
                }
                var old = state.RoomOf(u);
                if (room.Password.Length > 0 && old != room && ServerState.Get(p, "password") != room.Password)
                {
                    Error(state, u, 13, "Wrong password", "join_room");
                    return Result(false);
                }
                if (old != null && old != room)
                    lock (old.Lock) old.Leave(u, notifySelf: false);
                lock (room.Lock)
                {
                    u.TableRoomId = room.Id;
                    state.EnterRoomChannel(room.Id, u.Id);
                    state.PushPlayer(u, "JoinRoomEvent", new { gameInfo = room.GameInfo(u.Id), roomInfo = room.RoomInfo() });
                }
                return Result(true);
            });

            app.MapMethods($"/{g}/leave_room", Methods, async (HttpRequest req) =>
            {
                var (u, _) = await state.PokerUser(req);
                if (u == null) return Result(false);
                var room = state.RoomOf(u);
                if (room == null)
                    state.PushPlayer(u, "LeaveRoomEvent", new { playerId = u.Id, roomId = "" });
                else
                    lock (room.Lock) room.Leave(u);
                return Result(true);
            });

            app.MapMethods($"/{g}/sit_in", Methods, (HttpRequest req) => AtTable(state, req, (u, room, p) => SitIn(state, u, room, p)));
            app.MapMethods($"/{g}/stop_playing", Methods, (HttpRequest req) => AtTable(state, req, (u, room, p) => { room.StandUp(u); return true; }));

            app.MapMethods($"/{g}/room/join_waiting_list", Methods, (HttpRequest req) => AtTable(state, req, (u, room, p) => WaitingList(state, room, u, "add")));
            app.MapMethods($"/{g}/room/leave_waiting_list", Methods, (HttpRequest req) => AtTable(state, req, (u, room, p) => WaitingList(state, room, u, "remove")));

            foreach (var action in new[] { "fold", "check", "call", "bet", "raise", "all_in" })
                app.MapMethods($"/{g}/game/{action}", Methods, (HttpRequest req) =>
                    AtTable(state, req, (u, room, p) => room.Act(u, action, Num(p, "amount", 0))));

            app.MapMethods($"/{g}/game/rebuy", Methods, (HttpRequest req) => AtTable(state, req, (u, room, p) => Rebuy(state, u, room, p)));

            app.MapMethods($"/{g}/game/sit_out", Methods, (HttpRequest req) => AtTable(state, req, (u, room, p) =>
            {
                var s = room.SeatOf(u.Id);
                if (s == null) return false;
                s.Status = room.HandRunning && s.InHand && !s.Folded ? "sitout_next_round" : "sitout_now";
                state.PushRoomBatch(room.Id, new (string, object)[] { ("SitOutEvent", new { status = s.Status, playerId = u.Id, roomId = room.Id }) });
                return true;
            }));

            app.MapMethods($"/{g}/game/sit_back", Methods, (HttpRequest req) => AtTable(state, req, (u, room, p) =>
            {
                var s = room.SeatOf(u.Id);
                if (s == null) return false;
                if (s.Status == "sitout_next_round" || s.Status == "sitout_now")
                    s.Status = s.InHand ? "player" : s.Stack > 0 ? "sitin" : "no_money";
                state.PushRoomBatch(room.Id, new (string, object)[] { ("SitBackEvent", new { status = s.Status, playerId = u.Id, roomId = room.Id }) });
                room.ScheduleStart();
                return true;
            }));

            app.MapMethods($"/{g}/game/show_muck", Methods, (HttpRequest req) => AtTable(state, req, (u, room, p) => true));

            app.MapMethods($"/{g}/game/send_message", Methods, (HttpRequest req) => AtTable(state, req, (u, room, p) =>
            {
                state.PushRoomBatch(room.Id, new (string, object)[] { ("ChatMessageEvent", new
                {
                    message = ServerState.Get(p, "message") ?? "", playerName = u.Name ?? "", playerId = u.Id, roomId = room.Id, playerRole = u.Role ?? "user",
                }) });
                return true;
            }));
        }

        // ---- control ----
        app.MapMethods("/control/jackpot", Methods, async (HttpRequest req) =>
        {
            var p = await ServerState.Params(req);
            var u = state.FindUser((int)Num(p, "userId", 0));
            decimal amount = Num(p, "amount", state.Jackpot);
            if (u != null) lock (state.Sync) u.Balance += amount;
            state.PushLobby("JackpotEvent", new { winnerId = u?.Id ?? (int)Num(p, "userId", 0), amount });
            return ServerState.Json(new { success = u != null });
        });

        app.MapMethods("/control/tables", Methods, () => ServerState.Json(state.Rooms.Values.OrderBy(r => r.Id).Select(r =>
        {
            lock (r.Lock)
                return new
                {
                    r.Id, r.Name, r.Game, r.GameType, r.SubType, r.Flags, r.SmallBet, r.Round, r.GameId, r.Pot, r.SngRunning,
                    watchers = r.Watchers.ToArray(),
                    seats = r.Seats.Where(s => s != null).Select(s => new { s.PlaceId, s.User.Id, s.User.Name, s.Stack, s.Bet, s.Status, bot = s.IsBot }).ToArray(),
                };
        }).ToList()));

        app.MapMethods("/control/leave_tables", Methods, async (HttpRequest req) =>
        {
            var p = await ServerState.Params(req);
            var u = state.FindUser((int)Num(p, "userId", 0));
            if (u != null) state.LeaveTables(u);
            return ServerState.Json(new { success = u != null });
        });

        app.MapMethods("/control/wait_list", Methods, async (HttpRequest req) =>
        {
            var p = await ServerState.Params(req);
            var u = state.FindUser((int)Num(p, "userId", 0));
            var room = state.FindRoom(ServerState.Get(p, "roomId"));
            if (u == null || room == null) return ServerState.Json(new { success = false });
            lock (room.Lock) WaitingList(state, room, u, ServerState.Get(p, "leave") == "1" ? "remove" : "add");
            return ServerState.Json(new { success = true });
        });

        app.MapMethods("/control/table_timing", Methods, async (HttpRequest req) =>
        {
            var p = await ServerState.Params(req);
            TimeSpan T(string key, TimeSpan old) => p.ContainsKey(key) ? TimeSpan.FromSeconds((double)Num(p, key, 0)) : old;
            state.HandPause = T("handPause", state.HandPause);
            state.BotThinkTime = T("botThink", state.BotThinkTime);
            state.HandStartDelay = T("startDelay", state.HandStartDelay);
            state.StreetPause = T("streetPause", state.StreetPause);
            state.TurnTimeout = T("turnTimeout", state.TurnTimeout);
            return ServerState.Json(new
            {
                handPause = state.HandPause.TotalSeconds, botThink = state.BotThinkTime.TotalSeconds, startDelay = state.HandStartDelay.TotalSeconds,
                streetPause = state.StreetPause.TotalSeconds, turnTimeout = state.TurnTimeout.TotalSeconds,
            });
        });
    }

    /// <summary>The rooms a get_rooms request asks for.</summary>
    public static IEnumerable<Room> FilterRooms(ServerState state, Dictionary<string, string> p)
    {
        string game = ServerState.Get(p, "game"), type = ServerState.Get(p, "type"), sub = ServerState.Get(p, "subType");
        // Highest id first: the client makes the rows in this order, and the console's "click
        // RoomRow(Clone)" takes the newest row, i.e. the Starter table of the game.
        var rooms = state.Rooms.Values.OrderByDescending(r => r.Id).AsEnumerable();
        if (game == "all") return rooms;
        if (!string.IsNullOrEmpty(game)) rooms = rooms.Where(r => r.Game == game);
        if (!string.IsNullOrEmpty(type)) rooms = rooms.Where(r => r.GameType == type);
        if (sub == "default") rooms = rooms.Where(r => r.SubType == "default" || r.SubType == "private" && r.Password.Length > 0);
        else if (sub == "vip" || sub == "private") rooms = rooms.Where(r => r.SubType == sub);
        return rooms;
    }

    static IResult Result(bool ok) => ServerState.Json(new { result = ok });

    static void Error(ServerState state, User u, int code, string cause, string action) =>
        state.PushPlayer(u, "ErrorEvent", new { code, cause, action });

    static decimal Num(Dictionary<string, string> p, string key, decimal fallback) =>
        decimal.TryParse(ServerState.Get(p, key), NumberStyles.Number, CultureInfo.InvariantCulture, out var v) ? v : fallback;

    /// <summary>Runs a table action of the request's user under the room lock.</summary>
    static async Task<IResult> AtTable(ServerState state, HttpRequest req, Func<User, Room, Dictionary<string, string>, bool> action)
    {
        var (u, p) = await state.PokerUser(req);
        var room = state.RoomOf(u);
        if (room == null) return Result(false);
        lock (room.Lock) return Result(action(u, room, p));
    }

    static bool SitIn(ServerState state, User u, Room room, Dictionary<string, string> p)
    {
        if (room.SeatOf(u.Id) != null) return false;
        int place = (int)Num(p, "placeId", -1);
        if (place < 0 || place >= room.MaxPlaces) place = Array.FindIndex(room.Seats, s => s == null);
        if (place < 0 || room.Seats[place] != null || room.IsSitNGo && room.SngRunning)
        {
            Error(state, u, 105, "This seat is already taken", "sit_in");
            return false;
        }
        decimal cost, stack;
        if (room.IsSitNGo)
            cost = room.Payment; 
        else
            cost = Math.Clamp(Num(p, "buyIn", room.MinBuyIn), room.MinBuyIn, room.MaxBuyIn);
        lock (state.Sync)
        {
            if (!room.IsSitNGo && u.Balance < room.MinBuyIn || u.Balance < cost)
            {
                Error(state, u, room.IsSitNGo ? 106 : 101, "Not enough money", "sit_in");
                return false;
            }
            u.Balance -= cost;
        }
        stack = room.IsSitNGo ? room.SngStack : cost;
        var seat = new Seat { User = u, PlaceId = place, Stack = stack, Status = "sitin" };
        room.Seats[place] = seat;
        room.WaitingList.Remove(u.Id);
        state.PushRoomBatch(room.Id, new (string, object)[] { ("SitInEvent", new
        {
            amount = stack, balance = u.Balance.ToString(CultureInfo.InvariantCulture), player = room.RoomUser(seat, u.Id), playerId = u.Id, roomId = room.Id,
        }) });
        room.ScheduleStart();
        return true;
    }

    static bool Rebuy(ServerState state, User u, Room room, Dictionary<string, string> p)
    {
        var s = room.SeatOf(u.Id);
        if (s == null || room.IsSitNGo || room.HandRunning && s.InHand && !s.Folded)
        {
            Error(state, u, 59, "You cannot do rebuy if you have cards or you are not at the table.", "rebuy");
            return false;
        }
        decimal buy = Math.Min(Num(p, "buyIn", room.MinBuyIn), room.MaxBuyIn - s.Stack);
        lock (state.Sync)
        {
            buy = Math.Min(buy, u.Balance);
            if (buy <= 0)
            {
                Error(state, u, 106, "Not enough money", "rebuy");
                return false;
            }
            u.Balance -= buy;
        }
        s.Stack += buy;
        if (s.Status == "no_money") s.Status = "sitin";
        state.PushRoomBatch(room.Id, new (string, object)[] { ("BuyInEvent", new
        {
            balance = u.Balance, buyIn = buy, gameId = room.GameId, playerId = u.Id, roomId = room.Id,
            status = s.Status.StartsWith("sitout") ? s.Status : "",
        }) });
        room.ScheduleStart();
        return true;
    }

    /// <summary>Puts u on the room's waiting list ("add") or takes u off it ("remove"), then tells
    /// the room with the place u has or had; false when u leaves a list it is not on.</summary>
    static bool WaitingList(ServerState state, Room room, User u, string action)
    {
        int index = room.WaitingList.IndexOf(u.Id) + 1;
        if (action == "remove")
        {
            if (!room.WaitingList.Remove(u.Id)) return false;
        }
        else if (index == 0)
        {
            room.WaitingList.Add(u.Id);
            index = room.WaitingList.Count;
        }
        state.PushRoomBatch(room.Id, new (string, object)[] { ("WaitingListUpdateEvent", new
        {
            action, roomId = room.Id, index, playerId = u.Id, waitingListLength = room.WaitingList.Count,
        }) });
        return true;
    }
}
