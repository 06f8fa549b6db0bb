// Stand-in for Unity's UnityEngine.SceneManagement: the host registers the build's scenes (StandIn.Engine);
// a load happens at the end of the frame, an async one after its progress has climbed over some frames.
using StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static AsyncOperation loading;
        static int loadingIndex;

        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
        public static void LoadScene(string sceneName) => Engine.RequestScene(Engine.SceneIndex(sceneName));

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            loading = new AsyncOperation();
            loadingIndex = sceneBuildIndex;
            return loading;
        }

        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveSceneName, buildIndex = Engine.ActiveScene };

        // Progress stops at 0.9 while loading, as Unity's does, and the scene is then activated.
        internal static void Tick()
        {
            if (loading == null) return;
            if (loading.progress < 0.9f) loading.progress = System.Math.Min(0.9f, loading.progress + 0.05f);
            else Engine.RequestScene(loadingIndex);
        }

        internal static void Loaded(int index)
        {
            if (loading == null || index != loadingIndex) return;
            loading.progress = 1f;
            loading.isDone = true;
            loading = null;
        }

        internal static void Reset() => loading = null;
    }
}
