// Stand-in for Unity: the player loop (frames, life cycle messages, destroys, scene loads) and the
// engine services the scripts call: Time, Application, Debug, SceneManager.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's world and frame loop; the example registers the scenes and runs the frames.
    /// </summary>
    public static class Player
    {
        public const float FrameStep = 1f / 60f;

        internal static readonly List<Transform> roots = new List<Transform>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<GameObject> dying = new List<GameObject>();
        static readonly List<(GameObject go, float due)> timed = new List<(GameObject, float)>();
        static string pendingScene;
        static float clock;

        // While above zero (a scene or a copy being built), no life cycle message is sent.
        internal static int hold;

        public static bool quit { get; internal set; }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>
        /// Destroys every object, kept ones too, and forgets the scenes: a fresh world.
        /// </summary>
        public static void Reset()
        {
            foreach (var root in roots.ToList()) DestroyNow(root.gameObject);
            scenes.Clear();
            dying.Clear();
            timed.Clear();
            pendingScene = null;
            clock = 0f;
            quit = false;
            Time.timeScale = 1f;
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }

        /// <summary>
        /// Every object, active or not, parents before their children.
        /// </summary>
        public static IEnumerable<GameObject> Objects() => roots.ToList().SelectMany(r => Tree(r.gameObject));

        internal static IEnumerable<GameObject> Tree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        internal static List<T> All<T>() => Objects().SelectMany(g => g.components.OfType<T>()).ToList();

        /// <summary>
        /// Sends Awake, OnEnable and OnDisable that the object's subtree is due.
        /// </summary>
        internal static void Sync(GameObject go)
        {
            if (hold > 0 || go.destroyed) return;
            foreach (var b in Tree(go).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                if (b.destroyed) continue;
                if (!b.awoken && b.gameObject.activeInHierarchy)
                {
                    b.awoken = true;
                    b.Send("Awake");
                }
                bool live = b.awoken && b.isActiveAndEnabled;
                if (live != b.live)
                {
                    b.live = live;
                    b.Send(live ? "OnEnable" : "OnDisable");
                }
            }
        }

        /// <summary>
        /// One frame; returns true when it loaded a scene, whose Start comes with the next frame.
        /// </summary>
        public static bool Frame()
        {
            // Every frame lasts FrameStep scaled by timeScale in this stub, while Unity's
            // deltaTime is the measured time since the previous frame.
            Time.deltaTime = FrameStep * Time.timeScale;
            clock += Time.deltaTime;

            var behaviours = All<MonoBehaviour>();
            foreach (var b in behaviours)
                if (b.live && !b.started)
                {
                    b.started = true;
                    b.Send("Start");
                }
            foreach (var b in behaviours) if (b.live && b.started) b.Send("Update");
            foreach (var b in behaviours) if (b.live && b.started) b.Send("LateUpdate");

            foreach (var t in timed.Where(t => t.due <= clock).ToList())
            {
                timed.Remove(t);
                DestroyNow(t.go);
            }
            while (dying.Count > 0)
            {
                var go = dying[0];
                dying.RemoveAt(0);
                DestroyNow(go);
            }
            Mouse.current.leftButton.wasPressedThisFrame = false;

            if (pendingScene == null) return false;
            var build = scenes[pendingScene];
            pendingScene = null;
            foreach (var root in roots.ToList())
                if (!root.gameObject.keep) DestroyNow(root.gameObject);
            hold++;
            build();
            hold--;
            foreach (var root in roots.ToList()) Sync(root.gameObject);
            return true;
        }

        internal static void Destroy(GameObject go, float delay)
        {
            if (delay < 0f) dying.Add(go);
            else timed.Add((go, clock + delay));
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            var tree = Tree(go).ToList();
            var behaviours = tree.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours)
                if (b.live)
                {
                    b.live = false;
                    b.Send("OnDisable");
                }
            foreach (var b in behaviours)
                if (b.awoken) b.Send("OnDestroy");
            go.transform.Siblings.Remove(go.transform);
            foreach (var g in tree)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
        }

        internal static void Load(string name)
        {
            if (scenes.ContainsKey(name)) pendingScene = name;
            else Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered.");
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Application
    {
        /// <summary>
        /// Here Quit only sets the quit flag and Frame keeps running, while Unity ends the player
        /// (in a built game).
        /// </summary>
        public static void Quit() => Player.quit = true;
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard output, which the tests capture; Unity writes them to its
        /// console and log file instead.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("[warning] " + message);
        public static void LogError(object message) => Console.WriteLine("[error] " + message);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Player.Load(sceneName);
    }
}
