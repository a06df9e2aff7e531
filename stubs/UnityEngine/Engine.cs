// Stand-in for the game engine: the frame loop, time, input, application, log and JSON.
// EngineHost is the host side (not engine API): it steps frames, holds keys and loads scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        internal static int frame;
        internal static double time;

        internal static void Frame()
        {
            frame++;
            Time.deltaTime = EngineHost.FrameTime * Time.timeScale;
            time += Time.deltaTime;
            foreach (var b in behaviours.ToArray())
                if (b.Live && !b.started)
                {
                    b.started = true;
                    b.Call("Start");
                }
            // FixedUpdate runs once per frame here and physics is stepped by the frame's
            // deltaTime, unlike Unity, which runs FixedUpdate zero or more times a frame at its
            // fixed timestep.
            if (Time.timeScale > 0)
            {
                Each("FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            Each("Update");
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.Ready)
                    c.Advance();
            Each("LateUpdate");
            foreach (var d in destroys.ToArray())
                if (d.due <= time)
                {
                    destroys.Remove(d);
                    DestroyNow(d.obj);
                }
            Input.down.Clear();
        }

        static void Each(string method)
        {
            foreach (var b in behaviours.ToArray())
                if (b.Live && b.started)
                    b.Call(method);
        }

        internal static void ActivityChanged(GameObject go, bool was)
        {
            if (go.activeInHierarchy != was)
                Walk(go, !was);
        }

        // Wakes and enables a newly active subtree, or stops the coroutines of one that went inactive;
        // children that are inactive themselves are left as they were.
        static void Walk(GameObject go, bool active)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
                if (!active)
                    b.StopAllCoroutines();
                else if (go.activeInHierarchy && !b.destroyed)
                    b.Activate();
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.active)
                    Walk(child.gameObject, active);
        }

        // The game destroys whole objects only: each behaviour that woke hears OnDestroy, then the children go.
        internal static void DestroyNow(Object obj)
        {
            var go = obj as GameObject;
            if (go == null)
                return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
                if (b.awoken)
                    b.Call("OnDestroy");
            foreach (var child in go.transform.children.ToArray())
                DestroyNow(child.gameObject);
            foreach (var c in go.components)
            {
                if (c is MonoBehaviour b)
                {
                    b.StopAllCoroutines();
                    behaviours.Remove(b);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            go.transform.parentTr?.children.Remove(go.transform);
            objects.Remove(go);
        }

        // Copies a hierarchy with its components' public and [SerializeField] fields; references into
        // the original hierarchy point to their counterparts in the copy.
        internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            var source = (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, null, map);
            // Unlike Unity's Instantiate, public [NonSerialized] fields are copied too, and a list
            // or other value that is neither an engine object nor an array of them is shared with
            // the original rather than copied.
            foreach (var pair in map.Where(p => p.Key is Component).ToArray())
                for (var t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                            f.SetValue(pair.Value, Map(f.GetValue(pair.Key), map));
            if (position.HasValue)
            {
                copy.transform.localPos = position.Value;
                copy.transform.localRot = rotation;
            }
            copy.SetActive(source.active);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.active = false;
            copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            var tr = copy.transform;
            (tr.localPos, tr.localRot, tr.localScl) = (source.transform.localPos, source.transform.localRot, source.transform.localScl);
            if (parent != null)
            {
                tr.parentTr = parent;
                parent.children.Add(tr);
                copy.active = source.active;
            }
            foreach (var child in source.transform.children)
                CopyTree(child.gameObject, tr, map);
            return copy;
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out var copy) ? copy : o;
            if (value is Array array && array.GetType().GetElementType().IsSubclassOf(typeof(Object)))
            {
                var result = (Array)array.Clone();
                for (var i = 0; i < result.Length; i++)
                    result.SetValue(Map(result.GetValue(i), map), i);
                return result;
            }
            return value;
        }
    }

    /// <summary>Host side of the stand-in, not engine API: steps frames, holds keys, loads and clears scenes.</summary>
    public static class EngineHost
    {
        public const float FrameTime = 0.02f;

        public static bool QuitRequested { get; internal set; }

        public static void Frame() => Engine.Frame();

        /// <summary>Runs the frames of that many seconds, counted in steps, so it also runs while the game is paused.</summary>
        public static void Run(float seconds)
        {
            for (var i = (int)Math.Round(seconds / FrameTime); i > 0 && !QuitRequested; i--)
                Engine.Frame();
        }

        public static void Press(KeyCode key)
        {
            Input.held.Add(key);
            Input.down.Add(key);
        }

        public static void Release(KeyCode key) => Input.held.Remove(key);

        public static void LoadScene(string name) => SceneManager.Load(name);

        /// <summary>Clears every object and the engine's static state, for tests.</summary>
        public static void Reset()
        {
            foreach (var go in Engine.objects.ToArray())
                Engine.DestroyNow(go);
            Engine.destroys.Clear();
            Engine.time = 0;
            Time.timeScale = 1;
            Input.held.Clear();
            Input.down.Clear();
            QuitRequested = false;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Application.persistentDataPath = null;
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        /// <summary>
        /// deltaTime is always FrameTime times timeScale, 0.02 at normal speed, unlike Unity, where
        /// it is the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get; internal set; } = EngineHost.FrameTime;
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode { Escape, LeftArrow, RightArrow, Z }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        static string dataPath;

        public static bool isEditor => false;
        public static bool isPlaying => true;

        /// <summary>Set by the host; a desktop player by default.</summary>
        public static RuntimePlatform platform { get; set; }

        public static string persistentDataPath
        {
            get
            {
                dataPath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "bumper-arena");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set => dataPath = value;
        }

        public static void Quit() => EngineHost.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json here writes public properties and skips private [SerializeField]
        /// fields, unlike Unity's JsonUtility, which writes public and [SerializeField] fields and
        /// no properties.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
