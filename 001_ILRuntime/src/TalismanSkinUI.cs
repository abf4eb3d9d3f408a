using System;
using Common;
using CalraBex;
using UnityEngine;
using UnityEngine.EventSystems;
using SolriTra;
using PelroTo;
using PelnoTra;

/// <summary>
/// Shows a talisman model in UI and acts as its own skin plugin. Loading goes through a static
/// post-load hook on the Role layer. The hook reads the static m_model component mask when it runs,
/// so the latest constructor's modelshadow affects any load finishing afterwards. After a visual
/// change, the loading flag is cleared, the suit is reapplied and listeners are notified. If the
/// stored SkinUIModel animation is missing on the new model, it falls back to "idle" before
/// re-fitting and resetting VFX.
/// </summary>
public class TalismanSkinUI : TailsmanSkin, IEntitySkinPlugin
{
    public Action<EntitySkin.EquipInfoData> onEquipVisualChanged;
    public Action onEquipVisualChangeJustDone;
    public bool isAsyncLoading = false;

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


    /// <summary>
    /// Shared by all instances and overwritten by each constructor.
    /// </summary>
    private static ModelComponent m_model = ModelComponent.None;
    private static void PostLoadModelInit(Transform model)
    {
        if (model != null)
        {
            Common.UnityUtils.Reset(model);
            PrefabLoader.InitCommonWithLayer(model, LayerUtils.Role, ModelComponent.DefaultMask | m_model);
        }
    }

    public TalismanSkinUI(int id, EquipTool.Usage usage = EquipTool.Usage.UI, PelroTo.ModelComponent modelshadow = ModelComponent.None)
        :base(null, UserAssetUsageScopeMask.UI)
    {
        m_plugin = this;

        m_usage = usage;
        // Set before loading so the hook uses this instance's mask.
        m_model = modelshadow;
        
        string path = RoleSkin.GetTalismanResourcePathFun(id);
        var holder = RoleSkin.LoadModelAsyncExFun(path, PostLoadModelInit, ModelLODLevel.High, AssetLoadOption.AllowAsyncCreate, UserAssetUsageScopeMask.UI);
        // Taken from the holder; cleared once visuals finish changing.
        isAsyncLoading = holder.async;
		Initialize(id, holder);
		
        EquipTool.MakeSkinSuitForUsage(this, m_usage);
    }

    public void OnEquipVisualChanged(EntitySkin.EquipInfoData e)
    {
        if (onEquipVisualChanged != null)
            onEquipVisualChanged(e);
    }

    public void OnEquipChanged(EntitySkin.EquipInfoData e)
    {

    }

    public void OnEquipVisualChangeJustDone()
    {
        isAsyncLoading = false;
        EquipTool.MakeSkinSuitForUsage(this, m_usage);

        if (onEquipVisualChangeJustDone != null)
            onEquipVisualChangeJustDone();

        // animPlayer is only reached when a SkinUIModel exists; an animation name it cannot find
        // is replaced so AutoSetSkinUI plays a valid clip.
        if (m_skinUIModel != null && !animPlayer.CheckAnimation(m_skinUIModel.m_playAnimetionName))
        {
            m_skinUIModel.m_playAnimetionName = "idle";
        }

        if (m_skinUIModel != null)
            m_skinUIModel.AutoSetSkinUI();
        EntitySkin.ResetModelVFX(this);
    }

    public string GetEquipResourcePath(EntitySkin.EquipInfoData e)
    {
        return RoleSkin.GetTalismanResourcePathFun(e.id);
    }

    /// <summary>
    /// Lazily creates the SkinUIModel shared by both sizing methods.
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
