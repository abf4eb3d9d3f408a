// Stand-in for UnityEngine.Transform and RectTransform: the parent/child hierarchy with local and
// world position, rotation and scale (math types from the engine stand-in's Math folder).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition = Vector3.zero;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;

        protected Transform() { }

        // turns the plain Transform of go into a RectTransform (AddComponent<RectTransform>)
        internal static RectTransform ReplaceWithRect(GameObject go)
        {
            Transform old = go.m_transform;
            RectTransform rt = (RectTransform)Create(typeof(RectTransform), go);
            rt.m_localPosition = old.m_localPosition;
            rt.m_localRotation = old.m_localRotation;
            rt.m_localScale = old.m_localScale;
            rt.m_parent = old.m_parent;
            if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            rt.m_children.AddRange(old.m_children);
            foreach (Transform c in rt.m_children) c.m_parent = rt;
            go.m_components[go.m_components.IndexOf(old)] = rt;
            go.m_transform = rt;
            old.MarkDestroyed();
            return rt;
        }

        // ---- hierarchy ----
        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_parent)) return;
            if (p != null && p.IsChildOf(this))
            {
                Debug.LogError("Cannot set the parent: the new parent is a child of this transform.");
                return;
            }
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            bool wasActive = m_gameObject.activeInHierarchy;
            DetachFromParent();
            if (p != null)
            {
                m_parent = p;
                p.m_children.Add(this);
                m_gameObject.SetScene(p.m_gameObject.m_scene);
            }
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                m_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            hasChanged = true;
            if (m_gameObject.m_isAsset) return;   // a template being built: no messages
            bool isActive = m_gameObject.activeInHierarchy;
            if (wasActive != isActive) Messages.HierarchyActiveChanged(m_gameObject, isActive);
            Messages.SendToHierarchy(m_gameObject, "OnTransformParentChanged");
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        internal void DetachFromParent()
        {
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = null;
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_parent != null) t = t.m_parent;
                return t;
            }
        }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_children.Count) throw new UnityException("Transform child out of bounds");
            return m_children[index];
        }
        [Obsolete] public int GetChildCount() { return m_children.Count; }
        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_parent)
                if (ReferenceEquals(t, parent)) return true;
            return false;
        }
        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                if (part == "..") { t = t.m_parent; if (t == null) return null; continue; }
                Transform found = null;
                foreach (Transform c in t.m_children)
                    if (c.m_gameObject.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }
        [Obsolete] public Transform FindChild(string n) { return Find(n); }
        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

        public int GetSiblingIndex() { return m_parent != null ? m_parent.m_children.IndexOf(this) : IndexAmongRoots(); }
        int IndexAmongRoots()
        {
            int i = 0;
            foreach (GameObject r in GameObject.SceneRoots()) { if (r == m_gameObject) return i; i++; }
            return 0;
        }
        public void SetSiblingIndex(int index)
        {
            if (m_parent == null) return;
            List<Transform> list = m_parent.m_children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void DetachChildren()
        {
            foreach (Transform c in m_children.ToArray()) c.SetParent(null, true);
        }

        // ---- local values ----
        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; hasChanged = true; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; hasChanged = true; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public bool hasChanged { get; set; }

        // ---- world values ----
        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.localToWorldMatrix.MultiplyPoint3x4(m_localPosition); }
            set { localPosition = m_parent == null ? value : m_parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }
        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = m_localScale;
                for (Transform t = m_parent; t != null; t = t.m_parent) s = Vector3.Scale(s, t.m_localScale);
                return s;
            }
        }
        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
                return m_parent == null ? m : m_parent.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }

        // ---- conversions ----
        public Vector3 TransformPoint(Vector3 position) { return localToWorldMatrix.MultiplyPoint3x4(position); }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 position) { return worldToLocalMatrix.MultiplyPoint3x4(position); }
        public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
        public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }
        public Vector3 InverseTransformDirection(float x, float y, float z) { return InverseTransformDirection(new Vector3(x, y, z)); }
        public Vector3 TransformVector(Vector3 vector) { return localToWorldMatrix.MultiplyVector(vector); }
        public Vector3 TransformVector(float x, float y, float z) { return TransformVector(new Vector3(x, y, z)); }
        public Vector3 InverseTransformVector(Vector3 vector) { return worldToLocalMatrix.MultiplyVector(vector); }
        public Vector3 InverseTransformVector(float x, float y, float z) { return InverseTransformVector(new Vector3(x, y, z)); }

        // ---- movement ----
        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.World) position += translation;
            else position += TransformDirection(translation);
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Translate(Vector3 translation, Transform relativeTo)
        {
            if (relativeTo != null) position += relativeTo.TransformDirection(translation);
            else position += translation;
        }
        public void Translate(float x, float y, float z, Transform relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        [Obsolete] public void RotateAround(Vector3 axis, float angle) { Rotate(axis, angle, Space.World); }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, worldUp);
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }

        Vector2 m_anchorMin = new Vector2(0.5f, 0.5f), m_anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_sizeDelta = new Vector2(100f, 100f), m_pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get { return m_anchorMin; } set { m_anchorMin = value; } }
        public Vector2 anchorMax { get { return m_anchorMax; } set { m_anchorMax = value; } }
        // the position against the anchors: here the local position (anchor offsets are not laid out)
        public Vector2 anchoredPosition
        {
            get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }
        public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }
        public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; } }
        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - m_pivot);
            }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, m_pivot);
            }
        }
        // size of the parent rect (a root rect has no parent: its anchors add nothing)
        Vector2 ParentSize { get { return parent is RectTransform p ? p.rect.size : Vector2.zero; } }
        public Rect rect
        {
            get
            {
                Vector2 size = m_sizeDelta + Vector2.Scale(m_anchorMax - m_anchorMin, ParentSize);
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 parentSize = ParentSize;
            Vector2 sd = m_sizeDelta;
            int i = (int)axis;
            sd[i] = size - parentSize[i] * (m_anchorMax[i] - m_anchorMin[i]);
            m_sizeDelta = sd;
        }
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            Vector2 amin = m_anchorMin, amax = m_anchorMax, sd = m_sizeDelta, ap = anchoredPosition;
            amin[axis] = end ? 1f : 0f; amax[axis] = amin[axis];
            sd[axis] = size;
            ap[axis] = end ? -inset - size * (1f - m_pivot[axis]) : inset + size * m_pivot[axis];
            m_anchorMin = amin; m_anchorMax = amax; m_sizeDelta = sd; anchoredPosition = ap;
        }
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            Matrix4x4 m = localToWorldMatrix;
            for (int i = 0; i < 4; i++) fourCornersArray[i] = m.MultiplyPoint(fourCornersArray[i]);
        }
        public void ForceUpdateRectTransforms() { }
    }
}
