// Part of the stand-in for the game's servers: control endpoints for tests and tries (port 80,
// loopback only like the rest of the stand-in). Each answers {success:true, …} or
// {success:false, code, cause}.
//
//   POST /control/server_event?type=shutdown   lobby ServerEvent {type} to every connected user
//                                              (type=shutdown → the client's ServerReload popup)
//   POST /control/logout?userId=ID              player LogoutEvent on "player_<tokP>" of that user
//                                              (the client closes its socket, LogOut popup)
//   POST /control/close?userId=ID&code=0        closes that user's sockets; code 0 = a close frame
//                                              without a status code (the client's OnClosed gets 0
//                                              → Disconnect popup); other codes are sent as
//                                              the close status (silent in the client)
//   POST /control/announce?message=TEXT         lobby AnnouncementEvent {message}
//   POST /control/promo?pic=P&link=L            the configuration carries one promo {pic, link} from
//                                              now on (none by default; an empty pic takes it out)
namespace Server;

public static class ControlRoutes
{
    static readonly string[] GetPost = { "GET", "POST" };

    public static void Map(WebApplication app, ServerState state)
    {
        app.MapMethods("/control/server_event", GetPost, async (HttpRequest req) =>
        {
            var p = await ServerState.Params(req);
            string type = ServerState.Get(p, "type");
            if (string.IsNullOrEmpty(type)) return ServerState.Error(400, "type is required");
            state.PushLobby("ServerEvent", new { type });
            return ServerState.Json(new { success = true });
        });

        app.MapMethods("/control/logout", GetPost, async (HttpRequest req) =>
        {
            var (u, error) = await UserOf(state, req);
            if (u == null) return error;
            state.PushPlayer(u, "LogoutEvent", new { playerId = u.Id });
            return ServerState.Json(new { success = true, online = state.IsOnline(u.Id) });
        });

        app.MapMethods("/control/close", GetPost, async (HttpRequest req) =>
        {
            var (u, error) = await UserOf(state, req);
            if (u == null) return error;
            var p = await ServerState.Params(req);
            int.TryParse(ServerState.Get(p, "code"), out int code);
            int closed = state.CloseSockets(u.Id, code);
            return ServerState.Json(new { success = true, closed });
        });

        app.MapMethods("/control/announce", GetPost, async (HttpRequest req) =>
        {
            var p = await ServerState.Params(req);
            string message = ServerState.Get(p, "message");
            if (string.IsNullOrEmpty(message)) return ServerState.Error(400, "message is required");
            state.PushLobby("AnnouncementEvent", new { message });
            return ServerState.Json(new { success = true });
        });

        app.MapMethods("/control/promo", GetPost, async (HttpRequest req) =>
        {
            var p = await ServerState.Params(req);
            string pic = ServerState.Get(p, "pic");
            state.Promo = string.IsNullOrEmpty(pic) ? null : (pic, ServerState.Get(p, "link") ?? "");
            return ServerState.Json(new { success = true });
        });
    }

    static async Task<(User, IResult)> UserOf(ServerState state, HttpRequest req)
    {
        var p = await ServerState.Params(req);
        if (!int.TryParse(ServerState.Get(p, "userId"), out int id))
            return (null, ServerState.Error(400, "userId is required"));
        var u = state.FindUser(id);
        return u == null ? (null, ServerState.Error(404, "No such user")) : (u, null);
    }
}
