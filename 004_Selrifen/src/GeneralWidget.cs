/*
 * Hosts arbitrary child renderers, such as particle effects or models, inside an NGUI panel
 * hierarchy. It groups the child renderers by shared material into RenderCacher entries, gives
 * each group its own material copy, and swaps that copy's shader for a clipped variant that
 * matches the panel's clip count. OnStart calls Init, which caches renderers if none are
 * serialized, matches their sorting order to the panel and hooks onRender. Each render callback
 * then rebuilds the copies when the clip count changes, copies the draw call's render queue into
 * them, and writes one clip rectangle per clipping panel from the widget's panel up through its
 * ancestors.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class GeneralWidget : UIWidget
{
    //专门用于放特效和ModelEntity和任务图标，屏蔽它身上的所有材质属性。
    [SerializeField] public RenderCacher[] renderCachers;
    /// <summary>
    /// Cached shader; CreateMaterial also overwrites it with each clipped variant it finds, so
    /// after a rebuild it holds the last one looked up.
    /// </summary>
    [HideInInspector][SerializeField] protected Shader mShader;

    /// <summary>
    /// Assignments are ignored; reads return the first cacher's original shared material, not the
    /// per-widget copy actually on the renderers.
    /// </summary>
    [SerializeField]
    public override Material material
    {
        set { }
        get 
        { 
            if(IsRenderCacheValid()) return renderCachers[0].sharedMaterial; 
            else return null;
        }
    }

    public override Shader shader
    {
        get
        {
            // Lookup order: the stored shader, then the first cacher's shader (not stored), then a
            // shader found by name, which is stored for later reads.
            if (mShader != null) return mShader;
            if(IsRenderCacheValid()) return renderCachers[0].sharedMaterial.shader;
            if (mShader == null) mShader = Shader.Find("Unlit/Transparent Colored");
            return mShader;
        }
        set
        {
            if (mShader != value)
            {
                mShader = value;
            }
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            // Width and height are divided by local scale because localToWorldMatrix multiplies
            // the scale back in, so the corners span mWidth by mHeight in parent units; e.g.
            // mWidth 100 at scale x 2 gives w 50, which the matrix returns to 100. Corners are
            // produced bottom-left, top-left, top-right, bottom-right, shifted by the pivot (pivot
            // x 0.5 gives x0 = -w/2).
            Transform trans = cachedTransform;
            float w = mWidth / trans.localScale.x;
            float h = mHeight / trans.localScale.y;
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * w;
            float y0 = -offset.y * h;
            float x1 = x0 + w;
            float y1 = y0 + h;
            Matrix4x4 mat = trans.localToWorldMatrix;
            Vector3 corner = new Vector3(x0, y0, 0f);
            MathLib.TransformCoord(ref mCorners[0], ref mat, ref corner);
            corner.y = y1;
            MathLib.TransformCoord(ref mCorners[1], ref mat, ref corner);
            corner.x = x1;
            MathLib.TransformCoord(ref mCorners[2], ref mat, ref corner);
            corner.y = y0;
            MathLib.TransformCoord(ref mCorners[3], ref mat, ref corner);
            return mCorners;
        }
    }

    [System.Serializable]
    public class RenderCacher
    {
        [SerializeField]
        public Material sharedMaterial;
        [SerializeField]
        public Renderer[] renderers;

        public RenderCacher() { }
        public RenderCacher(Material _material, Renderer[] _renderers)
        {
            sharedMaterial = _material;
            renderers = _renderers;
        }
    }

    /// <summary>
    /// Shader property ids shared by every instance and filled lazily by Init; the slot index is
    /// the clipping level, so at most four nested clip regions can be written.
    /// </summary>
    static int[] ClipRange = null;
    static int[] ClipArgs = null;

    /// <summary>
    /// Zero means the id has not been looked up yet.
    /// </summary>
    static int ShaderPropId_WorldToClipper = 0;

    /// <summary>
    /// Panel clip count that the current copies were built for; a mismatch with panel.clipCount
    /// makes UpdateMaterials rebuild.
    /// </summary>
    [System.NonSerialized]
    int mClipCount = 0;

    /// <summary>
    /// Parallel to renderCachers: entry i is assigned to every renderer of cacher i, and only these
    /// copies are ever destroyed.
    /// </summary>
    [System.NonSerialized]
    Material[] mDynamicMats;

    public virtual void Init()
    {
        if(ShaderPropId_WorldToClipper == 0) ShaderPropId_WorldToClipper = Shader.PropertyToID("_WorldToClipper");

        if (ClipRange == null)
        {
            ClipRange = new int[4] {
                Shader.PropertyToID("_ClipRange0"), Shader.PropertyToID("_ClipRange1"),
                Shader.PropertyToID("_ClipRange2"), Shader.PropertyToID("_ClipRange3"),
            };
        }

        if (ClipArgs == null)
        {
            ClipArgs = new int[4]{
                Shader.PropertyToID("_ClipArgs0"), Shader.PropertyToID("_ClipArgs1"),
                Shader.PropertyToID("_ClipArgs2"), Shader.PropertyToID("_ClipArgs3"),
            };
        }
        // Scans children only when nothing was cached, so hand-assigned cachers are kept.
        if(!IsRenderCacheValid()) CacheRenderer();

        if(panel)
        {
            if (IsRenderCacheValid())
            {
                for (int i = 0, imax = renderCachers.Length; i < imax; ++i)
                {
                    GeneralWidget.RenderCacher cachedRenderer = renderCachers[i];
                    if (cachedRenderer == null || cachedRenderer.renderers == null || cachedRenderer.renderers.Length == 0)
                    {
                        continue;
                    }
                    for (int ri = 0, rmax = cachedRenderer.renderers.Length; ri < rmax; ++ri)
                    {
                        // Renderers take the panel's sorting order so they sort with the panel's
                        // other widgets.
                        if (cachedRenderer.renderers[ri] != null) cachedRenderer.renderers[ri].sortingOrder = panel.sortingOrder;
                    }
                }
            }

            // The handler is also run once immediately, so the copies and clip values exist before
            // the first draw call uses them.
            onRender = OnRenderHandler;
            OnRenderHandler(null);
        }
    }

    public bool IsRenderCacheValid()
    {
        // Only checks that the array is non-null and non-empty, not whether its entries are
        // usable.
        return renderCachers != null && renderCachers.Length != 0;
    }
    protected override void OnStart()
    {
        Init();
        base.OnStart();
    }

    private void OnRenderHandler(Material mat)
    {
        if (panel == null || !IsRenderCacheValid()) return;
        UpdateMaterials();

        // Copies the draw call's final render queue into every copy so the renderers draw at the
        // widget's position in the panel's queue.
        if(mDynamicMats != null && drawCall != null)
        {
            for (int i = 0, c = mDynamicMats.Length; i < c; ++i)
            {
                if (mDynamicMats[i] != null) mDynamicMats[i].renderQueue = drawCall.finalRenderQueue;
            }
        }

        // With no clipping there are no clip values to write.
        if (mDynamicMats == null || mDynamicMats.Length == 0 || mClipCount == 0) return;
        // Set the clipping parameters
        var p = panel;
        int index = 0;

        // Walks from the widget's own panel up through its ancestors; each clipping panel takes
        // the next slot, innermost first.
        for (; p != null; p = p.parentPanel)
        {
            if(p.hasClipping)
            {
                float angle = 0f;
                Vector4 cr = p.drawCallClipRange;
                
                if (p != panel)
                {
                    // An ancestor's clip range is shifted by the own panel's position in that
                    // ancestor's local space, so every range is relative to the own panel, whose
                    // worldToLocal matrix SetClipping uploads.
                    Vector3 v = p.cachedTransform.InverseTransformPoint(panel.cachedTransform.position);
                    cr.x -= v.x;
                    cr.y -= v.y;

                    Vector3 pw = panel.cachedTransform.rotation.eulerAngles;
                    Vector3 cp = p.cachedTransform.rotation.eulerAngles;
                    Vector3 pr = cp - pw;

                    pr.x = NGUIMath.WrapAngle(pr.x);
                    pr.y = NGUIMath.WrapAngle(pr.y);
                    pr.z = NGUIMath.WrapAngle(pr.z);

                    // Only a Z rotation difference can be represented; X or Y rotation only logs a
                    // warning, and the Z angle is still used.
                    if (Mathf.Abs(pr.x) > 0.001f || Mathf.Abs(pr.y) > 0.001f)
                    {
                        LogFile.Instance.LogWarning(
                            "Panel can only be clipped properly if X and Y rotation is left at 0", panel);
                    }
                    angle = pr.z;
                }
                SetClipping(index++, cr, p.clipSoftness, angle);
            }
        }
    }

    void UpdateMaterials()
    {
        if (panel == null || !IsRenderCacheValid()) return;
        // Rebuilds when no copies exist yet or the panel's clip count no longer matches the one
        // the copies were built for.
        if (mDynamicMats == null || mDynamicMats.Length == 0 || mClipCount != panel.clipCount) RebuildMaterial();
    }

    /// <summary>
    /// Rebuild the draw call's material.
    /// </summary>
    void RebuildMaterial()
    {
        // This destroys only the copies this widget created. Any shared material held in
        // renderCachers is filtered out first.
        if(mDynamicMats != null && mDynamicMats.Length != 0)
        {
            // Works on a list so that any entry equal to a cacher's shared material can be removed
            // before DestroyImmediate, which then runs on copies alone.
            List<Material> materiallist = new List<Material>();
            materiallist.AddRange(mDynamicMats);
            for (int i = materiallist.Count - 1; i >= 0; i--)
            {
                for (int j = renderCachers.Length - 1; j >= 0; j--)
                {
                    if (materiallist[i] == renderCachers[j].sharedMaterial)
                    {
                        materiallist.RemoveAt(i);
                        break;
                    }
                }
            }
            for (int i = 0, c = materiallist.Count; i < c; ++i)
            {
                NGUITools.DestroyImmediate(materiallist[i]);
            }
            mDynamicMats = null;
        }

        CreateMaterial();

        // Relies on CreateMaterial having made mDynamicMats exactly as long as renderCachers;
        // cachers with no renderers are skipped.
        for (int i = 0, imax = renderCachers.Length; i < imax; ++i)
        {
            GeneralWidget.RenderCacher cachedRenderer = renderCachers[i];
            if(cachedRenderer == null || cachedRenderer.renderers == null || cachedRenderer.renderers.Length == 0)
            {
                continue;
            }
            for (int j = 0, jmax = cachedRenderer.renderers.Length;j < jmax;++j)
            {
                if (cachedRenderer.renderers[j] != null) cachedRenderer.renderers[j].sharedMaterial = mDynamicMats[i];
            }
        }
    }
    void CreateMaterial()
    {
        // Records the clip count first, so UpdateMaterials stops rebuilding until the panel's
        // count changes again.
        mClipCount = panel.clipCount;
        if (mClipCount != 0)
        {
            mDynamicMats = new Material[renderCachers.Length];
            for(int i = 0, imax = renderCachers.Length; i < imax; ++i)
            {
                GeneralWidget.RenderCacher cachedRenderer = renderCachers[i];
                if(cachedRenderer != null)
                {
                    string shadername = cachedRenderer.sharedMaterial.shader.name;
                    // Removes a trailing space and digit so that an already clipped shader maps
                    // back to its base name, e.g. "Unlit/Foo 2" becomes "Unlit/Foo".
                    if (shadername.Length > 2 && shadername[shadername.Length - 2] == ' ')
                    {
                        int index = (int)shadername[shadername.Length - 1];
                        if (index > 48 && index <= 57) // Between '1' and '9'
                        {
                            shadername = shadername.Substring(0, shadername.Length - 2);
                        }
                    }
                    // Strip "Hidden/"
                    if (shadername.StartsWith("Hidden/", System.StringComparison.Ordinal))
                        shadername = shadername.Substring(7);

                    // Tries "Hidden/Name N", then "Name N", then the bare name; e.g. clip count 2
                    // and "Unlit/Foo" first looks up "Hidden/Unlit/Foo 2".
                    mShader = ShaderCollection.Find(string.Format("Hidden/{0} {1}", shadername, mClipCount));
                    if (mShader == null) mShader = ShaderCollection.Find(string.Format("{0} {1}", shadername, mClipCount));
                    if (mShader == null) mShader = ShaderCollection.Find(shadername);
                    if(mShader == null)
                    {
                        LogFile.Instance.LogError(string.Format("{0} 111 shader doesn't have a clipped shader version for {1} clip regions", shadername, mClipCount));
                        // With no clipped shader, a plain copy of the shared material is used.
                        mDynamicMats[i] = new Material(renderCachers[i].sharedMaterial);
                        mDynamicMats[i].hideFlags = HideFlags.DontSave | HideFlags.NotEditable;
                        continue;
                    }
                    // Starts from a copy of the original so its properties, texture and keywords
                    // carry over, then swaps in the found shader, which the shader getter returns
                    // because mShader is now set.
                    mDynamicMats[i] = new Material(cachedRenderer.sharedMaterial);
                    mDynamicMats[i].name = "[NGUI] " + shader.name;
                    mDynamicMats[i].hideFlags = HideFlags.DontSave | HideFlags.NotEditable;
                    mDynamicMats[i].CopyPropertiesFromMaterial(cachedRenderer.sharedMaterial);
                    mDynamicMats[i].mainTexture = renderCachers[i].sharedMaterial.mainTexture;
                    string[] ks = renderCachers[i].sharedMaterial.shaderKeywords;
                    for (int j = 0;j < ks.Length;++j)
                    {
                        mDynamicMats[i].EnableKeyword(ks[j]);
                    }

                    mDynamicMats[i].shader = shader;
                }
                else
                {
                    // A null cacher gets a placeholder whose name starts with "[empty]", which
                    // SetClipping checks to skip it.
                    mDynamicMats[i] = new Material(shader);
                    mDynamicMats[i].name = "[empty] " + shader.name;
                    mDynamicMats[i].hideFlags = HideFlags.DontSave | HideFlags.NotEditable;
                }
            }            
        }
        else
        {
            // Without clipping each copy keeps the original shader; a cacher with no shared
            // material leaves a null entry.
            mDynamicMats = new Material[renderCachers.Length];
            for (int i = 0, imax = renderCachers.Length; i < imax; ++i)
            {
                Material src = renderCachers[i].sharedMaterial;
                mDynamicMats[i] = src != null ? new Material(src) : null;
                if (mDynamicMats[i] != null) mDynamicMats[i].hideFlags = HideFlags.DontSave | HideFlags.NotEditable;
            }
        }

        if(mDynamicMats != null && mDynamicMats.Length != 0)
        {
            // With exactly one clip region, copies that expose _Clip get it set to 1 and the
            // _CLIP_UI_ON keyword enabled.
            if (mClipCount == 1)
            {
                for (int i = 0,imax = mDynamicMats.Length;i < imax;++i)
                {
                    if(mDynamicMats[i] != null && mDynamicMats[i].HasProperty("_Clip"))
                    {
                        mDynamicMats[i].SetFloat("_Clip", 1f);
                        mDynamicMats[i].EnableKeyword("_CLIP_UI_ON");
                    }
                }
            }

            // The gray keyword is switched on or off on every copy according to the widget's color
            // mode.
            UIColorMode mode = mColorMode;
            if (mode == UIColorMode.Gray)
            {
                for (int i = 0,imax = mDynamicMats.Length;i < imax;++i)
                {
                    if(mDynamicMats[i] != null) mDynamicMats[i].EnableKeyword("GRAY_COLOR");
                }
            }
            else
            {
                for (int i = 0, imax = mDynamicMats.Length; i < imax; ++i)
                {
                    if(mDynamicMats[i] != null) mDynamicMats[i].DisableKeyword("GRAY_COLOR");
                }
            }
        }
    }

    /// <summary>
    /// Adds four fixed vertices, UVs and white colors, then passes the total vertex count to any
    /// onPostFill listener.
    /// </summary>
    public override void OnFill(Common.BufferedValueList<Vector2> verts, Common.BufferedValueList<Vector2> uvs, Common.BufferedValueList<Color32> cols)
    {
        //Hardcode “面片(quad)”
        verts.Add(new Vector2(1, 0));
        verts.Add(new Vector2(1, 0));
        verts.Add(new Vector2(-1, 0));
        verts.Add(new Vector2(-1, 0));

        //4个顶点四种颜色对应四个UV坐标
        uvs.Add(new Vector2(1, 1));
        uvs.Add(new Vector2(1, 0));
        uvs.Add(new Vector2(0, 1));
        uvs.Add(new Vector2(0, 0));

        cols.Add(new Color32(255, 255, 255, 255));
        cols.Add(new Color32(255, 255, 255, 255));
        cols.Add(new Color32(255, 255, 255, 255));
        cols.Add(new Color32(255, 255, 255, 255));

        base.OnFill(verts, uvs, cols);

        if (onPostFill != null) onPostFill(this, verts.size, verts, uvs, cols);
    }

    /// <summary>
    /// Set the clipping rectangle.
    /// </summary>

    void SetClipping(int index, Vector4 cr, Vector2 soft, float angle)
    {
        if (panel == null) return;
        // Negated and converted to radians; its sine and cosine go into the ClipArgs vector.
        angle *= -Mathf.Deg2Rad;

        // Softness factor per axis is size divided by softness, or 1000 when that softness is
        // zero; e.g. cr.z 200 with soft.x 10 gives 20.
        Vector2 min = new Vector2(1000f, 1000f);

        if (soft.x > 0f) min.x = cr.z / soft.x;
        if (soft.y > 0f) min.y = cr.w / soft.y;

        // Levels past the four property slots are silently dropped.
        if (index < ClipRange.Length)
        {
            var m = panel.worldToLocal;
            for (int i = 0, c = mDynamicMats.Length; i < c; ++i)
            {
                if (mDynamicMats[i] != null && !mDynamicMats[i].name.StartsWith("[empty]", System.StringComparison.Ordinal))
                {
                    mDynamicMats[i].SetMatrix(ShaderPropId_WorldToClipper, m);
                    // Packs offset and inverse size; e.g. cr (10, 0, 100, 50) gives (-0.1, 0,
                    // 0.01, 0.02).
                    mDynamicMats[i].SetVector(ClipRange[index], new Vector4(-cr.x / cr.z, -cr.y / cr.w, 1f / cr.z, 1f / cr.w));
                    mDynamicMats[i].SetVector(ClipArgs[index], new Vector4(min.x, min.y, Mathf.Sin(angle), Mathf.Cos(angle)));
                }
            }
        }
    }

    public void CacheRenderer()
    {
        Renderer[] ss = gameObject.GetComponentsInChildren<Renderer>();
        // Returns before touching renderCachers when no child renderer exists.
        if (ss == null || ss.Length == 0) return;
        UIWidget[] labels = gameObject.GetComponentsInChildren<UIWidget>();
        // Every other UIWidget under this object, itself included, is logged and destroyed.
        for (int i = 0, c = labels.Length;i < c;++i)
        {
            if(labels[i] != this)
            {
                LogFile.Instance.LogError("Delete child widget {0}", labels[i].name);
                DestroyImmediate(labels[i], true);
            }
        }
        
        // Groups renderers by shared material, producing one cacher per distinct material;
        // renderers without a material are left out.
        Dictionary<Material, List<Renderer>> cachemap = new Dictionary<Material, List<Renderer>>();
        for(int j = 0;j < ss.Length;++j)
        {
            Renderer r = ss[j];
            if(r != null && r.sharedMaterial != null)
            {
                List<Renderer> rendererlist = null;
                cachemap.TryGetValue(r.sharedMaterial, out rendererlist);
                if (rendererlist != null) rendererlist.Add(r);
                else
                {
                    rendererlist = new List<Renderer>();
                    rendererlist.Add(r);
                    cachemap[r.sharedMaterial] = rendererlist;
                }
            }
        }

        if(cachemap.Count > 0)
        {
            renderCachers = new RenderCacher[cachemap.Count];
            int index = 0;
            foreach(var kv in cachemap)
            {
                renderCachers[index] = new RenderCacher(kv.Key, kv.Value.ToArray());
                index++;
            }
        }
    }

    /// <summary>
    /// Reuses an existing widget or adds one, then always applies the given depth and size, which
    /// default to 2 by 2.
    /// </summary>
    public static GeneralWidget RequireGeneralWidget(Transform obj, int depth, int width = 2, int height = 2)
    {
        if (obj == null) return null;
        GeneralWidget w = obj.GetComponent<GeneralWidget>();
        if (w == null)
        {
            w = obj.gameObject.AddComponent<GeneralWidget>();
        }
        w.depth = depth;
        w.width = width; w.height = height;
        return w;
    }
}
