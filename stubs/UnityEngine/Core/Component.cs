// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour and ScriptableObject: components live
// on a GameObject; MonoBehaviour messages (Awake, Start, Update...) are found by name and sent by the
// frame loop (EngineLoop); coroutines are run there too.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [ThreadStatic] static GameObject s_owner;
        [ThreadStatic] static Type s_ownerType;
        internal GameObject m_gameObject;

        public Component()
        {
            // created by AddComponent: the owner is known in the constructor already
            // (a component made with `new` in a field initializer of it is not that component)
            if (s_ownerType == GetType())
            {
                m_gameObject = s_owner;
                s_owner = null;
                s_ownerType = null;
            }
        }

        // creates a component of the given type on the given object (no messages sent)
        internal static Component Create(Type type, GameObject owner)
        {
            s_owner = owner;
            s_ownerType = type;
            try
            {
                Component c = (Component)Activator.CreateInstance(type, true);
                c.m_gameObject = owner;
                if (c is MonoBehaviour mb) EngineLoop.s_behaviours.Add(mb);
                return c;
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally { s_owner = null; s_ownerType = null; }
        }

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject?.m_transform; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
        public bool CompareTag(string tag) { return m_gameObject.CompareTag(tag); }

        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { m_gameObject.GetComponents(results); }
        public Component GetComponentInChildren(Type t) { return m_gameObject.GetComponentInChildren(t); }
        public Component GetComponentInChildren(Type t, bool includeInactive) { return m_gameObject.GetComponentInChildren(t, includeInactive); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type t) { return m_gameObject.GetComponentsInChildren(t); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return m_gameObject.GetComponentsInChildren(t, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(List<T> results) { m_gameObject.GetComponentsInChildren(results); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { m_gameObject.GetComponentsInChildren(includeInactive, result); }
        public Component GetComponentInParent(Type t) { return m_gameObject.GetComponentInParent(t); }
        public Component GetComponentInParent(Type t, bool includeInactive) { return m_gameObject.GetComponentInParent(t, includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
        public T GetComponentInParent<T>(bool includeInactive) { return m_gameObject.GetComponentInParent<T>(includeInactive); }
        public T[] GetComponentsInParent<T>() { return m_gameObject.GetComponentsInParent<T>(); }

        public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }

        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            DestroyComponent(true);
        }

        // destroys this component: OnDisable (if it was enabled and active) and OnDestroy (if it was awoken)
        internal void DestroyComponent(bool single)
        {
            if (m_destroyed) return;
            if (single && m_gameObject != null && m_gameObject.activeInHierarchy && this is Behaviour b && b.enabled)
                Messages.Disable(b);
            if (this is MonoBehaviour mb)
            {
                EngineLoop.StopAllCoroutines(mb);
                if (mb.m_awoken) Messages.Call(mb, "OnDestroy");
            }
            if (single) m_gameObject?.m_components.Remove(this);
            MarkDestroyed();
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (m_destroyed || m_gameObject == null || m_gameObject.m_isAsset || !m_gameObject.activeInHierarchy) return;
                if (value) Messages.Enable(this); else Messages.Disable(this);
            }
        }
        public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Messages.CallForEnumerator(this, methodName, value);
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutine(this, routine); }
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            Messages.Call(this, "OnDisable");
            Messages.Call(this, "OnDestroy");
            MarkDestroyed();
        }
    }
}
