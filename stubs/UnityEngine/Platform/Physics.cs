// Stand-in for the engine's 3D physics module: Physics queries, colliders, CharacterController,
// Collision and RaycastHit. Nothing is simulated (no forces, no contacts,
// no trigger messages); the queries are answered over the enabled colliders of the active scene
// objects: sphere, box, capsule and character-controller shapes exactly. A ray that starts inside a collider does not hit it, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    /// <summary>
    /// Collision has no members in this stub, while Unity's carries the contacts, the other
    /// collider and the relative velocity.
    /// </summary>
    public class Collision
    {
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // world-space axis-aligned box around the shape
        public Bounds bounds { get { return WorldBounds(); } }

        /// <summary>
        /// Shapes that do not override these members get zero-size bounds at the object's position,
        /// a closest point equal to the query point (so OverlapSphere always finds them) and no ray
        /// hits; Unity gives each collider its real shape.
        /// </summary>
        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }
        internal virtual Vector3 Closest(Vector3 p) { return p; }
        // first hit at distance t >= 0 along the unit direction, for a ray fattened by radius
        internal virtual bool Intersect(Vector3 origin, Vector3 dir, float radius, out float t, out Vector3 normal)
        {
            t = 0f; normal = Vector3.zero;
            return false;
        }

        internal static float MaxAbs(Vector3 v) { return Mathf.Max(Mathf.Abs(v.x), Mathf.Max(Mathf.Abs(v.y), Mathf.Abs(v.z))); }

        internal static bool SphereHit(Vector3 origin, Vector3 dir, Vector3 c, float r, out float t)
        {
            t = 0f;
            Vector3 oc = origin - c;
            float b = Vector3.Dot(oc, dir), cc = Vector3.Dot(oc, oc) - r * r;
            if (cc <= 0f) return false;                    // starts inside
            float h = b * b - cc;
            if (h < 0f) return false;
            t = -b - Mathf.Sqrt(h);
            return t >= 0f;
        }

        // ray against a capsule (segment a-b, radius r); false when the ray starts inside
        internal static bool CapsuleHit(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t)
        {
            t = 0f;
            if ((SegmentClosest(a, b, o) - o).sqrMagnitude <= r * r) return false;
            Vector3 ba = b - a, oa = o - a;
            float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
            float rdoa = Vector3.Dot(d, oa), oaoa = Vector3.Dot(oa, oa);
            float qa = baba - bard * bard;
            if (qa > 1e-8f)
            {
                float qb = baba * rdoa - baoa * bard, qc = baba * oaoa - baoa * baoa - r * r * baba;
                float h = qb * qb - qa * qc;
                if (h < 0f) return false;
                float tc = (-qb - Mathf.Sqrt(h)) / qa, y = baoa + tc * bard;
                if (y > 0f && y < baba) { t = tc; return t >= 0f; }
            }
            bool ha = SphereHit(o, d, a, r, out float t0), hb = SphereHit(o, d, b, r, out float t1);
            if (!ha && !hb) return false;
            t = ha && hb ? Mathf.Min(t0, t1) : (ha ? t0 : t1);
            return true;
        }

        internal static Vector3 SegmentClosest(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len = ab.sqrMagnitude;
            if (len <= 0f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        float WorldRadius { get { return radius * MaxAbs(transform.lossyScale); } }

        internal override Bounds WorldBounds() { return new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius)); }
        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 c = WorldCenter, d = p - c;
            float r = WorldRadius;
            return d.sqrMagnitude <= r * r ? p : c + d.normalized * r;
        }
        internal override bool Intersect(Vector3 origin, Vector3 dir, float radius, out float t, out Vector3 normal)
        {
            normal = Vector3.zero;
            Vector3 c = WorldCenter;
            if (!SphereHit(origin, dir, c, WorldRadius + radius, out t)) return false;
            normal = (origin + dir * t - c).normalized;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds()
        {
            Vector3 e = size * 0.5f;
            var b = new Bounds(transform.TransformPoint(center - e), Vector3.zero);
            for (int i = 1; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
            return b;
        }
        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 l = transform.InverseTransformPoint(p) - center, e = size * 0.5f;
            l = new Vector3(Mathf.Clamp(l.x, -e.x, e.x), Mathf.Clamp(l.y, -e.y, e.y), Mathf.Clamp(l.z, -e.z, e.z));
            return transform.TransformPoint(l + center);
        }
        // slab test in the box's local space; a fattened ray grows the box by radius (edges kept square)
        internal override bool Intersect(Vector3 origin, Vector3 dir, float radius, out float t, out Vector3 normal)
        {
            t = 0f; normal = Vector3.zero;
            Vector3 lo = transform.InverseTransformPoint(origin) - center;
            Vector3 ld = transform.InverseTransformPoint(origin + dir) - center - lo;   // keeps t in world units
            Vector3 scale = transform.lossyScale;
            Vector3 e = size * 0.5f;
            if (radius > 0f)
                e += new Vector3(radius / Mathf.Max(Mathf.Abs(scale.x), 1e-6f), radius / Mathf.Max(Mathf.Abs(scale.y), 1e-6f), radius / Mathf.Max(Mathf.Abs(scale.z), 1e-6f));
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1; float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = lo[i], d = ld[i], ext = e[i];
                if (Mathf.Abs(d) < 1e-12f)
                {
                    if (o < -ext || o > ext) return false;
                    continue;
                }
                float t1 = (-ext - o) / d, t2 = (ext - o) / d;
                float s = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f) return false;       // parallel inside, or starts inside
            t = tmin;
            Vector3 n = Vector3.zero;
            n[axis] = sign;
            normal = transform.TransformDirection(n).normalized;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;   // 0 = X, 1 = Y, 2 = Z

        internal virtual int Axis { get { return direction; } }

        internal void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 axis = Vector3.zero;
            axis[Axis] = 1f;
            float half = Mathf.Max(0f, height * 0.5f - radius);
            a = transform.TransformPoint(center - axis * half);
            b = transform.TransformPoint(center + axis * half);
            // The radius is scaled by the largest of all three lossyScale axes, the capsule's own
            // axis included; Unity uses the larger of the two axes across the capsule, so with
            // scale (1, 3, 1) and direction Y the world radius is 1.5 here against Unity's 0.5.
            r = radius * MaxAbs(transform.lossyScale);
        }

        internal override Bounds WorldBounds()
        {
            Segment(out Vector3 a, out Vector3 b, out float r);
            var bounds = new Bounds(a, Vector3.one * (2f * r));
            bounds.Encapsulate(new Bounds(b, Vector3.one * (2f * r)));
            return bounds;
        }
        internal override Vector3 Closest(Vector3 p)
        {
            Segment(out Vector3 a, out Vector3 b, out float r);
            Vector3 c = SegmentClosest(a, b, p), d = p - c;
            return d.sqrMagnitude <= r * r ? p : c + d.normalized * r;
        }
        internal override bool Intersect(Vector3 origin, Vector3 dir, float radius, out float t, out Vector3 normal)
        {
            normal = Vector3.zero;
            Segment(out Vector3 a, out Vector3 b, out float r);
            if (!CapsuleHit(origin, dir, a, b, r + radius, out t)) return false;
            Vector3 p = origin + dir * t;
            normal = (p - SegmentClosest(a, b, p)).normalized;
            return true;
        }
    }

    // a capsule standing on the Y axis. Move translates the object by the motion as given (nothing
    // blocks it); SimpleMove moves by the horizontal speed times the frame's deltaTime (no gravity,
    // since there is no ground to stop it). isGrounded stays false.
    public class CharacterController : CapsuleCollider
    {
        public float stepOffset { get; set; } = 0.3f;

        /// <summary>
        /// The axis is fixed to Y, so a direction set on a controller is ignored; in Unity,
        /// CharacterController derives from Collider, not CapsuleCollider, and has no direction
        /// property, but here it is a CapsuleCollider.
        /// </summary>
        internal override int Axis { get { return 1; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        public static bool queriesHitTriggers { get; set; } = true;

        // ---- the colliders a query sees ----
        static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction triggers)
        {
            bool hitTriggers = triggers == QueryTriggerInteraction.Collide || (triggers == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (c.isTrigger && !hitTriggers)) continue;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                yield return c;
            }
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction triggers)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return hits;
            foreach (Collider c in Candidates(layerMask, triggers))
            {
                if (!c.Intersect(origin, dir, radius, out float t, out Vector3 normal) || t > maxDistance) continue;
                hits.Add(new RaycastHit { m_Collider = c, distance = t, normal = normal, point = origin + dir * t - normal * radius });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
        {
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        // ---- Raycast ----
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return RaycastNonAlloc(ray.origin, ray.direction, results, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // Cast sorts hits nearest first, so when results is too short the nearest hits are
            // kept; Unity leaves the order of non-allocating raycast results undefined.
            return Fill(Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction), results);
        }

        static int Fill<T>(List<T> found, T[] results)
        {
            int n = Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i];
            return n;
        }

        // ---- overlaps ----
        static List<Collider> Overlap(Vector3 position, float radius, int layerMask, QueryTriggerInteraction triggers)
        {
            var found = new List<Collider>();
            foreach (Collider c in Candidates(layerMask, triggers))
                if ((c.Closest(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
            return found;
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Overlap(position, radius, layerMask, queryTriggerInteraction).ToArray();
        }
    }
}
