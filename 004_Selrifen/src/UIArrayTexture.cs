/*
 * Draws a horizontal row of atlas sprites picked by name, such as digits, as one widget.
 * UpdateNumText resolves the names to sprite keys, and drawingDimensions sizes the widget from
 * those sprites. OnFill writes one quad per sprite from left to right, centred on y = 0, then
 * shifts every vertex for the pivot. Width and height scales stretch each sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/NGUI ArrayTexture")]
public class UIArrayTexture : UIWidget
{
    [HideInInspector]
    [SerializeField]
    float mFontWidthScale = 1f;

    [HideInInspector]
    [SerializeField]
    float mFontHeightScale = 1f;

    [HideInInspector]
    [SerializeField]
    private UIAtlas mAtlas;

    /// <summary>
    /// Holds the resolved keys. drawingDimensions and OnFill pass each key by ref to GetSprite and
    /// store it back, so the atlas can refresh it.
    /// </summary>
    protected List<UIAtlas.SpriteKey> mSprites = new List<UIAtlas.SpriteKey>();

    protected Rect mInnerUV;

    public override Material material
    {
        get
        {
            if (mAtlas != null)
            {
                return mAtlas.spriteMaterial;
            }

            return null;
        }
    }

    public UIAtlas atlas
    {
        get
        {
            return mAtlas;
        }

        set
        {
            mAtlas = value;
        }
    }

    public bool isEmpty { get { return mSprites == null || mSprites.Count == 0; } }

    public void SetFontSize(float widthScale, float heightScale)
    {
        mFontWidthScale = widthScale;
        mFontHeightScale = heightScale;
        // Only the sizes change here; MarkAsChanged makes the widget rebuild its geometry and
        // dimensions.
        MarkAsChanged();
    }

    public void SetStrContent(System.Collections.Generic.List<string> str, Color color)
    {
        this.color = color;
        SetStrContent(str);
    }

    public void SetStrContent(System.Collections.Generic.List<string> str)
    {
        UpdateNumText(str);
        MarkAsChanged();
    }

    public void ClearAllSprite()
    {
        mSprites.Clear();
        MarkAsChanged();
    }

    public void UpdateNumText(System.Collections.Generic.List<string> showStr)
    {
        // If the list is null, there is no atlas or the atlas is empty, the current sprites stay
        // as they were. Names the atlas cannot resolve are skipped, so three names with one
        // unknown give two sprites.
        if (showStr != null && mAtlas != null && mAtlas.spriteList.Count > 0)
        {
            mSprites.Clear();

            string spriteName = String.Empty;

            for (int i = 0, imax = showStr.Count; i < imax; i++)
            {
                UIAtlas.SpriteKey spriteKey;
                spriteName = showStr[i];
                if(mAtlas.GetSpritePro(spriteName,out spriteKey) != null)
                    mSprites.Add(spriteKey);
            }
        }
    }

    public void SetPrivot(Pivot pivot)
    {
        this.pivot = pivot;
    }

    public override Vector4 drawingDimensions
    {
        get
        {
            // Width is the sum of the sprite widths and height is the tallest sprite, both
            // unscaled. They are then scaled into mWidth/mHeight before the base computes the
            // rectangle: sprites of 20x30 and 24x28 with scales of 1.5 give 66 by 45.
            float fw = 0f, fh = 0f;
            for (int i = 0, imax = mSprites.Count; i < imax; i++)
            {
                UIAtlas.SpriteKey key = mSprites[i];
                UISpriteData spriteData = mAtlas.GetSprite(ref key);
                mSprites[i] = key;
                if (spriteData != null)
                {
                    fw += spriteData.width;
                    if (spriteData.height > fh) fh = spriteData.height;
                }
            }

            Vector2 size = new Vector2(fw, fh);

            mWidth = (int)(size.x * mFontWidthScale);
            mHeight = (int)(size.y * mFontHeightScale);

            return base.drawingDimensions;
        }
    }

    public bool isValid
    {
        get
        {
            return mAtlas != null;
        }

    }

    /// <summary>
    /// Make the sprite pixel-perfect.
    /// </summary>

    override public void MakePixelPerfect()
    {
        if (!isValid) return;

        base.MakePixelPerfect();
    }

    public override void OnFill(Common.BufferedValueList<Vector2> verts, Common.BufferedValueList<Vector2> uvs, Common.BufferedValueList<Color32> cols)
    {
        if (mAtlas == null) return;

        Texture tex = mainTexture;
        if (tex == null) return;

        if (mSprites.Count == 0) return;

        UISpriteData sd = null;
        Vector2 inner = Vector2.zero;
        Vector2 outer = Vector2.one;

        Color32 c = color;
        // cell_w is the running right edge of the row; height keeps the tallest scaled sprite for
        // the pivot shift.
        float cell_h = 0;
        float cell_w = 0;
        float height = 0;

        for (int i = 0, imax = mSprites.Count; i < imax; i++)
        {
            UIAtlas.SpriteKey key = mSprites[i];
            sd = mAtlas.GetSprite(ref key);
            mSprites[i] = key;
            // A sprite that no longer resolves ends the fill. Quads already written stay, and the
            // pivot shift is skipped.
            if (sd == null) return;

            // UVs cover the area inside the sprite's borders, converted from atlas pixels to
            // texture coordinates.
            mInnerUV.Set(sd.x + sd.borderLeft, sd.y + sd.borderTop,
                sd.width - sd.borderLeft - sd.borderRight,
                sd.height - sd.borderBottom - sd.borderTop);

            NGUIMath.ConvertToTexCoords(ref mInnerUV, tex.width, tex.height);

            inner.x = mInnerUV.xMin;
            inner.y = mInnerUV.yMin;
            outer.x = mInnerUV.xMax;
            outer.y = mInnerUV.yMax;

            cell_h = sd.height * mFontHeightScale;

            if (height < cell_h) height = cell_h;

            // Halving the height makes the quad span -cell_h to cell_h around the row's centre
            // line.
            cell_h /= 2;

            verts.RequireSpace(4);
            uvs.RequireSpace(4);
            cols.RequireSpace(4);

            Vector2[] vs = verts.buffer;
            Vector2[] us = uvs.buffer;
            Color32[] cs = cols.buffer;

            int vSize = verts.size;
            int uSize = uvs.size;
            int cSize = cols.size;

            // Corners go bottom-left, top-left, top-right, bottom-right, matching the UV order
            // below; cell_w advances between the left pair and the right pair.
            vs[vSize].x = cell_w;
            vs[vSize++].y = -cell_h;

            vs[vSize].x = cell_w;
            vs[vSize++].y = cell_h;

            cell_w += sd.width * mFontWidthScale;

            vs[vSize].x = cell_w;
            vs[vSize++].y = cell_h;

            vs[vSize].x = cell_w;
            vs[vSize++].y = -cell_h;

            us[uSize++] = inner;

            us[uSize].x = inner.x;
            us[uSize++].y = outer.y;

            us[uSize++] = outer;

            us[uSize].x = outer.x;
            us[uSize++].y = inner.y;

            cs[cSize++] = c;
            cs[cSize++] = c;
            cs[cSize++] = c;
            cs[cSize++] = c;

            verts.size = vSize;
            uvs.size = uSize;
            cols.size = cSize;
        }

        // At this point the row's left edge sits at x = 0 and its middle at y = 0, which is what
        // the Left pivot expects.
        SetVertsPrivot(verts, cell_w, height);
    }

    unsafe private void SetVertsPrivot(Common.BufferedValueList<Vector2> verts, float width, float height)
    {
        float offsetX = 0, offsetY = 0;
        // The offsets move the row from that left-middle origin to the pivot. Center with width 80
        // shifts x by -40, and TopRight with height 30 shifts by (-80, -15). Left and any unlisted
        // pivot leave the vertices unchanged.
        switch (pivot)
        {
            case Pivot.Left:
                return;
            case Pivot.BottomLeft:
                offsetY += height / 2;
                break;
            case Pivot.TopLeft:
                offsetY -= height / 2;
                break;
            case Pivot.Center:
                offsetX -= width / 2;
                break;
            case Pivot.Bottom:
                offsetX -= width / 2;
                offsetY += height / 2;
                break;
            case Pivot.Top:
                offsetX -= width / 2;
                offsetY -= height / 2;
                break;
            case Pivot.Right:
                offsetX -= width;
                break;
            case Pivot.BottomRight:
                offsetX -= width;
                offsetY += height / 2;
                break;
            case Pivot.TopRight:
                offsetX -= width;
                offsetY -= height / 2;
                break;
            default:
                return;
        }

        // Pins the buffer so the pointer walk can add the offset to every vertex in it, from index
        // 0 up to its size.
        fixed (Vector2* vPtr = verts.buffer)
        {
            Vector2* vP = vPtr;
            for (int i = 0, imax = verts.size; i < imax; ++i)
            {
                vP->x += offsetX;
                vP->y += offsetY;
                vP++;
            }
        }
    }
}
