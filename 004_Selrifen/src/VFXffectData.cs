/*
 * Gathers an effect prefab's animations, animators, particle systems and trail renderers, and
 * works out the effect's total length. CacheComponents is the entry point. It clears every array,
 * collects child components, and drops particle systems that have no renderer material. It then
 * builds level-of-detail info for particle systems and trails, each info array parallel to its
 * component array, and computes m_duration last. Levels come from the first "level_N" name on a
 * component's path below the root, clamped to 1..3. CheckLOD then raises a component's level to
 * that of an enclosing component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics;

using UnityEngine;

using CalraBex;
using static Common.UnityUtils;
using Common;
using Common.Graphics;

[ExecuteInEditMode]
[ExcludeComponents(typeof(ModelInfoData))]
public class VFXffectData : MonoBehaviourBinder
{
    public static Func<BaseMonoBehaviourBinder, MonoBehaviour> InitHook;

    public Animator[] m_animators;
    public Animation[] m_animations;
    public ParticleSystem[] m_particleSystems;
    public TrailRenderer[] m_trailRenderers;

    public VFXInfo_PS[] m_particleSystemsInfo;
    public VFXInfo_TR[] m_trailRenderersInfo;

    public Transform m_transform;
    public float m_duration;
    /// <summary>
    /// Set from the "PlaceHolder_" name prefix, and only when m_transform is first cached.
    /// </summary>
    public bool m_isPlaceholder;

    public AxisMask m_rotateMask;
    
    public const string PlaceHolderPrefix = "PlaceHolder_";
    /// <summary>
    /// Not anchored, so "fx_level_2_glow" also matches and yields 2.
    /// </summary>
    public const string LODTagRegx = "level_(\\d+)";

    protected override Func<BaseMonoBehaviourBinder, MonoBehaviour> GetInitHook()
    {
        return InitHook;
    }

    /// <summary>
    /// Example: path "a/level_3/spark" gives 3, "level_5" is clamped to 3, and a path with no match
    /// gives 1; the first matching segment wins.
    /// </summary>
    public static int ParseLOD(Transform cur, Transform root)
    {
        int lod = 1;

        var path = UnityUtils.GetHierarchyPathFrom(cur, root);

        string[] dirs = path.Split('/');
        for (int j = 0, n = dirs.Length; j < n; ++j)
        {
            Match match = Regex.Match(dirs[j].Trim(), LODTagRegx);
            int newLod;
            // Two groups means the whole match plus the one digit capture.
            if (match.Success && match.Groups.Count == 2 && int.TryParse(match.Groups[1].Value, out newLod))
            {
                // 取路径中第一个名字符合level_的节点
                lod = newLod;
                break;
            }
        }
        lod = Mathf.Clamp(lod, 1, 3);

        return lod;
    }

    /// <summary>
    /// For each entry j, finds the first component in array order that lies above j's transform,
    /// and lifts j's level to that component's level if it is lower. A child therefore never shows
    /// at a lower level than its parent. infos must be no longer than components, and every entry
    /// must be filled.
    /// </summary>
    static void CheckLOD<C, T>(Transform root, C[] components, T[] infos) where C : Component where T : VFXInfo
    {
        for (int j = 0, o = infos.Length; j < o; ++j)
        {
            var elem_j = components[j];

            int k_found = -1;

            for (int k = 0, p = components.Length; k < p && k_found == -1; ++k)
            {
                if (elem_j == components[k]) continue;

                var ancestor = components[k].transform;

                // The walk stops at root, so a component on root itself never counts as an
                // ancestor, and components must sit under root.
                for (var cur = elem_j.transform; cur != root; cur = cur.parent)
                {
                    if (cur == ancestor)
                    {
                        k_found = k;
                        break;
                    }
                }
            }

            if (k_found != -1)
            {
                int lod1 = infos[k_found].GetLOD();

                if (infos[j].GetLOD() < lod1)
                {
                    infos[j].SetLOD(lod1);
                }
            }
        }
    }

    void PS_InitOriInfo()
    {
        if (m_particleSystems != null && m_particleSystems.Length > 0)
        {
            Transform root = transform;

            m_particleSystemsInfo = new VFXInfo_PS[m_particleSystems.Length];

            var infos = m_particleSystemsInfo;

            int minLod = 3;

            for (int j = 0, n = m_particleSystems.Length; j < n; ++j)
            {
                ParticleSystem ps = m_particleSystems[j];

                if (ps != null)
                {
                    bool hasRenderer = ps.GetComponent<ParticleSystemRenderer>() != null;

                    infos[j] = new VFXInfo_PS();
                    // The index j is passed in so that each info stays tied to its slot in
                    // m_particleSystems.
                    infos[j].Init(j, ps, root);

                    if (infos[j].lod < minLod) minLod = infos[j].lod;
                }
            }

            CheckLOD(root, m_particleSystems, m_particleSystemsInfo);
        }
    }

    void TR_InitOriInfo()
    {
        if (m_trailRenderers != null)
        {
            int n = m_trailRenderers.Length;

            Transform root = transform;

            m_trailRenderersInfo = new VFXInfo_TR[n];

            var infos = m_trailRenderersInfo;

            int minLod = 3;

            for (int j = 0; j < n; ++j)
            {
                TrailRenderer ps = m_trailRenderers[j];
                if (ps != null)
                {
                    infos[j] = new VFXInfo_TR();
                    infos[j].Init(j, ps, root);

                    if (infos[j].lod < minLod) minLod = infos[j].lod;
                }
            }

            CheckLOD(root, m_trailRenderers, m_trailRenderersInfo);
        }
    }

    /// <summary>
    /// Starts from 0, so a curve whose keys are all negative, or a null curve, gives 0.
    /// </summary>
    static float GetMaxValueOfCurve(AnimationCurve curve)
    {
        float value = 0f;

        if (curve != null)
        {
            for (int j = 0, n=curve.length; j < n; ++j)
            {
                var keyCode = curve.keys[j];
                if (keyCode.value > value)
                {
                    value = keyCode.value;
                }
            }
        }
        return value;
    }

    /// <summary>
    /// Example: two constants 0.5..2 give 2; a curve peaking at 1 with multiplier 3 gives 3; any
    /// other mode gives 0.
    /// </summary>
    static float GetUpperBoundValueOfMinMaxCurve(ParticleSystem.MinMaxCurve minMaxCurve)
    {
        switch (minMaxCurve.mode)
        {
            case ParticleSystemCurveMode.Constant:
                return minMaxCurve.constant;
            case ParticleSystemCurveMode.TwoConstants:
                return minMaxCurve.constantMax;
            case ParticleSystemCurveMode.Curve:
                {
                    return GetMaxValueOfCurve(minMaxCurve.curve) * minMaxCurve.curveMultiplier;
                }
            case ParticleSystemCurveMode.TwoCurves:
                {
                    return Math.Max(
                        GetMaxValueOfCurve(minMaxCurve.curveMin),
                        GetMaxValueOfCurve(minMaxCurve.curveMax)
                        ) * minMaxCurve.curveMultiplier;
                }            
        }

        return 0f;
    }

    /// <summary>
    /// Length is the larger of the longest animation clip and each particle system's duration plus
    /// its largest start delay and start lifetime; for example 2 + 0.5 + 1.5 = 4.
    /// </summary>
    public float GetDuration()
    {
        float max = 0;

        if (m_animations != null)
        {
            for (int j = 0, n = m_animations.Length; j < n; ++j)
            {
                // Every entry of m_animations must be non-null here.
                var clip = m_animations[j].clip;
                if (clip!=null && max < clip.length) max = clip.length;
            }
        }

        if (m_particleSystems != null)
        {
            for (int j = 0, n = m_particleSystems.Length; j < n; ++j)
            {
                ParticleSystem ps = m_particleSystems[j];

                if (ps != null)
                {
                    var main = ps.main;

                    float current = main.duration;

                    current += GetUpperBoundValueOfMinMaxCurve(main.startDelay);
                    current += GetUpperBoundValueOfMinMaxCurve(main.startLifetime);

                    if (max < current) max = current;
                }
            }
        }

        return max;
    }

    [Conditional("UNITY_EDITOR")]
    public static void FixParticleSystemRendererMesh(string assetPath, ParticleSystemRenderer psr)
    {
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift entries not yet visited; dropped systems also
    /// have their renderer disabled and get no info or duration.
    /// </summary>
    void FilterPSList(ref List<ParticleSystem> pss)
    {
        if (pss != null && pss.Count > 0)
        {
            for (int j = pss.Count - 1; j >= 0; --j)
            {
                var psr = pss[j].GetComponent<Renderer>() as ParticleSystemRenderer;
                if (psr == null || psr.sharedMaterial == null)
                {
                    if (psr != null)
                    {
                        psr.enabled = false;
                        psr.sharedMaterial = null;
                    }

                    pss.RemoveAt(j);
                }
            }
        }
    }

    public void CacheComponents()
    {
        // Cached only once, so the placeholder flag is not re-read if the name later changes.
        if (m_transform == null)
        {
            m_transform = GetComponent<Transform>();
            var name = m_transform.name.Trim();
            m_isPlaceholder = name.StartsWith(PlaceHolderPrefix, StringComparison.Ordinal);
        }

        // Cleared so the arrays reflect only what the current hierarchy holds; each stays null
        // when nothing qualifies.
        m_animations = null;
        m_animators = null;
        m_particleSystems = null;
        m_trailRenderers = null;

        m_particleSystemsInfo = null;
        m_trailRenderersInfo = null;

        if (m_transform != null)
        {
            var list_animations = UnityUtils.GetComponentsInChildren<Animation>(m_transform, int.MaxValue);

            if (list_animations != null && list_animations.Length > 0)
            {
                // Keeps only animations with clips and animators with a controller, since the
                // others add no length.
                m_animations = list_animations.Where(a => a.GetClipCount() > 0).ToArray();
            }

            var list_animators = UnityUtils.GetComponentsInChildren<Animator>(m_transform, int.MaxValue);

            if (list_animators != null && list_animators.Length > 0)
            {
                m_animators = list_animators.Where(a => a.runtimeAnimatorController != null).ToArray();
            }

            var _particleSystems = UnityUtils.GetComponentsInChildren<ParticleSystem>(m_transform, int.MaxValue);

            if (_particleSystems.Length > 0)
            {
                var _pss = new List<ParticleSystem>(_particleSystems);

                FilterPSList(ref _pss);

                m_particleSystems = _pss.ToArray();
            }

            var _trailRenderers = UnityUtils.GetComponentsInChildren<TrailRenderer>(m_transform, int.MaxValue);

            if (_trailRenderers != null && _trailRenderers.Length > 0)
            {
                m_trailRenderers = _trailRenderers;
            }
        }

        // Must follow the gathering above, because both info builders and GetDuration read the
        // fresh arrays.
        PS_InitOriInfo();
        TR_InitOriInfo();

        m_duration = GetDuration();
    }

    public override bool IsPrefabRootScript()
    {
        return true;
    }
}
