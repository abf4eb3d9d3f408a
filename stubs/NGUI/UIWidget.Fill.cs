// Stand-in for the project's customized NGUI: the geometry part of UIWidget. The customized OnFill
// fills the project's own Common.BufferedValueList buffers (004), which is why NGUI is built into
// the same assembly as the parts; onPostFill is called by widgets after they filled.
using Common;
using UnityEngine;

public partial class UIWidget
{
    public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BufferedValueList<Vector2> verts, BufferedValueList<Vector2> uvs, BufferedValueList<Color32> cols);

    public OnPostFillCallback onPostFill;

    /// <summary>
    /// Fills the geometry buffers; the base widget adds nothing.
    /// </summary>
    public virtual void OnFill(BufferedValueList<Vector2> verts, BufferedValueList<Vector2> uvs, BufferedValueList<Color32> cols) { }
}
