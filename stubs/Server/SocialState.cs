// Part of the stand-in for the game's servers: the social state (buddies, ignore lists, gifts, free
// chips, profiles, leaderboards, private 1-vs-1 messages) and what each social action makes the
// other player receive. The other player is often a bot: a bot does nothing by itself; it keeps a
// short log of what reached it and acts only through the /control/bot/... endpoints
// (SocialControl.cs). Routes: SocialRoutes.cs.
using System.Collections.Concurrent;

namespace Server;

public partial class User
{
    /// <summary>Ids of users whose buddy request to this user waits for an answer.</summary>
    public List<int> BuddyRequestsFrom = new();
    /// <summary>Gifts this user accepted (profile "gifts").</summary>
    public List<GiftSend> GiftsReceived = new();
    /// <summary>Achievement ids this user was given (profile "achievements").</summary>
    public List<int> AchievementIds = new();
    /// <summary>Free chips sent on FreeChipsDay (the daily limit counts them).</summary>
    public decimal FreeChipsSent;
    public DateTime FreeChipsDay;
    /// <summary>1-vs-1 challenges: the other user's id → aaid of the last "1x1" between them.</summary>
    public Dictionary<int, string> ChallengesFrom = new(), ChallengesTo = new();
    /// <summary>Profile statistics (UserProfile.stats.common).</summary>
    public int Games, Wins, SitngoGames, SitngoWins, AllinWins;
    public decimal MaxGain;
    /// <summary>What reached this user while nobody drives it (bots): newest last, at most 100.</summary>
    public List<string> Log = new();
}

/// <summary>One gift sent from one user to another (the id the client accepts or refuses).</summary>
public class GiftSend
{
    public int Id;
    public GiftItem Gift;
    public int SenderId, ReceiverId;
    /// <summary>pending, accepted or refused.</summary>
    public string State = "pending";
    public DateTime Time = DateTime.UtcNow;
}

public partial class ServerState
{
    // ---- tunables (tests may change them) ----
    /// <summary>Chips one free-chips send moves (ChipsLimit.amount while the daily limit allows it).</summary>
    public decimal FreeChipsAmount = 1000;
    /// <summary>Free chips one user may send per day (ChipsLimit.limit).</summary>
    public decimal FreeChipsDailyLimit = 5000;

    /// <summary>Every gift sent, by id.</summary>
    public readonly ConcurrentDictionary<int, GiftSend> GiftSends = new();
    int lastGiftSendId = 500;
    int lastSocialEventId = 9000;

    internal int NextGiftSendId() => Interlocked.Increment(ref lastGiftSendId);
    internal int NextSocialEventId() => Interlocked.Increment(ref lastSocialEventId);

    /// <summary>Adds a line to a user's log (kept for bots; harmless for people).</summary>
    public void LogTo(User u, string line)
    {
        lock (u.Log)
        {
            u.Log.Add(DateTime.UtcNow.ToString("HH:mm:ss") + " " + line);
            if (u.Log.Count > 100) u.Log.RemoveAt(0);
        }
    }

    /// <summary>Bots are always reachable; people when a socket is open.</summary>
    public bool Reachable(User u) => u.IsBot || IsOnline(u.Id);

    /// <summary>The table a user sits at or watches (bots are seated without TableRoomId).</summary>
    public Room TableOf(User u)
    {
        if (u == null) return null;
        return RoomOf(u) ?? Rooms.Values.FirstOrDefault(r => r.SeatOf(u.Id) != null);
    }

    /// <summary>{id, name, photo, online} with online true for bots (the client lists only online
    /// buddies as joinable).</summary>
    public object SocialPersonOf(User u) => new
    {
        id = u.Id.ToString(),
        name = u.Name ?? "",
        photo = u.Photo ?? "",
        online = Reachable(u),
    };

    /// <summary>Player-channel NotificationEvent {type, playerId, details}; for a bot only its log.</summary>
    public void Notify(User to, string type, object details, string logLine = null)
    {
        if (to.IsBot) { LogTo(to, logLine ?? type); return; }
        PushPlayer(to, "NotificationEvent", new { type, playerId = to.Id, details });
    }

    // ---- buddies ----
    /// <summary>from asks to become to's buddy → NotificationEvent buddy_request to to. Error code
    /// (78 = to blocks requests) or 0.</summary>
    public int BuddyRequest(User from, User to)
    {
        if (from == to) return 400;
        if (to.Settings.BlockRequests == 1) return 78;
        lock (Sync)
        {
            if (to.BuddyIds.Contains(from.Id)) return 0;
            if (!to.BuddyRequestsFrom.Contains(from.Id)) to.BuddyRequestsFrom.Add(from.Id);
        }
        Notify(to, "buddy_request", new { sender = SocialPersonOf(from) }, "buddy_request from " + from.Id + " " + from.Name);
        return 0;
    }

    /// <summary>who answers from's request (accept or refuse) → buddy_accepted / buddy_refused to
    /// from. False when there was no such request.</summary>
    public bool BuddyAnswer(User who, User from, bool accept)
    {
        lock (Sync)
        {
            if (!who.BuddyRequestsFrom.Remove(from.Id)) return false;
            if (accept)
            {
                if (!who.BuddyIds.Contains(from.Id)) who.BuddyIds.Add(from.Id);
                if (!from.BuddyIds.Contains(who.Id)) from.BuddyIds.Add(who.Id);
            }
        }
        Notify(from, accept ? "buddy_accepted" : "buddy_refused", new { receiver = SocialPersonOf(who) },
            (accept ? "buddy_accepted by " : "buddy_refused by ") + who.Id + " " + who.Name);
        return true;
    }

    /// <summary>who ends the buddy link with other (or withdraws a request) → buddy_delete to other.</summary>
    public bool BuddyDelete(User who, User other)
    {
        bool was;
        lock (Sync)
        {
            was = who.BuddyIds.Remove(other.Id) | other.BuddyIds.Remove(who.Id);
            was |= other.BuddyRequestsFrom.Remove(who.Id) | who.BuddyRequestsFrom.Remove(other.Id);
        }
        Notify(other, "buddy_delete", new { receiver = SocialPersonOf(who) }, "buddy_delete by " + who.Id + " " + who.Name);
        return was;
    }

    /// <summary>Buddies.Buddy row of u (gameInfo = the room u sits at, "0" when none).</summary>
    public object BuddyRow(User u)
    {
        var room = TableOf(u);
        return new
        {
            id = u.Id.ToString(),
            accepted = "1",
            request = "0",
            online = Reachable(u),
            login = u.ServerLogin ?? "",
            name = u.Name ?? "",
            photo = u.Photo ?? "",
            serverId = u.ServerId.ToString(),
            gameType = room?.GameType ?? "",
            gameInfo = room?.Id ?? "0",
            balance = u.Balance,
        };
    }

    // ---- gifts ----
    /// <summary>GiftsHolder.Gift row of the catalogue.</summary>
    public static object GiftRow(GiftItem g) => new
    {
        id = g.Id.ToString(),
        name = g.Name,
        price = g.Price,
        price_usd = 0,
        pic = g.Pic,
        swf = "",
        category = g.Category,
        w = "100",
        h = "100",
        pos = "0",
        vip = g.Vip.ToString(),
    };

    /// <summary>sender gives gift to receiver: price off the sender's balance, NotificationEvent
    /// gift (+ UseData event) to the receiver, and at a table an InboxEvent to the room so the
    /// gift flies to the receiver's seat. Error code (77 blocked, 106 not enough money) or 0.</summary>
    public int SendGift(User sender, User receiver, GiftItem gift, out GiftSend send)
    {
        send = null;
        if (receiver.Settings.BlockGifts == 1) return 77;
        decimal balance;
        lock (Sync)
        {
            if (sender.Balance < gift.Price) return 106;
            sender.Balance -= gift.Price;
            balance = sender.Balance;
            send = new GiftSend { Id = NextGiftSendId(), Gift = gift, SenderId = sender.Id, ReceiverId = receiver.Id };
            GiftSends[send.Id] = send;
            receiver.Events.Add(new
            {
                id = send.Id.ToString(),
                gift_id = gift.Id.ToString(),
                type = "gift",
                amount = 0,
                sender = SocialPersonOf(sender),
                gift = new { id = send.Id.ToString(), gid = gift.Id.ToString(), name = gift.Name, pic = gift.Pic },
            });
        }
        if (!sender.IsBot && gift.Price > 0)
            Notify(sender, "balance_update", new { id = "", amount = -gift.Price, why = "gift_sent", sender = (object)null, balance });
        Notify(receiver, "gift", new
        {
            gift = new { id = send.Id, gid = gift.Id.ToString(), name = gift.Name, pic = gift.Pic },
            receiver = SocialPersonOf(receiver),
            sender = SocialPersonOf(sender),
        }, "gift " + send.Id + " " + gift.Name + " from " + sender.Id + " " + sender.Name);

        var room = TableOf(receiver);
        if (room != null && room.SeatOf(receiver.Id) != null)
            PushRoom(room.Id, "InboxEvent", new
            {
                playerId = receiver.Id,
                gameId = string.IsNullOrEmpty(room.GameId) ? "0" : room.GameId,
                value = new
                {
                    type = "gift",
                    gift = new { id = gift.Id.ToString(), name = gift.Name, w = "100", h = "100", pic = gift.Pic },
                    sender = new { id = TableOf(sender) == room ? sender.Id : -1, name = sender.Name ?? "" },
                    roomId = room.Id,
                },
            });
        return 0;
    }

    /// <summary>The receiver keeps (accept) or sends back (refuse) a gift → gift_accepted /
    /// gift_refused to the sender. False when the gift is not the receiver's or already answered.</summary>
    public bool AnswerGift(User receiver, GiftSend send, bool accept)
    {
        lock (Sync)
        {
            if (send == null || send.ReceiverId != receiver.Id || send.State != "pending") return false;
            send.State = accept ? "accepted" : "refused";
            if (accept) receiver.GiftsReceived.Add(send);
            receiver.Events.RemoveAll(e => EventId(e) == send.Id.ToString());
        }
        var sender = FindUser(send.SenderId);
        if (sender != null)
            Notify(sender, accept ? "gift_accepted" : "gift_refused", new
            {
                gift = new { id = send.Id, gid = send.Gift.Id.ToString(), name = send.Gift.Name, pic = send.Gift.Pic },
                receiver = SocialPersonOf(receiver),
                sender = SocialPersonOf(sender),
            }, (accept ? "gift_accepted " : "gift_refused ") + send.Id + " by " + receiver.Id + " " + receiver.Name);
        return true;
    }

    internal static string EventId(object e) =>
        e?.GetType().GetProperty("id")?.GetValue(e)?.ToString() ?? e?.GetType().GetField("id")?.GetValue(e)?.ToString();

    // ---- free chips ----
    /// <summary>Chips sent today by u (a new day starts at 0).</summary>
    public decimal FreeChipsSentToday(User u)
    {
        if (u.FreeChipsDay != DateTime.UtcNow.Date) { u.FreeChipsDay = DateTime.UtcNow.Date; u.FreeChipsSent = 0; }
        return u.FreeChipsSent;
    }

    /// <summary>ChipsLimit {success, amount (0 = daily limit reached), limit, send, done}.</summary>
    public object ChipsLimit(User u)
    {
        lock (Sync)
        {
            decimal sent = FreeChipsSentToday(u);
            bool left = sent + FreeChipsAmount <= FreeChipsDailyLimit;
            return new
            {
                success = true,
                amount = left ? FreeChipsAmount : 0,
                limit = ((long)FreeChipsDailyLimit).ToString(),
                send = ((long)sent).ToString(),
                done = left ? "0" : "1",
            };
        }
    }

    /// <summary>from sends free chips to to → balance_update (with sender) to to. Error code
    /// (203 daily limit, 106 not enough money) or 0.</summary>
    public int SendFreeChipsTo(User from, User to, out decimal amount)
    {
        amount = FreeChipsAmount;
        decimal balance;
        lock (Sync)
        {
            if (FreeChipsSentToday(from) + amount > FreeChipsDailyLimit) return 203;
            if (from.Balance < amount) return 106;
            from.Balance -= amount;
            from.FreeChipsSent += amount;
            to.Balance += amount;
            balance = to.Balance;
        }
        Notify(to, "balance_update", new
        {
            id = NextSocialEventId().ToString(),
            amount,
            why = "chips",
            sender = SocialPersonOf(from),
            balance,
        }, "chips " + amount + " from " + from.Id + " " + from.Name);
        return 0;
    }

    // ---- private messages (1-vs-1) ----
    /// <summary>PrivateMessageEvent {message (Message JSON text), senderId, senderPhoto, senderName}
    /// to a person, or the bot's reaction when to is a bot.</summary>
    public void PrivateMessage(User from, User to, string messageJson)
    {
        string type = "", aaid = "", roomId = "";
        try
        {
            using var doc = System.Text.Json.JsonDocument.Parse(messageJson);
            var r = doc.RootElement;
            type = Str(r, "type"); aaid = Str(r, "aaid"); roomId = Str(r, "roomId");
        }
        catch (System.Text.Json.JsonException) { }

        if (!to.IsBot)
        {
            if (type == "1x1") lock (Sync) to.ChallengesFrom[from.Id] = aaid;
            PushPlayer(to, "PrivateMessageEvent", new
            {
                message = messageJson,
                senderId = from.Id.ToString(),
                senderPhoto = from.Photo ?? "",
                senderName = from.Name ?? "",
            });
            return;
        }

        LogTo(to, "private " + type + " aaid=" + aaid + (roomId != "" ? " room=" + roomId : "") + " from " + from.Id + " " + from.Name);
        switch (type)
        {
            case "1x1":
                lock (Sync) to.ChallengesFrom[from.Id] = aaid;
                break;
            case "1x1_ready":
                // The challenger made the two-seat room and joined it: the bot sits down there.
                var room = FindRoom(roomId);
                if (room != null) BotSitAt(to, room);
                else LogTo(to, "no room " + roomId);
                break;
            case "1x1_accept":
                // The person accepted the bot's own challenge: the bot makes the room, sits and
                // tells the person where to go.
                string mine;
                lock (Sync) to.ChallengesTo.TryGetValue(from.Id, out mine);
                if (mine == null || mine != aaid) break;
                lock (Sync) to.ChallengesTo.Remove(from.Id);
                var pvp = AddRoom(new Room(2)
                {
                    Name = to.Name + " VS " + from.Name, Game = "texas", SmallBet = 20, MinBuyIn = 400, MaxBuyIn = 4000,
                    CreatorId = to.Id, SubType = "private", RemoveWhenEmpty = true,
                }, bots: 0);
                BotSitAt(to, pvp);
                PrivateMessage(to, from, ToJson(new { type = "1x1_ready", aaid, serverId = from.ServerId.ToString(), gameType = "poker", roomId = pvp.Id, roomName = pvp.Name }));
                break;
            case "1x1_refuse":
            case "1x1_failed":
                lock (Sync) to.ChallengesTo.Remove(from.Id);
                break;
        }
    }

    static string Str(System.Text.Json.JsonElement e, string name) =>
        e.ValueKind == System.Text.Json.JsonValueKind.Object && e.TryGetProperty(name, out var v)
            ? (v.ValueKind == System.Text.Json.JsonValueKind.String ? v.GetString() : v.ToString()) ?? "" : "";

    /// <summary>Moves a bot from its table to a free seat of room (SitInEvent to the room).</summary>
    public bool BotSitAt(User bot, Room room)
    {
        var old = TableOf(bot);
        if (old == room && room.SeatOf(bot.Id) != null) return true;
        if (old != null) lock (old.Lock) old.Leave(bot, notifySelf: false);
        lock (room.Lock)
        {
            int place = Array.FindIndex(room.Seats, s => s == null);
            if (place < 0) { LogTo(bot, "room " + room.Id + " is full"); return false; }
            var seat = new Seat { User = bot, PlaceId = place, Stack = room.StartStack };
            room.Seats[place] = seat;
            bot.TableRoomId = room.Id;
            PushRoomBatch(room.Id, new[] { ("SitInEvent", (object)new
            {
                amount = seat.Stack,
                balance = bot.Balance.ToString(System.Globalization.CultureInfo.InvariantCulture),
                player = room.RoomUser(seat),
                playerId = bot.Id,
                roomId = room.Id,
            }) });
            room.ScheduleStart();
        }
        LogTo(bot, "sat down at " + room.Id + " " + room.Name);
        return true;
    }

    // ---- profile and leaderboards ----
    /// <summary>UserProfile as viewer sees target.</summary>
    public object Profile(User viewer, User target)
    {
        lock (Sync)
        {
            return new
            {
                success = true,
                info = PlayerInfoOf(target),
                vip = target.Vip > 0 ? new { level = target.Vip } : null,
                stats = new
                {
                    common = new
                    {
                        user_id = target.Id.ToString(),
                        games = target.Games,
                        wins = target.Wins,
                        autowins = 0,
                        sitngo_games = target.SitngoGames,
                        sitngo_wins = target.SitngoWins,
                        allin_wins = target.AllinWins,
                        max_gain = target.MaxGain,
                    },
                    combo = Array.Empty<object>(),
                },
                achievements = target.AchievementIds.Select(id => Achievements.FirstOrDefault(a => a.Id == id)).Where(a => a != null)
                    .Select(a => new
                    {
                        user_id = target.Id.ToString(),
                        achievement_id = a.Id,
                        collected = 1,
                        count = 1,
                        temp = "",
                        achievement = new
                        {
                            id = a.Id,
                            level_id = a.LevelId,
                            name = a.Name,
                            description = a.Description,
                            type = a.Type,
                            field = a.Field,
                            amount = a.Amount,
                            reward = a.Reward.ToString(System.Globalization.CultureInfo.InvariantCulture),
                            xp = a.Xp.ToString(),
                            bonus = a.Reward.ToString(System.Globalization.CultureInfo.InvariantCulture),
                            vip_xp = (a.Xp * 2).ToString(),
                            vip_bonus = (a.Reward * 2).ToString(System.Globalization.CultureInfo.InvariantCulture),
                            pic = a.Pic,
                        },
                    }).ToList(),
                gifts = target.GiftsReceived.Select(g =>
                {
                    var s = FindUser(g.SenderId);
                    return new
                    {
                        gift_id = g.Gift.Id,
                        sender = new { name = s?.Name ?? "", photo = s?.Photo ?? "", id = g.SenderId.ToString() },
                        time = (int)new DateTimeOffset(g.Time).ToUnixTimeSeconds(),
                        date = g.Time.ToString("yyyy-MM-dd"),
                    };
                }).ToList(),
                buddy = viewer.BuddyIds.Contains(target.Id),
                online = Reachable(target),
                club = ClubOf(target),
                country = target.Country ?? "",
            };
        }
    }

    /// <summary>Leaderboard rows (Friend/Country/World shape), richest first, rank from 1.</summary>
    public List<object> TopRows(IEnumerable<User> users)
    {
        lock (Sync)
            return users.OrderByDescending(x => x.Balance).ThenBy(x => x.Id).Select((m, i) => (object)new
            {
                id = m.Id,
                facebook = "0",
                name = m.Name ?? "",
                login = m.ServerLogin ?? "",
                photo = m.Photo ?? "",
                country = m.Country ?? "",
                level = m.Level.ToString(),
                balance = m.Balance,
                experience = m.Experience.ToString(),
                rank = (i + 1).ToString(),
                before = (i + 1).ToString(),
            }).ToList();
    }

    internal static string CountryCode(User u)
    {
        string c = u.Country ?? "";
        int bar = c.IndexOf('|');
        return bar < 0 ? c : c.Substring(0, bar);
    }
}
