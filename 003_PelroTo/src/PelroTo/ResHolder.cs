/*
 * ResHolder bundles a loaded GameObject with its prefab path, LOD levels and async request id, and
 * converts implicitly to Transform, GameObject or bool. PrefabLoader is a static layer over
 * AssetLoader and the scene SpawnPool. It rewrites prefab paths through an optional replacement
 * pair and loads prefabs either synchronously or asynchronously, retrying with AssetLoader's
 * fallback path hook when a load fails. It returns instances to the pool by despawning them and
 * exposes sweeping, clearing and preloading of that pool.
 */
using System;
using UnityEngine;
using IxriNix.Base;
using SolriTra;
using System.Collections.Generic;
using Common;

namespace PelroTo
{
    /// <summary>
    /// A struct, so holders are copied by value. Unload(ref ResHolder) is what clears go in the
    /// caller's copy.
    /// </summary>
    public struct ResHolder
    {
        public GameObject   go;
        public string       prefabPath;
        public ModelLODLevel  lod;
        public ModelLODLevel userLod;
        public bool         async;
        public uint         asyncGUID;

        /// <summary>
        /// Returns whichever level has the larger underlying integer.
        /// </summary>
        public static ModelLODLevel GetLower(ModelLODLevel a, ModelLODLevel b)
        {
            return (ModelLODLevel)Math.Max((int)a, (int)b);
        }

        public static implicit operator Transform(ResHolder _this)
        {
            // Uses Unity's object truth test, so a destroyed GameObject converts to null.
            return _this.go ? _this.go.transform : null;
        }

        public static implicit operator GameObject(ResHolder _this)
        {
            return _this.go;
        }

        /// <summary>
        /// Unity's overloaded != treats a destroyed GameObject as null, so such a holder counts as
        /// false.
        /// </summary>
        public static implicit operator bool(ResHolder _this)
        {
            return _this.go != null;
        }

        public bool IsNull()
        {
            return go == null;
        }

        /// <summary>
        /// userLod always starts at ModelLODLevel.Default.
        /// </summary>
        public ResHolder( ModelLODLevel lod, GameObject go = null, string prefabPath = null, bool async = false, uint asyncGUID = 0)
        {
            this.lod = lod;
            this.go  = go;
            this.prefabPath = prefabPath;
            this.userLod = ModelLODLevel.Default;
            this.async   = async;
            this.asyncGUID = asyncGUID;
        }
    }

    public static class PrefabLoader
    {
        /// <summary>
        /// Filled by the static constructor. The pool getter fetches it again if it is still null,
        /// but PreloadPrefab reads this field directly.
        /// </summary>
        private static SpawnPool    _Pool                = null;
        private static string       _ReplacementDestPath = string.Empty;
        private static string       _ReplacementSrcPath  = string.Empty;

        /// <summary>
        /// Usage scopes that preloads give their pool entries (the assetUsageScopeMask argument of
        /// PreloadPrefab); AssetsPreload pins view assets, which carry the default scope.
        /// </summary>
        public static class UpdatePoolType
        {
            public const int View = (int)UserAssetUsageScopeMask.Default;
        }

        static PrefabLoader()
        {
            _Pool = GameObjectPool.sharedInstance.GetPool( PoolName.Scene );
        }

        public static SpawnPool pool
        {
            get
            {
                if(_Pool == null)
                    _Pool = GameObjectPool.sharedInstance.GetPool( PoolName.Scene );
                return _Pool;
            }
        }

        public delegate void PostLoadModelInit(Transform model);
			    
        /// <summary>
        /// Null arguments become empty strings, and the destination is kept only when a source is
        /// given. Calling this with no arguments turns replacement off.
        /// </summary>
        public static void SetReplacementPath(string src = null, string dst = null)
        {
            src = src ?? string.Empty;
            dst = dst ?? string.Empty;
            _ReplacementSrcPath  = src;
            _ReplacementDestPath = string.IsNullOrEmpty(src) == false ? dst : string.Empty;
        }

        public static KeyValuePair<string, string> GetReplacementPathPair()
        {
            return new KeyValuePair<string, string>(_ReplacementSrcPath, _ReplacementDestPath);
        }
        
        /// <summary>
        /// Replaces only the first occurrence of the source text, and only keeps the result when
        /// AssetLoader finds an asset at the rewritten path. For example, with source "/High/" and
        /// destination "/Low/", "a/High/b" becomes "a/Low/b" if that prefab exists. Otherwise the
        /// path is returned unchanged.
        /// </summary>
        public static string GetReplacementPath(string prefabPath)
        {
            if(string.IsNullOrEmpty(_ReplacementSrcPath) == false)
            {
                int pos = prefabPath.IndexOf( _ReplacementSrcPath );
                if (pos >= 0)
                {
                    var sb = StringUtils.newStringBuilder;
                    sb.Append(prefabPath, 0, pos);
                    sb.Append( _ReplacementDestPath );
                    int begin = (pos + _ReplacementSrcPath.Length);
                    sb.Append(prefabPath, begin, prefabPath.Length - begin);

                    var variant = sb.ToString();
                    var bOutsideAssetsFolder = false;
                    if ( AssetLoader.ExistsWithVariant(variant, typeof(GameObject), ref bOutsideAssetsFolder) )
                    {
                        prefabPath = variant;
                    }
                }
            }
            return prefabPath;
        }

        /// <summary>
        /// The path is rewritten first, then a pooled async load is requested. The returned holder
        /// carries the request id and has async set. The callback gets a fresh holder built when
        /// the load completes, copying lod, async and asyncGUID from the captured syncRet at that
        /// moment. With no callback, the loaded instance goes straight back to the pool.
        /// </summary>
        public static ResHolder LoadModelFromFileAsync(  string                         prefabPath, 
                                                        Action<ResHolder>              asyncCallback, 
                                                        AssetLoadOption                option = AssetLoadOption.InstantiatePrefab,
                                                        int assetUsageScopeMask = 0)
        {
            uint newAsyncGUID = 0;

            prefabPath = GetReplacementPath(prefabPath);

            var syncRet = new ResHolder(ModelLODLevel.Default, null, string.Empty);

            AssetLoader.LoadPrefabFromPoolAsync(prefabPath,
                                                (o) =>
                                                {      
                                                    if(asyncCallback != null)
                                                    {
                                                        try
                                                        {
                                                            syncRet = new ResHolder(syncRet.lod, o ? o.gameObject : null, prefabPath, syncRet.async, syncRet.asyncGUID);
                                                            asyncCallback(syncRet);
                                                        }
                                                        catch(System.Exception e)
                                                        {
                                                            LogFile.Instance.LogException(e);
                                                            
                                                        }
                                                        
                                                    }
                                                    else
                                                        Unload(ref o);
                                                },
                                                pool,
                                                out newAsyncGUID,
                                                option,
                                                AssetLoadFlag.StrongReferences,
                                                assetUsageScopeMask);

            syncRet.asyncGUID = newAsyncGUID;

            // A request id of 0 means no async request was started. The fallback hook then
            // supplies another path, and the method recurses with scope mask 0. Recursion stops
            // when the hook returns an empty or unchanged path.
            if (newAsyncGUID == 0)
            {
                if (AssetLoader.GetFallbackResourcePathHookFunc != null)
                {
                    string originalAssetPath = prefabPath;
                    prefabPath = AssetLoader.GetFallbackResourcePathHookFunc(prefabPath);
                    if (string.IsNullOrEmpty(prefabPath) == false && originalAssetPath != prefabPath)
                    {
                        syncRet = LoadModelFromFileAsync(prefabPath, asyncCallback, option, 0);
                    }
                }
            }
            else
            {
                syncRet.async = true;
            }

            return syncRet;
        }

        /// <summary>
        /// Makes at most two attempts, first the replaced path and then the fallback hook's path,
        /// which is not run through GetReplacementPath again. The returned prefabPath is the last
        /// path tried, even when both attempts fail.
        /// </summary>
        public static ResHolder LoadModelFromFile(string prefabPath, int assetUsageScopeMask = 0)
        {
            Transform ret = null;
            prefabPath = GetReplacementPath(prefabPath);
            for (int i = 0; i < 2 && ret == null; ++i)
            {
                ret = AssetLoader.LoadPrefabFromPool(prefabPath, pool, AssetLoadFlag.StrongReferences, assetUsageScopeMask);
                if (ret == null && AssetLoader.GetFallbackResourcePathHookFunc != null)
                {
                    prefabPath = AssetLoader.GetFallbackResourcePathHookFunc(prefabPath);
                    if (string.IsNullOrEmpty(prefabPath))
                    {
                        break;
                    }
                }
            }            
            return new ResHolder(ModelLODLevel.Default, ret ? ret.gameObject : null, prefabPath);
        }

        public static bool ExistsInPool(string prefabPath)
        {
            return AssetLoader.IsInPool(GetReplacementPath(prefabPath), pool);
        }

        /// <summary>
        /// Only the root object's layer is set, not its children's. Each ModelComponent flag adds
        /// its component if missing, and the CharacterController is also enabled.
        /// </summary>
        public static void InitCommonWithLayer(Transform model, int layer, ModelComponent component = ModelComponent.Default)
        {
            model.gameObject.layer = layer;
            {
                var entityScript = model.gameObject;
                if ((component & ModelComponent.Collider) != 0)
                {
                    var collider = UnityUtils.RequireComponent<CharacterController>(entityScript);
                    collider.enabled = true;
                }
                if ((component & ModelComponent.AnimEventDispatcher) != 0)
                {
                    CachedMonoBehaviour.Require<AnimEventDispatcher>(entityScript);
                }
                if ((component & ModelComponent.SFXPlayer) != 0)
                {
                    CachedMonoBehaviour.Require<SFXPlayer>(entityScript);
                }
                if ((component & ModelComponent.VFXPlayer) != 0)
                {
                    UnityUtils.RequireComponent<VFXPlayer>(entityScript);
                }
            }
        }

        public static void Release(Transform trans)
        {
            Unload(ref trans);
        }

        /// <summary>
        /// Despawns through the Transform overload, then clears go in the caller's holder.
        /// </summary>
        public static void Unload(ref ResHolder rh)
        {
            Transform rawTrans = rh;
            Unload(ref rawTrans);
            rh.go = null;
        }

        /// <summary>
        /// The instance is moved under the pool's group before Despawn. If there is no pool, only
        /// the caller's reference is cleared and the object is left where it is.
        /// </summary>
        public static void Unload(ref Transform trans)
        {
            if (trans != null)
            {
                if (pool != null)
                {
                    if (trans.parent != pool.group)
                    {
                        trans.parent = pool.group;
                    }

                    pool.Despawn(trans);
                }
               
                trans = null;
            }
        }

        public static void Sweep(bool force = false, bool includeImmortals = false)
        {
            AssetLoader.SweepPool(pool, force, includeImmortals);
        }

        public static void ClearPoolWithAssetUsageScopeMask(int assetUsageScopeMask, bool includeImmortals)
        {
            AssetLoader.ClearPoolWithAssetUsageScopeMask(pool, assetUsageScopeMask, includeImmortals);
        }

        public static void ClearPool(bool all = false)
        {
            AssetLoader.ClearPool(pool, all);
        }

        public static void ResetPoolGeneration()
        {
            AssetLoader.ResetPoolGeneration(pool);
        }
        

        public static void TrimUnusedPrefabPools()
        {
            // Passes null to TrimUnusedPools and logs the count it returns.
            int num = pool.TrimUnusedPools(null);
            LogFile.Instance.Log("GameAssetsLoader.TrimUnusedPrefabPools: {0}", num);
        }

        /// <summary>
        /// Does nothing when the path is empty or _Pool is null. A preloaded instance is despawned
        /// right away, so it stays available in the pool.
        /// </summary>
        public static void PreloadPrefab( string prefabPath
                                        , bool async = false
                                        , Action<SpawnPool, string> poolSetting = null
                                        , int assetUsageScopeMask = 0)
        {
            if (string.IsNullOrEmpty(prefabPath) == false
               && _Pool != null)
            {
                Transform preloadModel = AssetLoader.PreloadPrefab( prefabPath
                                                                  , _Pool
                                                                  , async
                                                                  , poolSetting
                                                                  , AssetLoadFlag.StrongReferences
                                                                  , assetUsageScopeMask);
                if (preloadModel != null)
                {
                    _Pool.Despawn( preloadModel );
                }
            }
        }
    }
}
