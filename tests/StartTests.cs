// The start jobs (app start, guest login, promo, time bonus, no server), driven as the Player drives them,
// and the rules the start rests on (money formatting, postfixes).
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test drives the client through TestHost as a player would: it clicks by path with Do or
/// Click and waits with RunUntil, passing TestHost.Screen() as the assert message so a failed wait
/// prints what was on screen.
/// </summary>
public class StartTests
{
    /// <summary>
    /// A property rather than a field, so it reads Provider.Instance on every use and sees a new
    /// Provider after the start is reloaded, as in the Retry test.
    /// </summary>
    static ApplicationManager AM => Provider.Instance.ApplicationManager;

    [Fact]
    public void Start_LoadsConfigAndShowsLoginPanel_SavedGuestLogsInByItself()
    {
        TestHost.Start();
        // Fresh prefs mean no saved login, so the start waits on the login panel and offers both
        // guest and Facebook login.
        Assert.True(TestHost.RunUntil(() => TestHost.Shows("GuestLogin")), TestHost.Screen());
        Assert.True(TestHost.Shows("FacebookLogin"));
        Assert.False(TestHost.Shows("Loader"));
        Assert.Equal(ApplicationState.Login, AM.state);
        // The casino path is expected to be built from the test host, which shows the config was
        // loaded from the test server.
        Assert.Equal("http://" + TestHost.Host, ConstantData.CASINO_PATH);

        // LoginType 2 is the value a guest login stores (see the GuestLogin test), so a restart
        // that keeps prefs should log the guest in with no click and skip the login panel.
        PlayerPrefs.SetInt("LoginType", 2);
        TestHost.Start(clearPrefs: false);
        Assert.True(TestHost.RunUntil(TestHost.StartScreenShown), TestHost.Screen());
        Assert.False(TestHost.Shows("GuestLogin"));
    }

    [Fact]
    public void GuestLogin_ShowsStartScreenWithTheUsersData()
    {
        // 2,500,000 is expected on the start screen as "2,500K", the MODE_SHORT form checked in
        // StartRuleTests.
        TestHost.Server.State.Jackpot = 2500000;
        TestHost.LoginAsGuest();

        UserInfo me = Singleton<PlayerHolder>.Instance.userInfo;
        Server.User user = TestHost.Server.State.FindUser(me.id);
        Assert.Equal(2, PlayerPrefs.GetInt("LoginType"));
        Assert.Equal(user.Name, StartScreenUserData.Instance.userName.text);
        // A new guest starts with 100,000, shown as "$ 100K".
        Assert.Equal(100000m, me.balance);
        Assert.Equal("$ 100K", StartScreenUserData.Instance.moneyData.text);
        Assert.Equal("Level: 1", StartScreenUserData.Instance.levelNumber.text);
        Assert.Equal(TestHost.Server.State.Levels[0].Name, StartScreenUserData.Instance.levelData.text);
        // The jackpot text starts empty and fills in later, so it is waited for rather than read
        // at once.
        Assert.True(TestHost.RunUntil(() => StartScreenUserData.Instance.jackpotValue.text != ""), TestHost.Screen());
        Assert.Equal("2,500K", StartScreenUserData.Instance.jackpotValue.text);
        Assert.False(TestHost.Shows("GuestLogin"));
        Assert.False(TestHost.Shows("SimpleLoader"));
        Assert.Contains("UserName \"" + user.Name + "\"", TestHost.Screen());

        // A login that names no room in empty gameInfo and roomInfo loads the start screen too.
        Assert.Equal("", TestHost.Do("click TexasHoldem"));
        // Entering the lobby first lets the LoginEvent below prove it leads back to the start
        // screen from somewhere else.
        Assert.True(TestHost.RunUntil(() => AM.state == ApplicationState.Lobby && TestHost.Shows("Lobby")), TestHost.Screen());
        TestHost.Server.State.PushPlayer(user, "LoginEvent", new { userInfo = TestHost.Server.State.UserInfoOf(user), gameInfo = "", roomInfo = "" });
        Assert.True(TestHost.RunUntil(() => TestHost.StartScreenShown() && !TestHost.Shows("Lobby")), TestHost.Screen());
    }

    [Fact]
    public void JackpotButton_ShowsTheServersJackpot()
    {
        TestHost.Server.State.Jackpot = 2500000;
        TestHost.LoginAsGuest();
        Assert.Equal("", TestHost.Do("click Jackpot"));
        // The jackpot popup shows the full grouped amount with a trailing "$", unlike the
        // shortened start-screen value.
        Assert.True(TestHost.RunUntil(() => TestHost.Screen().Contains("Value \"2,500,000 $\"")), TestHost.Screen());
        Assert.Equal("", TestHost.Do("click Jackpot/Close"));
        Assert.True(TestHost.RunUntil(() => !TestHost.Shows("Value")), TestHost.Screen());
    }

    [Fact]
    public void TimeBonus_CountsDownThenCollects()
    {
        Server.ServerState state = TestHost.Server.State;
        // The server's wait is kept so the finally block can restore it for the tests that run
        // after this one.
        int wait = state.TimeBonusSeconds;
        // An 8-second wait lets the countdown reach zero within the test.
        state.TimeBonusSeconds = 8;
        try
        {
            TestHost.LoginAsGuest();
            // Set only after the login, so anything that reads this setting later sees an hour
            // rather than 8 seconds.
            state.TimeBonusSeconds = 3600;
            decimal before = Singleton<PlayerHolder>.Instance.userInfo.balance;

            int first = 0;
            // The lambda stores the first non-zero reading in first, so the next wait can prove
            // the timer goes down.
            Assert.True(TestHost.RunUntil(() => (first = SecondsShown()) > 0), TestHost.Screen());
            Assert.True(TestHost.RunUntil(() => SecondsShown() < first), TestHost.Screen());
            Assert.True(TestHost.RunUntil(() => TestHost.Shows("GetTimeBonus"), 15), TestHost.Screen());

            // The bonus must reach both the client's balance and the server's record of the user.
            Assert.Equal(before + state.TimeBonusAmount, Singleton<PlayerHolder>.Instance.userInfo.balance);
            Assert.Equal(before + state.TimeBonusAmount, state.FindUser(Singleton<PlayerHolder>.Instance.userInfo.id).Balance);
            Assert.Contains("Chips \"500 FREE CHIPS\"", TestHost.Screen());
            Assert.Equal("", TestHost.Do("click Collect"));
            Assert.True(TestHost.RunUntil(() => !TestHost.Shows("GetTimeBonus")));
        }
        finally
        {
            state.TimeBonusSeconds = wait;
        }
    }

    [Fact]
    public void Promo_OpensAfterTheLogin_ItsPictureOpensTheShop_CloseClosesIt()
    {
        // The promo is set on the server before the login and cleared in finally even if the login
        // throws, so later logins in other tests get no promo.
        TestHost.Control("/control/promo?pic=summer.png&link=action/chips/buy");
        try
        {
            TestHost.LoginAsGuest();
        }
        finally
        {
            TestHost.Control("/control/promo?pic=");
        }
        TestHost.AssertPopup("SpecialPopup");
        Image picture = Object.FindObjectOfType<SpecialPopup>().picImg;
        // The sprite is named after the URL it was loaded from, built from the host,
        // /files/promos/ and the pic value.
        Assert.True(TestHost.RunUntil(() => picture.sprite.name == "http://" + TestHost.Host + "/files/promos/summer.png"), TestHost.Screen());

        // The picture's link action/chips/buy is expected to open BuyChips on top of the promo.
        TestHost.Click("SpecialPopup/" + picture.name);
        TestHost.AssertPopup("BuyChips");
        TestHost.Click("BuyChips/Close");
        // Closing the shop leaves the promo open, and only its own Close empties the popups.
        TestHost.AssertPopup("SpecialPopup");
        TestHost.Click("SpecialPopup/Close");
        Assert.True(TestHost.RunUntil(() => TestHost.Popup() == ""), TestHost.Screen());
    }

    /// <summary>
    /// Joins the two digit texts of minutes and of seconds; e.g. "0","1" and "0","7" give 1*60+7 =
    /// 67. Empty or non-digit texts make int.Parse throw.
    /// </summary>
    static int SecondsShown()
    {
        TimeBonusTimer t = TimeBonusTimer.Instance;
        return int.Parse(t.lMin.text + t.rMin.text) * 60 + int.Parse(t.lSec.text + t.rSec.text);
    }

    [Fact]
    public void ServerNotThere_ConnectionErrorReloadsTheStart()
    {
        TestHost.Start();
        // Nothing listens on port 1: the config cannot load.
        ConstantData.POKER_CONFIG_PATH = "http://" + TestHost.Host + ":1/files/configs/poker.xml";
        Assert.True(TestHost.RunUntil(() => TestHost.Shows("ConnectionError")), TestHost.Screen());
        Assert.False(TestHost.Shows("GuestLogin"));
        Assert.NotEqual(ApplicationState.Login, AM.state);

        // Retry is expected to rebuild the Provider, so the old instance is kept to compare
        // against.
        Provider first = Provider.Instance;
        // The real config URL is put back before Retry, so the reload can succeed.
        ConstantData.POKER_CONFIG_PATH = TestHost.ConfigUrl;
        Assert.Equal("", TestHost.Do("click Retry"));
        Assert.True(TestHost.RunUntil(() => Provider.Instance != first && TestHost.Shows("GuestLogin")), TestHost.Screen());
        Assert.False(TestHost.Shows("ConnectionError"));
    }
}

/// <summary>Rules the start rests on.</summary>
public class StartRuleTests
{
    /// <summary>
    /// "" comes first so amounts under a thousand get no suffix; Q is the last and largest key.
    /// This list is also what the loaded config is expected to produce.
    /// </summary>
    static readonly List<string> Keys = new() { "", "K", "M", "B", "T", "Q" };

    [Theory]
    [InlineData("0", MoneyDisplayMode.MODE_SHORT_CUT, "0")]
    [InlineData("500", MoneyDisplayMode.MODE_SHORT_CUT, "500")]
    [InlineData("2567000", MoneyDisplayMode.MODE_SHORT_CUT, "2M")]
    [InlineData("2500000", MoneyDisplayMode.MODE_SHORT, "2,500K")]
    [InlineData("1000000", MoneyDisplayMode.MODE_SHORT, "1M")]
    [InlineData("2500", MoneyDisplayMode.MODE_LONG, "2.5 K")]
    [InlineData("2500000", MoneyDisplayMode.MODE_NUMBER, "2,500,000")]
    [InlineData("2500000", MoneyDisplayMode.MODE_POSTFIX, "2,500,000")]
    public void ConvertMoney_WithTheConfigPostfixes(string amount, MoneyDisplayMode mode, string shown)
    {
        // The helper is built with the keys directly, so these cases need no loaded config.
        var helper = new Helper { convertDataKeys = Keys };
        Assert.Equal(shown, helper.ConvertMoney(amount, mode));
    }

    [Theory]
    [InlineData("12", 2, true, "12")]
    [InlineData("123456", 2, true, "123.4K")]
    [InlineData("1500", 0, false, "1,5K")]
    public void SmallMoney_AddsOneDigitAfterTheLeadingGroup(string amount, int limit, bool point, string shown)
    {
        var helper = new Helper { convertDataKeys = Keys };
        Assert.Equal(shown, helper.SmallMoney(amount, limit, point));
    }

    [Fact]
    public void ConvertMoney_PointMode_StaysWithinTheKeysAndTurnsTheCulturesGroupIntoItsPoint()
    {
        var helper = new Helper { convertDataKeys = Keys };
        // 1.23e18 runs past Q, the last key, so the amount stays in Q with a grouped leading part,
        // giving "1,230Q".
        Assert.Equal("1,230Q", helper.ConvertMoney(1230000000000000000m, 9, true));

        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // The expected text keeps a comma under fr-FR too, so the output does not follow this
        // culture's separators. The culture is restored in finally so it cannot leak into other
        // tests.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
        try
        {
            Assert.Equal("1,23M", helper.ConvertMoney(1230000m, 9, true));
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void BigDecimal_AddsSubtractsAndMultipliesDigitLists()
    {
        Assert.Equal("10", (new BigDecimal("5") + new BigDecimal("5")).ToString());
        // 995+5 checks a carry across every digit, and 100-1 a borrow across zeros.
        Assert.Equal("1000", (new BigDecimal("995") + new BigDecimal("5")).ToString());
        Assert.Equal("1000", (new BigDecimal("995") + 5m).ToString());
        Assert.Equal("702", (new BigDecimal("78") * 9m).ToString());
        Assert.Equal("509", (new BigDecimal("515") - new BigDecimal("6")).ToString());
        Assert.Equal("99", (new BigDecimal("100") - new BigDecimal("1")).ToString());
        // A difference below zero gives "0", both with a BigDecimal and with a decimal on the
        // right.
        Assert.Equal("0", (new BigDecimal("12") - new BigDecimal("19")).ToString());
        Assert.Equal("5", (new BigDecimal("55") - new BigDecimal("50")).ToString());
        Assert.Equal("99", (new BigDecimal("100") - 1m).ToString());
        Assert.Equal("0", (new BigDecimal("12") - 19m).ToString());
    }

    [Fact]
    public void ConfigBetsAndVipBonuses_ReadTheXmlsDotsUnderACommaCulture()
    {
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // de-DE uses a comma as its decimal separator, so a dotted XML value such as "0.5" must
        // still be read as one half.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            var bets = new ConfigurationData.Bets(System.Xml.Linq.XElement.Parse("<bets buyInMin=\"0.5\" buyInMax=\"1000.25\"><bet value=\"0.5\"/></bets>"));
            Assert.Equal(new[] { 0.5m, 1000.25m, 0.5m }, new[] { bets.buyInMin, bets.buyInMax, bets.bets[0].value });
            // The VIP reader takes the children of <vips>, and dataList[0] is the single vip
            // element.
            ConfigurationData.VIP.VipData vip = new ConfigurationData.VIP(System.Xml.Linq.XElement.Parse("<vips><vip bonus=\"1.5\" bonus_extra=\"0.25\" chips_extra=\"2.5\"/></vips>").Elements()).dataList[0];
            Assert.Equal(new[] { 1.5m, 0.25m, 2.5m }, new[] { vip.bonus, vip.bonus_extra, vip.chips_extra });
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void InitPostfixes_SplitsTheConfigWithNoSuffixFirst()
    {
        TestHost.Start();
        Assert.True(TestHost.RunUntil(() => TestHost.Shows("GuestLogin")), TestHost.Screen());
        // After a normal start the postfixes from the test config match Keys, Q included.
        Assert.Equal(Keys, Provider.Instance.Helper.convertDataKeys);

        ConfigurationData.PokerConfiguration config = Singleton<ConfigurationData>.Instance.pokerConfiguration;
        // "K,M" is split on commas and "" is put first, giving "", "K", "M".
        config.money = new ConfigurationData.Money { postfixes = "K,M" };
        Provider.Instance.ApplicationManager.InitPostfixes();
        Assert.Equal(new List<string> { "", "K", "M" }, Provider.Instance.Helper.convertDataKeys);

        // With no money section the fallback list ends at T, so it differs from the test config's
        // list, which ends at Q.
        config.money = null;
        Provider.Instance.ApplicationManager.InitPostfixes();
        Assert.Equal(new List<string> { "", "K", "M", "B", "T" }, Provider.Instance.Helper.convertDataKeys);
    }
}
