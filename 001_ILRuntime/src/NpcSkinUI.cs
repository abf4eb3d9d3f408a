/*
 * Shows an NPC model in UI, acts as its own skin plugin and runs a randomised idle loop. The
 * constructor records whether the load is asynchronous and applies the usage suit. For NPC types
 * that use a battle-single model, it maps the id through GetNpcModelId and copies career, gender,
 * equipment, fashion and enhance level from that record. Each UpdateAnim call counts down a timer.
 * Once the timer runs out and the current clip is near the end of a loop, _ChooseAnimation picks
 * "idle" or "idle_rest", sets a new timer and plays the clip only if it differs from the current
 * one. When visuals finish changing, the loading flag is cleared, the suit is reapplied and the
 * model is re-fitted.
 */
using System;
using PelroTo;
using UnityEngine;
using UnityEngine.EventSystems;
using PelnoTra;
using Common;
using SolriTra;

public class NpcSkinUI : NpcSkin, IEntitySkinPlugin
{
    private static readonly string defaultAnim = "idle";
    /// <summary>
    /// Index 0 is picked with 80% probability, index 1 otherwise.
    /// </summary>
    private static readonly string[] idleAnims = new string[] { "idle", "idle_rest" };

    /// <summary>
    /// True from construction while the holder loads asynchronously; cleared in
    /// OnEquipVisualChangeJustDone.
    /// </summary>
    public bool isAsyncLoading = false;
    /// <summary>
    /// Seconds left before UpdateAnim considers switching clips.
    /// </summary>
    float m_animTime = 0;
    /// <summary>
    /// Length of the clip last chosen; 0 until the first choice, which forces a choice on the first
    /// eligible update.
    /// </summary>
    float m_animLen = 0;
    public Action<EntitySkin.EquipInfoData> onEquipVisualChanged;
    public Action onEquipVisualChangeJustDone;

    EquipTool.Usage m_usage
    {
        set
        {
            userUsage = (int)value;
        }
        get
        {
            return (EquipTool.Usage)userUsage;
        }
    }

    private SkinUIModel m_skinUIModel;


    private static void PostLoadModelInit(Transform model)
    {
        if (model != null)
        {
            Common.UnityUtils.Reset(model);
            PrefabLoader.InitCommonWithLayer(model, LayerUtils.UIRole);
        }
    }

    public NpcSkinUI(int id, EquipTool.Usage usage = EquipTool.Usage.UI)
        : base(null, 0,Career.Undefine, Gender.Undefine)
    {
        m_plugin = this;
       
        m_usage = usage;  
    
       
        string path = RoleSkin.GetNpcResourcePathFun(id) ;
        var holder = RoleSkin.LoadModelAsyncExFun(path, PostLoadModelInit, ModelLODLevel.High, AssetLoadOption.AllowAsyncCreate, UserAssetUsageScopeMask.UI);
        // Read from the holder before Initialize, so it reflects how this load was started.
        isAsyncLoading = holder.async;
        Initialize(id, holder);
        MakeSuitForUsage(m_usage);

        // The battle-single data is keyed by the mapped model id, not the NPC id.
        if (RoleSkin.CheckNpcTypeIsBattleSingleModel(id))
        {
            int interId = RoleSkin.GetNpcModelId(id);
            if (!RoleSkin.IsBattleSingleNull(interId))
            {
                SetCareer(RoleSkin.GetBattleSingleCareer(interId));
                SetGender(RoleSkin.GetBattleSingleGender(interId));
                EquipWithType(RoleSkin.EquipType.Totem, RoleSkin.GetBattleSingleValue(RoleSkin.EquipType.Totem, interId));
                EquipWithType(RoleSkin.EquipType.Weapon, RoleSkin.GetBattleSingleValue(RoleSkin.EquipType.Weapon, interId));
                EquipWithType(RoleSkin.EquipType.Wing, RoleSkin.GetBattleSingleValue(RoleSkin.EquipType.Wing, interId));
                EquipWithType(RoleSkin.EquipType.Body_DecoratedVFX, RoleSkin.GetBattleSingleValue(RoleSkin.EquipType.Body_DecoratedVFX, interId));
                EquipWithType(RoleSkin.EquipType.Root_DecoratedVFX, RoleSkin.GetBattleSingleValue(RoleSkin.EquipType.Root_DecoratedVFX, interId));
                SetFashionId(RoleSkin.EquipType.Body, RoleSkin.GetBattleSingleValue(RoleSkin.EquipType.Body, interId));
                SetEnhanceLevel(RoleSkin.GetBattleSingleIntenslevel(interId));
            }
        }

    }

    public string GetEquipResourcePath(EntitySkin.EquipInfoData e)
    {
        return RoleSkin.GetNpcResourcePathFun(e.id);
    }

    public void OnEquipVisualChanged(EntitySkin.EquipInfoData e)
    {      
        if (onEquipVisualChanged != null)
            onEquipVisualChanged(e);
    }

    public void OnEquipChanged(EntitySkin.EquipInfoData e)
    {

    }

    /// <summary>
    /// Clearing the flag first lets listeners see the load as finished.
    /// </summary>
    public void OnEquipVisualChangeJustDone()
    {
        isAsyncLoading = false;
        MakeSuitForUsage(m_usage);
        if (onEquipVisualChangeJustDone != null)
            onEquipVisualChangeJustDone();
        if (m_skinUIModel != null)
            m_skinUIModel.AutoSetSkinUI();
    }

    /// <summary>
    /// Example: with m_animLen 2 and state.time 3.92, 3.92 / 2 = 1.96 and 1.96 % 1 = 0.96 &gt;
    /// 0.95, so a new clip is chosen; at state.time 3.0 the fraction is 0.5 and nothing happens.
    /// </summary>
    public void UpdateAnim(float _dt)
    {
        if (m_animTime > 0)
        {
            m_animTime -= _dt;
            return;
        }
        if (null != animPlayer)
        {
            AnimationState state = animPlayer.GetCurrentPlayingAnimationState();
            // No playing state or no known length also forces a choice, which covers the first
            // call.
            if (null == state || m_animLen <= 0 || (state.time / m_animLen) % 1.0f > 0.95f)
            {
                _ChooseAnimation();
            }
        }
    }

    /// <summary>
    /// Dereferences animPlayer without a check; its only shown caller checks it first.
    /// </summary>
    private void _ChooseAnimation()
    {
        int idx = UnityEngine.Random.Range(0f, 1f) < 0.8f ? 0 : 1;
        string animName = idleAnims[idx];
        m_animLen = animPlayer.GetClipLength(animName);
        // A missing clip reports length 0 and falls back to "idle". If that is also 0, m_animTime
        // stays 0 and the next update chooses again.
        if (m_animLen == 0)
        {
            animName = defaultAnim;
            m_animLen = animPlayer.GetClipLength(animName);
        }
        m_animTime = m_animLen;
        // t lies in [0, 0.2) and shortens the wait: for a 2 second clip with t = 0.1, m_animTime
        // becomes 1.8. The same t is passed to Play.
        float t = UnityEngine.Random.Range(0f, 0.2f);
        m_animTime -= m_animTime * t;

        // Picking the clip that is already playing does not restart it.
        if (animPlayer.GetCurrentPlayingAnimation() != animName)
        {
            animPlayer.Play(animName, WrapMode.Loop, 0.1f, 1f, false, t);
        }
    }

    /// <summary>
    /// Lazily creates one SkinUIModel, kept for AutoSetSkinUI on later visual changes.
    /// </summary>
    public void SetSkinUIBySize(Transform anchor, float modelSize, string playAnimetionName, WrapMode playMode = WrapMode.Loop)
    {
        if (m_skinUIModel == null)
        {
            m_skinUIModel = new SkinUIModel();
        }

        m_skinUIModel.SetSkinUIBySize(this, anchor, modelSize, playAnimetionName, playMode);
    }

    public void SetSkinUIByHeight(Transform anchor, float modelHeight, string playAnimetionName, WrapMode playMode = WrapMode.Loop)
    {
        if (m_skinUIModel == null)
        {
            m_skinUIModel = new SkinUIModel();
        }

        m_skinUIModel.SetSkinUIByHeight(this, anchor, modelHeight, playAnimetionName, playMode);
    }
}
