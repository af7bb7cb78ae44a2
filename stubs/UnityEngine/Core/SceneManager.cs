// Stand-in for the engine's scene management (UnityEngine.SceneManagement): scenes are built by the host's registered builders.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }
        internal Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return Host.activeScene; }

        /// <summary>Loads at the end of the next frame: the current scene's objects but DontDestroyOnLoad ones go, the builder runs, sceneLoaded is raised.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Host.QueueLoad(sceneName, mode); }
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Host.QueueLoad(sceneName, mode); }

        internal static void RaiseLoaded(Scene s, LoadSceneMode m) { sceneLoaded?.Invoke(s, m); }
        internal static void ClearLoaded() { sceneLoaded = null; }
    }
}
