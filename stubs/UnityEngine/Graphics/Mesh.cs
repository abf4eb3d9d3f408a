// Stand-in for UnityEngine.Mesh, MeshFilter and BoneWeight: meshes keep their
// vertex streams, sub-mesh indices and bounds (RecalculateBounds computed for real).
// Nothing is uploaded to a GPU.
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

        public int vertexCount { get { return m_vertices.Length; } }

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        public Vector3[] vertices { get { return Copy(m_vertices); } set { m_vertices = Copy(value); } }
        /// <summary>
        /// An array of any length is kept here; Unity rejects a normals array whose length differs
        /// from vertexCount and logs an error.
        /// </summary>
        public Vector3[] normals { get { return Copy(m_normals); } set { m_normals = Copy(value); } }
        public Vector4[] tangents { get { return Copy(m_tangents); } set { m_tangents = Copy(value); } }
        public Vector2[] uv { get { return Copy(m_uv); } set { m_uv = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(m_uv2); } set { m_uv2 = Copy(value); } }
        public Color[] colors { get { return Copy(m_colors); } set { m_colors = Copy(value); } }
        public Color32[] colors32
        {
            get { Color32[] r = new Color32[m_colors.Length]; for (int i = 0; i < r.Length; i++) r[i] = m_colors[i]; return r; }
            set { Color[] c = new Color[value == null ? 0 : value.Length]; for (int i = 0; i < c.Length; i++) c[i] = value[i]; m_colors = c; }
        }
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
                // Indices are stored without checking them against vertexCount; Unity refuses
                // triangles that reference out-of-bounds vertices and logs an error instead.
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

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0) { m_bounds = new Bounds(); return; }
            Vector3 min = m_vertices[0], max = m_vertices[0];
            foreach (Vector3 v in m_vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            m_bounds = new Bounds((min + max) * 0.5f, max - min);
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
}
