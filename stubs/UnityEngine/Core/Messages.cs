// Part of the engine stand-in: sends MonoBehaviour/ScriptableObject messages (Awake, OnEnable, Update,
// SendMessage targets...) found by name by reflection (any visibility, declared on the script's own
// classes, not the engine's base classes), and resolves type names (component names in prefabs, AddComponent(string)).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> s_cache = new Dictionary<(Type, string), MethodInfo[]>();

        // methods named name on the script's classes, most derived first, below MonoBehaviour/ScriptableObject
        static MethodInfo[] Find(Type type, string name)
        {
            lock (s_cache)
            {
                if (s_cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                {
                    MethodInfo[] ms = t.GetMethods(Flags).Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToArray();
                    list.AddRange(ms);
                }
                found = list.ToArray();
                s_cache[(type, name)] = found;
                return found;
            }
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component)
                || t == typeof(ScriptableObject) || t == typeof(Object) || t == typeof(object);
        }

        internal static bool Has(Object target, string name) { return Find(target.GetType(), name).Length > 0; }

        static MethodInfo Pick(MethodInfo[] ms, object arg, bool hasArg)
        {
            MethodInfo noArg = null;
            foreach (MethodInfo m in ms)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { noArg = noArg ?? m; continue; }
                Type pt = ps[0].ParameterType;
                if (!hasArg) { if (ps[0].IsOptional || !pt.IsValueType) return m; continue; }
                if (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg)) return m;
            }
            return noArg;
        }

        // calls the message; exceptions are logged as the engine does. Returns the method's result.
        internal static object Invoke(Object target, string name, object arg, bool hasArg, out bool called)
        {
            called = false;
            MethodInfo m = Pick(Find(target.GetType(), name), arg, hasArg);
            if (m == null) return null;
            called = true;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { hasArg ? arg : (m.GetParameters()[0].IsOptional ? m.GetParameters()[0].DefaultValue : null) };
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void Call(Object target, string name)
        {
            object r = Invoke(target, name, null, false, out _);
            // Every message that returns an IEnumerator is started as a coroutine of its
            // behaviour, Awake and Update included; Unity runs only some messages, such as Start,
            // as coroutines and reports an error for a coroutine Update.
            if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
        }

        internal static IEnumerator CallForEnumerator(MonoBehaviour target, string name, object arg)
        {
            return Invoke(target, name, arg, arg != null, out _) as IEnumerator;
        }

        // SendMessage: every MonoBehaviour on go that has the method
        internal static bool Send(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
                MethodInfo m = Pick(Find(c.GetType(), name), value, value != null);
                if (m == null) continue;
                received = true;
                object r = Invoke(mb, name, value, value != null, out _);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            return received;
        }

        internal static void SendToHierarchy(GameObject go, string name)
        {
            foreach (GameObject g in go.SelfAndDescendants(true).ToArray()) Send(g, name, null);
        }

        // ---- lifecycle ----
        internal static void AwakeAndEnable(Component c)
        {
            if (c is MonoBehaviour mb && !mb.m_awoken)
            {
                mb.m_awoken = true;
                Call(mb, "Awake");
            }
            if (c is Behaviour b && b.m_enabled && !b.m_destroyed && b.m_gameObject.activeInHierarchy) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            if (b is MonoBehaviour mb)
            {
                if (!mb.m_awoken) { mb.m_awoken = true; Call(mb, "Awake"); }
                if (b.m_enabled && !b.m_destroyed) Call(mb, "OnEnable");
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (b is MonoBehaviour mb) { if (mb.m_awoken) Call(mb, "OnDisable"); }
        }

        // the active-in-hierarchy state of go (and its children that follow it) changed
        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            // objects whose own state lets them follow: go and descendants with activeSelf
            var affected = new List<GameObject>();
            Collect(go, affected);
            if (nowActive)
            {
                // Awake for every behaviour first (per object), then OnEnable, as the engine does per object
                foreach (GameObject g in affected)
                    foreach (Component c in g.m_components.ToArray())
                        if (!c.m_destroyed && g.activeInHierarchy) AwakeAndEnable(c);
            }
            else
            {
                foreach (GameObject g in affected)
                    foreach (Component c in g.m_components.ToArray())
                    {
                        if (c.m_destroyed) continue;
                        if (c is MonoBehaviour mb) EngineLoop.StopAllCoroutines(mb);
                        if (c is Behaviour b && b.m_enabled) Disable(b);
                    }
            }
        }
        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_transform.m_children.ToArray())
                if (child.m_gameObject.m_activeSelf) Collect(child.m_gameObject, into);
        }
    }

    static class TypeResolver
    {
        static readonly Dictionary<string, Type> s_cache = new Dictionary<string, Type>();

        internal static bool NameMatches(Type t, string name)
        {
            return t.Name == name || t.FullName == name;
        }

        // a type by full or short name over the loaded assemblies (engine types first)
        internal static Type Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (s_cache)
            {
                if (s_cache.TryGetValue(name, out Type t)) return t;
                t = Type.GetType(name, false) ?? Search(name);
                if (t == null && LoadReferencedAssemblies()) t = Search(name);
                if (t != null) s_cache[name] = t;
                return t;
            }
        }

        static bool s_referencesLoaded;

        // assemblies are loaded when first used: a prefab may name a type of one not used yet
        static bool LoadReferencedAssemblies()
        {
            if (s_referencesLoaded) return false;
            s_referencesLoaded = true;
            var seen = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (queue.Count > 0)
                foreach (AssemblyName an in queue.Dequeue().GetReferencedAssemblies())
                {
                    if (!seen.Add(an.Name)) continue;
                    try { queue.Enqueue(Assembly.Load(an)); } catch (Exception) { }
                }
            return true;
        }

        static Type Search(string name)
        {
            Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly a in asms.OrderBy(a => a == typeof(Object).Assembly ? 0 : 1))
            {
                Type t = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false);
                if (t != null) return t;
            }
            foreach (Assembly a in asms)
            {
                if (a.IsDynamic) continue;
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                Type t = types.FirstOrDefault(x => x.Name == name);
                if (t != null) return t;
            }
            return null;
        }
    }
}
