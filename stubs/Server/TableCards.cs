// Cards for the table stand-in: a shuffled 52-card deck and a hand evaluator
// (best 5 of 7 for Texas; Omaha uses exactly 2 hole cards and 3 board cards).
// A card is an int 0..51: rank = c / 4 (0 = TWO .. 12 = ACE), suit = c % 4.
using System.Security.Cryptography;

namespace Server;

public static class TableCards
{
    static readonly string[] Ranks = { "TWO", "THREE", "FOUR", "FIVE", "SIX", "SEVEN", "EIGHT", "NINE", "TEN", "JACK", "QUEEN", "KING", "ACE" };
    static readonly string[] Suits = { "SPADES", "CLUBS", "DIAMONDS", "HEARTS" };
    static readonly string[] RankWords = { "Twos", "Threes", "Fours", "Fives", "Sixes", "Sevens", "Eights", "Nines", "Tens", "Jacks", "Queens", "Kings", "Aces" };
    static readonly string[] RankWord = { "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Jack", "Queen", "King", "Ace" };

    /// <summary>Short codes the client maps to names (PopupViewManager.jackpotCombination), by category.</summary>
    public static readonly string[] Short = { "HC", "1P", "2P", "3K", "S", "F", "FH", "4K", "SF", "RF" };

    public static string Name(int card) => Ranks[card / 4] + "_" + Suits[card % 4];

    public static string[] Names(IEnumerable<int> cards) => cards.Select(Name).ToArray();

    public static List<int> Shuffled()
    {
        var deck = Enumerable.Range(0, 52).ToList();
        for (int i = deck.Count - 1; i > 0; i--)
        {
            int j = RandomNumberGenerator.GetInt32(i + 1);
            (deck[i], deck[j]) = (deck[j], deck[i]);
        }
        return deck;
    }

    /// <summary>A scored hand: higher Score wins; Category indexes Short.</summary>
    public sealed record Hand(long Score, int Category, int[] Cards, string Description)
    {
        public string ShortDescription => Short[Category];
    }

    /// <summary>Best hand of a player: Texas = any 5 of hole+board; Omaha = 2 of hole + 3 of board.</summary>
    public static Hand Best(IReadOnlyList<int> hole, IReadOnlyList<int> board, bool omaha)
    {
        Hand best = null;
        if (omaha)
        {
            foreach (var h in Combos(hole, 2))
                foreach (var b in Combos(board, 3))
                    best = Better(best, Evaluate(h.Concat(b).ToArray()));
        }
        else
        {
            foreach (var c in Combos(hole.Concat(board).ToList(), Math.Min(5, hole.Count + board.Count)))
                best = Better(best, Evaluate(c));
        }
        return best;
    }

    static Hand Better(Hand a, Hand b) => a == null || b.Score > a.Score ? b : a;

    static IEnumerable<int[]> Combos(IReadOnlyList<int> items, int k)
    {
        if (k > items.Count) yield break;
        var idx = Enumerable.Range(0, k).ToArray();
        while (true)
        {
            yield return idx.Select(i => items[i]).ToArray();
            int p = k - 1;
            while (p >= 0 && idx[p] == items.Count - k + p) p--;
            if (p < 0) yield break;
            idx[p]++;
            for (int q = p + 1; q < k; q++) idx[q] = idx[q - 1] + 1;
        }
    }

    /// <summary>Scores exactly five cards.</summary>
    public static Hand Evaluate(int[] five)
    {
        var ranks = five.Select(c => c / 4).ToArray();
        // Ranks ordered by (count desc, rank desc): the tie-break order for every category.
        var groups = ranks.GroupBy(r => r).OrderByDescending(g => g.Count()).ThenByDescending(g => g.Key).ToList();
        var order = groups.SelectMany(g => g).ToArray();
        bool flush = five.Length == 5 && five.All(c => c % 4 == five[0] % 4);
        var distinct = ranks.Distinct().OrderByDescending(r => r).ToArray();
        int straightHigh = -1;
        if (distinct.Length == 5)
        {
            if (distinct[0] - distinct[4] == 4) straightHigh = distinct[0];
            else if (distinct.SequenceEqual(new[] { 12, 3, 2, 1, 0 })) { straightHigh = 3; order = new[] { 3, 2, 1, 0, -1 }; }
        }
        int cat;
        string desc;
        int top = groups[0].Key;
        if (straightHigh >= 0 && flush)
        {
            cat = straightHigh == 12 ? 9 : 8;
            desc = cat == 9 ? "Royal Flush" : "Straight Flush, " + RankWord[straightHigh] + " high";
        }
        else if (groups[0].Count() == 4) { cat = 7; desc = "Four of a Kind, " + RankWords[top]; }
        else if (groups[0].Count() == 3 && groups.Count > 1 && groups[1].Count() == 2) { cat = 6; desc = "Full House, " + RankWords[top] + " full of " + RankWords[groups[1].Key]; }
        else if (flush) { cat = 5; desc = "Flush, " + RankWord[distinct[0]] + " high"; }
        else if (straightHigh >= 0) { cat = 4; desc = "Straight, " + RankWord[straightHigh] + " high"; }
        else if (groups[0].Count() == 3) { cat = 3; desc = "Three of a Kind, " + RankWords[top]; }
        else if (groups[0].Count() == 2 && groups.Count > 1 && groups[1].Count() == 2) { cat = 2; desc = "Two Pairs, " + RankWords[top] + " and " + RankWords[groups[1].Key]; }
        else if (groups[0].Count() == 2) { cat = 1; desc = "Pair of " + RankWords[top]; }
        else { cat = 0; desc = "High Card, " + RankWord[top]; }
        long score = cat;
        for (int i = 0; i < 5; i++) score = score * 16 + (i < order.Length ? order[i] + 1 : 0);
        return new Hand(score, cat, five.OrderByDescending(c => c / 4).ToArray(), desc);
    }
}
