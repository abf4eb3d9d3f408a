// Stand-in for UnityEngine.Object (the engine's base object): names, instance ids, the live-object
// registry, Destroy (deferred to frame end), Instantiate (clones a GameObject hierarchy) and the
// "destroyed object equals null" comparison.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61,
    }

    public class Object
    {
        static int s_nextId = 1;
        // every live object (GameObjects, components, assets) in creation order
        internal static readonly List<Object> s_live = new List<Object>();

        int m_id;
        string m_name;
        internal bool m_destroyed;
        internal bool m_pendingDestroy;
        internal bool m_dontDestroyOnLoad;
        // a template loaded from a prefab: not part of the scene (not found by Find / FindObjectOfType)
        internal bool m_isAsset;

        public Object()
        {
            lock (s_live)
            {
                // Ids here count up from 1 in creation order. Unity gives objects created at run
                // time negative ids and makes no promise about their order.
                m_id = s_nextId++;
                s_live.Add(this);
            }
        }

        // a member-wise copy registered as a new object (Instantiate of plain assets)
        internal Object ShallowClone()
        {
            Object c = (Object)MemberwiseClone();
            c.m_destroyed = c.m_pendingDestroy = c.m_dontDestroyOnLoad = false;
            lock (s_live)
            {
                c.m_id = s_nextId++;
                s_live.Add(c);
            }
            return c;
        }

        internal static Object[] LiveSnapshot()
        {
            lock (s_live) return s_live.ToArray();
        }

        public string name
        {
            get { return this is Component c && c.m_gameObject != null ? c.m_gameObject.name : (m_name ?? ""); }
            set { if (this is Component c && c.m_gameObject != null) c.m_gameObject.name = value; else m_name = value == null ? null : new string(value.AsSpan()); }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_id; }
        public override int GetHashCode() { return m_id; }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && !IsAlive(this)); }
        public override string ToString() { return IsAlive(this) ? name + " (" + GetType().FullName + ")" : "null"; }

        internal static bool IsAlive(Object o) { return (object)o != null && !o.m_destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = !IsAlive(x), yNull = !IsAlive(y);
            if (xNull && yNull) return true;
            if (xNull || yNull) return false;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return IsAlive(exists); }

        // ---- destruction ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            if (IsAssetPart(obj)) { AssetError(); return; }
            if (obj is Transform) { Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead."); return; }
            if (t > 0f) { EngineLoop.ScheduleDestroy(obj, t); return; }
            if (obj.m_pendingDestroy) return;
            obj.m_pendingDestroy = true;
            EngineLoop.QueueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj)) return;
            if (!allowDestroyingAssets && IsAssetPart(obj)) { AssetError(); return; }
            if (obj is Transform) { Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead."); return; }
            obj.DestroyNow();
        }
        // an object loaded by Resources (or a part of a loaded prefab)
        static bool IsAssetPart(Object obj)
        {
            return obj.m_isAsset || (obj is Component c && c.m_gameObject != null && c.m_gameObject.m_isAsset);
        }
        static void AssetError()
        {
            Debug.LogError("Destroying assets is not permitted to avoid data loss.\nIf you really want to remove an asset use DestroyImmediate (theObject, true);");
        }

        // actually destroy: overridden by GameObject (whole hierarchy) and Component (messages)
        internal virtual void DestroyNow()
        {
            MarkDestroyed();
        }
        internal void MarkDestroyed()
        {
            if (m_destroyed) return;
            m_destroyed = true;
            lock (s_live) s_live.Remove(this);
            if (this is MonoBehaviour mb) EngineLoop.s_behaviours.Remove(mb);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (!IsAlive(target)) return;
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) { target.m_dontDestroyOnLoad = true; return; }
            GameObject root = go.transform.root.gameObject;
            root.m_dontDestroyOnLoad = true;
            root.SetScene(SceneManagement.SceneManager.DontDestroyOnLoadScene());
        }

        // ---- instantiate ----
        public static Object Instantiate(Object original)
        {
            return CloneObject(original, null, false, null, null);
        }
        public static Object Instantiate(Object original, Transform parent)
        {
            return CloneObject(original, parent, false, null, null);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return CloneObject(original, null, true, position, rotation);
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

        static Object CloneObject(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go)
                return Cloning.CloneGameObject(go, parent, worldSpace, position, rotation);
            if (original is Component comp)
            {
                GameObject clone = Cloning.CloneGameObject(comp.gameObject, parent, worldSpace, position, rotation);
                int index = comp.gameObject.m_components.IndexOf(comp);
                return clone.m_components[index];
            }
            return Cloning.CloneAsset(original);
        }

        // ---- finding ----
        static bool InScene(Object o, bool includeInactive)
        {
            if (o.m_destroyed || o.m_isAsset) return false;
            GameObject go = o as GameObject ?? (o as Component)?.m_gameObject;
            if (go == null) return !(o is Component);
            if (go.m_isAsset) return false;
            if (includeInactive) return true;
            if (!go.activeInHierarchy) return false;
            return !(o is Behaviour b) || b.enabled;
        }

        public static Object FindObjectOfType(Type type) { return FindObjectOfType(type, false); }
        public static Object FindObjectOfType(Type type, bool includeInactive)
        {
            // The live list is walked in creation order, so the first match is the oldest live
            // object. Unity makes no promise about which match it returns.
            foreach (Object o in LiveSnapshot())
                if (type.IsInstanceOfType(o) && InScene(o, includeInactive)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T), false); }
        public static Object[] FindObjectsOfType(Type type) { return FindObjectsOfType(type, false); }
        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            Object[] found = LiveSnapshot().Where(o => type.IsInstanceOfType(o) && InScene(o, includeInactive)).ToArray();
            // as in Unity, the array's element type is the type asked for, so `as T[]` works
            if (!typeof(Object).IsAssignableFrom(type) || type == typeof(Object)) return found;
            Object[] typed = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return typed;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType<T>(false); }
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            // Results keep creation order here. Unity returns them in no set order.
            return LiveSnapshot().OfType<T>().Where(o => InScene(o, includeInactive)).ToArray();
        }
    }
}
