// Stand-in for the Unity engine: scenes, built in code by registered setups, loaded at the end of a frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        public string Name;
        public int BuildIndex = -1;
        public bool Loaded;
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data?.Name; } }
        public int buildIndex { get { return data?.BuildIndex ?? -1; } }
        public bool isLoaded { get { return data != null && data.Loaded; } }
        public bool IsValid() { return data != null; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects()
        {
            SceneData d = data;
            return Engine.AllLive().Where(go => !go.isAsset && go.transform.parentRef == null && go.sceneRef.data == d).ToArray();
        }
        public bool Equals(Scene other) { return data == other.data; }
        public override bool Equals(object obj) { return obj is Scene s && Equals(s); }
        public override int GetHashCode() { return data?.GetHashCode() ?? 0; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, (int index, Action build)> registered = new Dictionary<string, (int, Action)>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> requests = new List<(string, LoadSceneMode, AsyncOperation)>();
        static readonly SceneData dontDestroy = new SceneData { Name = "DontDestroyOnLoad", Loaded = true };
        static SceneData active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        /// <summary>Stand-in entry point: registers a scene's setup, which creates its objects in code.</summary>
        public static void Register(string name, int buildIndex, Action build) { registered[name] = (buildIndex, build); }

        internal static void ResetAll()
        {
            loaded.Clear(); requests.Clear(); active = null;
        }

        internal static Scene ActiveOrDefault()
        {
            if (active == null)
            {
                active = new SceneData { Name = "Untitled", Loaded = true };
                loaded.Add(active);
            }
            return new Scene(active);
        }

        public static int sceneCount { get { return loaded.Count; } }
        public static Scene GetActiveScene() { return new Scene(active); }
        public static Scene GetSceneAt(int index) { return new Scene(loaded[index]); }
        public static Scene GetSceneByName(string name) { return new Scene(loaded.FirstOrDefault(s => s.Name == name)); }

        static string NameOf(int buildIndex)
        {
            foreach (var r in registered) if (r.Value.index == buildIndex) return r.Key;
            throw new ArgumentException("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings");
        }
        static string Checked(string name)
        {
            if (!registered.ContainsKey(name))
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return name;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { requests.Add((Checked(sceneName), mode, null)); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex)); }

        /// <summary>
        /// The scene is unloaded and its operation completed before this returns, even when it is
        /// the last loaded scene, while Unity unloads over later frames and refuses to unload the
        /// only loaded scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return Unload(loaded.FirstOrDefault(s => s.Name == sceneName)); }

        static AsyncOperation Unload(SceneData scene)
        {
            if (scene == null || !loaded.Contains(scene)) return null;
            var op = new AsyncOperation();
            Engine.DestroyScene(scene);
            scene.Loaded = false;
            loaded.Remove(scene);
            if (active == scene) active = loaded.FirstOrDefault();
            sceneUnloaded?.Invoke(new Scene(scene));
            op.Complete();
            return op;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parentRef != null) throw new ArgumentException("Gameobject is not a root in a scene");
            go.sceneRef = scene;
        }

        internal static void MoveToDontDestroy(GameObject root) { root.sceneRef = new Scene(dontDestroy); }

        internal static void ProcessRequests()
        {
            while (requests.Count > 0)
            {
                var request = requests[0];
                if (request.op != null && !request.op.allowSceneActivation) return;
                requests.RemoveAt(0);
                Load(request.name, request.mode);
                request.op?.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (SceneData s in loaded.ToArray()) Unload(s);
            var (index, build) = registered[name];
            var scene = new SceneData { Name = name, BuildIndex = index };
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || active == null) active = scene;
            Engine.BuildingScene = scene;
            try { build(); }
            finally { Engine.BuildingScene = null; }
            scene.Loaded = true;
            foreach (GameObject root in new Scene(scene).GetRootGameObjects()) Engine.Activate(root);
            sceneLoaded?.Invoke(new Scene(scene), mode);
        }
    }
}
