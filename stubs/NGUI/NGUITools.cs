// Stand-in for the project's customized NGUI: NGUITools (adding children, finding components in
// parents and children by path, activating, destroying; Find(Transform, string) is this project's own)
// and NGUIMath (pivot offsets, texture coordinates, angle wrapping).
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    public static Vector2 screenSize { get { return new Vector2(Screen.width, Screen.height); } }

    /// <summary>
    /// A new empty child of parent, on the parent's layer, with an identity local transform.
    /// </summary>
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(parent, go);
        return go;
    }

    /// <summary>
    /// An instance of prefab under parent, on the parent's layer, with an identity local transform.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        Attach(parent, go);
        return go;
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (go == null || parent == null) return;
        Transform t = go.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    /// <summary>
    /// The first T on go or on one of its parents.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    /// <summary>
    /// The child at path below trans; when the path does not start right below trans, the first
    /// descendant (breadth first) from which it does. Null when none matches.
    /// </summary>
    public static Transform Find(Transform trans, string path)
    {
        if (trans == null || string.IsNullOrEmpty(path)) return null;
        Queue<Transform> open = new Queue<Transform>();
        open.Enqueue(trans);
        while (open.Count > 0)
        {
            Transform t = open.Dequeue();
            Transform found = t.Find(path);
            if (found != null) return found;
            for (int i = 0, imax = t.childCount; i < imax; ++i) open.Enqueue(t.GetChild(i));
        }
        return null;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    /// <summary>
    /// Destroys obj: at the end of the frame while playing, at once otherwise.
    /// </summary>
    public static void DestroyImmediate(Object obj)
    {
        if (obj == null) return;
        if (Application.isPlaying) Object.Destroy(obj);
        else Object.DestroyImmediate(obj);
    }
}

public static class NGUIMath
{
    /// <summary>
    /// The pivot's place in a rectangle: (0,0) bottom-left, (0.5,0.5) center, (1,1) top-right.
    /// </summary>
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
        return v;
    }

    /// <summary>
    /// Turns a pixel rectangle measured from the texture's top-left into texture coordinates
    /// (measured from the bottom-left), in place.
    /// </summary>
    public static void ConvertToTexCoords(ref Rect rect, int width, int height)
    {
        if (width == 0f || height == 0f) return;
        float x = rect.xMin / width;
        float y = 1f - rect.yMax / height;
        rect = new Rect(x, y, rect.width / width, rect.height / height);
    }

    /// <summary>
    /// The angle brought into the range -180 to 180 degrees.
    /// </summary>
    public static float WrapAngle(float angle)
    {
        while (angle > 180f) angle -= 360f;
        while (angle < -180f) angle += 360f;
        return angle;
    }
}
