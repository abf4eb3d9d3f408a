/*
 * Shared record for one asset, loaded or loading, counted by its AssetHandle holders. The count
 * starts at 1 and each handle adds one. When Release or ReleaseMT brings it to 0, any pending load
 * is cancelled through AssetBundleManager and the object is unloaded. Async callbacks queue by
 * request id until FinishAsyncCallbacks runs them once. Collectable tells a cache whether the item
 * may be dropped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxriNix.ArcReactor
{
    using SolriTra;
    using Common;

    internal class AssetItem
    {
        /// <summary>
        /// Starts at 1 for the creator's own reference; AddRef, Release and ReleaseMT change it
        /// under syncRoot.
        /// </summary>
        internal int refCount = 1;
        internal int lastTouchTime;
        /// <summary>
        /// Non-zero while a load is pending with AssetBundleManager; Cancel and ReleaseMT reset it
        /// to 0.
        /// </summary>
        internal uint asyncId;
        internal bool ready;
        internal AssetObject asset;
        internal AssetTag tag;
        internal string fullName = string.Empty;
        internal List<CallbackInfo> asyncCallbacks;
        internal string stackInfo;
        private readonly object syncRoot = new object();

        internal AssetItem(AssetObject _asset, AssetTag _tag) {
            Touch();
            asset = _asset;
            tag = _tag;
        }

        /// <summary>
        /// asyncId is cleared before CancelLoading, so a second call does nothing. If the manager
        /// singleton is not valid, the id is dropped without cancelling.
        /// </summary>
        internal void Cancel() {
            if (asyncId != 0) {
                var id = asyncId;
                asyncId = 0;
                if (Singleton<AssetBundleManager>.valid) {
                    Singleton<AssetBundleManager>.sharedInstance.CancelLoading(id);
                }
            }
        }

        /// <summary>
        /// Removes only the first callback with this id; id 0 is ignored.
        /// </summary>
        internal void RemoveReq(uint reqId) {
            var callbacks = asyncCallbacks;
            if (reqId > 0 && callbacks != null) {
                for (int i = 0; i < callbacks.Count; i++) {
                    if (callbacks[i].id == reqId) {
                        callbacks.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The null check runs now on the calling thread; the removal itself is deferred to
        /// UnityThreadHelper.Dispatcher.
        /// </summary>
        internal void RemoveReqMT(uint reqId) {
            if(reqId > 0 && asyncCallbacks != null) {
                UnityThreadHelper.Dispatcher.Dispatch(() => {
                    RemoveReq(reqId);
                });
            }
        }

        internal void Touch() {
            lastTouchTime = Utils.GetSystemTicksMS();
        }

        internal void AddRef() {
            lock (syncRoot) {
                ++refCount;
            }
        }

        /// <summary>
        /// Cancel and the unload both run inside the lock on the calling thread.
        /// </summary>
        internal int Release() {
            lock (syncRoot) {
                if (--refCount == 0) {
                    Cancel();

                    if (asset != null) {
                        UnloadAsset(ref asset, tag);
                        asset = null;
                    }
                }

                return refCount;
            }
        }

        /// <summary>
        /// Clears asset and asyncId under the lock, then hands the captured values to the
        /// dispatcher. The cancellation and unload run later, and the item already looks empty
        /// meanwhile.
        /// </summary>
        internal int ReleaseMT() {
            lock (syncRoot) {
                if (--refCount == 0) {
                    var _asset = asset;
                    var _tag = tag;
                    var _asyncId = asyncId;
                    asset = null;
                    asyncId = 0;

                    UnityThreadHelper.Dispatcher.Dispatch(() => {
                        if (_asyncId != 0 && Singleton<AssetBundleManager>.valid) {
                            Singleton<AssetBundleManager>.sharedInstance.CancelLoading(_asyncId);
                        }

                        UnloadAsset(ref _asset, _tag);
                    });
                }

                return refCount;
            }
        }

        /// <summary>
        /// Returns Pass when the item holds neither an asset nor a pending load, or when its count
        /// is 1 or less; null gives Bypass. With the initial count of 1 and one AddRef per handle,
        /// a count of 1 means no handle was added. Example: count 3 with a loaded asset gives
        /// DontDestroyNow combined with TimeoutCheckFirst.
        /// </summary>
        internal static DataCacheCollectableFlag Collectable(AssetItem item) {
            if(item != null) {
                if((item.asset == null && item.asyncId == 0) || item.refCount <= 1)
                    return DataCacheCollectableFlag.Pass;
                return 
                    DataCacheCollectableFlag.DontDestroyNow | DataCacheCollectableFlag.TimeoutCheckFirst;
            }
            return DataCacheCollectableFlag.Bypass;
        }

        internal struct CallbackInfo
        {
            internal Action<uint, AssetObject> func;
            internal uint id;

            internal CallbackInfo(uint id, Action<uint, AssetObject> f) {
                func = f; this.id = id;
            }
        }

        /// <summary>
        /// Null callbacks are ignored. The list is created on first use and set back to null by
        /// FinishAsyncCallbacks.
        /// </summary>
        internal void AddAsyncCallback(uint id, Action<uint, AssetObject> callback) {
            if(callback != null) {
                asyncCallbacks = asyncCallbacks ?? new List<CallbackInfo>();
                asyncCallbacks.Add(new CallbackInfo(id, callback));
            }
        }

        /// <summary>
        /// Runs over a copy, so callbacks may add or remove entries. The list is set to null
        /// afterwards, even on error, so anything added during the run is dropped. Each callback's
        /// exception is logged and the rest still run.
        /// </summary>
        internal void FinishAsyncCallbacks() {
            if (asyncCallbacks != null) {
                try {
                    var list = asyncCallbacks.ToArray();
                    for (int i = 0; i < list.Length; i++) {
                        try {
                            var info = list[i];
                            info.func(info.id, asset);
                        }
                        catch (Exception e) {
                            LogFile.Instance.LogException(e);
                        }
                    }
                }
                finally {
                    asyncCallbacks = null;
                }
            }
        }


        /// <summary>
        /// Skips null objects and game objects. With the Texture tag and a Material object, the
        /// material's main and alpha textures are unloaded before the material itself. Errors are
        /// logged, and the caller's reference is set to null in every case.
        /// </summary>
        internal static void UnloadAsset(ref AssetObject asset, AssetTag tag = AssetTag.None) {
            try {
                if (asset != null && asset.obj != null && !asset.isGameObject) {
                    if (tag == AssetTag.Texture) {
                        var mtl = asset.obj as Material;
                        if (mtl != null) {
                            if (mtl.HasProperty(ShaderCache.PropId_MainTex)) {
                                var tex = mtl.GetTexture(ShaderCache.PropId_MainTex);
                                if (tex != null) {
                                    Resources.UnloadAsset(tex);
                                }
                            }
                            if (mtl.HasProperty(ShaderCache.PropId_MainAlphaTex)) {
                                var tex = mtl.GetTexture(ShaderCache.PropId_MainAlphaTex);
                                if (tex != null) {
                                    Resources.UnloadAsset(tex);
                                }
                            }
                        }
                    }

                    Resources.UnloadAsset(asset.obj);
                }
            }
            catch (Exception e) {
                LogFile.Instance.LogException(e);
            }
            finally {
                asset = null;
            }
        }
    }
}
