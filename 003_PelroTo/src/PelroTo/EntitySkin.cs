/*
 * Holds one character's skin state: an array of equipment slots indexed by type, where slot 0
 * (MainEquipTypeId) is the main body model, plus the Unity components found on the current model.
 * SetEquipData, HideEquip, the lod setter and the Dirty family change a slot and raise its dirty
 * counter; they do not load anything themselves. Update then collects the slots that are dirty or
 * still loading, orders them by pending async id and then by sync id, and calls Reflush on each
 * one. It stops at the first slot that is waiting for an asynchronous load. For the main body,
 * GenericLoadMainBody asks the static LoadModeCallback for a model, and the load callback calls
 * DoModelSwitch, which carries over the old model's transform, layer, active state and animation
 * and rebinds components. Initialize must run with the first model before Update. Destroy cancels
 * pending loads and unloads the owner.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Common;
using IxriNix;
using IxriNix.Base;
using SolriTra;
using IxriNix.Gfx.MatFX;

namespace PelroTo
{
    /// <summary>
    /// Subclasses can override GetMaxEquipCount, Reflush and the component hooks; the base Reflush
    /// handles only slot 0 and logs an error for any other slot type.
    /// </summary>
    public class EntitySkin // 角色皮肤容器(模型life,装饰物, 材质. 材质特效; 动效)
    {
        /// <summary>
        /// PreResetComponent passes this clip name to PlayFrom when it carries the old animation
        /// over, and plays it directly (looping, 0.1 crossfade) when there was no previous
        /// animation player.
        /// </summary>
        public const string        Default_OwnerIdle  = "idle";
        public const string        Default_OwnerMove  = "run";
        public const string        Default_OwnerMove2 = "move";
        /// <summary>
        /// Index of the main body slot: Initialize seeds it from the first model, Reflush loads
        /// only this slot, and GetModelLODLevel reads it.
        /// </summary>
        public const int           MainEquipTypeId    = 0;
        /// <summary>
        /// Upper bound on slot indices, used through GetMaxEquipCount; with 18, Get and TryGet
        /// accept types 0 to 17.
        /// </summary>
        private const int          DefaultMaxEquipCount = 18;

        // 装饰物信息
        // copy data
        public struct EquipInfoData
        {
            public int                  type;
            public int                  id;
            public string               res;
            public object               extraData;
            public object               userData;
            public ModelLODLevel        lod;
            public bool                 hide;

            public EquipInfoData(int type, int id, string res, ModelLODLevel lod, object extraData, object userData, bool hide)
            {
                this.type = type;
                this.id   = id;
                this.res  = res;
                this.lod  = lod;
                this.extraData = extraData;
                this.userData = userData;
                this.hide = hide;
            }
        }

        // one reference
        public class EquipInfo
        {
            /// <summary>
            /// Index of this entry in m_skinInfo.m_equips; Get sets it once, when it creates the
            /// entry.
            /// </summary>
            public int      type;      
            public int      id;
            /// <summary>
            /// A counter rather than a flag: each setter adds one, each GenericLoadMainBody call on
            /// a dirty slot removes one, and IsLoading and Update treat any nonzero value as work
            /// still to do.
            /// </summary>
            public int      dirty;
            /// <summary>
            /// Nonzero while a load is pending. The load callback compares it with the id it
            /// captured, so when a newer request or SetEquipData changes it, a late callback
            /// unloads its model instead of applying it. Zero means no pending load.
            /// </summary>
            public uint     asyncId;
            /// <summary>
            /// Loader request handle, cancelled by ref through AssetLoader.CancelAsyncLoading when
            /// the slot changes, reloads or is destroyed.
            /// </summary>
            public uint     asyncReqGUID;
            /// <summary>
            /// Second sort key in Update: among slots with the same asyncId (including all slots
            /// with none), the lower syncId is refreshed first. DirtyPreLast and DirtyLast push a
            /// slot late with 65535 or uint.MaxValue.
            /// </summary>
            public uint     syncId;
            public object   extraData;
            public object   userData;
            public bool     hide;
            /// <summary>
            /// Optional per-slot hook that Update calls on every active frame before the load
            /// check; an exception from it is logged and does not stop the loop.
            /// </summary>
            public Action<EntitySkin, EquipInfo> userUpdate;
            /// <summary>
            /// Path of the resource currently applied. GenericLoadMainBody skips the load when the
            /// resolved path equals it, so setting it to empty forces a reload.
            /// </summary>
            public string   res   = string.Empty;
            public ModelLODLevel lod    = ModelLODLevel.None;
            /// <summary>
            /// When true, Update still refreshes the slot, but IsLoading and the loading-finished
            /// notification do not count it.
            /// </summary>
            public bool     ignoreLoadingState;

            /// <summary>
            /// Clears the id, load ids, dirty count, resource and hide flag. The type, syncId,
            /// asyncReqGUID, lod, userData and userUpdate fields are not touched.
            /// </summary>
            public void Reset()
            {
                id = 0;
                asyncId = 0;
                dirty = 0;
                res = string.Empty;
                extraData = null;
                hide = false;
            }

            /// <summary>
            /// Copies the current field values into a snapshot; for the two object fields only the
            /// references are copied.
            /// </summary>
            public static implicit operator EquipInfoData(EquipInfo _this)
            {
                return new EquipInfoData(_this.type, _this.id, _this.res, _this.lod, _this.extraData, _this.userData, _this.hide);
            }
        }

        /// <summary>
        /// Owns the slot array; after Destroy sets it to null, Get and TryGet return null.
        /// </summary>
        public class SkinInfo 
        {
            public Usage            m_usage;
            /// <summary>
            /// Get grows it on demand to type + 1 entries, so it can hold null entries for slots
            /// that were never requested.
            /// </summary>
            public EquipInfo[]      m_equips;       // Equip array
            public int              m_dirty;
        }

        /// <summary>
        /// Maps a requested path to the path that would actually load; GenericLoadMainBody compares
        /// the result with EquipInfo.res to skip loads that change nothing.
        /// </summary>
        public delegate string                  GetLoadModelRealPath(string path, bool enablePlacehoder, ModelLODLevel userLod);
        public delegate IxriNix.Gfx.MatFX.IMaterialFSM ImpCtorHookFunc(EntitySkin skin);
        /// <summary>
        /// Starts a model load and returns a ResHolder at once. GenericLoadMainBody reads asyncGUID
        /// from that return value and applies the model that asyncCallback delivers.
        /// </summary>
        public delegate ResHolder ModelLoader(string path, bool enablePlacehoder, ModelLODLevel userLod, Action<ResHolder> asyncCallback, int assetUsageScopeMask);
        public enum Usage
        {
            Normal = 0,
            Master, // 主控制,影响所有容器中ShareSkin的全局操作
            UI,     // UI角色(直接消耗摄像机, 除了照明设定其他完全不受任何外界因素影响)
        }

        /// <summary>
        /// Static and shared by every skin; while it is null, GenericLoadMainBody starts no load
        /// and only uses up dirty counts.
        /// </summary>
        public static ModelLoader LoadModeCallback;
        public static GetLoadModelRealPath  GetLoadModelRealPathCallback;
        /// <summary>
        /// Factory for the material state machine, called from Initialize through
        /// OnInitializeMaterialFSM; while it is null, m_mfsm stays null.
        /// </summary>
        public static ImpCtorHookFunc       ImpCtorHook;

        protected SkinInfo                  m_skinInfo                  = new SkinInfo();
        protected ModelLODLevel             m_userModelLOD; 
        protected ShadowCaster              m_shadow;
        protected ShadowCaster.ShadowQuality m_shadowQuality = ShadowCaster.ShadowQuality.Auto;

        protected CharacterController       m_collider;
        protected AnimEventDispatcher       m_animEventDispatcher;
        protected VFXPlayer                 m_vfxPlayer;
        protected SFXPlayer                 m_sfxPlayer;
        protected AnimationPlayer           m_ownerAnimPlayer;
        /// <summary>
        /// Records which optional components SetupComponents found on the first model;
        /// PostResetComponent reads it to require the same components on each later model.
        /// </summary>
        protected ModelComponent            m_modelComponentMask;
        protected Vector3                   m_groundNormal = Vector3.zero;
        protected Transform                 m_owner;
        protected IEntitySkinPlugin         m_plugin;
        protected DataTable                 m_userDataDict;
        protected ModelInfoCache            m_ownerModelInfoCache;
        IxriNix.Gfx.MatFX.IMaterialFSM       m_mfsm;
        private uint                        m_asyncIdGen = 0;
        private uint                        m_syncIdGen  = 0;
        /// <summary>
        /// Passed to m_onCurrentLoadingFinish and incremented each time Update sees loading end,
        /// even when a callback throws.
        /// </summary>
        private uint                        m_loadingEventId = 0;   // 每当有链式加载完成(AssetLoader.CurrentLoadingFinish触发一次时)++,下面两个标识才会生效
        /// <summary>
        /// One-shot callback set by SetCurrentLoadingFinishCallback; Update calls it when loading
        /// ends and then clears it, and Destroy drops it.
        /// </summary>
        protected Action<uint>              m_onCurrentLoadingFinish;
        protected int                       m_assetUsageScopeMask;
        protected int                       m_userUsage;
        private object                      m_userData;
        /// <summary>
        /// Loading state from the previous Update; the finished notification fires only when this
        /// goes from true to false.
        /// </summary>
        private bool                        m_isLoading;
        /// <summary>
        /// While false, Update returns at once, so the material FSM, user hooks and reloads all
        /// pause.
        /// </summary>
        private bool                        m_active = true;
        /// <summary>
        /// Wanted collider state, applied again to the collider found or required on each new
        /// model.
        /// </summary>
        protected bool                      m_colliderEnable = true;
        /// <summary>
        /// Passed to the loader and the path resolver as their enablePlacehoder argument.
        /// </summary>
        protected bool                      m_enablePlaceholder = true; 
        
        public Transform owner { get { return m_owner; } }
        public bool isLoading { get { return IsLoading(); } }
        public uint loadingEventId { get { return m_loadingEventId; } }
        public virtual Transform root { get { return m_owner; } }
        public AnimEventDispatcher animEventDispatcher { get { return m_animEventDispatcher; } }
        public AnimationPlayer animPlayer { get { return m_ownerAnimPlayer; } }
        public VFXPlayer vfxPlayer { get { return m_vfxPlayer; } }
        public ShadowCaster shadow { get { return m_shadow; } }
        public IMaterialFSM mfsm { get { return m_mfsm; } }

        /// <summary>
        /// Pre-increment, so the first id is 1 and zero stays free to mean no pending load.
        /// </summary>
        protected uint GenAsyncId() { return ++m_asyncIdGen; }
        /// <summary>
        /// Update resets the generator to 0 when no slot is dirty or loading, so sync ids restart
        /// at 1 for the next batch.
        /// </summary>
        protected uint GenSyncId()  { return ++m_syncIdGen; }
        
        public static void SetLoadModeCallback(ModelLoader callBack)
        {
            LoadModeCallback = callBack;
        }

        /// <summary>
        /// Allows a test such as if (skin); it is false for a null skin and for a skin whose owner
        /// is null, for example before Initialize. A destroyed owner also compares equal to null
        /// under Unity's object equality.
        /// </summary>
        public static implicit operator bool(EntitySkin _this)
        {
            return _this != null && _this.m_owner != null;
        }
         
        /// <summary>
        /// Null until the skin has a root with a ModelInfoCache. Example: root at y 2, local scale
        /// y 1.5 and model height 1.8 give a head point at y 2 + 2.7 = 4.7.
        /// </summary>
        public Vector3? headPos
        {
            get
            {
                Vector3? rst = null;
                if (root != null && m_ownerModelInfoCache != null)
                {
                    rst = root.position + Vector3.up * (root.localScale.y * m_ownerModelInfoCache.m_modelHeight);
                }
                return rst;
            }
        }

        /// <summary>
        /// Setting a different level marks every slot dirty without clearing res, so when a path
        /// resolver is set, a model reloads only if its resolved path changes. It also switches the
        /// shadow to its simple form when the level is Hide.
        /// </summary>
        public ModelLODLevel lod
        {
            get
            {
                return m_userModelLOD;
            }
            set
            {
                if (m_userModelLOD != value)
                {
                    m_userModelLOD = value;
                    DirtyAll();
                    if (m_shadow != null)
                    {
                        m_shadow.forceUseSimple = (m_userModelLOD == ModelLODLevel.Hide);
                    }
                }
            }
        }

        // 实际控制
        public ShadowCaster.ShadowQuality shadowQuality
        {
            get
            {
                return m_shadowQuality;
            }
            // The stored value and the shadow component are checked separately, so the value is
            // still pushed to a shadow whose quality differs from it.
            set
            {
                if(m_shadowQuality != value)
                {
                    m_shadowQuality = value;
                }

                if (m_shadow != null && m_shadow.quality != value)
                {
                    m_shadow.quality = value;
                }
            }
        }

        /// <summary>
        /// Created on first read; Destroy drops it, and a later read creates a new empty table.
        /// </summary>
        public DataTable userDataDict
        {
            get
            {
                if (m_userDataDict == null)
                {
                    m_userDataDict = new DataTable();
                }
                return m_userDataDict;
            }
        }

        public object userData
        {
            get
            {
                return m_userData;
            }
            set
            {
                m_userData = value;
            }
        }

        public bool active
        {
            get
            {
                return m_active;
            }
            set
            {
                m_active = value;
            }
        }

        public int assetUsageScopeMask
        {
            get
            {
                return m_assetUsageScopeMask;
            }
            set
            {
                m_assetUsageScopeMask = value;
            }
        }

        // 自定义用途
        public int  userUsage
        {
            get
            {
                return m_userUsage;
            }
            set
            {
                m_userUsage = value;
            }
        }

        /// <summary>
        /// Limits the slot indices that Get and TryGet accept; subclasses override it to allow more
        /// slots.
        /// </summary>
        public virtual int GetMaxEquipCount()
        {
            return DefaultMaxEquipCount;
        }

        /// <summary>
        /// A hidden slot always loads at the Hide level; any other slot uses the skin-wide user
        /// level.
        /// </summary>
        public ModelLODLevel GetEquipModelLOD(EquipInfo e)
        {
            return e.hide ? ModelLODLevel.Hide : m_userModelLOD;
        }

        /// <summary>
        /// Update calls this for each dirty slot. Slot 0 gets its path from the plugin and passes
        /// it to GenericLoadMainBody. With no plugin, nothing happens, the dirty count stays, and
        /// the slot is retried every Update.
        /// </summary>
        protected virtual bool Reflush(EquipInfo e)
        {
            if (e.type == MainEquipTypeId)
            {
                if (m_plugin != null)
                {
                    var modelPath = m_plugin.GetEquipResourcePath(e);
                    GenericLoadMainBody(e, modelPath);
                }
            }
            else
            {
                LogFile.Instance.LogError("Not support equip more except for MainBody with id = 0");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resets the owner transform through UnityUtils.Reset before scanning its components;
        /// Initialize runs this hook before it creates the material FSM.
        /// </summary>
        protected virtual bool OnInitialize()
        {
            if (m_owner != null)
            {
                UnityUtils.Reset(m_owner);
                SetupComponents();
            }
            return true;
        }

        /// <summary>
        /// Destroys the shadow component at once rather than at frame end, stops bound VFX and all
        /// sounds, and drops the plugin; Destroy calls it before it unloads the owner model.
        /// </summary>
        protected virtual bool OnDestroy()
        {
            if (m_shadow != null)
            {
                UnityEngine.Object.DestroyImmediate(m_shadow);
                m_shadow = null;
            }

            if (m_vfxPlayer != null)
            {
                m_vfxPlayer.StopAllBinded();
                m_vfxPlayer = null;
            }

            if (m_sfxPlayer != null)
            {
                m_sfxPlayer.StopAll();
                m_sfxPlayer = null;
            }

            m_plugin = null;
            return true;
        }

        /// <summary>
        /// A null argument is ignored; only UnpinPlugin, OnDestroy and Destroy clear the plugin.
        /// </summary>
        public void PinPlugin(IEntitySkinPlugin plugin)
        {
            if(plugin != null)
            {
                m_plugin = plugin;
            }
        }

        public void UnpinPlugin()
        {
            m_plugin = null;
        }

        /// <summary>
        /// Uses Unity's deferred Destroy, while OnDestroy uses DestroyImmediate; the field is
        /// cleared at once, so later calls see no shadow.
        /// </summary>
        public void RemoveShadow()
        {
            if (m_shadow != null)
            {
                UnityEngine.Object.Destroy(m_shadow);
                m_shadow = null;
            }
        }

        /**
        * 保存装饰物数据信息
        * @type:  装饰物数据种类, type = MainEquipType表示皮肤信息
        * @id:    装饰物编号
        */
        public bool SetEquipData(int type, int id)
        {
            // Get creates the slot if needed. An unchanged id does nothing, and the method returns
            // true in every case, including for out-of-range types.
            var e = Get(type);
            if (e != null && e.id != id)
            {
                e.id = id;
                // The new sync id and the zero asyncId make any callback still in flight for the
                // old id unload its model; the loader request is cancelled as well.
                e.syncId = GenSyncId();
                e.asyncId = 0;
                AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);

                // With id 0, res is cleared, and GenericLoadMainBody starts no load for id 0, so
                // the current model stays and the dirty count is used up.
                if (id == 0) // Order important, must set 'asyncId'.
                {
                    e.res = string.Empty;
                }
                e.dirty++;

                if(m_plugin != null)
                {
                    // The plugin is told before Update handles the change.
                    m_plugin.OnEquipChanged(e);
                }
            }
            return true;
        }

        /*
         * 隐藏装饰物
         */
        public bool HideEquip(int type, bool hide = true)
        {
            // Returns true only when the flag actually changes; the change takes effect at the
            // next Update through GetEquipModelLOD.
            var e = Get(type);
            if (e != null && e.hide != hide)
            {
                e.hide = hide;
                e.dirty++;
                return true;
            }
            return false;
        }
         
        /*
         * 资源刷新
         */
        public bool DirtyLast(int type)
        {
            // Forces a reload by clearing res, and places the slot after every other slot with no
            // pending load, since uint.MaxValue is the largest sync id. The value stays until
            // another call assigns a sync id.
            var e = Get(type);
            if (e != null)
            {
                e.dirty++;
                e.syncId = uint.MaxValue;
                e.res = string.Empty;
                return true;
            }
            return false;
        }

        public bool DirtyPreLast(int type)
        {
            // Like DirtyLast but uses 65535, so the slot sorts after normal sync ids (which
            // restart at 1 after each idle Update) but before slots marked with DirtyLast.
            var e = Get(type);
            if (e != null)
            {
                e.dirty++;
                e.syncId = (uint)ushort.MaxValue;
                e.res = string.Empty;
                return true;
            }
            return false;
        }

        public bool Dirty(int type)
        {
            // Forces a reload and, through a fresh sync id, places the slot after earlier requests
            // in the current batch.
            var e = Get(type);
            if (e != null)
            {
                e.dirty++;
                e.syncId = GenSyncId();
                e.res = string.Empty;
                return true;
            }
            return false;
        }
         
        public bool SetEquipUserData(int type, object userData, Action<EntitySkin, EquipInfo> userUpdate = null)
        {
            // The hook runs on every active Update; passing null for userUpdate removes an earlier
            // hook.
            var e = Get(type);
            if (e != null)
            {
                e.userData = userData;
                e.userUpdate = userUpdate;
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Returns true only when the array exists, is not empty and has no null entries. With
        /// reload false, res is kept, so unchanged paths are not reloaded. Example: 3 slots with
        /// one null gives 2 of 3, so the result is false, though the two slots are still marked.
        /// </summary>
        public bool DirtyAll(bool reload = false)
        {
            var successCount = 0;
            var totalCount = 0;
            if (m_skinInfo.m_equips != null)
            {
                totalCount = m_skinInfo.m_equips.Length;
                for (int i = 0; i < m_skinInfo.m_equips.Length; ++i)
                {
                    var e = m_skinInfo.m_equips[i];
                    if (e != null)
                    {
                        if(reload)
                        {
                            e.res = string.Empty;
                        }
                        e.dirty++;
                        successCount++;
                    }
                }
            }
            return (successCount == totalCount) && successCount > 0;
        }

        /// <summary>
        /// Out-of-range slots and slots never created count as clean.
        /// </summary>
        public bool IsDirty(int i)
        {
            var e = TryGet(i);
            return e != null && e.dirty > 0;
        }
        
        /// <summary>
        /// Unlike IsLoading, this looks only at dirty counts and ignores asyncId and
        /// ignoreLoadingState.
        /// </summary>
        public bool IsDirty()
        {
            if (m_skinInfo.m_equips != null)
            {
                for (int i = 0; i < m_skinInfo.m_equips.Length; ++i)
                {
                    var e = m_skinInfo.m_equips[i];
                    if (e != null && e.dirty > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public EntitySkin(IEntitySkinPlugin plugin)
        {
            m_plugin = plugin;
        }

        public EntitySkin()
        {
        }

        /// <summary>
        /// Must run once before Update. It makes the first model the owner and seeds slot 0 from
        /// it; if that model is still loading, the slot gets a pending async id and is dirtied with
        /// res cleared, so Update treats it as loading and reflushes it.
        /// </summary>
        public bool Initialize(int mainBodyId, ResHolder initModel)
        {
            m_owner = initModel;
            var e = Get(MainEquipTypeId);
            e.id          = mainBodyId;
            e.lod         = initModel.lod;
            e.syncId      = GenSyncId();
            e.res         = initModel.prefabPath;
            if (initModel.async)
            {
                e.asyncId = GenAsyncId();
            }
            else
            {
                e.asyncId = 0; // 0 mean sync 
            }
            e.asyncReqGUID = initModel.asyncGUID;
            if (e.asyncId != 0)
            {
                Dirty(MainEquipTypeId);
            }
            var isOk = OnInitialize();
            // An exception from the material FSM hook is logged and does not change the returned
            // result.
            try
            {
                OnInitializeMaterialFSM();
            }
            catch(Exception e2)
            {
                Debug.LogException(e2);
            }
            return isOk; 
        }

        /// <summary>
        /// Tears down in this order: material FSM, pending slot loads, subclass OnDestroy, then
        /// shared state and the owner model, which is detached from its parent before it is
        /// unloaded. The finally blocks make the clearing happen even when a cancel or OnDestroy
        /// throws.
        /// </summary>
        public bool Destroy()
        {
            var isOk = false;
            if (m_mfsm != null)
            {
                m_mfsm.Destroy();
            }
            if (m_skinInfo != null)
            {
                for (int i = 0; i < m_skinInfo.m_equips.Length; ++i)
                {
                    var e = m_skinInfo.m_equips[i];
                    if (e != null)
                    {
                        try
                        {
                            // Cancels only slots that have both a request handle and a pending id.
                            // Both are zeroed either way, so a late callback finds a different
                            // asyncId and unloads its model.
                            if (e.asyncReqGUID != 0 && e.asyncId != 0)
                            {
                                AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
                            }
                        }
                        finally
                        {
                            e.asyncId = 0;
                            e.asyncReqGUID = 0;
                        }
                    }
                }
            }

            try
            {
                isOk = OnDestroy();
            }
            finally
            {
                m_userDataDict = null;
                m_skinInfo     = null;
                m_plugin       = null;
                m_onCurrentLoadingFinish = null;
                m_loadingEventId         = 0;
                
                if (m_owner != null)
                {
                    m_owner.parent = null; 
                    PrefabLoader.Unload(ref m_owner);
                }
            }

            return isOk;
        }

        /*
        * 尝试获取一个已经存在的装饰物信息(type索引)
        *
        * 输出:装饰物信息,为NULL表明没能找到
        *
        */
        public EquipInfo TryGet(int type)
        {
            // Never creates or grows anything. Returns null for negative types, for types at or
            // above GetMaxEquipCount, after Destroy, and for slots not yet created.
            if (type < 0 || type >= GetMaxEquipCount() || m_skinInfo == null)
            {
                return null;
            }
            
            if (m_skinInfo.m_equips == null || type >= m_skinInfo.m_equips.Length)
            {
                return null;
            }
            
            return m_skinInfo.m_equips[type];
        }

        /// <summary>
        /// Reports the level of the model actually loaded for slot 0 (taken from its ResHolder),
        /// not the requested user level; returns Hide when slot 0 does not exist.
        /// </summary>
        public virtual ModelLODLevel GetModelLODLevel()
        {
            ModelLODLevel lod = ModelLODLevel.Hide;
            if (m_skinInfo.m_equips != null && m_skinInfo.m_equips.Length > 0)
            {
                var mainEquip = m_skinInfo.m_equips[0];
                if (mainEquip != null)
                {
                    lod = mainEquip.lod;
                }
            }

            return lod;
        }

        /*
        * 尝试获取一个已经存在的装饰物信息(type索引), 如果没有会自动创建
        *
        * 返回装饰物信息
        */
        public EquipInfo Get(int type)
        {
            // Grows the array to exactly type + 1 entries and copies the existing ones. Example:
            // with 1 slot, Get(3) makes a 4-entry array, leaves slots 1 and 2 null and creates
            // only slot 3.
            if (type < 0 || type >= GetMaxEquipCount() || m_skinInfo == null)
            {
                return null;
            } 
            //扩充方式改为用于默认数量，存在时只取不创建。
            if (m_skinInfo.m_equips == null || type >= m_skinInfo.m_equips.Length)
            {
                var arr = new EquipInfo[type + 1];
                if (m_skinInfo.m_equips != null)
                {
                    Array.Copy(m_skinInfo.m_equips, arr, m_skinInfo.m_equips.Length);
                }

                if (arr == null)
                {
                    arr = new EquipInfo[type + 1];
                }
                m_skinInfo.m_equips = arr;
            }

            var e = m_skinInfo.m_equips[type];
            if (e == null)
            {
                e = new EquipInfo();
                m_skinInfo.m_equips[type] = e;
                e.type = type;
            }
            return e;
        }

        public virtual bool Play(string anim, WrapMode wrapMode = WrapMode.Default, float crossFadeTime = -1f, float speed = 1f, bool fixedSpeed = false, float normalizedTime = 0f, int tags = 0)
        {
            // False when there is no AnimationPlayer, which happens when the model has no
            // Animation component in its children.
            return m_ownerAnimPlayer != null && m_ownerAnimPlayer.Play(anim, wrapMode, crossFadeTime, speed, fixedSpeed, normalizedTime, 0);
        }

        // sample for back skin
        public virtual void SampleAnimation()
        {
            if (m_ownerAnimPlayer != null)
            {
                m_ownerAnimPlayer.Sample();
            }
        }

        public virtual bool Freeze(bool enable)
        {
            return m_ownerAnimPlayer != null && m_ownerAnimPlayer.Freeze(enable);
        }

        /// <summary>
        /// A slot counts as loading while it has a pending async id or an unprocessed dirty count,
        /// unless it is marked ignoreLoadingState.
        /// </summary>
        public bool IsLoading()
        {
            foreach(var e in m_skinInfo.m_equips)
            {
                if(e != null)
                {
                    // 忽略不重要的装饰物
                    if (e.ignoreLoadingState)
                    {
                        continue;
                    }

                    var isload = (e.asyncId != 0 || e.dirty != 0);
                    if (isload)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Carries out all deferred work. Returns false only when it stopped at a slot waiting for
        /// an async load, and true otherwise, including when inactive or after a logged exception.
        /// </summary>
        public bool Update()
        {
            if (!m_active)
            {
                return true;
            }

            try
            {
                // Fsm first
                if(m_mfsm != null)
                {
                    // Runs even while slots are loading, so material effects keep updating during
                    // loads.
                    m_mfsm.UpdateFSM(Time.deltaTime);
                }
                
                // Pooled list, returned to the pool when disposed, that collects the slots needing
                // work on this frame.
                using (var buffer = GlobalBuffer<EquipInfo>.Get())
                {
                    var sync   = false;

                    // step 1: check the load status.
                    var count = m_skinInfo.m_equips != null ? m_skinInfo.m_equips.Length : 0;
                    for (int i = 0; i < count; ++i)
                    {
                        var e = m_skinInfo.m_equips[i];
                        if (e != null)
                        {
                            if (e.userUpdate != null)
                            {
                                try
                                {
                                    e.userUpdate(this, e);
                                }
                                catch (Exception exc)
                                {
                                    Debug.LogException(exc);
                                }
                                finally
                                {

                                }
                            }

                            // 忽略不重要的装饰物
                            if(e.asyncId != 0 && !e.ignoreLoadingState)
                            {
                                sync = true; 
                            }

                            // Slots with a pending load are collected even when they are not
                            // dirty, so the early stop below still waits for them.
                            if (e.dirty != 0 || e.asyncId != 0)
                            {
                                // Keep Sorted in range.
                                buffer.Add(e);

                                // 忽略不重要的装饰物
                                if (!e.ignoreLoadingState)
                                {
                                    sync = true;
                                }
                            }
                        }
                    }

                    // 是否装饰物状态切换到加载完成
                    if (sync != m_isLoading && !sync && m_plugin != null)
                    {
                        // Runs only on the frame where loading goes from true to false, and only
                        // when a plugin is set. The one-shot callback runs before the plugin
                        // notice, and the event id is incremented even if either one throws.
                        try
                        {
                            try
                            {
                                if (m_onCurrentLoadingFinish != null)
                                {
                                    try
                                    {
                                        m_onCurrentLoadingFinish(m_loadingEventId);
                                    }
                                    catch (Exception exc)
                                    {
                                        Debug.LogException(exc);
                                    }
                                    // Cleared after the call, so each registration fires at most
                                    // once.
                                    m_onCurrentLoadingFinish = null;
                                }

                                m_plugin.OnEquipVisualChangeJustDone();
                            }
                            catch (Exception exc)
                            {
                                Debug.LogException(exc);
                            }
                        }
                        finally
                        {
                            ++m_loadingEventId;
                        }
                    }

                    // 最终状态
                    m_isLoading = sync;

                    // 如果接下来有异步加载的过程, 则终止加载过程等待加载完成后再执行后续初始化过程
                    // 但是需要遵循以后初始化先执行的原则
                    // 没有异步加载过程的, 直接刷新所有内容
                    if (buffer.Count > 0)
                    {
                        // Sort The _list
                        buffer.Sort((EquipInfo l, EquipInfo r) =>
                        {
                            // Slots with a pending load sort first, oldest request first. Slots
                            // without one all map to uint.MaxValue and tie, so syncId orders them.
                            // Example: asyncIds 5, 0, 3 with syncIds 1, 2, 9 give the order:
                            // asyncId 3, asyncId 5, then the idle slot.
                            uint lz = l.asyncId > 0 ? l.asyncId : uint.MaxValue;
                            uint rz = r.asyncId > 0 ? r.asyncId : uint.MaxValue;
                            var rst = lz.CompareTo(rz);
                            if (rst == 0)
                            {
                                return l.syncId.CompareTo(r.syncId);
                            }
                            else
                            {
                                return rst;
                            }
                        });

                        // Stops at the first slot that still has a pending load after its Reflush;
                        // later slots wait for a later Update, so earlier-started loads are
                        // applied first.
                        for (int i = 0; i < buffer.Count; ++i)
                        {
                            var e = buffer[i];
                            if (e.dirty != 0)
                            {
                                Reflush(e);
                            }

                            if (e.asyncId != 0)
                            {
                                // 忽略不重要的装饰物
                                if (!e.ignoreLoadingState)
                                {
                                    // Set again because Reflush may have started a load for this
                                    // slot after the check above.
                                    m_isLoading = true;
                                }
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // Nothing is pending, so sync ids restart at 1.
                        m_syncIdGen = 0;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }
        
        // @newModel parem must be valid
        protected virtual bool DoModelSwitch(EquipInfoData info, Transform newModel)
        {
            // Reads the old model's parent, layer, active state and local transform before
            // anything changes, so the new model can take the old one's place in the hierarchy.
            var oldOwner           = m_owner;
            var oldParent          = oldOwner.parent;
            var oldLayer           = oldOwner.gameObject.layer;
            var oldActiveStatus    = oldOwner.gameObject.activeSelf;
            var oldLocalPos        = oldOwner.localPosition;
            var oldLocalRot        = oldOwner.localRotation;
            var oldLocalScale      = oldOwner.localScale;

            // The new model is unparented while its layer and active state are set, then placed
            // under the old parent with the old local transform.
            newModel.parent             = null;
            // When the old layer is 0, the new model keeps its own layers.
            if (oldLayer != 0)
                UnityUtils.SetLayerRecursively(newModel, oldLayer);
            
            Singleton<VFXManager>.sharedInstance.SetSkillDistortLayer(newModel, oldLayer);
            newModel.gameObject.SetActive(oldActiveStatus);
            newModel.parent             = oldParent;
            newModel.localScale         = oldLocalScale;
            newModel.localPosition      = oldLocalPos;
            newModel.localRotation      = oldLocalRot;

            try
            {
                // The owner changes before the component reset, so PostResetComponent and
                // RefleshEquipVisuals work on the new model; PreResetComponent copies the
                // animation state from the old player.
                m_owner = newModel;
                PreResetComponent(newModel);

                PostResetComponent();
                RefleshEquipVisuals();

                if (m_plugin != null)
                {
                    m_plugin.OnEquipVisualChanged(info);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                // Assigned again in finally, so the new model stays the owner and the old one is
                // unloaded even when a step above throws.
                m_owner = newModel;
                PrefabLoader.Unload(ref oldOwner);
            }
            return true;
        }

        /// <summary>
        /// Scans the first model for optional components and records each one found in
        /// m_modelComponentMask; the Animation is set to AlwaysAnimate and the dispatcher target is
        /// cleared.
        /// </summary>
        protected virtual void SetupComponents()
        {
            var owner = m_owner;
            m_ownerModelInfoCache = CachedMonoBehaviour.GetComponent<ModelInfoCache>(owner);
            m_shadow = CachedMonoBehaviour.GetComponent<ShadowCaster>(owner);
            if (m_shadow != null)
            {
                m_modelComponentMask |= ModelComponent.Shadow;
            }
            
            m_collider = owner.GetComponent<CharacterController>();
            if (m_collider != null)
            {
                m_collider.enabled = m_colliderEnable;
                m_modelComponentMask |= ModelComponent.Collider;
            }

            m_animEventDispatcher = CachedMonoBehaviour.GetComponent<AnimEventDispatcher>(m_owner);
            if (m_animEventDispatcher != null)
            {
                m_animEventDispatcher.target = null;
                m_modelComponentMask |= ModelComponent.AnimEventDispatcher;
            }

            m_vfxPlayer = m_owner.GetComponent<VFXPlayer>();
            if (m_vfxPlayer != null)
            {
                m_modelComponentMask |= ModelComponent.VFXPlayer;
            }

            m_sfxPlayer = CachedMonoBehaviour.GetComponent<SFXPlayer>(m_owner);
            if (m_sfxPlayer != null)
            {
                m_modelComponentMask |= ModelComponent.SFXPlayer;
            }

            var anim = UnityUtils.GetComponentInChildren_IgnoreActiveStatus<Animation>(m_owner);
            if (anim != null)
            {
                anim.cullingType = AnimationCullingType.AlwaysAnimate;
                m_ownerAnimPlayer = new AnimationPlayer();
                m_ownerAnimPlayer.Initialize(anim);
            }
        }

        /// <summary>
        /// Gets components again from the new owner: the collider and dispatcher are required
        /// (added if missing) only when the first model had them, and the VFX player is stopped,
        /// replaced and rebound.
        /// </summary>
        protected virtual void PostResetComponent()
        {
            var owner = m_owner;
            m_shadow = null;

            m_ownerModelInfoCache = CachedMonoBehaviour.GetComponent<ModelInfoCache>(owner);

            m_collider = null;
            if ((m_modelComponentMask & ModelComponent.Collider) != 0)
            {
                m_collider = UnityUtils.RequireComponent<CharacterController>(owner.gameObject);
                m_collider.enabled = m_colliderEnable;
            }
            else
            {
                m_collider = null;
            }

            m_animEventDispatcher = null;
            if ((m_modelComponentMask & ModelComponent.AnimEventDispatcher) != 0)
            {
                m_animEventDispatcher = CachedMonoBehaviour.Require<AnimEventDispatcher>(m_owner.gameObject);
                m_animEventDispatcher.target = null;
            }

            if (m_vfxPlayer != null)
            {
                m_vfxPlayer.StopAllBinded();
                m_vfxPlayer = null;
            }

            m_vfxPlayer = null;
            if ((m_modelComponentMask & ModelComponent.VFXPlayer) != 0)
            {
                m_vfxPlayer = UnityUtils.RequireComponent<VFXPlayer>(m_owner.gameObject);
                m_vfxPlayer.Rebind();
            }
        }
        
        /// <summary>
        /// Refreshes the material FSM and has the shadow rebuild its sub-models from the root
        /// ModelInfoCache; it runs after a model switch and through ForceRefleshEquipVisuals.
        /// </summary>
        protected virtual void RefleshEquipVisuals()
        {
            if(mfsm != null)
            {
                mfsm.Refresh();
            }

            if (m_shadow != null)
            {
                m_shadow.ReflashSubModels(GetRootModelInfoCache());
            }
        }

        /// <summary>
        /// Returns null when the model has no Animation component in its children, inactive
        /// children included.
        /// </summary>
        protected static AnimationPlayer CreateAnimPlayer(Transform model)
        {
            AnimationPlayer ap = null;
            var anim = UnityUtils.GetComponentInChildren_IgnoreActiveStatus<Animation>(model);
            if (anim != null)
            {
                ap = new AnimationPlayer();
                ap.Initialize(anim);
            }
            return ap;
        }

        /// <summary>
        /// Builds the player on the new model and passes the old player's current state, playing
        /// flag and tags to PlayFrom, so the animation continues across the swap. With no old
        /// player, the idle clip starts looping. Exceptions are logged so the rest of the switch
        /// goes on.
        /// </summary>
        protected virtual void PreResetComponent(Transform newModel)
        {
            var oldAnimPlayer = CreateAnimPlayer(newModel);
            try
            {
                if (oldAnimPlayer != null)
                {
                    if (m_ownerAnimPlayer != null)
                    {
                        bool wasPlaying;
                        int tags;
                        var nowState = m_ownerAnimPlayer.GetCurrentPlayingAnimationState(out wasPlaying, out tags);
                        oldAnimPlayer.PlayFrom(nowState, wasPlaying, tags, Default_OwnerIdle);
                    }
                    else
                    {
                        oldAnimPlayer.Play(Default_OwnerIdle, UnityEngine.WrapMode.Loop, 0.1f, 1f, false, 0f, 0);
                    }
                }
                m_ownerAnimPlayer = oldAnimPlayer;
                if (m_vfxPlayer != null)
                {
                    m_vfxPlayer.StopAllBinded();
                    m_vfxPlayer = null;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public bool GenericLoadMainBody(EquipInfo e, string path)
        {
            // Each call on a dirty slot uses up one dirty count, because the finally runs on every
            // return path; a clean slot returns false. A load starts only with a nonzero id, a
            // plugin, a loader and a non-empty path; otherwise the count is used up and the
            // current model stays.
            if (e.dirty > 0)
            {
                try
                {
                    if (e.id != 0 && m_plugin != null && LoadModeCallback != null && string.IsNullOrEmpty(path) == false)
                    {
                        if (GetLoadModelRealPathCallback != null)
                        {
                            var loadingPath = GetLoadModelRealPathCallback(path, m_enablePlaceholder, GetEquipModelLOD(e));
                            // Skips the load when the resolved path is already the applied
                            // resource; the finally still uses up the dirty count.
                            if(loadingPath == e.res)
                            {
                                return true; // 没有数据更新,直接返回
                            }
                        }

                        // The captured id ties the callback to this request. Any newer request or
                        // reset changes e.asyncId, and the callback then unloads the stale model.
                        var pendingAsyncId = GenAsyncId();
                        e.asyncId = pendingAsyncId;
                        var rh = LoadModeCallback(path, m_enablePlaceholder, GetEquipModelLOD(e), (ResHolder newModel) =>
                        {
                            if (e.asyncId == pendingAsyncId)
                            {
                                e.asyncId = 0;
                                e.asyncReqGUID = 0;
                                // res and lod come from the loaded ResHolder, so later path checks
                                // compare against what actually loaded.
                                e.res = newModel.prefabPath;
                                e.lod = newModel.lod;
                                Transform newModelTrans = newModel;
                                // A null transform clears the pending state but keeps the current
                                // model.
                                if (newModelTrans != null)
                                {
                                    try
                                    {
                                        DoModelSwitch(e, newModelTrans);
                                    }
                                    catch (Exception exc)
                                    {
                                        Debug.LogException(exc);
                                    }
                                } 
                            }
                            else
                            {
                                PrefabLoader.Unload(ref newModel);
                            }
                        }, m_assetUsageScopeMask);
                        
                        // Cancels any earlier request for this slot and then stores the handle of
                        // the new one.
                        AssetLoader.CancelAsyncLoading(ref e.asyncReqGUID);
                        e.asyncReqGUID = rh.asyncGUID;
                        return true;
                    }
                }
                finally
                {
                    --e.dirty;
                }
            }
            return false;
        }
        
        public void ForceRefleshEquipVisuals()
        {
            RefleshEquipVisuals();
        }

        /// <summary>
        /// Resets every ModelInfoCache under the root, inactive children included; does nothing for
        /// a null skin or root.
        /// </summary>
        public static void ResetModelVFX(EntitySkin skin)
        {
            if(skin != null && skin.root != null)
            {
                using(var comps = GlobalBuffer<ModelInfoCache>.Get())
                {
                    CachedMonoBehaviour.GetComponentsInChildren<ModelInfoCache>(comps, skin.root.gameObject, true);
                    if(comps != null && comps.Count > 0)
                    { 
                        for(int i = 0; i < comps.Count; ++i)
                        { 
                            comps[i].Reset();
                        }
                    } 
                }
            }
        } 

        /// <summary>
        /// Registers the callback only while something is loading, and returns false otherwise. A
        /// second registration replaces the first and writes a log line; the callback later
        /// receives m_loadingEventId.
        /// </summary>
        public bool SetCurrentLoadingFinishCallback(Action<uint> action)
        {
            if (IsLoading())
            {
                if (m_onCurrentLoadingFinish != null && action != null)
                {
                    LogFile.Instance.Log("EntitySkin CurrentLoadingFinish callback has been overwrited.");
                }
                m_onCurrentLoadingFinish = action;
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Derives the shadow footprint from the collider, with defaults when there is none.
        /// Example: radius 2 clamps to a girth of 1.5; height 2 gives 2 × 0.05 = 0.1, inside 0.07
        /// to 0.15, so the hover height is 0.1.
        /// </summary>
        public void UpdateShadowSize()
        {
            if (m_shadow != null)
            {
                var radius = m_collider != null ? m_collider.radius : 1f;
                m_shadow.fsGirth = Mathf.Clamp(radius, 0.8f, 1.5f);

                var height = Mathf.Clamp((m_collider != null ? m_collider.height : 1.5f) * 0.05f, 0.07f, 0.15f);
                m_shadow.fsHoverHeight = height;
            }
        }
        
        /// <summary>
        /// The radius is floored at 0.5 (Clamp uses the radius as its own upper bound) and then
        /// scaled by the root's world x scale. Example: radius 0.3 with lossy scale 2 gives 1.0.
        /// </summary>
        public float GetScaledBodyRadius()
        {
            var radius = m_collider != null ? m_collider.radius : 1f;
            var localRadius = Mathf.Clamp(radius, 0.5f, radius);
            return localRadius * root.lossyScale.x;
        }
        /// <summary>
        /// Same floor of 0.5 without scaling; 1 when there is no collider.
        /// </summary>
        public float GetBodyRadius()
        {
            var radius = m_collider != null ? m_collider.radius : 1f;
            var localRadius = Mathf.Clamp(radius, 0.5f, radius);
            return localRadius;
        }

        /// <summary>
        /// Height floored at 0.5; 1 when there is no collider.
        /// </summary>
        public float GetBodyHeight()
        {
            var height = m_collider != null ? m_collider.height : 1f;
            var localHeight = Mathf.Clamp(height, 0.5f, height);
            return localHeight;
        }


        public bool ColliderCompare(Collider c)
        {
            // Null never matches, even when there is no collider.
            return c  != null && c == m_collider;
        }

        /// <summary>
        /// Without a collider, the request is dropped and not stored for the next model.
        /// </summary>
        public void EnableCollider(bool enable = true)
        {
            if (m_collider != null)
            {
                m_collider.enabled = enable; 
                m_colliderEnable   = enable;
            }
        }

        public void SyncPositionNormal(Vector3 position, Vector3 groundNormal)
        {
            // Position and normal are applied only while a root exists.
            if (root != null)
            {
                root.position = position;
                m_groundNormal = groundNormal;
            }
        }

        /// <summary>
        /// Virtual so subclasses can supply a different root cache; RefleshEquipVisuals passes it
        /// to the shadow.
        /// </summary>
        public virtual ModelInfoCache GetRootModelInfoCache()
        {
            return m_ownerModelInfoCache;
        }

        public ModelInfoCache GetOwnerModelInfoCache()
        {
            return m_ownerModelInfoCache; 
        }

        /// <summary>
        /// Returns a new list on each call: empty when the model has no ModelInfoCache, otherwise
        /// filled by FillSubsTo.
        /// </summary>
        public virtual List<BaseMaterialsCache> GetMaterialsCache()
        {
            var rst = new List<BaseMaterialsCache>(m_ownerModelInfoCache != null ? 1 : 0);
            if (m_ownerModelInfoCache != null)
            {
                m_ownerModelInfoCache.FillSubsTo(ref rst);
            }
            return rst;
        }

        protected virtual void OnInitializeMaterialFSM()
        {  
            // Replaces m_mfsm with the hook's result.
            if(EntitySkin.ImpCtorHook != null)
            {
                m_mfsm = EntitySkin.ImpCtorHook(this);
            }
        }
    }
}
