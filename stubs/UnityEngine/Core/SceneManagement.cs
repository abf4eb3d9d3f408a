// Stand-in for UnityEngine.SceneManagement: one active scene at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }

        public string name { get { return SceneManager.Info(m_Handle)?.name; } }
        public string path { get { return SceneManager.Info(m_Handle)?.path ?? ""; } }
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return GameObject.SceneRoots().Where(g => g.m_scene.m_Handle == h).ToArray();
        }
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
            // The path is always made from the name under Assets/Scenes, whereas Unity reports the
            // scene file's own asset path.
            s_scenes[h] = new SceneInfo { name = name, path = "Assets/Scenes/" + name + ".unity", buildIndex = buildIndex, loaded = true };
            return new Scene(h);
        }

        public static int sceneCount { get { return Loaded.Count(); } }

        public static Scene GetActiveScene() { return new Scene(s_active); }
        public static Scene GetSceneAt(int index) { return new Scene(Loaded.ElementAt(index).Key); }
    }
}
