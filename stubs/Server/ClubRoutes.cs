// Part of the stand-in for the game's servers: clubs (casino API, port 80, /api/v1). GET and POST
// are both accepted; parameters come from the query string or the form; authToken = tokC.
// Failures are HTTP 200 with {success:false, code, cause}. Numbers inside club shapes are strings,
// as the client's Club / ClubInfo / ClubPeople classes keep them.
//
//   POST clubs/create        name, pic → ClubInfo {success, info}; the creator becomes the only
//                            member. Refused: already in a club, name not 3..20 characters after
//                            trimming, name taken (case-insensitive), pic not one of clubs/images
//   GET  clubs/images        {success, pics:[string]} (ServerState.ClubPics)
//   GET  clubs/              page (0-based), perPage (1..50, default 4), q (part of the name,
//                            case-insensitive) → {success, total, page, perPage, q, list:[Club]},
//                            oldest club first
//   GET  clubs/{id}/info     ClubInfo {success, info:{id, user_id, name, users, is_abstract,
//                            create_time, pic, bonus, rank, respect, multiplier}}; rank = place
//                            among all clubs by the members' chips (1 = richest)
//   GET  clubs/{id}/people   page (0-based), perPage (default 4) → {success, people:[{id, name,
//                            photo, rank_chips, rank_xp, level, experience, balance}], total, page,
//                            perPage, leader:{id, name, photo, level, experience, balance}}; richest
//                            member first; leader = the club's owner
//   POST clubs/{id}/join     {success}; false when already in a club or no such club
//   POST clubs/{id}/leave    {success}; false when not a member of that club. The club stays (also
//                            empty); an owner who leaves hands the club to its richest member
//   GET  top/club            ClubLeaderboard {success, top_chips_club:[{id, facebook, name, login,
//                            photo, country, level, balance, experience, rank, before}]}: the
//                            members of the user's club, richest first (rank = place); [] without
//                            a club
//   GET  /files/clubs/{size}/{pic}   a 1x1 PNG for every badge picture
//   users/details "club": ServerState.ClubOf (set here) → the Club shape or null.
//
// Control (tests and tries):
//   POST /control/clubs/add  name, pic (default the first picture), members (default 1): a club
//                            owned by a new bot, with members-1 more bots → {success, id}
//   GET  /control/clubs      every club with its member ids
using System.Globalization;

namespace Server;

/// <summary>One club of the stand-in.</summary>
public class ClubRecord
{
    public int Id;
    public int OwnerId;
    public string Name;
    public string Pic;
    public long CreateTime;
    /// <summary>User ids, in joining order.</summary>
    public List<int> Members = new();
}

public partial class User
{
    /// <summary>The user's club (null = none).</summary>
    public ClubRecord Club;
}

public partial class ServerState
{
    public const int ClubNameMin = 3;
    public const int ClubNameMax = 20;

    /// <summary>Every club, oldest first.</summary>
    public readonly List<ClubRecord> ClubList = new();
    int lastClubId = 100;

    /// <summary>Badge pictures offered by clubs/images.</summary>
    public List<string> ClubPics = new()
    {
        "badge1.png", "badge2.png", "badge3.png", "badge4.png", "badge5.png", "badge6.png",
    };

    public ClubRecord FindClub(int id)
    {
        lock (Sync)
            return ClubList.FirstOrDefault(c => c.Id == id);
    }

    /// <summary>Makes a club with its owner as the only member; null and the reason when refused.</summary>
    public ClubRecord CreateClub(User owner, string name, string pic, out string cause)
    {
        name = (name ?? "").Trim();
        lock (Sync)
        {
            cause = owner.Club != null ? "You are already in a club"
                : name.Length < ClubNameMin || name.Length > ClubNameMax
                    ? $"The club name must have {ClubNameMin} to {ClubNameMax} characters"
                : ClubList.Any(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase))
                    ? "A club with this name already exists"
                : !ClubPics.Contains(pic ?? "") ? "Choose a badge for your club"
                : null;
            if (cause != null) return null;

            var club = new ClubRecord
            {
                Id = ++lastClubId,
                OwnerId = owner.Id,
                Name = name,
                Pic = pic,
                CreateTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            };
            club.Members.Add(owner.Id);
            owner.Club = club;
            ClubList.Add(club);
            return club;
        }
    }

    public bool JoinClub(User u, ClubRecord club)
    {
        lock (Sync)
        {
            if (club == null || u.Club != null) return false;
            club.Members.Add(u.Id);
            u.Club = club;
            return true;
        }
    }

    public bool LeaveClub(User u, ClubRecord club)
    {
        lock (Sync)
        {
            if (club == null || u.Club != club) return false;
            club.Members.Remove(u.Id);
            u.Club = null;
            if (club.OwnerId == u.Id && club.Members.Count > 0)
                club.OwnerId = ClubMembers(club).First().Id;
            return true;
        }
    }

    /// <summary>Members, richest first (then by id).</summary>
    public List<User> ClubMembers(ClubRecord club)
    {
        lock (Sync)
            return club.Members.Select(FindUser).Where(x => x != null)
                .OrderByDescending(x => x.Balance).ThenBy(x => x.Id).ToList();
    }

    /// <summary>Place among all clubs by the members' chips (1 = richest; ties by age).</summary>
    public int ClubRank(ClubRecord club)
    {
        lock (Sync)
        {
            var ordered = ClubList.OrderByDescending(ClubChips).ThenBy(c => c.Id).ToList();
            return ordered.IndexOf(club) + 1;
        }
    }

    public decimal ClubChips(ClubRecord club)
    {
        lock (Sync)
            return club.Members.Select(FindUser).Where(x => x != null).Sum(x => x.Balance);
    }

    /// <summary>Club shape (client class Club; all strings).</summary>
    public Dictionary<string, object> ClubShape(ClubRecord c)
    {
        lock (Sync)
            return new Dictionary<string, object>
            {
                ["id"] = c.Id.ToString(),
                ["user_id"] = c.OwnerId.ToString(),
                ["name"] = c.Name,
                ["users"] = c.Members.Count.ToString(),
                ["is_abstract"] = "0",
                ["create_time"] = c.CreateTime.ToString(),
                ["pic"] = c.Pic,
            };
    }

    /// <summary>ClubInfo.info shape: the Club shape plus bonus, rank, respect, multiplier.</summary>
    public Dictionary<string, object> ClubInfoShape(ClubRecord c)
    {
        var info = ClubShape(c);
        info["bonus"] = "0";
        info["rank"] = ClubRank(c).ToString();
        info["respect"] = "0";
        info["multiplier"] = "1";
        return info;
    }
}

public static class ClubRoutes
{
    static readonly string[] GetPost = { "GET", "POST" };

    public static void Map(WebApplication app, ServerState state)
    {
        state.ClubOf = u => u.Club == null ? null : state.ClubShape(u.Club);

        app.MapMethods("/api/v1/clubs/create", GetPost, async (HttpRequest req) =>
        {
            var (u, p) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            var club = state.CreateClub(u, ServerState.Get(p, "name"), ServerState.Get(p, "pic"), out string cause);
            if (club == null) return ServerState.Error(400, cause);
            return ServerState.Json(new { success = true, info = state.ClubInfoShape(club) });
        });

        app.MapMethods("/api/v1/clubs/images", GetPost, async (HttpRequest req) =>
        {
            var (u, _) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            return ServerState.Json(new { success = true, pics = state.ClubPics.ToList() });
        });

        app.MapMethods("/api/v1/clubs/", GetPost, async (HttpRequest req) =>
        {
            var (u, p) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            int page = Math.Max(0, Int(ServerState.Get(p, "page"), 0));
            int perPage = Math.Clamp(Int(ServerState.Get(p, "perPage"), 4), 1, 50);
            string q = (ServerState.Get(p, "q") ?? "").Trim();
            lock (state.Sync)
            {
                var found = state.ClubList
                    .Where(c => q.Length == 0 || c.Name.Contains(q, StringComparison.OrdinalIgnoreCase))
                    .ToList();
                return ServerState.Json(new
                {
                    success = true,
                    total = found.Count,
                    page,
                    perPage,
                    q,
                    list = found.Skip(page * perPage).Take(perPage).Select(state.ClubShape).ToList(),
                });
            }
        });

        app.MapMethods("/api/v1/clubs/{id:int}/info", GetPost, async (HttpRequest req, int id) =>
        {
            var (u, _) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            var club = state.FindClub(id);
            if (club == null) return ServerState.Error(404, "No such club");
            return ServerState.Json(new { success = true, info = state.ClubInfoShape(club) });
        });

        app.MapMethods("/api/v1/clubs/{id:int}/people", GetPost, async (HttpRequest req, int id) =>
        {
            var (u, p) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            var club = state.FindClub(id);
            if (club == null) return ServerState.Error(404, "No such club");
            int page = Math.Max(0, Int(ServerState.Get(p, "page"), 0));
            int perPage = Math.Clamp(Int(ServerState.Get(p, "perPage"), 4), 1, 50);
            lock (state.Sync)
            {
                var members = state.ClubMembers(club);
                var byXp = members.OrderByDescending(x => x.Experience).ThenBy(x => x.Id).ToList();
                var owner = state.FindUser(club.OwnerId);
                return ServerState.Json(new
                {
                    success = true,
                    people = members.Skip(page * perPage).Take(perPage).Select(m => new
                    {
                        id = m.Id.ToString(),
                        name = m.Name ?? "",
                        photo = m.Photo ?? "",
                        rank_chips = (members.IndexOf(m) + 1).ToString(),
                        rank_xp = (byXp.IndexOf(m) + 1).ToString(),
                        level = m.Level.ToString(),
                        experience = m.Experience.ToString(),
                        balance = m.Balance,
                    }).ToList(),
                    total = members.Count,
                    page,
                    perPage,
                    leader = owner == null ? null : new
                    {
                        id = owner.Id.ToString(),
                        name = owner.Name ?? "",
                        photo = owner.Photo ?? "",
                        level = owner.Level.ToString(),
                        experience = owner.Experience.ToString(),
                        balance = owner.Balance,
                    },
                });
            }
        });

        app.MapMethods("/api/v1/clubs/{id:int}/join", GetPost, async (HttpRequest req, int id) =>
        {
            var (u, _) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            return ServerState.Json(new { success = state.JoinClub(u, state.FindClub(id)) });
        });

        app.MapMethods("/api/v1/clubs/{id:int}/leave", GetPost, async (HttpRequest req, int id) =>
        {
            var (u, _) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            return ServerState.Json(new { success = state.LeaveClub(u, state.FindClub(id)) });
        });

        app.MapMethods("/api/v1/top/club", GetPost, async (HttpRequest req) =>
        {
            var (u, _) = await state.CasinoUser(req);
            if (u == null) return ServerState.Error(401, "Invalid token");
            lock (state.Sync)
            {
                var members = u.Club == null ? new List<User>() : state.ClubMembers(u.Club);
                return ServerState.Json(new
                {
                    success = true,
                    top_chips_club = state.TopRows(members),
                });
            }
        });

        app.MapGet("/files/clubs/{size}/{pic}", () => Results.Bytes(ServerState.Png, "image/png"));

        app.MapMethods("/control/clubs/add", GetPost, async (HttpRequest req) =>
        {
            var p = await ServerState.Params(req);
            int count = Math.Max(1, Int(ServerState.Get(p, "members"), 1));
            string pic = ServerState.Get(p, "pic") ?? state.ClubPics[0];
            ClubRecord club;
            string cause;
            lock (state.Sync)
            {
                var owner = state.CreateBot("Bot" + (state.ClubList.Count + 1));
                club = state.CreateClub(owner, ServerState.Get(p, "name"), pic, out cause);
                for (int i = 1; club != null && i < count; i++)
                    state.JoinClub(state.CreateBot(owner.Name + "m" + i), club);
            }
            if (club == null) return ServerState.Error(400, cause);
            return ServerState.Json(new { success = true, id = club.Id });
        });

        app.MapGet("/control/clubs", () =>
        {
            lock (state.Sync)
                return ServerState.Json(state.ClubList.Select(c => new
                {
                    id = c.Id,
                    name = c.Name,
                    owner = c.OwnerId,
                    members = c.Members.ToList(),
                    rank = state.ClubRank(c),
                }).ToList());
        });
    }

    static int Int(string s, int fallback) =>
        int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : fallback;
}
