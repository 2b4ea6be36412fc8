// Stand-in for the Unity engine (written for this project): scenes and their loading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        static int nextHandle;
        public readonly int handle = ++nextHandle;
        public string name;
        public int buildIndex = -1;
        public bool isLoaded;
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public int buildIndex => data?.buildIndex ?? -1;
        public bool isLoaded => data != null && data.isLoaded;
        public int handle => data?.handle ?? 0;
        public GameObject[] GetRootGameObjects() => Roots(data);
        static GameObject[] Roots(SceneData data) =>
            EngineHost.LiveObjects().Where(g => g.sceneData == data && g.transform.parent == null).ToArray();
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object other) => other is Scene s && s == this;
        public override int GetHashCode() => handle;
        public override string ToString() => name ?? "(no scene)";
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> buildList = new List<(string, Action)>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<(int index, LoadSceneMode mode, AsyncOperation op)> pendingLoads = new List<(int, LoadSceneMode, AsyncOperation)>();
        static readonly List<AsyncOperation> pendingUnloads = new List<AsyncOperation>();
        static SceneData active, loading, dontDestroy;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static int sceneCount => loaded.Count;
        public static int sceneCountInBuildSettings => buildList.Count;

        internal static SceneData dontDestroyOnLoadScene =>
            dontDestroy ??= new SceneData { name = "DontDestroyOnLoad", isLoaded = true };

        internal static void AddToBuild(string name, Action build) => buildList.Add((name, build));

        internal static SceneData SceneForNewObject() => loading ?? active;

        internal static void MoveToScene(GameObject root, SceneData scene)
        {
            bool wasAsset = root.sceneData == null;
            foreach (var g in EngineHost.Subtree(root)) g.sceneData = scene;
            if (wasAsset && EngineHost.pendingWake == null)
                EngineHost.Wake(EngineHost.Subtree(root).SelectMany(g => g.components).ToList());
        }

        public static Scene GetActiveScene() => new Scene(active);
        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name));
        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(loaded.FirstOrDefault(s => s.buildIndex == buildIndex));

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.data == null || !scene.data.isLoaded || scene.data == dontDestroy) return false;
            if (scene.data == active) return true;
            var previous = new Scene(active);
            active = scene.data;
            activeSceneChanged?.Invoke(previous, scene);
            return true;
        }

        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(name, mode);
        public static void LoadScene(int buildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(buildIndex, mode);
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int index = buildList.FindIndex(s => s.name == name);
            if (index < 0)
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            return LoadSceneAsync(index, mode);
        }
        /// <summary>
        /// The build index is not checked here; an index outside the build list fails later, when
        /// the pending load is processed, whereas Unity logs an error and returns null at once.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int buildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            pendingLoads.Add((buildIndex, mode, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string name) => UnloadSceneAsync(GetSceneByName(name));
        /// <summary>
        /// The scene's roots are queued for destruction and the scene leaves the loaded list at
        /// once, even when it is the last loaded scene, which Unity refuses to unload; no
        /// sceneUnloaded event is raised.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var data = scene.data;
            if (data == null || !loaded.Contains(data)) return null;
            foreach (var root in scene.GetRootGameObjects()) Object.Destroy(root);
            loaded.Remove(data);
            data.isLoaded = false;
            if (active == data) active = loaded.FirstOrDefault();
            var op = new AsyncOperation();
            pendingUnloads.Add(op);
            return op;
        }

        /// <summary>Loads waiting since the last frame: builds each scene, wakes its objects, then tells the listeners.</summary>
        internal static void ProcessPending()
        {
            var loads = pendingLoads.ToList();
            pendingLoads.Clear();
            foreach (var (index, mode, op) in loads)
            {
                if (mode == LoadSceneMode.Single)
                    foreach (var s in loaded.ToList()) UnloadSceneAsync(new Scene(s));
                var data = new SceneData { name = buildList[index].name, buildIndex = index, isLoaded = true };
                loaded.Add(data);
                var wake = new List<Component>();
                EngineHost.pendingWake = wake;
                loading = data;
                try { buildList[index].build?.Invoke(); }
                finally { loading = null; EngineHost.pendingWake = null; }
                EngineHost.Wake(wake);
                if (active == null || mode == LoadSceneMode.Single) SetActiveScene(new Scene(data));
                op.isDone = true;
                sceneLoaded?.Invoke(new Scene(data), mode);
            }
        }

        internal static void FinishUnloads()
        {
            foreach (var op in pendingUnloads) op.isDone = true;
            pendingUnloads.Clear();
        }

        internal static void ResetAll()
        {
            buildList.Clear(); loaded.Clear(); pendingLoads.Clear(); pendingUnloads.Clear();
            active = loading = dontDestroy = null;
            sceneLoaded = null; activeSceneChanged = null;
        }
    }
}
