/*
 * Checks the achievements menu end to end. Open resets the core, the recorded analytics events and
 * the PlayFab user data, builds a menu with the list and its helpers, gives the list the infos, a
 * prefab whose public fields Wire fills with components, and an image table, then runs one engine
 * step and returns the panels found under the menu. Each fact reads those panels' texts, sprites,
 * fills and buttons, or clicks the buttons and checks coins, souls, saved data and logged events.
 */
using System;
using System.Linq;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Dtd = DevToDev.Analytics;

public class AchievementsTests : EngineTest
{
    /// <summary>
    /// Four distinct sprites let the assertions tell the locked image and each tier's image apart
    /// by reference.
    /// </summary>
    readonly Sprite L = new(), S1 = new(), S2 = new(), S3 = new();

    static GameObject Go(GameObject p) => new GameObject("x") { transform = { parent = p.transform } };

    static T C<T>(GameObject p) where T : Component, new() => Go(p).AddComponent<T>();

    /// <summary>A component per public field, each on its own object and parent.</summary>
    static object Wire(object o, GameObject p)
    {
        // Every public field must be a component type with a parameterless constructor, or a
        // struct whose public fields keep the same rule. A struct is wired on a fresh boxed
        // instance and then stored back whole. Any other type makes MakeGenericMethod throw,
        // because AddComponent's constraints are not met.
        foreach (var f in o.GetType().GetFields())
        {
            f.SetValue(o, f.FieldType.IsValueType ? Wire(Activator.CreateInstance(f.FieldType), p)
                : typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(f.FieldType).Invoke(Go(Go(p)), null));
        }
        return o;
    }

    /// <summary>
    /// Tiers need 10, 30 and 60 points, and claimed marks the first that many tiers as claimed.
    /// Info(25) reaches tier 1 only; Info(25, 1) also has tier 1 claimed and offers claim more.
    /// </summary>
    static AchievementInfo Info(int points, int claimed = 0) => new()
    {
        index = 3, nameToDisplay = "K", description = "W", t1Pts = 10, t2Pts = 30, t3Pts = 60, currentPoints = points,
        t1coins = 100, t2coins = 200, t3coins = 300, t1souls = 1, t2souls = 2, t3souls = 3, t1got = points >= 10, t2got = points >= 30,
        t1claimed = claimed > 0, t2claimed = claimed > 1, t3claimed = claimed > 2, t1more = claimed > 0
    };

    static T[] Of<T>(AchievementConstruct p, Func<AchievementTierPanel, T> f) => new[] { f(p.tier1), f(p.tier2), f(p.tier3) };

    AchievementConstruct[] Open(params AchievementInfo[] infos)
    {
        Core();
        Dtd.events.Clear();
        PlayFabClientAPI.userData.Clear();
        GameObject prefab = Engine.Prefab("Panel"), menu = new GameObject("Menu");
        (_, _, _) = (C<PlayFabStats>(menu), C<AdsModel>(menu), C<AnalyticsModuleManager>(menu));
        var list = C<AchievementsList>(menu);
        (list.infos, list.content) = (infos, menu.transform);
        list.panelPrefab = (AchievementConstruct)Wire(prefab.AddComponent<AchievementConstruct>(), prefab);
        (list.coinsHandler, list.soulsHandler) = (C<CoinsHandler>(menu), C<SoulsHandler>(menu));
        (list.coinsHandler.coinsText, list.soulsHandler.soulsText) = (C<Text>(menu), C<Text>(menu));
        list.images = ScriptableObject.CreateInstance<AchievementImages>();
        // The first entry's index 2 matches no info. The tests expect the second entry's sprites,
        // so the entry is chosen by its index field, not by its position.
        list.images.data = new ImageData[] { new() { index = 2 }, new() { index = 3, lockedImage = L, tier1Image = S1, tier2Image = S2, tier3Image = S3 } };
        Engine.Step();
        return menu.GetComponentsInChildren<AchievementConstruct>();
    }

    [Fact]
    public void EachAchievementGetsItsPanel()
    {
        AchievementConstruct a = Open(Info(25))[0];
        Assert.Equal(("K", "W", L), (a.achName.text, a.description.text, a.icon.sprite));
        Assert.Equal(new[] { (S1, false, true), (S2, true, false), (S3, true, false) },
            Of(a, t => (t.tierIcon.sprite, t.disabledBlock.enabled, t.claimButton.interactable)));
        // With 25 points: tier 1 shows 10/10 and fill 1; tier 2 counts 25 - 10 = 15 of 20 = 0.75;
        // tier 3 gives 25 - 30, clamped to 0 of 30.
        Assert.Equal(new[] { ("100 1 10/10", 1), ("200 2 15/20", 0.75f), ("300 3 0/30", 0) },
            Of(a, t => (t.coinPrize.text + " " + t.soulsPrize.text + " " + t.totalPts.text, t.progress.fillAmount)));
    }

    [Fact]
    public void ClaimPaysTheTierOnceAndOffersClaimMore()
    {
        AchievementConstruct p = Open(Info(25))[0];
        // Stopping the animation first means isPlaying later proves that the claim started it.
        p.claim.Stop();
        p.tier1.claimButton.Click();
        p.tier1.claimButton.Click();
        Engine.Run(1.5f);
        Assert.Equal(("100", "1"), (p.coinsHandler.coinsText.text, p.soulsHandler.soulsText.text));
        Assert.Equal("addRewardForAchievement", AudioManager.instance.oneShotSource.oneShots.Last().clip.name);
        Assert.True(p.claim.isPlaying);
        Assert.Contains("\"t1claimed\":true", PlayFabClientAPI.userData["achievements"]);
        // The logged parameters are the achievement's index 3 and the claimed tier 1.
        Assert.Equal(new object[] { 3, 1 }, Dtd.events.Single().parameters.Values);
        Assert.Equal((S1, true), (p.icon.sprite, p.tier1.claimMoreBut.isActiveAndEnabled));
    }

    [Fact]
    public void ClaimMorePaysOnceMoreAfterTheVideo()
    {
        AchievementConstruct p = Open(Info(25, 1))[0];
        p.tier1.claimMoreBut.Click();
        p.tier1.claimMoreBut.Click();
        Assert.Equal((100, 1), (PlayerGlobalSettings.Instance.Coins, PlayerGlobalSettings.Instance.Souls));
        Assert.False(p.tier1.claimMoreBut.isActiveAndEnabled);
        Assert.Equal("achievement_claim_more", Dtd.events.Single().name);
    }

    [Fact]
    public void ProgressIsClampedToEachTier()
    {
        AchievementConstruct[] p = Open(Info(0), Info(100));
        // Info(100) clamps each tier to its span: 100 - 30 = 70 becomes 20/20, and 100 - 60 = 40
        // becomes 30/30.
        Assert.Equal(new[] { "0/10", "0/20", "0/30", "10/10", "20/20", "30/30" }, p.SelectMany(x => Of(x, t => t.totalPts.text)));
    }

    [Fact]
    public void MainImageAndPercentFollowClaimedTiers()
    {
        AchievementConstruct[] p = Open(Info(25), Info(25, 1), Info(25, 2), Info(25, 3));
        Assert.Equal(new[] { L, S1, S2, S3 }, p.Select(x => x.icon.sprite));
        // The expected percent is points over the next unclaimed tier's total and is not clamped:
        // 25/10 = 2.5 with none claimed, then 25/30 and 25/60, and 1 once all three are claimed.
        Assert.Equal(new[] { 2.5f, 25f / 30, 25f / 60, 1 }, p.Select(x => x.GetPercent()));
    }
}
