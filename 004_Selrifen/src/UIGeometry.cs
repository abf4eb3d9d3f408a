/*
 * Holds one widget's pooled vertex, UV and colour lists and turns them into panel-space output.
 * The static constructor teaches SimplePool how to create, reset and size each list type;
 * instances then take lists from those pools either eagerly (constructor) or on demand (Touch,
 * ApplyTransform), and Release returns them. ApplyTransform maps the 2D local vertices into a
 * separate Vector3 list through a widget-to-panel matrix, and WriteToBuffers appends that result
 * with the matching UVs and colours to shared output lists. Because this is a struct, copies share
 * the same list objects.
 */
using UnityEngine;
using Common;
using System;

/// <summary>
/// 定义Font 等界面的UIVertex
/// </summary>
public struct UIGeometry
{
	// Vertex buffers
	public BufferedValueList<Vector2> verts;
	public BufferedValueList<Vector2> uvs;
	public BufferedValueList<Color32> cols;
	// Vertices and uv after modification
	BufferedValueList<Vector3> mRtpVerts;

    /// <summary>
    /// Pooled lists are cleared and trimmed both when handed out and when returned, so a list never
    /// carries old data or surplus capacity between owners.
    /// </summary>
    static UIGeometry()
    {
        SimplePool<BufferedValueList<Vector2>>.CtorFunc = (n) => { n.Clear(); n.Trim(); };
        SimplePool<BufferedValueList<Vector2>>.DtorFunc = SimplePool<BufferedValueList<Vector2>>.CtorFunc;
        SimplePool<BufferedValueList<Vector2>>.CreateInstance = () => { return new BufferedValueList<Vector2>(); };
        // Reports a list's memory as its buffer length times the element's byte size; for example
        // a Vector2 buffer of 64 entries counts as 512 bytes, the same Vector3 buffer as 768, a
        // Color32 one as 256.
        SimplePool<BufferedValueList<Vector2>>.ElementSizeFunc = (n) => { return ((null != n.buffer) ? (n.buffer.Length * /*sizeof(Vector2)*/8) : 0); };

        SimplePool<BufferedValueList<Vector3>>.CtorFunc = (n) => { n.Clear(); n.Trim(); };
        SimplePool<BufferedValueList<Vector3>>.DtorFunc = SimplePool<BufferedValueList<Vector3>>.CtorFunc;
        SimplePool<BufferedValueList<Vector3>>.CreateInstance = () => { return new BufferedValueList<Vector3>(); };
        SimplePool<BufferedValueList<Vector3>>.ElementSizeFunc = (n) => { return ((null != n.buffer) ? (n.buffer.Length * /*sizeof(Vector3)*/12) : 0); };

        SimplePool<BufferedValueList<Color32>>.CtorFunc = (n) => { n.Clear(); n.Trim(); };
        SimplePool<BufferedValueList<Color32>>.DtorFunc = SimplePool<BufferedValueList<Color32>>.CtorFunc;
        SimplePool<BufferedValueList<Color32>>.CreateInstance = () => { return new BufferedValueList<Color32>(); };
        SimplePool<BufferedValueList<Color32>>.ElementSizeFunc = (n) => { return ((null != n.buffer) ? (n.buffer.Length * /*sizeof(Color32)*/4) : 0); };
    }

    /// <summary>
    /// A value of 0 leaves every list null for allocation later; any other value takes all four
    /// lists from the pools at once.
    /// </summary>
    public UIGeometry(int lazzy)
    {
        if(0 == lazzy)
        {
            this.verts = null;
            this.uvs = null;
            this.cols = null;
            this.mRtpVerts = null;
        }
        else
        {
            this.verts = SimplePool<BufferedValueList<Vector2>>.sharedInstance.Allocate();
            this.uvs = SimplePool<BufferedValueList<Vector2>>.sharedInstance.Allocate();
            this.cols = SimplePool<BufferedValueList<Color32>>.sharedInstance.Allocate();
            this.mRtpVerts = SimplePool<BufferedValueList<Vector3>>.sharedInstance.Allocate();
        }
    }

    /// <summary>
    /// Whether the draw call has anything to draw
    /// </summary>
    public bool hasVertices { get { return null != this.verts && this.verts.size > 0; } }

    /// <summary>
    /// Whether the vertices have been transformed
    /// </summary>
    public bool hasTransformed { get { return null != this.mRtpVerts && mRtpVerts.size > 0 && mRtpVerts.size == this.verts.size; } }

    /// <summary>
    /// Make sure the geometry is ready for use
    /// </summary>
    public void Touch()
    {
        // Allocates the three input lists only; the transformed list is left to ApplyTransform.
        if (null == this.verts)
        {
            this.verts = SimplePool<BufferedValueList<Vector2>>.sharedInstance.Allocate();
            this.uvs = SimplePool<BufferedValueList<Vector2>>.sharedInstance.Allocate();
            this.cols = SimplePool<BufferedValueList<Color32>>.sharedInstance.Allocate();
        }
    }

    /// <summary>
    /// Clear the buffers
    /// </summary>
    public void Clear()
    {
        // Unlike Release, Clear keeps the lists and their capacity, so the geometry can be
        // refilled without returning to the pools.
        if (null != this.verts)
        {
            this.verts.Clear();
            this.uvs.Clear();
            this.cols.Clear();
        }
        if (null != this.mRtpVerts)
        {
            this.mRtpVerts.Clear();
        }
    }

    /// <summary>
    /// Empties and trims each list, then hands it back to its pool.
    /// </summary>
    public void Release()
    {
        if (null != this.verts)
        {
            this.verts.Clear();
            this.uvs.Clear();
            this.cols.Clear();
            this.verts.Trim();
            this.uvs.Trim();
            this.cols.Trim();
            SimplePool<BufferedValueList<Vector2>>.sharedInstance.Free(ref this.verts);
            SimplePool<BufferedValueList<Vector2>>.sharedInstance.Free(ref this.uvs);
            SimplePool<BufferedValueList<Color32>>.sharedInstance.Free(ref this.cols);
        }
        if (null != this.mRtpVerts)
        {
            this.mRtpVerts.Clear();
            this.mRtpVerts.Trim();
            SimplePool<BufferedValueList<Vector3>>.sharedInstance.Free(ref this.mRtpVerts);
        }
    }

    /// <summary>
    /// Fill the geometry's information
    /// </summary>
    /// <param name="widgetToPanel">从Widget的局部坐标系转到Panle上的矩阵</param>
    public unsafe void ApplyTransform(ref Matrix4x4 widgetToPanel)
    {
        // Old transformed data is cleared first, so when there are no vertices the list stays
        // empty and hasTransformed reports false.
        if (null != mRtpVerts)
        {
            mRtpVerts.Clear();
        }
        if (null != this.verts && this.verts.size > 0)
        {
            int count = this.verts.size;

            if (null == mRtpVerts)
            {
                mRtpVerts = SimplePool<BufferedValueList<Vector3>>.sharedInstance.Allocate();
            }

            mRtpVerts.RequireSpace(count);
            mRtpVerts.size = count;
            fixed (Vector3* pDstLocal = mRtpVerts.buffer)
            fixed (Vector2* pLocal = this.verts.buffer)
            {
                Vector3* pDst = pDstLocal;
                Vector2* pSrc = pLocal;

                for (int i = 0; i < count; i++)
                {
                    // Each local vertex is treated as (x, y, 0, 1), so only matrix columns 0, 1
                    // and 3 are used; with an identity matrix whose m03 is 10, the vertex (2, 3)
                    // becomes (12, 3, 0).
                    pDst->x = pSrc->x * widgetToPanel.m00 + pSrc->y * widgetToPanel.m01 + widgetToPanel.m03;
                    pDst->y = pSrc->x * widgetToPanel.m10 + pSrc->y * widgetToPanel.m11 + widgetToPanel.m13;
                    pDst->z = pSrc->x * widgetToPanel.m20 + pSrc->y * widgetToPanel.m21 + widgetToPanel.m23;
                    ++pDst;
                    ++pSrc;
                }
            }
        }
    }

    /// <summary>
    /// Appends at each target's current size: with v.size 8 and four transformed vertices, entries
    /// go to indices 8 to 11 and v.size becomes 12. The transformed count is also used for uvs and
    /// cols, so they need at least that many entries; nothing is written until ApplyTransform has
    /// produced vertices.
    /// </summary>
    public void WriteToBuffers(BufferedValueList<Vector3> v, BufferedValueList<Vector2> u, BufferedValueList<Color32> c)
    {
        if (null != mRtpVerts && mRtpVerts.size > 0)
        {
            int vcount = mRtpVerts.size;

            v.RequireSpace(vcount);
            u.RequireSpace(vcount);
            c.RequireSpace(vcount);
            Array.Copy(mRtpVerts.buffer, 0, v.buffer, v.size, vcount);
            v.size += vcount;
            Array.Copy(this.uvs.buffer, 0, u.buffer, u.size, vcount);
            u.size += vcount;
            Array.Copy(this.cols.buffer, 0, c.buffer, c.size, vcount);
            c.size += vcount;
        }
    }
}
