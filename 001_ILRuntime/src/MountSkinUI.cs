/*
 * Shows a mount model in UI. MountSkin is a RoleSkin limited to mount equipment. Its Reflush loads
 * the main body and hands the fluxay effect to the base class. It writes the level VFX value into
 * the model's ModelInfoCache, but only after the body has finished loading. Any other entry uses
 * up one dirty count and is logged. MountSkinUI loads the mount through a static post-load hook
 * that reads the static m_model mask at call time. Because of this, the shadow option of the most
 * recently built MountSkinUI applies to any model whose load finishes afterwards. Visual-change
 * callbacks reapply the usage suit, notify listeners, re-fit through SkinUIModel and reset model
 * VFX.
 */
using System;
using Common;
using CalraBex;
using UnityEngine;
using UnityEngine.EventSystems;
using SolriTra;
using PelroTo;
using PelnoTra;

public class MountSkin : RoleSkin
{
    /// <summary>
    /// Looked up lazily on the owner; a null result is retried on the next level-VFX refresh
    /// because only null is checked.
    /// </summary>
    private ModelInfoCache m_mountModelInfoCache;


    public MountSkin(IEntitySkinPlugin plugin, UserAssetUsageScopeMask assetUsageScopeMask)
        : base(Career.Undefine, plugin, assetUsageScopeMask)
    { }


    /// <summary>
    /// Returns true in every branch, including while the body is still loading.
    /// </summary>
    protected override bool Reflush(EntitySkin.EquipInfo e)
    {
        EquipType type = (EquipType)e.type;
        switch (type)
        {
            case EquipType.Body:
                {
                    GenericLoadMainBody(e, m_plugin.GetEquipResourcePath(e));
                    break;
                }
            case EquipType.Mount_LevelVFX:
                {
                    // While the body entry still has a nonzero asyncId, returns early without
                    // touching dirty, so this entry stays dirty for a later pass.
                    if (Get(EquipType.Body).asyncId != 0)
                    {
                        return true;
                    }

                    if (e.dirty > 0)
                    {
                        // The finally ensures one dirty count is consumed even if the component
                        // lookup throws.
                        try
                        {
                            if (m_mountModelInfoCache == null)
                            {
                                m_mountModelInfoCache = CachedMonoBehaviour.GetComponent<ModelInfoCache>(m_owner);
                            }

                            if (m_mountModelInfoCache != null)
                            {
                                // The entry id is stored as the cached self VFX LOD value.
                                m_mountModelInfoCache.selfVFXLOD = e.id;
                            }
                        }
                        finally
                        {
                            e.dirty--;
                        }
                    }
                    break;
                }
            case EquipType.Mount_FluxayFX:
                {
                    base.Reflush(e);
                    break;
                }
            // Unsupported types still consume a dirty count so they do not stay dirty; an id of 0
            // is treated as an empty slot and not logged.
            default:
                {
                    if (e.dirty > 0)
                    {
                        e.dirty--;
                    }
                    if (e.id != 0)
                    {
                        LogFile.Instance.LogError("Unsupport equip: {0} for PetSkin", type);
                    }
                    break;
                }
        }
        return true;
    }
}


public class MountSkinUI : MountSkin, IEntitySkinPlugin
{
    public Action<EntitySkin.EquipInfoData> onEquipVisualChanged;
    public Action onEquipVisualChangeJustDone;

    /// <summary>
    /// Stored in the inherited userUsage int so base suit logic reads the same usage.
    /// </summary>
    private EquipTool.Usage m_usage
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


    /// <summary>
    /// Static and shared by all instances; each constructor overwrites it with its own modelshadow
    /// value.
    /// </summary>
    private static ModelComponent m_model = ModelComponent.None;
    private SkinUIModel m_skinUIModel;

    private static void PostLoadModelInit(Transform model)
    {
        if (model != null)
        {
            Common.UnityUtils.Reset(model);
            // The component mask is DefaultMask plus whatever m_model holds when the hook runs,
            // not when the load started.
            PrefabLoader.InitCommonWithLayer(model, LayerUtils.Role, ModelComponent.DefaultMask | m_model);
        }
    }

    /// <summary>
    /// Unlike the monster and NPC variants, the model uses the Role layer rather than UIRole.
    /// </summary>
    public MountSkinUI(int modelId, EquipTool.Usage usage = EquipTool.Usage.UI, PelroTo.ModelComponent modelshadow = ModelComponent.None)
        :base(null, UserAssetUsageScopeMask.UI)
    {
        m_plugin = this;

        m_usage = usage;
        // Set before the load starts so the hook sees this instance's mask even if it runs during
        // the call.
        m_model = modelshadow;

        string path = RoleSkin.GetMountResourcePathFun(modelId);
        var holder = RoleSkin.LoadModelAsyncExFun(path, PostLoadModelInit, ModelLODLevel.High, AssetLoadOption.AllowAsyncCreate, UserAssetUsageScopeMask.UI);
        Initialize(modelId, holder);
        MakeSuitForUsage(m_usage);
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
    /// Order matters: suit first, then listeners, then the re-fit, and model VFX are reset last on
    /// the final model.
    /// </summary>
    public void OnEquipVisualChangeJustDone()
    {
        MakeSuitForUsage(m_usage);
        if (onEquipVisualChangeJustDone != null)
            onEquipVisualChangeJustDone();
        if(m_skinUIModel != null)
            m_skinUIModel.AutoSetSkinUI();
        EntitySkin.ResetModelVFX(this);
    }

    /// <summary>
    /// All entries resolve through the mount path table by id, whatever their type.
    /// </summary>
    public string GetEquipResourcePath(EntitySkin.EquipInfoData e)
    {
        return RoleSkin.GetMountResourcePathFun(e.id);
    }

    /// <summary>
    /// Creates the SkinUIModel once so later visual changes can re-fit through AutoSetSkinUI.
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
    /// Shares the single SkinUIModel with SetSkinUIBySize; the last call's settings apply.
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
