/*
 * Drives the arena from boot to result. Arena boots the game, registers a scene whose builder
 * makes the level and a roulette manager and keeps its MultiplayerManager, then loads the scene
 * and runs one frame. Offline, online and room-leaving facts then advance the clock, send
 * simulated Photon RPCs and room events, and read the counter, panels, sounds and scene. Two
 * further facts build a camera rig and a mark by hand.
 */
using System.Linq;
using ArtificialIntelligence;
using Cinemachine;
using Photon.Pun;
using Photon.Realtime;
using Ragdoll.HealthSystem;
using Ragdoll.Roulette;
using Ragdoll.Settings;
using Ragdoll.Targets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ArenaTests : EngineTest
{
    MultiplayerManager manager;
    /// <summary>
    /// Gains "start" each time the startSpawn message is heard, so an empty string shows the game
    /// has not begun.
    /// </summary>
    string said = "";

    /// <summary>The start's boot objects, and its arena built as the scene of that name.</summary>
    void Arena(string scene, bool showPing = false, bool skip = false)
    {
        Program.Boot();
        GlobalController.instance.gameSettings.showPing = showPing;
        // The listener is registered before the scene loads, so a start sent during the first
        // frame is still caught.
        Messenger.AddListener("startSpawn", () => said += "start");
        Engine.AddScene(scene, () =>
        {
            Program.Level();
            Add<RouletteModManager>("Roulette");
            manager = Object.FindObjectOfType<MultiplayerManager>();
            // Set inside the builder, so it is in place before the Engine.Step below runs the
            // scene.
            manager.skipCounter = skip;
        });
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    static GameObject Local => Person.Player.LocalPlayerInstance;

    [Fact]
    public void OfflineTheHeroComesAtLeftTheBotAtItsPointAndTheCountStartsTheGame()
    {
        // The bot flag chooses the offline match against the bot.
        StaticSettings.IsThisGameThisBot = true;
        Arena("Level1");
        Assert.Equal(new Vector3(5, 0, 0), Object.FindObjectOfType<Bot>().transform.position);
        Assert.Equal(new Vector3(-5, 0, 0), Local.transform.position);
        Assert.Same(Local.GetComponent<Person.Player>(), Object.FindObjectOfType<InputSelector>().pl);
        Assert.Equal(1, DailyQuestData.Instance.statistics["charPlayed:Man"]);
        // The count drops one a second: "1" after 2.05 s, with input still blocked; the game
        // starts during the next second, and the blocker goes away.
        Assert.Equal("3", manager.counter.text);
        Engine.Run(2.05f);
        Assert.Equal("1", manager.counter.text);
        Assert.True(manager.inputBlocker.activeSelf);
        Assert.False(StaticSettings.IsGameStarted);
        Engine.Run(1f);
        Assert.True(StaticSettings.IsGameStarted);
        Assert.False(manager.inputBlocker.activeSelf);
        Assert.Equal("start", said);
        Assert.Equal(4, AudioManager.instance.oneShotSource.oneShots.Count);
        Assert.Equal(new long[] { 0, 100, 100, 100 }, Android.Vibrator.patterns.Last());
    }

    [Fact]
    public void TheTutorialStartsWithTenHealthAndSkipCounterStartsAtOnce()
    {
        // With skipCounter set, the start is heard after the first frame without the clock being
        // run.
        Arena("Tutorial_3.2", skip: true);
        Assert.Equal(10, Local.GetComponent<Health>().health);
        Assert.Equal("start", said);
    }

    [Fact]
    public void OnlineBothLoadThenTheMasterStartsTheGameForBoth()
    {
        // A remote room opened first is the one JoinRandomRoom joins. The remote side then owns
        // the start: neither its Loaded RPC nor waiting 3.1 s begins the game, only its StartGame
        // RPC.
        PhotonServer.OpenRemoteRoom();
        PhotonNetwork.ConnectUsingSettings();
        PhotonNetwork.JoinRandomRoom();
        Arena("PvP1", showPing: true);
        Assert.True(manager.ping.gameObject.activeSelf);
        Engine.Run(4f);
        Assert.Equal("", said);
        PhotonServer.Rpc(manager.photonView, "Loaded", 1);
        Engine.Run(3.1f);
        Assert.Equal("", said);
        PhotonServer.Rpc(manager.photonView, "StartGame");
        Engine.Step();
        Assert.Equal("start", said);
        Assert.True(RouletteModManager.instance.playingWithPeople);
    }

    [Fact]
    public void TheOpponentLeavingWinsLeavingTheRoomLosesAndADisconnectGoesToMenu()
    {
        PhotonNetwork.ConnectUsingSettings();
        // Here the local player creates the room before the remote one joins it.
        PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = 2 }, null);
        Player other = PhotonServer.JoinRemote();
        Arena("PvP1");
        Assert.Equal(new Vector3(-5, 0, 0), Local.transform.position);
        PhotonServer.LeaveRemote(other);
        Engine.Step();
        Assert.True(manager.results.winPanel.activeSelf && manager.results.gameOver);

        // gameOver is cleared so that leaving the room can show a second result, the lose panel.
        manager.results.gameOver = false;
        PhotonNetwork.LeaveRoom();
        Engine.Step();
        Assert.True(manager.results.losePanel.activeSelf);
        // A slowed time scale shows that the disconnect restores it to 1. A further step is needed
        // before the Menu scene is active.
        Time.timeScale = 0.2f;
        PhotonNetwork.Disconnect();
        Engine.Step();
        Assert.Equal(1, Time.timeScale);
        Engine.Step();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheCameraFramesThePlayersOnceAllTargetsAreThere()
    {
        Engine.SetScreen(1000, 500);
        Program.Boot();
        var local = (GameObject)Object.Instantiate(Resources.Load("Man"));
        Person.Player.LocalPlayerInstance = local;
        var other = (GameObject)Object.Instantiate(Resources.Load("Bot"));
        other.transform.position = new Vector3(6, 0, 0);
        Add<Managers.HealthDamageManager>("Damage");
        var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        // The group and the camera are built inactive, so each component's Awake and OnEnable run
        // only at SetActive(true), after its settings are filled in.
        GameObject group = Inactive("Group");
        group.AddComponent<CinemachineTargetGroup>();
        var setup = group.AddComponent<CameraGroupSetup>();
        (setup.localPlayerWeight, setup.addAllPlayers, setup.checkDistance, setup.distance) = (2, false, true, 10);
        group.SetActive(true);
        GameObject cam = Inactive("Virtual");
        var vcam = cam.AddComponent<CinemachineVirtualCamera>();
        vcam.m_Follow = group.transform;
        CinemachineFramingTransposer framing = vcam.AddCinemachineComponent<CinemachineFramingTransposer>();
        var size = cam.AddComponent<CameraSize>();
        (size.cam, size.levelWidth, size.minMaxDelta) = (vcam, 40, 1);
        cam.AddComponent<CinemachineSmoothZoom>().lerpSpeed = 0.5f;
        var changer = cam.AddComponent<CameraSizeChanger>();
        (changer.iPadRatio, changer.otherSize) = (1.5f, 8);
        var look = cam.AddComponent<CinemachineLookDown>();
        (look.yToCheck, look.maxDownOffset, look.lerpSpeed) = (-3, 4, 1);
        cam.SetActive(true);
        Assert.Equal(20, framing.m_MaximumOrthoSize);
        Assert.Equal(9, framing.m_MinimumOrthoSize);

        Engine.Step();
        // The 1000×500 screen has a ratio of 2, not iPadRatio 1.5, and the expected size 8 is
        // changer.otherSize.
        Assert.Equal(8, vcam.m_Lens.OrthographicSize);
        Engine.Run(0.5f);
        var targets = group.GetComponent<CinemachineTargetGroup>().m_Targets;
        Assert.Equal(2, targets.Length);
        Assert.Equal(2, targets.Single(t => t.target == local.transform).weight);
        Assert.Equal(2, camera.transform.position.x, 3);
        Assert.Equal(9, camera.orthographicSize, 2);
        other.transform.position = new Vector3(20, 0, 0);
        local.transform.position = new Vector3(0, -5, 0);
        Engine.Run(0.5f);
        // With the bot moved to x 20, beyond distance 10 from the hero, one target is left. The
        // expected y of -9 is the hero's -5 lowered by maxDownOffset 4.
        Assert.Single(group.GetComponent<CinemachineTargetGroup>().m_Targets);
        Assert.Equal(-9, camera.transform.position.y, 3);

        cam.AddComponent<CinemachineImpulseSource>();
        cam.AddComponent<EndGameCamShake>();
        Engine.Step();
        // The end-game shake moves the camera off its framed height for a time; after half a
        // second it is back at -9.
        Assert.NotEqual(-9, camera.transform.position.y, 3);
        Engine.Run(0.5f);
        Assert.Equal(-9, camera.transform.position.y, 3);
    }

    [Fact]
    public void MarkSitsAboveItsTargetAndContactsSetTheSideAndWalkableFlags()
    {
        var settings = Asset<GameSettings>();
        // walkableLayer is a bit mask, so 1 << 8 selects layer 8, the layer of the Ground object
        // below.
        settings.layerMask.walkableLayer = 1 << 8;
        Core(settings);
        Transform target = Add<Transform>("Target");
        target.position = new Vector3(2, 3, 0);
        GameObject go = Inactive("Mark");
        go.AddComponent<SpriteRenderer>();
        Mark mark = go.AddComponent<Mark>();
        (mark.target, mark.yOffset) = (target, -2);
        go.SetActive(true);
        Engine.Step();
        Assert.Equal(new Vector3(2, 1.7f, 0), go.transform.position);
        // An up axis with y of -1 means the mark is turned upside down about z.
        Assert.Equal(-1, go.transform.up.y, 3);
        var red = new Sprite();
        mark.SetColor(red);
        Assert.Same(red, go.GetComponent<SpriteRenderer>().sprite);

        ChildCollision child = Add<ChildCollision>("Foot");
        var side = new GameObject("Side") { tag = "platSide" };
        var ground = new GameObject("Ground") { layer = 8 };
        child.SendMessage("OnCollisionEnter2D", new Collision2D(side, Vector2.zero));
        child.SendMessage("OnCollisionEnter2D", new Collision2D(ground, Vector2.zero));
        Assert.True(child.touchSide && child.touchWalkable);
        child.SendMessage("OnCollisionExit2D", new Collision2D(ground, Vector2.zero));
        // Leaving the ground clears only the walkable flag and the stored collision; the side flag
        // stays set because no exit from the side was sent.
        Assert.True(child.touchSide && !child.touchWalkable && child.collision == null);
    }
}
