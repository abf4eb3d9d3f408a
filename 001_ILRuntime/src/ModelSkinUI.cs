/*
 * Builds a display-only entity skin from a single model path. The constructor loads the model,
 * under the current asset variant when the asset exists there, passes the handle to the base
 * Initialize, and then applies usage settings. The object acts as its own plugin, so reloading the
 * main body gets its path from GetEquipResourcePath, which returns the constructor's path. After a
 * visual change it reapplies usage settings, notifies subscribers, refits the lazily created
 * SkinUIModel and resets model VFX.
 */
using System;
using UnityEngine;
using PelroTo;
using SolriTra;
using PelnoTra;
using Common;

/// <summary>
/// 创建用于UI展示的模型皮肤
/// </summary>
public class ModelSkinUI : EntitySkin, IEntitySkinPlugin {
    #region 事件
    public System.Action<EquipInfoData> onEquipVisualChanged;
    public System.Action onEquipVisualChangeJustDone;
    #endregion

    #region Create
    /// <summary>
    /// 创建模型皮肤
    /// </summary>
    /// <param name="modelPath">模型资源路径</param>
    /// <param name="usage">皮肤用途</param>
    /// <param name="modelshadow">附加的模型组件</param>
    public ModelSkinUI(string modelPath, EquipTool.Usage usage = EquipTool.Usage.UI
		, ModelComponent modelshadow = ModelComponent.none)
		: base(null) {
        // m_plugin must be set before loading, because Reflush resolves the main-body path through
        // it.
        m_plugin = this;
        m_usage = usage;
        m_modelPath = modelPath;
        m_model = modelshadow;

        bool variantLoaded = false;
        ResHolder mainReference = default;
        if (SolriTra.GlobalStatus.curAssetVariant.IsNotEmpty()) {
            using (var g = new AssetLoader.VariantGuard(SolriTra.GlobalStatus.curAssetVariant)) {
                bool outAssetNotExist = true;
                // The variant load runs only when ExistsWithVariant returns true and also leaves
                // the ref flag true; the VariantGuard stays active for the duration of the load
                // call.
                if (AssetLoader.ExistsWithVariant(modelPath, typeof(GameObject), ref outAssetNotExist) && outAssetNotExist) {
                    mainReference = RoleSkin.LoadModelAsyncExFun(modelPath, PostLoadModelInit
                        , ModelLODLevel.QL_Normal, AssetLoadOption.PreCache, UserAssetUsageScopeMask.UI);
					variantLoaded = true;
                }
            }
        }
		// The load falls back to the unguarded path when no variant is set or the variant check
		// fails.
		if(!variantLoaded) {
            mainReference = RoleSkin.LoadModelAsyncExFun(modelPath, PostLoadModelInit
                , ModelLODLevel.QL_Normal, AssetLoadOption.PreCache, UserAssetUsageScopeMask.UI);
        }

        // Both branches assign mainReference, so the base always receives a handle.
        base.Initialize(1, mainReference);
        EquipTool.MakeSkinSuitForUsage(this, m_usage);
    }

    string m_modelPath = string.Empty;
    /// <summary>
    /// The field is static and read by the static load callback, so each constructor call
    /// overwrites the component mask for every instance.
    /// </summary>
    static ModelComponent m_model;

    static void PostLoadModelInit(Transform model) {
        if (model != null) {
            UnityUtils.Reset(model);
            PrefabLoader.InitCommonWithLayer(model
                , LayerUtils.Default, ModelComponent.spComponent | m_model);
        }
    }
    #endregion

	#region 重载
	protected override bool Reflush(EquipInfo e)
	{
		RoleSkin.EquipType t = (RoleSkin.EquipType)e.type;
		if (t == RoleSkin.EquipType.MainBody)
		{
			_GenericLoadMainBody(e, m_plugin.GetEquipResourcePath(e));
		}
		else
		{
			// Other equip types are not loaded. Their dirty counter drops by one per call and
			// stops at zero, an error is logged when id is nonzero, and true is still returned.
			if (e.dirty > 0)
				e.dirty--;

			if (e.id != 0)
				LogFile.Instance.LogError("Unsupport equip: {0} for PetSkin", t);

		}
		return true;
	}

	/// <summary>
	/// Both paths call the same base loader; the variant path differs only in running while the
	/// guard is in scope.
	/// </summary>
	bool _GenericLoadMainBody(EquipInfo e, string path)
	{
		if (SolriTra.GlobalStatus.curAssetVariant.IsNotEmpty())
		{
			using (var g = new AssetLoader.VariantGuard(SolriTra.GlobalStatus.curAssetVariant))
			{
				bool assetExists = true;
				if (AssetLoader.ExistsWithVariant(path, typeof(GameObject), ref assetExists) && assetExists)
					return base.GenericLoadMainBody(e, path);
			}
		}
		return base.GenericLoadMainBody(e, path);
	}

	public void OnEquipVisualChanged(PelroTo.EntitySkin.EquipInfoData e)
	{
		if (onEquipVisualChanged != null)
		{
            onEquipVisualChanged(e);
		}
	}
    public void OnEquipChanged(PelroTo.EntitySkin.EquipInfoData e)
    {
    }

    public void OnEquipVisualChangeJustDone()
    {
        // Usage settings are reapplied first, so subscribers and the UI refit see the updated
        // skin.
        EquipTool.MakeSkinSuitForUsage(this,m_usage);

        if (onEquipVisualChangeJustDone != null)
        {
            onEquipVisualChangeJustDone();
        }
		if(m_skinUIModel != null)
		{
			m_skinUIModel.AutoSetSkinUI();
		}

        EntitySkin.ResetModelVFX(this);
	}
	#endregion


	public string GetEquipResourcePath(EquipInfoData e)
	{
		return m_modelPath;
	}

	/// <summary>
	/// The usage is stored in the base's integer userUsage through casts.
	/// </summary>
	EquipTool.Usage m_usage { get { return (EquipTool.Usage)userUsage; } set { userUsage = (int)value; } }

	SkinUIModel m_skinUIModel;

	/// <summary>
	/// 设置SkinUI根据模型大小缩放显示
	/// </summary>
	/// <param name="anchor">挂点</param>
	/// <param name="modelSize">模型大小</param>
	/// <param name="playAnimetionName">播放的动画名称</param>
	/// <param name="playMode">播放模式</param>
	public void SetSkinUIBySize(Transform anchor, float modelSize, string playAnimetionName,
		UnityEngine.WrapMode playMode = UnityEngine.WrapMode.Loop)
	{
		// The SkinUIModel is shared by both SetSkinUI methods, and OnEquipVisualChangeJustDone
		// refits only after one of them has created it.
		if (m_skinUIModel == null)
		{
			m_skinUIModel = new SkinUIModel();
		}
		m_skinUIModel.SetSkinUIBySize(this, anchor, modelSize, playAnimetionName, playMode);
	}

	public void SetSkinUIByHeight(Transform anchor, float modelHeight, string playAnimetionName,
		UnityEngine.WrapMode playMode = UnityEngine.WrapMode.Loop)
	{
		if (m_skinUIModel == null)
		{
			m_skinUIModel = new SkinUIModel();
		}
		m_skinUIModel.SetSkinUIByHeight(this, anchor, modelHeight, playAnimetionName, playMode);
	}
}
