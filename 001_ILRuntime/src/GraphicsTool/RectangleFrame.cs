using UnityEngine;

namespace GraphicsTool
{
    public class RectangleFrame
    {
        /// <summary>
        /// Rectangle width wide (x) and length long, running along +z from center, drawn like
        /// SectorFrame: the edge loop (uv 1,1) and a loop margin inside it (uv 0.1,0.1), joined by
        /// quads into an outline band.
        /// </summary>
        public static void DrawRectangleMesh(Mesh mesh, float width, float length, Vector3 center, float margin = 0.5f)
        {
            if (mesh == null)
                return;

            float hw = width * 0.5f;
            float ihw = Mathf.Max(hw - margin, 0f);
            float il = Mathf.Max(length - margin, 0f);
            float im = Mathf.Min(margin, length);
            Vector3[] vertices = new Vector3[]
            {
                center + new Vector3(-hw, 0f, 0f),
                center + new Vector3(-hw, 0f, length),
                center + new Vector3(hw, 0f, length),
                center + new Vector3(hw, 0f, 0f),
                center + new Vector3(-ihw, 0f, im),
                center + new Vector3(-ihw, 0f, il),
                center + new Vector3(ihw, 0f, il),
                center + new Vector3(ihw, 0f, im),
            };
            Vector2[] uv = new Vector2[8];
            int[] triangles = new int[24];
            for (int i = 0; i < 4; i++)
            {
                uv[i] = new Vector2(1f, 1f);
                uv[4 + i] = new Vector2(0.1f, 0.1f);
                int next = (i + 1) % 4;
                triangles[6 * i + 0] = i;
                triangles[6 * i + 1] = 4 + i;
                triangles[6 * i + 2] = next;
                triangles[6 * i + 3] = 4 + i;
                triangles[6 * i + 4] = 4 + next;
                triangles[6 * i + 5] = next;
            }

            mesh.vertices = vertices;
            mesh.triangles = triangles;
            mesh.uv = uv;
        }
    }
}
