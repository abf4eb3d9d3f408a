/*
 * Plays and checks effects attached to game entities, deciding per entity and effect tag whether
 * to show the real prefab or a placeholder. Each entry point validates its input and gets a LOD
 * level, which can be overridden or adjusted by a registered handler. A non-Default level swaps
 * the prefab for a placeholder path, then the slot transform is resolved and a VFXPlayParams is
 * handed to the entity's skin player. Readiness checks build the same full path and ask the
 * VFXManager pool whether it is already loaded, and the async helper uses this to run a callback
 * either now or after loading.
 */
using UnityEngine;
using System.Collections.Generic;
using SolriTra;

namespace PelroTo.VFX
{
    /// <summary>
    /// Settings for one entity effect; slots is only read by PlayEntitySlotsVFX, which overwrites
    /// slot for each name.
    /// </summary>
    public struct VFXEntityPlayParams
    {
        public Entity entity;
        public string prefabPath;
        public SlotTool.Slot slot;
        public List<string> slots;
        public VFXBindType bind;
        public bool usedirection;
        public Vector3 direction;
        public float speedScale;
        public float scaleSize;
        public VFXUseAsyncLoad async;
        public ModelLODLevel lodOverride;
        public int vfxTag;
        public int assetUsageScopeMask;
        public bool hideWithPlaceholder;

        public VFXEntityPlayParams(Entity entity, string prefabPath, SlotTool.Slot slot, int vfxTag = 0, 
            VFXBindType bind = VFXBindType.False, bool usedirection = false, 
            Vector3 direction = default(Vector3), 
            float speedScale = 1.0f, float scaleSize = 1.0f, VFXUseAsyncLoad async = VFXUseAsyncLoad.True, 
            ModelLODLevel lodOverride = ModelLODLevel.None, List<string> slots = null, bool hideWithPlaceholder = true)
        {
            this.entity = entity;
            this.prefabPath = prefabPath;
            this.slot = slot;
            this.vfxTag = vfxTag;
            this.bind = bind;
            this.usedirection = usedirection;
            this.direction = direction;
            this.speedScale = speedScale;
            this.scaleSize = scaleSize;
            this.async = async;
            this.lodOverride = lodOverride;
            this.slots = slots;
            // The scope mask is read from the entity, so the constructor needs a non-null entity.
            this.assetUsageScopeMask = entity.assetUsageScopeMask;
            this.hideWithPlaceholder = hideWithPlaceholder;
        }
    }

    public static class VFXHelper
    {
        /// <summary>
        /// 获取实体特效的细节等级
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="vfxTag"></param>
        /// <returns></returns>
        public static ModelLODLevel GetLOD(Entity entity, int vfxTag)
        {
            return entity.GetVFXModelLOD(vfxTag);
        }

        /// <summary>
        /// 获取实体特效的细节等级, 替换无此LOD配置的情况
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="vfxTag"></param>
        /// <returns></returns>
        public static ModelLODLevel GetForceLOD(Entity entity, int vfxTag)
        {
            ModelLODLevel lod = GetLOD(entity, vfxTag);
            // Any level other than Hide becomes Default, so only a hidden effect stays hidden.
            return lod != ModelLODLevel.Hide ? ModelLODLevel.Default : lod;
        }

        /// <summary>
        /// There is one global handler: setting a new one replaces it, and null removes it.
        /// PlayEntitySlotVFX calls it on every play, PlayMissileVFX only when no LOD override is
        /// given, and it may change the parameters it receives by ref.
        /// </summary>
        private static VFXHelper.PostFixLODHandler _PostFixLODHandler = null;
        public delegate ModelLODLevel PostFixLODHandler(ModelLODLevel lod, ref VFXEntityPlayParams par);
        /// <summary>
        /// 提供外部修改参数接口，在外部修改实体相关特效表现lod回调
        /// </summary>
        /// <param name="handle"></param>
        public static void SetPostFixLODHandler(VFXHelper.PostFixLODHandler handle)
        {
            _PostFixLODHandler = handle;
        }

        private static float _EntityParticleDensity = 1.0f;
        /// <summary>
        /// 设置实体特效面片率
        /// </summary>
        /// <param name="value"></param>
        public static void SetEntityParticleDensity(float value)
        {
            // The value is clamped to 0..1, so 1.5 is stored as 1 and -0.2 as 0. It is passed as
            // the particle density to every later play from PlayEntitySlotVFX and PlayMissileVFX.
            float curValue = Mathf.Clamp01(value);
            if(curValue != _EntityParticleDensity)
            {
                _EntityParticleDensity = curValue;
            }
        }

        /// <summary>
        /// 判断实体特效是否已经在VFXManager内部加载完成可直接播放
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="path"></param>
        /// <param name="vfxTag"></param>
        /// <returns></returns>
        public static bool CheckEntityReadyToUseVFX(Entity entity, string path, int vfxTag)
        {
            if (string.IsNullOrEmpty(path) || entity == null || entity.transform == null)
            {
                return false;
            }
            ModelLODLevel lod = GetLOD(entity, vfxTag);
            bool bUsePrefix;
            string PrefabPath = path;
            // Only the Default level looks up the real prefab with the root prefix. Any other
            // level looks up the placeholder, so a hidden effect is reported ready once the
            // placeholder is pooled.
            if (lod == ModelLODLevel.Default)
            {
                bUsePrefix = true;
            }
            else
            {
                bUsePrefix = false; // 如果隐藏特效，则更换为占位符进行加载
                PrefabPath = "Default/PlaceHolder/VFX/PlaceHolder_VFXffect";
            }
            // The builder comes from a shared pool and goes back through FreeStringBuilder in the
            // finally block, even when the lookup throws; the instance freed is the one FixPath
            // returned.
            System.Text.StringBuilder stringbuilder = Common.StringUtils.AllocateStringBuilder();
            try
            {
                stringbuilder = VFXManager.FixPath(stringbuilder, PrefabPath, bUsePrefix);
                return Singleton<VFXManager>.sharedInstance.ExistsInPoolWithFullPath(stringbuilder);
            }
            finally
            {
                Common.StringUtils.FreeStringBuilder(stringbuilder);
            }
        }

        /// <summary>
        /// 判断实体特效是否已经在VFXManager内部加载完成可直接播放
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="path"></param>
        /// <param name="vfxTag"></param>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public static bool IsEntityReadyToUseVFX(Entity entity, string path, int vfxTag, out string fullPath, out ModelLODLevel lod)
        {
            // Invalid input reports lod Hide and an empty path, which makes AsyncPlayEntitySlotVFX
            // skip loading.
            if (string.IsNullOrEmpty(path) || entity == null || entity.transform == null)
            {
                fullPath = string.Empty;
                lod = ModelLODLevel.Hide;
                return false;
            }
            lod = GetLOD(entity, vfxTag);
            bool bUsePrefix;
            string PrefabPath = path;
            if (lod == ModelLODLevel.Default)
            {
                bUsePrefix = true;
            }
            else
            {
                bUsePrefix = false; // 如果隐藏特效，则更换为占位符进行加载
                PrefabPath = "Default/PlaceHolder/VFX/PlaceHolder_VFXffect";
            }
            // This overload returns the full path as a string, so the caller can load exactly what
            // was checked.
            fullPath = VFXManager.FixPath(PrefabPath, bUsePrefix);
            return Singleton<VFXManager>.sharedInstance.ExistsInPoolWithFullPath(fullPath);
        }

        /// <summary>
        /// 判断实体特效是否已经在VFXManager内部加载完成可直接播放
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="path"></param>
        /// <param name="vfxTag"></param>
        /// <returns></returns>
        public static bool IsEntityReadyToUseVFX(Entity entity, string path, int vfxTag, out ModelLODLevel lod)
        {
            if (string.IsNullOrEmpty(path) || entity == null || entity.transform == null)
            {
                lod = ModelLODLevel.Hide;
                return false;
            }
            lod = GetLOD(entity, vfxTag);
            bool bUsePrefix;
            string PrefabPath = path;
            if (lod == ModelLODLevel.Default)
            {
                bUsePrefix = true;
            }
            else
            {
                bUsePrefix = false; // 如果隐藏特效，则更换为占位符进行加载
                PrefabPath = "Default/PlaceHolder/VFX/PlaceHolder_VFXffect";
            }

            System.Text.StringBuilder stringbuilder = Common.StringUtils.AllocateStringBuilder();
            try
            {
                stringbuilder = VFXManager.FixPath(stringbuilder, PrefabPath, bUsePrefix);
                return Singleton<VFXManager>.sharedInstance.ExistsInPoolWithFullPath(stringbuilder);
            }
            finally
            {
                Common.StringUtils.FreeStringBuilder(stringbuilder);
            }
        }

        public static bool PlayEntitySlotVFX(ref VFXEntityPlayParams par, out uint vfxId)
        {
            // An empty path, a missing entity or a missing transform fails with id 0.
            if(string.IsNullOrEmpty(par.prefabPath) || par.entity == null || par.entity.transform == null)
            {
                vfxId = 0;
                return vfxId != 0;
            }
            // An explicit lodOverride replaces the entity's level, and the handler, if one is set,
            // can still change the result.
            ModelLODLevel lod = par.lodOverride == ModelLODLevel.None ? GetLOD(par.entity, par.vfxTag) : par.lodOverride;
            if (_PostFixLODHandler != null)
                lod = _PostFixLODHandler(lod, ref par);
            bool bUsePrefix = true;
            string PrefabPath = par.prefabPath;
            // Default plays the real prefab. Any other level plays the placeholder if
            // hideWithPlaceholder is set; without it nothing is played and the call fails.
            if(lod == ModelLODLevel.Default)
            {
                bUsePrefix = true;
            }else if (par.hideWithPlaceholder)
            {
                bUsePrefix = false; // 如果隐藏特效，则更换为占位符进行加载
                PrefabPath = "Default/PlaceHolder/VFX/PlaceHolder_VFXffect";
            }
            else
            {
                vfxId = 0;
                return false;
            }
            Transform SlotTran = par.entity.transform;
            // An undefined slot, or a slot the entity does not have, falls back to the entity
            // root.
            if(par.slot != SlotTool.Slot.UnDefined){
                SlotTran = SlotTool.GetSlotTransform(par.entity.transform, par.slot);
            }
            if (SlotTran == null)
            {
                SlotTran = par.entity.transform;
            }
            // The effect takes the slot's layer and the global particle density, and success
            // depends on the id the player returns.
            VFXPlayParams playpar = new VFXPlayParams(
                    PrefabPath,
                    par.bind,
                    SlotTran, par.usedirection, par.direction, SlotTran.gameObject.layer, par.speedScale, par.scaleSize, false,
                    Vector3.zero, bUsePrefix ? VFXPathWithRoot.True : VFXPathWithRoot.False, par.async, _EntityParticleDensity, par.vfxTag, par.assetUsageScopeMask,
                    par.hideWithPlaceholder, par.entity.IsLocalPlayer());
            vfxId = par.entity.skin.vfxPlayer.Play(ref playpar);
            return vfxId != 0;
        }

        /// <summary>
        /// Plays the effect once per slot name and appends one id per name, with 0 for a failure,
        /// so vfxIds lines up with slots; the list must already exist. Returns true only when every
        /// slot succeeded and there was at least one slot, so null or empty slots give false.
        /// </summary>
        public static bool PlayEntitySlotsVFX(ref VFXEntityPlayParams par, ref List<uint> vfxIds)
        {
            int suc_count = 0;
            int all_count = 0;
            if(par.slots != null)
            {
                all_count = par.slots.Count;
                for(int i = 0; i < all_count; ++i)
                {
                    uint vfxId = 0;
                    // This writes into the caller's params by ref, so par.slot ends up holding the
                    // slot of the last name.
                    par.slot = SlotTool.GetSlot(par.slots[i]);
                    suc_count += PlayEntitySlotVFX(ref par, out vfxId) ? 1 : 0;
                    vfxIds.Add(vfxId);
                }
            }
            return suc_count == all_count && suc_count > 0;
        }

        #region 异步播放实体挂接特效

        /// <summary>
        /// Tracks one pending asynchronous load and the action to run when it completes; a
        /// vfxAsyncGUID of 0 means no load is pending.
        /// </summary>
        public class AsyncPlayInfo
        {
            public uint vfxAsyncGUID;
            public System.Action doPlay;

            public void Reset(System.Action action)
            {
                // The pending load is cancelled and the id cleared before the action is replaced,
                // so a late callback from that load fails the id check and cannot run the new
                // action.
                if (vfxAsyncGUID != 0)
                {
                    AssetLoader.CancelAsyncLoading(ref vfxAsyncGUID);
                    vfxAsyncGUID = 0;
                }
                doPlay = action;
            }

            public void Cancel()
            {
                Reset(null);
            }
        }

        //不支持实体挂接子特效多个插槽
        public static void AsyncPlayEntitySlotVFX(Entity entity, string prefabPath, AsyncPlayInfo playInfo, int vfxTag)
        {
            ModelLODLevel lod;
            string fullPath;
            // If the prefab is already pooled, the action runs at once and is cleared, so it runs
            // at most once.
            if (IsEntityReadyToUseVFX(entity, prefabPath, vfxTag, out fullPath, out lod))
            {
                playInfo.vfxAsyncGUID = 0;
                if (playInfo.doPlay != null)
                {
                    playInfo.doPlay();
                    playInfo.doPlay = null;
                }
            }
            else
            {
                // A hidden level with nothing pooled starts no load, so doPlay is not run.
                if (lod != ModelLODLevel.Hide)
                {
                    uint _asyncGUID = 0;
                    _asyncGUID = Singleton<VFXManager>.sharedInstance.AsyncRequireLoad<VFXffect>(fullPath, 
                        (VFXffect vfx) => {
                        if (vfx != null)
                        {
                            vfx.Finish();
                        }

                        if (playInfo.vfxAsyncGUID == _asyncGUID && playInfo.doPlay != null)
                        {
                            playInfo.doPlay();
                            playInfo.doPlay = null;
                        }
                    }, false, AssetLoadOption.AsyncLoadPrefabOnly, vfxTag, entity.assetUsageScopeMask);
                    // The id is stored after the request is made, and the callback compares
                    // against it to detect a replaced request.
                    playInfo.vfxAsyncGUID = _asyncGUID;
                }
            }
        }
        #endregion

        public enum VFXPlayType
        {
            Sync = 1,
            Async = 2,
            AsyncPlayWhenReady = 3,
        }

        public static T PlayMissileVFX<T>(ref VFXEntityPlayParams par, out uint vfxId) where T : VFXBase
        {
            Entity entity = par.entity;
            if (string.IsNullOrEmpty(par.prefabPath) || entity == null || entity.transform == null)
            {
                vfxId = 0;
                return default(T);
            }
            ModelLODLevel lod;
            // Unlike PlayEntitySlotVFX, the handler is consulted only when no override is given.
            if (par.lodOverride == ModelLODLevel.None)
            {
                lod = GetLOD(entity, par.vfxTag);
                if (_PostFixLODHandler != null)
                    lod = _PostFixLODHandler(lod, ref par);
            }
            else
            {
                lod = par.lodOverride;
            }
            bool bUsePrefix = true;
            string PrefabPath = par.prefabPath;
            // Any non-Default level always swaps in a placeholder here, whatever
            // hideWithPlaceholder says. The placeholder is chosen to match T, either by
            // VFXManager's type field or by type name, and falls back to the generic effect
            // placeholder.
            if (lod == ModelLODLevel.Default)
            {
                bUsePrefix = true;
            }
            else
            {
                bUsePrefix = false; // 如果隐藏特效，则更换为占位符进行加载
                System.Type type = typeof(T);
                PrefabPath = "Default/PlaceHolder/VFX/PlaceHolder_VFXffect";
                if(type == VFXManager.Type_VFXMissile || type.Name == "VFXMissile")
                {
                    PrefabPath = "Default/PlaceHolder/VFX/PlaceHolder_VFXMissile";
                }
                else if(type == VFXManager.Type_VFXEffectTraction || type.Name == "VFXEffectTraction")
                {
                    PrefabPath = "Default/PlaceHolder/VFX/PlaceHolder_VFXEffectTraction";
                }
                else if(type == VFXManager.Type_VFXiTweenSplicer || type.Name == "VFXiTweenSplicer")
                {
                    PrefabPath = "Default/PlaceHolder/VFX/PlaceHolder_VFXiTweenSplicer";
                }
            }
            
            Transform SlotTran = par.entity.transform;
            if (par.slot != SlotTool.Slot.UnDefined)
            {
                SlotTran = SlotTool.GetSlotTransform(entity.transform, par.slot);
            }
            // Falls back to the entity root when the slot is undefined or missing.
            SlotTran = SlotTran ?? entity.transform;
            // Only the fields assigned below are taken from par, so the direction settings are not
            // passed on.
            VFXPlayParams playpar = new VFXPlayParams(
                    PrefabPath);
            playpar.bind = par.bind;
            playpar.trans = SlotTran;
            playpar.layer = SlotTran.gameObject.layer;
            playpar.speedScale = par.speedScale;
            playpar.scaleSize = par.scaleSize;
            playpar.withRootPath = bUsePrefix ? VFXPathWithRoot.True : VFXPathWithRoot.False;
            playpar.async = par.async;
            playpar.particleDensity = _EntityParticleDensity;
            playpar.vfxTag = par.vfxTag;
            playpar.assetUsageScopeMask = par.assetUsageScopeMask;
            playpar.isLocalPlayer = entity.IsLocalPlayer();
            return entity.skin.vfxPlayer.player.Play<T>(ref playpar, out vfxId);
        }

    }
}
