/*
 * A binder that reports itself as a prefab root script. It keeps references to the model's
 * transform, animation, renderers, skinned mesh and effect info, sub slots and collider for other
 * code to read. InitHook is static and is returned by GetInitHook, so MonoBehaviourBinder.Awake
 * passes every instance to that single hook whenever it is set.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

using CalraBex;

[ExecuteInEditMode]
[ExcludeComponents(new Type[]{ typeof(VFXffectData) })]
public class ModelInfoData : MonoBehaviourBinder
{
    public bool m_isPlaceholder;
    public float m_modelHeight;

    public Transform m_transform;
    public Animation m_animation;
    public Renderer[] m_mainRenderers;
    public Renderer[] m_otherRenderers;

    public Common.Graphics.SkinnedMeshInfo[] m_skinnedMeshInfos;

    public ParticleSystem[] m_particleSystems;
    public TrailRenderer[] m_trailRenderers;
    public Common.Graphics.VFXInfo_PS[] m_particleSystemsInfo;
    public Common.Graphics.VFXInfo_TR[] m_trailRenderersInfo;

    public Transform[] m_subSlots;
    public Collider m_collider;

    public AxisMask m_rotateMask;

	public int m_defaultVFXLOD = -1;

    public static Func<BaseMonoBehaviourBinder, MonoBehaviour> InitHook;
    protected override Func<BaseMonoBehaviourBinder, MonoBehaviour> GetInitHook()
    {
        return InitHook;
    }

    public override bool IsPrefabRootScript()
    {
        return true;
    }
}
