// Stand-in for the engine's renderer components: Renderer (materials with the engine's clone-on-read
// rule, bounds from the mesh and transform, visibility from the cameras' frustums, sorting, shadows,
// lightmap and property-block state), MeshRenderer, SkinnedMeshRenderer, TrailRenderer, LineRenderer,
// SpriteRenderer, Light, Projector and LODGroup. Settings are kept; nothing is drawn.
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
        MaterialPropertyBlock m_block;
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
        public void GetSharedMaterials(List<Material> m) { m.Clear(); m.AddRange(m_materials); }
        public void GetMaterials(List<Material> m) { m.Clear(); m.AddRange(materials); }

        // ---- property blocks ----
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { m_block = null; return; }
            if (m_block == null) m_block = new MaterialPropertyBlock();
            m_block.CopyFrom(properties);
        }
        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex) { SetPropertyBlock(properties); }
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            if (dest == null) throw new ArgumentNullException("dest");
            if (m_block == null) dest.Clear(); else dest.CopyFrom(m_block);
        }
        public void GetPropertyBlock(MaterialPropertyBlock dest, int materialIndex) { GetPropertyBlock(dest); }
        public bool HasPropertyBlock() { return m_block != null && !m_block.isEmpty; }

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
        public void ResetBounds() { m_boundsOverride = null; }
        public Bounds localBounds
        {
            get { return LocalBounds; }
            set { SetLocalBounds(value); }
        }
        internal virtual void SetLocalBounds(Bounds b) { }

        // visible when enabled, active and inside the frustum of an enabled camera that draws its layer
        public bool isVisible
        {
            get
            {
                if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return false;
                Bounds b = bounds;
                foreach (Camera cam in Camera.allCameras)
                {
                    if ((cam.cullingMask & (1 << gameObject.layer)) == 0) continue;
                    if (GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(cam), b)) return true;
                }
                return false;
            }
        }

        public Matrix4x4 localToWorldMatrix { get { return transform.localToWorldMatrix; } }
        public Matrix4x4 worldToLocalMatrix { get { return transform.worldToLocalMatrix; } }

        // ---- settings ----
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName
        {
            get { return sortingLayerID == 0 ? "Default" : (m_sortingLayerName ?? "Default"); }
            set { m_sortingLayerName = value; sortingLayerID = string.IsNullOrEmpty(value) || value == "Default" ? 0 : value.GetHashCode(); }
        }
        string m_sortingLayerName;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool castShadows { get { return shadowCastingMode != ShadowCastingMode.Off; } set { shadowCastingMode = value ? ShadowCastingMode.On : ShadowCastingMode.Off; } }
        public bool receiveShadows { get; set; } = true;
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
        public int realtimeLightmapIndex { get; set; } = -1;
        public Vector4 realtimeLightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
        public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;
        public bool useLightProbes { get { return lightProbeUsage != LightProbeUsage.Off; } set { lightProbeUsage = value ? LightProbeUsage.BlendProbes : LightProbeUsage.Off; } }
        public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;
        public Transform probeAnchor { get; set; }
        public Transform lightProbeProxyVolumeOverride { get; set; }
        public bool allowOcclusionWhenDynamic { get; set; } = true;
        public bool isPartOfStaticBatch { get { return false; } }
        public int rendererPriority { get; set; }
        public uint renderingLayerMask { get; set; } = 1;
        public bool forceRenderingOff { get; set; }
    }

    public class MeshRenderer : Renderer
    {
        public Mesh additionalVertexStreams { get; set; }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        Transform[] m_bones = new Transform[0];
        Bounds m_localBounds;
        bool m_localBoundsSet;
        readonly Dictionary<int, float> m_blendWeights = new Dictionary<int, float>();

        public Transform[] bones { get { return (Transform[])m_bones.Clone(); } set { m_bones = value == null ? new Transform[0] : (Transform[])value.Clone(); } }
        public Transform rootBone { get; set; }
        public Mesh sharedMesh { get; set; }
        public SkinQuality quality { get; set; } = SkinQuality.Auto;
        public bool updateWhenOffscreen { get; set; }
        public bool skinnedMotionVectors { get; set; } = true;

        internal override Bounds LocalBounds
        {
            get { return m_localBoundsSet ? m_localBounds : (sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero)); }
        }
        internal override void SetLocalBounds(Bounds b) { m_localBounds = b; m_localBoundsSet = true; }

        // the current pose is the bind pose here: the baked mesh is a copy of the shared mesh
        public void BakeMesh(Mesh mesh)
        {
            if (mesh == null) throw new ArgumentNullException("mesh");
            mesh.Clear();
            if (sharedMesh == null) return;
            mesh.vertices = sharedMesh.vertices;
            mesh.normals = sharedMesh.normals;
            mesh.tangents = sharedMesh.tangents;
            mesh.uv = sharedMesh.uv;
            mesh.uv2 = sharedMesh.uv2;
            mesh.colors = sharedMesh.colors;
            mesh.subMeshCount = sharedMesh.subMeshCount;
            for (int i = 0; i < sharedMesh.subMeshCount; i++) mesh.SetIndices(sharedMesh.GetIndices(i), sharedMesh.GetTopology(i), i, false);
            mesh.bounds = sharedMesh.bounds;
        }
        public void BakeMesh(Mesh mesh, bool useScale) { BakeMesh(mesh); }

        public float GetBlendShapeWeight(int index) { return m_blendWeights.TryGetValue(index, out float w) ? w : 0f; }
        public void SetBlendShapeWeight(int index, float value) { m_blendWeights[index] = value; }
    }

    public enum LineAlignment { View = 0, Local = 1, TransformZ = 1 }

    // the points of a trail or line, with width and color settings
    public abstract class LineLikeRenderer : Renderer
    {
        internal readonly List<Vector3> m_points = new List<Vector3>();

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public AnimationCurve widthCurve { get; set; } = AnimationCurve.Linear(0f, 1f, 1f, 1f);
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; } = new Gradient();
        public int numCornerVertices { get; set; }
        public int numCapVertices { get; set; }
        public LineAlignment alignment { get; set; } = LineAlignment.View;
        public LineTextureMode textureMode { get; set; } = LineTextureMode.Stretch;
        public bool generateLightingData { get; set; }
        public float shadowBias { get; set; }

        public virtual int positionCount
        {
            get { return m_points.Count; }
            set
            {
                if (value < 0) value = 0;
                while (m_points.Count > value) m_points.RemoveAt(m_points.Count - 1);
                while (m_points.Count < value) m_points.Add(Vector3.zero);
            }
        }
        public Vector3 GetPosition(int index) { return m_points[index]; }
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_points.Count) throw new ArgumentOutOfRangeException("index");
            m_points[index] = position;
        }
        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_points.Count);
            m_points.CopyTo(0, positions, 0, n);
            return n;
        }
        public void SetPositions(Vector3[] positions)
        {
            m_points.Clear();
            if (positions != null) m_points.AddRange(positions);
        }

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
        public float minVertexDistance { get; set; } = 0.1f;
        public bool autodestruct { get; set; }
        public bool emitting { get; set; } = true;
        public void Clear() { m_points.Clear(); }
        public void AddPosition(Vector3 position) { m_points.Add(position); }
        public void AddPositions(Vector3[] positions) { m_points.AddRange(positions); }
        public int numPositions { get { return positionCount; } }
    }

    public sealed class LineRenderer : LineLikeRenderer
    {
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public int numPositions { get { return positionCount; } set { positionCount = value; } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        internal override Bounds LocalBounds { get { return sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero); } }
    }

    public enum LightmapBakeType { Realtime = 4, Baked = 2, Mixed = 1 }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float colorTemperature { get; set; } = 6570f;
        public float intensity { get; set; } = 1f;
        public float bounceIntensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; } = LightShadows.None;
        public float shadowStrength { get; set; } = 1f;
        public float shadowBias { get; set; } = 0.05f;
        public float shadowNormalBias { get; set; } = 0.4f;
        public float shadowNearPlane { get; set; } = 0.2f;
        public int cullingMask { get; set; } = -1;
        public LightRenderMode renderMode { get; set; } = LightRenderMode.Auto;
        public LightmapBakeType lightmapBakeType { get; set; } = LightmapBakeType.Realtime;
        public Texture cookie { get; set; }
        public float cookieSize { get; set; } = 10f;

        public static Light[] GetLights(LightType type, int layer)
        {
            List<Light> r = new List<Light>();
            foreach (Light l in FindObjectsOfType<Light>())
                if (l.type == type && (l.cullingMask & (1 << layer)) != 0) r.Add(l);
            return r.ToArray();
        }
    }

    public sealed class Projector : Behaviour
    {
        public float nearClipPlane { get; set; } = 0.1f;
        public float farClipPlane { get; set; } = 100f;
        public float fieldOfView { get; set; } = 60f;
        public float aspectRatio { get; set; } = 1f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 10f;
        public int ignoreLayers { get; set; }
        public Material material { get; set; }
    }

    public enum LODFadeMode { None = 0, CrossFade = 1, SpeedTree = 2 }

    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public float fadeTransitionWidth;
        public Renderer[] renderers;

        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.renderers = renderers;
            fadeTransitionWidth = 0f;
        }
    }

    public class LODGroup : Component
    {
        LOD[] m_lods = new LOD[0];
        int m_forced = -1;

        public bool enabled { get; set; } = true;
        public Vector3 localReferencePoint { get; set; }
        public float size { get; set; } = 1f;
        public int lodCount { get { return m_lods.Length; } }
        public LODFadeMode fadeMode { get; set; }
        public bool animateCrossFading { get; set; }
        public static float crossFadeAnimationDuration { get; set; } = 0.5f;

        public LOD[] GetLODs() { return (LOD[])m_lods.Clone(); }
        public void SetLODs(LOD[] lods) { m_lods = lods == null ? new LOD[0] : (LOD[])lods.Clone(); }
        public void RecalculateBounds() { }
        // -1 goes back to automatic selection
        public void ForceLOD(int index) { m_forced = index; }
    }
}
