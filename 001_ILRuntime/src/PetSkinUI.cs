/*
 * Shows a pet model in UI and acts as its own skin plugin. When isAsync is true, the constructor
 * passes a post-load hook: RoleSkinUI's shadow variant for UIRoleShow usage, the plain one
 * otherwise. When isAsync is false, no hook is passed. Both branches use the same loader options.
 * Suit settings are applied through EquipTool.MakeSkinSuitForUsage at construction and again after
 * each visual change, before listeners, the SkinUIModel re-fit and the VFX reset.
 */
using System;
using Common;
using CalraBex;
using UnityEngine;
using UnityEngine.EventSystems;
using SolriTra;
using PelroTo;
using PelnoTra;

public class PetSkinUI : PetSkin, IEntitySkinPlugin
{
    public Action<EntitySkin.EquipInfoData> onEquipVisualChanged;
    public Action onEquipVisualChangeJustDone;
    public bool isAsyncLoading = false;
    private SkinUIModel m_skinUIModel;

    /// <summary>
    /// Backed by the inherited userUsage int.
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

    public PetSkinUI(int id, EquipTool.Usage usage = EquipTool.Usage.UI, bool isAsync = true)
        : base(null, UserAssetUsageScopeMask.UI)
	{
        m_plugin = this;
        m_usage = usage;
             
        string path = RoleSkin.GetPetResourcePathFun(id);

        ResHolder holder = default(ResHolder);
        if (isAsync)
        {
            PrefabLoader.PostLoadModelInit modelInit = (usage == EquipTool.Usage.UIRoleShow) ? RoleSkinUI.PostLoadModelInitWithShadow : RoleSkinUI.PostLoadModelInit;
            // Wraps the chosen PrefabLoader delegate so it fits the Action<Transform> parameter of
            // the loader.
            Action<Transform> postAction = (Transform trans) => { modelInit(trans); };
            holder = RoleSkin.LoadModelAsyncExFun(path, postAction, ModelLODLevel.High, AssetLoadOption.AllowAsyncCreate, UserAssetUsageScopeMask.UI);
        }
        else
        {
            holder = RoleSkin.LoadModelAsyncExFun(path, null, ModelLODLevel.High, AssetLoadOption.AllowAsyncCreate, UserAssetUsageScopeMask.UI);
        }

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

	/// <summary>
	/// Suit first so listeners, the re-fit and the VFX reset all act on the final setup.
	/// </summary>
	public void OnEquipVisualChangeJustDone()
	{
        EquipTool.MakeSkinSuitForUsage(this, m_usage);
	    if (onEquipVisualChangeJustDone != null)
		    onEquipVisualChangeJustDone();
		if(m_skinUIModel != null)
			m_skinUIModel.AutoSetSkinUI();
		EntitySkin.ResetModelVFX(this);
	}

	public string GetEquipResourcePath(EntitySkin.EquipInfoData e)
	{
        return RoleSkin.GetPetResourcePathFun(e.id);
	}

	/// <summary>
	/// One SkinUIModel is created on first use and reused by both sizing methods.
	/// </summary>
	public void SetSkinUIBySize(Transform anchor, float modelSize, string playAnimetionName, WrapMode playMode = WrapMode.Loop)
	{
		if(m_skinUIModel == null)
		{
			m_skinUIModel = new SkinUIModel();
		}
		
		m_skinUIModel.SetSkinUIBySize(this, anchor, modelSize, playAnimetionName, playMode);
	}

	public void SetSkinUIByHeight(Transform anchor, float modelHeight, string playAnimetionName, WrapMode playMode = WrapMode.Loop)
	{
		if(m_skinUIModel == null)
		{
			m_skinUIModel = new SkinUIModel();
		}
		
		m_skinUIModel.SetSkinUIByHeight(this, anchor, modelHeight, playAnimetionName, playMode);
	}
}
