// Stand-in for UnityEngine.SceneManagement: scenes are host-registered builders, loaded at the end of a frame.
namespace UnityEngine.SceneManagement {
    public struct Scene {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager {
        public static Scene GetActiveScene() => new Scene(Engine.activeScene);
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName, null);

        public static AsyncOperation LoadSceneAsync(string sceneName) {
            var op = new AsyncOperation();
            Engine.RequestLoad(sceneName, op);
            return op;
        }
    }
}
