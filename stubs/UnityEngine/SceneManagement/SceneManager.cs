// Stand-in for Unity's SceneManager: loading a scene by name drops the objects not kept by DontDestroyOnLoad
// (there are no scene files; the new scene starts empty) and raises sceneLoaded.
using System;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool IsValid() => name != null;
        public string path => "Assets/Scenes/" + name + ".unity";
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => handle;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene active = new Scene { handle = 1, name = "Main", buildIndex = 0 };
        static int nextHandle = 2;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        public static Scene GetActiveScene() => active;
        public static Scene GetSceneByName(string name) => active.name == name ? active : default;

        public static void LoadScene(int sceneBuildIndex) => LoadScene("Scene" + sceneBuildIndex);
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => EngineLoop.AtEndOfFrame(() => Load(sceneName, mode));
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync("Scene" + sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            EngineLoop.AtEndOfFrame(() => { Load(sceneName, mode); op.isDone = true; });
            return op;
        }
        /// <summary>
        /// Unloading does nothing here and reports done at once.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName) => new AsyncOperation { isDone = true };
        public static AsyncOperation UnloadSceneAsync(Scene scene) => new AsyncOperation { isDone = true };

        /// <summary>
        /// Any name loads here, where Unity refuses a scene that is not in the build. Additive mode
        /// creates no scene and only raises sceneLoaded, and the new scene's build index is the old
        /// one plus one rather than its place in the build.
        /// </summary>
        static void Load(string sceneName, LoadSceneMode mode)
        {
            Scene old = active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in EngineLoop.AllGameObjects().Where(g => g.transform.parent == null && !g.dontDestroy))
                    EngineLoop.DestroyNow(go);
                sceneUnloaded?.Invoke(old);
                active = new Scene { handle = nextHandle++, name = sceneName, buildIndex = old.buildIndex + 1 };
                Time.LevelLoaded();
                activeSceneChanged?.Invoke(old, active);
            }
            Debug.Log("Scene loaded: " + sceneName);
            sceneLoaded?.Invoke(new Scene { handle = active.handle, name = sceneName }, mode);
        }
    }
}
