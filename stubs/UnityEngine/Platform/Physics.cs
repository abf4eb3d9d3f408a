// Stand-in for the engine's 3D physics module: Physics queries, colliders, CharacterController,
// Rigidbody, Collision, ContactPoint and RaycastHit. Nothing is simulated (no forces, no contacts,
// no trigger messages); the queries are answered over the enabled colliders of the active scene
// objects: sphere, box, capsule and character-controller shapes exactly, mesh colliders never
// (they report no hit). A ray that starts inside a collider does not hit it, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, CollidedSides = 1, Above = 2, CollidedAbove = 2, Below = 4, CollidedBelow = 4 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126,
    }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Vector3 barycentricCoordinate { get; set; }
        public int triangleIndex { get { return -1; } }
        public Vector2 textureCoord { get { return Vector2.zero; } }
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
    }

    public struct ContactPoint
    {
        internal Collider m_this, m_other;
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float separation { get; internal set; }
        public Collider thisCollider { get { return m_this; } }
        public Collider otherCollider { get { return m_other; } }
    }

    public class Collision
    {
        internal ContactPoint[] m_contacts = new ContactPoint[0];
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Vector3 relativeVelocity { get; internal set; }
        public Vector3 impulse { get; internal set; }
        public ContactPoint[] contacts { get { return m_contacts; } }
        public int contactCount { get { return m_contacts.Length; } }
        public ContactPoint GetContact(int index) { return m_contacts[index]; }
        public int GetContacts(ContactPoint[] contacts)
        {
            int n = Math.Min(contacts.Length, m_contacts.Length);
            Array.Copy(m_contacts, contacts, n);
            return n;
        }
    }

    public sealed class PhysicMaterial : Object
    {
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
        public float bounciness { get; set; }
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public float contactOffset { get; set; } = 0.01f;
        public PhysicMaterial sharedMaterial { get; set; }
        public PhysicMaterial material { get { return sharedMaterial ?? (sharedMaterial = new PhysicMaterial()); } set { sharedMaterial = value; } }
        public Rigidbody attachedRigidbody { get { return gameObject != null ? gameObject.GetComponentInParent<Rigidbody>() : null; } }

        // world-space axis-aligned box around the shape
        public Bounds bounds { get { return WorldBounds(); } }

        // the point on the shape nearest to position (the position itself when inside)
        public Vector3 ClosestPoint(Vector3 position) { return Closest(position); }
        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = ray.direction.normalized;
            if (!Intersect(ray.origin, dir, 0f, out float t, out Vector3 normal) || t > maxDistance) return false;
            hitInfo = new RaycastHit { m_Collider = this, distance = t, point = ray.origin + dir * t, normal = normal };
            return true;
        }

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
        [Obsolete] public Vector3 extents { get { return size * 0.5f; } set { size = value * 2f; } }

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

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        public bool inflateMesh { get; set; }

        internal override Bounds WorldBounds()
        {
            if (sharedMesh == null) return base.WorldBounds();
            Bounds local = sharedMesh.bounds;
            var b = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
            Vector3 e = local.extents;
            for (int i = 1; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
            return b;
        }
        internal override Vector3 Closest(Vector3 p) { return WorldBounds().ClosestPoint(p); }
    }

    // a capsule standing on the Y axis. Move translates the object by the motion as given (nothing
    // blocks it); SimpleMove moves by the horizontal speed times the frame's deltaTime (no gravity,
    // since there is no ground to stop it). isGrounded stays false.
    public class CharacterController : CapsuleCollider
    {
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public float skinWidth { get; set; } = 0.08f;
        public float minMoveDistance { get; set; } = 0.001f;
        public bool detectCollisions { get; set; } = true;
        public bool enableOverlapRecovery { get; set; } = true;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        internal override int Axis { get { return 1; } }

        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Debug.LogError("CharacterController.Move called on inactive controller");
                return CollisionFlags.None;
            }
            if (motion.magnitude >= minMoveDistance) transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            collisionFlags = CollisionFlags.None;
            return collisionFlags;
        }

        public bool SimpleMove(Vector3 speed)
        {
            Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime);
            return isGrounded;
        }
    }

    // keeps the state that is set; forces change the velocity, nothing integrates it
    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public Vector3 centerOfMass { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public float sleepThreshold { get; set; } = 0.005f;
        bool m_sleeping;

        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            m_sleeping = false;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
        public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
        public void AddTorque(Vector3 torque) { }
        public void AddTorque(Vector3 torque, ForceMode mode) { }
        public void Sleep() { m_sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { m_sleeping = false; }
        public bool IsSleeping() { return m_sleeping; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        static readonly uint[] s_ignoredPairs = new uint[32];

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesHitBackfaces { get; set; }
        public static bool autoSimulation { get; set; } = true;
        public static bool autoSyncTransforms { get; set; }
        public static float defaultContactOffset { get; set; } = 0.01f;
        public static float bounceThreshold { get; set; } = 2f;
        public static int defaultSolverIterations { get; set; } = 6;

        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
                throw new ArgumentException("layer numbers must be between 0 and 31");
            if (ignore) { s_ignoredPairs[layer1] |= 1u << layer2; s_ignoredPairs[layer2] |= 1u << layer1; }
            else { s_ignoredPairs[layer1] &= ~(1u << layer2); s_ignoredPairs[layer2] &= ~(1u << layer1); }
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return (s_ignoredPairs[layer1] & (1u << layer2)) != 0; }
        public static void IgnoreCollision(Collider collider1, Collider collider2) { }
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore) { }
        public static void SyncTransforms() { }
        public static void Simulate(float step) { }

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
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction).ToArray();
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return RaycastNonAlloc(ray.origin, ray.direction, results, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Fill(Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction), results);
        }

        static int Fill<T>(List<T> found, T[] results)
        {
            int n = Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = found[i];
            return n;
        }

        // ---- Linecast / SphereCast ----
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Linecast(start, end, out RaycastHit _, layerMask, queryTriggerInteraction);
        }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 d = end - start;
            return Raycast(start, d, out hitInfo, d.magnitude, layerMask, queryTriggerInteraction);
        }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return First(Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction), out hitInfo);
        }
        public static bool SphereCast(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
        }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, queryTriggerInteraction).ToArray();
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
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Fill(Overlap(position, radius, layerMask, queryTriggerInteraction), results);
        }
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Overlap(position, radius, layerMask, queryTriggerInteraction).Count > 0;
        }
    }
}
