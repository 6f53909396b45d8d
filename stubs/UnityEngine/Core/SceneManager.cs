// Stand-in for UnityEngine.SceneManagement: scenes are builders registered by name through Host.RegisterScene.
// LoadScene takes effect at the end of the frame (see Host.LoadNow).
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        internal static Scene active;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        /// <summary>Loads the scene at the end of this frame, replacing every object not kept by DontDestroyOnLoad.</summary>
        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;

        internal static void RaiseLoaded(Scene s) => sceneLoaded?.Invoke(s, LoadSceneMode.Single);
        internal static void ClearHandlers() => sceneLoaded = null;
    }
}
