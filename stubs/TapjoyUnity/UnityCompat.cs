// Stand-in for the Tapjoy plug-in's internal Unity bridge (no native SDK here): the Android binding installs nothing, and scene data is only kept.
using System;

namespace TapjoyUnity.Internal
{
    public static class ApiBindingAndroid
    {
        /// <summary>
        /// Empty here; in the Tapjoy plug-in, Install sets up the Android binding that passes the
        /// Tapjoy calls on to the native SDK.
        /// </summary>
        public static void Install()
        {
        }
    }
}

namespace TapjoyUnity.Internal.UnityCompat
{
    public static class UnityDependency
    {
        public static Func<int> sceneCount;
        public static Func<SceneCompat> GetActiveScene;
        public static Func<int, SceneCompat> GetSceneAt;
        public static Func<object, string> ToJson;

        public static void OnActiveSceneChanged(SceneCompat oldScene, SceneCompat newScene)
        {
        }

        public static void OnSceneLoaded(SceneCompat scene, int loadSceneMode)
        {
        }

        public static void OnSceneUnloaded(SceneCompat scene)
        {
        }
    }

    public class SceneCompat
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
