// Part of the stand-in for the game's servers: the game-server core (ports 8080 = server 1 and
// 8081 = server 2; the server id is taken from the port the request came in on).
//
//   POST /lobby/login         login, password (the casino's serverLogin/serverPass), v →
//                             {userId:"<id>", authToken:tokP, serverId, gameType, roomId};
//                             wrong login → {success:false, …} (the client tries the next port/host)
//   POST /lobby/enter         authToken=tokP → {} and a player-channel LoginEvent {userInfo
//                             [, gameInfo, roomInfo when ServerState.SeatOf(user) gives a seat]}
//   GET  /lobby/get_jackpots  authToken=tokC → [Jackpot] (one entry, amount = ServerState.Jackpot)
//   WS   /sockets?authToken=tokP  sends ConnectedEvent on open; client frames (keep-alives) are
//                             ignored; a client close is answered with a normal close
using System.Globalization;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Http.Features;

namespace Server;

public static class GameRoutes
{
    static readonly string[] GetPost = { "GET", "POST" };

    public static void Map(WebApplication app, ServerState state)
    {
        app.MapMethods("/lobby/login", GetPost, async (HttpContext ctx) =>
        {
            var p = await ServerState.Params(ctx.Request);
            string login = ServerState.Get(p, "login"), password = ServerState.Get(p, "password");
            var u = state.Users.FirstOrDefault(x => !x.IsBot && x.ServerLogin == login && x.ServerPass == password);
            if (u == null || string.IsNullOrEmpty(login)) return ServerState.Error(401, "Wrong login or password");
            u.ServerId = state.ServerIdOfPort(ctx.Connection.LocalPort);
            var seat = state.SeatOf(u);
            return ServerState.Json(new
            {
                userId = u.Id.ToString(),
                authToken = u.PokerToken,
                serverId = u.ServerId,
                gameType = seat?.GameType ?? "",
                roomId = seat?.RoomId ?? "",
            });
        });

        app.MapMethods("/lobby/enter", GetPost, async (HttpRequest req) =>
        {
            var (u, _) = await state.PokerUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            PushLogin(state, u);
            return ServerState.Json(new { });
        });

        app.MapMethods("/lobby/get_jackpots", GetPost, async (HttpRequest req) =>
        {
            var (u, _) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            var server = state.GameServers.FirstOrDefault(s => s.Id == u.ServerId) ?? state.GameServers[0];
            return ServerState.Json(new[]
            {
                new
                {
                    id = 1,
                    serverId = server.Id,
                    name = "Jackpot",
                    message = "Win the jackpot with a royal flush",
                    start = "0",
                    stop = "0",
                    amount = decimal.Truncate(state.Jackpot).ToString(CultureInfo.InvariantCulture),
                    dx = "0",
                    dt = "0",
                    combination = "ROYAL_FLUSH",
                    odds = "0",
                    lastWinTime = "0",
                },
            });
        });

        app.Map("/sockets", async (HttpContext ctx) =>
        {
            var upgrade = ctx.Features.Get<IHttpUpgradeFeature>();
            string key = ctx.Request.Headers["Sec-WebSocket-Key"].ToString();
            if (upgrade == null || !upgrade.IsUpgradableRequest || string.IsNullOrEmpty(key)
                || !ctx.Request.Headers.Upgrade.ToString().Contains("websocket", StringComparison.OrdinalIgnoreCase))
                return Results.BadRequest();
            var u = state.FindByPokerToken(ctx.Request.Query["authToken"].ToString());
            if (u == null || u.IsBot)
                return Results.Unauthorized();
            // The handshake is done here rather than by the WebSockets middleware so that the
            // upgraded stream stays at hand (see Connection: the close frame without a status).
            ctx.Response.Headers.Connection = "Upgrade";
            ctx.Response.Headers.Upgrade = "websocket";
            ctx.Response.Headers["Sec-WebSocket-Accept"] = Convert.ToBase64String(
                SHA1.HashData(Encoding.ASCII.GetBytes(key.Trim() + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            var stream = await upgrade.UpgradeAsync();
            using var ws = WebSocket.CreateFromStream(stream, new WebSocketCreationOptions { IsServer = true, KeepAliveInterval = TimeSpan.Zero });
            await RunSocket(state, u, ws, stream, ctx.RequestAborted);
            return Results.Empty;
        });
    }

    /// <summary>Player-channel LoginEvent with userInfo, and gameInfo/roomInfo when seated.</summary>
    public static void PushLogin(ServerState state, User u)
    {
        var seat = state.SeatOf(u);
        object data = seat?.GameInfo != null && seat.RoomInfo != null
            ? new { userInfo = state.UserInfoOf(u), gameInfo = seat.GameInfo, roomInfo = seat.RoomInfo }
            : new { userInfo = state.UserInfoOf(u) };
        state.PushPlayer(u, "LoginEvent", data);
    }

    static async Task RunSocket(ServerState state, User u, WebSocket ws, Stream stream, CancellationToken aborted)
    {
        var conn = new Connection(ws, stream, u.Id);
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(aborted);
        state.AddConnection(conn);
        var sending = conn.SendLoop(cts);
        state.PushPlayer(u, "ConnectedEvent", new { });
        var buffer = new byte[4096];
        try
        {
            while (ws.State == WebSocketState.Open || ws.State == WebSocketState.CloseSent)
            {
                var r = await ws.ReceiveAsync(buffer, cts.Token);
                if (r.MessageType == WebSocketMessageType.Close)
                {
                    if (ws.State == WebSocketState.CloseReceived && !conn.CloseSent)
                        await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                    break;
                }
                // Text frames from the client are keep-alives: nothing to do.
            }
        }
        catch (Exception e) when (e is WebSocketException || e is OperationCanceledException)
        {
        }
        finally
        {
            state.RemoveConnection(conn);
            conn.Complete();
            cts.Cancel();
            await sending;
        }
    }
}
