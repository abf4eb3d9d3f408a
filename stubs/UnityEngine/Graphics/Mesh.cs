// Stand-in for UnityEngine.Mesh, MeshFilter, BoneWeight and GeometryUtility: meshes keep their
// vertex streams, sub-mesh indices and bounds (RecalculateBounds/Normals computed for real);
// frustum planes and plane/box tests use real math. Nothing is uploaded to a GPU.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct BoneWeight : IEquatable<BoneWeight>
    {
        public float weight0 { get; set; }
        public float weight1 { get; set; }
        public float weight2 { get; set; }
        public float weight3 { get; set; }
        public int boneIndex0 { get; set; }
        public int boneIndex1 { get; set; }
        public int boneIndex2 { get; set; }
        public int boneIndex3 { get; set; }

        public bool Equals(BoneWeight o)
        {
            return boneIndex0 == o.boneIndex0 && boneIndex1 == o.boneIndex1 && boneIndex2 == o.boneIndex2 && boneIndex3 == o.boneIndex3
                && weight0 == o.weight0 && weight1 == o.weight1 && weight2 == o.weight2 && weight3 == o.weight3;
        }
        public override bool Equals(object other) { return other is BoneWeight b && Equals(b); }
        public override int GetHashCode() { return HashCode.Combine(boneIndex0, boneIndex1, boneIndex2, boneIndex3, weight0, weight1, weight2, weight3); }
        public static bool operator ==(BoneWeight a, BoneWeight b) { return a.Equals(b); }
        public static bool operator !=(BoneWeight a, BoneWeight b) { return !a.Equals(b); }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        Vector3[] m_normals = new Vector3[0];
        Vector4[] m_tangents = new Vector4[0];
        Vector2[] m_uv = new Vector2[0], m_uv2 = new Vector2[0], m_uv3 = new Vector2[0], m_uv4 = new Vector2[0];
        Color[] m_colors = new Color[0];
        BoneWeight[] m_boneWeights = new BoneWeight[0];
        Matrix4x4[] m_bindposes = new Matrix4x4[0];
        readonly List<int[]> m_indices = new List<int[]> { new int[0] };
        readonly List<MeshTopology> m_topology = new List<MeshTopology> { MeshTopology.Triangles };
        Bounds m_bounds;

        public Mesh() { }

        public bool isReadable { get { return true; } }
        public int vertexCount { get { return m_vertices.Length; } }
        public int blendShapeCount { get { return 0; } }
        public void MarkDynamic() { isDynamic = true; }
        internal bool isDynamic { get; private set; }
        public void UploadMeshData(bool markNoLongerReadable) { }
        public void Optimize() { }
        public void OptimizeIndexBuffers() { }
        public void OptimizeReorderVertexBuffer() { }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        public Vector3[] vertices { get { return Copy(m_vertices); } set { m_vertices = Copy(value); } }
        public Vector3[] normals { get { return Copy(m_normals); } set { m_normals = Copy(value); } }
        public Vector4[] tangents { get { return Copy(m_tangents); } set { m_tangents = Copy(value); } }
        public Vector2[] uv { get { return Copy(m_uv); } set { m_uv = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(m_uv2); } set { m_uv2 = Copy(value); } }
        public Vector2[] uv3 { get { return Copy(m_uv3); } set { m_uv3 = Copy(value); } }
        public Vector2[] uv4 { get { return Copy(m_uv4); } set { m_uv4 = Copy(value); } }
        public Color[] colors { get { return Copy(m_colors); } set { m_colors = Copy(value); } }
        public Color32[] colors32
        {
            get { Color32[] r = new Color32[m_colors.Length]; for (int i = 0; i < r.Length; i++) r[i] = m_colors[i]; return r; }
            set { Color[] c = new Color[value == null ? 0 : value.Length]; for (int i = 0; i < c.Length; i++) c[i] = value[i]; m_colors = c; }
        }
        public BoneWeight[] boneWeights { get { return Copy(m_boneWeights); } set { m_boneWeights = Copy(value); } }
        public Matrix4x4[] bindposes { get { return Copy(m_bindposes); } set { m_bindposes = Copy(value); } }
        public Bounds bounds { get { return m_bounds; } set { m_bounds = value; } }

        // all sub-meshes' indices, in order
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                for (int i = 0; i < m_indices.Count; i++) if (m_topology[i] == MeshTopology.Triangles) all.AddRange(m_indices[i]);
                return all.ToArray();
            }
            set
            {
                m_indices.Clear(); m_topology.Clear();
                m_indices.Add(Copy(value)); m_topology.Add(MeshTopology.Triangles);
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get { return m_indices.Count; }
            set
            {
                if (value < 0) value = 0;
                while (m_indices.Count > value) { m_indices.RemoveAt(m_indices.Count - 1); m_topology.RemoveAt(m_topology.Count - 1); }
                while (m_indices.Count < value) { m_indices.Add(new int[0]); m_topology.Add(MeshTopology.Triangles); }
            }
        }

        void CheckSubMesh(int submesh)
        {
            if (submesh < 0 || submesh >= m_indices.Count) throw new IndexOutOfRangeException("Specified sub mesh is out of range. Must be greater or equal to 0 and less than subMeshCount.");
        }

        public int[] GetTriangles(int submesh) { CheckSubMesh(submesh); return m_topology[submesh] == MeshTopology.Triangles ? Copy(m_indices[submesh]) : new int[0]; }
        public void GetTriangles(List<int> triangles, int submesh) { triangles.Clear(); triangles.AddRange(GetTriangles(submesh)); }
        public int[] GetIndices(int submesh) { CheckSubMesh(submesh); return Copy(m_indices[submesh]); }
        public MeshTopology GetTopology(int submesh) { CheckSubMesh(submesh); return m_topology[submesh]; }
        public uint GetIndexCount(int submesh) { CheckSubMesh(submesh); return (uint)m_indices[submesh].Length; }
        public void SetTriangles(int[] triangles, int submesh) { SetTriangles(triangles, submesh, true); }
        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds) { SetIndices(triangles, MeshTopology.Triangles, submesh, calculateBounds); }
        public void SetTriangles(List<int> triangles, int submesh) { SetTriangles(triangles.ToArray(), submesh, true); }
        public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds) { SetTriangles(triangles.ToArray(), submesh, calculateBounds); }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { SetIndices(indices, topology, submesh, true); }
        public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds)
        {
            if (submesh >= m_indices.Count) subMeshCount = submesh + 1;
            CheckSubMesh(submesh);
            if (indices != null)
                foreach (int i in indices)
                    if (i < 0 || i >= m_vertices.Length) throw new ArgumentException("Mesh.SetIndices: some indices are referencing out of bounds vertices.");
            m_indices[submesh] = Copy(indices);
            m_topology[submesh] = topology;
            if (calculateBounds) RecalculateBounds();
        }

        public void GetVertices(List<Vector3> vertices) { vertices.Clear(); vertices.AddRange(m_vertices); }
        public void SetVertices(List<Vector3> inVertices) { m_vertices = inVertices.ToArray(); }
        public void SetVertices(Vector3[] inVertices) { vertices = inVertices; }
        public void GetNormals(List<Vector3> normals) { normals.Clear(); normals.AddRange(m_normals); }
        public void SetNormals(List<Vector3> inNormals) { m_normals = inNormals.ToArray(); }
        public void SetNormals(Vector3[] inNormals) { normals = inNormals; }
        public void GetTangents(List<Vector4> tangents) { tangents.Clear(); tangents.AddRange(m_tangents); }
        public void SetTangents(List<Vector4> inTangents) { m_tangents = inTangents.ToArray(); }
        public void GetColors(List<Color> colors) { colors.Clear(); colors.AddRange(m_colors); }
        public void SetColors(List<Color> inColors) { m_colors = inColors.ToArray(); }
        public void SetColors(List<Color32> inColors) { colors32 = inColors.ToArray(); }
        public void SetColors(Color[] inColors) { colors = inColors; }
        public void GetUVs(int channel, List<Vector2> uvs) { uvs.Clear(); uvs.AddRange(UVChannel(channel)); }
        public void SetUVs(int channel, List<Vector2> uvs) { SetUVChannel(channel, uvs.ToArray()); }
        public void SetUVs(int channel, Vector2[] uvs) { SetUVChannel(channel, Copy(uvs)); }

        Vector2[] UVChannel(int channel)
        {
            switch (channel) { case 0: return m_uv; case 1: return m_uv2; case 2: return m_uv3; case 3: return m_uv4; }
            throw new ArgumentOutOfRangeException("channel");
        }
        void SetUVChannel(int channel, Vector2[] uvs)
        {
            switch (channel)
            {
                case 0: m_uv = uvs; break;
                case 1: m_uv2 = uvs; break;
                case 2: m_uv3 = uvs; break;
                case 3: m_uv4 = uvs; break;
                default: throw new ArgumentOutOfRangeException("channel");
            }
        }

        public void Clear() { Clear(true); }
        public void Clear(bool keepVertexLayout)
        {
            m_vertices = new Vector3[0]; m_normals = new Vector3[0]; m_tangents = new Vector4[0];
            m_uv = new Vector2[0]; m_uv2 = new Vector2[0]; m_uv3 = new Vector2[0]; m_uv4 = new Vector2[0];
            m_colors = new Color[0]; m_boneWeights = new BoneWeight[0];
            m_indices.Clear(); m_topology.Clear();
            m_indices.Add(new int[0]); m_topology.Add(MeshTopology.Triangles);
            m_bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0) { m_bounds = new Bounds(); return; }
            Vector3 min = m_vertices[0], max = m_vertices[0];
            foreach (Vector3 v in m_vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            m_bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // area-weighted face normals summed per vertex
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_vertices.Length];
            for (int s = 0; s < m_indices.Count; s++)
            {
                if (m_topology[s] != MeshTopology.Triangles) continue;
                int[] t = m_indices[s];
                for (int i = 0; i + 2 < t.Length; i += 3)
                {
                    Vector3 a = m_vertices[t[i]], b = m_vertices[t[i + 1]], c = m_vertices[t[i + 2]];
                    Vector3 f = Vector3.Cross(b - a, c - a);
                    n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
                }
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_normals = n;
        }

        public void RecalculateTangents()
        {
            Vector4[] t = new Vector4[m_vertices.Length];
            for (int i = 0; i < t.Length; i++) t[i] = new Vector4(1f, 0f, 0f, 1f);
            m_tangents = t;
        }

        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> verts = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<int[]> subs = new List<int[]>();
            List<int> merged = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                int baseIndex = verts.Count;
                foreach (Vector3 v in ci.mesh.m_vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                uvs.AddRange(ci.mesh.m_uv.Length == ci.mesh.m_vertices.Length ? ci.mesh.m_uv : new Vector2[ci.mesh.m_vertices.Length]);
                int[] src = ci.mesh.GetIndices(Math.Min(ci.subMeshIndex, ci.mesh.subMeshCount - 1));
                int[] shifted = new int[src.Length];
                for (int i = 0; i < src.Length; i++) shifted[i] = src[i] + baseIndex;
                if (mergeSubMeshes) merged.AddRange(shifted); else subs.Add(shifted);
            }
            Clear();
            m_vertices = verts.ToArray();
            m_uv = uvs.ToArray();
            if (mergeSubMeshes) subs.Add(merged.ToArray());
            m_indices.Clear(); m_topology.Clear();
            foreach (int[] s in subs) { m_indices.Add(s); m_topology.Add(MeshTopology.Triangles); }
            if (m_indices.Count == 0) { m_indices.Add(new int[0]); m_topology.Add(MeshTopology.Triangles); }
            RecalculateBounds();
        }

        internal Mesh CloneMesh()
        {
            Mesh m = new Mesh
            {
                m_vertices = Copy(m_vertices), m_normals = Copy(m_normals), m_tangents = Copy(m_tangents),
                m_uv = Copy(m_uv), m_uv2 = Copy(m_uv2), m_uv3 = Copy(m_uv3), m_uv4 = Copy(m_uv4),
                m_colors = Copy(m_colors), m_boneWeights = Copy(m_boneWeights), m_bindposes = Copy(m_bindposes), m_bounds = m_bounds,
            };
            m.m_indices.Clear(); m.m_topology.Clear();
            foreach (int[] s in m_indices) m.m_indices.Add(Copy(s));
            m.m_topology.AddRange(m_topology);
            m.name = name + " Instance";
            return m;
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_sharedMesh;
        [NonSerialized] bool m_ownsMesh;

        public Mesh sharedMesh { get { return m_sharedMesh; } set { m_sharedMesh = value; m_ownsMesh = false; } }

        // reading mesh gives this filter its own copy, once, as the engine does
        public Mesh mesh
        {
            get
            {
                if (m_sharedMesh == null) { m_sharedMesh = new Mesh(); m_ownsMesh = true; }
                else if (!m_ownsMesh) { m_sharedMesh = m_sharedMesh.CloneMesh(); m_ownsMesh = true; }
                return m_sharedMesh;
            }
            set { m_sharedMesh = value; m_ownsMesh = true; }
        }
    }

    public sealed class GeometryUtility
    {
        // planes ordered left, right, bottom, top, near, far; normals point inwards
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            return CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix);
        }

        public static Plane[] CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix)
        {
            Plane[] planes = new Plane[6];
            CalculateFrustumPlanes(worldToProjectionMatrix, planes);
            return planes;
        }

        public static void CalculateFrustumPlanes(Camera camera, Plane[] planes)
        {
            CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix, planes);
        }

        public static void CalculateFrustumPlanes(Matrix4x4 m, Plane[] planes)
        {
            if (planes == null) throw new ArgumentNullException("planes");
            if (planes.Length != 6) throw new ArgumentException("Planes array must be of length 6.", "planes");
            Vector4 r0 = m.GetRow(0), r1 = m.GetRow(1), r2 = m.GetRow(2), r3 = m.GetRow(3);
            planes[0] = MakePlane(r3 + r0);
            planes[1] = MakePlane(r3 - r0);
            planes[2] = MakePlane(r3 + r1);
            planes[3] = MakePlane(r3 - r1);
            planes[4] = MakePlane(r3 + r2);
            planes[5] = MakePlane(r3 - r2);
        }

        static Plane MakePlane(Vector4 p)
        {
            Vector3 n = new Vector3(p.x, p.y, p.z);
            float len = n.magnitude;
            if (len <= 0f) return new Plane(Vector3.up, 0f);
            Plane plane = new Plane();
            plane.normal = n / len;
            plane.distance = p.w / len;
            return plane;
        }

        // false as soon as the box lies wholly behind one plane
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 c = bounds.center, e = bounds.extents;
            foreach (Plane p in planes)
            {
                Vector3 n = p.normal;
                float r = e.x * Math.Abs(n.x) + e.y * Math.Abs(n.y) + e.z * Math.Abs(n.z);
                if (Vector3.Dot(n, c) + p.distance + r < 0f) return false;
            }
            return true;
        }

        public static Bounds CalculateBounds(Vector3[] positions, Matrix4x4 transform)
        {
            if (positions == null || positions.Length == 0) throw new ArgumentException("Zero-sized array is not allowed.");
            Vector3 first = transform.MultiplyPoint3x4(positions[0]);
            Bounds b = new Bounds(first, Vector3.zero);
            foreach (Vector3 p in positions) b.Encapsulate(transform.MultiplyPoint3x4(p));
            return b;
        }
    }
}
