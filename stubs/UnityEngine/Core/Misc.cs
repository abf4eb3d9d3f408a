// Stand-in for small engine types: UnityException, LayerMask,
// AOT.MonoPInvokeCallback and UnityEngine.Profiling.Profiler (measures the managed heap).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException() : base("A Unity Runtime error occurred!") { }
        public UnityException(string message) : base(message) { }
    }

    public struct LayerMask
    {
        // the engine's built-in layers; user layers come from the project settings: the optional file
        // ProjectSettings/Layers.txt beside the Assets folder, one "<index> <name>" a line
        static string[] s_names;
        /// <summary>
        /// Unity takes layer names from its tag manager; this stub names only the built-in slots
        /// and the lines of the optional text file, and caches them until ResetNames.
        /// </summary>
        static string[] Names
        {
            get
            {
                if (s_names != null) return s_names;
                var names = new string[32];
                names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast";
                names[4] = "Water"; names[5] = "UI";
                string file = System.IO.Path.Combine(Application.dataPath, "..", "ProjectSettings", "Layers.txt");
                if (System.IO.File.Exists(file))
                    foreach (string line in System.IO.File.ReadAllLines(file))
                    {
                        string t = line.Trim();
                        int sp = t.IndexOf(' ');
                        if (sp > 0 && int.TryParse(t.Substring(0, sp), out int i) && i >= 0 && i < 32) names[i] = t.Substring(sp + 1).Trim();
                    }
                return s_names = names;
            }
        }
        internal static void ResetNames() { s_names = null; }

        int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            string[] names = Names;
            for (int i = 0; i < 32; i++) if (names[i] != null && names[i] == layerName) return i;
            return -1;
        }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l != -1) mask |= 1 << l;
            }
            return mask;
        }
    }
}

namespace UnityEngine.Scripting
{
}

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static bool enabled { get; set; }

        /// <summary>
        /// This stub returns the managed heap size from GC.GetTotalMemory. Unity's method reports
        /// the native memory the engine has allocated instead.
        /// </summary>
        public static long GetTotalAllocatedMemoryLong() { return GC.GetTotalMemory(false); }
    }
}
