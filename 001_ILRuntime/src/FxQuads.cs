/*
 * Builds and caches static meshes for a grid of camera-facing point quads, one per grid cell.
 * GetMeshes splits the cells across as many meshes as needed, with at most 10833 quads each, and
 * returns the cached set while the cell count is unchanged. Cleanup destroys the meshes
 * immediately and drops the cache.
 */
using UnityEngine;
using System;

public class FxQuads
{
    private static Mesh[] meshes;
    private static int currentQuads;

    /// <summary>
    /// False when nothing is cached or any cached mesh has been destroyed or nulled, which forces
    /// GetMeshes to rebuild.
    /// </summary>
    public static bool HasMeshes()
    {
        if (meshes == null)
        {
            return false;
        }

        foreach (var m in meshes)
        {
            if (null == m)
            {
                return false;
            }
        }
        return true;
    }

    public static void Cleanup()
    {
        if (meshes == null) {
			return;
		}
        for (int i = 0; i < meshes.Length; i++)
        {
            if (meshes[i] != null)
            {
                DestroyImmediate(meshes[i]);
                meshes[i] = null;
            }
        }
        // Nulling the array makes HasMeshes false, so the next GetMeshes call rebuilds.
        meshes = null;

    }

    static private void DestroyImmediate(Mesh m)
    {
        UnityEngine.Object.DestroyImmediate(m);
    }

    public static Mesh[] GetMeshes(int totalWidth, int totalHeight)
    {
        if (HasMeshes() && currentQuads == (totalWidth * totalHeight))
        {
            return meshes;
        }
        int maxQuads = 10833;
        int numQuads = totalWidth * totalHeight;

        currentQuads = numQuads;
        // Example: a 200×100 grid has 20000 quads, so ceil(20000/10833) = 2 meshes. A zero-size
        // grid gives an empty array.
        meshes = new Mesh[Mathf.CeilToInt((1.0f * numQuads) / (1.0f * maxQuads))];

        int i = 0;
        int meshIndex = 0;

        for (i = 0; i < numQuads; ) {
			// Quads left for this mesh, capped at the maximum. In the 200×100 example, the first
			// mesh gets 10833 and the second gets 9167, starting at offset 10833.
			int j = Mathf.FloorToInt((float) Mathf.Clamp((float)numQuads - i, 0, maxQuads));
			meshes[meshIndex] = GetMesh(j, i, totalWidth, totalHeight);
			meshIndex++;
			i += maxQuads;
		}
        return meshes;
    }


public static Mesh GetMesh (int triCount, int triOffset, int totalWidth, int totalHeight) {
		Mesh mesh = new Mesh();
		mesh.hideFlags = HideFlags.DontSave;

		// Four vertices and six indices (two triangles) per quad.
		Vector3[] vertices = new Vector3[triCount * 4];
		Vector2[] uvs = new Vector2[triCount * 4];
		Vector2[] uvs2 = new Vector2[triCount * 4];
		int[] triangles = new int[triCount * 6];

		for (int i = 0; i < triCount; i++) {
			// build quad
			int baseVertex = i*4;
			int baseIndex = i*6;
			int xOffset = triOffset + i;

			// Converts the global cell index into grid coordinates in [0,1). For example, a width
			// of 4, a height of 2 and index 5 give tX = 1/4 = 0.25 and, by integer division, tY =
			// 1/2 = 0.5.
			float tX = Mathf.Floor( xOffset % totalWidth ) / totalWidth;
			float tY = Mathf.Floor( xOffset / totalWidth ) / totalHeight;

			// The grid position is mapped to the -1..1 range at z = 1, giving (-0.5, 0, 1) for the
			// example. All four corners share this point; only their UVs differ.
			Vector3 tC = new Vector3( (tX*2.0f -1.0f), (tY*2.0f-1.0f), 1.0f);

			vertices[baseVertex + 0] = tC;
			vertices[baseVertex + 1] = tC;
			vertices[baseVertex + 2] = tC;
			vertices[baseVertex + 3] = tC;

			uvs[baseVertex + 0] = new Vector2(0.0f, 0.0f);
			uvs[baseVertex + 1] = new Vector2(1.0f, 0.0f);
			uvs[baseVertex + 2] = new Vector2(0.0f, 1.0f);
			uvs[baseVertex + 3] = new Vector2(1.0f, 1.0f);

			// Every corner carries the cell's grid coordinate in the second UV channel.
			uvs2[baseVertex + 0] = new Vector2(tX, tY);
			uvs2[baseVertex + 1] = new Vector2(tX, tY);
			uvs2[baseVertex + 2] = new Vector2(tX, tY);
			uvs2[baseVertex + 3] = new Vector2(tX, tY);

			// Triangles are (0,1,2) and (1,2,3) over the UV corners (0,0), (1,0), (0,1), (1,1),
			// covering the unit square.
			triangles[baseIndex + 0] = baseVertex + 0;
			triangles[baseIndex + 1] = baseVertex + 1;
			triangles[baseIndex + 2] = baseVertex + 2;
			triangles[baseIndex + 3] = baseVertex + 1;
			triangles[baseIndex + 4] = baseVertex + 2;
			triangles[baseIndex + 5] = baseVertex + 3;
		}

		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		mesh.uv2 = uvs2;
		return mesh;
	}
}
