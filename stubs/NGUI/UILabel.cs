// Stand-in for the project's customized NGUI: UIFont (a font asset: its size, dynamic font, material,
// replacement) and UILabel (the text widget: it keeps its text and settings).
using UnityEngine;

public class UIFont : MonoBehaviour
{
    [HideInInspector][SerializeField] Material mMat;
    [HideInInspector][SerializeField] Font mDynamicFont;
    [HideInInspector][SerializeField] int mDefaultSize = 16;
    [HideInInspector][SerializeField] UIFont mReplacement;

    /// <summary>
    /// Another font that every use of this one goes to.
    /// </summary>
    public UIFont replacement
    {
        get { return mReplacement; }
        set { mReplacement = value != this ? value : null; }
    }

    public Font dynamicFont
    {
        get { return mReplacement != null ? mReplacement.dynamicFont : mDynamicFont; }
        set { if (mReplacement != null) mReplacement.dynamicFont = value; else mDynamicFont = value; }
    }

    public bool isDynamic { get { return dynamicFont != null; } }

    public int defaultSize
    {
        get { return mReplacement != null ? mReplacement.defaultSize : mDefaultSize; }
        set { if (mReplacement != null) mReplacement.defaultSize = value; else mDefaultSize = value; }
    }

    public Material material
    {
        get
        {
            if (mReplacement != null) return mReplacement.material;
            if (mMat == null && mDynamicFont != null) return mDynamicFont.material;
            return mMat;
        }
        set { if (mReplacement != null) mReplacement.material = value; else mMat = value; }
    }

    /// <summary>
    /// Whether the font's shader is a packed-font one (its name says "Packed").
    /// </summary>
    public bool packedFontShader
    {
        get
        {
            Material mat = material;
            return mat != null && mat.shader != null && mat.shader.name.Contains("Packed");
        }
    }
}

public class UILabel : UIWidget
{
    [HideInInspector][SerializeField] UIFont mFont;
    [HideInInspector][SerializeField] Font mTrueTypeFont;
    [HideInInspector][Multiline(6)][SerializeField] string mText = "";

    public string text
    {
        get { return mText; }
        set
        {
            if (value == null) value = "";
            if (mText == value) return;
            mText = value;
            MarkAsChanged();
        }
    }

    public override Material material
    {
        get
        {
            if (mMat != null) return mMat;
            if (mFont != null) return mFont.material;
            return mTrueTypeFont != null ? mTrueTypeFont.material : null;
        }
        set { base.material = value; }
    }
}
