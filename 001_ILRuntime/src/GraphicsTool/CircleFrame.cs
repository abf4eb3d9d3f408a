using UnityEngine;

namespace GraphicsTool
{
    public class CircleFrame
    {
        /// <summary>
        /// Circle of radius in the XZ plane around the origin, drawn like SectorFrame: an edge loop
        /// (uv 1,1) and a loop margin inside it (uv 0.1,0.1), joined by quads into an outline band.
        /// One point every drawAngle degrees.
        /// </summary>
        public static void DrawCircleMesh(Mesh mesh, float radius, float drawAngle = 10f, float margin = 0.5f)
        {
            if (mesh == null)
                return;

            int count = (int)Mathf.Ceil(360f / drawAngle);
            Vector3[] vertices = new Vector3[count * 2];
            Vector2[] uv = new Vector2[count * 2];
            int[] triangles = new int[count * 6];

            float inner = Mathf.Max(radius - margin, 0f);
            for (int i = 0; i < count; i++)
            {
                float a = Mathf.Deg2Rad * (360f * i / count);
                Vector3 dir = new Vector3(Mathf.Sin(a), 0f, Mathf.Cos(a));
                vertices[i] = dir * radius;
                vertices[count + i] = dir * inner;
                uv[i] = new Vector2(1f, 1f);
                uv[count + i] = new Vector2(0.1f, 0.1f);
            }

            for (int j = 0; j < count; j++)
            {
                int next = (j + 1) % count;
                triangles[6 * j + 0] = j;
                triangles[6 * j + 1] = count + j;
                triangles[6 * j + 2] = next;
                triangles[6 * j + 3] = count + j;
                triangles[6 * j + 4] = count + next;
                triangles[6 * j + 5] = next;
            }

            mesh.vertices = vertices;
            mesh.triangles = triangles;
            mesh.uv = uv;
        }
    }
}
