using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Engine helpers for objects and hierarchies, and the global pre-update, update and late-update
    /// hooks: the proxies that run those phases install their Register/Unregister pair here.
    /// </summary>
    public static class UnityUtils
    {
        // [0] registers and [1] unregisters a callback with an order id
        private static Func<Action, int, bool>[] _preUpdateRegs;
        private static Func<Action, int, bool>[] _updateRegs;
        private static Func<Action, int, bool>[] _lateUpdateRegs;
        private static bool _logCallbackRegistered;

        #region objects
        /// <summary>
        /// Destroys at the end of the frame while playing, at once in edit mode.
        /// </summary>
        public static void DestroyObject(this UnityEngine.Object obj)
        {
            if (obj == null)
                return;
            if (Application.isPlaying)
                UnityEngine.Object.Destroy(obj);
            else
                UnityEngine.Object.DestroyImmediate(obj);
        }

        public static T RequireComponent<T>(this GameObject go) where T : Component
        {
            bool isNewAdd = false;
            return RequireComponent<T>(go, ref isNewAdd);
        }

        public static T RequireComponent<T>(this Component c) where T : Component
        {
            return RequireComponent<T>(c.gameObject);
        }

        public static T RequireComponent<T>(GameObject go, ref bool isNewAdd) where T : Component
        {
            var comp = go.GetComponent<T>();
            isNewAdd = comp == null;
            if (isNewAdd)
                comp = go.AddComponent<T>();
            return comp;
        }

        public static Component RequireComponent(GameObject go, Type type)
        {
            var comp = go.GetComponent(type);
            if (comp == null)
                comp = go.AddComponent(type);
            return comp;
        }

        /// <summary>
        /// Searches cur and its children, active or not, at most depth levels down.
        /// </summary>
        public static T[] GetComponentsInChildren<T>(Transform cur, int depth) where T : Component
        {
            var list = new List<T>();
            _CollectComponents(cur, depth, list);
            return list.ToArray();
        }

        private static void _CollectComponents<T>(Transform cur, int depth, List<T> list) where T : Component
        {
            if (cur == null || depth < 0)
                return;
            list.AddRange(cur.GetComponents<T>());
            for (int i = 0; i < cur.childCount; ++i)
                _CollectComponents(cur.GetChild(i), depth - 1, list);
        }

        public static T GetComponentInChildren_IgnoreActiveStatus<T>(this Transform cur) where T : Component
        {
            return cur == null ? null : cur.GetComponentInChildren<T>(true);
        }

        public static void ParentTo<T>(this IEnumerable<T> items, Transform parent) where T : Component
        {
            if (items == null)
                return;
            foreach (var item in items)
            {
                if (item != null)
                    item.transform.parent = parent;
            }
        }

        public static int GetLayerMask(params string[] layerNames)
        {
            return LayerMask.GetMask(layerNames);
        }

        public static void SetLayerRecursively(this GameObject go, int layer)
        {
            if (go == null)
                return;
            go.layer = layer;
            var t = go.transform;
            for (int i = 0; i < t.childCount; ++i)
                SetLayerRecursively(t.GetChild(i).gameObject, layer);
        }

        public static void SetLayerRecursively(this Component c, int layer)
        {
            if (c != null)
                SetLayerRecursively(c.gameObject, layer);
        }
        #endregion

        #region transforms
        /// <summary>
        /// Identity local position, rotation and scale.
        /// </summary>
        public static void Reset(this Transform t)
        {
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
        }

        public static void ResetTransform(GameObject go)
        {
            Reset(go.transform);
        }

        /// <summary>
        /// Rescales locally so the world scale becomes one.
        /// </summary>
        public static void ResetLossyScale(Transform t)
        {
            var lossy = t.lossyScale;
            var local = t.localScale;
            t.localScale = new Vector3(
                lossy.x != 0 ? local.x / lossy.x : 1,
                lossy.y != 0 ? local.y / lossy.y : 1,
                lossy.z != 0 ? local.z / lossy.z : 1);
        }

        /// <summary>
        /// Puts dst at src's world position and rotation and gives it src's local scale.
        /// </summary>
        public static void CopyTransformSRT(Transform src, Transform dst)
        {
            dst.position = src.position;
            dst.rotation = src.rotation;
            dst.localScale = src.localScale;
        }

        /// <summary>
        /// Returns parent when it is cur or one of cur's ancestors, else null.
        /// </summary>
        public static Transform FindParent(Transform cur, Transform parent)
        {
            for (var t = cur; t != null; t = t.parent)
            {
                if (t == parent)
                    return parent;
            }
            return null;
        }

        /// <summary>
        /// Depth-first search of cur and its descendants for the first one with that name.
        /// </summary>
        public static Transform SearchHierarchy(Transform cur, string name, bool includeInactive = true)
        {
            if (cur == null)
                return null;
            if (cur.name == name && (includeInactive || cur.gameObject.activeInHierarchy))
                return cur;
            for (int i = 0; i < cur.childCount; ++i)
            {
                var found = SearchHierarchy(cur.GetChild(i), name, includeInactive);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Visits cur, then the children of every node for which visit returned true.
        /// </summary>
        public static void WalkHierarchy(Transform cur, Func<Transform, bool> visit)
        {
            if (cur == null || !visit(cur))
                return;
            for (int i = 0; i < cur.childCount; ++i)
                WalkHierarchy(cur.GetChild(i), visit);
        }

        /// <summary>
        /// "root/child/cur", from the top of the hierarchy.
        /// </summary>
        public static string GetHierarchyPath(this Transform cur)
        {
            return GetHierarchyPathFrom(cur, null);
        }

        /// <summary>
        /// The "a/b/cur" path below root (root itself not included); a null root, or one that is
        /// not above cur, gives the path from the top.
        /// </summary>
        public static string GetHierarchyPathFrom(Transform cur, Transform root)
        {
            if (cur == null)
                return string.Empty;
            var sb = new StringBuilder(cur.name);
            for (var t = cur.parent; t != null && t != root; t = t.parent)
                sb.Insert(0, '/').Insert(0, t.name);
            return sb.ToString();
        }
        #endregion

        #region global update hooks
        public static void SetGlobalPreUpdateRegister(Func<Action, int, bool>[] regs) { _preUpdateRegs = regs; }
        public static void SetGlobalUpdateRegister(Func<Action, int, bool>[] regs) { _updateRegs = regs; }
        public static void SetGlobalLateUpdateRegister(Func<Action, int, bool>[] regs) { _lateUpdateRegs = regs; }

        public static bool RegisterGlobalPreUpdate(Action func, int orderId = int.MaxValue) { return _Call(_preUpdateRegs, 0, func, orderId); }
        public static bool UnregisterGlobalPreUpdate(Action func, int orderId = int.MaxValue) { return _Call(_preUpdateRegs, 1, func, orderId); }
        public static bool RegisterGlobalUpdate(Action func, int orderId = int.MaxValue) { return _Call(_updateRegs, 0, func, orderId); }
        public static bool UnregisterGlobalUpdate(Action func, int orderId = int.MaxValue) { return _Call(_updateRegs, 1, func, orderId); }
        public static bool RegisterGlobalLateUpdate(Action func, int orderId = int.MaxValue) { return _Call(_lateUpdateRegs, 0, func, orderId); }
        public static bool UnregisterGlobalLateUpdate(Action func, int orderId = int.MaxValue) { return _Call(_lateUpdateRegs, 1, func, orderId); }

        private static bool _Call(Func<Action, int, bool>[] regs, int index, Action func, int orderId)
        {
            return regs != null && regs.Length > index && regs[index] != null && regs[index](func, orderId);
        }
        #endregion

        /// <summary>
        /// Copies every engine log line, once registered, to log.txt in the persistent data folder.
        /// </summary>
        public static void RegisterLogCallback()
        {
            if (_logCallbackRegistered)
                return;
            _logCallbackRegistered = true;
            string path = Path.Combine(Application.persistentDataPath, "log.txt");
            Application.logMessageReceived += (condition, stackTrace, type) =>
            {
                try
                {
                    File.AppendAllText(path, string.Format("[{0}] {1}\n", type, condition));
                    if (type == LogType.Error || type == LogType.Exception)
                        File.AppendAllText(path, stackTrace + "\n");
                }
                catch (IOException)
                {
                }
            };
        }
    }
}
