/*
 * Holds a binary tree of nodes in a flat array, with the root at index 0, plus culling distances,
 * and writes them into a data table by slot. The triangle recount walks the tree from the root,
 * totals the renderers under each leaf, and stores every subtree's sum back into its node.
 */
using UnityEngine;
using CalraBex.Graphics;

public class ABTreeData : BaseMonoBehaviourBinder {
	[UnityEngine.Range(0, 1000)]
	public float m_cullingDistance = 100f;
	[UnityEngine.Range(0, 10)]
	public float m_lazyCullingOffset = 5f;
	public ABTNode[] m_nodes;

	public override void SerializeToTable(ref Common.DataTableEx table) {
		table.Set<object>(0, m_nodes);
		table.Set(1, m_cullingDistance);
		table.Set(2, m_lazyCullingOffset);
	}

	/// <summary>
	/// The count is read from the mesh name, not the mesh: its digits are joined in order, so
	/// "rock_12_300" gives 12300, while a name with no digits, or no MeshFilter or shared mesh,
	/// gives 0.
	/// </summary>
	static int ParseMeshTriangleCount(Renderer r) {
		int tris = 0;
		var mf = r.GetComponent<MeshFilter>();
		if (mf != null && mf.sharedMesh != null) {
			string meshName = mf.sharedMesh.name;
			int triangleCount = 0;
			for (int i = 0; i < meshName.Length; i++) {
				char ch = meshName[i];
				if (char.IsDigit(ch)) {
					int digit = ch - '0';
					triangleCount *= 10;
					triangleCount += digit;
				}
			}
			tris += triangleCount;
		}
		return tris;
	}
	/// <summary>
	/// A child index of -1 means no child, and a node with neither child is a leaf. Inactive
	/// renderers under a leaf's target are counted too, because the call passes true.
	/// </summary>
	int RecalculateTriangleCount(int nodeIndex) {
		int tris = 0;
		ABTNode node = m_nodes[nodeIndex];
		if (node.front == -1 && node.back == -1) {
			using (var list = Common.GlobalBuffer<Renderer>.Get()) {
				node.target.GetComponentsInChildren(true, list);
				for (int i = 0; i < list.Count; i++) {
					tris += ParseMeshTriangleCount(list[i]);
				}
			}
		}
		else {
			if (node.front != -1) {
				tris += RecalculateTriangleCount(node.front);
			}
			if (node.back != -1) {
				tris += RecalculateTriangleCount(node.back);
			}
		}
		node.triangles = tris;
		m_nodes[nodeIndex] = node;
		return tris;
	}
	/// <summary>
	/// Returns 0 for a null or empty node array instead of indexing the root.
	/// </summary>
	public int RecalculateTriangleCount() {
		if (m_nodes == null || m_nodes.Length == 0)
			return 0;
		return RecalculateTriangleCount(0);
	}
}
