// Stand-in for the project's customized NGUI: UIPanel (alpha, sorting order, the clip region
// and its offset, softness and the ranges handed to clipping shaders, the view size) and UIRoot (the
// scaling styles, the height the UI is laid out for and the root's scale; AnchorX is this project's
// own inset for notched screens), and UIDrawCall, which keeps the hooks the project installs into it
// by reflection. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : NGUIMonoBehaviour
{
    public enum Clipping
    {
        None,
        TextureMask,
        SoftClip,
        ConstrainButDontClip,
    }

    public delegate void OnClippingMoved(UIPanel panel);

    /// <summary>
    /// Called whenever clipOffset changes (scroll views and SpringPanel move it).
    /// </summary>
    public OnClippingMoved onClipMove;

    [HideInInspector][SerializeField] float mAlpha = 1f;
    [HideInInspector][SerializeField] int mSortingOrder = 0;
    [HideInInspector][SerializeField] Clipping mClipping = Clipping.None;
    [HideInInspector][SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [HideInInspector][SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
    [HideInInspector][SerializeField] Vector2 mClipOffset = Vector2.zero;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int sortingOrder
    {
        get { return mSortingOrder; }
        set { mSortingOrder = value; }
    }

    /// <summary>
    /// The clip rectangle as (center x, center y, width, height), before clipOffset.
    /// </summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (mClipOffset.x == value.x && mClipOffset.y == value.y) return;
            mClipOffset = value;
            if (onClipMove != null) onClipMove(this);
        }
    }

    public Vector2 clipSoftness
    {
        get { return mClipSoftness; }
        set { mClipSoftness = value; }
    }

    public bool hasClipping { get { return mClipping == Clipping.SoftClip || mClipping == Clipping.TextureMask; } }

    /// <summary>
    /// The nearest panel above this one's transform.
    /// </summary>
    public UIPanel parentPanel
    {
        get
        {
            Transform parent = cachedTransform.parent;
            return parent != null ? Find(parent, false) : null;
        }
    }

    /// <summary>
    /// How many clipping panels this panel and the panels above it make.
    /// </summary>
    public int clipCount
    {
        get
        {
            int count = 0;
            for (UIPanel p = this; p != null; p = p.parentPanel)
                if (p.hasClipping) ++count;
            return count;
        }
    }

    /// <summary>
    /// The clip rectangle with clipOffset applied (center x, center y, width, height); a panel that
    /// does not clip covers its view.
    /// </summary>
    public Vector4 finalClipRegion
    {
        get
        {
            if (mClipping == Clipping.None)
            {
                Vector2 size = GetViewSize();
                return new Vector4(mClipOffset.x, mClipOffset.y, size.x, size.y);
            }
            return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
        }
    }

    /// <summary>
    /// The clip range that clipping shaders take: center and half sizes.
    /// </summary>
    public Vector4 drawCallClipRange
    {
        get
        {
            Vector4 cr = finalClipRegion;
            cr.z *= 0.5f;
            cr.w *= 0.5f;
            return cr;
        }
    }

    public Matrix4x4 worldToLocal { get { return cachedTransform.worldToLocalMatrix; } }

    public float width { get { return GetViewSize().x; } }

    public float height { get { return GetViewSize().y; } }

    /// <summary>
    /// The clip region's size, or the screen in UI units when the panel does not clip.
    /// </summary>
    public Vector2 GetViewSize()
    {
        if (mClipping != Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
        Vector2 size = NGUITools.screenSize;
        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        if (root != null) size *= root.pixelSizeAdjustment;
        return size;
    }

    /// <summary>
    /// The first panel on trans or above it. With createIfMissing and none found, a new "UI Root"
    /// (UIRoot, UIPanel and a UI camera) is made and trans is moved under it.
    /// </summary>
    public static UIPanel Find(Transform trans, bool createIfMissing = false, int layer = -1)
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            UIPanel p = t.GetComponent<UIPanel>();
            if (p != null) return p;
        }
        if (!createIfMissing || trans == null) return null;
        if (layer < 0) layer = trans.gameObject.layer;

        GameObject rootGo = new GameObject("UI Root");
        rootGo.layer = layer;
        rootGo.AddComponent<UIRoot>();
        UIPanel panel = rootGo.AddComponent<UIPanel>();

        GameObject camGo = new GameObject("Camera");
        camGo.layer = layer;
        camGo.transform.SetParent(rootGo.transform, false);
        Camera cam = camGo.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 1f;
        cam.nearClipPlane = -10f;
        cam.farClipPlane = 10f;
        cam.clearFlags = CameraClearFlags.Depth;
        cam.cullingMask = 1 << layer;

        trans.SetParent(rootGo.transform, false);
        return panel;
    }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling
    {
        Flexible,
        Constrained,
        ConstrainedOnMobiles,
    }

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
    public bool fitWidth = false;
    public bool fitHeight = true;

    /// <summary>
    /// The horizontal inset, in UI units, kept clear at the screen's sides (set for notched screens).
    /// </summary>
    public int AnchorX = 0;

    /// <summary>
    /// ConstrainedOnMobiles is Constrained on phones and Flexible elsewhere.
    /// </summary>
    public Scaling activeScaling
    {
        get
        {
            if (scalingStyle == Scaling.ConstrainedOnMobiles)
                return Application.isMobilePlatform ? Scaling.Constrained : Scaling.Flexible;
            return scalingStyle;
        }
    }

    /// <summary>
    /// The screen height in UI units. Flexible: the screen's pixel height within minimum/maximum.
    /// Constrained: the manual size fitted to the screen by width and/or height.
    /// </summary>
    public int activeHeight
    {
        get
        {
            int screenHeight = Mathf.Max(2, Screen.height);
            if (activeScaling == Scaling.Flexible)
                return Mathf.Clamp(screenHeight, minimumHeight, maximumHeight);

            float screenAspect = (float)Screen.width / screenHeight;
            float manualAspect = (float)manualWidth / Mathf.Max(1, manualHeight);
            if (fitWidth && fitHeight)
                return screenAspect < manualAspect ? Mathf.RoundToInt(manualWidth / screenAspect) : manualHeight;
            if (fitWidth) return Mathf.RoundToInt(manualWidth / screenAspect);
            return manualHeight;
        }
    }

    /// <summary>
    /// UI units per screen pixel.
    /// </summary>
    public float pixelSizeAdjustment { get { return (float)activeHeight / Mathf.Max(2, Screen.height); } }

    void Start() { UpdateScale(); }

    void Update() { UpdateScale(); }

    /// <summary>
    /// Scales the root so that activeHeight UI units span two world units (the height an
    /// orthographic camera of size 1 sees).
    /// </summary>
    public void UpdateScale()
    {
        float s = 2f / activeHeight;
        Vector3 ls = transform.localScale;
        if (Mathf.Abs(ls.x - s) > float.Epsilon || Mathf.Abs(ls.y - s) > float.Epsilon || Mathf.Abs(ls.z - s) > float.Epsilon)
            transform.localScale = new Vector3(s, s, s);
    }
}

public class UIDrawCall : MonoBehaviour
{
    public delegate void OnRenderCallback(Material mat);

    public int renderQueue = 3000;

    public int finalRenderQueue { get { return renderQueue; } }

    // Hooks the project installs by reflection (IxriNix.ArcReactor.NGUIBoost.Setup): material pool,
    // mesh setters and the clipped-shader finder. Kept for the draw calls, which the stand-in never builds.
    public static Func<Material, Shader, int, Material> newMaterialFunc;
    public static Action<Material> deleteMaterialFunc;
    public static object[] meshBuilderMethods;
    public static Func<Shader, Material, int, KeyValuePair<bool, Shader>> findShaderFunc;

    public static void SetMaterialPoolMethods(Func<Material, Shader, int, Material> newMaterial, Action<Material> deleteMaterial)
    {
        newMaterialFunc = newMaterial;
        deleteMaterialFunc = deleteMaterial;
    }

    public static void SetMeshBuilderProfilerMethods(object[] methods)
    {
        meshBuilderMethods = methods;
    }

    public static void SetFindShaderHook(Func<Shader, Material, int, KeyValuePair<bool, Shader>> findShader)
    {
        findShaderFunc = findShader;
    }
}
