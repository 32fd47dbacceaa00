// Part of the stand-in for the game's servers: buddies, ignore lists, gifts, free chips, profiles,
// leaderboards and renaming (casino API, port 80, /api/v1; authToken = tokC), and the private
// 1-vs-1 messages (game server, /lobby/send_private_message; authToken = tokP). GET and POST are
// both accepted. Failures are HTTP 200 with {success:false, code, cause}. What each action makes
// the other player receive is in SocialState.cs; bots only log it (see the control endpoints in
// SocialControl.cs).
//
//   GET  users/buddies        [id (whose list, default the caller), online=1 (online only), q (name
//                             contains), page (1-based; 0 = 1), perPage (0 = all)] → Buddies
//                             {success, buddies:[{id, accepted, request, online, login, name, photo,
//                             serverId, gameType, gameInfo (room id or "0"), balance}], bTotal,
//                             bPage, bPerPage}
//   POST users/check          list[]=ID → {success, people:[{id, name, photo, online, serverId,
//                             gameType, gameInfo, balance}]}
//   POST users/request        id → buddy_request to id ({success} | code 78 when id blocks requests)
//   POST users/accept|refuse  id (who asked) → buddy_accepted|buddy_refused to id
//   POST users/delete         id → buddy_delete to id → {success, accepted}
//   POST users/ignore|forgive id → UseData.ignored gains|loses id → {success, accepted}
//   GET  users/{ID}/profile   → UserProfile {success, info, vip, stats{common, combo}, achievements,
//                             gifts, buddy, online, club, country}
//   POST users/update         name → renames the caller → {success}
//   POST users/read_event     id → drops that UseData event → {success}
//   GET  top/friends|country|world  → {success, top_chips_friends|top_chips_country|top_chips_world:
//                             [{id, facebook, name, login, photo, country, level, balance, experience,
//                             rank, before}]}: the caller and buddies / the caller's country / every
//                             user, richest first
//   GET  gifts/               type → GiftsHolder {success, gifts:[{id, name, price, price_usd, pic,
//                             swf, category, w, h, pos, vip}]} from ServerState.GiftCatalog
//   POST gifts/send           user_id, id (catalogue id), game_id → NotificationEvent gift to
//                             user_id (and an InboxEvent to the room when user_id sits at a table)
//                             → {success} | code 77 (gifts blocked) | 106 (not enough money)
//   POST gifts/accept|refuse  id (the gift sent) → gift_accepted|gift_refused to the sender
//   GET  gifts/get_chips_limit  user_id → ChipsLimit {success, amount (0 = daily limit reached),
//                             limit, send, done} (ServerState.FreeChipsAmount / FreeChipsDailyLimit)
//   POST gifts/send_chips     without id (PaymentRoutes hands it over through
//                             ServerState.SendFreeChips): user_id → balance_update to user_id →
//                             {success, amount, id, friend} | {success:false, code 203, cause
//                             "Daily limit reached"} | {success:false, code 106, cause "Not enough
//                             money"}
//   GET  /files/gifts/{size}/{pic}, /files/achievements/{size}/{pic}   a 1x1 PNG
//   POST /lobby/send_private_message   data={"message":"<Message JSON>","receivers":["ID"]} →
//                             PrivateMessageEvent {message, senderId, senderPhoto, senderName} to each
//                             receiver; a bot receiver logs it and, for "1x1_ready", sits down at
//                             message.roomId; for "1x1_accept" of its own challenge it makes a
//                             two-seat room, sits there and answers "1x1_ready" → {success}
using System.Text.Json;

namespace Server;

public static class SocialRoutes
{
    static readonly string[] GetPost = { "GET", "POST" };

    public static void Map(WebApplication app, ServerState state)
    {
        // A few more gifts so one category needs a second page in the shop (10 a page).
        lock (state.Sync)
        {
            int next = state.GiftCatalog.Count == 0 ? 1 : state.GiftCatalog.Max(g => g.Id) + 1;
            string[] flowers = { "Lily", "Orchid", "Daisy", "Sunflower", "Violet", "Peony", "Iris", "Lotus", "Magnolia", "Camellia" };
            foreach (var name in flowers)
                if (!state.GiftCatalog.Any(g => g.Name == name))
                    state.GiftCatalog.Add(new GiftItem(next++, name, name.ToLowerInvariant() + ".png", "flowers", 50));
        }

        // ---- buddies ----
        Casino(app, state, "/api/v1/users/buddies", (u, p) =>
        {
            var owner = u;
            if (int.TryParse(ServerState.Get(p, "id"), out int id) && id > 0)
                owner = state.FindUser(id) ?? u;
            bool onlineOnly = ServerState.Get(p, "online") == "1";
            string q = ServerState.Get(p, "q") ?? "";
            int page = Math.Max(1, Int(p, "page", 1));
            int perPage = Math.Max(0, Int(p, "perPage", 0));
            List<User> list;
            lock (state.Sync)
                list = owner.BuddyIds.Select(state.FindUser).Where(x => x != null)
                    .Where(x => !onlineOnly || state.Reachable(x))
                    .Where(x => q == "" || (x.Name ?? "").Contains(q, StringComparison.OrdinalIgnoreCase))
                    .ToList();
            var shown = perPage == 0 ? list : list.Skip((page - 1) * perPage).Take(perPage).ToList();
            return ServerState.Json(new
            {
                success = true,
                buddies = shown.Select(state.BuddyRow).ToList(),
                bTotal = list.Count,
                bPage = page,
                bPerPage = perPage == 0 ? list.Count : perPage,
            });
        });

        Casino(app, state, "/api/v1/users/check", (u, p) =>
        {
            var people = new List<object>();
            foreach (var kv in p)
            {
                if (!kv.Key.StartsWith("list")) continue;
                foreach (var s in kv.Value.Split(','))
                {
                    var x = int.TryParse(s, out int id) ? state.FindUser(id) : null;
                    if (x == null) continue;
                    var room = state.TableOf(x);
                    people.Add(new
                    {
                        id = x.Id,
                        name = x.Name ?? "",
                        photo = x.Photo ?? "",
                        online = state.Reachable(x),
                        serverId = x.ServerId,
                        gameType = room?.GameType ?? "",
                        gameInfo = room?.Id ?? "0",
                        balance = x.Balance,
                    });
                }
            }
            return ServerState.Json(new { success = true, people });
        });

        Casino(app, state, "/api/v1/users/request", (u, p) =>
        {
            var to = Other(state, p, "id");
            if (to == null) return ServerState.Error(404, "No such user");
            int code = state.BuddyRequest(u, to);
            return code == 0 ? ServerState.Json(new { success = true, code = 0, cause = "" })
                : ServerState.Error(code, code == 78 ? "This player blocked buddy requests" : "Bad request");
        });

        Casino(app, state, "/api/v1/users/accept", (u, p) =>
        {
            var from = Other(state, p, "id");
            if (from == null) return ServerState.Error(404, "No such user");
            return ServerState.Json(new { success = state.BuddyAnswer(u, from, true) });
        });

        Casino(app, state, "/api/v1/users/refuse", (u, p) =>
        {
            var from = Other(state, p, "id");
            if (from == null) return ServerState.Error(404, "No such user");
            return ServerState.Json(new { success = state.BuddyAnswer(u, from, false) });
        });

        Casino(app, state, "/api/v1/users/delete", (u, p) =>
        {
            var other = Other(state, p, "id");
            if (other == null) return ServerState.Error(404, "No such user");
            state.BuddyDelete(u, other);
            return ServerState.Json(new { success = true, accepted = 0 });
        });

        Casino(app, state, "/api/v1/users/ignore", (u, p) =>
        {
            var other = Other(state, p, "id");
            if (other == null) return ServerState.Error(404, "No such user");
            lock (state.Sync)
                if (!u.IgnoredIds.Contains(other.Id)) u.IgnoredIds.Add(other.Id);
            if (other.IsBot) state.LogTo(other, "ignored by " + u.Id + " " + u.Name);
            return ServerState.Json(new { success = true, accepted = 0 });
        });

        Casino(app, state, "/api/v1/users/forgive", (u, p) =>
        {
            var other = Other(state, p, "id");
            if (other == null) return ServerState.Error(404, "No such user");
            lock (state.Sync) u.IgnoredIds.Remove(other.Id);
            if (other.IsBot) state.LogTo(other, "forgiven by " + u.Id + " " + u.Name);
            return ServerState.Json(new { success = true, accepted = 0 });
        });

        // ---- profile, rename, events ----
        app.MapMethods("/api/v1/users/{id:int}/profile", GetPost, async (HttpRequest req, int id) =>
        {
            var (u, _) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            var target = state.FindUser(id);
            if (target == null) return ServerState.Error(404, "No such user");
            return ServerState.Json(state.Profile(u, target));
        });

        Casino(app, state, "/api/v1/users/update", (u, p) =>
        {
            string name = (ServerState.Get(p, "name") ?? "").Trim();
            if (name.Length == 0) return ServerState.Error(400, "name is required");
            lock (state.Sync) u.Name = name;
            return ServerState.Json(new { success = true, name });
        });

        Casino(app, state, "/api/v1/users/read_event", (u, p) =>
        {
            string id = ServerState.Get(p, "id") ?? "";
            lock (state.Sync) u.Events.RemoveAll(e => ServerState.EventId(e) == id);
            return ServerState.Json(new { success = true });
        });

        // ---- leaderboards ----
        Casino(app, state, "/api/v1/top/friends", (u, p) =>
        {
            List<User> list;
            lock (state.Sync)
                list = u.BuddyIds.Select(state.FindUser).Where(x => x != null).Append(u).ToList();
            return ServerState.Json(new { success = true, top_chips_friends = state.TopRows(list) });
        });

        Casino(app, state, "/api/v1/top/country", (u, p) =>
        {
            string code = ServerState.CountryCode(u);
            return ServerState.Json(new { success = true, top_chips_country = state.TopRows(state.Users.Where(x => ServerState.CountryCode(x) == code)) });
        });

        Casino(app, state, "/api/v1/top/world", (u, p) =>
            ServerState.Json(new { success = true, top_chips_world = state.TopRows(state.Users) }));

        // ---- gifts ----
        Casino(app, state, "/api/v1/gifts/", (u, p) =>
        {
            List<object> gifts;
            lock (state.Sync) gifts = state.GiftCatalog.Select(ServerState.GiftRow).ToList();
            return ServerState.Json(new { success = true, gifts });
        });

        Casino(app, state, "/api/v1/gifts/send", (u, p) =>
        {
            var to = Other(state, p, "user_id");
            if (to == null) return ServerState.Error(404, "No such user");
            var gift = int.TryParse(ServerState.Get(p, "id"), out int gid) ? state.GiftCatalog.FirstOrDefault(g => g.Id == gid) : null;
            if (gift == null) return ServerState.Error(404, "No such gift");
            int code = state.SendGift(u, to, gift, out var send);
            return code switch
            {
                0 => ServerState.Json(new { success = true, code = 0, cause = "", id = send.Id.ToString() }),
                77 => ServerState.Error(77, "This player blocked gifts"),
                _ => ServerState.Error(106, "Not enough money"),
            };
        });

        Casino(app, state, "/api/v1/gifts/accept", (u, p) => AnswerGift(state, u, p, true));
        Casino(app, state, "/api/v1/gifts/refuse", (u, p) => AnswerGift(state, u, p, false));

        // ---- free chips ----
        Casino(app, state, "/api/v1/gifts/get_chips_limit", (u, p) => ServerState.Json(state.ChipsLimit(u)));

        state.SendFreeChips = (u, p) =>
        {
            var to = Other(state, p, "user_id");
            if (to == null || to == u) return ServerState.Error(404, "No such user");
            int code = state.SendFreeChipsTo(u, to, out decimal amount);
            if (code == 203) return ServerState.Error(203, "Daily limit reached");
            if (code == 106) return ServerState.Error(106, "Not enough money");
            return ServerState.Json(new { success = true, amount, id = state.NextSocialEventId().ToString(), friend = to.Id.ToString() });
        };

        // ---- pictures ----
        app.MapGet("/files/gifts/{size}/{pic}", () => Results.Bytes(ServerState.Png, "image/png"));
        app.MapGet("/files/achievements/{size}/{pic}", () => Results.Bytes(ServerState.Png, "image/png"));

        // ---- private messages (game server) ----
        app.MapMethods("/lobby/send_private_message", GetPost, async (HttpRequest req) =>
        {
            var (u, p) = await state.PokerUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            string message = null;
            var receivers = new List<string>();
            try
            {
                using var doc = JsonDocument.Parse(ServerState.Get(p, "data") ?? "");
                var root = doc.RootElement;
                if (root.TryGetProperty("message", out var m))
                    message = m.ValueKind == JsonValueKind.String ? m.GetString() : m.GetRawText();
                if (root.TryGetProperty("receivers", out var r) && r.ValueKind == JsonValueKind.Array)
                    foreach (var x in r.EnumerateArray()) receivers.Add(x.ValueKind == JsonValueKind.String ? x.GetString() : x.ToString());
            }
            catch (JsonException) { }
            if (string.IsNullOrEmpty(message)) return ServerState.Error(400, "data.message is required");
            int sent = 0;
            foreach (var r in receivers)
            {
                var to = int.TryParse(r, out int id) ? state.FindUser(id) : null;
                if (to == null || to == u) continue;
                state.PrivateMessage(u, to, message);
                sent++;
            }
            return ServerState.Json(new { success = true, sent });
        });

        SocialControl.Map(app, state);
    }

    /// <summary>A casino route: the caller from authToken (tokC), then the handler.</summary>
    static void Casino(WebApplication app, ServerState state, string path, Func<User, Dictionary<string, string>, IResult> handler) =>
        app.MapMethods(path, GetPost, async (HttpRequest req) =>
        {
            var (u, p) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            return handler(u, p);
        });

    static User Other(ServerState state, Dictionary<string, string> p, string key) =>
        int.TryParse(ServerState.Get(p, key), out int id) ? state.FindUser(id) : null;

    static int Int(Dictionary<string, string> p, string key, int fallback) =>
        int.TryParse(ServerState.Get(p, key), out int v) ? v : fallback;

    static IResult AnswerGift(ServerState state, User u, Dictionary<string, string> p, bool accept)
    {
        var send = int.TryParse(ServerState.Get(p, "id"), out int id) && state.GiftSends.TryGetValue(id, out var s) ? s : null;
        if (send == null) return ServerState.Error(404, "No such gift");
        return ServerState.Json(new { success = state.AnswerGift(u, send, accept) });
    }
}
