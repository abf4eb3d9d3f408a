// Stand-in for the project's customized NGUI: UIWidget, the base of every drawn UI element. It keeps
// the values set on it (size, depth, color, pivot, material) and finds the UIPanel above it; a widget
// that has none is put under a new "UI Root" (UIRoot + UIPanel) in Start. Nothing is drawn: no draw
// call is ever built, so drawCall stays null. (The geometry part is in UIWidget.Fill.cs.)
using System;
using UnityEngine;

public partial class UIWidget : NGUIMonoBehaviour
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    [HideInInspector][SerializeField] protected Color mColor = Color.white;
    [HideInInspector][SerializeField] protected Pivot mPivot = Pivot.Center;
    [HideInInspector][SerializeField] protected int mWidth = 100;
    [HideInInspector][SerializeField] protected int mHeight = 100;
    [HideInInspector][SerializeField] protected int mDepth = 0;
    [HideInInspector][SerializeField] protected Material mMat;
    [HideInInspector][SerializeField] protected UIColorMode mColorMode = UIColorMode.Normal;

    /// <summary>
    /// The part of the widget's rectangle that is drawn, as fractions (left, bottom, right, top).
    /// </summary>
    public Vector4 drawRegion = new Vector4(0f, 0f, 1f, 1f);

    public UIDrawCall.OnRenderCallback onRender;
    [NonSerialized] public UIDrawCall drawCall;

    protected Vector3[] mCorners = new Vector3[4];
    [NonSerialized] protected UIPanel mPanel;
    [NonSerialized] protected bool mChanged = true;

    public int width
    {
        get { return mWidth; }
        set { if (mWidth != value) { mWidth = value; MarkAsChanged(); } }
    }

    public int height
    {
        get { return mHeight; }
        set { if (mHeight != value) { mHeight = value; MarkAsChanged(); } }
    }

    public int depth
    {
        get { return mDepth; }
        set { if (mDepth != value) { mDepth = value; MarkAsChanged(); } }
    }

    public Color color
    {
        get { return mColor; }
        set { if (mColor != value) { mColor = value; MarkAsChanged(); } }
    }

    public float alpha
    {
        get { return mColor.a; }
        set { if (mColor.a != value) { mColor.a = value; MarkAsChanged(); } }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { if (mPivot != value) { mPivot = value; MarkAsChanged(); } }
    }

    /// <summary>
    /// Where the pivot sits inside the rectangle: (0,0) bottom-left, (0.5,0.5) center, (1,1) top-right.
    /// </summary>
    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

    public virtual Material material
    {
        get { return mMat; }
        set { if (mMat != value) { mMat = value; MarkAsChanged(); } }
    }

    public virtual Texture mainTexture
    {
        get { Material mat = material; return mat != null ? mat.mainTexture : null; }
        set { throw new NotImplementedException(GetType() + " has no mainTexture setter"); }
    }

    public virtual Shader shader
    {
        get { Material mat = material; return mat != null ? mat.shader : null; }
        set { throw new NotImplementedException(GetType() + " has no shader setter"); }
    }

    /// <summary>
    /// The panel above this widget (itself included), looked up once and kept.
    /// </summary>
    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = UIPanel.Find(cachedTransform, false);
            return mPanel;
        }
    }

    /// <summary>
    /// Corners relative to the widget's transform: bottom-left, top-left, top-right, bottom-right.
    /// </summary>
    public virtual Vector3[] localCorners
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth;
            float y0 = -offset.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            mCorners[0] = new Vector3(x0, y0, 0f);
            mCorners[1] = new Vector3(x0, y1, 0f);
            mCorners[2] = new Vector3(x1, y1, 0f);
            mCorners[3] = new Vector3(x1, y0, 0f);
            return mCorners;
        }
    }

    /// <summary>
    /// The same corners in world space.
    /// </summary>
    public virtual Vector3[] worldCorners
    {
        get
        {
            Vector3[] corners = localCorners;
            Transform trans = cachedTransform;
            for (int i = 0; i < 4; ++i) corners[i] = trans.TransformPoint(corners[i]);
            return corners;
        }
    }

    /// <summary>
    /// The drawn rectangle in local space (left, bottom, right, top), drawRegion applied.
    /// </summary>
    public virtual Vector4 drawingDimensions
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth;
            float y0 = -offset.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            return new Vector4(
                drawRegion.x == 0f ? x0 : Mathf.Lerp(x0, x1, drawRegion.x),
                drawRegion.y == 0f ? y0 : Mathf.Lerp(y0, y1, drawRegion.y),
                drawRegion.z == 1f ? x1 : Mathf.Lerp(x0, x1, drawRegion.z),
                drawRegion.w == 1f ? y1 : Mathf.Lerp(y0, y1, drawRegion.w));
        }
    }

    public virtual void MarkAsChanged() { mChanged = true; }

    /// <summary>
    /// Snaps the widget's local position to whole units.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
        Transform trans = cachedTransform;
        Vector3 pos = trans.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        pos.z = Mathf.Round(pos.z);
        trans.localPosition = pos;
    }

    /// <summary>
    /// Finds the panel above; with none, creates a "UI Root" and moves this widget under it.
    /// </summary>
    public UIPanel CreatePanel()
    {
        if (mPanel == null && enabled && gameObject.activeInHierarchy)
            mPanel = UIPanel.Find(cachedTransform, true, gameObject.layer);
        return mPanel;
    }

    protected virtual void OnEnable()
    {
        mPanel = null;
        mChanged = true;
    }

    protected virtual void OnDisable() { mPanel = null; }

    protected void Start() { OnStart(); }

    protected virtual void OnStart() { CreatePanel(); }
}
