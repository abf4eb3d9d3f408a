/*
 * Wraps a Unity trigger collider as a box or sphere volume whose type is fixed at construction.
 * The volume answers point and bounds intersection tests and draws a yellow wire gizmo. Trigger
 * creates a TriggerBox or TriggerSphere around its collider and compares volumeType with its own
 * setting to decide when to rebuild.
 */
using System;
using Common;
using UnityEngine;

namespace SceneElement
{
    /// <summary>
    /// 包围盒
    /// </summary>
    [Serializable]
    public abstract class TriggerVolume
    {
        /// <summary>
        /// 包围盒类型
        /// </summary>
        public enum VolumeType
        {
            /// <summary>
            /// Trigger.Serialize writes these numeric values as Int32, so changing them alters the
            /// meaning of saved data.
            /// </summary>
            None = 0,
            Box = 1,
            Sphere = 2,
        }

        /// <summary>
        /// Set once by the constructor from the subclass.
        /// </summary>
        public TriggerVolume.VolumeType m_volumeType = VolumeType.None;
        /// <summary>
        /// 类型
        /// </summary>
        public VolumeType volumeType
        {
            get { return m_volumeType; }
        }

        /// <summary>
        /// 询问目标是否在触发区内
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public abstract bool Intersect(UnityEngine.Vector3 point);

        /// <summary>
        /// 询问目标是否在触发区内
        /// </summary>
        /// <param name="bounds"></param>
        /// <returns></returns>
        public abstract bool Intersect(UnityEngine.Bounds bounds);

        public abstract UnityEngine.Collider GetCollider();

        /// <summary>
        /// 显示Gizma
        /// </summary>
        /// <param name="transform"></param>
        public virtual void DrawGizmos(UnityEngine.Transform transform)
        {

        }

        public TriggerVolume(VolumeType type)
        {
            this.m_volumeType = type;
        }

    }

    /// <summary>
    /// boxcollider类型的包围盒
    /// </summary>
    [Serializable]
    public class TriggerBox : TriggerVolume
    {     
        private BoxCollider m_collider;

        public TriggerBox(BoxCollider collider)
            : base(VolumeType.Box)
        {
            this.m_collider = collider;
        }

        public Bounds bounds
        {
            get
            {
                // Uses the collider's world-space axis-aligned bounds, so a rotated box is tested
                // as the box that encloses it.
                return this.m_collider.bounds;
            }
        }

        public override Collider GetCollider()
        {
            return m_collider;
        }

        // 询问目标是否相交
        public override bool Intersect(Vector3 point)
        {
            Bounds bounds = this.bounds;
            // Points lying exactly on a face count as inside.
            if (point.x < bounds.min.x) return false;
            if (point.y < bounds.min.y) return false;
            if (point.z < bounds.min.z) return false;

            if (point.x > bounds.max.x) return false;
            if (point.y > bounds.max.y) return false;
            if (point.z > bounds.max.z) return false;

            return true;
        }

        // 询问目标是否相交
        public override bool Intersect(Bounds bounds)
        {
            return (this.bounds.Intersects(bounds));
        }

        public override void DrawGizmos(Transform transform)
        {
            if (this.m_collider != null)
            {
                Gizmos.color = Color.yellow;

                // The center is moved into world space by the given transform, while the size is
                // drawn as stored on the collider.
                Gizmos.DrawWireCube(transform.TransformPoint(m_collider.center), m_collider.size);
            }
        }
    }

    /// <summary>
    /// 计算球行触发器
    /// </summary>
    [Serializable]
    public class TriggerSphere : TriggerVolume
    {
        private SphereCollider m_collider;

        public TriggerSphere(SphereCollider collider)
            : base(VolumeType.Sphere)
        {
            this.m_collider = collider;
        }

        public Vector3 center
        {
            get
            {
                return this.m_collider.center;
            }
        }

        public float radius
        {
            get
            {
                return this.m_collider.radius;
            }
        }
        public override Collider GetCollider()
        {
            return m_collider;
        }

        private Vector3 WorldCenter()
        {
            return this.m_collider.transform.TransformPoint(this.m_collider.center);
        }

        private float WorldRadius()
        {
            Vector3 s = this.m_collider.transform.lossyScale;
            // Example: radius 1 with lossy scale (2, 1, -3) gives a world radius of 3.
            return this.m_collider.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
        }
        /// <summary>
        /// 询问目标是否在触发区内
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public override bool Intersect(Vector3 point)
        {
            // The test uses the collider's world center and scaled radius against the world-space
            // point. Being on the surface counts as inside.
            float r = WorldRadius();
            return (point - WorldCenter()).sqrMagnitude <= r * r;
        }

        /// <summary>
        /// 询问目标是否在触发区内
        /// </summary>
        /// <param name="bounds"></param>
        /// <returns></returns>
        public override bool Intersect(Bounds bounds)
        {
            // This estimates how far the box reaches toward the sphere center. The direction is
            // scaled so its largest absolute component is 1, then multiplied by half the extents, and the
            // result is added to the radius.
            Vector3 pos = WorldCenter() - bounds.center;
            // A zero distance means the sphere center sits at the box center and counts as a hit;
            // returning here keeps Normalize from getting a zero vector.
            float f = pos.magnitude;
            if (f == 0f)
            {
                return true;
            }
            pos.Normalize();

            if (Mathf.Abs(pos.x) >= Mathf.Abs(pos.y) && Mathf.Abs(pos.x) >= Mathf.Abs(pos.z))
            {
                pos /= Mathf.Abs(pos.x);
            }
            else if (Mathf.Abs(pos.y) >= Mathf.Abs(pos.x) && Mathf.Abs(pos.y) >= Mathf.Abs(pos.z))
            {
                pos /= Mathf.Abs(pos.y);
            }
            else
            {
                pos /= Mathf.Abs(pos.z);
            }

            Vector3 ex = bounds.extents * 0.5f;

            pos.x *= ex.x;
            pos.y *= ex.y;
            pos.z *= ex.z;

            // Example: sphere center 4 units from the box center along x, box extents (2, 2, 2),
            // world radius 1. Then pos becomes (1, 0, 0) and, scaled by (1, 1, 1), keeps length 1,
            // so 4 <= 2 is false.
            return f <= WorldRadius() + pos.magnitude;
        }

        public override void DrawGizmos(Transform transform)
        {
            if (this.m_collider != null)
            {
                Gizmos.color = Color.yellow;
                // Draws with the local radius, not the scaled radius that Intersect uses.
                Gizmos.DrawWireSphere(transform.TransformPoint(m_collider.center), m_collider.radius);
            }
        }
    }
}
