// Stand-in for the game engine: the plain components the game uses. Nothing is drawn; each keeps the
// values that the game sets so that the host can show them.
using System.Linq;

namespace UnityEngine
{
    public enum DepthTextureMode { None, Depth }

    public sealed class Camera : Behaviour
    {
        public DepthTextureMode depthTextureMode;

        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
    }

    public sealed class Animator : Behaviour
    {
        /// <summary>The state last played; the stand-in keeps only its name.</summary>
        public string CurrentState { get; private set; }

        public void Play(string stateName) => CurrentState = stateName;
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear }

    /// <summary>Plays for duration seconds of game time, then is no longer playing.</summary>
    public sealed class ParticleSystem : Component
    {
        public float duration = 1f;
        bool playing;
        float startTime;

        /// <summary>
        /// A system stops playing once duration has passed, even if it loops, unlike Unity, where a
        /// looping system plays until stopped.
        /// </summary>
        public bool isPlaying => playing && Time.time - startTime < duration;

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop() => playing = false;

        /// <summary>
        /// Both arguments are ignored here, so child systems are not stopped, unlike Unity, where
        /// withChildren also stops them.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) => Stop();
    }

    public sealed class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    /// <summary>Nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public sealed class Text : Behaviour
    {
        public string text = "";
    }

    public sealed class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1f;
    }

    public sealed class InputField : Behaviour
    {
        public string text = "";
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }

    public sealed class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : Behaviour
    {
        public string text = "";

        public void SetText(string sourceText) => text = sourceText;
    }

    public sealed class TextMeshPro : TMP_Text
    {
    }

    public sealed class TextMeshProUGUI : TMP_Text
    {
    }
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
        public string path => "Assets/Scenes/" + name + ".unity";
        public int buildIndex { get; internal set; }

        public bool IsValid() => name != null;
    }

    /// <summary>One active scene; the host announces it through EngineHost.LoadScene.</summary>
    public static class SceneManager
    {
        static Scene active;
        static int loads;

        public static event UnityAction<Scene, Scene> activeSceneChanged;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        public static int sceneCount => active.IsValid() ? 1 : 0;

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// Any index gives the active scene here, unlike Unity, which throws for an index outside
        /// the loaded scenes.
        /// </summary>
        public static Scene GetSceneAt(int index) => active;

        internal static void Load(string name)
        {
            var old = active;
            if (old.IsValid())
                sceneUnloaded?.Invoke(old);
            active = new Scene { name = name, buildIndex = loads++ };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
            activeSceneChanged?.Invoke(old, active);
        }
    }
}

namespace UnityEngine.Analytics
{
    using System.Collections.Generic;

    /// <summary>Writes each custom event as a line.</summary>
    public static class AnalyticsEvent
    {
        /// <summary>
        /// A null eventData throws here and nothing is returned, unlike Unity, where eventData may
        /// be null and an AnalyticsResult comes back.
        /// </summary>
        public static void Custom(string customEventName, IDictionary<string, object> eventData)
            => System.Console.WriteLine("Analytics: " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
    }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
