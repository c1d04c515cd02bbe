/*
 * Tests hero special abilities. The constructor builds one GameSettings in which every GameObject
 * field of its specials gets a particle prefab, pooled three times. Each test then spawns heroes
 * through Hero, drives them with TakeDamage and engine time, and checks health, effect objects and
 * physics state. Effects are found by object name through All.
 */
using System.Linq;
using Ragdoll.HealthSystem;
using UnityEngine;
using Xunit;
using static SpecialType;

public class SpecialsTests : EngineTest
{
    readonly GameSettings.Specials sp;

    public SpecialsTests()
    {
        var s = ScriptableObject.CreateInstance<GameSettings>();
        (sp = s.specials).hammerLiveTime = 1;
        s.layerMask.bodyLayerMask = 1 << 8;
        // The pooler stays inactive until its pools are filled, and it is switched on only after
        // Core receives the settings.
        var pool = Inactive("").AddComponent<ObjectPooler>();
        // Prefab names come from the field names, which is why tests look up effects by names such
        // as witcherShieldPrefab.
        foreach (var f in sp.GetType().GetFields().Where(f => f.FieldType == typeof(GameObject)))
        {
            var p = Engine.Prefab(f.Name);
            p.AddComponent<ParticleSystem>();
            f.SetValue(sp, p);
            pool.pools.Add(new() { prefab = p, size = 3 });
        }
        var w = sp.witcherShieldPrefab;
        w.AddComponent<WitcherShield>().col = w.AddComponent<BoxCollider2D>();
        Core(s); pool.gameObject.SetActive(true);
        new GameObject().AddComponent<InputSelector>();
    }

    static Vector2 V(float x, float y) => new(x, y);

    /// <summary>
    /// Unity's FindObjectsOfType skips inactive objects, so idle pooled copies are not counted.
    /// </summary>
    static Transform[] All(string n) => Object.FindObjectsOfType<Transform>().Where(t => t.name == n).ToArray();

    // A hero at (0, 1); its root is its chest and deathEffect.
    static Health Hero(SpecialType type = 0, float hp = 100)
    {
        // The object is built inactive so that every component is wired before they all wake
        // together on SetActive.
        var g = Inactive("");
        (g.layer, g.transform.position) = (8, Vector3.up);
        g.AddComponent<Ragdoll.Targets.Target>();
        var gp = g.AddComponent<GunPosition>();
        (gp.player = g.AddComponent<Person.Player>()).gunPos = gp;
        gp.gunRB = new GameObject().AddComponent<Rigidbody2D>();
        var h = g.AddComponent<Health>();
        (h.health, h.chestRb, h.deathEffect) = (hp, g.AddComponent<Rigidbody2D>(), g.transform);
        g.AddComponent<SpecialsCon>().specialType = type;
        g.SetActive(true);
        return h;
    }

    [Fact]
    public void DeadpoolHeals()
    {
        (sp.healDeltaTime, sp.hpToHeal) = (1, 5);
        var h = Hero(Deadpool);
        Engine.Run(2.1f);
        // Two heal ticks of 5 fit in 2.1 s, giving 100 + 10, so healing is not capped at the
        // starting health.
        Assert.Equal(110, h.health);
    }

    [Fact]
    public void WonderWomanAndWitcherShields()
    {
        sp.hitsToBlock = 3;
        Health ww = Hero(WonderWoman), w = Hero(Witcher);
        // Select is lazy, so the damage runs while Assert.Equal enumerates it. A shield appears on
        // every third hit, and the count only grows because earlier shields stay active.
        var shields = Enumerable.Range(0, 6).Select(_ => { ww.TakeDamage(1); w.TakeDamage(1); return All("wwShield").Length; });
        Assert.Equal(new[] { 0, 0, 1, 1, 1, 2 }, shields);
        w.specials.witcherShield.col.enabled = false; w.TakeDamage(1);
        Assert.Equal(2, All("witcherShieldPrefab").Length);
    }

    [Fact]
    public void AquamanShieldAbsorbs()
    {
        (sp.shieldHealth, sp.shieldAbsorb) = (20, 75);
        Health h = Hero(Aquaman), dying = Hero(Aquaman, 5);
        Engine.Step();
        h.TakeDamage(20);
        Assert.Equal((95f, V(0, 1)), (h.health, (Vector2)All("shieldHit")[0].position));
        h.TakeDamage(20); h.TakeDamage(20); dying.TakeDamage(20);
        // Two shields are expected to have stopped playing, one for each Aquaman hero.
        Assert.Equal((70f, 2), (h.health, All("shield").Count(t => !t.GetComponent<ParticleSystem>().isPlaying)));
    }

    [Fact]
    public void RickTeleportsToAFreeSpot()
    {
        (sp.cyclesToCheck, sp.rickMoveTime) = (50, 0.5f);
        var level = new GameObject { tag = "levelBounds" }.AddComponent<PolygonCollider2D>();
        (level.enabled, level.points) = (false, new[] { V(-40, -20), V(40, -20), V(0, 30) });
        var wall = new GameObject().AddComponent<BoxCollider2D>();
        wall.size = V(200, 60);
        var h = Hero(Rick);
        // The first hit happens while the wall covers the whole bounds. The second comes after the
        // wall is narrowed to x from -20 to 20.
        h.TakeDamage(1); wall.size = V(40, 60); h.TakeDamage(1);
        Assert.True(h.pl.inputManager.disableControls);
        Engine.Run(0.55f);
        Vector2 spot = h.transform.position, portal = All("portalExpl").Single().position;
        Assert.Equal((spot, false, V(2.3f, 1)), (h.current.gunRB.position, h.pl.inputManager.disableControls, portal));
        // 22.5 to 35 lies outside the wall's half-width of 20 and inside the triangle.
        Assert.InRange(Mathf.Abs(spot.x), 22.5f, 35);
    }

    [Fact]
    public void HarleyHammerHurtsOthersOnly()
    {
        Health me = Hero(), foe = Hero();
        var sprite = me.current.gunRB.gameObject.AddComponent<SpriteRenderer>();
        var ham = Inactive("");
        ham.AddComponent<BoxCollider2D>();
        ham.AddComponent<CollisionEffectsController>().damage = 10;
        var hh = ham.AddComponent<HarleyHammer>();
        (hh.rb, hh.gp, hh.forcePoint, hh.force, hh.timeToAddForce, hh.hitDelay, hh.target) =
            (ham.AddComponent<Rigidbody2D>(), me.current, ham.transform, 1, 1, 0.2f, V(10, 0));
        ham.SetActive(true); Engine.Run(0.4f);
        // While the hammer flies, the owner's gun sprite is hidden, and the hammer moves toward
        // the target at positive x.
        Assert.Equal((false, true), (sprite.enabled, hh.rb.velocity.x > 0));
        foreach (var hit in new[] { foe.gameObject, me.gameObject, new GameObject() })
        {
            ham.SetActive(true); ham.SendMessage("OnCollisionEnter2D", new Collision2D(hit, V(5, 1))); Engine.Run(0.15f);
        }
        // The foe loses the hammer's 10 damage and the thrower keeps full health.
        Assert.Equal((90f, 100f, 2, true, 0f), (foe.health, me.health, All("harleyHit").Length, sprite.enabled, hh.rb.velocity.x));
        Assert.Equal(V(5, 1), (Vector2)All("harleyGround")[0].position);
    }
}
