// Part of the stand-in for the game's servers: control endpoints (port 80, loopback only like the
// rest of the stand-in) that make a bot do what another player would do to a user, and that push
// the notifications the server sends on its own. GET or POST, parameters in the query string or the
// form; each answers {success:true, …} or {success:false, code, cause}. BOT and USER are user ids.
// A bot does nothing unless told here; what reaches it is kept in its log.
//
//   /control/bot/list                              → {bots:[{id, name, roomId, placeId}]} (seated first)
//   /control/bot/create?name=N&count=K             K unseated bots (leaderboards need more users)
//   /control/bot/log?bot=BOT                       → {log:[lines]}: what reached the bot
//   /control/bot/buddy_request?bot=BOT&to=USER     buddy request → USER's Buddy_Request popup
//   /control/bot/buddy_accept?bot=BOT&from=USER    accepts USER's request → buddy_accepted
//   /control/bot/buddy_refuse?bot=BOT&from=USER    refuses it → buddy_refused
//   /control/bot/buddy_delete?bot=BOT&user=USER    ends the buddy link → buddy_delete
//   /control/bot/gift?bot=BOT&to=USER[&gift=ID]    sends a gift (default the first of the
//                                                  catalogue) → NewGift popup (+ flight at a table)
//   /control/bot/gift_accept?bot=BOT[&id=SEND]     keeps a gift sent to it (default the newest
//   /control/bot/gift_refuse?bot=BOT[&id=SEND]     pending one) → gift_accepted / gift_refused
//   /control/bot/chips?bot=BOT&to=USER             free chips (FreeChipsAmount) → NewChips popup
//   /control/bot/challenge?bot=BOT&to=USER         1-vs-1 challenge → PvPGameRequest popup; when
//                                                  USER accepts, the bot makes a two-seat room,
//                                                  sits there and sends 1x1_ready
//   /control/bot/challenge_accept?bot=BOT&to=USER  accepts USER's challenge (1x1_accept with its
//                                                  aaid); USER then makes the room and sends
//                                                  1x1_ready, and the bot sits down there
//   /control/bot/challenge_refuse?bot=BOT&to=USER  refuses it (1x1_refuse): USER is told
//   /control/user/chips?userId=USER&amount=A[&from=ID]  balance_update (with a sender when from
//                                                  is given → NewChips popup) and the new balance
//   /control/user/vip?userId=USER&vip=V            vip_update to USER and to everybody at USER's
//                                                  table (the VIP badge)
//   /control/user/xp?userId=USER&xp=X[&level=L]    XPEvent {level, xp}: without level the server
//                                                  adds X and computes the level (level-up popup
//                                                  when it rises)
//   /control/user/achievement?userId=USER&achievementId=ID[&bonus=B]  AchievementEvent (NewAchievement
//                                                  popup); the reward is added to the balance
//   /control/user/set?userId=USER[&balance=B][&country=C][&name=N][&vip=V][&games=G][&wins=W]
//                                                  changes the user without telling the client
//   /control/announce?message=TEXT (ControlRoutes) lobby AnnouncementEvent
namespace Server;

public static class SocialControl
{
    static readonly string[] GetPost = { "GET", "POST" };

    public static void Map(WebApplication app, ServerState state)
    {
        app.MapMethods("/control/bot/list", GetPost, () =>
        {
            var bots = state.Users.Where(x => x.IsBot).Select(b =>
            {
                var room = state.TableOf(b);
                return new { id = b.Id, name = b.Name, roomId = room?.Id ?? "", placeId = room?.SeatOf(b.Id)?.PlaceId ?? -1 };
            }).OrderBy(b => b.roomId == "" ? 1 : 0).ThenBy(b => b.id).ToList();
            return ServerState.Json(new { success = true, bots });
        });

        Control(app, "/control/bot/create", p =>
        {
            int count = Math.Clamp(Int(p, "count", 1), 1, 100);
            string name = ServerState.Get(p, "name") ?? "Bot";
            var made = new List<int>();
            for (int i = 0; i < count; i++)
            {
                var b = state.CreateBot(count == 1 ? name : name + " " + (i + 1));
                if (int.TryParse(ServerState.Get(p, "balance"), out int bal)) b.Balance = bal;
                made.Add(b.Id);
            }
            return ServerState.Json(new { success = true, ids = made });
        });

        Bot(app, state, "/control/bot/log", (bot, p) =>
        {
            List<string> log;
            lock (bot.Log) log = bot.Log.ToList();
            return ServerState.Json(new { success = true, log });
        });

        Bot(app, state, "/control/bot/buddy_request", (bot, p) =>
        {
            var to = UserArg(state, p, "to");
            if (to == null) return NoUser("to");
            int code = state.BuddyRequest(bot, to);
            return code == 0 ? Ok() : ServerState.Error(code, "refused");
        });

        Bot(app, state, "/control/bot/buddy_accept", (bot, p) =>
        {
            var from = UserArg(state, p, "from");
            if (from == null) return NoUser("from");
            return state.BuddyAnswer(bot, from, true) ? Ok() : ServerState.Error(404, "No request from that user");
        });

        Bot(app, state, "/control/bot/buddy_refuse", (bot, p) =>
        {
            var from = UserArg(state, p, "from");
            if (from == null) return NoUser("from");
            return state.BuddyAnswer(bot, from, false) ? Ok() : ServerState.Error(404, "No request from that user");
        });

        Bot(app, state, "/control/bot/buddy_delete", (bot, p) =>
        {
            var user = UserArg(state, p, "user");
            if (user == null) return NoUser("user");
            return state.BuddyDelete(bot, user) ? Ok() : ServerState.Error(404, "Not buddies");
        });

        Bot(app, state, "/control/bot/gift", (bot, p) =>
        {
            var to = UserArg(state, p, "to");
            if (to == null) return NoUser("to");
            var gift = int.TryParse(ServerState.Get(p, "gift"), out int gid)
                ? state.GiftCatalog.FirstOrDefault(g => g.Id == gid) : state.GiftCatalog.FirstOrDefault();
            if (gift == null) return ServerState.Error(404, "No such gift");
            int code = state.SendGift(bot, to, gift, out var send);
            return code == 0 ? ServerState.Json(new { success = true, id = send.Id }) : ServerState.Error(code, "refused");
        });

        Bot(app, state, "/control/bot/gift_accept", (bot, p) => AnswerGift(state, bot, p, true));
        Bot(app, state, "/control/bot/gift_refuse", (bot, p) => AnswerGift(state, bot, p, false));

        Bot(app, state, "/control/bot/chips", (bot, p) =>
        {
            var to = UserArg(state, p, "to");
            if (to == null) return NoUser("to");
            int code = state.SendFreeChipsTo(bot, to, out decimal amount);
            return code == 0 ? ServerState.Json(new { success = true, amount, balance = to.Balance })
                : ServerState.Error(code, code == 203 ? "Daily limit reached" : "Not enough money");
        });

        Bot(app, state, "/control/bot/challenge", (bot, p) =>
        {
            var to = UserArg(state, p, "to");
            if (to == null) return NoUser("to");
            string aaid = Random.Shared.Next(0, 65485).ToString();
            lock (state.Sync) bot.ChallengesTo[to.Id] = aaid;
            state.PrivateMessage(bot, to, ServerState.ToJson(new { type = "1x1", aaid, serverId = (string)null, gameType = (string)null, roomId = (string)null, roomName = (string)null }));
            return ServerState.Json(new { success = true, aaid });
        });

        Bot(app, state, "/control/bot/challenge_accept", (bot, p) => AnswerChallenge(state, bot, p, "1x1_accept"));
        Bot(app, state, "/control/bot/challenge_refuse", (bot, p) => AnswerChallenge(state, bot, p, "1x1_refuse"));

        // ---- notifications the server sends by itself ----
        UserControl(app, state, "/control/user/chips", (u, p) =>
        {
            if (!decimal.TryParse(ServerState.Get(p, "amount"), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decimal amount))
                return ServerState.Error(400, "amount is required");
            var from = UserArg(state, p, "from");
            decimal balance;
            lock (state.Sync) { u.Balance += amount; balance = u.Balance; }
            state.Notify(u, "balance_update", new
            {
                id = state.NextSocialEventId().ToString(),
                amount,
                why = from == null ? "bonus" : "chips",
                sender = from == null ? null : state.SocialPersonOf(from),
                balance,
            });
            return ServerState.Json(new { success = true, balance });
        });

        UserControl(app, state, "/control/user/vip", (u, p) =>
        {
            int vip = Math.Max(0, Int(p, "vip", 1));
            lock (state.Sync) u.Vip = vip;
            var details = new
            {
                id = state.NextSocialEventId().ToString(),
                vip = vip.ToString(),
                vipLeft = "30",
                buyer = new { id = u.Id.ToString(), name = u.Name ?? "", photo = u.Photo ?? "" },
            };
            var told = new HashSet<int>();
            if (!u.IsBot) { state.Notify(u, "vip_update", details); told.Add(u.Id); }
            var room = state.TableOf(u);
            if (room != null)
                foreach (var id in state.RoomMembers(room.Id).Concat(room.Seats.Where(s => s != null).Select(s => s.User.Id)))
                {
                    var x = state.FindUser(id);
                    if (x != null && !x.IsBot && told.Add(x.Id)) state.Notify(x, "vip_update", details);
                }
            return ServerState.Json(new { success = true, told = told.ToList() });
        });

        UserControl(app, state, "/control/user/xp", (u, p) =>
        {
            int xp = Math.Max(0, Int(p, "xp", 0));
            if (int.TryParse(ServerState.Get(p, "level"), out int level))
            {
                lock (state.Sync) { u.Experience += xp; u.Level = Math.Max(1, level); }
                state.PushPlayer(u, "XPEvent", new { level = u.Level, xp });
            }
            else state.AddExperience(u, xp);
            return ServerState.Json(new { success = true, level = u.Level, experience = u.Experience });
        });

        UserControl(app, state, "/control/user/achievement", (u, p) =>
        {
            var a = state.Achievements.FirstOrDefault(x => x.Id == Int(p, "achievementId", 0));
            if (a == null) return ServerState.Error(404, "No such achievement");
            decimal bonus = decimal.TryParse(ServerState.Get(p, "bonus"), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var b) ? b : a.Reward;
            decimal balance;
            lock (state.Sync)
            {
                if (!u.AchievementIds.Contains(a.Id)) u.AchievementIds.Add(a.Id);
                u.Balance += bonus;
                balance = u.Balance;
            }
            state.PushPlayer(u, "AchievementEvent", new { playerId = u.Id, achievementId = a.Id, bonus = ((long)bonus).ToString() });
            state.Notify(u, "balance_update", new { id = "", amount = bonus, why = "achievement", sender = (object)null, balance });
            return ServerState.Json(new { success = true, balance });
        });

        UserControl(app, state, "/control/user/set", (u, p) =>
        {
            lock (state.Sync)
            {
                if (decimal.TryParse(ServerState.Get(p, "balance"), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var bal)) u.Balance = bal;
                if (!string.IsNullOrEmpty(ServerState.Get(p, "country"))) u.Country = ServerState.Get(p, "country");
                if (!string.IsNullOrEmpty(ServerState.Get(p, "name"))) u.Name = ServerState.Get(p, "name");
                if (int.TryParse(ServerState.Get(p, "vip"), out int vip)) u.Vip = vip;
                if (int.TryParse(ServerState.Get(p, "games"), out int games)) u.Games = games;
                if (int.TryParse(ServerState.Get(p, "wins"), out int wins)) u.Wins = wins;
            }
            return ServerState.Json(new { success = true, info = state.PlayerInfoOf(u) });
        });
    }

    static IResult Ok() => ServerState.Json(new { success = true });
    static IResult NoUser(string key) => ServerState.Error(404, "No such user: " + key);

    static int Int(Dictionary<string, string> p, string key, int fallback) =>
        int.TryParse(ServerState.Get(p, key), out int v) ? v : fallback;

    static User UserArg(ServerState state, Dictionary<string, string> p, string key) =>
        int.TryParse(ServerState.Get(p, key), out int id) ? state.FindUser(id) : null;

    static void Control(WebApplication app, string path, Func<Dictionary<string, string>, IResult> handler) =>
        app.MapMethods(path, GetPost, async (HttpRequest req) => handler(await ServerState.Params(req)));

    static void Bot(WebApplication app, ServerState state, string path, Func<User, Dictionary<string, string>, IResult> handler) =>
        Control(app, path, p =>
        {
            var bot = UserArg(state, p, "bot");
            if (bot == null || !bot.IsBot) return ServerState.Error(404, "bot must be a bot's user id");
            return handler(bot, p);
        });

    static void UserControl(WebApplication app, ServerState state, string path, Func<User, Dictionary<string, string>, IResult> handler) =>
        Control(app, path, p =>
        {
            var u = UserArg(state, p, "userId");
            return u == null ? ServerState.Error(404, "userId must be a user's id") : handler(u, p);
        });

    static IResult AnswerGift(ServerState state, User bot, Dictionary<string, string> p, bool accept)
    {
        GiftSend send = int.TryParse(ServerState.Get(p, "id"), out int id) && state.GiftSends.TryGetValue(id, out var s) ? s
            : state.GiftSends.Values.Where(g => g.ReceiverId == bot.Id && g.State == "pending").OrderByDescending(g => g.Id).FirstOrDefault();
        if (send == null) return ServerState.Error(404, "No pending gift");
        return state.AnswerGift(bot, send, accept) ? ServerState.Json(new { success = true, id = send.Id }) : ServerState.Error(409, "Not this bot's pending gift");
    }

    static IResult AnswerChallenge(ServerState state, User bot, Dictionary<string, string> p, string type)
    {
        var to = UserArg(state, p, "to");
        if (to == null) return NoUser("to");
        string aaid;
        lock (state.Sync)
        {
            if (!bot.ChallengesFrom.TryGetValue(to.Id, out aaid)) return ServerState.Error(404, "No challenge from that user");
            bot.ChallengesFrom.Remove(to.Id);
        }
        state.LogTo(bot, type + " aaid=" + aaid + " to " + to.Id);
        state.PrivateMessage(bot, to, ServerState.ToJson(new { type, aaid, serverId = to.ServerId.ToString(), gameType = "MP_POKER", roomId = "", roomName = "" }));
        return ServerState.Json(new { success = true, aaid });
    }
}
