// Stand-in for UnityEngine.SceneManagement (Unity engine, not rebuilt): scenes are the build actions registered with Host;
// a load takes effect at the end of the current frame.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Host.ActiveSceneName, buildIndex = Host.ActiveSceneIndex }; }
        public static void LoadScene(string sceneName) { Host.RequestLoad(Host.SceneIndex(sceneName)); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Host.RequestLoad(sceneBuildIndex); }
    }
}
