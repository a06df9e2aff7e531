// Stand-in for the Tapjoy SDK's engine hooks: scene changes are written to the console.
using System;

namespace TapjoyUnity.Internal.UnityCompat
{
    public static class UnityDependency
    {
        public static Func<int> sceneCount;
        public static Func<SceneCompat> GetActiveScene;
        public static Func<int, SceneCompat> GetSceneAt;
        public static Func<object, string> ToJson;

        public static void OnActiveSceneChanged(SceneCompat current, SceneCompat next)
        {
            Console.WriteLine("Tapjoy: active scene '" + current.name + "' -> '" + next.name + "'");
        }

        public static void OnSceneLoaded(SceneCompat scene, int mode)
        {
            Console.WriteLine("Tapjoy: scene loaded '" + scene.name + "' mode " + mode);
        }

        public static void OnSceneUnloaded(SceneCompat scene)
        {
            Console.WriteLine("Tapjoy: scene unloaded '" + scene.name + "'");
        }
    }

    public sealed class SceneCompat
    {
        public readonly object scene;
        public readonly bool isValid;
        public readonly int buildIndex;
        public readonly string name;
        public readonly string path;

        public SceneCompat(object scene, bool isValid, int buildIndex, string name, string path)
        {
            this.scene = scene;
            this.isValid = isValid;
            this.buildIndex = buildIndex;
            this.name = name;
            this.path = path;
        }
    }
}
