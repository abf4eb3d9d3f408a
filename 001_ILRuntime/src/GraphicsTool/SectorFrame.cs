/*
 * Fills a Unity mesh with the border band of a flat sector in the XZ plane, centred on +Z. The
 * vertices form two closed loops: the sector outline and a copy inset by margin. Triangles stitch
 * each loop point to its partner, and the UVs tell the two loops apart.
 */
using UnityEngine;

namespace GraphicsTool
{
    public class SectorFrame
    {
        /// <summary>
        /// Angles are in degrees. With angle 25 and drawAngle 10, length is 3, giving 4 arc points
        /// and 8 points per loop with an inner radius, or 5 without. marginAngle is a distance:
        /// moving the apex by margin/sin(half angle) keeps the inset edges margin away, e.g. 0.707
        /// for angle 90 and margin 0.5.
        /// </summary>
        public static void DrawNewSectorMesh(Mesh mesh,float angle, float outRadius, float inRadius, float drawAngle = 10f,float margin = 0.5f)
        {
            if (mesh == null)
                return;

            //顶点数
            int length = (int)Mathf.Ceil(angle / drawAngle);
            //每个缘边的顶点数
            int index = inRadius > 0 ? ((length + 1) * 2) : (length + 2);

            // 顶点总数
            int totalVertices = index * 2;

            //三角形总数
            int totalTriangles = 3 * totalVertices;

            //角度1（负）
            float minusAngle = -angle / 2f;
            //角度2（正）
            float plusAngle = -minusAngle;
            //递增幅度
            float uintDrawAngle = drawAngle;
            //当前角度递增到的地方
            float currAngle = minusAngle;

            //渲染顶点
            Vector3[] vertices = new Vector3[totalVertices];
            //渲染纹理坐标
            Vector2[] uv = new Vector2[totalVertices];
            //渲染三角形连接
            int[] drawTriangle = new int[totalTriangles];

            //描边偏移角度
            float marginAngle = Mathf.Abs(margin / Mathf.Sin(minusAngle * Mathf.Deg2Rad));
            // 内部描边宽度
            float innerMargin = marginAngle + inRadius;
            //外部描边宽度
            float outerMargin = outRadius - marginAngle - margin;
            // 描边起始位置
            Vector3 drawCenter = new Vector3(0 ,0 ,marginAngle);

            #region 赋值每个顶点坐标和UV坐标
            // Angles step from -angle/2 and the last one is clamped, so angle 25 gives -12.5,
            // -2.5, 7.5 and 12.5.
            for (int i = 0; i <= length; i++)
            {
                // 按照角度生成坐标
                Vector3 ver = new Vector3(Mathf.Sin(Mathf.Deg2Rad * currAngle), 0f, Mathf.Cos(Mathf.Deg2Rad * currAngle));

                //分递增生成点,第一圈，外扇形点
                vertices[i] = ver * outRadius;

                //分递增生成点,第二圈，外扇形框点
                vertices[index + i] = drawCenter + ver * outerMargin;

                //分递增生成点,第三圈，内扇形点
                if (inRadius > 0)
                {
                    // Inner arc points fill each loop from its end, so the loop runs out along the
                    // outer arc and back along the inner one.
                    vertices[index - 1 - i] = ver * inRadius;
                    //分递增生成点,第四圈，内扇形框点
                    vertices[totalVertices - 1 - i] = drawCenter + ver * innerMargin;
                }

                //当前角度递增
                currAngle = currAngle + uintDrawAngle;

                //当期角度递增到最大值后停止
                currAngle = currAngle > plusAngle ? plusAngle : currAngle;

            }
            // With no inner radius, the one slot after the arc holds the apex: the origin for the
            // outline and drawCenter for the inset loop.
            if (inRadius == 0)
            {
                vertices[length + 1] = Vector3.zero;
                vertices[index + length + 1] = drawCenter;
            }


            // Outline points get (1,1) and inset points (0.1,0.1), so the UVs vary only across the
            // band.
            Vector2 outCoord = new Vector2(1f, 1f);
            Vector2 innerCoord = new Vector2(0.1f, 0.1f);

            for (int i = 0; i < totalVertices; i++)
            {
                uv[i] = i < index ? outCoord : innerCoord;
            }

            #endregion


            #region 重新生成三角形链接
            // Each loop edge and its inset twin make two triangles, six indices each.
            for (int j = 0; j < index - 1; j++)
            {
                //用两个三角形连接两个点
                drawTriangle[6 * j + 0] = j;
                drawTriangle[6 * j + 1] = index + j;
                drawTriangle[6 * j + 2] = j + 1;
                drawTriangle[6 * j + 3] = index + j;
                drawTriangle[6 * j + 4] = index + j + 1;
                drawTriangle[6 * j + 5] = j + 1;

            }
            // The last quad joins the final point back to point 0 and closes the loop.
            int start = index - 1;
            //首位相连
            drawTriangle[6 * start + 0] = start;
            drawTriangle[6 * start + 1] = index + start;
            drawTriangle[6 * start + 2] = 0;
            drawTriangle[6 * start + 3] = index + start;
            drawTriangle[6 * start + 4] = index;
            drawTriangle[6 * start + 5] = 0;

            #endregion


            mesh.vertices = vertices;
            mesh.triangles = drawTriangle;
            mesh.uv = uv;
        }
    }
}
