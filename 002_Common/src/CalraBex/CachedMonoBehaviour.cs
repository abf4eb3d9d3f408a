using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalraBex
{
    /// <summary>
    /// Base component that keeps its transform in m_transform and turns Awake/OnDestroy into the
    /// OnAwake/OnFinish hooks; its static helpers look components up and add them when missing.
    /// </summary>
    public class CachedMonoBehaviour : MonoBehaviour
    {
        private static readonly HashSet<Type> _registeredTypes = new HashSet<Type>();

        [NonSerialized]
        protected Transform m_transform;

        /// <summary>
        /// Slot transforms below this component; none by default.
        /// </summary>
        public virtual Transform[] subSlots
        {
            get { return null; }
        }

        /// <summary>
        /// Subclasses register themselves from their static constructors.
        /// </summary>
        public static void RegisterCachedMonoBehaviourType(Type type)
        {
            lock (_registeredTypes)
                _registeredTypes.Add(type);
        }

        public static T GetComponent<T>(Transform t) where T : Component
        {
            return t == null ? null : t.GetComponent<T>();
        }

        public static T Require<T>(GameObject go) where T : Component
        {
            var comp = go.GetComponent<T>();
            return comp != null ? comp : go.AddComponent<T>();
        }

        public static T RequireComponent<T>(GameObject go) where T : Component
        {
            return Require<T>(go);
        }

        /// <summary>
        /// Fills list (cleared first) with the T components of go and its children.
        /// </summary>
        public static void GetComponentsInChildren<T>(List<T> list, GameObject go, bool includeInactive) where T : Component
        {
            list.Clear();
            if (go != null)
                list.AddRange(go.GetComponentsInChildren<T>(includeInactive));
        }

        protected void Awake()
        {
            if (m_transform == null)
                m_transform = transform;
            OnAwake();
        }

        protected void OnDestroy()
        {
            OnFinish();
        }

        protected virtual void OnAwake() { }

        protected virtual void OnFinish() { }
    }
}
