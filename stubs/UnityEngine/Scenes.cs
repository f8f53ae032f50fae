// Stands in for the Unity engine: scene management (UnityEngine.SceneManagement). Scenes are
// registered by the host with a build action (SceneManager.RegisterScene, the stand-in's own).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal sealed class SceneData
    {
        internal readonly string name;
        internal readonly Action build;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal bool loaded;
        internal bool building;

        internal SceneData(string name, Action build)
        {
            this.name = name;
            this.build = build;
        }
    }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data?.name; } }
        public bool isLoaded { get { return data != null && data.loaded; } }
        public bool IsValid() { return data != null && data.loaded; }

        public GameObject[] GetRootGameObjects()
        {
            return data == null ? new GameObject[0] : data.roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return ReferenceEquals(a.data, b.data); }
        public static bool operator !=(Scene a, Scene b) { return !ReferenceEquals(a.data, b.data); }
        public bool Equals(Scene other) { return ReferenceEquals(data, other.data); }
        public override bool Equals(object obj) { return obj is Scene s && Equals(s); }
        public override int GetHashCode() { return data == null ? 0 : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(data); }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> registry = new Dictionary<string, Action>();
        internal static readonly List<SceneData> loadedScenes = new List<SceneData>();
        internal static SceneData activeScene;

        /// <summary>
        /// The stand-in's own: registers a scene by name. Loading it runs build with that scene as
        /// the target of new GameObjects and no Awake; then every active component awakes.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            registry[name] = build;
        }

        public static int sceneCount { get { return loadedScenes.Count; } }

        public static Scene GetActiveScene() { return new Scene(activeScene); }

        public static Scene GetSceneAt(int index) { return new Scene(loadedScenes[index]); }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in loadedScenes)
                if (s.name == name) return new Scene(s);
            return default(Scene);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        /// <summary>Immediate.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!CanLoad(sceneName)) return;
            // This loads the scene at once. The old scenes are destroyed and the new one is built
            // and awoken before the call returns. In Unity, SceneManager.LoadScene only completes
            // in the next frame.
            LoadNow(sceneName, mode);
        }

        /// <summary>Done when the frame loop has loaded it (the next Engine.Step); null for an unknown scene.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!CanLoad(sceneName)) return null;
            var op = new AsyncOperation();
            Engine.pendingSceneOperations.Add(() =>
            {
                LoadNow(sceneName, mode);
                op.Complete();
            });
            return op;
        }

        /// <summary>Destroys the scene's objects on the next Engine.Step.</summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            SceneData scene = null;
            foreach (SceneData s in loadedScenes)
                if (s.name == sceneName) { scene = s; break; }
            // This stub also lets the only loaded scene be unloaded, which leaves no active scene.
            // In Unity, unloading the last loaded scene is not supported: it logs a warning and
            // returns no operation.
            if (scene == null) throw new ArgumentException("Scene to unload is invalid");
            var op = new AsyncOperation();
            Engine.pendingSceneOperations.Add(() =>
            {
                UnloadNow(scene);
                op.Complete();
            });
            return op;
        }

        private static bool CanLoad(string sceneName)
        {
            if (!string.IsNullOrEmpty(sceneName) && registry.ContainsKey(sceneName)) return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            return false;
        }

        private static void LoadNow(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (SceneData old in loadedScenes.ToArray()) UnloadNow(old);
            var scene = new SceneData(sceneName, registry[sceneName]);
            loadedScenes.Add(scene);
            if (activeScene == null || mode == LoadSceneMode.Single) activeScene = scene;
            scene.loaded = true;
            scene.building = true;
            SceneData previous = Engine.buildingScene;
            Engine.buildingScene = scene;
            try { scene.build?.Invoke(); }
            finally
            {
                Engine.buildingScene = previous;
                scene.building = false;
            }
            Engine.AwakenScene(scene);
        }

        private static void UnloadNow(SceneData scene)
        {
            if (!scene.loaded) return;
            foreach (GameObject root in scene.roots.ToArray()) Engine.DestroyGameObjectNow(root);
            scene.loaded = false;
            loadedScenes.Remove(scene);
            if (activeScene == scene) activeScene = loadedScenes.Count > 0 ? loadedScenes[0] : null;
        }

        internal static void Clear()
        {
            foreach (SceneData s in loadedScenes) s.loaded = false;
            loadedScenes.Clear();
            activeScene = null;
            registry.Clear();
        }
    }
}
