/*
 * On the first Awake in the process, installs the Android API binding and connects UnityDependency
 * to Unity's scene events, scene queries and JSON serializer. Every scene event and query passes
 * through Wrap, which copies a Scene's validity, build index, name and path into a SceneCompat.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TapjoyUnity.Internal.UnityCompat;

namespace TapjoyUnity.Internal
{
    public sealed class TapjoyUnityInit : MonoBehaviour
    {
        /// <summary>
        /// Static, so any later instance skips setup instead of registering the scene handlers a
        /// second time and firing every callback twice.
        /// </summary>
        private static bool initialized = false;

        private void Awake()
        {
            if (!initialized)
            {
                initialized = true;
                ApiBindingAndroid.Install();

                // Scene Management
                SceneManager.activeSceneChanged += (oldScene, newScene) => UnityDependency.OnActiveSceneChanged(Wrap(oldScene), Wrap(newScene));
                // The load mode is passed on as its integer value.
                SceneManager.sceneLoaded += (scene, mode) => UnityDependency.OnSceneLoaded(Wrap(scene), (int)mode);
                SceneManager.sceneUnloaded += (scene) => UnityDependency.OnSceneUnloaded(Wrap(scene));
                UnityDependency.sceneCount = () => SceneManager.sceneCount;
                UnityDependency.GetActiveScene = () => Wrap(SceneManager.GetActiveScene());
                UnityDependency.GetSceneAt = (index) => Wrap(SceneManager.GetSceneAt(index));

                // JSON
                UnityDependency.ToJson = UnityEngine.JsonUtility.ToJson;
            }
        }

        private static SceneCompat Wrap(Scene scene)
        {
            return new SceneCompat(scene, scene.IsValid(), scene.buildIndex, scene.name, scene.path);
        }
    }
}
