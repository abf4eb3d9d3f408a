/*
 * Shows a wing model in UI. WingSkin is a RoleSkin whose Reflush loads only the main body. Every
 * other entry uses up one dirty count and is logged when its id is nonzero. WingSkinUI sets the
 * career from an int argument and stores the modelshadow mask in a static field read by the static
 * post-load hook. It then loads the wing path, initialises and applies the usage suit.
 * Visual-change callbacks reapply the suit, notify listeners, re-fit through the lazily created
 * SkinUIModel and reset model VFX.
 */
using System;
using Common;
using CalraBex;
using UnityEngine;
using UnityEngine.EventSystems;
using SolriTra;
using PelroTo;
using PelnoTra;

public class WingSkin : RoleSkin
{
    public WingSkin(IEntitySkinPlugin plugin, UserAssetUsageScopeMask assetUsageScopeMask)
        : base(Career.Undefine, plugin, assetUsageScopeMask)
    { }

    /// <summary>
    /// Returns true for every type; only Body triggers a load.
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
            default:
                {
                    // Consumes one dirty count so an unsupported entry does not stay dirty; id 0
                    // counts as an empty slot and is not logged.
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


public class WingSkinUI : WingSkin, IEntitySkinPlugin
{
    public Action<EntitySkin.EquipInfoData> onEquipVisualChanged;
    public Action onEquipVisualChangeJustDone;

    /// <summary>
    /// Kept in the inherited userUsage int so base suit logic sees the same usage.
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
    /// Static: the most recent constructor's value is used by every later post-load call.
    /// </summary>
    private static ModelComponent m_model = ModelComponent.None;
    private SkinUIModel m_skinUIModel;
    private static void PostLoadModelInit(Transform model)
    {
        if (model != null)
        {
            Common.UnityUtils.Reset(model);
            // Role layer with DefaultMask plus whatever extra components m_model holds when the
            // hook runs.
            PrefabLoader.InitCommonWithLayer(model, LayerUtils.Role, ModelComponent.DefaultMask | m_model);
        }
    }

    public WingSkinUI(int id, int career, EquipTool.Usage usage = EquipTool.Usage.UI, PelroTo.ModelComponent modelshadow = ModelComponent.None)
        :base(null, UserAssetUsageScopeMask.UI)
    {
        m_plugin = this;

        m_usage = usage;
        // Set before loading so the hook sees this instance's mask.
        m_model = modelshadow;

        // The int is cast straight to Career and assigned before Initialize and the suit setup
        // run.
        m_career = (Career)career;

        string path = RoleSkin.GetWingResourcePathFun(id);
        var holder = RoleSkin.LoadModelAsyncExFun(path, PostLoadModelInit, ModelLODLevel.High, AssetLoadOption.AllowAsyncCreate, UserAssetUsageScopeMask.UI);
        Initialize(id, holder);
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
    /// The suit is reapplied before listeners run, and VFX are reset after the re-fit.
    /// </summary>
    public void OnEquipVisualChangeJustDone()
    {
        MakeSuitForUsage(m_usage);
        if (onEquipVisualChangeJustDone != null)
            onEquipVisualChangeJustDone();
        if (m_skinUIModel != null)
            m_skinUIModel.AutoSetSkinUI();
        EntitySkin.ResetModelVFX(this);
    }

    /// <summary>
    /// Entries resolve through the wing path table by id only.
    /// </summary>
    public string GetEquipResourcePath(EntitySkin.EquipInfoData e)
    {
        return RoleSkin.GetWingResourcePathFun(e.id);
    }

    /// <summary>
    /// Creates one SkinUIModel on first use; SetSkinUIByHeight reuses it.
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
