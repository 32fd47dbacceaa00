// Part of the stand-in for the game's servers: a hand of no-limit hold'em / omaha at one table, in
// the order the client expects: START_GAME, DealEvent, the two BlindEvents,
// PREFLOP, pocket cards on the player channel, one NextPlayerEvent per turn, the streets with
// only their new cards, SHOWDOWN with ShowHandEvents, WinnerEvent with the stacks, END_GAME; the
// next hand after ServerState.HandPause. Bots act after ServerState.BotThinkTime. Sit&Go tables
// start when full and end with SitNGoWinnerEvents. Every method runs under Room.Lock.
namespace Server;

public sealed partial class Room
{
    // ---- the running hand ----
    public string GameId = "";
    /// <summary>GameInfo.round: START_GAME, PREFLOP, FLOP, TURN, RIVER, SHOWDOWN or END_GAME (idle).</summary>
    public string Round = "END_GAME";
    public bool HandRunning;
    public readonly List<int> Board = new();
    /// <summary>Chips from finished streets (the pot label).</summary>
    public decimal Pot;
    public decimal CurrentBet, LastRaise;
    public Seat Turn;
    /// <summary>Big blind of the running hand (Sit&amp;Go blinds rise).</summary>
    public decimal BigBlind => SmallBet * (IsSitNGo ? (decimal)Math.Pow(2, SngHands / Math.Max(1, State.SngBlindHands)) : 1);
    public bool SngRunning;
    public int SngHands;
    List<Seat> hand = new();
    List<int> deck = new();
    int dealerPlace = -1;
    int seq;              // bumped on every turn / hand change: stale timers do nothing
    bool startPending;

    bool Omaha => Game == "omaha";
    string Target => "room_" + Id;
    IEnumerable<Seat> Live => hand.Where(s => !s.Folded);

    // ---- timers ----
    void After(TimeSpan delay, Action action)
    {
        int mine = seq;
        _ = Task.Delay(delay < TimeSpan.Zero ? TimeSpan.Zero : delay).ContinueWith(_ =>
        {
            lock (Lock)
            {
                if (mine != seq) return;
                try { action(); }
                catch (Exception e) { Console.Error.WriteLine("[table " + Id + "] " + e); }
            }
        });
    }

    void Batch(params (string, object)[] events) => State.PushRoomBatch(Id, events);

    /// <summary>Starts a hand soon if enough people can play and none is running.</summary>
    public void ScheduleStart(TimeSpan? delay = null)
    {
        if (HandRunning || startPending) return;
        startPending = true;
        int mine = ++seq;
        _ = Task.Delay(delay ?? State.HandStartDelay).ContinueWith(_ =>
        {
            lock (Lock)
            {
                startPending = false;
                if (mine == seq) StartHand();
            }
        });
    }

    static bool CanPlay(Seat s) => s != null && s.Stack > 0 && (s.Status == "sitin" || s.Status == "player");

    void StartHand()
    {
        if (HandRunning) return;
        foreach (var s in Seats.Where(s => s != null))
        {
            if (s.Status == "sitout_next_round") s.Status = "sitout_now";
            if (s.IsBot && !IsSitNGo && s.Stack < SmallBet)
            {
                // Bots of cash tables buy in again.
                decimal buy = StartStack - s.Stack;
                s.Stack += buy;
                s.Status = "sitin";
                Batch(("BuyInEvent", new { balance = s.User.Balance, buyIn = buy, gameId = GameId, playerId = s.User.Id, roomId = Id, status = "" }));
            }
        }
        var players = Seats.Where(CanPlay).ToList();
        bool anyPerson = players.Any(s => !s.IsBot);
        if (players.Count < 2 || !anyPerson) return;
        if (IsSitNGo && !SngRunning)
        {
            if (TakenPlaces < MaxPlaces) return;
            SngRunning = true;
            SngHands = 0;
            foreach (var id in Watchers) State.Push(id, "lobby", "SitNGoStartedEvent", new { roomId = Id });
        }

        seq++;
        HandRunning = true;
        GameId = State.NextGameId();
        hand = players;
        deck = TableCards.Shuffled();
        Board.Clear();
        Pot = 0;
        foreach (var s in Seats.Where(s => s != null))
        {
            s.Cards.Clear(); s.Bet = 0; s.Committed = 0; s.Position = ""; s.LastCommand = null;
            s.InHand = s.Folded = s.AllIn = s.Acted = false;
        }
        foreach (var s in hand) { s.InHand = true; s.Status = "player"; }

        // Dealer moves to the next player; heads-up the dealer posts the small blind.
        dealerPlace = NextOf(dealerPlace, hand).PlaceId;
        var dealer = hand.First(s => s.PlaceId == dealerPlace);
        Seat sb, bb;
        if (hand.Count == 2)
        {
            sb = dealer; bb = NextOf(dealer.PlaceId, hand);
            sb.Position = "dealer_SB"; bb.Position = "BB";
        }
        else
        {
            sb = NextOf(dealer.PlaceId, hand); bb = NextOf(sb.PlaceId, hand);
            dealer.Position = "dealer"; sb.Position = "SB"; bb.Position = "BB";
        }
        foreach (var s in hand)
            for (int i = 0; i < (Omaha ? 4 : 2); i++) s.Cards.Add(Draw());

        Round = "START_GAME";
        var events = new List<(string, object)>
        {
            ("RoundEvent", new { roomId = Id, round = "START_GAME", communityCards = (string[])null, bankAmount = 0m, gameId = GameId }),
            ("DealEvent", new { roomId = Id, ante = 0, smallBet = BigBlind, players = Players(), gameId = GameId }),
        };
        decimal sbPaid = Put(sb, BigBlind / 2), bbPaid = Put(bb, BigBlind);
        CurrentBet = Math.Max(sb.Bet, bb.Bet);
        LastRaise = BigBlind;
        events.Add(("BlindEvent", new { amount = sbPaid, playerId = sb.User.Id, roomId = Id, gameId = GameId }));
        events.Add(("BlindEvent", new { amount = bbPaid, playerId = bb.User.Id, roomId = Id, gameId = GameId }));
        Round = "PREFLOP";
        events.Add(("RoundEvent", new { roomId = Id, round = "PREFLOP", communityCards = (string[])null, bankAmount = 0m, gameId = GameId }));
        Batch(events.ToArray());
        foreach (var s in hand.Where(s => !s.IsBot))
            State.PushPlayer(s.User, "PocketCardsEvent", new { pocketCards = TableCards.Names(s.Cards), roomId = Id, gameId = GameId });

        // Preflop the player after the big blind acts first (heads-up: the dealer / small blind).
        Advance(bb);
    }

    int Draw()
    {
        int c = deck[^1];
        deck.RemoveAt(deck.Count - 1);
        return c;
    }

    /// <summary>Puts chips in (capped by the stack); returns what went in.</summary>
    decimal Put(Seat s, decimal amount)
    {
        decimal put = Math.Min(amount, s.Stack);
        s.Stack -= put; s.Bet += put; s.Committed += put;
        if (s.Stack == 0) s.AllIn = true;
        return put;
    }

    /// <summary>The first seat of the list after that place, going round the table.</summary>
    Seat NextOf(int place, IEnumerable<Seat> among)
    {
        var list = among.OrderBy(s => s.PlaceId).ToList();
        return list.FirstOrDefault(s => s.PlaceId > place) ?? list.FirstOrDefault();
    }

    /// <summary>Players who still have to act on this street.</summary>
    IEnumerable<Seat> Pending() => Live.Where(s => !s.AllIn && (!s.Acted || s.Bet < CurrentBet));

    public Actions ActionsOf(Seat s)
    {
        decimal toCall = CurrentBet - s.Bet;
        return new Actions
        {
            fold = true,
            check = toCall <= 0,
            call = toCall > 0 && s.Stack > toCall,
            bet = CurrentBet == 0 && s.Stack > BigBlind,
            raise = CurrentBet > 0 && s.Stack > toCall + Math.Max(LastRaise, BigBlind),
            all_in = s.Stack > 0,
        };
    }

    void GiveTurn(Seat s)
    {
        Turn = s;
        int mine = ++seq;
        Batch(("NextPlayerEvent", new { roomId = Id, lastRaiseAmount = LastRaise, currentBetAmount = CurrentBet, playerId = s.User.Id, actions = ActionsOf(s), gameId = GameId }));
        if (s.IsBot)
            After(State.BotThinkTime, BotAct);
        else
            After(State.TurnTimeout, () => Act(s.User, ActionsOf(s).check ? "check" : "fold", 0));
    }

    /// <summary>A player's move ("fold", "check", "call", "bet", "raise", "all_in"); false when it
    /// is not that player's turn.</summary>
    public bool Act(User u, string action, decimal amount)
    {
        var s = Turn;
        if (!HandRunning || s == null || s.User.Id != u.Id) return false;
        decimal toCall = CurrentBet - s.Bet;
        if (action == "check" && toCall > 0) action = "call";
        if (action == "bet" && CurrentBet > 0) action = "raise";
        if (action == "raise" && CurrentBet == 0) action = "bet";
        if (action == "call" && toCall >= s.Stack) action = "all_in";
        (string, object) ev;
        switch (action)
        {
            case "fold":
                s.Folded = true;
                ev = ("FoldEvent", new { gameId = GameId, playerId = u.Id, roomId = Id });
                break;
            case "check":
                ev = ("CheckEvent", new { currentBetAmount = CurrentBet, playerId = u.Id, roomId = Id, gameId = GameId });
                break;
            case "call":
                decimal called = Put(s, toCall);
                ev = ("CallEvent", new { amount = called, roomId = Id, currentBetAmount = CurrentBet, playerId = u.Id, gameId = GameId });
                break;
            case "bet":
            case "raise":
                // bet: amount = the bet; raise: amount = the raise on top of the current bet.
                decimal by = Math.Max(amount, Math.Max(LastRaise, BigBlind));
                decimal target = CurrentBet + by;
                if (target - s.Bet >= s.Stack) goto case "all_in";
                decimal put = Put(s, target - s.Bet);
                Reopen(s, by);
                ev = (action == "bet" ? "BetEvent" : "RaiseEvent", new { amount = put, roomId = Id, currentBetAmount = CurrentBet, raisedAmount = by, playerId = u.Id, gameId = GameId });
                break;
            case "all_in":
                action = "all_in";
                decimal all = Put(s, s.Stack);
                if (s.Bet > CurrentBet) Reopen(s, s.Bet - CurrentBet);
                ev = ("AllInEvent", new { amount = all, roomId = Id, currentBetAmount = CurrentBet, playerId = u.Id, gameId = GameId });
                break;
            default:
                return false;
        }
        s.Acted = true;
        s.LastCommand = action;
        Turn = null;
        seq++;
        Batch(ev);
        Advance(s);
        return true;
    }

    /// <summary>A bet or raise of "by" above the current bet: the others must act again.</summary>
    void Reopen(Seat s, decimal by)
    {
        CurrentBet = s.Bet;
        if (by > LastRaise) LastRaise = by;
        foreach (var o in Live) if (o != s) o.Acted = false;
    }

    /// <summary>After a move (or a fold from leaving): next turn, next street or the end.</summary>
    void Advance(Seat last)
    {
        if (Live.Count() == 1) { Finish(showdown: false); return; }
        var pending = Pending().ToList();
        // Alone against all-in players with nothing to call: nothing left to decide.
        bool alone = Live.Count(s => !s.AllIn) == 1 && pending.Count == 1 && pending[0].Bet >= CurrentBet;
        if (pending.Count > 0 && !alone)
            GiveTurn(NextOf(last.PlaceId, pending));
        else
            EndStreet();
    }

    void EndStreet()
    {
        foreach (var s in hand) { Pot += s.Bet; s.Bet = 0; s.Acted = false; }
        CurrentBet = 0;
        LastRaise = BigBlind;
        Turn = null;
        if (Round == "RIVER") { Finish(showdown: true); return; }
        int count = Round == "PREFLOP" ? 3 : 1;
        Round = Round == "PREFLOP" ? "FLOP" : Round == "FLOP" ? "TURN" : "RIVER";
        var fresh = new List<int>();
        for (int i = 0; i < count; i++) fresh.Add(Draw());
        Board.AddRange(fresh);
        Batch(("RoundEvent", new { roomId = Id, round = Round, communityCards = TableCards.Names(fresh), bankAmount = Pot, gameId = GameId }));
        if (Live.Count(s => !s.AllIn) >= 2)
            GiveTurn(NextOf(dealerPlace, Live.Where(s => !s.AllIn)));
        else
        {
            // Everybody (but one) is all-in: deal the rest with a short pause between streets.
            seq++;
            After(State.StreetPause, EndStreet);
        }
    }

    /// <summary>Pays the pot(s), pushes WinnerEvent and END_GAME, then schedules the next hand.</summary>
    void Finish(bool showdown)
    {
        foreach (var s in hand) { Pot += s.Bet; s.Bet = 0; }
        Turn = null;
        seq++;
        var won = hand.ToDictionary(s => s, _ => 0m);
        var best = new Dictionary<Seat, TableCards.Hand>();
        var events = new List<(string, object)>();
        var live = Live.ToList();
        if (showdown)
        {
            Round = "SHOWDOWN";
            events.Add(("RoundEvent", new { roomId = Id, round = "SHOWDOWN", communityCards = Array.Empty<string>(), bankAmount = Pot, gameId = GameId }));
            foreach (var s in live)
            {
                best[s] = TableCards.Best(s.Cards, Board, Omaha);
                events.Add(("ShowHandEvent", new { pocketCards = TableCards.Names(s.Cards), communityCards = TableCards.Names(Board), shortDescription = best[s].ShortDescription, description = best[s].Description, playerId = s.User.Id, gameId = GameId }));
            }
            // Side pots: each layer up to a live player's total goes to the best hand among
            // those who put in at least that much.
            decimal prev = 0, paid = 0;
            foreach (var level in live.Select(s => s.Committed).Distinct().OrderBy(x => x))
            {
                decimal layer = hand.Sum(s => Math.Min(s.Committed, level) - Math.Min(s.Committed, prev));
                var eligible = live.Where(s => s.Committed >= level).ToList();
                long top = eligible.Max(s => best[s].Score);
                var winners = eligible.Where(s => best[s].Score == top).OrderBy(s => s.PlaceId).ToList();
                decimal share = Math.Floor(layer / winners.Count);
                foreach (var w in winners) won[w] += share;
                won[winners[0]] += layer - share * winners.Count;
                paid += layer;
                prev = level;
            }
            if (Pot > paid) won[live.OrderByDescending(s => best[s].Score).First()] += Pot - paid;
        }
        else
            won[live[0]] = Pot;

        foreach (var (s, amount) in won) s.Stack += amount;
        object W(Seat s) => new
        {
            amount = won[s],
            playerId = s.User.Id,
            userName = s.User.Name ?? "",
            shortDescription = best.TryGetValue(s, out var h) ? h.ShortDescription : "",
            description = best.TryGetValue(s, out var h2) ? h2.Description : "",
            comboCards = best.TryGetValue(s, out var h3) ? TableCards.Names(h3.Cards) : Array.Empty<string>(),
        };
        foreach (var s in Seats.Where(s => s != null))
        {
            s.InHand = false;
            s.Position = "";
            s.LastCommand = null;
            if (s.Status == "player") s.Status = s.Stack > 0 ? "sitin" : "no_money";
        }
        events.Add(("WinnerEvent", new
        {
            auto = !showdown,
            winners = won.Where(kv => kv.Value > 0).Select(kv => W(kv.Key)).ToArray(),
            loosers = live.Where(s => won[s] == 0).Select(W).ToArray(),
            rest = Array.Empty<object>(),
            players = Players(),
            pause = (int)State.HandPause.TotalSeconds,
            gameId = GameId,
            roomId = Id,
        }));
        Round = "END_GAME";
        Batch(events.ToArray());
        // END_GAME follows a moment later, before the next hand: every RoundEvent clears the
        // hand's winners, which the jackpot pop-up reads.
        var endGame = ("RoundEvent", (object)new { roomId = Id, round = "END_GAME", communityCards = (string[])null, bankAmount = 0m, gameId = GameId });
        _ = Task.Delay(TimeSpan.FromSeconds(Math.Min(0.3, State.HandPause.TotalSeconds / 2))).ContinueWith(_ => Batch(endGame));
        HandRunning = false;
        Pot = 0;
        Board.Clear();
        foreach (var s in Seats.Where(s => s != null)) s.Cards.Clear();
        if (IsSitNGo && SngRunning) { SngHands++; SngResults(); }
        ScheduleStart(State.HandPause);
    }

    /// <summary>Sit&amp;Go: busted people get their place and stand up; when one player is left (or
    /// no person is) the winner gets the prize and the table is set up again (bots stay seated and
    /// get a full stack back).</summary>
    void SngResults()
    {
        var left = Seats.Where(s => s != null && s.Stack > 0).ToList();
        foreach (var s in Seats.Where(s => s != null && s.Stack == 0 && !s.IsBot).ToList())
            SngPlace(s, left.Count + 1, 0);
        if (left.Count > 1 && left.Any(s => !s.IsBot)) return;
        if (left.Count == 1)
            SngPlace(left[0], 1, Payment * MaxPlaces);
        SngRunning = false;
        SngHands = 0;
        foreach (var s in Seats.Where(s => s != null && s.IsBot)) { s.Stack = SngStack; s.Status = "sitin"; }
    }

    void SngPlace(Seat s, int place, decimal prize)
    {
        var u = s.User;
        if (!u.IsBot)
        {
            lock (State.Sync) u.Balance += prize;
            State.Push(u.Id, "lobby", "SitNGoWinnerEvent", new
            {
                roomId = Id, amount = prize, balance = u.Balance, playerId = u.Id, name = u.Name ?? "", gameId = GameId,
                experience = u.Experience, place, photo = u.Photo ?? "",
            });
            Seats[s.PlaceId] = null;
            Batch(("StopPlayingEvent", new { amount = 0m, balance = u.Balance, forced = true, playerId = u.Id, roomId = Id, status = "" }));
        }
    }

    void BotAct()
    {
        var s = Turn;
        if (s == null || !s.IsBot) return;
        decimal toCall = CurrentBet - s.Bet;
        int strength;
        if (Board.Count == 0)
        {
            var ranks = s.Cards.Select(c => c / 4).ToList();
            strength = ranks.Distinct().Count() < ranks.Count ? 2 : ranks.Count(r => r >= 8) >= 2 || ranks.Contains(12) ? 1 : 0;
        }
        else
            strength = TableCards.Best(s.Cards, Board, Omaha).Category;
        if (toCall <= 0)
            Act(s.User, strength >= 2 && CurrentBet == 0 && s.Stack > BigBlind ? "bet" : "check", BigBlind);
        else if (toCall >= s.Stack)
            Act(s.User, strength >= 2 || IsSitNGo && strength >= 1 ? "all_in" : "fold", 0);
        else
            Act(s.User, strength >= 1 || toCall <= BigBlind ? "call" : "fold", 0);
    }

    // ---- people at the table ----

    /// <summary>A person leaves the running hand (folds) before standing up.</summary>
    void QuitHand(Seat s)
    {
        if (!HandRunning || !s.InHand || s.Folded) return;
        bool theirTurn = Turn == s;
        s.Folded = true;
        s.LastCommand = "fold";
        Batch(("FoldEvent", new { gameId = GameId, playerId = s.User.Id, roomId = Id }));
        if (theirTurn) { Turn = null; seq++; Advance(s); }
        else if (Live.Count() == 1) Finish(showdown: false);
    }

    /// <summary>Stands a seated person up: stack back to the balance, StopPlayingEvent.</summary>
    public void StandUp(User u, bool forced = false)
    {
        var s = SeatOf(u.Id);
        if (s == null) return;
        QuitHand(s);
        decimal amount = s.Stack;
        if (IsSitNGo) amount = 0;
        lock (State.Sync) u.Balance += amount;
        s.Stack = 0;
        Seats[s.PlaceId] = null;
        Batch(("StopPlayingEvent", new { amount, balance = u.Balance, forced, playerId = u.Id, roomId = Id, status = "" }));
        if (IsSitNGo && SngRunning) SngResults();
    }

    /// <summary>Leaves the room: stands up, then LeaveRoomEvent (self on the player channel, the
    /// others in a room batch).</summary>
    public void Leave(User u, bool notifySelf = true)
    {
        var s = SeatOf(u.Id);
        if (s != null)
        {
            QuitHand(s);
            decimal amount = IsSitNGo ? 0 : s.Stack;
            lock (State.Sync) u.Balance += amount;
            Seats[s.PlaceId] = null;
            if (IsSitNGo && SngRunning) SngResults();
        }
        WaitingList.Remove(u.Id);
        State.LeaveRoomChannel(Id, u.Id);
        if (u.TableRoomId == Id) u.TableRoomId = null;
        if (notifySelf) State.PushPlayer(u, "LeaveRoomEvent", new { playerId = u.Id, roomId = Id });
        if (s != null) Batch(("LeaveRoomEvent", new { roomId = Id, playerId = u.Id }));
        if (RemoveWhenEmpty && TakenPlaces == 0 && !Watchers.Any())
        {
            State.Rooms.TryRemove(Id, out _);
            State.PushLobby("RoomRemovedEvent", new { roomId = Id });
        }
    }
}
