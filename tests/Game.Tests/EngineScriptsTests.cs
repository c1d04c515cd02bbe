/*
 * Drives single gameplay scripts (movers, lights, texture scrolling, star materials, lifetimes,
 * positioning and icons) by stepping the test engine in fixed time steps. It then checks
 * positions, colours and offsets against ranges that follow from the values each test sets. Every
 * script is added to an inactive object and configured before that object is activated, so its
 * startup code sees the test's values.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EngineScriptsTests : EngineTest
{
    /// <summary>
    /// Builds an inactive mover. Every mover made here shares a back speed of -2 and a stop point
    /// at 2.1.
    /// </summary>
    static GameObject Mover(Mover.MoveAxis axis, float speed, float delay = 0, bool stopAtPos = false)
    {
        GameObject go = Inactive("Mover");
        Mover mover = go.AddComponent<Mover>();
        (mover.axis, mover.Speed, mover.delay, mover.stopAtPos) = (axis, speed, delay, stopAtPos);
        (mover.backSpeed, mover.stopPoint) = (-2, 2.1f);
        return go;
    }

    [Fact]
    public void MoverWaitsForDelayThenMovesAlongItsOwnAxis()
    {
        // `global::` is needed because the helper method `Mover` hides the type of the same name
        // inside this class.
        GameObject go = Mover(global::Mover.MoveAxis.vert, 2, delay: 1);
        // A 90° turn about z points the object's up axis along -x, so "vertical" motion shows up
        // as negative x.
        go.transform.rotation = Quaternion.Euler(0, 0, 90);
        go.SetActive(true);

        // During the one-second delay the object stays at the origin.
        Engine.Run(0.9f, 0.1f);
        Assert.Equal(Vector3.zero, go.transform.position);
        Engine.Run(1f, 0.1f);
        // About one second of movement at speed 2 lands near x = -2. The range leaves room for
        // where the delay ends between 0.1 s steps.
        Assert.InRange(go.transform.position.x, -2.05f, -1.75f);
        Assert.Equal(0, go.transform.position.y, 3);
    }

    [Fact]
    public void MoverGoesToStopPointAndBackAgain()
    {
        // At speed 4 and 0.1 s steps the mover passes the 2.1 stop point after about half a
        // second.
        GameObject go = Mover(global::Mover.MoveAxis.hor, 4, stopAtPos: true);
        go.SetActive(true);

        float maxX = 0;
        for (int i = 0; i < 20; i++)
        {
            Engine.Step(0.1f);
            maxX = Mathf.Max(maxX, go.transform.position.x);
        }
        // The peak lies just past the stop point because of the 0.4 step size.
        Assert.InRange(maxX, 2f, 2.5f);
        // After two seconds it has come back toward the origin at the back speed of 2.
        Assert.InRange(go.transform.position.x, 0f, 1.5f);
        Engine.Run(1.5f, 0.1f);
        // The test expects it to be heading out again later.
        Assert.InRange(go.transform.position.x, 0.1f, 2.5f);
    }

    [Fact]
    public void LightsSwayRiseAndRestartPastMaxY()
    {
        GameObject go = Inactive("Light");
        go.AddComponent<SpriteRenderer>();
        LightsRotation lights = go.AddComponent<LightsRotation>();
        // The curve is flat at 1, so the sway is simply `curveMod` times 1.
        lights.rotCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(100, 1));
        (lights.timeMod, lights.curveMod, lights.horCurveMod, lights.verSpeed, lights.maxY) = (1, 90, 3, 1, 100);
        go.SetActive(true);

        Engine.Run(2.5f, 0.1f);
        // A rotation of 90 turns `up` to (-1, 0).
        Assert.Equal(-1, go.transform.up.x, 3);
        Assert.InRange(go.transform.position.x, 1f, 5f);
        Assert.InRange(go.GetComponent<SpriteRenderer>().color.a, 0.3f, 0.8f);

        (lights.curveMod, lights.horCurveMod, lights.maxY) = (0, 0, 0.5f);
        go.transform.position = new Vector3(0, 0.4f, 0);
        Engine.Run(0.2f, 0.1f);
        // Passing `maxY` puts the light back at y = 0.
        Assert.Equal(0, go.transform.position.y, 3);
        Assert.InRange(go.transform.localScale.x, 0.5f, 1f);
    }

    [Fact]
    public void TextureOffsetScrollsItsOwnMaterialAndResetsWhenDisabled()
    {
        var shared = new Material(Shader.Find("Sprites/Default"));
        GameObject go = Inactive("Scroll");
        MeshLike renderer = go.AddComponent<MeshLike>();
        renderer.sharedMaterial = shared;
        TextureOffset scroll = go.AddComponent<TextureOffset>();
        // Speed 0.5 over two seconds gives an offset of 0.5 × 2 = 1.
        scroll.speed = 0.5f;
        go.SetActive(true);

        Engine.Run(2f, 0.1f);
        Assert.Equal(1f, renderer.material.GetTextureOffset("_MainTex").x, 3);
        // The scroll is applied to the renderer's own material copy, so the shared material keeps
        // a zero offset.
        Assert.Equal(Vector2.zero, shared.GetTextureOffset("_MainTex"));
        scroll.enabled = false;
        // Disabling the script resets the offset straight away, with no engine step.
        Assert.Equal(Vector2.zero, renderer.material.GetTextureOffset("_MainTex"));
    }

    /// <summary>
    /// An empty `Renderer` subclass that lets the test attach a renderer and set its
    /// `sharedMaterial`.
    /// </summary>
    class MeshLike : Renderer
    {
    }

    [Fact]
    public void StarsFollowTheCurveAfterTheirDelayAndTurnWhiteWhenDisabled()
    {
        var early = new Material(Shader.Find("Stars"));
        var late = new Material(Shader.Find("Stars"));
        GameObject go = Inactive("Stars");
        StarsMaterialAnimator stars = go.AddComponent<StarsMaterialAnimator>();
        stars.mat = new[] { early, late };
        // The linear curve rises from 0 to 1 over ten seconds, so alpha equals elapsed time
        // divided by ten.
        stars.curve = AnimationCurve.Linear(0, 0, 10, 1);
        (stars.timeMod, stars.delay) = (new[] { 1f, 1f }, new[] { 0f, 5f });
        go.SetActive(true);

        // With no delay, the first material is at 3 s / 10 = 0.3 alpha. The second material's 5 s
        // delay has not passed yet, and it stays fully white.
        Engine.Run(3f, 0.1f);
        Assert.Equal(0.3f, early.color.a, 2);
        Assert.Equal(1f, late.color.a);
        go.SetActive(false);
        // Disabling restores full alpha on the materials.
        Assert.Equal(1f, early.color.a);
    }

    [Fact]
    public void LifeTimeSwitchesOffAfterItsTimeCountedFromEachEnable()
    {
        GameObject go = Inactive("Effect");
        go.AddComponent<LifeTime>();
        go.SetActive(true);

        // The object survives four seconds and is then toggled off and on, which restarts its
        // timer.
        Engine.Run(4f, 0.1f);
        go.SetActive(false);
        go.SetActive(true);
        Engine.Run(4f, 0.1f);
        // Another four seconds would have ended the lifetime if it counted from the first enable.
        Assert.True(go.activeSelf);
        Engine.Run(1.2f, 0.1f);
        // The switch-off comes between 4 and 5.2 seconds after the last enable.
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void CharacterTakesTheLogosXAtStart()
    {
        var logo = Add<RectTransform>("Logo");
        logo.position = new Vector3(3, 7, 0);
        GameObject go = Inactive("Character");
        go.transform.position = new Vector3(-1, 2, 5);
        go.AddComponent<CharacterPosition>().logo = logo;
        go.SetActive(true);

        Engine.Step();
        // Only x is copied from the logo (3). The object keeps its own y of 2 and z of 5.
        Assert.Equal(new Vector3(3, 2, 5), go.transform.position);
    }

    [Fact]
    public void AchievementIconPutsTheSpriteOnEveryImageAndTheName()
    {
        var icon = Add<AchievementIcon>("Icon");
        icon.images = new[] { Add<Image>("A"), Add<Image>("B") };
        icon.text = Add<Text>("Name");
        var sprite = new Sprite { name = "gold" };

        icon.SetImage(sprite, "Sharpshooter");
        // Every image in the array gets the very same sprite instance.
        Assert.All(icon.images, i => Assert.Same(sprite, i.sprite));
        Assert.Equal("Sharpshooter", icon.text.text);
    }
}
