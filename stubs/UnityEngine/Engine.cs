// Stand-in for the Unity engine (UnityEngine): the player loop, time, input, screen, scenes and resources.
// Engine is the host's part that Unity's player does: tests and the example call it to run frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Pending
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
            internal float repeat;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        internal static string activeScene = "";
        static string pendingScene;

        /// <summary>What Debug printed, in order.</summary>
        public static readonly List<string> log = new List<string>();
        /// <summary>
        /// Saved data goes under the system temp folder, not Unity's per-application folder.
        /// </summary>
        public static string persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
        /// <summary>
        /// Reachability is whatever this field holds, LAN by default, not the device's real network
        /// state.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        internal static int screenWidth = 1920;
        internal static int screenHeight = 1080;

        /// <summary>Raised by Reset, so that the other stand-ins drop their state too.</summary>
        internal static event Action reset;

        /// <summary>A scene the game may load by name: build makes its objects.</summary>
        public static void AddScene(string name, Action build) => scenes[name] = build;

        /// <summary>An asset that Resources.Load finds under path.</summary>
        public static void AddResource(string path, Object asset) => resources[path] = asset;

        /// <summary>A new game object that is an asset (a prefab): it is in no scene and gets no messages.</summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { asset = true };
        }

        /// <summary>The key is down during the next frame.</summary>
        public static void Press(KeyCode key) => keysPressed.Add(key);

        public static void SetScreen(int width, int height)
        {
            screenWidth = width;
            screenHeight = height;
        }

        /// <summary>Runs frames of the given length until that much real time has passed.</summary>
        public static void Run(float seconds, float frame = 1f / 60)
        {
            for (float t = 0; t < seconds - 1e-4f; t += frame)
            {
                Step(frame);
            }
        }

        /// <summary>
        /// One frame: a pending scene load, time, bodies, then Start (before an object's first Update),
        /// Update, invokes, coroutines and LateUpdate, then the objects destroyed during the frame.
        /// </summary>
        public static void Step(float frame = 1f / 60)
        {
            DestroyQueued();
            if (pendingScene != null)
            {
                LoadNow();
            }
            keysDown.Clear();
            keysDown.UnionWith(keysPressed);
            keysPressed.Clear();
            Time.unscaledDeltaTime = frame;
            Time.unscaledTime += frame;
            Time.deltaTime = frame * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;

            // No FixedUpdate is ever sent here; Unity calls it at fixed steps before the frame's
            // Update.
            foreach (Rigidbody2D body in objects.Where(g => g.Live).SelectMany(g => g.components).OfType<Rigidbody2D>().ToList())
            {
                body.Move(Time.deltaTime);
            }
            behaviours.RemoveAll(b => b.destroyed);
            List<MonoBehaviour> scripts = behaviours.OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in scripts.Where(b => !b.started))
            {
                if (b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    b.Call("Start", null);
                }
            }
            Each(scripts, "Update");
            foreach (Pending p in invokes.Where(p => p.due <= Time.time).OrderBy(p => p.due).ToList())
            {
                if (!invokes.Contains(p))
                {
                    continue;
                }
                if (p.repeat > 0)
                {
                    p.due += p.repeat;
                }
                else
                {
                    invokes.Remove(p);
                }
                if (!p.owner.destroyed)
                {
                    p.owner.Call(p.method, null);
                }
            }
            foreach (Coroutine c in scripts.SelectMany(b => b.coroutines).ToList())
            {
                if (!c.done && !c.owner.destroyed && c.Ready)
                {
                    c.Advance();
                }
            }
            Each(scripts, "LateUpdate");
            DestroyQueued();
        }

        /// <summary>What was destroyed during the frame (or between frames) goes now.</summary>
        static void DestroyQueued()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o is GameObject go)
                {
                    go.DestroyNow();
                }
                else if (o is Component c && !c.destroyed)
                {
                    c.DestroyNow();
                }
            }
        }

        static void Each(List<MonoBehaviour> scripts, string message)
        {
            foreach (MonoBehaviour b in scripts)
            {
                if (b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.Call(message, null);
                }
            }
        }

        internal static void LoadScene(string name) => pendingScene = name;

        /// <summary>Destroys what is not kept, builds the scene and raises sceneLoaded.</summary>
        static void LoadNow()
        {
            string name = pendingScene;
            pendingScene = null;
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it was not added to the build");
                return;
            }
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && g.InScene && !g.kept).ToList())
            {
                go.DestroyNow();
            }
            activeScene = name;
            build();
            SceneManager.RaiseLoaded(new Scene { name = name });
        }

        /// <summary>A fresh world: every object destroyed, time at 0, no scenes, assets or log.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList())
            {
                go.DestroyNow();
            }
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            resources.Clear();
            keysPressed.Clear();
            keysDown.Clear();
            log.Clear();
            pendingScene = null;
            activeScene = "";
            SceneManager.sceneLoaded = null;
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            SetScreen(1920, 1080);
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            reset?.Invoke();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    /// <summary>
    /// Only four keys, numbered 0 to 3; Unity's KeyCode has many more, with other values, such as
    /// 27 for Escape.
    /// </summary>
    public enum KeyCode
    {
        None,
        Escape,
        Space,
        Return
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public static class Screen
    {
        public static int width => Engine.screenWidth;
        public static int height => Engine.screenHeight;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static NetworkReachability internetReachability => Engine.internetReachability;
        public static string persistentDataPath => Engine.persistentDataPath;
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.resources.TryGetValue(path, out Object o) ? o : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.log.Add(message?.ToString());
        public static void LogWarning(object message) => Engine.log.Add("Warning: " + message);
        public static void LogError(object message) => Engine.log.Add("Error: " + message);
    }

    /// <summary>Editor drawing: nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        /// <summary>
        /// A plain delegate field, so assigning to it replaces every handler; Unity's sceneLoaded
        /// is an event that only takes += and -=.
        /// </summary>
        public static Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The scene is loaded at the start of the next frame, as in Unity.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        internal static void RaiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
    }
}
