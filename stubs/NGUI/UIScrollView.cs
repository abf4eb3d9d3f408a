// Stand-in for the project's customized NGUI: scrolling and layout. UIScrollView moves its panel (the
// panel's position one way, its clip offset the other, so the clip window stays put while the content
// moves), SpringPanel eases a panel to a target position, UIDragScrollView finds
// its scroll view, UIGrid lays its children out in cells; UITable is only named by the bindings.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
        Custom,
    }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public Vector2 customMovement = new Vector2(1f, 0f);

    /// <summary>
    /// Where ResetPosition puts the content: (0,0) shows its top-left, (1,1) its bottom-right.
    /// </summary>
    public Vector2 relativePositionOnReset = Vector2.zero;

    public OnDragNotification onStoppedMoving;

    [System.NonSerialized] UIPanel mPanel;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = GetComponent<UIPanel>();
            return mPanel;
        }
    }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
    }

    /// <summary>
    /// The rectangle the active widgets below take, in the panel's space.
    /// </summary>
    public Bounds bounds
    {
        get
        {
            UIPanel p = panel;
            Transform space = p != null ? p.cachedTransform : transform;
            bool any = false;
            Vector3 min = Vector3.zero, max = Vector3.zero;
            foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
            {
                if (!w.enabled) continue;
                foreach (Vector3 corner in w.worldCorners)
                {
                    Vector3 v = space.InverseTransformPoint(corner);
                    if (!any) { min = max = v; any = true; }
                    else { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
                }
            }
            Bounds b = new Bounds(min, Vector3.zero);
            b.Encapsulate(max);
            return b;
        }
    }

    public void ResetPosition()
    {
        SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y);
    }

    /// <summary>
    /// Moves the content so that the part at (x,y) (0 = left/top, 1 = right/bottom) lines up with the
    /// clip window, along the axes this view moves on.
    /// </summary>
    public void SetDragAmount(float x, float y)
    {
        UIPanel p = panel;
        if (p == null) return;
        Bounds b = bounds;
        if (b.size.x == 0f && b.size.y == 0f) return;
        Vector4 clip = p.finalClipRegion;
        Vector3 relative = Vector3.zero;
        if (canMoveHorizontally)
        {
            float targetLeft = Mathf.Lerp(b.min.x, b.max.x - clip.z, x);
            relative.x = (clip.x - clip.z * 0.5f) - targetLeft;
        }
        if (canMoveVertically)
        {
            float targetTop = Mathf.Lerp(b.max.y, b.min.y + clip.w, y);
            relative.y = (clip.y + clip.w * 0.5f) - targetTop;
        }
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
        MoveRelative(relative);
    }

    /// <summary>
    /// Moves the panel by relative while its clip window stays in place.
    /// </summary>
    public void MoveRelative(Vector3 relative)
    {
        UIPanel p = panel;
        if (p == null) return;
        p.cachedTransform.localPosition += relative;
        Vector2 co = p.clipOffset;
        co.x -= relative.x;
        co.y -= relative.y;
        p.clipOffset = co;
    }
}

/// <summary>
/// Hands the press and drag events of its object on to a scroll view (the one above when none is set).
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void Start()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
    }
}

/// <summary>
/// Eases its panel to target (faster with more strength), moving the clip offset with it; when there
/// it stops, runs onFinished and tells the panel's scroll view that it stopped moving.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    [System.NonSerialized] UIPanel mPanel;
    [System.NonSerialized] UIScrollView mDrag;

    void Awake()
    {
        mPanel = GetComponent<UIPanel>();
        mDrag = GetComponent<UIScrollView>();
    }

    void Update()
    {
        Transform t = transform;
        Vector3 before = t.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * RealTime.deltaTime));
        bool done = (after - target).sqrMagnitude < 0.01f;
        if (done) after = target;
        t.localPosition = after;
        if (mPanel != null)
        {
            Vector2 co = mPanel.clipOffset;
            co.x -= after.x - before.x;
            co.y -= after.y - before.y;
            mPanel.clipOffset = co;
        }
        if (!done) return;
        enabled = false;
        if (onFinished != null) onFinished();
        if (mDrag != null && mDrag.onStoppedMoving != null) mDrag.onStoppedMoving();
    }
}

/// <summary>
/// Lays its children out in cells of cellWidth x cellHeight, rows first (Horizontal) or columns first
/// (Vertical), maxPerLine to a line (0: one line), in name order when sorted; inactive children are
/// left out. Runs in Start, and on the next Update after repositionNow is set.
/// </summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
        CellSnap,
    }

    public delegate void OnReposition();

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted = false;
    public bool hideInactive = true;
    public OnReposition onReposition;

    [System.NonSerialized] bool mReposition = false;

    public bool repositionNow { set { if (value) mReposition = true; } }

    void Start() { Reposition(); }

    void Update()
    {
        if (mReposition) Reposition();
    }

    /// <summary>
    /// The children that take part in the layout, in layout order.
    /// </summary>
    public List<Transform> GetChildList()
    {
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        return list;
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    public void Reposition()
    {
        mReposition = false;
        List<Transform> list = GetChildList();
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            Vector3 pos = t.localPosition;
            if (arrangement == Arrangement.CellSnap)
            {
                if (cellWidth > 0f) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
                if (cellHeight > 0f) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
            }
            else if (arrangement == Arrangement.Horizontal)
            {
                pos.x = cellWidth * x;
                pos.y = -cellHeight * y;
            }
            else
            {
                pos.x = cellWidth * y;
                pos.y = -cellHeight * x;
            }
            t.localPosition = pos;
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
        if (onReposition != null) onReposition();
    }
}

/// <summary>
/// Named by the script bindings only.
/// </summary>
public class UITable : MonoBehaviour
{
}
