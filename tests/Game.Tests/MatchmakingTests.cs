/*
 * Drives the menu's match flow through the test engine and the `PhotonServer` test hooks. The
 * hooks stand in for remote players and rooms, and send remote procedure calls as if those players
 * had sent them. The tests cover a bot match, online room creation and joining, the fallback to a
 * bot when nobody joins within the wait, timeouts, back buttons and leaving rooms, and the bomb
 * spawner, which only the room's master drives. The finders look up live objects on every access,
 * so a launcher that was destroyed and replaced shows up as the new object.
 */
using System.Linq;
using Newtonsoft.Json;
using Photon.Pun;
using Photon.Realtime;
using Ragdoll.Settings;
using Ragdoll.Upgrades;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI.Extensions.Managers;
using Xunit;

public class MatchmakingTests : EngineTest
{
    /// <summary>
    /// These are properties, so each access looks the object up again rather than caching one.
    /// </summary>
    static LevelManager levels => Object.FindObjectOfType<LevelManager>();
    static Launcher launcher => Object.FindObjectOfType<Launcher>();
    static AvatarManager avatars => Object.FindObjectOfType<AvatarManager>();

    /// <summary>The start's menu, loaded through its boot object.</summary>
    static void Menu()
    {
        Program.Boot();
        // Five seconds is the wait for an opponent before a bot match starts, as the timeout test
        // shows.
        GlobalController.instance.gameSettings.timeToLoadSingle = 5;
        SceneManager.LoadScene("Menu");
        Engine.Step();
    }

    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void PlayWithABotSetsUpgradesAndLoadsTheLevelAfterTheDelay()
    {
        Menu();
        UpgradesData.Instance.localPlayer = new UpgradesList { health = 3, damage = 2 };
        // Mode 1 plays against a bot.
        levels.PlayGame(1);
        Assert.True(StaticSettings.IsThisGameThisBot);
        // The bot gets the local player's upgrades.
        Assert.Equal(3, UpgradesData.Instance.otherPlayer.health);
        Engine.Run(0.9f);
        // The level loads after a delay of about one second, so at 0.9 s the menu is still active.
        Assert.Equal("Menu", Scene);
        Engine.Run(0.2f);
        Assert.Equal("Level1", Scene);
    }

    [Fact]
    public void PlayOnlineCreatesARoomAndTheOpponentsUpgradesLoadTheArena()
    {
        Menu();
        PlayerGlobalSettings.Instance.LoadSelectedCharacter();
        // Mode 2 goes online. With no remote room open, the player creates a room and is its
        // master.
        levels.PlayGame(2);
        Engine.Run(0.1f);
        Assert.Equal("1", PhotonNetwork.GameVersion);
        Assert.True(PhotonNetwork.InRoom && PhotonNetwork.IsMasterClient);
        // The first avatar slot shows the local player's hero.
        Assert.Equal("Man", avatars.avatars[0].text);

        Player other = PhotonServer.JoinRemote();
        // A new player joining makes the master send its upgrades to the others.
        Assert.Equal("SetUpgradeSettings", PhotonServer.ReceivedByOthers.Last().MethodName);
        PhotonServer.Rpc(PhotonView.Get(avatars), "SetAvatar", other.ActorNumber, "Witcher");
        string json = JsonConvert.SerializeObject(new UpgradesList { damage = 9 });
        PhotonServer.Rpc(launcher.GetComponent<PhotonView>(), "SetUpgradeSettings", json, other.ActorNumber);
        Engine.Run(0.1f);
        Assert.Equal("Witcher", avatars.avatars[1].text);
        Assert.Equal(9, UpgradesData.Instance.otherPlayer.damage);
        // With the opponent's data in, the room closes to further players, and the level follows
        // about a second later.
        Assert.False(PhotonNetwork.CurrentRoom.IsOpen);
        Engine.Run(1.1f);
        Assert.Equal("Level1", Scene);
    }

    [Fact]
    public void NobodyWithinTheWaitStartsABotMatchWithARandomBot()
    {
        Menu();
        levels.PlayGame(2);
        Engine.Run(0.1f);
        // This room opens only after the player already sits in its own room, so it is never
        // joined.
        PhotonServer.OpenRemoteRoom();
        // The five-second wait set in `Menu` runs out with nobody else in the room.
        Engine.Run(5f);
        Assert.False(PhotonNetwork.IsConnected);
        Assert.True(StaticSettings.IsThisGameThisBot && PlayerGlobalSettings.Instance.isFromPvp);
        Assert.NotNull(BotSkinManager.GetBotObject().currentBot);
        Engine.Run(1.1f);
        Assert.Equal("Level1", Scene);
    }

    [Fact]
    public void ATimeoutOrBackWhileOfflineGoesBackToTheMenu()
    {
        Menu();
        levels.PlayGame(2);
        Engine.Run(0.1f);
        Launcher second = launcher;
        PhotonServer.TimeOut();
        // A timeout replaces the launcher with a new one.
        Engine.Run(0.05f);
        Assert.True(second == null && launcher != null);

        Launcher offline = launcher;
        // The back button on the offline launcher removes it within one step.
        offline.BackButton();
        Engine.Step();
        Assert.True(offline == null);
    }

    [Fact]
    public void AWaitingRoomIsLeftWhenItsMasterGoesOrFollowedIntoItsLevel()
    {
        Menu();
        // Two remote rooms already exist, so the player joins one as a non-master.
        Player other = PhotonServer.OpenRemoteRoom(), master = PhotonServer.OpenRemoteRoom();
        levels.PlayGame(2);
        Engine.Run(0.1f);
        Assert.False(PhotonNetwork.IsMasterClient);
        Assert.True(avatars.avatars[0].gameObject.activeSelf);
        Room room = PhotonNetwork.CurrentRoom;
        PhotonServer.LeaveRemote(other);
        Engine.Step();
        // When that room's master leaves, the room closes and the second avatar slot is hidden.
        Assert.False(room.IsOpen);
        Assert.False(avatars.avatars[0].gameObject.activeSelf);
        Engine.Run(0.1f);
        // The player then moves on to a different room.
        Assert.NotSame(room, PhotonNetwork.CurrentRoom);

        PhotonServer.Rpc(launcher.GetComponent<PhotonView>(), "SetUpgradeSettings", "{}", master.ActorNumber);
        Engine.Run(1.1f);
        // A non-master receiving upgrades does not load the level by itself and waits for the
        // master.
        Assert.Equal("Menu", Scene);
        PhotonServer.LoadLevel("Level1");
        Engine.Run(0.1f);
        // Once the master loads the level, the local player is placed at (5, 0, 0).
        Assert.Equal(new Vector3(5, 0, 0), Person.Player.LocalPlayerInstance.transform.position);
    }

    [Fact]
    public void LauncherBackFromPvpLeavesTheRoomOrConnectsAtOnce()
    {
        Menu();
        levels.PlayGame(2);
        Engine.Run(0.1f);
        Room room = PhotonNetwork.CurrentRoom;
        // Reloading the menu while still in a room leaves that room and joins another one.
        SceneManager.LoadScene("Menu");
        Engine.Run(0.15f);
        Assert.True(PhotonNetwork.InRoom);
        Assert.NotSame(room, PhotonNetwork.CurrentRoom);

        PhotonNetwork.Disconnect();
        // Returning from a match while disconnected makes the menu connect and join straight away.
        PlayerGlobalSettings.Instance.isFromPvp = true;
        SceneManager.LoadScene("Menu");
        Engine.Run(0.1f);
        Assert.True(PhotonNetwork.InRoom);
        Launcher first = launcher;
        first.BackButton();
        Engine.Run(0.1f);
        // The back button replaces the launcher and disconnects.
        Assert.True(first == null && launcher != null);
        Assert.False(PhotonNetwork.IsConnected);
    }

    /// <summary>
    /// Builds a spawner at x = 10 with a pool of `bombs` copies. It waits one second, then spawns
    /// every half second inside a 4 × 2 box centred 5 above the spawner.
    /// </summary>
    EndBombsSpawner Spawner(int bombs)
    {
        GameObject bomb = Engine.Prefab("Bomb");
        bomb.AddComponent<Rigidbody2D>();
        GameObject pool = Inactive("Pool");
        pool.AddComponent<ObjectPooler>().pools.Add(new ObjectPooler.Pool { prefab = bomb, size = bombs });
        pool.SetActive(true);
        GameObject go = Inactive("Bombs");
        go.transform.position = new Vector3(10, 0, 0);
        go.AddComponent<PhotonView>();
        EndBombsSpawner spawner = go.AddComponent<EndBombsSpawner>();
        spawner.bombPrefab = bomb;
        spawner.delay = 1;
        spawner.spawnDelay = 0.5f;
        spawner.spawnStart = new Vector2(0, 5);
        spawner.spawnSize = new Vector2(4, 2);
        spawner.maxXForce = 0.5f;
        go.SetActive(true);
        return spawner;
    }

    /// <summary>
    /// `FindObjectsOfType` skips inactive objects, so this counts only bombs taken from the pool
    /// and activated.
    /// </summary>
    static Rigidbody2D[] Fallen() => Object.FindObjectsOfType<Rigidbody2D>();

    [Fact]
    public void BombsFallInTheBoxOneEachDelayUntilThePoolRunsDry()
    {
        Spawner(3);
        Engine.Run(0.95f, 0.05f);
        // Nothing spawns before the one-second delay.
        Assert.Empty(Fallen());
        Engine.Run(0.1f, 0.05f);
        Rigidbody2D first = Assert.Single(Fallen());
        // The box is four units wide around x = 10, with half a unit of slack on each side.
        Assert.InRange(first.position.x, 7.5f, 12.5f);
        Assert.InRange(first.position.y, 4, 6);
        // The sideways push stays within `maxXForce`.
        Assert.InRange(first.velocity.x, -0.5f, 0.5f);
        Engine.Run(0.55f, 0.05f);
        Assert.Equal(2, Fallen().Length);
        Engine.Run(3f, 0.05f);
        // The pool holds three, so spawning stops there however much time passes.
        Assert.Equal(3, Fallen().Length);
    }

    [Fact]
    public void OnlineOnlyTheMasterRollsTheBombs()
    {
        Core();
        PhotonServer.OpenRemoteRoom();
        PhotonNetwork.ConnectUsingSettings();
        // The room already exists, so the player joins as a non-master and the spawner stays idle.
        PhotonNetwork.JoinRandomRoom();
        EndBombsSpawner spawner = Spawner(2);
        Engine.Run(1.5f, 0.05f);
        Assert.Empty(Fallen());
        PhotonServer.Rpc(spawner.GetComponent<PhotonView>(), "SpawnObject", 1f, 2f, 0f, 0.25f);
        Engine.Step();
        // The first two arguments are offsets from the spawner, so (10, 0) + (1, 2) = (11, 2).
        Assert.Equal(new Vector2(11, 2), Assert.Single(Fallen()).position);
    }
}
