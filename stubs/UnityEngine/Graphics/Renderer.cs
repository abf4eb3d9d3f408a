// Stand-in for the engine's renderer components: Renderer (materials with the engine's clone-on-read
// rule, bounds from the mesh and transform, sorting, shadows
// and lightmap state), MeshRenderer, SkinnedMeshRenderer, TrailRenderer
// and Light. Settings are kept; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_materials = new Material[0];
        // the materials this renderer cloned (or was given through material/materials) and owns
        readonly HashSet<Material> m_owned = new HashSet<Material>();
        Bounds? m_boundsOverride;

        public bool enabled { get; set; } = true;

        // ---- materials ----
        public Material sharedMaterial
        {
            get { return m_materials.Length > 0 ? m_materials[0] : null; }
            set
            {
                if (m_materials.Length == 0) m_materials = new Material[1];
                m_materials[0] = value;
            }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])m_materials.Clone(); }
            set { m_materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        Material Owned(int i)
        {
            Material m = m_materials[i];
            if (m == null || m_owned.Contains(m)) return m;
            Material inst = m.CloneMaterial();
            m_owned.Add(inst);
            m_materials[i] = inst;
            return inst;
        }

        // reading material clones the shared one once; later reads return the same instance
        public Material material
        {
            get { return m_materials.Length > 0 ? Owned(0) : null; }
            set
            {
                sharedMaterial = value;
                if (value != null) m_owned.Add(value);
            }
        }
        public Material[] materials
        {
            get
            {
                Material[] r = new Material[m_materials.Length];
                for (int i = 0; i < r.Length; i++) r[i] = Owned(i);
                return r;
            }
            set
            {
                sharedMaterials = value;
                foreach (Material m in m_materials) if (m != null) m_owned.Add(m);
            }
        }

        // ---- bounds and visibility ----
        // the local bounds of what this renderer draws
        internal virtual Bounds LocalBounds
        {
            get
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                return mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
            }
        }

        internal static Bounds TransformBounds(Bounds local, Matrix4x4 m)
        {
            Vector3 c = m.MultiplyPoint3x4(local.center);
            Vector3 e = local.extents;
            Vector3 ax = m.MultiplyVector(new Vector3(e.x, 0f, 0f));
            Vector3 ay = m.MultiplyVector(new Vector3(0f, e.y, 0f));
            Vector3 az = m.MultiplyVector(new Vector3(0f, 0f, e.z));
            Vector3 ext = new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return new Bounds(c, ext * 2f);
        }

        public Bounds bounds
        {
            get
            {
                if (m_boundsOverride.HasValue) return m_boundsOverride.Value;
                Transform t = transform;
                return t == null ? LocalBounds : TransformBounds(LocalBounds, t.localToWorldMatrix);
            }
            set { m_boundsOverride = value; }
        }

        public Matrix4x4 worldToLocalMatrix { get { return transform.worldToLocalMatrix; } }

        // ---- settings ----
        public int sortingOrder { get; set; }
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
        /// <summary>
        /// This always reports false; Unity returns true once the renderer has been combined into a
        /// static batch.
        /// </summary>
        public bool isPartOfStaticBatch { get { return false; } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        Transform[] m_bones = new Transform[0];
        Bounds m_localBounds;
        bool m_localBoundsSet;

        public Transform[] bones { get { return (Transform[])m_bones.Clone(); } set { m_bones = value == null ? new Transform[0] : (Transform[])value.Clone(); } }
        public Transform rootBone { get; set; }
        public Mesh sharedMesh { get; set; }

        internal override Bounds LocalBounds
        {
            get { return m_localBoundsSet ? m_localBounds : (sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero)); }
        }
    }

    // the points of a trail or line, with width and color settings
    public abstract class LineLikeRenderer : Renderer
    {
        internal readonly List<Vector3> m_points = new List<Vector3>();

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        internal override Bounds LocalBounds
        {
            get
            {
                if (m_points.Count == 0) return new Bounds(Vector3.zero, Vector3.zero);
                Bounds b = new Bounds(m_points[0], Vector3.zero);
                foreach (Vector3 p in m_points) b.Encapsulate(p);
                return b;
            }
        }
    }

    public sealed class TrailRenderer : LineLikeRenderer
    {
        public float time { get; set; } = 5f;
    }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
    }
}
