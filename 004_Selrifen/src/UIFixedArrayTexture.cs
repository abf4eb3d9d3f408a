/*
 * Draws a row of atlas sprites named in a fixed-size array of slots, each stretched to the
 * widget's own width and height. Callers size the array with SetSpriteLength, then fill slots with
 * SetSpritesContent or clear them. OnFill then emits one quad per slot whose name the atlas
 * resolves.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/NGUI UIFixedArrayTexture")]
public class UIFixedArrayTexture : UIWidget
{
    public int ssss;
    
    /// <summary>
    /// spriteWidth counts null or empty slots as unused.
    /// </summary>
    public string[] mSprites = new string[1];
    
    public UIAtlas mAtlas;

    protected Rect mInnerUV;

    protected Rect mOuterUV;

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

    public int SetSpriteLength
    {
        set 
        {
            // The array is reallocated only for a positive, different length, and reallocation
            // discards every existing name; the same length keeps the slots.
            if (value > 0 && mSprites.Length != value)
            {
                mSprites = new string[value];
            }
        }
    }
    
    public float spriteWidth 
    {
        get 
        {
            int validCount = 0;
            for (int i=0,count=mSprites.Length;i<count;++i)
            {
                if (!string.IsNullOrEmpty(mSprites[i]))
                    ++validCount;
            }

            // Example: three named slots in a 40-wide widget give 120.
            return validCount * width;
        }
    }


    void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnFinish()
    {
        base.OnFinish();
    }


    /// <summary>
    /// 设置文字参数
    /// </summary>
    public bool SetSpritesContent(int index,string str)
    {
        bool ret = false;
        // Returns true for any in-range index, even when the name is unchanged; only a real change
        // triggers a rebuild.
        if(index >= 0 && index < mSprites.Length)
        {
            ret = true;
            if(string.Equals(mSprites[index],str) == false)
            {
                mSprites[index] = str;
                MarkAsChanged();
            }

        }
        return ret;
        
    }
    

    /// <summary>
    /// Clear all of the numbers.
    /// </summary>
    public void ClearAllSprite()
    {
        // Keeps the array length and empties only the names.
        for (int i = 0; i < mSprites.Length; ++i)
            mSprites[i] = null;
        
        MarkAsChanged();
    }

    public override Vector4 drawingDimensions 
    {
        get 
        { 
            return base.drawingDimensions;
        }
    }

    public override void OnFill(Common.BufferedValueList<Vector2> verts, Common.BufferedValueList<Vector2> uvs, Common.BufferedValueList<Color32> cols)
    {
        if (mAtlas == null) return;

        SimpleFill(verts, uvs, cols);
        
    }

    protected void SimpleFill(Common.BufferedValueList<Vector2> verts, Common.BufferedValueList<Vector2> uvs, Common.BufferedValueList<Color32> cols)
    {
        if (mainTexture == null)
            return;


        Texture tex = mainTexture;
        Vector4 dr = drawingDimensions;

        int count = 0;

        // Left pivots grow the row rightwards from the drawing rectangle's left edge; every other
        // pivot steps each further quad leftwards.
        int positiveFactor = (pivot == Pivot.Left || pivot == Pivot.TopLeft || pivot == Pivot.BottomLeft) ? 1 : -1;

        Color32 c = color;

        for (int i = 0,imax = mSprites.Length; i < imax; ++i)
        {
            UISpriteData sd = mAtlas.GetSprite(mSprites[i]);

            if (sd != null)
            {
                // Quads use the full sprite rectangle as UV, converted from atlas pixels to
                // texture coordinates.
                mOuterUV.Set(sd.x, sd.y, sd.width, sd.height);
                mInnerUV.Set(sd.x + sd.borderLeft, sd.y + sd.borderTop,
                    sd.width - sd.borderLeft - sd.borderRight,
                    sd.height - sd.borderBottom - sd.borderTop);

                NGUIMath.ConvertToTexCoords(ref mOuterUV, tex.width, tex.height);
                NGUIMath.ConvertToTexCoords(ref mInnerUV, tex.width, tex.height);

                Vector2 o0 = new Vector2(mOuterUV.xMin, mOuterUV.yMin);
                Vector2 o1 = new Vector2(mOuterUV.xMax, mOuterUV.yMax);

                // count advances only for resolved sprites, so empty slots leave no gap. With
                // width 30 and a Right pivot (dr.x = -30), the quads fall at -30..0, then
                // -60..-30.
                float targetX = dr.x + width * count * positiveFactor;
                
                // Every quad spans the full drawing height dr.y..dr.w, in the same corner order as
                // the UVs.
                verts.Add(new Vector2(targetX, dr.y));
                verts.Add(new Vector2(targetX, dr.w));
                verts.Add(new Vector2(targetX + width, dr.w));
                verts.Add(new Vector2(targetX + width, dr.y));
                
                uvs.Add(ref o0);
                uvs.Add( new Vector2(o0.x, o1.y));
                uvs.Add( ref o1);
                uvs.Add( new Vector2(o1.x, o0.y));

                cols.Add(c);
                cols.Add(c);
                cols.Add(c);
                cols.Add(c);

                ++count;


            }
        }
    }
}
