// Stand-in for the project's customized NGUI: the sprite widgets (UIBasicSprite with its type and
// fill; UISprite drawn from an atlas; UITexture drawn from a texture) and UIAtlas with its sprite
// list (UISpriteData) and the project's cached lookup keys (UIAtlas.SpriteKey). onChange on a sprite
// and FillDirection.HorizontalSliced are this project's own. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
        Advanced,
    }

    public enum FillDirection
    {
        Horizontal,
        Vertical,
        Radial90,
        Radial180,
        Radial360,
        HorizontalSliced,
    }

    [HideInInspector][SerializeField] protected Type mType = Type.Simple;
    [HideInInspector][SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
    [Range(0f, 1f)][HideInInspector][SerializeField] protected float mFillAmount = 1f;

    /// <summary>
    /// Called after fillAmount changed.
    /// </summary>
    public System.Action onChange;

    public virtual Type type
    {
        get { return mType; }
        set { if (mType != value) { mType = value; MarkAsChanged(); } }
    }

    public FillDirection fillDirection
    {
        get { return mFillDirection; }
        set { if (mFillDirection != value) { mFillDirection = value; MarkAsChanged(); } }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mFillAmount == val) return;
            mFillAmount = val;
            MarkAsChanged();
            if (onChange != null) onChange();
        }
    }
}

public class UISprite : UIBasicSprite
{
    [HideInInspector][SerializeField] UIAtlas mAtlas;
    [HideInInspector][SerializeField] string mSpriteName;

    public string spriteName
    {
        get { return mSpriteName; }
        set { if (mSpriteName != value) { mSpriteName = value; MarkAsChanged(); } }
    }

    public override Material material
    {
        get { return mAtlas != null ? mAtlas.spriteMaterial : mMat; }
        set { base.material = value; }
    }

    /// <summary>
    /// The atlas entry of spriteName, or null.
    /// </summary>
    public UISpriteData GetAtlasSprite()
    {
        return mAtlas != null && !string.IsNullOrEmpty(mSpriteName) ? mAtlas.GetSprite(mSpriteName) : null;
    }

    /// <summary>
    /// Snaps the position and, for simple and filled sprites, takes the sprite's pixel size.
    /// </summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UISpriteData sd = GetAtlasSprite();
        if (sd == null || (mType != Type.Simple && mType != Type.Filled)) return;
        width = sd.width;
        height = sd.height;
    }
}

public class UITexture : UIBasicSprite
{
    [HideInInspector][SerializeField] Texture mTexture;
    [HideInInspector][SerializeField] Shader mShader;

    public override Texture mainTexture
    {
        get
        {
            if (mTexture != null) return mTexture;
            return mMat != null ? mMat.mainTexture : null;
        }
        set { if (mTexture != value) { mTexture = value; MarkAsChanged(); } }
    }

    public override Material material
    {
        get { return mMat; }
        set { if (mMat != value) { mMat = value; MarkAsChanged(); } }
    }

    public override Shader shader
    {
        get
        {
            if (mShader != null) return mShader;
            return mMat != null ? mMat.shader : null;
        }
        set { if (mShader != value) { mShader = value; MarkAsChanged(); } }
    }

    /// <summary>
    /// Snaps the position and takes the texture's pixel size.
    /// </summary>
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        Texture tex = mainTexture;
        if (tex == null) return;
        width = tex.width;
        height = tex.height;
    }
}

[System.Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x = 0;
    public int y = 0;
    public int width = 0;
    public int height = 0;
    public int borderLeft = 0;
    public int borderRight = 0;
    public int borderTop = 0;
    public int borderBottom = 0;
}

public class UIAtlas : MonoBehaviour
{
    /// <summary>
    /// A sprite looked up by name that remembers where it was found, so the next lookup through the
    /// same key skips the search.
    /// </summary>
    public struct SpriteKey
    {
        public string name;
        public int index;

        public SpriteKey(string name)
        {
            this.name = name;
            index = -1;
        }
    }

    [HideInInspector][SerializeField] Material mMaterial;
    [HideInInspector][SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

    public Material spriteMaterial
    {
        get { return mMaterial; }
        set { mMaterial = value; }
    }

    public List<UISpriteData> spriteList
    {
        get { return mSprites; }
        set { mSprites = value ?? new List<UISpriteData>(); }
    }

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        for (int i = 0, imax = mSprites.Count; i < imax; ++i)
        {
            UISpriteData s = mSprites[i];
            if (s != null && s.name == name) return s;
        }
        return null;
    }

    /// <summary>
    /// The sprite the key names; the key's remembered place is used when it still holds that
    /// sprite, and is updated after a search (-1 when not found).
    /// </summary>
    public UISpriteData GetSprite(ref SpriteKey key)
    {
        if (key.index >= 0 && key.index < mSprites.Count)
        {
            UISpriteData s = mSprites[key.index];
            if (s != null && s.name == key.name) return s;
        }
        key.index = -1;
        if (string.IsNullOrEmpty(key.name)) return null;
        for (int i = 0, imax = mSprites.Count; i < imax; ++i)
        {
            UISpriteData s = mSprites[i];
            if (s != null && s.name == key.name)
            {
                key.index = i;
                return s;
            }
        }
        return null;
    }

    /// <summary>
    /// Looks the sprite up by name and hands back a key for it.
    /// </summary>
    public UISpriteData GetSpritePro(string name, out SpriteKey key)
    {
        key = new SpriteKey(name);
        return GetSprite(ref key);
    }
}
