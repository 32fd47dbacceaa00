// Part of the stand-in for the game's servers: the casino API core (port 80, /api/v1). GET and
// POST are both accepted; parameters come from the query string or the form. authToken = tokC.
// Failures are HTTP 200 with {success:false, code, cause} (ErrorHandler shape).
//
//   POST auth/guest        game, uid, platform → User {success, code, cause, userId, authToken,
//                          serverLogin, serverPass, serverId}; a new uid makes a new user
//   *    users/details     list=blist|club|bonuses|player: one superset (UseData + player)
//   GET  users/{ID}/info   {success, info: CurrentUserInfo}
//   GET  achievements/     {success, achievements:[…]} from ServerState.Achievements
//   GET  payments/         InappSettings {success, status, basic, store:[…], vip:[…]} (strings)
//   POST casino/subscribe/ device (+ token, type): stored in User.Devices
//   POST casino/log/       data: kept in ServerState.ClientLog
//   GET  ads/news          {success, news:[{id, text, link, create_timet}]}
//   POST users/collect     type=time: credits ServerState.TimeBonusAmount when ready, next wait
//                          ServerState.TimeBonusSeconds → {success, amount, bonus{ready, seconds}}
namespace Server;

public static class CasinoRoutes
{
    static readonly string[] GetPost = { "GET", "POST" };

    public static void Map(WebApplication app, ServerState state)
    {
        app.MapMethods("/api/v1/auth/guest", GetPost, async (HttpRequest req) =>
        {
            var p = await ServerState.Params(req);
            string uid = ServerState.Get(p, "uid");
            if (string.IsNullOrEmpty(uid)) return ServerState.Error(400, "uid is required");
            User u;
            lock (state.Sync)
                u = state.FindByUid(uid) ?? state.CreateUser(uid);
            return ServerState.Json(new
            {
                success = true,
                code = 0,
                cause = "",
                userId = u.Id,
                authToken = u.CasinoToken,
                serverLogin = u.ServerLogin,
                serverPass = u.ServerPass,
                serverId = u.ServerId,
            });
        });

        app.MapMethods("/api/v1/users/details", GetPost, async (HttpRequest req) =>
        {
            var (u, _) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            return ServerState.Json(Details(state, u));
        });

        app.MapMethods("/api/v1/users/{id:int}/info", GetPost, async (HttpRequest req, int id) =>
        {
            var (u, _) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            var target = state.FindUser(id);
            if (target == null) return ServerState.Error(404, "No such user");
            return ServerState.Json(new { success = true, info = state.PlayerInfoOf(target) });
        });

        app.MapMethods("/api/v1/achievements/", GetPost, async (HttpRequest req) =>
        {
            var (u, _) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            return ServerState.Json(new
            {
                success = true,
                achievements = state.Achievements.Select(a => new
                {
                    id = a.Id,
                    level_id = a.LevelId.ToString(),
                    name = a.Name,
                    description = a.Description,
                    type = a.Type,
                    field = a.Field,
                    amount = a.Amount,
                    reward = a.Reward.ToString(),
                    xp = a.Xp.ToString(),
                    bonus = a.Reward,
                    vip_xp = (a.Xp * 2).ToString(),
                    vip_bonus = (a.Reward * 2).ToString(),
                    pic = a.Pic,
                    cards = "",
                    game = "MP_POKER",
                    section = a.LevelId,
                    repeat = "0",
                    done = "0",
                    collected = "0",
                }),
            });
        });

        app.MapMethods("/api/v1/payments/", GetPost, async (HttpRequest req) =>
        {
            var (u, _) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            return ServerState.Json(new
            {
                success = true,
                status = "ok",
                basic = new { giftsLimit = "0" },
                store = state.StoreProducts.Select(Product),
                vip = state.VipProducts.Select(Product),
            });
        });

        app.MapMethods("/api/v1/casino/subscribe/", GetPost, async (HttpRequest req) =>
        {
            var (u, p) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            string device = ServerState.Get(p, "token");
            if (string.IsNullOrEmpty(device)) device = ServerState.Get(p, "device");
            if (string.IsNullOrEmpty(device)) return ServerState.Error(400, "device is required");
            lock (state.Sync)
                if (!u.Devices.Contains(device)) u.Devices.Add(device);
            return ServerState.Json(new { success = true });
        });

        app.MapMethods("/api/v1/casino/log/", GetPost, async (HttpRequest req) =>
        {
            var (u, p) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            state.ClientLog.Enqueue(new LogEntry(u.Id, ServerState.Get(p, "data") ?? "", DateTime.UtcNow));
            return ServerState.Json(new { success = true });
        });

        app.MapMethods("/api/v1/ads/news", GetPost, async (HttpRequest req) =>
        {
            var (u, _) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            return ServerState.Json(new
            {
                success = true,
                news = state.News.Select(n => new { id = n.Id, text = n.Text, link = n.Link, create_timet = n.Created }),
            });
        });

        app.MapMethods("/api/v1/users/collect", GetPost, async (HttpRequest req) =>
        {
            var (u, p) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            string type = ServerState.Get(p, "type");
            if (type != "time") return ServerState.Error(400, "Unknown bonus type: " + type);
            decimal amount = 0;
            bool collected = false;
            lock (state.Sync)
            {
                if (state.TimeBonusSecondsLeft(u) == 0)
                {
                    amount = state.TimeBonusAmount;
                    u.Balance += amount;
                    u.TimeBonusReadyAt = DateTime.UtcNow.AddSeconds(state.TimeBonusSeconds);
                    collected = true;
                }
            }
            var bonus = new { ready = false, seconds = state.TimeBonusSecondsLeft(u) };
            return collected
                ? ServerState.Json(new { success = true, amount, bonus })
                : ServerState.Error(400, "The time bonus is not ready yet");
        });
    }

    static object Product(StoreProduct p) => new
    {
        id = p.Id,
        amount = p.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture),
        xp = p.Xp.ToString(),
        price = p.Price,
        price_disc = p.Price,
        price_ios = p.Price,
        name = p.Name,
        active = "1",
        pic = p.Code + ".png",
        icon = p.Code + "_icon.png",
        vip = p.Vip.ToString(),
        vip_store_id = p.Vip > 0 ? p.Id : "0",
        code = p.Code,
        model_id = "0",
        days = p.Days.ToString(),
        description = p.Description,
    };

    /// <summary>The users/details superset: UseData (settings, ignored, blist, bonuses, events,
    /// club, vip, …) plus player (CurrentUserInfo) for list=player.</summary>
    public static object Details(ServerState state, User u)
    {
        int left = state.TimeBonusSecondsLeft(u);
        lock (state.Sync)
        {
            return new
            {
                success = true,
                settings = new
                {
                    volume = u.Settings.Volume,
                    user_id = u.Id,
                    auto_muck = u.Settings.AutoMuck,
                    auto_rebuy = u.Settings.AutoRebuy,
                    block_gifts = u.Settings.BlockGifts,
                    block_requests = u.Settings.BlockRequests,
                    hide_combo = u.Settings.HideCombo,
                },
                ignored = u.IgnoredIds.Select(state.FindUser).Where(x => x != null)
                    .Select(x => new { id = x.Id.ToString(), name = x.Name ?? "", photo = x.Photo ?? "" }).ToList(),
                blist = u.BuddyIds.ToList(),
                country = u.Country ?? "",
                supportId = u.Id.ToString(),
                email = u.Email ?? "",
                devices = u.Devices.ToList(),
                bonuses = new
                {
                    daily_bonus = new { ready = false, collected = (object)null },
                    time_bonus = new { ready = left == 0, seconds = left, amount = state.TimeBonusAmount },
                    luck_bonus = new { ready = false, seconds = 0, limit = 0, interval = 0, ids = Array.Empty<object>() },
                    like_bonus = new { ready = false, amount = 0 },
                },
                events = u.Events.ToList(),
                club = state.ClubOf(u),
                vip = u.Vip > 0 ? new { level = u.Vip } : null,
                player = state.PlayerInfoOf(u),
            };
        }
    }
}
