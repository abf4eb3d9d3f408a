/*
 * Fades out scene objects that stand between a camera and a target point, and fades them back in
 * once they no longer block the view. Each UpdateRay call casts one ray toward a spot HalfHigh
 * above the target, marks every hit transform in a dictionary, and steps each entry through
 * RendererChangeInfo.UpdateAlpha, which drives one AlphaBlendChangeInfo per renderer. An entry is
 * dropped when its fade-in finishes. RestAllRenderer, which also runs when IsEnable is set false,
 * restores every entry's materials and empties the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RayCheckModel
{
    Ray m_ray;
    int m_Layer;

    /// <summary>
    /// key = shadername
    /// value = replace shadername
    /// </summary>
    public static Func<string, string> GetShaderName;

    /// <summary>
    /// Fixed buffer for RaycastNonAlloc, so at most 20 hits are reported per cast and any further
    /// hits are ignored.
    /// </summary>
    RaycastHit[] m_hit = new RaycastHit[20];
    Vector3 m_LpPos = Vector3.zero;
    float m_HalfHighLp = 0.9f;
    /// <summary>
    /// With a negative value the ray starts behind the camera, along the camera-to-target
    /// direction; the default puts it 10 units back.
    /// </summary>
    float m_offsetDistance = -10f;
    Dictionary<Transform, RendererChangeInfo> RendererChangeInfoDic = new Dictionary<Transform, RendererChangeInfo>();
    float m_alpha = 0.5f;
    float m_changeTime = 0.8f;
    bool m_IsEnable = true;
    public RayCheckModel(int layer = 0)
    {
        // A layer of 0 selects the default mask built from three PelroTo.LayerUtils layers. Any
        // other value is used directly as a mask, so passing 0 can never give an empty mask.
        if (layer == 0)
        {
            m_Layer = PelroTo.LayerUtils.LayerToMask(PelroTo.LayerUtils.Default) | PelroTo.LayerUtils.LayerToMask(PelroTo.LayerUtils.SceneCameraChange) | PelroTo.LayerUtils.LayerToMask(PelroTo.LayerUtils.CameraCollider);
        }
        else
        {
            m_Layer = layer;
        }
    }

    public float HalfHigh
    {
        get { return m_HalfHighLp; }
        set { m_HalfHighLp = value; }
    }
    public float OffsetDistance
    {
        get { return m_offsetDistance; }
        set { m_offsetDistance = value; }
    }
    public bool IsEnable
    {
        get { return m_IsEnable; }
        set
        {
            m_IsEnable = value;
            // Disabling restores materials at once instead of fading them back in.
            if (!m_IsEnable)
            {
                RestAllRenderer();
            }
        }
    }

    public float ChangeTime
    {
        get { return m_changeTime; }
        set { m_changeTime = value; }
    }
    public float Alpha
    {
        get { return m_alpha; }
        set { m_alpha = value; }
    }

    /// <summary>
    /// 恢復所有
    /// </summary>
    public void RestAllRenderer()
    {
        if (RendererChangeInfoDic.Count > 0)
        {
            foreach (var d in RendererChangeInfoDic)
            {
                d.Value.RestAllMaterial();
            }
            RendererChangeInfoDic.Clear(); 
        }
    }
    
    /// <summary>
    /// 更新所有人的位置
    /// </summary>
    /// <param name="trs">摄像机Transform</param>
    /// <param name="pos">lp位置</param>
    public void UpdateRay(Transform trs, Vector3 pos)
    {
        if (!m_IsEnable) { return; }

        if (RendererChangeInfoDic.Count > 0)
        {
            //先重置为没撞到
            foreach (var d in RendererChangeInfoDic)
            {
                d.Value.IsHit = false;
            }
        }

        m_LpPos = pos;
        // Aims at a point HalfHigh above pos, e.g. pos (0,0,0) with the default 0.9 targets
        // (0,0.9,0).
        var lppos = new Vector3(m_LpPos.x, m_LpPos.y + m_HalfHighLp, m_LpPos.z);
        var dir = (lppos - trs.position).normalized;
        var point = trs.position + dir * m_offsetDistance;//point2  避免把挡在摄像机前面的模型也变成不透明
        m_ray.origin = point;
        m_ray.direction = dir;

        // The length is measured from the shifted origin, so with offset -10 it covers the
        // camera-to-target distance plus 10, and objects beyond the target are not hit.
        var dis = Vector3.Distance(point, lppos);
        var count = Physics.RaycastNonAlloc(m_ray, m_hit, dis, m_Layer);
        if (count > 0)
        {
            for (int j = 0; j < count; j++)
            {
                var hittransform = m_hit[j].transform;

                // A new entry starts with IsHit true and its fade-out not yet begun; an existing
                // entry keeps its current fade progress.
                if (!RendererChangeInfoDic.ContainsKey(hittransform))
                {
                    RendererChangeInfoDic.Add(hittransform, new RendererChangeInfo(hittransform, m_changeTime, m_alpha));
                }
                RendererChangeInfoDic[hittransform].IsHit = true;
            }
        }

        List<Transform> listremove = null;
        foreach (var d in RendererChangeInfoDic)
        {
            var value = d.Value;
            // Hit entries fade out and the rest fade in. Removal waits for listremove because the
            // dictionary cannot change while it is enumerated.
            value.IsFadeOut = value.IsHit;
            bool comlete = value.UpdateAlpha();
            if (comlete)
            {
                // Only a finished fade-in removes an entry; a finished fade-out stays so the
                // object remains faded while it is still hit.
                if (!value.IsFadeOut)
                {
                    if (listremove == null)
                    {
                        listremove = new List<Transform>();
                    }
                    listremove.Add(d.Key);
                }
            }
        }
        if (listremove != null)
        {
            for (int i = 0; i < listremove.Count; i++)
            {
                RendererChangeInfoDic.Remove(listremove[i]);
            }
        }
    }
}

/// <summary>
/// Tracks the fade of one hit transform, with one AlphaBlendChangeInfo for each child renderer
/// whose replacement shader is found, plus a separate elapsed-time counter for each direction.
/// </summary>
public class RendererChangeInfo
{
    public bool IsHit { get; set; }
    float m_totalTime;
    float m_fadeOutTime;
    float m_fadeInTime;
    float percent;

    bool m_isFadeOut;
    public bool IsFadeOut
    {
        get { return m_isFadeOut; }
        set
        {
            // Reversing mirrors the progress so the fade turns around without a jump. With total
            // 0.8, a new entry has percent 1, so switching to fade-out sets percent 0 and starts
            // fade-out time at 0. After 0.2s of fading out, percent is 0.25; switching back gives
            // 0.75, so fade-in time becomes 0.6 and 0.2s of fade-in remain.
            if (m_isFadeOut != value)
            {
                percent = 1f - percent;

                if (value)
                {
                    m_fadeOutTime = percent * m_totalTime;
                }
                else
                {
                    m_fadeInTime = percent * m_totalTime;
                }
            }
            m_isFadeOut = value;
        }
    }
    List<AlphaBlendChangeInfo> alphaBlendChangeInfos = new List<AlphaBlendChangeInfo>();
    float m_alpha = .5f;
    public RendererChangeInfo(Transform trans, float totalTime = 1, float alpha = 0.5f)
    {
        IsHit = true;
        m_alpha = alpha;
        m_totalTime = totalTime;
        m_isFadeOut = false;
        percent = 1f;

        AddChild(trans);
    }

    void AddChild(Transform trs)
    {
        Renderer[] renders = trs.GetComponentsInChildren<Renderer>();
        if (renders != null)
        {
            for (int i = 0; i < renders.Length; i++)
            {
                AddChangeInfo(renders[i]);
            }
        }
    }

    void AddChangeInfo(Renderer render)
    {
        if (render.sharedMaterial != null && render.sharedMaterial.shader != null)
        {
            // With no GetShaderName callback, every renderer uses this default shader. Otherwise
            // the callback receives the text after the last '/' (e.g. "A/B/Lit" gives "Lit"), and
            // its result replaces the default.
            string m_alphashaderName = "Scene/transparent_build";
            if (RayCheckModel.GetShaderName != null)
            {
                var shadername = render.sharedMaterial.shader.name;
                shadername = shadername.Substring(shadername.LastIndexOf('/') + 1);
                m_alphashaderName = RayCheckModel.GetShaderName(shadername);
            }
            Shader m_shader = SolriTra.ShaderCache.Find(m_alphashaderName);
            // A renderer whose replacement shader ShaderCache.Find does not return gets no entry,
            // so it is never faded.
            if (m_shader != null)
            {
                var alphaBlendChangeInfo = AlphaBlendChangeInfo.Creat(render, m_alpha, m_shader);
                alphaBlendChangeInfos.Add(alphaBlendChangeInfo);
            }

        }
    }

    /// <summary>
    /// Returns true once the elapsed time for the current direction has reached the total.
    /// Otherwise it adds Time.deltaTime and passes the fraction, capped at 1, to every renderer
    /// entry.
    /// </summary>
    public bool UpdateAlpha()
    {
        // Entries whose renderer has been destroyed are dropped first. Iterating backwards keeps
        // RemoveAt from skipping items.
        for (int i = alphaBlendChangeInfos.Count - 1; i >= 0; i--)
        {
            if (alphaBlendChangeInfos[i].Render == null)
            {
                alphaBlendChangeInfos.RemoveAt(i);
            }
        }

        if (m_isFadeOut)
        {
            if (m_fadeOutTime >= m_totalTime)
            {
                return true;
            }

            m_fadeOutTime += Time.deltaTime;
            percent = m_fadeOutTime / m_totalTime;
            percent = percent > 1f ? 1f : percent;
            for (int i = 0; i < alphaBlendChangeInfos.Count; i++)
            {
                if (alphaBlendChangeInfos[i].IsNewMaterial)
                {
                    alphaBlendChangeInfos[i].ChangeToNewMaterial();
                }
                alphaBlendChangeInfos[i].FadeOutColor(percent);
            }
        }
        else
        {
            if (m_fadeInTime >= m_totalTime)
            {
                return true;
            }
            m_fadeInTime += Time.deltaTime;
            percent = m_fadeInTime / m_totalTime;
            percent = percent > 1f ? 1f : percent;
            for (int i = 0; i < alphaBlendChangeInfos.Count; i++)
            {
                alphaBlendChangeInfos[i].FadeInColor(percent);
                // Restoring happens on the step where elapsed time passes the total. E.g. total
                // 0.8 with 0.3 per frame gives 0.3, 0.6, then 0.9, which restores; the next call
                // returns true.
                if (m_fadeInTime > m_totalTime)
                {
                    alphaBlendChangeInfos[i].RestMaterial();
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Restores each live renderer's material immediately with no fade, dropping destroyed
    /// renderers on the way.
    /// </summary>
    public void RestAllMaterial()
    {
        for (int i = alphaBlendChangeInfos.Count - 1; i >= 0; i--)
        {
            if (alphaBlendChangeInfos[i].Render == null)
            {
                alphaBlendChangeInfos.RemoveAt(i);
            }
            else
            {
                alphaBlendChangeInfos[i].RestMaterial();
            }
        }
    }
}
