using UnityEngine;
using PelroTo;

namespace SceneElement
{
    /// <summary>
    /// 动态阻挡: a box under [DynamicBlocker] that blocks the path grid of its scene while it is
    /// open (a gate, a wall raised by a script). The box is the object's XZ footprint: m_size
    /// (x across, y along the forward axis) scaled by the transform, turned by its yaw. Open adds the blocker to the scene's navigator
    /// and enables it, Close removes it; BaseScene.ResetDynamicBlocker closes them all.
    /// </summary>
    [ExecuteInEditMode]
    public class DynamicBlocker : SceneObject
    {
        public Vector2 m_size = Vector2.one;
        public bool m_openOnStart = false;

        private int m_blockerId = 0;

        public bool isOpen
        {
            get { return m_blockerId != 0; }
        }

        protected override void OnInitilaize()
        {
            if (m_openOnStart)
            {
                Open();
            }
        }

        protected override void OnUninitialize()
        {
            Close();
        }

        public bool Open()
        {
            if (m_blockerId != 0 || m_scene == null || m_scene.navigator == null)
            {
                return m_blockerId != 0;
            }
            Vector3 position = transform.position;
            Vector3 scale = transform.lossyScale;
            Vector3 forward = transform.forward;
            Vector2 center = new Vector2(position.x, position.z);
            // the blocker's first extent runs along its direction (the forward axis)
            Vector2 size = new Vector2(m_size.y * scale.z, m_size.x * scale.x);
            Vector2 dir = new Vector2(forward.x, forward.z);
            if (dir.sqrMagnitude < 1e-6f)
            {
                dir = Vector2.up;
            }
            dir.Normalize();
            m_blockerId = m_scene.navigator.AddOBBBlocker(ref center, ref size, ref dir);
            m_scene.navigator.EnableBlocker(m_blockerId);
            return m_blockerId != 0;
        }

        public void Close()
        {
            if (m_blockerId != 0 && m_scene != null && m_scene.navigator != null)
            {
                m_scene.navigator.RemoveBlocker(ref m_blockerId);
            }
            m_blockerId = 0;
        }

        public void OnDrawGizmos()
        {
            if (!m_debugDraw)
                return;
            Gizmos.color = isOpen ? Color.red : Color.gray;
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.DrawWireCube(Vector3.zero, new Vector3(m_size.x, 1f, m_size.y));
            Gizmos.matrix = Matrix4x4.identity;
        }
    }
}
