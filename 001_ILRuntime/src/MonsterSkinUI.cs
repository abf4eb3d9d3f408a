/*
 * Builds a monster model for UI display and acts as its own IEntitySkinPlugin. The constructor
 * resolves the monster resource path and starts a load whose post-load hook resets the model and
 * puts it on the UI role layer. It then applies the suit settings for the chosen usage. Monsters
 * flagged as fake players that have battle-single data also get career, gender, equipment, body
 * fashion and enhance level from that data. When equipment visuals finish updating, the suit is
 * reapplied, listeners are notified and any SkinUIModel created by SetSkinUIBySize or
 * SetSkinUIByHeight re-fits the model.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using PelroTo;
using PelnoTra;
using Common;
using CalraBex;
using IxriNix.Gfx;
using IxriNix.Gfx.MatFX;
using SolriTra;

public class MonsterSkinUI : MonsterSkin, IEntitySkinPlugin
{
    public Action<EntitySkin.EquipInfoData> onEquipVisualChanged;
    public Action onEquipVisualChangeJustDone;
    /// <summary>
    /// Usage is kept as an int in the inherited userUsage field, so the base class sees the same
    /// value this property casts back.
    /// </summary>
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

    private const string m_monsterDefaultAnimName = "idle";
    private SkinUIModel m_skinUIModel;
    
    /// <summary>
    /// Runs as the load callback, so it may see a null transform and then does nothing.
    /// </summary>
    private static void PostLoadModelInit(Transform model)
    {
        if (model != null)
        {
            Common.UnityUtils.Reset(model);
            PrefabLoader.InitCommonWithLayer(model, LayerUtils.UIRole);
        }
    }

    public MonsterSkinUI(int id, EquipTool.Usage usage = EquipTool.Usage.UI) 
        : base(null, UserAssetUsageScopeMask.UI, Career.Undefine, Gender.Undefine)
    {
        // Registered before loading so resource-path lookups and visual callbacks from the base
        // skin are routed back to this object.
        m_plugin = this;
        
        // Must be set before MakeSuitForUsage below, which reads it.
        m_usage = usage;

        string path = RoleSkin.GetMonsterResourcePathFun(id);
        var holder = RoleSkin.LoadModelAsyncExFun(path, PostLoadModelInit, ModelLODLevel.High, AssetLoadOption.AllowAsyncCreate, UserAssetUsageScopeMask.UI);
        Initialize(id, holder);
        MakeSuitForUsage(m_usage);

        //如果是假角色需要替换武器特效
        bool isfakeplayer = RoleSkin.MonsterIsFakePlayer(id);

        // Needs both the fake-player flag and a non-empty battle-single record for this id;
        // otherwise the plain monster model is kept.
        if (isfakeplayer && !RoleSkin.IsBattleSingleNull(id))
        {
            SetCareer(RoleSkin.GetBattleSingleCareer(id));
            SetGender(RoleSkin.GetBattleSingleGender(id));
            EquipWithType(RoleSkin.EquipType.Totem, RoleSkin.GetBattleSingleValue(RoleSkin.EquipType.Totem, id));
            EquipWithType(RoleSkin.EquipType.Weapon, RoleSkin.GetBattleSingleValue(RoleSkin.EquipType.Weapon, id));
            EquipWithType(RoleSkin.EquipType.Wing, RoleSkin.GetBattleSingleValue(RoleSkin.EquipType.Wing, id));
            EquipWithType(RoleSkin.EquipType.Body_DecoratedVFX, RoleSkin.GetBattleSingleValue(RoleSkin.EquipType.Body_DecoratedVFX, id));
            EquipWithType(RoleSkin.EquipType.Root_DecoratedVFX, RoleSkin.GetBattleSingleValue(RoleSkin.EquipType.Root_DecoratedVFX, id));
            SetFashionId(RoleSkin.EquipType.Body, RoleSkin.GetBattleSingleValue(RoleSkin.EquipType.Body, id));
            SetEnhanceLevel(RoleSkin.GetBattleSingleIntenslevel(id));
        }

        string rimColor = RoleSkin.GetMonsterRimColor(id);
        // Only a non-empty string of exactly eight characters is parsed, and only when mfsm
        // exists; anything else leaves the rim effect untouched.
        if (mfsm != null && !string.IsNullOrEmpty(rimColor) && rimColor.Length == 8)
        {
            mfsm.SetMainFX(MainFX.RimColor);
            mfsm.SetProperty<Color>(ShaderCache.PropId_RimColor, StringUtils.ParseColor32(rimColor), -1);
        }
    }

    public void OnEquipVisualChanged(EntitySkin.EquipInfoData e)
    {
        if (onEquipVisualChanged != null)
            onEquipVisualChanged(e);
    }

    /// <summary>
    /// Empty: equipment data changes trigger nothing here, only completed visual changes do.
    /// </summary>
    public void OnEquipChanged(EntitySkin.EquipInfoData e)
    {
    }

    /// <summary>
    /// The suit is reapplied first so listeners and the SkinUIModel re-fit see the final look.
    /// </summary>
    public void OnEquipVisualChangeJustDone()
    {
        MakeSuitForUsage(m_usage);
        if (onEquipVisualChangeJustDone != null)
            onEquipVisualChangeJustDone();
        if (m_skinUIModel != null)
            m_skinUIModel.AutoSetSkinUI();
    }

    /// <summary>
    /// Every equip entry resolves through the monster path table, using only its id.
    /// </summary>
    public string GetEquipResourcePath(EntitySkin.EquipInfoData e)
    {
        return RoleSkin.GetMonsterResourcePathFun(e.id);
    }

    /// <summary>
    /// Safe to call repeatedly: it restarts the looping idle clip only when that clip is not
    /// playing and exists on the Animation component.
    /// </summary>
    public void UpdateAnimation()
    {
        if (root != null)
        {
            //动画
            Animation animation = root.GetComponent<Animation>();
            //动画没有在播放
            if (animation != null && animation.IsPlaying(m_monsterDefaultAnimName) == false)
            {
                animation.wrapMode = WrapMode.Loop;
                if (animation[m_monsterDefaultAnimName] != null)
                {
                    animation.Play(m_monsterDefaultAnimName);
                }
            }
        }
    }

    /// <summary>
    /// The SkinUIModel is created once and kept, so later visual changes can call AutoSetSkinUI to
    /// re-fit with these settings.
    /// </summary>
    public void SetSkinUIBySize(Transform anchor, float modelSize, string playAnimetionName, WrapMode playMode = WrapMode.Loop)
    {
        if (m_skinUIModel == null)
        {
            m_skinUIModel = new SkinUIModel();
        }

        m_skinUIModel.SetSkinUIBySize(this, anchor, modelSize, playAnimetionName, playMode);
    }

    /// <summary>
    /// Same lazy creation as SetSkinUIBySize; both share one SkinUIModel, so the latest call's
    /// settings win.
    /// </summary>
    public void SetSkinUIByHeight(Transform anchor, float modelHeight, string playAnimetionName, WrapMode playMode = WrapMode.Loop)
    {
        if (m_skinUIModel == null)
        {
            m_skinUIModel = new SkinUIModel();
        }

        m_skinUIModel.SetSkinUIByHeight(this, anchor, modelHeight, playAnimetionName, playMode);
    }
}
