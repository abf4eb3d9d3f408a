/*
 * Carries the settings for playing one effect: which prefab to load, how to attach and orient it,
 * its layer, speed, size, loading mode, tag and usage scope. The constructor copies each argument
 * into the public field of the same meaning. Only prefabPath is required. The defaults give speed,
 * size and density of 1, tag 0, the root path prepended, and a placeholder shown when the asset is
 * missing.
 */
using UnityEngine;
using Common.Collections.Generic;
using Common;
using SolriTra;

namespace PelroTo.VFX
{
	public class VFXPlayParams
	{
		public string prefabPath;
		public VFXBindType bind;
		public Transform trans;
		public bool usedirection;
		public Vector3 direction;
		public int layer;
		public float speedScale;
		public float scaleSize;
		public bool uselocalPosition;
		public Vector3 localPosition;
		public VFXPathWithRoot withRootPath;
		public VFXUseAsyncLoad async;
		public float particleDensity;	// 替代系数。要求>0 , default = 1.0f
		public int vfxTag;				// 标签，特效清除根据此tag (可批量) (0表示没设置tag, 默认值 = 0)
		public int assetUsageScopeMask;
		public bool hideWithPlaceholder;// 加载资源没找到的情况下显示占位gameObject, (一般Editor下做调试用)
		public bool isLocalPlayer;
		public VFXPlayParams(
			string prefabPath, 
			VFXBindType bind = VFXBindType.False, 
			Transform trans = null, 
			bool usedirection = false, 
			Vector3 direction = new Vector3(), 
			int layer = 0, 
			float speedScale = 1f, 
			float scaleSize = 1f, 
			bool uselocalPosition = false, 
			Vector3 localPosition = new Vector3(), 
			VFXPathWithRoot withRootPath = VFXPathWithRoot.True, 
			VFXUseAsyncLoad async = VFXUseAsyncLoad.False, 
			float particleDensity = 1f, 
			int vfxTag = 0,
			int assetUsageScopeMask = 0,
			bool hideWithPlaceholder = true, 
            bool islocalPlayer = false)
		{
			this.prefabPath = prefabPath;
			this.bind = bind;
			this.trans = trans;
			this.usedirection = usedirection;
			this.direction = direction;
			this.layer = layer;
			this.speedScale = speedScale;
			this.scaleSize = scaleSize;
			this.uselocalPosition = uselocalPosition;
			this.localPosition = localPosition;
			this.withRootPath = withRootPath;
			this.async = async;
			this.particleDensity = particleDensity;
			this.vfxTag = vfxTag;
			this.assetUsageScopeMask = assetUsageScopeMask;
			this.hideWithPlaceholder = hideWithPlaceholder;
            // The parameter is spelled islocalPlayer, so it does not hide the field and no this.
            // qualifier is needed.
            isLocalPlayer = islocalPlayer;
		}
	}
}
