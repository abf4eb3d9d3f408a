/*
 * Holds the pooled request records and the shared bank that queue asynchronous loads and hand out
 * their results step by step from a per-frame tick. Prefab requests are grouped into one
 * LoadReqQueue per file path. The first request for a path leads the real load, whose completion
 * marks the queue ready with the loaded object. LoadReqQueueBank.Tick then instantiates for the
 * head request and, on a later pass, fires that request's callback. Plain resource loads are
 * ResLoadReq entries polled by the same Tick, which fires at most one prefab callback per call and
 * skips resource polling when it does.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common;
using SolriTra;
using IxriNix.ArcReactor.Internal;
using UnityEngine;

using Object = UnityEngine.Object;

namespace IxriNix.ArcReactor
{
    /// <summary>
    /// 资源加载器.
    /// </summary>
    public static partial class AssetLoaderEx
    {
        /// <summary>
        /// Bounds the backward extension search: the dot must lie within this many characters
        /// before the last character, which leaves room for a two-part extension such as
        /// ".mesh.asset".
        /// </summary>
        public const int MaxExtLength = 11;
        public const string PrefabExt = ".prefab";
        /// <summary>
        /// Relative names get ResourcesRoot prepended before a bundle lookup, and the prefix is
        /// stripped again for Resources.Load; paths starting with DefaultRoot skip the bundle
        /// lookup entirely.
        /// </summary>
        public const string AssetsRoot = "Assets/";
        public const string DefaultRoot = "Default/";
        public const string ResourcesRoot = "Assets/Resources/";

        /// <summary>
        /// Result of path resolution: fullPath has an extension (empty when none could be chosen),
        /// fullPathWithoutExt lacks it, and type is what to load. Both builders come from
        /// StringUtils' pool and go back in Dispose, so callers hold this in a using block.
        /// </summary>
        private struct LoadParams : IDisposable
        {
            public StringBuilder fullPath;
            public StringBuilder fullPathWithoutExt;
            public Type type;

            /// <summary>
            /// Builds the "path:TypeName" string reported as the fixed file path, e.g.
            /// "Assets/Resources/ui/panel.prefab:GameObject" once the bundle prefix was added, or
            /// "ui/panel.prefab:GameObject" if it was not.
            /// </summary>
            public string GetFullAssetPath()
            {
                StringBuilder sb = StringUtils.newStringBuilder;
                StringHack.StringBuilder_Append(sb, fullPath);
                sb.Append(':');
                sb.Append(type.Name);
                return sb.ToString();
            }

            public void Dispose()
            {
                StringUtils.FreeStringBuilder(fullPath);
                StringUtils.FreeStringBuilder(fullPathWithoutExt);
            }
        }

        /// <summary>
        /// 请求载入.
        /// </summary>
        private class LoadReq : BaseLoadReq
        {
            /// <summary>
            /// One caller's pooled prefab request. It sits in its path's LoadReqQueue, is found by
            /// reqGUID through the bank's lookup, and returns to SimplePool once delivered,
            /// cancelled or cleared.
            /// </summary>
            public string filePath = string.Empty;
            public LoadReqQueue parent;
            public uint reqGUID;
            /// <summary>
            /// hasResult marks that the instantiation step has run, even when it produced null, so
            /// the next queue tick delivers the callback instead of instantiating again.
            /// </summary>
            public Transform result;
            public bool hasResult;
            public Action<Transform> asyncCallback;
            public SpawnPool pool;
            public AssetLoadOption option;
            public int assetUsageScopeMask;

            /// <summary>
            /// Private so instances come only from the pool via New and go back via Delete.
            /// </summary>
            private LoadReq()
            {
            }

            /// <summary>
            /// Run by the pool each time a request is handed out, so a reused object starts from
            /// reset fields whatever its previous user left.
            /// </summary>
            protected override void _Ctor()
            {
                base._Ctor();
                parent = null;
                reqGUID = 0;
                result = null;
                hasResult = false;
                filePath = string.Empty;
                asyncCallback = null;
                pool = null;
                option = AssetLoadOption.None;
                assetUsageScopeMask = 0;
            }

            protected override void _Dtor()
            {
                parent = null;
                reqGUID = 0;
                // An instance still held here was never handed to a callback (none was set, or it
                // threw), so it goes back to the spawn pool instead of staying in the scene.
                if (result != null)
                {
                    if (pool != null)
                    {
                        pool.Despawn(result);
                    }
                    result = null;
                }
                hasResult = false;
                filePath = string.Empty;
                asyncCallback = null;
                pool = null;
                base._Dtor();
            }

            /// <summary>
            /// Installs the pool hooks before the first New, so Allocate and Free run _Ctor and
            /// _Dtor on reused objects.
            /// </summary>
            static LoadReq()
            {
                SimplePool<LoadReq>.CtorFunc = (d) => d._Ctor();
                SimplePool<LoadReq>.DtorFunc = (d) => d._Dtor();
                SimplePool<LoadReq>.CreateInstance = () => new LoadReq();
            }

            public static LoadReq New()
            {
                return SimplePool<LoadReq>.sharedInstance.Allocate();
            }

            public static void Delete(ref LoadReq self)
            {
                SimplePool<LoadReq>.sharedInstance.Free(ref self);
            }
        }

        /// <summary>
        /// 请求载入.
        /// </summary>
        private class ResLoadReq : BaseLoadReq
        {
            public string filePath = string.Empty;
            /// <summary>
            /// Null when no Resources load was started; the bank's Tick then treats the task as
            /// finished at once and calls back with null.
            /// </summary>
            public ResourceRequest asyncLoader;
            public uint asyncId; // 避免跟内部BundleManager的ID冲突
            public Type loadType;
            public Action<AssetObject> asyncCallback;
            /// <summary>
            /// Set by CancelResLoadTask; the task is then dropped and freed on a later Tick without
            /// its callback.
            /// </summary>
            public bool canceled;

            private ResLoadReq()
            {
            }

            protected override void _Ctor()
            {
                base._Ctor();
                asyncLoader = null;
                asyncId = 0;
                filePath = string.Empty;
                loadType = null;
                asyncCallback = null;
                canceled = false;
            }

            protected override void _Dtor()
            {
                asyncLoader = null;
                filePath = string.Empty;
                loadType = null;
                asyncCallback = null;
                base._Dtor();
            }

            static ResLoadReq()
            {
                SimplePool<ResLoadReq>.CtorFunc = (d) => d._Ctor();
                SimplePool<ResLoadReq>.DtorFunc = (d) => d._Dtor();
                SimplePool<ResLoadReq>.CreateInstance = () => new ResLoadReq();
            }

            public static ResLoadReq New()
            {
                return SimplePool<ResLoadReq>.sharedInstance.Allocate();
            }

            public static void Delete(ref ResLoadReq self)
            {
                SimplePool<ResLoadReq>.sharedInstance.Free(ref self);
            }
        }

        /// <summary>
        /// 请求载入队列.
        /// </summary>
        private class LoadReqQueue
        {
            /// <summary>
            /// All requests for one prefab path, served strictly from the head of reqQueue, sharing
            /// the single object loaded by the leader.
            /// </summary>
            public string filePath = string.Empty;
            public List<LoadReq> reqQueue = new List<LoadReq>();
            public string variant = string.Empty;
            public LoadReqQueueBank bank;
            public AssetObject loadedObj;
            /// <summary>
            /// Pool entry locked by _AsyncEndCall when the prefab was already pooled;
            /// UnrefPrefabValue releases that lock.
            /// </summary>
            public PrefabsDictValue prefabRef;
            /// <summary>
            /// Stays false until the underlying load has ended, with or without an object; until
            /// then Tick leaves the queue alone.
            /// </summary>
            public bool ready;
            public uint internalAsyncGUID;

            /// <summary>
            /// Advances only the head request and needs two calls to finish it. The first
            /// instantiates from loadedObj and returns false. The second removes the request, runs
            /// its callback and returns true. The bank uses that true to limit callbacks to one per
            /// call.
            /// </summary>
            public bool Tick(bool asyncFlag)
            {
                if (!ready)
                {
                    return false;
                }
                List<LoadReq> loadReqs = reqQueue;
                if (loadReqs.Count > 0)
                {
                    LoadReq loadReq = loadReqs[0];
                    // Gate from BaseLoadReq; while it refuses, the whole queue waits behind its
                    // head.
                    if (!loadReq.ItsTimeToAsyncLoad())
                    {
                        return false;
                    }
                    if (!loadReq.hasResult)
                    {
                        loadReq.hasResult = true;
                        // A preload request ticked in a non-async pass becomes a plain one.
                        // PoolInstantiate then returns an instance instead of only registering a
                        // prefab pool.
                        if (!asyncFlag
                            && loadReq.option == AssetLoadOption.Preload)
                        {
                            loadReq.option = AssetLoadOption.None;
                        }
                        Transform result = null;
                        // loadedObj is null or not a GameObject after a failed load, so the
                        // request ends with a null result. The error is logged only for plain
                        // requests outside silent mode.
                        if (loadedObj != null && loadedObj.isGameObject)
                        {
                            result = PoolInstantiate(
                                loadReq.filePath, loadedObj, loadReq.pool
                                , loadReq.option
                                , loadReq.assetUsageScopeMask
                                , variant
                            );
                        }
                        else if (loadReq.option == AssetLoadOption.None && !AssetLoader.IsSilentMode())
                        {
                            LogFile.Instance.LogError("Load prefab {0} failed! async = {1}", loadReq.filePath, asyncFlag);
                        }
                        loadReq.result = result;
                        return false;
                    }
                    else
                    {
                        loadReqs.RemoveAt(0);

                        // Drops the id so a later CancelReq for it finds nothing.
                        bank.RemoveReq(loadReq.reqGUID);

                        if (loadReq.asyncCallback != null)
                        {
                            try
                            {
                                loadReq.asyncCallback(loadReq.result);
                                // Cleared after a successful callback so Delete does not despawn
                                // the instance the caller now holds. If the callback throws, the
                                // instance stays here and _Dtor returns it to the pool.
                                loadReq.result = null;
                            }
                            catch (Exception e)
                            {
                                LogFile.Instance.LogException(e);
                            }
                        }

                        LoadReq.Delete(ref loadReq);

                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Discards every waiting request without running callbacks, walking backwards so
            /// RemoveAt never shifts an unvisited entry. Instances already produced are despawned
            /// by each request's _Dtor.
            /// </summary>
            internal void Unload()
            {
                for (int i = reqQueue.Count - 1; i >= 0; i--)
                {
                    LoadReq loadReq = reqQueue[i];
                    reqQueue.RemoveAt(i);

                    bank.RemoveReq(loadReq.reqGUID);

                    LoadReq.Delete(ref loadReq);
                }
                UnrefPrefabValue();
            }

            /// <summary>
            /// The reference is cleared after Unlock, so a repeated call does nothing and the lock
            /// is released once.
            /// </summary>
            internal void UnrefPrefabValue()
            {
                if (prefabRef != null)
                {
                    prefabRef.Unlock();
                    prefabRef = null;
                }
            }
        }

        /// <summary>
        /// Shared registry of pending loads. m_reqId2PathLut maps a request id to its path, and
        /// m_path2ReqsLut maps a path to its queue. m_loadReqTickList holds a snapshot of the
        /// queues so entries can be removed from the dictionary while they are processed.
        /// </summary>
        private class LoadReqQueueBank
        {
            public Dictionary<uint, string> m_reqId2PathLut = new Dictionary<uint, string>();
            public Common.Collections.Generic.Dictionary<string, LoadReqQueue> m_path2ReqsLut = new Common.Collections.Generic.Dictionary<string, LoadReqQueue>();
            public List<LoadReqQueue> m_loadReqTickList = new List<LoadReqQueue>();

            /// <summary>
            /// While Tick walks m_resLoadReqList it sets the lock. Tasks pushed meanwhile, for
            /// example by a callback that starts another load, go to the defer list and are merged
            /// at the next unlocked Tick.
            /// </summary>
            public List<ResLoadReq> m_resLoadReqList = new List<ResLoadReq>();
            public List<ResLoadReq> m_resLoadReqDeferList = new List<ResLoadReq>();
            public bool m_resLoadReqListLocked;

            /// <summary>
            /// Allocates a request with a fresh id and appends it to its path's queue. The first
            /// request for a path creates the queue, fixes its variant and sets isLeader, telling
            /// the caller to start the real load. Later requests only join and share that load's
            /// result.
            /// </summary>
            internal LoadReq CreateReq(
                string filePath
                , Action<Transform> asyncCallback, SpawnPool pool, AssetLoadOption option
                , out bool isLeader
                , int assetUsageScopeMask
                , ThreadPriority priority
                , string variant
            )
            {
                var ret = LoadReq.New();
                ret.reqGUID = GenLoadReqId();
                ret.asyncCallback = asyncCallback;
                ret.pool = pool;
                ret.option = option;
                ret.filePath = filePath;
                ret.assetUsageScopeMask = assetUsageScopeMask;
                ret.priority = priority;
                m_reqId2PathLut.Add(ret.reqGUID, filePath);
                LoadReqQueue reqQueue = null;
                if (!m_path2ReqsLut.TryGetValue(filePath, out reqQueue))
                {
                    reqQueue = new LoadReqQueue();
                    reqQueue.filePath = filePath;
                    reqQueue.bank = sharedInstance;
                    reqQueue.variant = variant;
                    m_path2ReqsLut.Add(filePath, reqQueue);
                    isLeader = true;
                }
                else
                {
                    isLeader = false;
                }
                ret.parent = reqQueue;
                reqQueue.reqQueue.Add(ret);
                return ret;
            }

            internal bool RemoveReq(uint reqId)
            {
                return m_reqId2PathLut.Remove(reqId);
            }

            /// <summary>
            /// Cancels each queue's underlying load, then deletes all waiting requests without
            /// their callbacks and empties every lookup. The snapshot list lets queues be unloaded
            /// and removed outside the dictionary iteration.
            /// </summary>
            internal void Clear()
            {
                if (m_path2ReqsLut.Count > 0)
                {
                    // 需要对内部执行协程进行强制终止，避免继续回调
                    var iter = m_path2ReqsLut.Begin();
                    while (iter)
                    {
                        CancelInternalAsyncLoading(ref iter.Value.internalAsyncGUID);
                        m_loadReqTickList.Add(iter.Value);
                        iter.Next();
                    }
                }

                // 可能有挂起的回调, 强制清除
                for (int i = 0; i < m_loadReqTickList.Count; i++)
                {
                    var loadReqQueue = m_loadReqTickList[i];
                    if (loadReqQueue.reqQueue.Count > 0)
                    {
                        loadReqQueue.Unload();
                        m_path2ReqsLut.Remove(loadReqQueue.filePath);
                    }
                }
                m_loadReqTickList.Clear();
                m_path2ReqsLut.Clear();
                m_reqId2PathLut.Clear();
            }

            /// <summary>
            /// Removes one request by id without its callback; returns true only if it was found in
            /// its queue. If it was the last one, the queue's underlying load is cancelled, the
            /// queue dropped and its pool lock released.
            /// </summary>
            internal bool CancelReq(uint reqId)
            {
                string filePath = null;
                if (m_reqId2PathLut.TryGetValue(reqId, out filePath))
                {
                    LoadReqQueue reqQueue = null;
                    if (m_path2ReqsLut.TryGetValue(filePath, out reqQueue))
                    {
                        List<LoadReq> reqs = reqQueue.reqQueue;
                        bool result = false;
                        for (int i = 0; i < reqs.Count; i++)
                        {
                            LoadReq req = reqs[i];
                            if (req.reqGUID == reqId)
                            {
                                reqs.RemoveAt(i);
                                LoadReq.Delete(ref req);
                                result = true;
                                break;
                            }
                        }
                        if (reqs.Count == 0)
                        {
                            /*
                             * 防止未使用的资源Prefab处于锁定状态（非缓存，如果自身是缓存资源则不会被卸载）
                             * 比如预先设定了预加载标记，则该资源就会进入缓存，所以不会被卸载，每次取出复用同一个
                             * 资源实例; 否则每次取出的都是一份临时数据, 且可能存在多个复用实例同时在用，这时将只
                             * 返回第一个资源实例给上层.
                             */
                            CancelInternalAsyncLoading(ref reqQueue.internalAsyncGUID);
                            m_path2ReqsLut.Remove(filePath);
                            m_reqId2PathLut.Remove(reqId);
                            reqQueue.UnrefPrefabValue();
                        }
                        return result;
                    }
                }

                return false;
            }

            internal LoadReqQueue FindLoadingQueue(string filePath)
            {
                LoadReqQueue reqQueue = null;
                m_path2ReqsLut.TryGetValue(filePath, out reqQueue);
                return reqQueue;
            }

            /// <summary>
            /// Called from TickAsyncLoading. Queues are ticked from a snapshot, and a queue left
            /// empty is unlocked and removed. The loop stops at the first queue that fired a
            /// callback, so later queues wait for the next call. Resource tasks are polled only if
            /// no prefab callback fired, and the return value says whether one did.
            /// </summary>
            internal bool Tick()
            {
                int tickCounter = 0; // 一个队列只能触发一次回调，每帧至多只有一个回调被触发
                if (m_path2ReqsLut.Count > 0)
                {
                    var iter = m_path2ReqsLut.Begin();
                    while (iter)
                    {
                        LoadReqQueue reqQueue = iter.Value;

                        m_loadReqTickList.Add(reqQueue);
                        iter.Next();
                    }
                    int count = m_loadReqTickList.Count;
                    for (int i = 0; i < count; i++)
                    {
                        var reqQueue = m_loadReqTickList[i];

                        bool ticked = reqQueue.Tick(true);
                        if (reqQueue.reqQueue.Count == 0)
                        {
                            reqQueue.UnrefPrefabValue();
                            m_path2ReqsLut.Remove(reqQueue.filePath);
                        }

                        if (ticked)
                        {
                            ++tickCounter;
                            break;
                        }
                    }
                    m_loadReqTickList.Clear();
                }

                if (!m_resLoadReqListLocked)
                {
                    // Deferred tasks are merged only while the list is not being walked, so
                    // nothing is added to it mid-iteration.
                    for (int i = 0; i < m_resLoadReqDeferList.Count; i++)
                    {
                        m_resLoadReqList.Add(m_resLoadReqDeferList[i]);
                    }
                    m_resLoadReqDeferList.Clear();
                }

                try
                {
                    m_resLoadReqListLocked = true;

                    int resReqCnt = m_resLoadReqList.Count;
                    if (resReqCnt > 0 && tickCounter == 0)
                    {
                        // Swap-remove: a finished slot takes the last live task, the live count
                        // shrinks and the same index is checked again. For [A,B,C] with A
                        // finished, slot 0 becomes C and C is checked next; the stale tail is
                        // trimmed after the loop.
                        for (int resReqId = 0; resReqId < resReqCnt; /* nothing */)
                        {
                            var resReq = m_resLoadReqList[resReqId];
                            bool finished = false;
                            if (!resReq.canceled)
                            {
                                AssetObject object_ = null;
                                if (resReq.asyncLoader != null)
                                {
                                    // A task completes only when Unity reports it done at full
                                    // progress and the BaseLoadReq gate allows it. Unity's object
                                    // truth test below turns a missing asset into a null result.
                                    if (resReq.asyncLoader.isDone && resReq.asyncLoader.progress >= 1.0f
                                        && resReq.ItsTimeToAsyncLoad())
                                    {
                                        var temp = resReq.asyncLoader.asset;
                                        object_ = temp ? new AssetObject(temp, resReq.filePath, null) : null;
                                        finished = true;
                                    }
                                }
                                else
                                {
                                    finished = true;
                                }
                                if (finished && resReq.asyncCallback != null)
                                {
                                    try
                                    {
                                        resReq.asyncCallback(object_);
                                    }
                                    catch (Exception e)
                                    {
                                        LogFile.Instance.LogException(e);
                                    }
                                }
                            }
                            else
                            {
                                finished = true;
                            }
                            if (finished)
                            {
                                int index = resReqCnt - 1;
                                if (resReqId != index)
                                {
                                    m_resLoadReqList[resReqId] = m_resLoadReqList[index];
                                }
                                ResLoadReq.Delete(ref resReq);
                                --resReqCnt;
                            }
                            else
                            {
                                ++resReqId;
                            }
                        }

                        int removeCount = m_resLoadReqList.Count - resReqCnt;
                        if (removeCount > 0)
                        {
                            m_resLoadReqList.RemoveRange(resReqCnt, removeCount);
                        }
                    }
                }
                finally
                {
                    m_resLoadReqListLocked = false;
                }

                return tickCounter > 0;
            }

            /// <summary>
            /// Deferred tasks count too, so loads started from inside a callback keep this true.
            /// </summary>
            internal bool IsLoading()
            {
                return m_path2ReqsLut.Count > 0 || m_resLoadReqList.Count > 0 || m_resLoadReqDeferList.Count > 0;
            }

            /// <summary>
            /// asyncId is the value CancelResLoadTask later matches on.
            /// </summary>
            internal void PushAsyncResLoadTask(string filePath, ResourceRequest loader, Type type
                , Action<AssetObject> callback, uint asyncId, ThreadPriority priority)
            {
                var resReq = ResLoadReq.New();

                resReq.asyncCallback = callback;
                resReq.asyncId = asyncId;
                resReq.asyncLoader = loader;
                resReq.filePath = filePath;
                resReq.loadType = type;
                resReq.priority = priority;

                if (!m_resLoadReqListLocked)
                {
                    m_resLoadReqList.Add(resReq);
                }
                else
                {
                    m_resLoadReqDeferList.Add(resReq);
                }
            }

            /// <summary>
            /// Only flags the first match in each list; a later Tick that polls resource tasks
            /// removes and frees the entry, skipping its callback.
            /// </summary>
            internal bool CancelResLoadTask(uint id)
            {
                int cancelCnt = 0;

                for (int i = 0; i < m_resLoadReqList.Count; i++)
                {
                    var resReq = m_resLoadReqList[i];
                    if (resReq.asyncId == id)
                    {
                        resReq.canceled = true;
                        ++cancelCnt;
                        break;
                    }
                }

                for (int i = 0; i < m_resLoadReqDeferList.Count; i++)
                {
                    var resReq = m_resLoadReqDeferList[i];
                    if (resReq.asyncId == id)
                    {
                        resReq.canceled = true;
                        ++cancelCnt;
                        break;
                    }
                }

                return cancelCnt > 0;
            }

            internal static LoadReqQueueBank sharedInstance = new LoadReqQueueBank();
        }
    }
}
