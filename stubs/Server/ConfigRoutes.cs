// Part of the stand-in for the game's servers: the configuration XML and the feed (i18n) XML that
// the client loads at start (ConfigurationData.InitData, FbPost.InitFeedDataList).
//
//   GET /files/configs/poker.xml   sections apps, urls, servers, money, speeds, bets, levels, gifts,
//                                  feeds, xp, vips, promos (attributes as ConfigurationData parses them)
//   GET /files/i18n/en.xml         <resources><string name="KEY">TEXT</string>…</resources>
//   GET /files/promos/{pic}        a 1x1 PNG for every promo picture
// The promos section is empty unless /control/promo (ControlRoutes) has set one.
//
// money@postfixes: the display suffixes of Helper.ConvertMoney, one per group of three digits,
// separated by ',' with an empty first entry (no suffix below 1000):
//   postfixes=",K,M,B,T,Q"  →  Helper.convertDataKeys = ["", "K", "M", "B", "T", "Q"]
// (ApplicationManager.InitPostfixes splits it on ','; 6 entries cover amounts below 10^18).
// zeros="3" (digits per group) and digits="3" are informative; the client does not read them.
// The feed has one "number-<suffix in lower case>" word per suffix (number-k = thousand, …).
using System.Text;
using System.Xml.Linq;

namespace Server;

public partial class ServerState
{
    /// <summary>The promo the configuration carries (/control/promo); null: none.</summary>
    public (string Pic, string Link)? Promo;
}

public static class ConfigRoutes
{
    /// <summary>Money suffixes (see the file header); index = groups of three digits cut.</summary>
    public static readonly string[] Postfixes = { "", "K", "M", "B", "T", "Q" };
    static readonly string[] UnitWords = { "", "thousand", "million", "billion", "trillion", "quadrillion" };

    /// <summary>Keys of the feeds section and of the "feed-KEY-name|caption|description" texts
    /// (FbPost kinds with '_' → '-', plus "welcome" for invites).</summary>
    static readonly (string key, string name, string caption, string description)[] Feeds =
    {
        ("welcome", "Join me at the poker tables", "Poker", "[user] invites you to play poker"),
        ("achievement", "[user] earned an achievement", "Achievement", "[user] unlocked a new achievement"),
        ("bonusgame", "[user] played the bonus game", "Bonus game", "[user] played the bonus game"),
        ("bonuslink", "Free chips", "Bonus", "Collect free chips from [user]"),
        ("brag", "[user] is bragging", "Brag", "[user] is doing well at the tables"),
        ("brag-equal", "[user] is level with a friend", "Brag", "[user] has as many chips as a friend"),
        ("brag-higher", "[user] is ahead", "Brag", "[user] has more chips than a friend"),
        ("brag-lower", "[user] is catching up", "Brag", "[user] is catching up with a friend"),
        ("chips-receive", "[user] received chips", "Chips", "[user] received chips from a friend"),
        ("chips-send", "[user] sent you chips", "Chips", "[user] sent chips to a friend"),
        ("club-create", "[user] founded a club", "Club", "[user] founded a new club"),
        ("club-invite", "Join my club", "Club", "[user] invites you to a club"),
        ("club-join", "[user] joined a club", "Club", "[user] joined a club"),
        ("dailybonus", "[user] got the daily bonus", "Daily bonus", "[user] collected the daily bonus"),
        ("jackpot", "[user] won the jackpot", "Jackpot", "[user] won the jackpot"),
        ("luck", "[user] tried their luck", "Luck", "[user] tried the lucky bonus"),
        ("new-level", "[user] reached a new level", "Level up", "[user] reached a new level"),
        ("sitngo", "[user] won a Sit & Go", "Sit & Go", "[user] won a Sit & Go tournament"),
        ("slots-freespins", "[user] won free spins", "Free spins", "[user] won free spins"),
        ("timebonus", "[user] collected free chips", "Time bonus", "[user] collected the time bonus"),
        ("vip", "[user] became VIP", "VIP", "[user] is now VIP"),
        ("capture-screen", "[user] shared a screenshot", "Screenshot", "A moment at the table"),
    };

    public static void Map(WebApplication app, ServerState state)
    {
        app.MapGet("/files/configs/poker.xml", () => Xml(ConfigXml(state)));
        app.MapGet("/files/i18n/en.xml", () => Xml(FeedXml()));
        app.MapGet("/files/promos/{pic}", () => Results.Bytes(ServerState.Png, "image/png"));
    }

    static IResult Xml(XDocument doc) =>
        Results.Text(doc.Declaration + "\n" + doc.ToString(), "application/xml; charset=utf-8", Encoding.UTF8);

    static XAttribute A(string name, object value) => new(name, value);

    public static XDocument ConfigXml(ServerState s)
    {
        string h = s.Host;
        string files = $"http://{h}/files/";
        var root = new XElement("poker",
            new XElement("apps",
                new XElement("app", A("network", "facebook"), A("id", "0"), A("link", $"http://{h}/"), A("scope", "public_profile"),
                    A("page_id", "0"), A("page_url", $"http://{h}/"), A("invite", files + "feeds/welcome.png"))),
            new XElement("urls",
                new XElement("url", A("type", "i18n"), A("path", files + "i18n/")),
                new XElement("url", A("type", "gifts"), A("path", files + "gifts/")),
                new XElement("url", A("type", "achievements"), A("path", files + "achievements/")),
                new XElement("url", A("type", "promos"), A("path", files + "promos/")),
                new XElement("url", A("type", "feeds"), A("path", files + "feeds/")),
                new XElement("url", A("type", "clubs"), A("path", files + "clubs/"))),
            new XElement("servers", s.GameServers.Select(g =>
                new XElement("server", A("id", g.Id), A("name", g.Name), A("secure", 0), A("active", 1), A("host", h),
                    A("ports", g.Port), A("sports", ""), A("special", 0)))),
            new XElement("money", A("postfixes", string.Join(",", Postfixes)), A("zeros", 3), A("digits", 3)),
            new XElement("speeds",
                new XElement("speed", A("name", "fast"), A("value", 10)),
                new XElement("speed", A("name", "normal"), A("value", 15)),
                new XElement("speed", A("name", "slow"), A("value", 25))),
            new XElement("bets", A("buyInMin", 20), A("buyInMax", 200), A("__text", ""),
                new[] { 20, 50, 100, 200, 500, 1000 }.Select(v => new XElement("bet", A("value", v)))),
            new XElement("levels", s.Levels.Select(l =>
                new XElement("level", A("id", l.Id), A("xp", l.Xp), A("maxBet", l.MaxBet), A("name", l.Name)))),
            new XElement("gifts", s.GiftCatalog.Select(g =>
                new XElement("gift", A("id", g.Id), A("name", g.Name), A("pic", g.Pic), A("category", g.Category)))),
            new XElement("feeds", Feeds.Select(f =>
                new XElement("feed", A("key", f.key), A("pic", f.key + ".png")))),
            new XElement("xp",
                new XElement("item", A("code", "hand"), A("xp", 1), A("vip_xp", 2), A("description", "Hand played")),
                new XElement("item", A("code", "win"), A("xp", 10), A("vip_xp", 20), A("description", "Hand won"))),
            new XElement("vips", s.VipLevels.Select(v =>
                new XElement("vip", A("id", v.Id), A("name", v.Name), A("description", v.Description), A("pic", $"vip{v.Id}.png"),
                    A("bonus", (int)v.Bonus), A("bonus_extra", (int)v.BonusExtra), A("chips_extra", (int)v.ChipsExtra)))),
            new XElement("promos", s.Promo is { } promo
                ? new XElement("promo", A("id", 1), A("text", "Promo"), A("link", promo.Link), A("pic", promo.Pic), A("type", "popup"))
                : null));
        return new XDocument(new XDeclaration("1.0", "utf-8", null),
            new XComment(" money@postfixes: ','-separated display suffixes, first entry empty (no suffix below 1000) "),
            root);
    }

    public static XDocument FeedXml()
    {
        var root = new XElement("resources");
        for (int i = 1; i < Postfixes.Length; i++)
            root.Add(new XElement("string", A("name", "number-" + Postfixes[i].ToLowerInvariant()), UnitWords[i]));
        foreach (var f in Feeds)
        {
            root.Add(new XElement("string", A("name", $"feed-{f.key}-name"), f.name));
            root.Add(new XElement("string", A("name", $"feed-{f.key}-caption"), f.caption));
            root.Add(new XElement("string", A("name", $"feed-{f.key}-description"), f.description));
        }
        return new XDocument(new XDeclaration("1.0", "utf-8", null), root);
    }
}
