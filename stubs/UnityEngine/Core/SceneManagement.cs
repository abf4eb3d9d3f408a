// Stand-in for UnityEngine.SceneManagement: one active scene at a time. Loading a scene (at the start of
// the next frame) destroys the objects that are not marked DontDestroyOnLoad and, when the Assets
// folder holds "Scenes/<name>.scene" (the prefab text format, see Prefabs.cs), creates its objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    public struct Scene
    {
        internal int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }

        public int handle { get { return m_Handle; } }
        public string name { get { return SceneManager.Info(m_Handle)?.name; } }
        public string path { get { return SceneManager.Info(m_Handle)?.path ?? ""; } }
        public int buildIndex { get { return SceneManager.Info(m_Handle)?.buildIndex ?? -1; } }
        public bool isLoaded { get { return SceneManager.Info(m_Handle)?.loaded ?? false; } }
        public bool isDirty { get { return false; } }
        public bool IsValid() { return SceneManager.Info(m_Handle) != null; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return GameObject.SceneRoots().Where(g => g.m_scene.m_Handle == h).ToArray();
        }
        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }
        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
        public override bool Equals(object other) { return other is Scene s && s.m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        internal sealed class SceneInfo
        {
            public string name, path;
            public int buildIndex;
            public bool loaded;
        }

        static readonly Dictionary<int, SceneInfo> s_scenes = new Dictionary<int, SceneInfo>();
        static int s_nextHandle;
        static int s_active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager() { Reset(); }

        internal static SceneInfo Info(int handle) { return s_scenes.TryGetValue(handle, out SceneInfo i) ? i : null; }

        // back to one loaded start scene (handle 1, build index 0)
        internal static void Reset()
        {
            s_scenes.Clear();
            s_nextHandle = 1;
            s_ddol = 0;
            s_active = NewScene("Main", 0).m_Handle;
        }

        // the scene that objects marked DontDestroyOnLoad move to (not counted among the loaded scenes)
        static int s_ddol;
        internal static Scene DontDestroyOnLoadScene()
        {
            if (s_ddol == 0)
            {
                s_ddol = s_nextHandle++;
                s_scenes[s_ddol] = new SceneInfo { name = "DontDestroyOnLoad", path = "", buildIndex = -1, loaded = true };
            }
            return new Scene(s_ddol);
        }
        static IEnumerable<KeyValuePair<int, SceneInfo>> Loaded { get { return s_scenes.Where(p => p.Value.loaded && p.Key != s_ddol); } }

        static Scene NewScene(string name, int buildIndex)
        {
            int h = s_nextHandle++;
            s_scenes[h] = new SceneInfo { name = name, path = "Assets/Scenes/" + name + ".unity", buildIndex = buildIndex, loaded = true };
            return new Scene(h);
        }

        public static int sceneCount { get { return Loaded.Count(); } }
        public static int sceneCountInBuildSettings { get { return BuildScenes().Length; } }

        public static Scene GetActiveScene() { return new Scene(s_active); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Scene old = GetActiveScene();
            s_active = scene.m_Handle;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) { return new Scene(Loaded.ElementAt(index).Key); }
        public static Scene GetSceneByName(string name)
        {
            foreach (var p in Loaded) if (p.Value.name == name) return new Scene(p.Key);
            return new Scene(0);
        }
        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (var p in Loaded) if (p.Value.buildIndex == buildIndex) return new Scene(p.Key);
            return new Scene(0);
        }

        // scene files under Assets/Scenes, sorted: their order stands for the build settings
        static string[] BuildScenes()
        {
            string dir = Path.Combine(Application.dataPath, "Scenes");
            if (!Directory.Exists(dir)) return new string[0];
            return Directory.GetFiles(dir, "*.scene").Select(f => Path.GetFileNameWithoutExtension(f)).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }
        static string NameOf(int buildIndex)
        {
            string[] all = BuildScenes();
            return buildIndex >= 0 && buildIndex < all.Length ? all[buildIndex] : null;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadSceneAsync(sceneBuildIndex, mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            string name = NameOf(sceneBuildIndex);
            if (name == null && sceneBuildIndex == 0) name = "Main";
            if (name == null)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            return LoadSceneAsync(name, mode);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            string name = Path.GetFileNameWithoutExtension(sceneName ?? "");
            var op = new SceneLoadOperation(name, mode);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded) return null;
            Unload(scene);
            var op = new AsyncOperation();
            return op;
        }
        [Obsolete] public static bool UnloadScene(string sceneName) { return UnloadSceneAsync(sceneName) != null; }

        static void Unload(Scene scene)
        {
            foreach (GameObject root in scene.GetRootGameObjects()) root.DestroyNow();
            s_scenes[scene.m_Handle].loaded = false;
            sceneUnloaded?.Invoke(scene);
        }

        // loads the scene when the loop ticks the operation (next frame), if allowSceneActivation
        sealed class SceneLoadOperation : AsyncOperation
        {
            readonly string m_name;
            readonly LoadSceneMode m_mode;
            internal SceneLoadOperation(string name, LoadSceneMode mode) { m_name = name; m_mode = mode; }

            protected internal override void OnFrame()
            {
                if (!allowSceneActivation) { SetProgress(0.9f); return; }
                Finish();
                Load(m_name, m_mode);
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            int buildIndex = Array.IndexOf(BuildScenes(), name);
            if (mode == LoadSceneMode.Single)
            {
                foreach (var p in Loaded.ToArray()) Unload(new Scene(p.Key));
                Time.s_levelLoadTime = Time.s_time;
            }
            Scene scene = NewScene(name, buildIndex);
            Scene old = GetActiveScene();
            if (mode == LoadSceneMode.Single) s_active = scene.m_Handle;
            string file = Path.Combine(Application.dataPath, "Scenes", name + ".scene");
            if (File.Exists(file))
            {
                int prev = s_active;
                s_active = scene.m_Handle;
                Prefabs.CreateScene(file);
                s_active = prev;
            }
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, scene);
            sceneLoaded?.Invoke(scene, mode);
        }
    }
}
