// Stand-in for the Unity engine's SceneManager (no Unity here): the game has a single scene, the start scene that the player loads; no other scene is ever loaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene
    {
        readonly int handle;
        readonly string m_Name;
        readonly string m_Path;

        internal Scene(int handle, string name, string path)
        {
            this.handle = handle;
            m_Name = name;
            m_Path = path;
        }

        public bool IsValid()
        {
            return handle != 0;
        }

        public int buildIndex { get { return handle - 1; } }
        public string name { get { return m_Name; } }
        public string path { get { return m_Path; } }
    }

    public static class SceneManager
    {
        static Scene active;

        public static event UnityAction<Scene, Scene> activeSceneChanged;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        // No scene is ever unloaded.
#pragma warning disable CS0067
        public static event UnityAction<Scene> sceneUnloaded;
#pragma warning restore CS0067

        public static int sceneCount { get { return active.IsValid() ? 1 : 0; } }

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static Scene GetSceneAt(int index)
        {
            return active;
        }

        // Called by the player once the start scene's objects exist: it becomes the active scene (build index 0).
        internal static void StartSceneLoaded(string name, string path)
        {
            Scene previous = active;
            active = new Scene(1, name, path);
            if (sceneLoaded != null)
                sceneLoaded(active, LoadSceneMode.Single);
            if (activeSceneChanged != null)
                activeSceneChanged(previous, active);
        }
    }
}
