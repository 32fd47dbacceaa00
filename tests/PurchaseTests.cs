// The purchase jobs (buy chips and VIP, chips for a friend), driven as the Player drives them
// against the store stand-in, which answers unpaid unless the test itself says a purchase is paid;
// then the rules they rest on (what send_chips credits, what validate accepts).
using System.Reflection;
using Server;
using SUser = Server.User;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static TestHost;

public class PurchaseTests
{
    static ServerState State => TestHost.Server.State;

    /// <summary>The store controller is static in InAppManager: a new run of the app starts
    /// without one, so each test starts so too.</summary>
    static void NewAppRun()
    {
        foreach (string name in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(InAppManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        StoreStandIn.PurchasesPaid = false;
    }

    static void LoginAsGuest()
    {
        NewAppRun();
        TestHost.LoginAsGuest();
    }

    /// <summary>The chip products of the server, as the BuyChips and ChipsShop pages show them.</summary>
    static void AssertChipProducts(string screen)
    {
        foreach (StoreProduct p in State.StoreProducts)
        {
            Assert.Contains(p.Code, screen);
            Assert.Contains("Cost \"$" + p.Price + "\"", screen);
        }
    }

    static void OpenOwnProfile()
    {
        Assert.Equal("", TestHost.Do("click Header/Profile"));
        AssertPopup("ProfileRoot");
    }

    [Fact]
    public void BuyChips_EachOpenerShowsTheServersProducts_TheStoreInitIsAwaited()
    {
        LoginAsGuest();
        Assert.False(Provider.Instance.InAppManager.IsInitialized());

        // Before the store is ready the opener starts it and the popup follows its start.
        Assert.Equal("", TestHost.Do("click AddChips"));
        Assert.True(StartScreenUserData.Instance.openBeforeInitInApp);
        AssertPopup("BuyChips");
        Assert.True(Provider.Instance.InAppManager.IsInitialized());
        Assert.False(StartScreenUserData.Instance.openBeforeInitInApp);
        string screen = TestHost.Screen();
        AssertChipProducts(screen);
        Assert.Contains("Chips \"300K CHIPS\"", screen);
        Assert.DoesNotContain("VipPage", screen);

        // The VIP page lists the VIP packs with their prices and descriptions.
        Assert.Equal("", TestHost.Do("click VipTab"));
        screen = TestHost.Screen();
        Assert.DoesNotContain("ChipsPage", screen);
        foreach (StoreProduct p in State.VipProducts)
        {
            Assert.Contains(p.Code, screen);
            Assert.Contains("Cost \"$" + p.Price + "\"", screen);
            Assert.Contains(p.Description, screen);
        }
        Assert.Equal("", TestHost.Do("click BuyChips/Close"));

        // The other openers of the start screen, once the store is ready: each opens at once.
        foreach (string opener in new[] { "Games/BuyChips", "Menu/OpenGameMenu|MenuBuyChips", "Menu/OpenGameMenu|MenuBuyVip", "GetVip|BuyVipNow" })
        {
            foreach (string click in opener.Split('|')) Assert.Equal("", TestHost.Do("click " + click));
            AssertPopup("BuyChips", 2);
            bool vip = opener.EndsWith("MenuBuyVip");
            Assert.Equal(vip, TestHost.Shows("VipPage"));
            Assert.Equal(!vip, TestHost.Shows("ChipsPage"));
            Assert.Equal("", TestHost.Do("click BuyChips/Close"));
            Assert.True(TestHost.RunUntil(() => Popup() == ""), TestHost.Screen());
        }

        // The profile's button opens the chips page over the profile, which comes back after.
        OpenOwnProfile();
        Assert.Equal("", TestHost.Do("click Buttons/BuyChips"));
        AssertPopup("BuyChips", 2);
        Assert.True(TestHost.Shows("ChipsPage"));
        Assert.Equal("", TestHost.Do("click BuyChips/Close"));
        AssertPopup("ProfileRoot", 2);
    }

    [Fact]
    public void BuyChips_BuyGoesToTheStore_WhichAnswersUnpaid_NothingIsCredited()
    {
        LoginAsGuest();
        decimal balance = Me.Balance;
        Assert.Equal("", TestHost.Do("click Games/BuyChips"));
        AssertPopup("BuyChips");
        using var log = new ClientLog();

        Assert.Equal("", TestHost.Do("click chips_medium/Buy"));
        Assert.Equal("2", Provider.Instance.InAppManager.productId);
        Assert.True(Provider.Instance.ApplicationManager.closePause);
        Assert.True(TestHost.RunUntil(() => log.Has("OnPurchaseFailed: FAIL. Product: 'chips_medium'")), log.Text);
        Assert.False(Provider.Instance.ApplicationManager.closePause);
        Assert.Equal("BuyChips", Popup());
        Assert.True(TestHost.RunUntil(() => State.ClientLog.Any(e => e.UserId == Me.Id && e.Data.Contains("SEND_TO_STORE") && e.Data.Contains("chips_medium"))), log.Text);
        Assert.DoesNotContain(State.Purchases.Values, p => p.BuyerId == Me.Id);
        Assert.Equal(balance, Me.Balance);
    }

    [Fact]
    public void ChipsShop_FromAFriendsProfile_ListsTheProductsForThatFriend_BuyingGoesToTheStore()
    {
        LoginAsGuest();
        SUser friend = FriendOf(Me);
        OpenFriendsProfile(friend);

        Assert.Equal("", TestHost.Do("click BuyChipsForPlayer"));
        AssertPopup("ChipsShop");
        string screen = TestHost.Screen();
        AssertChipProducts(screen);
        Assert.Contains("Name \"" + friend.Name + "\"", screen);
        Assert.Equal(friend.Id.ToString(), Provider.Instance.InAppManager.playerId);

        using var log = new ClientLog();
        Assert.Equal("", TestHost.Do("click chips_small/Buy"));
        Assert.True(TestHost.RunUntil(() => log.Has("OnPurchaseFailed: FAIL. Product: 'chips_small'")), log.Text);
        Assert.DoesNotContain(State.Purchases.Values, p => p.BuyerId == Me.Id);
    }

    [Fact]
    public void PaidPurchase_ForAFriend_SendsChips_ShowsGiftSent_AndIsValidated()
    {
        LoginAsGuest();
        SUser friend = FriendOf(Me);
        decimal myBalance = Me.Balance, friendBalance = friend.Balance;
        OpenFriendsProfile(friend);
        Assert.Equal("", TestHost.Do("click BuyChipsForPlayer"));
        AssertPopup("ChipsShop");

        StoreStandIn.PurchasesPaid = true;
        try
        {
            Assert.Equal("", TestHost.Do("click chips_large/Buy"));
            // GiftSent waits behind the open shop and shows when the shop is closed.
            Assert.True(TestHost.RunUntil(() => Singleton<PopupViewManager>.Instance.ContainPopup(WindowType.GiftSent)), TestHost.Screen());
            Assert.Equal("", TestHost.Do("click ChipsShop/Close"));
            AssertPopup("GiftSent");
            Assert.True(TestHost.RunUntil(() => State.Purchases.Values.Any(p => p.BuyerId == Me.Id && p.Validated)), TestHost.Screen());
        }
        finally
        {
            StoreStandIn.PurchasesPaid = false;
        }
        PurchaseRecord purchase = State.Purchases.Values.Single(p => p.BuyerId == Me.Id);
        Assert.Equal(friend.Id, purchase.ReceiverId);
        Assert.Equal("3", purchase.ProductId);
        Assert.Equal(friendBalance + 1000000, friend.Balance);
        Assert.Equal(myBalance, Me.Balance);
        Assert.StartsWith("chips_large:", purchase.Details);
        Assert.Equal("android", purchase.Platform);
        Assert.Equal("USD", purchase.Currency);
        Assert.False(string.IsNullOrEmpty(purchase.OrderId));
        // The receiver is cleared after the send, so the next purchase is for the player himself.
        Assert.Equal("", Provider.Instance.InAppManager.playerId);
    }

    // ---------- helpers ----------

    /// <summary>Another player who is the player's buddy on the server, so the profile's buddy page
    /// lists him.</summary>
    static SUser FriendOf(SUser me)
    {
        SUser friend = State.CreateUser("purchase-friend-" + Guid.NewGuid().ToString("N"));
        lock (State.Sync)
        {
            me.BuddyIds.Add(friend.Id);
            friend.BuddyIds.Add(me.Id);
        }
        return friend;
    }

    /// <summary>Own profile → Buddies tab → the friend's profile.</summary>
    static void OpenFriendsProfile(SUser friend)
    {
        OpenOwnProfile();
        Assert.Equal("", TestHost.Do("click Tabs/Buddies"));
        Assert.True(TestHost.RunUntil(() => TestHost.Screen().Contains("Name \"" + friend.Name + "\"")), TestHost.Screen());
        Assert.Equal("", TestHost.Do("click Buddy1/Open"));
        Assert.True(TestHost.RunUntil(() => Popup() == "ProfileRoot" && TestHost.Shows("BuyChipsForPlayer")
            && UnityEngine.Object.FindObjectOfType<OpenChipsShop>().playerId == friend.Id.ToString()), TestHost.Screen());
    }
}

/// <summary>The client's log lines (Debug.Log writes to standard output) while it is alive.</summary>
sealed class ClientLog : IDisposable
{
    readonly TextWriter previous = Console.Out;
    readonly StringWriter lines = new();

    public ClientLog() { Console.SetOut(lines); }

    public string Text { get { lock (lines) return lines.ToString(); } }
    public bool Has(string text) => Text.Contains(text);

    public void Dispose() => Console.SetOut(previous);
}
