// The start: does Unity's part for the game's scripts. The Menu scene and one bot level are built
// here from the game's classes (they stand in for the scene files, which are not written), with the
// hero and bot prefabs and the settings assets; art and sounds are blank placeholders.
using System;
using System.Linq;
using ArtificialIntelligence;
using Photon.Pun;
using Ragdoll.HealthSystem;
using Ragdoll.Targets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.CharacterStore;
using UnityEngine.UI.Extensions.Managers;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the game's objects in code, runs the first scene and then reads console commands until
/// end of input or "quit". Each command that runs is followed by a printout of the active scene.
/// </summary>
static class Program
{
    /// <summary>
    /// Creates a new GameObject called name, parents it under parent (null leaves it at the scene
    /// root), adds a T and returns that component. Callers reach the object through .gameObject or
    /// .transform.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Show prints only Text components whose text is not empty, so labels made with "" (You,
    /// Opponent, Ping, Counter) stay off the printout until something writes to them.
    /// </summary>
    static Text Label(string name, string text)
    {
        Text label = Add<Text>(name);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Main finds buttons by their object name, case-insensitively, so name is the word the user
    /// types to press the button.
    /// </summary>
    static void Button(string name, UnityEngine.Events.UnityAction click)
    {
        Add<Button>(name).onClick.AddListener(click);
    }

    /// <summary>
    /// Target and Health are added before Person.Player or Bot, because their Awake looks up the
    /// Target with GetComponent. TargetType.Player gets Person.Player; every other type gets Bot.
    /// </summary>
    static GameObject Hero(string name, TargetType type)
    {
        GameObject hero = Engine.Prefab(name);
        hero.AddComponent<Target>().type = type;
        hero.AddComponent<Health>().health = 100;
        hero.AddComponent<PhotonView>();
        hero.AddComponent<Rigidbody2D>();
        if (type == TargetType.Player)
        {
            hero.AddComponent<Person.Player>();
        }
        else
        {
            hero.AddComponent<Bot>();
        }
        // Level later calls Resources.Load for "Bot" and reads its Bot component, so the hero must
        // be registered under that name before Level runs.
        Engine.AddResource(name, hero);
        return hero;
    }

    /// <summary>
    /// Must run before the first scene load, as Main does. It builds the settings and audio assets,
    /// the GlobalController with its audio, the hero prefabs and the bot skins, then registers the
    /// two scene builders.
    /// </summary>
    internal static void Boot()
    {
        var settings = ScriptableObject.CreateInstance<GameSettings>();
        settings.OverallMultiVersion = "1";
        settings.timeToLoadSingle = 10;
        settings.delayBeforeSceneLoad = 1;
        // Both the bot levels and the PvP levels name "Level1", the only level scene registered
        // below.
        settings.botLevels = new[] { "Level1" };
        settings.pvpLevels.sceneNames = new[] { "Level1" };
        var files = ScriptableObject.CreateInstance<AudioFiles>();
        // Only fields whose type is exactly AudioClip get a clip named after the field. Array
        // fields such as punches fail the filter and stay null; bgThemes is set on its own below.
        foreach (var field in typeof(AudioFiles).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            field.SetValue(files, new AudioClip { name = field.Name });
        }
        // Only "Menu" has a theme, so GetBgTheme("Level1") returns null.
        files.bgThemes = new[] { new AudioFiles.SceneTheme { sceneName = "Menu", clip = new AudioClip { name = "menu theme" } } };

        var boot = new GameObject("GlobalController");
        // While the object is inactive, Awake is held back on GlobalController and on the child
        // AudioManager. Both wake at SetActive(true) below, after their settings, files and
        // sources are assigned.
        boot.SetActive(false);
        boot.AddComponent<GlobalController>().gameSettings = settings;
        AudioManager audio = Add<AudioManager>("Audio", boot.transform);
        audio.audioFiles = files;
        audio.oneShotSource = audio.gameObject.AddComponent<AudioSource>();
        audio.bgSource = new[] { audio.gameObject.AddComponent<AudioSource>(), audio.gameObject.AddComponent<AudioSource>() };
        audio.UIVolume = audio.BGVolume = audio.effectVolume = audio.shootVolume = 1;
        audio.changeBgCrossfadeDur = 1;
        boot.SetActive(true);

        Hero("Man", TargetType.Player);
        Hero("Bot", TargetType.Bot);
        var skins = ScriptableObject.CreateInstance<BotSkinManager>();
        // One CharacterObject gives SetRandomBotObject the range Random.Range(0, 1), which always
        // picks index 0. With an empty array it would have no element to pick.
        skins.bots = new[] { ScriptableObject.CreateInstance<CharacterObject>() };
        // Registered under the same name that BotSkinManager.GetBotObject passes to
        // Resources.Load.
        Engine.AddResource("BotSkinManager", skins);

        // These names must match the strings loaded elsewhere: "Menu" in Main and
        // LevelManager.Cansel, and "Level1" in botLevels and pvpLevels.
        Engine.AddScene("Menu", Menu);
        Engine.AddScene("Level1", Level);
    }

    internal static void Menu()
    {
        var go = new GameObject("Launcher");
        // Kept inactive so that none of the Launcher object's components wakes before settings,
        // searchPanel and avatars are set.
        go.SetActive(false);
        go.AddComponent<PhotonView>();
        Launcher launcher = go.AddComponent<Launcher>();
        launcher.settings = ScriptableObject.CreateInstance<ServerSettings>();
        LevelManager levels = go.AddComponent<LevelManager>();
        levels.searchPanel = Label("Searching", "Searching for an opponent...").gameObject;
        levels.searchPanel.SetActive(false);
        // SetAvatar writes index 0 for the local actor and index 1 for the other one.
        go.AddComponent<AvatarManager>().avatars = new[] { Label("You", ""), Label("Opponent", "") };
        go.SetActive(true);
        Label("Title", "Ragdoll duel");
        // PlayGame(1) sets StaticSettings.IsThisGameThisBot; PlayGame(2) shows the search panel
        // instead. Both then invoke LevelManager.onPlayGame with the index.
        Button("PlayBot", () => levels.PlayGame(1));
        Button("PlayOnline", () => levels.PlayGame(2));
        Button("Back", launcher.BackButton);
    }

    internal static void Level()
    {
        Add<InputSelector>("Input");
        // The damage manager polls for Target objects until targetsCount (default 2) are found,
        // then broadcasts "allTargets".
        Add<Managers.HealthDamageManager>("Damage");
        var go = new GameObject("Multiplayer");
        go.SetActive(false);
        go.AddComponent<PhotonView>();
        MultiplayerManager manager = go.AddComponent<MultiplayerManager>();
        manager.left = Add<Transform>("Left");
        // The two points sit 10 units apart, at x = -5 and x = 5. The right one is also handed to
        // BotCustomizer as its point.
        manager.left.position = new Vector3(-5, 0, 0);
        manager.right = Add<Transform>("Right");
        manager.right.position = new Vector3(5, 0, 0);
        manager.ping = Label("Ping", "");
        manager.inputBlocker = new GameObject("InputBlocker");
        manager.raycaster = go.AddComponent<GraphicRaycaster>();
        manager.counter = Label("Counter", "");
        manager.clock = new GameObject("Clock");
        manager.results = go.AddComponent<ResultsHandler>();
        manager.results.winPanel = Label("Win", "You win!").gameObject;
        manager.results.losePanel = Label("Lose", "You lose").gameObject;
        manager.results.winPanel.SetActive(false);
        manager.results.losePanel.SetActive(false);
        go.SetActive(true);
        var customizer = new GameObject("BotCustomizer");
        // The customizer stays inactive until its private fields are filled, so it wakes with them
        // set.
        customizer.SetActive(false);
        BotCustomizer botCustomizer = customizer.AddComponent<BotCustomizer>();
        // point and allBots are non-public instance fields, so they are set by reflection. If
        // either is renamed, GetField returns null and SetValue throws a NullReferenceException.
        typeof(BotCustomizer).GetField("point", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(botCustomizer, manager.right);
        // The one BotStruct leaves heroType at its default, Man, the first HeroType value.
        typeof(BotCustomizer).GetField("allBots", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(botCustomizer, new System.Collections.Generic.List<BotStruct> { new BotStruct { botPrefab = Resources.Load<GameObject>("Bot").GetComponent<Bot>() } });
        customizer.SetActive(true);
    }

    /// <summary>
    /// The number of Engine.log entries already printed, so each Show prints only the newer ones.
    /// </summary>
    static int logShown;

    static void Show()
    {
        Console.WriteLine("[" + SceneManager.GetActiveScene().name + "] " + string.Join("  ", Object.FindObjectsOfType<Text>().Where(t => t.text != "").Select(t => t.text)));
        Console.WriteLine("  buttons: " + string.Join(", ", Object.FindObjectsOfType<Button>().Select(b => b.name)));
        // The fighters (Target objects) are listed only once StaticSettings reports the match as
        // started.
        if (Ragdoll.Settings.StaticSettings.IsGameStarted)
        {
            Console.WriteLine("  the match has started: " + string.Join(" and ", Object.FindObjectsOfType<Target>().Select(t => t.name)));
        }
        foreach (string line in Engine.log.Skip(logShown))
        {
            Console.WriteLine("  log: " + line);
        }
        logShown = Engine.log.Count;
    }

    static void Main()
    {
        Boot();
        SceneManager.LoadScene("Menu");
        Engine.Run(0.5f);
        Show();
        Console.WriteLine("Type a button's name, esc, wait <seconds> or quit.");
        string input;
        // ReadLine gives null at end of input; ?. skips Trim then, and the loop ends.
        while ((input = Console.ReadLine()?.Trim()) != null && input != "quit")
        {
            string[] words = input.Split(' ');
            // A button match is checked first, so a button named "esc" or "wait" would take those
            // words.
            Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name.Equals(input, StringComparison.OrdinalIgnoreCase));
            if (button != null)
            {
                button.Click();
            }
            else if (input == "esc")
            {
                Engine.Press(KeyCode.Escape);
            }
            else if (words[0] != "wait")
            {
                Console.WriteLine("No such button here.");
                // An unknown command skips both Run and Show.
                continue;
            }
            // "wait 2.5" runs 2.5 seconds, while "wait" alone or "wait x" runs 1. After a button
            // click or esc, words[1] is absent unless the input had a space, so 1 second is used.
            float seconds = words.Length > 1 && float.TryParse(words[1], out float s) ? s : 1;
            Engine.Run(seconds);
            Show();
        }
    }
}
