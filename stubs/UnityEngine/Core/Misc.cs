// Stand-in for small engine types: UnityException, LayerMask, Cursor, UnityEngine.Scripting.Preserve,
// AOT.MonoPInvokeCallback and UnityEngine.Profiling.Profiler (counts samples, measures the managed heap).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException() : base("A Unity Runtime error occurred!") { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException() { }
        public MissingComponentException(string message) : base(message) { }
    }

    public class UnassignedReferenceException : Exception
    {
        public UnassignedReferenceException() { }
        public UnassignedReferenceException(string message) : base(message) { }
    }

    public struct LayerMask
    {
        // the engine's built-in layers; user layers come from the project settings: the optional file
        // ProjectSettings/Layers.txt beside the Assets folder, one "<index> <name>" a line
        static string[] s_names;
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

        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? Names[layer] ?? "" : ""; }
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
        // names a user layer (the project settings' tag manager in the real engine)
        public static void SetLayerName(int layer, string name) { Names[layer] = name; }
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }
}

namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate, Inherited = false)]
    public class PreserveAttribute : Attribute { }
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
        [ThreadStatic] static Stack<string> s_samples;
        public static bool enabled { get; set; }
        public static bool supported { get { return false; } }
        public static string logFile { get; set; }
        public static bool enableBinaryLog { get; set; }
        public static int maxNumberOfSamplesPerFrame { get; set; }
        public static long maxUsedMemory { get; set; }

        public static void BeginSample(string name) { (s_samples ?? (s_samples = new Stack<string>())).Push(name); }
        public static void BeginSample(string name, Object targetObject) { BeginSample(name); }
        public static void EndSample() { if (s_samples != null && s_samples.Count > 0) s_samples.Pop(); }
        public static void BeginThreadProfiling(string threadGroupName, string threadName) { }
        public static void EndThreadProfiling() { }

        public static long GetTotalAllocatedMemoryLong() { return GC.GetTotalMemory(false); }
        public static long GetTotalReservedMemoryLong() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
        public static long GetTotalUnusedReservedMemoryLong() { return Math.Max(0, GetTotalReservedMemoryLong() - GetTotalAllocatedMemoryLong()); }
        public static long GetMonoHeapSizeLong() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
        public static long GetMonoUsedSizeLong() { return GC.GetTotalMemory(false); }
        public static long GetTempAllocatorSize() { return 0; }
        public static long GetAllocatedMemoryForGraphicsDriver() { return 0; }
        public static long GetRuntimeMemorySizeLong(Object o) { return 0; }
        [Obsolete] public static uint GetTotalAllocatedMemory() { return (uint)GetTotalAllocatedMemoryLong(); }
        [Obsolete] public static uint GetTotalReservedMemory() { return (uint)GetTotalReservedMemoryLong(); }
        [Obsolete] public static uint GetTotalUnusedReservedMemory() { return (uint)GetTotalUnusedReservedMemoryLong(); }
        [Obsolete] public static uint GetMonoHeapSize() { return (uint)GetMonoHeapSizeLong(); }
        [Obsolete] public static uint GetMonoUsedSize() { return (uint)GetMonoUsedSizeLong(); }
        [Obsolete] public static int GetRuntimeMemorySize(Object o) { return 0; }
    }
}
