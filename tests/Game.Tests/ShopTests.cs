/*
 * Exercises the real-money shop and the starter pack against purchase buttons the test builds,
 * with payment, network reachability and an NTP time server simulated by the test engine. Each
 * test starts with the fixture's `Core` and an inactive menu object. Its private fields are filled
 * by reflection before it is activated, so the shop, the pack and the character store start with
 * test values. Rewards are checked on the settings singleton, and saved purchases are checked by
 * reloading that singleton from disk.
 */
using System;
using System.IO;
using System.Reflection;
using DevToDev;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : EngineTest
{
    /// <summary>
    /// One time server serves all tests. Its port is handed to `TimeManager` in every constructor.
    /// </summary>
    static readonly NtpServer ntp = new NtpServer();
    PlayerGlobalSettings s;
    GameObject noInternet;
    RealMoneyShop shop;
    SLayout panel;
    StarterPack pack;
    CharacterStore store;

    public ShopTests()
    {
        TimeManager.ntpPort = ntp.Port;
        s = PlayerGlobalSettings.Instance;
        Analytics.events.Clear();
        Core();
        var go = Inactive("Menu");
        go.AddComponent<SoulsHandler>().soulsText = go.AddComponent<Text>();
        go.AddComponent<CoinsHandler>().coinsText = go.AddComponent<Text>();
        go.AddComponent<AnalyticsModuleManager>();
        // `noInternet` keeps the popup so tests can check whether it was shown.
        go.AddComponent<GameSettingsMenu>().noInternetPopup = noInternet = Inactive("Popup");
        shop = go.AddComponent<RealMoneyShop>();
        shop.animTime = 0.5f;
        panel = shop.panelS = new GameObject("Panel").AddComponent<SLayout>();
        // The panel rests at y = 10 and is 100 wide, so the slide-out position is 10 + 100 = 110.
        panel.position = new Vector2(0, 10);
        panel.width = 100;

        var menu = go.AddComponent<Ragdoll.Menu.Menu>();
        menu.cardWidth = 10;
        var hero = ScriptableObject.CreateInstance<UnityEngine.UI.Extensions.CharacterStore.CharacterObject>();
        store = menu.store = new GameObject("Store").AddComponent<CharacterStore>();
        store.heroes = new[] { hero };
        store.locks = new[] { new GameObject("Lock") };
        var reward = ScriptableObject.CreateInstance<StarterAsset>();
        // Pairs of private field name and value for the pack's reward.
        Set(reward, "SoulsToBuy", 50, "CoinsToBuy", 500, "premiumDays", 3, "HeroToBuy", hero);
        pack = go.AddComponent<StarterPack>();
        Set(pack, "reward", reward, "menu", menu);
        pack.packButton = new GameObject("Pack").AddComponent<Button>();
        pack.banner = Buy(pack.BuyPack, "pack").gameObject;
        pack.banner.SetActive(false);
        // The menu becomes active only after every reference is set.
        go.SetActive(true);
    }

    static Button Buy(Action<Product> buy, string id)
    {
        var go = new GameObject(id);
        var button = go.AddComponent<Button>();
        var iap = go.AddComponent<IAPButton>();
        // A payout quantity of 100 is what the week purchase adds as souls.
        iap.product = new Product { definition = new ProductDefinition { id = id, payout = new PayoutDefinition { quantity = 100 } }, metadata = new ProductMetadata() };
        iap.onPurchaseComplete += buy;
        // One step lets the new button finish starting up before the test clicks it.
        Engine.Step();
        return button;
    }

    /// <summary>
    /// Takes name/value pairs, so `f` must have an even length with strings at even indexes.
    /// </summary>
    static void Set(object o, params object[] f)
    {
        for (int i = 0; i < f.Length; i += 2)
        {
            o.GetType().GetField((string)f[i], BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, f[i + 1]);
        }
    }

    [Fact]
    public void ShopSlidesInWithClickAndEventOutOnEscape()
    {
        Engine.Step();
        // `CustomMenu` 5 allows the shop to open, while 4 does not, as a later test shows.
        s.CustomMenu = 5;
        shop.OpenShop();
        Engine.Run(0.25f);
        // Halfway through the 0.5 s slide the panel is between its off-screen start and y = 10.
        Assert.InRange(panel.position.y, 30, 90);
        Engine.Run(0.3f);
        Assert.Equal(10, panel.position.y);
        Assert.Equal("click", AudioManager.instance.oneShotSource.oneShots[0].clip.name);
        Assert.Equal("enter_shop", Analytics.events[0].name);

        Engine.Press(KeyCode.Escape);
        Engine.Run(0.6f);
        Assert.False(panel.gameObject.activeSelf);
        // Escape slides the panel back out to 110 and then hides it.
        Assert.Equal(110, panel.position.y);
    }

    [Fact]
    public void PaidWeekGivesSoulsNoAdsAndPremiumSaved()
    {
        var buy = Buy(shop.BuySoulsNoAdsPremiumWeek, "week");
        FakeStore.paid = true;
        // The premium time is checked against the moment of purchase, and 1e-4 days allows for
        // clock rounding.
        var now = DateTime.UtcNow;
        buy.Click();

        // Reloading the settings proves the reward was saved, not just held in memory.
        PlayerGlobalSettings.instance = null;
        s = PlayerGlobalSettings.Instance;
        Assert.Equal((100, true, true), (s.Souls, s.NoAds, s.Premium));
        Assert.InRange(s.PremiumTime, now.AddDays(7 - 1e-4), DateTime.UtcNow.AddDays(7));
        Assert.Equal("week", Analytics.events[0].parameters["product"]);
    }

    [Fact]
    public void ClosedShopUnpaidOfflineAndBoughtPackGiveNothing()
    {
        // An already bought starter pack keeps its button hidden.
        s.IsStarterPurchased = true;
        var buy = Buy(shop.BuySoulsAndNoAds, "souls");
        s.CustomMenu = 4;
        shop.OpenShop();
        // The shop is closed, so the paid-for click gives nothing and logs no event.
        buy.Click();
        Assert.False(panel.gameObject.activeSelf || pack.packButton.gameObject.activeSelf);
        Assert.Empty(Analytics.events);

        s.CustomMenu = 5;
        shop.OpenShop();
        FakeStore.paid = true;
        // With no network, a paid purchase closes the shop, shows the popup and grants nothing.
        Engine.internetReachability = NetworkReachability.NotReachable;
        buy.Click();
        Engine.Run(0.6f);
        Assert.False(panel.gameObject.activeSelf);
        Assert.True(noInternet.activeSelf);
        Assert.Equal((0, false), (s.Souls, s.NoAds));
    }

    [Fact]
    public void PackButtonOpensBannerAndBuyingGivesTheReward()
    {
        Engine.Step();
        pack.packButton.Click();
        // Escape closes the banner.
        Engine.Press(KeyCode.Escape);
        Engine.Step();
        Assert.False(pack.banner.activeSelf);

        pack.packButton.Click();
        s.selectedHero = CharacterStore.HeroType.Witcher;
        FakeStore.paid = true;
        var now = DateTime.UtcNow;
        pack.banner.GetComponent<Button>().Click();
        // Buying gives the reward's 50 souls, 500 coins and three days of premium.
        Assert.Equal((50, 500, true), (s.Souls, s.Coins, s.Premium));
        Assert.InRange(s.PremiumTime, now.AddDays(3 - 1e-4), DateTime.UtcNow.AddDays(3));
        // The bought hero's state is written to its own file in the save folder.
        Assert.Contains("true", File.ReadAllText(Path.Combine(Engine.persistentDataPath, "Man.json")));
        Assert.False(store.locks[0].activeSelf);
        Assert.Equal(-30, store.transform.localPosition.x);
        // After the purchase, both the pack button and the banner are hidden.
        Assert.False(pack.packButton.gameObject.activeSelf || pack.banner.activeSelf);
    }
}
