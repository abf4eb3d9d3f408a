// Stand-in for the project's customized NGUI: UIFont (a font asset: its size, dynamic font, material,
// replacement) and UILabel (the text widget: it keeps its text and settings, wraps and sizes the text
// through NGUIText's fixed-width measuring by its overflow method, and reports the printed size).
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
    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight,
    }

    [HideInInspector][SerializeField] UIFont mFont;
    [HideInInspector][SerializeField] Font mTrueTypeFont;
    [HideInInspector][Multiline(6)][SerializeField] string mText = "";
    [HideInInspector][SerializeField] int mFontSize = 16;
    [HideInInspector][SerializeField] FontStyle mFontStyle = FontStyle.Normal;
    [HideInInspector][SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
    [HideInInspector][SerializeField] bool mEncoding = true;
    [HideInInspector][SerializeField] int mMaxLineCount = 0;
    [HideInInspector][SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    [HideInInspector][SerializeField] int mSpacingX = 0;
    [HideInInspector][SerializeField] int mSpacingY = 0;

    [System.NonSerialized] string mProcessedText;
    [System.NonSerialized] Vector2 mPrintedSize;
    [System.NonSerialized] float mScale = 1f;
    [System.NonSerialized] bool mShouldBeProcessed = true;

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

    public UIFont bitmapFont
    {
        get { return mFont; }
        set { if (mFont != value) { mFont = value; MarkAsChanged(); } }
    }

    public UIFont font
    {
        get { return bitmapFont; }
        set { bitmapFont = value; }
    }

    public Font trueTypeFont
    {
        get { return mTrueTypeFont != null ? mTrueTypeFont : (mFont != null ? mFont.dynamicFont : null); }
        set { if (mTrueTypeFont != value) { mTrueTypeFont = value; MarkAsChanged(); } }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { value = Mathf.Clamp(value, 0, 256); if (mFontSize != value) { mFontSize = value; MarkAsChanged(); } }
    }

    public FontStyle fontStyle
    {
        get { return mFontStyle; }
        set { if (mFontStyle != value) { mFontStyle = value; MarkAsChanged(); } }
    }

    public NGUIText.Alignment alignment
    {
        get { return mAlignment; }
        set { if (mAlignment != value) { mAlignment = value; MarkAsChanged(); } }
    }

    public bool supportEncoding
    {
        get { return mEncoding; }
        set { if (mEncoding != value) { mEncoding = value; MarkAsChanged(); } }
    }

    public int maxLineCount
    {
        get { return mMaxLineCount; }
        set { if (mMaxLineCount != value) { mMaxLineCount = Mathf.Max(value, 0); MarkAsChanged(); } }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set { if (mOverflow != value) { mOverflow = value; MarkAsChanged(); } }
    }

    public int spacingX
    {
        get { return mSpacingX; }
        set { if (mSpacingX != value) { mSpacingX = value; MarkAsChanged(); } }
    }

    public int spacingY
    {
        get { return mSpacingY; }
        set { if (mSpacingY != value) { mSpacingY = value; MarkAsChanged(); } }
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

    /// <summary>
    /// The text as it is printed: wrapped to the label and cut to the lines that fit.
    /// </summary>
    public string processedText
    {
        get { ProcessText(); return mProcessedText; }
    }

    public Vector2 printedSize
    {
        get { ProcessText(); return mPrintedSize; }
    }

    public override void MarkAsChanged()
    {
        mShouldBeProcessed = true;
        base.MarkAsChanged();
    }

    /// <summary>
    /// Hands this label's settings to NGUIText.
    /// </summary>
    public void UpdateNGUIText()
    {
        NGUIText.bitmapFont = mFont;
        NGUIText.dynamicFont = trueTypeFont;
        NGUIText.fontSize = mFontSize;
        NGUIText.fontScale = mScale;
        NGUIText.fontStyle = mFontStyle;
        NGUIText.alignment = mAlignment == NGUIText.Alignment.Automatic ? NGUIText.Alignment.Left : mAlignment;
        NGUIText.rectWidth = mWidth;
        NGUIText.rectHeight = mHeight;
        NGUIText.regionWidth = mWidth;
        NGUIText.regionHeight = mHeight;
        NGUIText.maxLines = mMaxLineCount;
        NGUIText.encoding = mEncoding;
        NGUIText.spacingX = mSpacingX;
        NGUIText.spacingY = mSpacingY;
        NGUIText.Update();
    }

    /// <summary>
    /// ResizeFreely sizes the label to its text; ResizeHeight wraps to the width and takes the text's
    /// height; ClampContent wraps and drops the lines that don't fit; ShrinkContent makes the text
    /// smaller until it fits.
    /// </summary>
    public void ProcessText()
    {
        if (!mShouldBeProcessed) return;
        mShouldBeProcessed = false;
        mScale = 1f;
        UpdateNGUIText();

        if (mOverflow == Overflow.ResizeFreely)
        {
            NGUIText.regionWidth = NGUIText.regionHeight = 1000000;
            NGUIText.WrapText(mText, out mProcessedText);
            mPrintedSize = NGUIText.CalculatePrintedSize(mProcessedText);
            mWidth = Mathf.Max(2, Mathf.CeilToInt(mPrintedSize.x));
            mHeight = Mathf.Max(2, Mathf.CeilToInt(mPrintedSize.y));
            return;
        }
        if (mOverflow == Overflow.ResizeHeight)
        {
            NGUIText.regionHeight = 1000000;
            NGUIText.WrapText(mText, out mProcessedText);
            mPrintedSize = NGUIText.CalculatePrintedSize(mProcessedText);
            mHeight = Mathf.Max(2, Mathf.CeilToInt(mPrintedSize.y));
            return;
        }

        bool fits = NGUIText.WrapText(mText, out mProcessedText);
        if (mOverflow == Overflow.ShrinkContent && mFontSize > 1)
        {
            for (int size = mFontSize - 1; !fits && size >= 1; --size)
            {
                mScale = (float)size / mFontSize;
                NGUIText.fontScale = mScale;
                fits = NGUIText.WrapText(mText, out mProcessedText);
            }
        }
        mPrintedSize = NGUIText.CalculatePrintedSize(mProcessedText);
    }
}
