/*
 * Base fixture for the engine tests: it resets the engine, gives each test its own save folder,
 * and clears the settings and quest singletons, so that no test sees state left by another. Its
 * helpers build objects inactive, fill them, and only then activate them. `Core` assembles the
 * kept boot object, with an audio manager whose clips, volumes, sources and theme table tests can
 * check by name. Tests run one at a time because the engine and the singletons are static.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Engine.Reset();
        // A new GUID folder per test keeps files saved by one test from being read back by the
        // next.
        Engine.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
        // Nulling the cached settings makes the next `Instance` access load afresh from the new
        // folder.
        PlayerGlobalSettings.instance = null;
        DailyQuestData.Instance.statistics.Clear();
    }

    public void Dispose()
    {
        Engine.Reset();
    }

    /// <summary>An inactive object, so that fields are set before Awake, as a scene holds them.</summary>
    protected static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Clips carry only a name, which is what the tests compare.
    /// </summary>
    protected static AudioClip Clip(string name) => new AudioClip { name = name };
    protected static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();
    protected static T Asset<T>() where T : ScriptableObject, new() => ScriptableObject.CreateInstance<T>();

    /// <summary>Fills a private [SerializeField] field, as the inspector does.</summary>
    protected static void Serialize(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);
    }

    /// <summary>The kept boot object: GlobalController with its settings, and the AudioManager under it.</summary>
    protected static AudioManager Core(GameSettings settings = null)
    {
        // The boot object stays inactive until every field is filled, so its startup code sees the
        // configured manager.
        GameObject boot = Inactive("GlobalController");
        boot.AddComponent<GlobalController>().gameSettings = settings ?? Asset<GameSettings>();
        var audio = new GameObject("Audio");
        audio.transform.SetParent(boot.transform);
        AudioManager manager = audio.AddComponent<AudioManager>();
        AudioFiles files = Asset<AudioFiles>();
        // `GetFields()` with no flags returns only public fields, and only the single-clip ones
        // are filled here. Each clip is named after its field, so `click` plays a clip named
        // "click".
        foreach (var field in typeof(AudioFiles).GetFields())
        {
            if (field.FieldType == typeof(AudioClip))
            {
                field.SetValue(files, Clip(field.Name));
            }
        }
        // The arrays are not single `AudioClip` fields, so the loop above skips them and they are
        // set by hand.
        files.punches = new[] { Clip("punch1"), Clip("punch2") };
        // Only "Menu" and "Arena" have themes, so any other scene exercises the manager's
        // fallbacks.
        files.bgThemes = new[]
        {
            new AudioFiles.SceneTheme { sceneName = "Menu", clip = Clip("menuTheme") },
            new AudioFiles.SceneTheme { sceneName = "Arena", clip = Clip("arenaTheme") },
        };
        manager.audioFiles = files;
        manager.oneShotSource = audio.AddComponent<AudioSource>();
        // Two background sources allow a crossfade from one to the other.
        manager.bgSource = new[] { audio.AddComponent<AudioSource>(), audio.AddComponent<AudioSource>() };
        // The four volumes differ, so a test can tell which mixer played a clip from its volume
        // alone.
        manager.UIVolume = 0.5f;
        manager.shootVolume = 0.6f;
        manager.effectVolume = 0.7f;
        manager.BGVolume = 0.8f;
        // A one-second crossfade is why scene tests advance time by slightly more than one second.
        manager.changeBgCrossfadeDur = 1;
        boot.SetActive(true);
        return manager;
    }

    protected static void AddScenes(params string[] names)
    {
        foreach (string name in names)
        {
            // Each scene builds one root object named "<name> root", which lets a test detect that
            // the scene was unloaded.
            Engine.AddScene(name, () => new GameObject(name + " root"));
        }
    }
}
