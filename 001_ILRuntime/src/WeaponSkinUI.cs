/*
 * Shows a single weapon model in UI and acts as its own skin plugin. The constructor resolves the
 * weapon path from id and career, starts an async load whose post-load step resets the model and
 * sets its layer and components, initialises the base skin and adapts it to the usage. When the
 * base reports that a visual change is done, the usage is reapplied, the callback fires, any UI
 * placement is refreshed and model effects are reset.
 */
using System;
using UnityEngine;
using Common;
using PelnoTra;
using SolriTra;
using PelroTo;
using UnityEngine.Timeline;
using UnityEngine.Events;

public class WeaponSkinUI : WeaponSkin, IEntitySkinPlugin
{
    public Action<EntitySkin.EquipInfoData> onEquipVisualChanged;
    public Action onEquipVisualChangeJustDone;

    private EquipTool.Usage m_usage
    {
        // The usage is stored as an int in the base skin's userUsage.
        get { return (EquipTool.Usage)userUsage; }
        set { userUsage = (int)value; }
    }

    /// <summary>
    /// Static, so the component flags of the most recently constructed instance apply to every
    /// later-finishing load's PostLoadModelInit.
    /// </summary>
    private static ModelComponent m_model;
    private static void PostLoadModelInit(Transform model)
    {
        if (model != null)
        {
            Common.UnityUtils.Reset(model);
            PrefabLoader.InitCommonWithLayer(model, LayerUtils.Role, ModelComponent.Renderer | ModelComponent.Animation | m_model);
        }
    }

    public WeaponSkinUI(int id, int career, EquipTool.Usage usage = EquipTool.Usage.UI, ModelComponent modelshadow = ModelComponent.None)
        : base(null, UserAssetUsageScopeMask.UI)
    {
        // The base was given a null plugin, so the plugin is set to this object after base
        // construction.
        m_plugin = this;
        m_usage = usage;
        m_model = modelshadow;
        m_career = (Career)career;
        string weaponPath = RoleSkin.GetWeaponResourcePathFun(id, (int)m_career);
        ResHolder assetHolder = RoleSkin.LoadModelAsyncExFun(weaponPath, PostLoadModelInit, ModelLODLevel.Undefined, AssetLoadOption.AutoUnload, UserAssetUsageScopeMask.UI);
        base.Initialize(id, assetHolder);
        MakeSuitForUsage(m_usage);
    }

    public void OnEquipVisualChanged(EntitySkin.EquipInfoData e)
    {
        if (onEquipVisualChanged != null)
        {
            onEquipVisualChanged(e);
        }
    }

    public void OnEquipChanged(EntitySkin.EquipInfoData e)
    {
    }

    public void OnEquipVisualChangeJustDone()
    {
        MakeSuitForUsage(m_usage);
        if (onEquipVisualChangeJustDone != null)
        {
            onEquipVisualChangeJustDone();
        }

        if (m_skinUIModel != null)
        {
            m_skinUIModel.AutoSetSkinUI();
        }

        EntitySkin.ResetModelVFX(this);
    }

    public string GetEquipResourcePath(EntitySkin.EquipInfoData e)
    {
        return RoleSkin.GetWeaponResourcePathFun(e.id, (int)m_career);
    }

    private SkinUIModel m_skinUIModel;
    public void SetSkinUIBySize(Transform anchor, float modelSize, string playAnimetionName, WrapMode playMode = WrapMode.Loop)
    {
        // Created on first call and reused. Once it exists, each finished visual change reapplies
        // its placement through AutoSetSkinUI.
        if (m_skinUIModel == null)
            m_skinUIModel = new SkinUIModel();
        m_skinUIModel.SetSkinUIBySize(this, anchor, modelSize, playAnimetionName, playMode);
    }

    public void SetSkinUIByHeight(Transform anchor, float modelHeight, string playAnimetionName, WrapMode playMode = WrapMode.Loop)
    {
        if (m_skinUIModel == null)
            m_skinUIModel = new SkinUIModel();
        m_skinUIModel.SetSkinUIByHeight(this, anchor, modelHeight, playAnimetionName, playMode);
    }
}
