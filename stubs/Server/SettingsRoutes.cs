// Part of the stand-in for the game's servers: user settings and support tickets (casino API,
// port 80, /api/v1). GET and POST are both accepted; authToken = tokC. Failures are HTTP 200 with
// {success:false, code, cause}.
//
//   POST users/settings    any of volume, block_gifts, block_requests, auto_muck, auto_rebuy,
//                          hide_combo (whole numbers; the client sends one at a time) → stored in
//                          User.Settings (served back by users/details) → {success, settings}
//   POST casino/support/   message, category, email, game → kept in ServerState.SupportTickets
//                          → {success, id}
//
// Control endpoint for tests and tries (loopback only like the rest):
//   POST /control/fail?path=PREFIX&count=N   the next N requests (default 1) whose path starts with
//                                            PREFIX answer HTTP 500 with an empty body, as a broken
//                                            server would (the client opens ConnectionError)
using System.Collections.Concurrent;

namespace Server;

/// <summary>A support ticket as the client sent it.</summary>
public record SupportTicket(int Id, int UserId, string Category, string Message, string Email, string Game, DateTime Time);

public partial class ServerState
{
    /// <summary>Tickets posted to /api/v1/casino/support/, oldest first.</summary>
    public ConcurrentQueue<SupportTicket> SupportTickets = new();
    int lastTicketId;

    internal int NextTicketId() => Interlocked.Increment(ref lastTicketId);

    /// <summary>Path prefix → requests still to fail (/control/fail).</summary>
    public ConcurrentDictionary<string, int> FailingPaths = new();

    /// <summary>True (and one failure used up) when a request to that path is set to fail.</summary>
    internal bool TakeFailure(string path)
    {
        foreach (var prefix in FailingPaths.Keys)
        {
            if (!path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) continue;
            while (FailingPaths.TryGetValue(prefix, out int left))
            {
                if (left <= 1 ? FailingPaths.TryRemove(new KeyValuePair<string, int>(prefix, left))
                              : FailingPaths.TryUpdate(prefix, left - 1, left))
                    return true;
            }
        }
        return false;
    }
}

public static class SettingsRoutes
{
    static readonly string[] GetPost = { "GET", "POST" };

    public static void Map(WebApplication app, ServerState state)
    {
        app.Use(async (HttpContext context, Func<Task> next) =>
        {
            if (!state.FailingPaths.IsEmpty && state.TakeFailure(context.Request.Path.Value ?? ""))
            {
                context.Response.StatusCode = 500;
                return;
            }
            await next();
        });

        app.MapMethods("/control/fail", GetPost, async (HttpRequest req) =>
        {
            var p = await ServerState.Params(req);
            string path = ServerState.Get(p, "path");
            if (string.IsNullOrEmpty(path) || !path.StartsWith("/")) return ServerState.Error(400, "path must start with /");
            if (!int.TryParse(ServerState.Get(p, "count") ?? "1", out int count) || count < 1) return ServerState.Error(400, "count must be 1 or more");
            state.FailingPaths[path] = count;
            return ServerState.Json(new { success = true });
        });

        app.MapMethods("/api/v1/users/settings", GetPost, async (HttpRequest req) =>
        {
            var (u, p) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            var s = u.Settings;
            string bad = null;
            lock (state.Sync)
            {
                foreach (var (key, set) in new (string, Action<int>)[]
                {
                    ("volume", v => s.Volume = v),
                    ("block_gifts", v => s.BlockGifts = v),
                    ("block_requests", v => s.BlockRequests = v),
                    ("auto_muck", v => s.AutoMuck = v),
                    ("auto_rebuy", v => s.AutoRebuy = v),
                    ("hide_combo", v => s.HideCombo = v),
                })
                {
                    string text = ServerState.Get(p, key);
                    if (text == null) continue;
                    if (int.TryParse(text, out int value)) set(value);
                    else bad = key;
                }
            }
            if (bad != null) return ServerState.Error(400, "Not a number: " + bad);
            return ServerState.Json(new
            {
                success = true,
                settings = new
                {
                    volume = s.Volume,
                    user_id = u.Id,
                    auto_muck = s.AutoMuck,
                    auto_rebuy = s.AutoRebuy,
                    block_gifts = s.BlockGifts,
                    block_requests = s.BlockRequests,
                    hide_combo = s.HideCombo,
                },
            });
        });

        app.MapMethods("/api/v1/casino/support/", GetPost, async (HttpRequest req) =>
        {
            var (u, p) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            string message = ServerState.Get(p, "message");
            if (string.IsNullOrWhiteSpace(message)) return ServerState.Error(400, "message is required");
            var ticket = new SupportTicket(state.NextTicketId(), u.Id, ServerState.Get(p, "category") ?? "",
                message, ServerState.Get(p, "email") ?? "", ServerState.Get(p, "game") ?? "", DateTime.UtcNow);
            state.SupportTickets.Enqueue(ticket);
            return ServerState.Json(new { success = true, id = ticket.Id });
        });
    }
}
