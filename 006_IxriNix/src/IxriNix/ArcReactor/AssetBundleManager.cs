/*
 * Loads Unity asset bundles and the assets inside them, driven by a manifest that maps asset paths
 * to bundle ids and dependency lists. Asynchronous loads advance in two per-frame stages inside
 * Update. First, bundle items queued by priority are opened through AssetBundleCache loaders and
 * moved into a generational DataCache. Second, load requests step through a status machine from
 * bundle loading to asset loading to the user callback, while Load runs the same bundle steps
 * synchronously. Reference counts on bundle items hold them against sweeping; finished requests
 * give references back through a delayed release list, and size checks plus incremental sweeps
 * evict the rest. LoadManifest has to succeed before any load can find a bundle.
 */
namespace IxriNix.ArcReactor
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Common;
    using SolriTra;
    using UnityEngine;

    /// <summary>
    /// Reached through Singleton&lt;AssetBundleManager&gt;.sharedInstance; Initialize and
    /// Uninitialize only forward to _OnInitialize and _OnUninitialize, and Update has to be called
    /// once per frame for asynchronous loads and deferred releases to make progress.
    /// </summary>
    public class AssetBundleManager : Singleton<AssetBundleManager>
    {
        /// <summary>
        /// Guard raised while the bundle cache is being swept, trimmed or cleared. While it is set,
        /// finished bundles stay in their queue, PushBundleLoadReqest returns -2 for an unopened
        /// cached entry, and nested sweeps or size checks return at once.
        /// </summary>
        private bool m_bundleCacheLocked;
        /// <summary>
        /// Number of slots in each per-priority array; the int values of UnityEngine.ThreadPriority
        /// run from Low = 0 to High = 4, so each priority value indexes its own queue.
        /// </summary>
        private const int ThreadPriorityCount = 5;
        private AssetSystemMonitor m_assetWatcher;
        private AssetBundleManifest m_manifest;
        private bool m_valid;
        /// <summary>
        /// Counts bundles that entered the cache (or failed during a synchronous load) since the
        /// last complete pass over the request queues. WaitBundle requests only re-check their
        /// dependencies while it is above zero, and Update resets it only when
        /// HandleAssetLoadingQueue walked every queue to the end.
        /// </summary>
        private int m_cacheUpdated;
        /// <summary>
        /// Tick taken at the start of the current Update; ItsTimeToStep measures how long this
        /// frame's loading work has run from it.
        /// </summary>
        private int m_lastTickTime;
        /// <summary>
        /// Number of LoadAssetAsync calls still pending; while it is above zero Update skips its
        /// incremental cache sweep.
        /// </summary>
        private int m_curAsyncRequestCount;
        /// <summary>
        /// Time the latest LoadAssetAsync started; Update resets a stale pending count when this is
        /// more than 150000 ms old.
        /// </summary>
        private int m_lastAsyncRequestTimeMS;
        public static bool IsLoadBundleFromFromMemoryEnabled;
        /// <summary>
        /// Defaults that the static property setters fall back to when given zero or less; the
        /// static constructor starts some settings at other values, such as a 10000 ms release
        /// delay and a 500 ms sweep interval.
        /// </summary>
        public const int Default_AssetBundleReleaseDelayMS = 0;
        public const int Default_CacheSweepIntervalMS = 250;
        public const int Default_MaxIncrementalCollectCount = 4;
        public const int Default_MaxBundleLoadingNum = 4;
        public const int Default_MaxAssetLoadingNum = 4;
        public const int Default_MaxCacheItemNum = 220;
        public const int Default_MaxDecompressTaskCount = 2;
        public const int Default_WaitDecompressTaskTimeoutMS = 15000;
        public const int Default_MaxBundleOpenCount = 200;
        public const int Default_MaxBundleSizeLoadFromMemory = 0x40000;
        public const long Default_BundleDiskCacheSize = 0x40000000L;
        public const long Default_PreservedDiskSpaceForDownload = 0x5000000L;
        public const long Default_AssetBundleRequestOverTimeMS = 30000L;
        public const int Default_MaxLoadingStepIntervalMS = 5;
        public static bool DebugMode;
        public static bool EnhanceSyncLoadingSpeed;
        public static bool DisableStrongReferences;
        /// <summary>
        /// Backing fields for the static properties near the end of the class, first set in the
        /// static constructor.
        /// </summary>
        private static int _AssetBundleReleaseDelayMS;
        private static int _CacheSweepIntervalMS;
        private static int _MaxIncrementalCollectCount;
        private static int _MaxBundleLoadingNum;
        private static int _MaxAssetLoadingNum;
        private static int _MaxCacheItemNum;
        private static int _MaxDecompressTaskCount;
        private static int _WaitDecompressTaskTimeoutMS;
        /// <summary>
        /// Per-ThreadPriority table read by GetMaxAsyncLoadingBlockTime, eight entries indexed by
        /// the enum's int value.
        /// </summary>
        private static int[] _MaxAsyncLoadingBlockTime;
        private static string _BundleFilePathVariant;
        /// <summary>
        /// Cache of bundle items keyed by bundle id. CacheSweepIntervalMS is read here once, when
        /// the instance is built, so the cache gets 500 ms unless the setting was changed before
        /// the singleton was created. The delegate given to the cache disposes a bundle item: it
        /// counts loaded bundles collected during an incremental sweep, marks items as weakly used
        /// when the cache is cleared on shutdown, disposes the loader and returns the item to its
        /// pool.
        /// </summary>
        private DataCache<string, AssetBundleItem> m_bundleCache = new DataCache<string, AssetBundleItem>(CacheSweepIntervalMS, new _GcSweepingStrategy(), new _GcGenerationStrategy(), delegate (AssetBundleItem bundleItem) {
            if (bundleItem != null)
            {
                // frameCollectCount is reset in each Update; AssetBundleItem.Collectable returns
                // RejectForbidSweep once it reaches MaxIncrementalCollectCount, capping how many
                // loaded bundles one incremental sweep takes.
                if (_GcSweepingStrategy.incrementalSweeping && (bundleItem.tryAssetBundle != null))
                {
                    _GcSweepingStrategy.frameCollectCount++;
                }
                if (_GcSweepingStrategy.onExit)
                {
                    // A non-zero _weakref makes Release set loader._weakref before the loader is
                    // disposed.
                    bundleItem._weakref++;
                }
                bundleItem.Dispose();
                AssetBundleItem.Delete(ref bundleItem);
            }
        }, new Func<AssetBundleItem, DataCacheCollectableFlag>(AssetBundleItem.Collectable));
        /// <summary>
        /// Bundle items waiting for or in the middle of loading, one list per priority int;
        /// HandleBundleLoadingQueue walks them from index 0 upward.
        /// </summary>
        private LinkedList<AssetBundleItem>[] m_bundleQueue = new LinkedList<AssetBundleItem>[5];
        /// <summary>
        /// Asynchronous load requests per priority. m_requestDeferQueue receives requests that
        /// LoadAsync adds while m_requestQueueLocked shows that priority's list is being walked,
        /// for example from inside a load callback, and they join the list at the start of its next
        /// pass.
        /// </summary>
        private LinkedList<LoadRequest>[] m_requestQueue = new LinkedList<LoadRequest>[5];
        private List<LoadRequest>[] m_requestDeferQueue = new List<LoadRequest>[5];
        private bool[] m_requestQueueLocked = new bool[5];
        /// <summary>
        /// Bundle items whose request references are waiting to be given back;
        /// HandleDeferReleaseQueue counts each entry's delay down by the frame time.
        /// </summary>
        private List<DeferReleaseAssetBundleItem> m_deferReleaseQueue = new List<DeferReleaseAssetBundleItem>();
        /// <summary>
        /// Stack of items referenced by Load; each _Load call records the count on entry and pops
        /// only what it pushed, so nested synchronous loads can share one list.
        /// </summary>
        private List<AssetBundleItem> m_bundleRefBuffForSyncLoad = new List<AssetBundleItem>();
        private AssetBundleCache m_abCache = new AssetBundleCache();
        private string m_rootPath = string.Empty;
        private FPSCounter m_fpsCounter = new FPSCounter();
        public AssetBundleManager()
        {
            // Empties UnityEngine.Caching's download cache before any bundle is opened; the tick
            // is seeded so the first Update sees only the time since construction.
            Caching.ClearCache();
            this.m_lastTickTime = Utils.GetSystemTicksMS();
            for (int i = 0; i < 5; i++)
            {
                this.m_bundleQueue[i] = new LinkedList<AssetBundleItem>();
            }
            for (int j = 0; j < 5; j++)
            {
                this.m_requestQueue[j] = new LinkedList<LoadRequest>();
                this.m_requestDeferQueue[j] = new List<LoadRequest>();
                this.m_requestQueueLocked[j] = false;
            }
        }

        public void OnEditorGUI(Rect windowRect)
        {
        }

        /// <summary>
        /// True only after a manifest loaded and UpdateRootPath found a non-empty target in it.
        /// </summary>
        public bool loaded
        {
            get
            {
                return this.m_valid;
            }
        }

        /// <summary>
        /// Reads and writes the shared instance's cache; with no valid singleton it reports true
        /// and ignores writes.
        /// </summary>
        public static bool sweepEnabled
        {
            get
            {
                if (Singleton<AssetBundleManager>.valid)
                {
                    DataCache<string, AssetBundleItem> cache = Singleton<AssetBundleManager>.sharedInstance.m_bundleCache;
                    if (cache != null)
                    {
                        return cache.IsSweepEnabled();
                    }
                }
                return true;
            }
            set
            {
                if (Singleton<AssetBundleManager>.valid)
                {
                    DataCache<string, AssetBundleItem> cache = Singleton<AssetBundleManager>.sharedInstance.m_bundleCache;
                    if (cache != null)
                    {
                        cache.EnableSweep(value);
                    }
                }
            }
        }

        public long loadingTimeMSPerFrame
        {
            get
            {
                return this.m_fpsCounter.loadingTimeMSPerFrame;
            }
        }

        public float fps
        {
            get
            {
                return this.m_fpsCounter.fps;
            }
        }

        public float avgFps
        {
            get
            {
                return this.m_fpsCounter.avgFps;
            }
        }

        /// <summary>
        /// An empty array rather than null when no manifest has been loaded.
        /// </summary>
        public string[] allAssets
        {
            get
            {
                if (this.m_manifest == null)
                {
                    return new string[0];
                }
                return this.m_manifest.allAssets;
            }
        }

        public int curAsyncRequestCount
        {
            get
            {
                return this.m_curAsyncRequestCount;
            }
        }

        /// <summary>
        /// These static properties forward to AssetBundleCache's statics, so they work even when no
        /// manager instance exists.
        /// </summary>
        public static bool bundleFileCacheEnabled
        {
            get
            {
                return AssetBundleCache.fileCacheEnabled;
            }
            set
            {
                AssetBundleCache.fileCacheEnabled = value;
            }
        }

        public static long maxBundleFileCacheSize
        {
            get
            {
                return AssetBundleCache.maxCacheFileSize;
            }
            set
            {
                AssetBundleCache.maxCacheFileSize = value;
            }
        }

        public static long curBundleFileCacheSize
        {
            get
            {
                return AssetBundleCache.curCacheFileSize;
            }
        }

        public static int maxOpenedBundleCount
        {
            get
            {
                return AssetBundleCache.maxOpenedFileCount;
            }
            set
            {
                AssetBundleCache.maxOpenedFileCount = value;
            }
        }

        public static int curOpenedBundleCount
        {
            get
            {
                return AssetBundleCache.curOpenedFileCount;
            }
        }

        public static int curLoadedBundleCount
        {
            get
            {
                return AssetBundleCache.curLoadedFileCount;
            }
        }

        public static int curDecompressTaskCount
        {
            get
            {
                return AssetBundleCache.curDecompressTaskCount;
            }
        }

        public static int curABDownloadTaskCount
        {
            get
            {
                return AssetBundleCache.curABDownloadTaskCount;
            }
        }

        /// <summary>
        /// Collects, without repeats, each asset path's bundle id followed by its direct dependency
        /// ids, one level only (GetAllDeps walks deeper). Example: paths a and b in bundles X and Y
        /// that both depend on Z give [X, Z, Y]. Returns null for a null or empty list and an empty
        /// list when manifest is null; paths with no bundle are gathered and logged in one message.
        /// </summary>
        public static List<string> GetDependencies(AssetBundleManifest manifest, List<string> pathNames)
        {
            if ((pathNames == null) || pathNames.Count <= 0)
                return null;

            List<string> list = new List<string>();
            StringBuilder sb = StringUtils.newStringBuilder;
            // The shared GlobalDefine set is borrowed for de-duplication and cleared in finally
            // whether or not the loop throws.
            var hashSet = GlobalDefine.stringHashSet;
            try
            {
                if (manifest != null)
                {
                    for (int j = 0; j < pathNames.Count; j++)
                    {
                        AssetBundleManifest.BundleInfo info = manifest.Find(pathNames[j]);
                        if (info != null)
                        {
                            string id = info.id;
                            if (hashSet.Add(id))
                            {
                                list.Add(id);
                            }
                            if (info.deps != null)
                            {
                                for (int n = 0; n < info.deps.Count; n++)
                                {
                                    string str2 = info.deps[n].id;
                                    if (hashSet.Add(str2))
                                    {
                                        list.Add(str2);
                                    }
                                }
                            }
                        }
                        else
                        {
                            sb.AppendFormat("bundle not found for asset: {0}", pathNames[j]).AppendLine();
                        }
                    }
                }
            }
            finally
            {
                hashSet.Clear();
                if (sb.Length > 0)
                {
                    LogFile.Instance.Log(sb.ToString());
                }
            }
            return list;
        }


        /// <summary>
        /// Depth-first walk that adds info's id, then each new dependency id before recursing into
        /// that dependency's own list, so results come out in preorder. The caller's hashSet stops
        /// repeats and cycles; an id FindById cannot resolve is still added, and the recursion on
        /// null does nothing. Example: A depends on B and C, B depends on C: A is added, then B,
        /// then C from inside B, and A's own C is skipped, giving [A, B, C].
        /// </summary>
        public static void GetAllDeps(AssetBundleManifest manifest, AssetBundleManifest.BundleInfo info, List<string> deps, HashSet<string> hashSet)
        {
            if (info != null)
            {
                string id = info.id;
                if (hashSet.Add(id))
                {
                    deps.Add(id);
                }
                if (info.deps != null)
                {
                    for (int j = 0; j < info.deps.Count; j++)
                    {
                        string item = info.deps[j].id;
                        if (hashSet.Add(item))
                        {
                            deps.Add(item);
                            if (item != id)
                            {
                                AssetBundleManifest.BundleInfo info2 = manifest.FindById(item);
                                GetAllDeps(manifest, info2, deps, hashSet);
                            }
                        }
                    }
                }
            }

        }


        /// <summary>
        /// m_valid is cleared first so it stays false when no manifest is set; otherwise it follows
        /// whether the manifest's target is non-empty.
        /// </summary>
        private void UpdateRootPath()
        {
            this.m_valid = false;
            if (this.m_manifest != null)
            {
                this.m_rootPath = GetBundleRootPath();
                this.m_valid = !string.IsNullOrEmpty(this.m_manifest.target);
                if (DebugMode)
                {
                    LogFile.Instance.Log("ABM root path: {0}", this.m_rootPath);
                }
            }

        }

        public override void Initialize()
        {
            this._OnInitialize();
        }

        public override void Uninitialize()
        {
            this._OnUninitialize();
        }

        /// <summary>
        /// Tries each candidate in order, a given fullPath first and then the two default files
        /// under the bundle root, building a fresh manifest for each attempt; the first that loads
        /// sets the root path and validity. If every attempt fails it returns false with m_manifest
        /// holding the instance from the last attempt and m_valid unchanged.
        /// </summary>
        public bool LoadManifest(string fullPath = null, bool removeDefaultBundleDependencies = false)
        {
            string rootPath = GetBundleRootPath();
            List<string> pathList = new List<string>();
            pathList.Add(rootPath + "/AssetBundleManifest.json");
            pathList.Add(rootPath + "/AssetBundleManifest_Debug.json");

            if (!string.IsNullOrEmpty(fullPath))
            {
                pathList.Insert(0, fullPath);
            }

            for (int i = 0; i < pathList.Count; ++i)
            {
                m_manifest = new AssetBundleManifest();
                fullPath = pathList[i];
                LogFile.Instance.Log("LoadManifest: {0}", fullPath);
                if (m_manifest.Load(fullPath, removeDefaultBundleDependencies))
                {
                    this.UpdateRootPath();
                    return true;
                }
            }
            return false;
        }

        public List<string> GetDependencies(List<string> pathNames)
        {
            return GetDependencies(this.m_manifest, pathNames);
        }

        /// <summary>
        /// A non-null callback starts the monitor for path, creating it when needed, and returns
        /// Start's result; a null callback disposes any monitor and returns true.
        /// </summary>
        public bool RegisterAssetMonitor(string path, Action<string> notifyCallback)
        {
            if (notifyCallback != null)
            {
                if (m_assetWatcher == null)
                {
                    m_assetWatcher = new AssetSystemMonitor();
                }
                return m_assetWatcher.Start(path, notifyCallback);
            }
            else
            {
                if (m_assetWatcher != null)
                {
                    m_assetWatcher.Dispose();
                    m_assetWatcher = null;
                }
            }
            return true;
        }

        /// <summary>
        /// BeginLoading and EndLoading mark a synchronous load for the FPS counter and return false
        /// only when no counter exists; Load pairs them in try/finally.
        /// </summary>
        public bool BeginLoading()
        {
            if (this.m_fpsCounter != null)
            {
                this.m_fpsCounter.BeginLoading();
                return true;
            }
            return false;
        }

        public bool EndLoading()
        {
            if (this.m_fpsCounter != null)
            {
                this.m_fpsCounter.EndLoading();
                return true;
            }
            return false;
        }

        public static void SetDebugMode(bool debug)
        {
            AssetBundleManager.DebugMode = debug;
            AssetBundleManifest.DebugMode = debug;
        }

        /// <summary>
        /// Forces eviction. Sweeping is switched on and sweepImmediately set for the duration;
        /// CheckBundleCacheSize(0) removes every candidate with no references or no open bundle,
        /// then an incremental sweep runs under the lock. The earlier sweepEnabled value is
        /// restored in finally, and nothing happens while the cache is already locked.
        /// </summary>
        public void UnloadUnused()
        {
            if (!m_bundleCacheLocked)
            {
                bool flag = sweepEnabled;
                try
                {
                    sweepEnabled = true;
                    _GcSweepingStrategy.sweepImmediately = true;
                    CheckBundleCacheSize(0);
                    m_bundleCacheLocked = true;
                    m_bundleCache.Sweep(DataCacheSweepLevel.Incremental);
                }
                finally
                {
                    m_bundleCacheLocked = false;
                    sweepEnabled = flag;
                    _GcSweepingStrategy.sweepImmediately = false;
                }
            }
        }

        #region （内部系内部函数）
        //-----------------------------------------------------------------------
        //--------------------- 以下全部内部系内部函数 --------------------------
        //-----------------------------------------------------------------------

        private void _OnInitialize()
        {
            // Runs from Initialize; queues and lists are already built by the constructor.
            this.m_abCache.Initialize();
        }

        /// <summary>
        /// Tears down in order: the asset monitor; queued bundle items, with references zeroed and
        /// loaders disposed; load requests, marked canceled with their tasks canceled and lists
        /// emptied without callbacks; pending deferred releases, dropped without unref; the cache,
        /// cleared with onExit set so each disposed item passes a weak flag to its loader; and last
        /// AssetBundleCache. m_abCache is null afterwards, which Update and Sweep check before
        /// using it.
        /// </summary>
        private void _OnUninitialize()
        {
            if (m_assetWatcher != null)
            {
                this.m_assetWatcher.Dispose();
                this.m_assetWatcher = null;
            }

            for (int i = 0; i < m_bundleQueue.Length; ++i)
            {
                LinkedList<AssetBundleItem> list = m_bundleQueue[i];
                for (var it = list.First; it != null; it = it.Next)
                {
                    AssetBundleItem item = it.Value;
                    item._ref = 0;
                    if (item.loader != null)
                    {
                        item.loader.Dispose();
                        item.loader = null;
                    }
                }
                list.Clear();
            }

            for (int i = 0; i < m_requestQueue.Length; ++i)
            {
                m_requestDeferQueue[i].Clear();
                m_requestQueueLocked[i] = false;

                LinkedList<LoadRequest> queue = m_requestQueue[i];
                for (var it = queue.First; it != null; it = it.Next)
                {
                    LoadRequest value = it.Value;
                    value.canceled = true;
                    if (value.preLoadTask != null)
                    {
                        value.preLoadTask.Cancel();
                    }
                    if (value.postLoadTask != null)
                    {
                        value.postLoadTask.Cancel();
                    }
                }
                queue.Clear();
            }
            this.m_deferReleaseQueue.Clear();

            if (m_bundleCache != null)
            {
                try
                {
                    _GcSweepingStrategy.onExit = true;
                    m_bundleCache.Clear();
                }
                finally
                {
                    _GcSweepingStrategy.onExit = false;
                }
            }

            m_abCache.Uninitialize();
            m_abCache = null;
        }

        #region Ref/Unref

        /// <summary>
        /// Adds one strong reference to the bundle id and to each non-empty dependency id, looking
        /// in the cache first and then the loading queues. Empty entries are skipped, matching the
        /// empty strings written into dependency id arrays for weakly held bundles. Returns true
        /// only when every non-empty id was found; ids found still get their reference when others
        /// are missing. Example: id found and depIds ["", "B"] with B missing counts 1 of 2 and
        /// returns false.
        /// </summary>
        public bool RefBundle(string id, string[] depIds)
        {
            int ok = 0;
            int total = 0;

            if (!string.IsNullOrEmpty(id))
            {
                total++;
                AssetBundleItem item = GetLoadedBundle(id) ?? GetLoadingBundle(id);
                if (item != null)
                {
                    item._ref++;
                    ok++;
                }
            }
            if (depIds != null)
            {
                int length = depIds.Length;

                for (int i = 0; i < length; i++)
                {
                    string depId = depIds[i];

                    if (!string.IsNullOrEmpty(depId))
                    {
                        total++;

                        AssetBundleItem item = GetLoadedBundle(depId) ?? GetLoadingBundle(depId);
                        if (item != null)
                        {
                            item._ref++;
                            ok++;
                        }
                    }
                }
            }

            return (ok == total);
        }

        /// <summary>
        /// Same lookup and counting as RefBundle, taking one reference away per id it finds.
        /// </summary>
        public bool UnrefBundle(string id, string[] depIds)
        {
            int ok = 0;
            int total = 0;

            if (!string.IsNullOrEmpty(id))
            {
                total++;
                AssetBundleItem item = GetLoadedBundle(id) ?? GetLoadingBundle(id);
                if (item != null)
                {
                    item._ref--;
                    ok++;
                }
            }
            if (depIds != null)
            {
                int length = depIds.Length;

                for (int i = 0; i < length; i++)
                {
                    string depId = depIds[i];

                    if (!string.IsNullOrEmpty(depId))
                    {
                        total++;

                        AssetBundleItem item = GetLoadedBundle(depId) ?? GetLoadingBundle(depId);
                        if (item != null)
                        {
                            item._ref--;
                            ok++;
                        }
                    }
                }
            }

            return (ok == total);
        }

        #endregion

        /// <summary>
        /// Moves each queued bundle item whose priority int is above req.priority into req's queue,
        /// reading the next node before a removal so moving a node does not break the walk.
        /// </summary>
        private void UpdateBundlePriority(LoadRequest req)
        {
            for (int i = 0; i < 5; i++)
            {
                LinkedList<AssetBundleItem> tlist = m_bundleQueue[i];
                LinkedListNode<AssetBundleItem> nextNodeInLoop;
                for (var rnode = tlist.First; rnode != null; rnode = nextNodeInLoop)
                {
                    nextNodeInLoop = rnode.Next;
                    AssetBundleItem value = rnode.Value;
                    if ((int)req.priority < (int)value.priority)
                    {
                        value.priority = req.priority;
                        tlist.Remove(rnode);
                        m_bundleQueue[(int)value.priority].AddLast(rnode);
                    }
                }
            }

        }

        /// <summary>
        /// Cache-only lookup; null when the id is absent.
        /// </summary>
        private AssetBundleItem GetLoadedBundle(string id)
        {
            AssetBundleItem item;
            this.m_bundleCache.TryGetValue(id, out item);
            return item;
        }

        /// <summary>
        /// Linear search of the loading queues from priority 0 up; it finds only items not yet
        /// moved into the cache.
        /// </summary>
        private AssetBundleItem GetLoadingBundle(string id)
        {
            for (int i = 0; i < ThreadPriorityCount; ++i)
            {
                for (LinkedListNode<AssetBundleItem> it = m_bundleQueue[i].First; it != null; it = it.Next)
                {
                    AssetBundleItem item = it.Value;
                    if (item.bundleInfo != null && item.bundleInfo.id == id)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gives back one reference on item and one on each direct dependency still found, matching
        /// the increments StartLoadBundle made for a request; dependencies no longer in the cache
        /// or queues are skipped.
        /// </summary>
        private void UnrefBundle(AssetBundleItem item)
        {
            if (item != null)
            {
                if (item.bundleInfo != null && item.bundleInfo.deps != null)
                {
                    // unref dependency
                    List<AssetBundleManifest.BundleInfo> deps = item.bundleInfo.deps;
                    for (int i = 0; i < deps.Count; i++)
                    {
                        AssetBundleManifest.BundleInfo info = deps[i];
                        AssetBundleItem d = GetLoadedBundle(info.id) ?? GetLoadingBundle(info.id);

                        if (d != null)
                        {
                            d._ref--;
                        }
                    }
                }

                item._ref--;
            }
        }

        /// <summary>
        /// A negative delay means AssetBundleReleaseDelayMS, 10000 ms unless changed, so a
        /// just-used bundle stays referenced that long after its request ends.
        /// </summary>
        private void PushDeferUnrefBundle(AssetBundleItem item, int delay = -1)
        {
            DeferReleaseAssetBundleItem value = new DeferReleaseAssetBundleItem
            {
                delay = (delay >= 0) ? delay : AssetBundleReleaseDelayMS,
                item = item
            };
            this.m_deferReleaseQueue.Add(value);
        }

        /// <summary>
        /// Finds or queues the bundle item for id and returns it through loaded. Results: 0 when
        /// its bundle is already open, 1 when it is queued or loading, -1 when the manifest has no
        /// such id, -2 when the cache holds an unopened entry but is locked. The caller adds the
        /// reference; this method leaves _ref alone.
        /// </summary>
        private int PushBundleLoadReqest(string id, out AssetBundleItem loaded, ThreadPriority priority = ThreadPriority.Normal)
        {
            AssetBundleItem item;
            loaded = null;
            // find in cache
            if (this.m_bundleCache.TryGetValue(id, out item) && item != null)
            {
                // A cached entry whose bundle is not open, such as one cached with an error, is
                // taken out below so the id can be queued again.
                if (item.tryAssetBundle != null)
                {
                    loaded = item;
                    return 0;
                }
                else if (m_bundleCacheLocked)
                {
                    LogFile.Instance.LogError("BundleCache is locked!");
                    return -2;
                }
                else
                {
                    // cached but not loaded yet, remove it.
                    m_bundleCache.Remove(id);
                }
            }

            // find in queue
            for (int i = 0; i < m_bundleQueue.Length && loaded == null; ++i)
            {
                // A queued item found at a higher priority int is moved to the requested
                // priority's queue; the outer loop ends once loaded is set.
                LinkedList<AssetBundleItem> tqueue = this.m_bundleQueue[i];
                LinkedListNode<AssetBundleItem> tnext;
                for (LinkedListNode<AssetBundleItem> tit = tqueue.First; tit != null; tit = tnext)
                {
                    tnext = tit.Next;
                    if (tit.Value.bundleInfo != null && tit.Value.bundleInfo.id == id)
                    {
                        loaded = tit.Value;
                        if ((int)priority < (int)tit.Value.priority)
                        {
                            tqueue.Remove(tit);
                            tit.Value.priority = priority;
                            m_bundleQueue[(int)priority].AddLast(tit);
                        }
                        break;
                    }
                }
            }

            // not found
            if (loaded == null)
            {
                // New items come from the pool and get their loader later, in
                // HandleBundleLoadingQueue.
                AssetBundleManifest.BundleInfo bundleInfo = this.m_manifest.FindById(id);
                if (bundleInfo == null)
                {
                    LogFile.Instance.LogError("Bundle info not found: {0}", id);
                    return -1;
                }

                loaded = AssetBundleItem.New();
                loaded.priority = priority;
                m_bundleQueue[(int)priority].AddLast(loaded);

                loaded.bundleInfo = bundleInfo;
                return 1;
            }

            if (loaded.tryAssetBundle != null)
                return 0;
            return 1;
        }

        /// <summary>
        /// Starts a request: finds or queues each dependency and then the main bundle, adding one
        /// _ref to each, plus one _weakref when the result is not cached or the bundle cannot be
        /// held strongly. Status is set to Failed first so an early return on a -1 or -2 dependency
        /// leaves the request failed. If anything is still loading the request waits in WaitBundle;
        /// otherwise it moves on to PreLoadAsset or LoadAsset.
        /// </summary>
        private void StartLoadBundle(LoadRequest value)
        {
            value.status = LoadRequest.Status.Failed;
            value.progress = 0;

            AssetBundleManifest.BundleInfo bundleInfo = value.bundleInfo;

            bool allOk = true;
            // Without a dependency list progress starts at the full 0.5 dependency share. With
            // dependencies it counts ready ones only up to the first that is not ready. Example:
            // four dependencies with the third still loading give 2 / 4 * 0.5 = 0.25; a ready main
            // bundle later adds 0.2.
            float progress = LoadRequest.LoadDepsWeight;

            // dependencies
            string[] deps = null;
            if (bundleInfo.deps != null)
            {
                progress = 0;

                int depsCount = bundleInfo.deps.Count;

                if (depsCount > 0)
                {
                    // With CacheResult the dependency ids are written into bundleDepIds for the
                    // AssetBundleRef built after loading; a weakly held dependency gets an empty
                    // string so RefBundle and UnrefBundle skip it.
                    if ((value.flags & AssetLoadFlag.CacheResult) != 0 && value.bundleDepIds == null)
                    {
                        deps = new string[depsCount];
                        value.bundleDepIds = deps;
                    }
                    else
                    {
                        deps = value.bundleDepIds;
                    }

                    for (int i = 0; i < depsCount; i++)
                    {
                        AssetBundleManifest.BundleInfo d = bundleInfo.deps[i];

                        if (deps != null)
                        {
                            deps[i] = d.id;
                        }

                        AssetBundleItem depItem;
                        int res = this.PushBundleLoadReqest(d.id, out depItem, value.priority);
                        if (res < 0)
                        {
                            return;
                        }

                        ++depItem._ref;

                        if ((value.flags & AssetLoadFlag.CacheResult) == 0 || !depItem.bundleInfo.canStrongRef)
                        {
                            depItem._weakref++;
                            if (deps != null)
                            {
                                deps[i] = string.Empty;
                            }
                        }

                        allOk &= (res == 0);
                        progress += (allOk ? 1f : 0f);
                    }

                    progress /= depsCount;
                    progress *= LoadRequest.LoadDepsWeight;
                }
            }
            value.progress = progress;

            // load bundle
            AssetBundleItem item = null;
            int ret = this.PushBundleLoadReqest(value.bundleInfo.id, out item, value.priority);
            if (ret >= 0)
            {
                // The main bundle gets its reference even when a dependency is still loading;
                // these references are the ones HandleLoadRequest gives back through
                // PushDeferUnrefBundle.
                ++item._ref;
                if ((value.flags & AssetLoadFlag.CacheResult) == 0 || !bundleInfo.canStrongRef)
                {
                    ++item._weakref;
                }

                value.bundleItem = item;
                allOk &= (ret == 0);

                if (!allOk)
                {
                    value.status = LoadRequest.Status.WaitBundle;
                    return;
                }

                if (value.preLoadTask != null)
                {
                    value.status = LoadRequest.Status.PreLoadAsset;
                }
                else
                {
                    value.status = LoadRequest.Status.LoadAsset;
                }
                value.progress += LoadRequest.LoadMainBundleWeight;
            }
        }

        /// <summary>
        /// ConditionalAttribute removes each call to this method unless ENABLE_ASSERTION,
        /// UNITY_EDITOR or DEBUG is defined; errors inside are logged rather than thrown.
        /// </summary>
        [System.Diagnostics.Conditional("ENABLE_ASSERTION"), System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
        private void Debug_EnsureBundles(AssetBundleManifest.BundleInfo bi)
        {
            try
            {
                if (!__EnsureBundles(bi))
                {
                    LogFile.Instance.LogError("bundle {0} is not ready yet!", bi.path);
                }
            }
            catch (Exception e)
            {
                LogFile.Instance.LogException(e);
            }
        }

        /// <summary>
        /// True only when the bundle and each direct dependency sit in the cache with an open
        /// bundle; items still in the loading queues count as not ready.
        /// </summary>
        private bool __EnsureBundles(AssetBundleManifest.BundleInfo bi)
        {
            AssetBundleItem item = null;
            this.m_bundleCache.TryGetValue(bi.id, out item);
            if (item == null || item.tryAssetBundle == null)
            {
                return false;
            }

            List<AssetBundleManifest.BundleInfo> deps = bi.deps;
            if (deps != null)
            {
                for (int i = 0, cnt = deps.Count; i < cnt; ++i)
                {
                    AssetBundleManifest.BundleInfo dep = deps[i];
                    AssetBundleItem depItem = null;
                    this.m_bundleCache.TryGetValue(dep.id, out depItem);
                    if (depItem == null || depItem.tryAssetBundle == null)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Re-checks a WaitBundle request against the cache only. A dependency that is missing, or
        /// unopened without an error, stops the check and leaves the request waiting; a dependency
        /// with an error fails it. Once all dependencies are cached, a cached main bundle that is
        /// open with no error moves the request on and adds 0.2 progress, a cached main bundle in
        /// any other state fails it, and an uncached one keeps it waiting. Dependencies are checked
        /// in order, so an error behind a missing one is seen only on a later call.
        /// </summary>
        private void WaitBundleLoading(LoadRequest value)
        {
            AssetBundleManifest.BundleInfo bundleInfo = value.bundleInfo;
            if (bundleInfo == null)
            {
                value.status = LoadRequest.Status.Failed;
                return;
            }
            bool allOk = true;
            string[] depIds = null;
            float progress = LoadRequest.LoadDepsWeight;
            if (bundleInfo.deps != null)
            {
                int depsCount = bundleInfo.deps.Count;
                if (depsCount > 0)
                {
                    progress = 0;
                    // With CacheResult and no array yet a new one is made, and it is stored into
                    // bundleDepIds only once the main bundle is found in the cache; an existing
                    // array is written with each dependency id.
                    if ((value.flags & AssetLoadFlag.CacheResult) != 0 && value.bundleDepIds == null)
                    {
                        depIds = new string[depsCount];
                    }
                    else
                    {
                        depIds = value.bundleDepIds;
                    }
                    for (int i = 0; i < depsCount; i++)
                    {
                        AssetBundleManifest.BundleInfo info = bundleInfo.deps[i];
                        AssetBundleItem item = null;
                        this.m_bundleCache.TryGetValue(info.id, out item);
                        if (item == null || ((item.tryAssetBundle == null) && string.IsNullOrEmpty(item.error)))
                        {
                            allOk = false;
                            break;
                        }
                        if (!string.IsNullOrEmpty(item.error))
                        {
                            value.status = LoadRequest.Status.Failed;
                            return;
                        }
                        progress++;
                        if (depIds != null)
                        {
                            depIds[i] = info.id;
                        }
                    }
                    progress /= ((float)depsCount);
                    progress *= LoadRequest.LoadDepsWeight;
                }
            }
            value.progress = progress;
            if (allOk)
            {
                AssetBundleItem loadedBundle = this.GetLoadedBundle(bundleInfo.id);
                if (loadedBundle != null)
                {
                    if ((value.flags & AssetLoadFlag.CacheResult) != 0)
                    {
                        value.bundleDepIds = depIds;
                    }
                    if ((loadedBundle.tryAssetBundle != null) && string.IsNullOrEmpty(loadedBundle.error))
                    {
                        if (value.preLoadTask != null)
                        {
                            value.status = LoadRequest.Status.PreLoadAsset;
                        }
                        else
                        {
                            value.status = LoadRequest.Status.LoadAsset;
                        }
                        value.progress += LoadRequest.LoadMainBundleWeight;
                    }
                    else
                    {
                        value.status = LoadRequest.Status.Failed;
                    }
                }
            }
        }

        /// <summary>
        /// Advances one request by one step: None or LoadBundle, then WaitBundle, PreLoadAsset,
        /// LoadAsset and PostLoadAsset, with Failed or Canceled reachable from most steps.
        /// Finished, failed and canceled requests are removed from queue here, their bundle
        /// references pushed for deferred release and the request returned to the pool, so the
        /// caller has to read it.Next first. Returns false only when the asset-load limit is
        /// reached, which ends the whole queue pass for this frame.
        /// </summary>
        private bool HandleLoadRequest(LinkedList<LoadRequest> queue, LinkedListNode<LoadRequest> it, ref int assetLoadingCount, int dt)
        {
            LoadRequest value = it.Value;
            switch (value.status)
            {
                case LoadRequest.Status.None:
                case LoadRequest.Status.LoadBundle:
                    if (!value.canceled)
                    {
                        this.StartLoadBundle(value);
                        // A bundle that finished earlier this frame may already be cached, so the
                        // wait check runs at once instead of a frame later.
                        if ((value.status == LoadRequest.Status.WaitBundle) && (this.m_cacheUpdated > 0))
                        {
                            this.WaitBundleLoading(value);
                        }
                    }
                    else
                    {
                        value.status = LoadRequest.Status.Canceled;
                    }
                    break;

                case LoadRequest.Status.WaitBundle:
                    if (!value.canceled)
                    {
                        if (this.m_cacheUpdated > 0)
                        {
                            this.WaitBundleLoading(value);
                        }
                    }
                    else
                    {
                        value.status = LoadRequest.Status.Canceled;
                    }
                    break;

                case LoadRequest.Status.PreLoadAsset:
                    if (!value.canceled)
                    {
                        // Pre- and post-load tasks add to assetLoadingCount when started and while
                        // running; a task whose Start returns false fails the request.
                        UserLoadTask preLoadTask = value.preLoadTask;
                        if (preLoadTask != null)
                        {
                            if (preLoadTask.started)
                            {
                                if (preLoadTask.IsFinished())
                                {
                                    value.status = LoadRequest.Status.LoadAsset;
                                }
                                else
                                {
                                    ++assetLoadingCount;
                                }
                            }
                            else
                            {
                                ++assetLoadingCount;
                                if (!preLoadTask.Start())
                                {
                                    value.status = LoadRequest.Status.Failed;
                                }
                            }
                        }
                        else
                        {
                            value.status = LoadRequest.Status.LoadAsset;
                        }
                    }
                    else
                    {
                        value.status = LoadRequest.Status.Canceled;
                    }
                    break;

                case LoadRequest.Status.LoadAsset:
                    {
                        AssetBundleItem bundleItem = value.bundleItem;
                        // Scene bundles skip LoadAssetAsync and yield an AssetObject with a null
                        // asset that still carries the bundle reference.
                        if (bundleItem.bundleInfo.assetType != AssetType.Scene)
                        {
                            // Once LoadAssetAsync has started, canceled is not checked here; the
                            // request runs until the load completes or times out, and
                            // PostLoadAsset then turns a canceled one into Canceled and unloads
                            // its result.
                            if (value.req == null)
                            {
                                if (value.canceled)
                                {
                                    value.status = LoadRequest.Status.Canceled;
                                }
                                else if (bundleItem.tryAssetBundle != null)
                                {
                                    // The check uses >, so with MaxAssetLoadingNum 4 a count of 4
                                    // still passes and becomes 5, and the next request to reach
                                    // this point returns false and ends the pass.
                                    if (assetLoadingCount > MaxAssetLoadingNum)
                                    {
                                        return false;
                                    }
                                    ++assetLoadingCount;
                                    try
                                    {
                                        value.req = bundleItem.tryAssetBundle.LoadAssetAsync(value.assetPath, value.type ?? typeof(UnityEngine.Object));
                                    }
                                    catch (Exception e)
                                    {
                                        LogFile.Instance.LogException(e);
                                    }
                                    if (value.req != null)
                                    {
                                        value.reqBeginTimeMS = Utils.GetSystemTicksMS();
                                        m_curAsyncRequestCount++;
                                        m_lastAsyncRequestTimeMS = Utils.GetSystemTicksMS();
                                        // AssetBundleRequest.priority takes the ThreadPriority
                                        // int; progress jumps to 0.7, then tracks 0.7 +
                                        // req.progress * 0.2 and reaches 1 only when the asset is
                                        // read.
                                        value.req.priority = (int)value.priority;
                                        value.progress = 0.7f;
                                    }
                                    else
                                    {
                                        value.status = LoadRequest.Status.Failed;
                                    }
                                }
                            }
                            else if (this._AssetBundleRequestDone(value, dt) && value.ItsTimeToAsyncLoad())
                            {
                                // A completed request also waits for ItsTimeToAsyncLoad from
                                // BaseLoadReq before its asset is read. With CacheResult the
                                // AssetBundleRef carries the bundle id only when the bundle can be
                                // held strongly, plus the dependency id array from
                                // StartLoadBundle; a null asset gives the callback null.
                                if (m_curAsyncRequestCount > 0)
                                {
                                    m_curAsyncRequestCount--;
                                }
                                UnityEngine.Object asset = value.req.asset;
                                value.progress = 1f;
                                AssetBundleRef? nullableAbRef = null;
                                if ((value.flags & AssetLoadFlag.CacheResult) != 0)
                                {
                                    nullableAbRef = new AssetBundleRef
                                    {
                                        id = (value.bundleInfo.canStrongRef ? value.bundleId : string.Empty),
                                        depIds = value.bundleDepIds
                                    };
                                }
                                value.loadedAsset = (asset != null) ? new AssetObject(asset, value.assetPath, nullableAbRef) : null;
                                value.status = LoadRequest.Status.PostLoadAsset;
                            }
                            else
                            {
                                // Elapsed time since LoadAssetAsync began; a negative value fails
                                // the request just as 30000 ms or more does, and the pending count
                                // drops in both cases.
                                int num = Utils.GetSystemTicksMS() - value.reqBeginTimeMS;
                                // The request stays pending while 0 <= elapsed < 30000 ms and
                                // the request exists.
                                if ((num >= 0) && (num < Default_AssetBundleRequestOverTimeMS) && (value.req != null))
                                {
                                    ++assetLoadingCount;
                                    value.progress = 0.7f + (value.req.progress * 0.2f);
                                }
                                else
                                {
                                    if (m_curAsyncRequestCount > 0)
                                    {
                                        m_curAsyncRequestCount--;
                                    }
                                    LogFile.Instance.LogError("AssetBundleRequest over time! LoadAssetAsync: {0}, {1}", value.assetPath, DumpAssetBundleRequest(value.req));
                                    value.status = LoadRequest.Status.Failed;
                                }
                            }
                        }
                        else if (value.canceled)
                        {
                            value.status = LoadRequest.Status.Canceled;
                        }
                        else if (bundleItem.tryAssetBundle != null)
                        {
                            value.loadedAsset = null;
                            AssetBundleRef? nullable = null;
                            if ((value.flags & AssetLoadFlag.CacheResult) != 0)
                            {
                                nullable = new AssetBundleRef
                                {
                                    id = (value.bundleInfo.canStrongRef ? value.bundleId : string.Empty),
                                    depIds = value.bundleDepIds
                                };
                            }
                            value.loadedAsset = new AssetObject(null, value.assetPath, nullable);
                            value.status = LoadRequest.Status.PostLoadAsset;
                        }
                        break;
                    }
                case LoadRequest.Status.PostLoadAsset:
                    // The callback gets loadedAsset after the post-load task finishes, or at once
                    // when there is none. The finally block runs after the break too, so the node
                    // is removed, the bundle references are queued for release and the request is
                    // pooled even when the callback throws.
                    if (!value.canceled)
                    {
                        UserLoadTask postLoadTask = value.postLoadTask;
                        bool flag = false;
                        if (postLoadTask != null)
                        {
                            if (postLoadTask.started)
                            {
                                if (postLoadTask.IsFinished())
                                {
                                    flag = true;
                                }
                                else
                                {
                                    ++assetLoadingCount;
                                }
                            }
                            else
                            {
                                ++assetLoadingCount;
                                if (!postLoadTask.Start())
                                {
                                    value.status = LoadRequest.Status.Failed;
                                }
                            }
                        }
                        else
                        {
                            flag = true;
                        }
                        if (flag)
                        {
                            value.progress = 1f;
                            try
                            {
                                if (value.callback != null)
                                {
                                    value.callback(value.loadedAsset);
                                }
                                break;
                            }
                            catch (Exception e)
                            {
                                LogFile.Instance.LogException(e);
                                break;
                            }
                            finally
                            {
                                queue.Remove(it);
                                this.PushDeferUnrefBundle(value.bundleItem);
                                LoadRequest.Delete(ref value);
                            }
                        }
                    }
                    else
                    {
                        value.status = LoadRequest.Status.Canceled;
                    }
                    break;

                // Failed requests call back with null after dropping any loaded asset, then
                // release their references, log the asset path with the bundle item's stack info
                // and dump the manager.
                case LoadRequest.Status.Failed:
                    try
                    {
                        if (value.loadedAsset != null)
                        {
                            value.loadedAsset.UnloadAsset();
                            value.loadedAsset = null;
                        }
                        if (value.callback != null)
                        {
                            value.callback(null);
                        }
                    }
                    catch (Exception e)
                    {
                        LogFile.Instance.LogException(e);
                    }
                    finally
                    {
                        this.PushDeferUnrefBundle(value.bundleItem, -1);
                        queue.Remove(it);
                        LogFile.Instance.LogError("Load {0} failed. assetType = {1}{2}", value.assetPath, (value.bundleItem.bundleInfo != null) ? value.bundleItem.bundleInfo.assetType : AssetType.Undefined, Environment.NewLine + (value.bundleItem.stackInfo ?? "..."));
                        this.Dump();
                        LoadRequest.Delete(ref value);
                    }
                    break;

                // Canceled requests never call back; any loaded asset is unloaded and bundle
                // references are released as for other finished requests.
                case LoadRequest.Status.Canceled:
                    if (value.loadedAsset != null)
                    {
                        value.loadedAsset.UnloadAsset();
                        value.loadedAsset = null;
                    }
                    if (value.bundleItem != null)
                    {
                        this.PushDeferUnrefBundle(value.bundleItem, -1);
                        value.bundleItem = null;
                    }
                    queue.Remove(it);
                    LoadRequest.Delete(ref value);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Walks priorities 0 to 4, first appending requests deferred while that list was locked,
        /// then stepping each request once with the list locked. The next node is read before each
        /// step because the step may remove and pool the current one, and a step's exception is
        /// logged without ending the walk. Returns false when the time budget runs out or the
        /// asset-load limit stops the walk; Update then keeps m_cacheUpdated so skipped WaitBundle
        /// requests still see the new bundles next frame.
        /// </summary>
        private bool HandleAssetLoadingQueue(int dt)
        {
            int assetLoadingCount = 0;

            for (int i = 0; i < ThreadPriorityCount; ++i)
            {
                LinkedList<LoadRequest> queue = m_requestQueue[i];
                List<LoadRequest> deferQueue = m_requestDeferQueue[i];
                if (deferQueue.Count > 0)
                {
                    for (int index = 0; index < deferQueue.Count; ++index)
                    {
                        queue.AddLast(deferQueue[index]);
                    }
                    deferQueue.Clear();
                }

                try
                {
                    m_requestQueueLocked[i] = true;
                    for (var it = queue.First; it != null;)
                    {
                        var itNext = it.Next;
                        try
                        {
                            if (!this.ItsTimeToStep())
                            {
                                return false;
                            }
                            if (!this.HandleLoadRequest(queue, it, ref assetLoadingCount, dt))
                            {
                                return false;
                            }
                        }
                        catch (Exception e)
                        {
                            LogFile.Instance.LogException(e);
                        }
                        finally
                        {
                            it = itNext;
                        }
                    }
                }
                finally { m_requestQueueLocked[i] = false; }

            }
            return true;
        }

        /// <summary>
        /// The loader path is rootPath/id.ab; callers treat a null loader from AssetBundleCache as
        /// a bundle that was not found.
        /// </summary>
        private AssetBundleCache.ABLoader CreateBundleLoader(AssetBundleManifest.BundleInfo info)
        {
            string path = string.Format("{0}/{1}.ab", this.m_rootPath, info.id);
            return this.m_abCache.LoadFromCacheOrDownload(path, info);
        }

        /// <summary>
        /// An item counts as finished when its loader is done or an error is recorded.
        /// </summary>
        private bool _BundleWWWDone(AssetBundleItem value, int dt)
        {
            return value.isDone || !string.IsNullOrEmpty(value.error);
        }

        /// <summary>
        /// Both isDone and a progress of exactly 1 are required before the asset is read.
        /// </summary>
        private bool _AssetBundleRequestDone(LoadRequest value, int dt)
        {
            return value.req.isDone && (value.req.progress == 1f);
        }

        /// <summary>
        /// Per-frame pass over the bundle queues. Items with no references left are dropped from
        /// their queue. An item without a loader gets one from CreateBundleLoader, or an error when
        /// none can be made; an item whose loader is done reads assetBundle and logs any error. Any
        /// item with an open bundle or an error then moves into the cache, is registered as
        /// immortal when its manifest entry says so and bumps m_cacheUpdated, unless the cache is
        /// locked, in which case it stays queued until a later frame.
        /// </summary>
        private void HandleBundleLoadingQueue(int dt)
        {
            int bundleLoadingCount = 0;

            for (int n = 0; n < m_bundleQueue.Length; n++)
            {
                LinkedList<AssetBundleItem> queue = m_bundleQueue[n];
                LinkedListNode<AssetBundleItem> nextIt;
                for (var it = queue.First; it != null; it = nextIt)
                {
                    nextIt = it.Next;
                    AssetBundleItem value = it.Value;

                    if (value._ref <= 0)
                    {
                        queue.Remove(it);
                        continue;
                    }

                    if (value.tryAssetBundle == null)
                    {
                        ++bundleLoadingCount;
                        if (value.loader != null)
                        {
                            if (this._BundleWWWDone(value, dt) && value.ItsTimeToAsyncLoad())
                            {
                                try
                                {
                                    if (value.isDone)
                                    {
                                        // Only the getter call matters here; the local is not
                                        // read.
                                        var ab = value.assetBundle;
                                    }
                                }
                                finally
                                {
                                    if (!string.IsNullOrEmpty(value.error))
                                    {
                                        LogFile.Instance.LogError("{0}{1}{2}", value.error, Environment.NewLine, value.stackInfo ?? "...");
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (value.bundleInfo != null)
                            {
                                value.loader = this.CreateBundleLoader(value.bundleInfo);
                            }
                            if (value.loader == null)
                            {
                                if (value.bundleInfo != null)
                                {
                                    value.error = string.Format("bundle {0} not found!", value.bundleInfo.id);
                                    LogFile.Instance.LogError("{0}{1}{2}", value.error, Environment.NewLine, value.stackInfo ?? "...");
                                }
                            }
                        }
                    }

                    if (value.tryAssetBundle != null || !string.IsNullOrEmpty(value.error))
                    {
                        string id = value.bundleInfo.id;
                        if (!m_bundleCacheLocked)
                        {
                            this.m_bundleCache.Add(id, value);
                            if (value.bundleInfo.immortal)
                            {
                                this.m_bundleCache.IncreaseImmortalCount(id);
                            }
                            m_cacheUpdated++;
                            queue.Remove(it);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts each entry's delay down by dt and unrefs items whose delay reached zero, filling
        /// the freed slot with the last unchecked entry and re-checking that slot. Example: [A
        /// done, B pending, C done]: A is released and C moves to slot 0; C is released and B moves
        /// to slot 0; B stays; RemoveRange drops the two tail slots, leaving [B]. If the time
        /// budget stops the loop, the entries past last are already copies, so trimming rcount
        /// entries from the end drops only those.
        /// </summary>
        private void HandleDeferReleaseQueue(int dt)
        {
            if (m_deferReleaseQueue.Count > 0)
            {
                int last = m_deferReleaseQueue.Count - 1;
                int rcount = 0;
                int i = 0;
                while (i <= last && this.ItsTimeToStep())
                {
                    DeferReleaseAssetBundleItem value = m_deferReleaseQueue[i];
                    if (value != null)
                    {
                        value.delay -= dt;
                        if (value.delay > 0)
                        {
                            i++;
                            continue;
                        }

                        this.UnrefBundle(value.item);
                    }

                    if (last != i)
                    {
                        m_deferReleaseQueue[i] = m_deferReleaseQueue[last];
                    }

                    // moved last to i, so do the same at next iteration of i
                    --last;
                    ++rcount;
                }
                if (rcount > 0)
                {
                    m_deferReleaseQueue.RemoveRange(this.m_deferReleaseQueue.Count - rcount, rcount);
                }
            }
        }

        /// <summary>
        /// Cache first, then the loading queues; null when neither holds the id.
        /// </summary>
        private AssetBundleItem TryGetBundleItem(string id)
        {
            AssetBundleItem item = null;
            if (this.m_bundleCache.TryGetValue(id, out item, true))
            {
                return item;
            }
            // find in queue
            for (int n = 0; n < m_bundleQueue.Length; n++)
            {
                LinkedList<AssetBundleItem> queue = this.m_bundleQueue[n];
                LinkedListNode<AssetBundleItem> nextIt;
                for (var it = queue.First; it != null; it = nextIt)
                {
                    nextIt = it.Next;
                    AssetBundleItem value = it.Value;
                    if (value.bundleInfo.id == id)
                    {
                        return value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// First half of a synchronous bundle load. An open cached item is returned as is and an
        /// unopened one is dropped from the cache. Otherwise the item is taken out of its loading
        /// queue so the per-frame pass leaves it alone, or a new High-priority item is built from
        /// the manifest, and a loader is created if it has none. Returns null when the cache is
        /// locked, the id is unknown or no loader can be made; the returned item is not yet in the
        /// cache.
        /// </summary>
        private AssetBundleItem _PreloadBundleFromCache(string id)
        {
            AssetBundleItem item = null;
            if (this.m_bundleCache.TryGetValue(id, out item, true))
            {
                if (item.tryAssetBundle != null)
                {
                    return item;
                }
                else if (!m_bundleCacheLocked)
                {
                    m_bundleCache.Remove(id);
                }
            }
            if (m_bundleCacheLocked)
            {
                LogFile.Instance.LogError("BundleCache is locked!");
                return null;
            }

            AssetBundleItem loadedItem = null;
            for (int i = 0; i < m_bundleQueue.Length && loadedItem == null; ++i)
            {
                LinkedList<AssetBundleItem> queue = this.m_bundleQueue[i];
                LinkedListNode<AssetBundleItem> nextIt;
                for (var it = queue.First; it != null; it = nextIt)
                {
                    nextIt = it.Next;
                    AssetBundleItem value = it.Value;
                    if (value.bundleInfo.id == id)
                    {
                        loadedItem = value;
                        queue.Remove(it);
                        break;
                    }
                }
            }
            if (loadedItem == null)
            {
                loadedItem = AssetBundleItem.New();
                loadedItem.priority = ThreadPriority.High;
                loadedItem.bundleInfo = this.m_manifest.FindById(id);
                if (loadedItem.bundleInfo == null)
                {
                    LogFile.Instance.Log("bundle {0} not found.", id);
                }
            }
            if (loadedItem.tryAssetBundle == null && loadedItem.bundleInfo != null)
            {
                loadedItem.loader = loadedItem.loader ?? this.CreateBundleLoader(loadedItem.bundleInfo);
                if (loadedItem.loader == null)
                {
                    LogFile.Instance.Log("CreateBundleLoader failed.", id);
                    return null;
                }
            }

            if (loadedItem == null || loadedItem.loader == null)
            {
                return null;
            }

            return loadedItem;
        }

        /// <summary>
        /// Second half of a synchronous load: marks the loader for sync loading and reads its
        /// assetBundle. A non-null bundle puts the item into the cache, as immortal when flagged,
        /// and returns true; an error only bumps m_cacheUpdated and is logged. Returns false for a
        /// null item, a missing loader or a failure.
        /// </summary>
        private bool _WaitForBundleSyncLoading(AssetBundleItem loadingItem)
        {
            if (loadingItem != null && loadingItem.loader != null)
            {
                AssetBundleCache.ABLoader loader = loadingItem.loader;
                string id = loadingItem.bundleInfo.id;
                loader.syncLoadingMarked = true;
                if (loader.assetBundle != null)
                {
                    this.m_bundleCache.Add(id, loadingItem);
                    if (loadingItem.bundleInfo.immortal)
                    {
                        this.m_bundleCache.IncreaseImmortalCount(id);
                    }
                    m_cacheUpdated++;
                    return true;
                }
                else if (!string.IsNullOrEmpty(loader.error))
                {
                    m_cacheUpdated++;
                    LogFile.Instance.Log("WaitForBundleLoading: bundle load failed.{0}{1}{2}", id, Environment.NewLine, loadingItem.stackInfo ?? "...");
                }
            }
            return false;
        }

        /// <summary>
        /// With EnhanceSyncLoadingSpeed, on by default, _Load prepares loaders for every bundle
        /// first and checks them afterwards in WaitForBundleSyncLoading; without it each bundle is
        /// prepared and checked here in one call and WaitForBundleSyncLoading just returns true.
        /// </summary>
        private AssetBundleItem SyncPreloadBundleFromCache(string id)
        {
            if (EnhanceSyncLoadingSpeed)
            {
                return _PreloadBundleFromCache(id);
            }
            else
            {
                return SyncLoadBundleFromCache(id);
            }
        }

        private bool WaitForBundleSyncLoading(AssetBundleItem loadingItem)
        {
            if (EnhanceSyncLoadingSpeed)
            {
                return _WaitForBundleSyncLoading(loadingItem);
            }
            return true;
        }

        private AssetBundleItem SyncLoadBundleFromCache(string id)
        {
            // maybe in cache
            AssetBundleItem loadingItem = this._PreloadBundleFromCache(id);
            // notify async loading
            if (this._WaitForBundleSyncLoading(loadingItem))
            {
                return loadingItem;
            }
            return null;
        }


        /// <summary>
        /// Trims the cache when it holds more than maxSize items, MaxCacheItemNum when maxSize is
        /// negative, and locks it for the duration. Candidates have no immortal count and an item
        /// with no references or no open bundle; they are sorted by lived time, longest first, and
        /// removed from the end, shortest-lived first, until the excess is gone or candidates run
        /// out. Example: maxSize 3, five items, candidates lived 100, 500 and 300 ms: the excess of
        /// 2 removes 100 then 300.
        /// </summary>
        private void CheckBundleCacheSize(int maxSize = -1)
        {
            if (m_bundleCacheLocked)
            {
                return;
            }
            try
            {
                m_bundleCacheLocked = true;
                if (maxSize < 0)
                {
                    maxSize = MaxCacheItemNum;
                }
                if (m_bundleCache.Count > maxSize)
                {
                    List<DataCache<string, AssetBundleItem>.CacheValueInfo> infoList = null;
                    m_bundleCache.Clear((DataCache<string, AssetBundleItem>.CacheValueInfo info) =>
                    {
                        if (info.immortalCount == 0)
                        {
                            if (info.value._ref == 0 || info.value.tryAssetBundle == null)
                            {
                                if (infoList == null)
                                {
                                    infoList = new List<DataCache<string, AssetBundleItem>.CacheValueInfo>();
                                }
                                infoList.Add(info);
                            }
                        }
                        return true;
                    });
                    if (infoList != null)
                    {
                        infoList.Sort((DataCache<string, AssetBundleItem>.CacheValueInfo l, DataCache<string, AssetBundleItem>.CacheValueInfo r) =>
                        {
                            return (r.livedTime - l.livedTime);
                        });

                        int num = m_bundleCache.Count - maxSize;
                        for (int j = infoList.Count - 1; j >= 0; j--)
                        {
                            if (num <= 0)
                            {
                                break;
                            }
                            num--;
                            m_bundleCache.Remove(infoList[j].key);
                        }
                    }
                }
            }
            finally
            {
                m_bundleCacheLocked = false;
            }
        }

        #endregion

        #region （公开 & 实现）

        // 清理缓存文件.(not support yet~)
        public static long ClearBundleCachedFiles()
        {
            return 0;
        }

        /// <summary>
        /// Manual sweep, skipped while locked or disabled. Deferred releases run first with dt
        /// 100000 when forced, which ends any delay of that size or less at once, or 1 ms
        /// otherwise. A forced sweep then runs a Full cache sweep with sweepImmediately set, a
        /// normal one an Incremental sweep, and AssetBundleCache updates when anything was cleaned.
        /// The return value is 0 on every path.
        /// </summary>
        public int Sweep(bool force)
        {
            if (!m_bundleCacheLocked)
            {
                if (!sweepEnabled)
                {
                    return 0;
                }

                LogFile.Instance.Log("AssetBundle: opened/loaded, {0}/{1}", curOpenedBundleCount, curLoadedBundleCount);

                this.HandleDeferReleaseQueue(force ? 100000 : 1);
                int cleanCnt = 0;
                if (force)
                {
                    try
                    {
                        _GcSweepingStrategy.sweepImmediately = true;
                        cleanCnt = this.m_bundleCache.Sweep(DataCacheSweepLevel.Full);
                    }
                    catch (Exception e)
                    {
                        LogFile.Instance.LogException(e);
                    }
                    finally
                    {
                        _GcSweepingStrategy.sweepImmediately = false;
                    }
                }
                else
                {
                    cleanCnt = this.m_bundleCache.Sweep(DataCacheSweepLevel.Incremental);
                }

                if (cleanCnt > 0 && this.m_abCache != null)
                {
                    m_abCache.Update();
                }
            }
            return 0;
        }

        /// <summary>
        /// False when no manifest is loaded.
        /// </summary>
        public bool Exists(string assetPath)
        {
            return this.m_manifest != null && this.m_manifest.Exists(assetPath);
        }

        /// <summary>
        /// Only the main request lists are searched; a request still in a defer list is not seen
        /// here or by FindRequest until its priority's next pass merges it.
        /// </summary>
        public bool IsLoading(string assetPath)
        {
            for (int i = 0; i < ThreadPriorityCount; ++i)
            {
                for (LinkedListNode<LoadRequest> it = m_requestQueue[i].First; it != null; it = it.Next)
                {
                    if (it.Value.assetPath == assetPath)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private LoadRequest FindRequest(uint id)
        {
            for (int i = 0; i < m_requestQueue.Length; ++i)
            {
                LinkedList<LoadRequest> queue = m_requestQueue[i];
                if (queue.Count > 0)
                {
                    for (LinkedListNode<LoadRequest> it = queue.First; it != null; it = it.Next)
                    {
                        if (it.Value != null && it.Value.id == id)
                        {
                            return it.Value;
                        }
                    }
                }
            }
            return null;
        }

        // Loading progress: 0 ~ 1
        public float GetLoadingProgress(uint id)
        {
            // -1 for an unknown, finished, canceled or failed request; otherwise a value from 0 to
            // 1 as set by the status steps.
            LoadRequest request = this.FindRequest(id);
            if (request != null && !request.canceled && request.status != LoadRequest.Status.Failed)
            {
                return request.progress;
            }
            return -1;
        }

        /// <summary>
        /// Fake ids with the high bit set report success without a search. A found request is only
        /// marked and its tasks canceled; HandleLoadRequest removes it at its next step. Returns
        /// false when the id is not found, is already canceled or an exception is caught.
        /// </summary>
        public bool CancelLoading(uint id)
        {
            try
            {
                if ((id & 0x80000000) != 0)
                {
                    return true;
                }
                LoadRequest request = this.FindRequest(id);
                if (request != null && !request.canceled)
                {
                    request.canceled = true;
                    if (request.preLoadTask != null)
                    {
                        request.preLoadTask.Cancel();
                    }
                    if (request.postLoadTask != null)
                    {
                        request.postLoadTask.Cancel();
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                LogFile.Instance.LogException(e);
            }
            return false;
        }

        #endregion

        #region （帧循环系）

        //-----------------------------------------------------------------------
        //--------------------- 以下全部帧循环系 --------------------------------
        //-----------------------------------------------------------------------

        private int GetUpdateStepElapsedMS()
        {
            // Milliseconds since the start of the current Update.
            return ((Utils.GetSystemTicksMS() - this.m_lastTickTime));
        }

        /// <summary>
        /// Time budget for loading work: true whenever Application.backgroundLoadingPriority is not
        /// Low, and under Low only within 5 ms of the start of Update.
        /// </summary>
        private bool ItsTimeToStep()
        {
            return ((Application.backgroundLoadingPriority != ThreadPriority.Low) || (this.GetUpdateStepElapsedMS() <= Default_MaxLoadingStepIntervalMS));
        }

        /// <summary>
        /// Frame step. The order matters: finished bundles move into the cache first so requests
        /// walked in the same frame can see them, then requests advance, then deferred releases
        /// run. The incremental sweep runs only when no LoadAssetAsync is pending and the cache is
        /// not locked, with frameCollectCount reset so Collectable can cap evictions in this frame.
        /// </summary>
        public void Update()
        {
            int timeTick = Utils.GetSystemTicksMS();
            int elapsedTime = (timeTick - this.m_lastTickTime);
            this.m_lastTickTime = timeTick;

            this.m_fpsCounter.Update();
            this.HandleBundleLoadingQueue(elapsedTime);
            bool flag2 = this.HandleAssetLoadingQueue(elapsedTime);
            this.HandleDeferReleaseQueue(elapsedTime);
            if (flag2)
            {
                this.m_cacheUpdated = 0;
            }
            // After 150000 ms, five times the request timeout, with no new asynchronous load, a
            // non-zero pending count is treated as stale and reset so sweeping can resume.
            if (m_curAsyncRequestCount > 0 && Mathf.Abs(timeTick - m_lastAsyncRequestTimeMS) > Default_AssetBundleRequestOverTimeMS * 5)
            {
                m_curAsyncRequestCount = 0;
                LogFile.Instance.Log("LoadAssetAsync may overtime, reset async op count.");
            }

            if (!this.m_bundleCacheLocked && this.m_curAsyncRequestCount == 0)
            {
                this.m_bundleCacheLocked = true;
                _GcSweepingStrategy.frameCollectCount = 0;
                _GcSweepingStrategy.incrementalSweeping = true;
                try
                {
                    if (this.m_bundleCache.Sweep(DataCacheSweepLevel.Incremental) > 0 && this.m_abCache != null)
                    {
                        this.m_abCache.Update();
                    }
                }
                finally
                {
                    this.m_bundleCacheLocked = false;
                    _GcSweepingStrategy.incrementalSweeping = false;
                }
            }
        }

        #endregion

        #region （资源加载系, 供外部了直接调用）

        //-----------------------------------------------------------------------
        //-------------------- 以下全部资源加载系函数 ----------------------------
        //-----------------------------------------------------------------------

        private static uint _loadReqIdGen = 1;

        public static uint GenAsyncId()
        {
            // since the high bit is used as a mark for fake id, we need to clear the high bit in normal id.
            _loadReqIdGen = ((_loadReqIdGen + 1u) & ~0x80000000);
            // Example: after 5 the next id is 6; after 0x7FFFFFFF the sum 0x80000000 masks to 0.
            return _loadReqIdGen;
        }

        /// <summary>
        /// Fake ids share the counter but carry the high bit, so IsFakeAsyncId and CancelLoading
        /// can tell them from LoadAsync ids.
        /// </summary>
        public static uint GenFakeAsyncId()
        {
            return GenAsyncId() | 0x80000000;
        }

        public static bool IsFakeAsyncId(uint id)
        {
            if ((id & 0x80000000) != 0)
                return true;
            return false;
        }

        /// <summary>
        /// Returns 0 without queuing when no manifest is loaded or the asset has no bundle;
        /// otherwise queues a pooled request and returns its id, and Update advances it from there.
        /// DisableStrongReferences strips CacheResult so the result carries no bundle ids.
        /// </summary>
        public uint LoadAsync(string assetPath, Action<AssetObject> callback, Type type = null, AssetLoadFlag flags = AssetLoadFlag.None, ThreadPriority priority = ThreadPriority.Normal)
        {
            uint reqId = 0;
            if (this.m_manifest != null)
            {
                AssetBundleManifest.BundleInfo bundleInfo = this.m_manifest.Find(assetPath);
                if (bundleInfo != null)
                {
                    reqId = GenAsyncId();
                    LoadRequest tmpReuqest = LoadRequest.New();
                    tmpReuqest.assetPath = assetPath;
                    tmpReuqest.type = type;
                    tmpReuqest.bundleId = bundleInfo.id;
                    tmpReuqest.callback = callback;
                    tmpReuqest.priority = priority;
                    tmpReuqest.status = LoadRequest.Status.None;
                    tmpReuqest.bundleInfo = bundleInfo;
                    tmpReuqest.id = reqId;
                    tmpReuqest.flags = flags;
                    if (DisableStrongReferences)
                    {
                        tmpReuqest.flags &= unchecked((AssetLoadFlag)~AssetLoadFlag.CacheResult);
                    }

                    int pri = (int)priority;
                    // While HandleAssetLoadingQueue is walking this priority, as when LoadAsync is
                    // called from a load callback, the request goes to the defer list and joins
                    // the queue at the start of the next pass.
                    if (!this.m_requestQueueLocked[pri])
                    {
                        m_requestQueue[pri].AddLast(tmpReuqest);
                    }
                    else
                    {
                        this.m_requestDeferQueue[pri].Add(tmpReuqest);
                    }
                }
            }
            return reqId;
        }

        /// <summary>
        /// Synchronous counterpart of LoadAsync; returns null on any failure.
        /// </summary>
        public AssetObject Load(string assetPath, Type type = null, AssetLoadFlag flags = AssetLoadFlag.None)
        {
            try
            {
                this.BeginLoading();

                if (DisableStrongReferences)
                {
                    flags &= unchecked((AssetLoadFlag)~AssetLoadFlag.CacheResult);
                }

                return this._Load(assetPath, type, flags);
            }
            finally
            {
                this.EndLoading();
            }
        }

        // 收集某个 bundle 完整的 依赖列表
        private void GetAssetDeps(AssetBundleManifest.BundleInfo info, List<AssetBundleManifest.BundleInfo> deps, HashSet<string> hashSet)
        {
            // Same depth-first walk as GetAllDeps but collecting BundleInfo objects; the caller's
            // hashSet prevents repeats and cycles.
            if (info != null)
            {
                string id = info.id;
                if (hashSet.Add(id))
                {
                    deps.Add(info);
                }
                if (info.deps != null)
                {
                    for (int i = 0; i < info.deps.Count; ++i)
                    {
                        AssetBundleManifest.BundleInfo dep = info.deps[i];

                        string depId = info.deps[i].id;
                        if (hashSet.Add(depId))
                        {
                            deps.Add(dep);
                            if (depId != id)
                            {
                                AssetBundleManifest.BundleInfo depInfo = this.m_manifest.FindById(depId);
                                GetAssetDeps(depInfo, deps, hashSet);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads each direct dependency and then the main bundle synchronously, taking one _ref on
        /// each for the length of the call plus a _weakref for bundles not held strongly. The asset
        /// is read with LoadAsset unless the bundle is a scene bundle. The temporary references are
        /// given back in finally; the AssetBundleRef in the result records bundle ids in the form
        /// RefBundle accepts.
        /// </summary>
        private AssetObject _Load(string assetPath, Type type = null, AssetLoadFlag flags = AssetLoadFlag.None)
        {
            UnityEngine.Object obj2 = null;
            string[] depIds = null;
            string assetId = string.Empty;
            AssetBundleRef? nullableAbRef;
            if (this.m_manifest == null)
            {
                LogFile.Instance.LogError("ABM.Load(): No Manifest loaded.");
            }
            else
            {
                AssetBundleManifest.BundleInfo info = this.m_manifest.Find(assetPath);
                if (info == null)
                {
                    if (DebugMode)
                    {
                        LogFile.Instance.LogError("ABM.Load(): {0} not found.", assetPath);
                    }
                }
                else
                {
                    bool loadOK = true;
                    int refCount = 0;
                    // refBufferOffset marks where this call's items start; they are popped from
                    // the end in finally, which works because a nested _Load pushes and pops its
                    // own items above them.
                    List<AssetBundleItem> refBuffer = this.m_bundleRefBuffForSyncLoad;
                    int refBufferOffset = refBuffer.Count;
                    try
                    {
                        // load assets
                        if (info.deps != null)
                        {
                            if ((flags & AssetLoadFlag.CacheResult) != 0)
                            {
                                depIds = new string[info.deps.Count];
                            }
                            for (int i = 0; i < info.deps.Count; i++)
                            {
                                AssetBundleManifest.BundleInfo dep = info.deps[i];
                                string depId = dep.id;
                                // A dependency that cannot be prepared stops the loop and the main
                                // bundle is skipped, while references already taken are still
                                // released in finally.
                                AssetBundleItem depBundle = this.SyncPreloadBundleFromCache(depId);
                                if (depBundle != null)
                                {
                                    refBuffer.Add(depBundle);
                                    refCount++;
                                    ++depBundle._ref;

                                    // Weak dependencies get an empty string in depIds so later
                                    // RefBundle and UnrefBundle calls skip them.
                                    if ((flags & AssetLoadFlag.CacheResult) == 0 || !dep.canStrongRef)
                                    {
                                        ++depBundle._weakref;
                                        depId = string.Empty;
                                    }

                                    if (depIds != null)
                                    {
                                        depIds[i] = depId;
                                    }
                                }
                                else
                                {
                                    loadOK = false;
                                    break;
                                }
                            }
                        }

                        if (loadOK)
                        {
                            AssetBundleItem mainBundle = this.SyncPreloadBundleFromCache(info.id);
                            if (mainBundle != null)
                            {
                                refBuffer.Add(mainBundle);
                                refCount++;
                                ++mainBundle._ref;
                                if ((flags & AssetLoadFlag.CacheResult) == 0 || !info.canStrongRef)
                                {
                                    ++mainBundle._weakref;
                                }
                                else
                                {
                                    assetId = info.id;
                                }

                                bool allOk = true;
                                // Checks each prepared bundle in order; the first failure skips
                                // the asset load.
                                for (int i = 0; i < refCount; ++i)
                                {
                                    AssetBundleItem dep = refBuffer[refBufferOffset + i];
                                    if (!this.WaitForBundleSyncLoading(dep))
                                    {
                                        allOk = false;
                                        break;
                                    }
                                }

                                if (allOk && mainBundle.bundleInfo.assetType != AssetType.Scene)
                                {
                                    try
                                    {
                                        obj2 = mainBundle.tryAssetBundle.LoadAsset(assetPath, type ?? typeof(UnityEngine.Object));
                                    }
                                    catch (Exception e)
                                    {
                                        string err = assetPath + "  " + e.ToString();
                                        LogFile.Instance.LogError(err);
                                    }
                                }
                            }
                            else if (DebugMode)
                            {
                                LogFile.Instance.LogError("ABM.Load(): LoadBundleFromCache( {0} ) failed\n{1}", info.id, info.path);
                            }
                        }
                    }
                    finally
                    {
                        if (refCount > 0)
                        {
                            for (int i = 0; i < refCount; ++i)
                            {
                                refBuffer[refBufferOffset + i]._ref--;
                            }
                            refBuffer.RemoveRange(refBuffer.Count - refCount, refCount);
                        }
                    }
                }
            }

            nullableAbRef = null;

            if ((flags & AssetLoadFlag.CacheResult) != 0)
            {
                nullableAbRef = new AssetBundleRef() { id = assetId, depIds = depIds };
            }

            // UnityEngine.Object's bool conversion is false for null and destroyed objects, so a
            // scene bundle or a failed load returns null.
            return obj2 ? new AssetObject(obj2, assetPath, nullableAbRef) : null;
        }

        /// <summary>
        /// Fills the ABMApi delegate table with calls into this singleton. BeginLoading,
        /// EndLoading, HasLoaded, RefBundle and UnrefBundle return false when no valid instance
        /// exists; entries such as Load, LoadAsync and Update call sharedInstance directly.
        /// </summary>
        public static void InitAPI()
        {
            Debug.Log("=============== AssetBundleManager.InitAPI()");

            ABMApi.Func_IsValid = () => { return Singleton<AssetBundleManager>.valid; };
            ABMApi.Func_GetLoadingTimeMSPerFrame = () => { return Singleton<AssetBundleManager>.sharedInstance.loadingTimeMSPerFrame; };
            ABMApi.Func_GetFPS = () => { return Singleton<AssetBundleManager>.sharedInstance.fps; };
            ABMApi.Func_GetAvgFPS = () => { return Singleton<AssetBundleManager>.sharedInstance.avgFps; };
            ABMApi.Func_BeginLoading = () => { return Singleton<AssetBundleManager>.valid && Singleton<AssetBundleManager>.sharedInstance.BeginLoading(); };
            ABMApi.Func_EndLoading = () => { return Singleton<AssetBundleManager>.valid && Singleton<AssetBundleManager>.sharedInstance.EndLoading(); };
            ABMApi.Func_SetDebugMode = (debug) => { SetDebugMode(debug); };
            ABMApi.Func_Create = () => { return Singleton<AssetBundleManager>.Create() != null; };
            ABMApi.Func_Destroy = () => { Singleton<AssetBundleManager>.Destroy(); };
            ABMApi.Func_EnableSweep = (bool v) => { sweepEnabled = v; };
            ABMApi.Func_GetLoadingProgress = (id) => { return Singleton<AssetBundleManager>.sharedInstance.GetLoadingProgress(id); };
            ABMApi.Func_HasLoaded = () => { return Singleton<AssetBundleManager>.valid && Singleton<AssetBundleManager>.sharedInstance.loaded; };
            ABMApi.Func_IsSweepEnabled = () => { return sweepEnabled; };
            ABMApi.Func_Load = (assetPath, type, flags) => { return Singleton<AssetBundleManager>.sharedInstance.Load(assetPath, type, flags); };
            ABMApi.Func_LoadAsync = (assetPath, callback, type, flags, priority) => { return Singleton<AssetBundleManager>.sharedInstance.LoadAsync(assetPath, callback, type, flags, priority); };
            ABMApi.Func_LoadManifest = (fullPath, removeDefaultBundleDependencies) => { return Singleton<AssetBundleManager>.sharedInstance.LoadManifest(fullPath, removeDefaultBundleDependencies); };
            ABMApi.Func_GetAllBundleIdList = (List<string> pathNames) => { return Singleton<AssetBundleManager>.sharedInstance.GetDependencies(pathNames); };
            ABMApi.Func_RegisterAssetMonitor = (string path, Action<string> notifyCallback) => { return Singleton<AssetBundleManager>.sharedInstance.RegisterAssetMonitor(path, notifyCallback); };
            ABMApi.Func_OnEditorGUI = (position) => { Singleton<AssetBundleManager>.sharedInstance.OnEditorGUI(position); };
            ABMApi.Func_Update = () => { Singleton<AssetBundleManager>.sharedInstance.Update(); };
            ABMApi.Func_Exists = (assetPath) => { return Singleton<AssetBundleManager>.sharedInstance.Exists(assetPath); };
            ABMApi.Func_GenFakeAsyncId = () => { return AssetBundleManager.GenFakeAsyncId(); };
            ABMApi.Func_CancelLoading = (id) => { return Singleton<AssetBundleManager>.sharedInstance.CancelLoading(id); };
            ABMApi.Func_ClearBundleCachedFiles = () => { return AssetBundleManager.ClearBundleCachedFiles(); };
            ABMApi.Func_Sweep = (force) => { return Singleton<AssetBundleManager>.sharedInstance.Sweep(force); };
            ABMApi.Func_RefBundle = (id, depids) => { return Singleton<AssetBundleManager>.valid && Singleton<AssetBundleManager>.sharedInstance.RefBundle(id, depids); };
            ABMApi.Func_UnrefBundle = (id, depids) => { return Singleton<AssetBundleManager>.valid && Singleton<AssetBundleManager>.sharedInstance.UnrefBundle(id, depids); };
        }

        /// <summary>
        /// Minutes and seconds without padding: 125000 ms gives 125 s and "2:5".
        /// </summary>
        private static string FormatTimeMS(int timeMS)
        {
            int sec = timeMS / 1000;
            return string.Format("{0}:{1}", sec / 60, sec % 60);
        }

        /// <summary>
        /// One-line summary of an item: its id, reference count and bundle file name.
        /// </summary>
        private static string _GetBrief(AssetBundleItem item)
        {
            string relPath = System.IO.Path.GetFileName(item.bundleInfo.path);
            return string.Format("{0}, ref = {1}: {2}", item.bundleInfo.id, item._ref, relPath);
        }

        /// <summary>
        /// Lists cache entries sorted ascending by immortal count, generation, lived time, last
        /// touched time and weak reference count, then memory-loaded bundles first, then by key;
        /// the callback given to Clear only gathers entries and returns true.
        /// </summary>
        private List<DataCache<string, AssetBundleItem>.CacheValueInfo> GetSortedABItems()
        {
            var items = new List<DataCache<string, AssetBundleItem>.CacheValueInfo>();
            m_bundleCache.Clear((info) =>
            {
                items.Add(info);
                return true;
            });

            if (items.Count > 0)
            {
                items.Sort((l, r) =>
                {
                    int limmCnt = l.immortalCount;
                    int rimmCnt = r.immortalCount;
                    if (limmCnt != rimmCnt)
                    {
                        return limmCnt - rimmCnt;
                    }
                    if (l.generation != r.generation)
                    {
                        return (l.generation - r.generation);
                    }
                    if (l.livedTime != r.livedTime)
                    {
                        return (l.livedTime - r.livedTime);
                    }
                    if (l.lastTouchedTime != r.lastTouchedTime)
                    {
                        return (l.lastTouchedTime - r.lastTouchedTime);
                    }
                    if (l.value._weakref != r.value._weakref)
                    {
                        return (l.value._weakref - r.value._weakref);
                    }
                    if (l.value.loader.isLoadFromMemory != r.value.loader.isLoadFromMemory)
                    {
                        int lfmOff = l.value.loader.isLoadFromMemory ? 1 : 0;
                        int rfmOff = r.value.loader.isLoadFromMemory ? 1 : 0;
                        return (rfmOff - lfmOff);
                    }
                    return l.key.CompareTo(r.key);
                });
            }
            return items;
        }

        public static int AssetBundleReleaseDelayMS
        {
            get
            {
                return _AssetBundleReleaseDelayMS;

            }
            set
            {
                // Zero or less falls back to the default, so -5 or 0 both give 0 here, while the
                // same input gives 250 for CacheSweepIntervalMS.
                _AssetBundleReleaseDelayMS = (value > 0) ? value : AssetBundleManager.Default_AssetBundleReleaseDelayMS;
            }
        }

        /// <summary>
        /// The cache receives this value once when the singleton is built; since the int is passed
        /// by value, a later change does not reach an existing cache.
        /// </summary>
        public static int CacheSweepIntervalMS
        {
            get
            {
                return _CacheSweepIntervalMS;

            }
            set
            {
                _CacheSweepIntervalMS = (value > 0) ? value : AssetBundleManager.Default_CacheSweepIntervalMS;
            }
        }

        public static int MaxIncrementalCollectCount
        {
            get
            {
                return _MaxIncrementalCollectCount;

            }
            set
            {
                _MaxIncrementalCollectCount = (value > 0) ? value : AssetBundleManager.Default_MaxIncrementalCollectCount;
            }
        }

        public static int MaxBundleLoadingNum
        {
            get
            {
                return _MaxBundleLoadingNum;

            }
            set
            {
                _MaxBundleLoadingNum = (value > 0) ? value : AssetBundleManager.Default_MaxBundleLoadingNum;
            }
        }

        public static int MaxAssetLoadingNum
        {
            get
            {
                return _MaxAssetLoadingNum;

            }
            set
            {
                _MaxAssetLoadingNum = (value > 0) ? value : AssetBundleManager.Default_MaxAssetLoadingNum;
            }
        }

        /// <summary>
        /// Starts at 200, Default_MaxBundleOpenCount, from the static constructor;
        /// CheckBundleCacheSize uses it when called without a size.
        /// </summary>
        public static int MaxCacheItemNum
        {
            get
            {
                return _MaxCacheItemNum;

            }
            set
            {
                _MaxCacheItemNum = (value > 0) ? value : AssetBundleManager.Default_MaxCacheItemNum;
            }
        }

        public static int MaxDecompressTaskCount
        {
            get
            {
                return _MaxDecompressTaskCount;

            }
            set
            {
                _MaxDecompressTaskCount = (value > 0) ? value : AssetBundleManager.Default_MaxDecompressTaskCount;
            }
        }

        public static int WaitDecompressTaskTimeoutMS
        {
            get
            {
                return _WaitDecompressTaskTimeoutMS;

            }
            set
            {
                _WaitDecompressTaskTimeoutMS = (value > 0) ? value : AssetBundleManager.Default_WaitDecompressTaskTimeoutMS;
            }
        }

        public static string BundleFilePathVariant
        {
            get
            {
                return _BundleFilePathVariant;
            }
            set
            {
                // Null becomes an empty string and surrounding whitespace is trimmed.
                _BundleFilePathVariant = value ?? string.Empty;
                _BundleFilePathVariant = _BundleFilePathVariant.Trim();
            }
        }

        private void Dump(StringBuilder stringBuilder)
        {
            Debug.LogError(".... start Dup.............");
        }

        /// <summary>
        /// Brackets the dump with begin and end log lines; the end line is written even if logging
        /// the builder throws.
        /// </summary>
        public void Dump()
        {
            StringBuilder sb = StringUtils.newStringBuilder;
            try
            {
                LogFile.Instance.Log("AssetBundleManager dump begin...");
                Dump(sb);
                LogFile.Instance.Log(sb.ToString());
            }
            finally
            {
                LogFile.Instance.Log("AssetBundleManager dump end.");
            }
        }
        #endregion

        /// <summary>
        /// Runs before any instance field initializer, so m_bundleCache is built with the 500 ms
        /// sweep interval set here.
        /// </summary>
        static AssetBundleManager()
        {
            IsLoadBundleFromFromMemoryEnabled = false;

            AssetBundleManager.DebugMode = false;
            EnhanceSyncLoadingSpeed = true;
            DisableStrongReferences = false;

            _AssetBundleReleaseDelayMS = 10000;
            _CacheSweepIntervalMS = 500;
            _MaxIncrementalCollectCount = Default_MaxIncrementalCollectCount;
            _MaxBundleLoadingNum = Default_MaxBundleLoadingNum;
            _MaxAssetLoadingNum = Default_MaxAssetLoadingNum;
            _MaxCacheItemNum = Default_MaxBundleOpenCount;
            _MaxDecompressTaskCount = Default_MaxDecompressTaskCount;
            _WaitDecompressTaskTimeoutMS = Default_WaitDecompressTaskTimeoutMS;
            _MaxAsyncLoadingBlockTime = new int[8];
            _BundleFilePathVariant = string.Empty;

            // Four entries are set; the other slots of the eight-entry table stay 0.
            _MaxAsyncLoadingBlockTime[(int)ThreadPriority.Low] = 40;
            _MaxAsyncLoadingBlockTime[(int)ThreadPriority.BelowNormal] = 20;
            _MaxAsyncLoadingBlockTime[(int)ThreadPriority.Normal] = 20;
            _MaxAsyncLoadingBlockTime[(int)ThreadPriority.High] = 0;

            // always load from memory
            IsLoadBundleFromFromMemoryEnabled = true;
            // IsLoadBundleFromFromMemoryEnabled ends up true on every platform; the value is only
            // logged on iOS.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                LogFile.Instance.Log("AssetBundleManager.IsLoadBundleFromFromMemoryEnabled : {0} on {1}", IsLoadBundleFromFromMemoryEnabled, Application.platform);
            }

            // Replaces the default of 2 with the processor count.
            _MaxDecompressTaskCount = Mathf.Clamp(SystemInfo.processorCount, 1, SystemInfo.processorCount);
        }

        #region （自定义结构体, 队列啥的,数据类型）

        //-----------------------------------------------------------------------
        //------------------------------------ meta -----------------------------
        //-----------------------------------------------------------------------


        #region internal classes

        private class AssetBundleItem : BaseLoadReq, System.IDisposable
        {
            /// <summary>
            /// Pooled record for one bundle: its loader, manifest entry and two counters. _ref
            /// counts strong holders (requests, synchronous loads and RefBundle callers) and makes
            /// Collectable reject the item while its loader is valid; _weakref counts uses that
            /// were not held strongly and only decides the flag handed to the loader on release.
            /// </summary>
            internal AssetBundleCache.ABLoader loader;
            internal AssetBundleManifest.BundleInfo bundleInfo;



            internal int _ref;
            internal int _weakref;
            private string _error = string.Empty;

            #region dispose flow
            internal bool _disposed;
            /// <summary>
            /// The finalizer does not release on its own thread but hands Release to
            /// UnityThreadHelper.Dispatcher; the captured self keeps the item reachable until that
            /// runs.
            /// </summary>
            ~AssetBundleItem()
            {
                if (!_disposed)
                {
                    _disposed = true;
                    var self = this;  // make a reference to prevent the accidental clean

                    UnityThreadHelper.Dispatcher.Dispatch(() => { self.Release(); });
                }
            }

            /// <summary>
            /// Runs once per allocation thanks to _disposed; the cache's disposer delegate calls it
            /// before returning the item to the pool.
            /// </summary>
            public void Dispose()
            {
                if (!_disposed)
                {
                    _disposed = true;
                    Release();
                    System.GC.SuppressFinalize(this);
                }
            }

            /// <summary>
            /// Zeroes _ref, tells the loader whether any weak use happened, then disposes and
            /// detaches it.
            /// </summary>
            private void Release()
            {
                _ref = 0;
                if (this.loader != null)
                {
                    if (_weakref > 0)
                        loader._weakref = true;
                    else
                        loader._weakref = false;

                    loader.Dispose();
                    loader = null;

                }
            }
            #endregion //dispose flow


            /// <summary>
            /// RejectSoft while the item has a valid loader and manifest entry and is referenced or
            /// flagged Immortal, Accept otherwise. During an incremental sweep an acceptable item
            /// turns into RejectForbidSweep once the frame has collected MaxIncrementalCollectCount
            /// loaded bundles or the time budget is spent. A null item gives None.
            /// </summary>
            internal static DataCacheCollectableFlag Collectable(AssetBundleItem item)
            {
                if (item != null)
                {
                    DataCacheCollectableFlag flag = (item.loader != null && item.loader.valid && item.bundleInfo != null && (item._ref > 0 || item.bundleInfo.flags.HasFlag(AssetBundleManifest.Flags.Immortal))) ?
                        DataCacheCollectableFlag.RejectSoft : DataCacheCollectableFlag.Accept;
                    if (flag == DataCacheCollectableFlag.Accept && _GcSweepingStrategy.incrementalSweeping)
                    {
                        if (_GcSweepingStrategy.frameCollectCount >= AssetBundleManager.MaxIncrementalCollectCount || !Singleton<AssetBundleManager>.sharedInstance.ItsTimeToStep())
                        {
                            return DataCacheCollectableFlag.RejectForbidSweep;
                        }
                    }
                    return flag;
                }
                return DataCacheCollectableFlag.None;
            }

            internal UnityEngine.AssetBundle assetBundle
            {
                get
                {
                    return (this.loader != null) ? this.loader.assetBundle : null;
                }
            }

            internal UnityEngine.AssetBundle tryAssetBundle
            {
                get
                {
                    return (this.loader != null) ? this.loader.tryAssetBundle : null;
                }
            }

            internal bool isDone
            {
                get
                {
                    return (this.loader != null) && this.loader.isDone;
                }
            }

            /// <summary>
            /// Error text lives in the loader when there is one and in _error before a loader
            /// exists, as for a bundle whose loader could not be created.
            /// </summary>
            public string error
            {
                get
                {
                    return (this.loader != null) ? this.loader.error : this._error;
                }
                set
                {
                    if (this.loader != null)
                    {
                        this.loader.error = value;
                    }
                    else
                    {
                        this._error = value;
                    }
                }
            }


            private AssetBundleItem() : base()
            {
            }

            /// <summary>
            /// Pool construction hook: resets each field, including _disposed, so a reused item can
            /// be disposed again.
            /// </summary>
            protected override void _Ctor()
            {
                base._Ctor();
                loader = null;
                bundleInfo = null;
                _ref = 0;
                _weakref = 0;
                _disposed = false;
                _error = string.Empty;
            }

            protected override void _Dtor()
            {
                loader = null;
                bundleInfo = null;

                base._Dtor();
            }

            static AssetBundleItem()
            {
                // Registers the pool's construction, clean-up and creation hooks; with the
                // constructor private, the rest of the manager gets items only through New.
                SimplePool<AssetBundleItem>.CtorFunc = (item) => { item._Ctor(); };
                SimplePool<AssetBundleItem>.DtorFunc = (item) => { item._Dtor(); };
                SimplePool<AssetBundleItem>.CreateInstance = () => { return new AssetBundleItem(); };
            }

            public static AssetBundleItem New()
            {
                return SimplePool<AssetBundleItem>.sharedInstance.Allocate();
            }

            public static void Delete(ref AssetBundleItem self)
            {
                SimplePool<AssetBundleItem>.sharedInstance.Free(ref self);
            }
        }

        /// <summary>
        /// Base for optional work run before or after an asset load. Start works only from the
        /// unstarted state and returns false when OnStart throws; Cancel moves to the canceled
        /// state from any state, after which Start returns false and started stays false. The base
        /// OnStart succeeds and IsFinished reports done at once.
        /// </summary>
        private class UserLoadTask
        {
            private int state; //-1:cancel; 0:free; 1:start

            internal bool started
            {
                get
                {
                    return (this.state > 0);
                }
            }

            internal bool Start()
            {
                if (this.state == 0)
                {
                    this.state = 1;
                    try
                    {
                        return this.OnStart();
                    }
                    catch (Exception e)
                    {
                        LogFile.Instance.LogException(e);
                    }
                }
                return false;
            }

            internal void Cancel()
            {
                this.state = -1;
                try
                {
                    this.OnCancel();
                }
                catch (Exception e)
                {
                    LogFile.Instance.LogException(e);
                }
            }

            protected virtual bool OnStart() { return true; }

            protected virtual void OnCancel() { }

            public virtual bool IsFinished()
            {
                return true;
            }
        }

        private class LoadRequest : BaseLoadReq
        {
            /// <summary>
            /// Progress shares: dependencies fill 0 to 0.5, the open main bundle adds 0.2, the
            /// asset request moves it from 0.7 to 0.9, and reading the asset sets 1.
            /// </summary>
            internal const float LoadDepsWeight = 0.5f;
            internal const float LoadMainBundleWeight = 0.2f;
            internal const float LoadAssetWeight = 0.2f;

            internal string assetPath = string.Empty;
            internal Type type;
            internal Action<AssetObject> callback;
            internal string bundleId = string.Empty;
            internal string[] bundleDepIds;

            internal AssetBundleRequest req;
            internal int reqBeginTimeMS;

            internal AssetBundleItem bundleItem;
            internal AssetLoadFlag flags;

            internal AssetBundleManifest.BundleInfo bundleInfo;
            internal UserLoadTask preLoadTask;
            internal UserLoadTask postLoadTask;
            internal AssetObject loadedAsset;

            /// <summary>
            /// status drives HandleLoadRequest; canceled is a flag that HandleLoadRequest turns
            /// into the Canceled status at the request's next step.
            /// </summary>
            internal Status status;
            internal bool canceled;
            internal uint id;

            internal float progress;

            internal enum Status
            {
                None,
                LoadBundle,
                WaitBundle,
                PreLoadAsset,
                LoadAsset,
                PostLoadAsset,
                Done,
                Failed,
                Canceled
            }

            private LoadRequest() : base() { }


            // pool, 池, 類似 Java 物件池使用
            #region pool

            protected override void _Ctor()
            {
                base._Ctor();
                assetPath = string.Empty;
                type = null;
                callback = null;
                bundleId = string.Empty;
                bundleDepIds = null;
                req = null;
                reqBeginTimeMS = 0;
                bundleItem = null;
                flags = AssetLoadFlag.None;
                bundleInfo = null;
                preLoadTask = null;
                postLoadTask = null;
                loadedAsset = null;
                status = Status.None;
                canceled = false;
                id = 0;
                progress = 0f;
            }
            /// <summary>
            /// Clears the references a request holds before it returns to the pool, so pooled
            /// requests keep no callbacks, assets or bundle items alive.
            /// </summary>
            protected override void _Dtor()
            {
                assetPath = string.Empty;
                type = null;
                callback = null;
                bundleId = string.Empty;
                bundleDepIds = null;
                req = null;
                bundleItem = null;
                bundleInfo = null;
                preLoadTask = null;
                postLoadTask = null;
                loadedAsset = null;
                base._Dtor();
            }


            static LoadRequest()
            {
                SimplePool<LoadRequest>.CtorFunc = (item) => { item._Ctor(); };
                SimplePool<LoadRequest>.DtorFunc = (item) => { item._Dtor(); };
                SimplePool<LoadRequest>.CreateInstance = () => { return new LoadRequest(); };
            }

            public static LoadRequest New()
            {
                return SimplePool<LoadRequest>.sharedInstance.Allocate();
            }

            public static void Delete(ref LoadRequest self)
            {
                SimplePool<LoadRequest>.sharedInstance.Free(ref self);
            }

            #endregion pool 
        }

        /// 用于延迟释放的数据结构
        private class DeferReleaseAssetBundleItem
        {
            /// <summary>
            /// Bundle item whose request references UnrefBundle gives back once delay, in
            /// milliseconds, falls to zero or below.
            /// </summary>
            internal AssetBundleItem item;
            internal int delay;
        }
        #endregion

        #region GC Functions implmentation
        // 管理缓存的 GC 协调行为代理
        internal class _GcSweepingStrategy : GcSweepingStrategy
        {
            /// <summary>
            /// Static switches read by the cache callbacks: sweepImmediately makes Sweepable true,
            /// incrementalSweeping and frameCollectCount cap evictions in Update's sweep, and
            /// onExit marks items cleared at shutdown. Being static, they are shared by every
            /// manager instance.
            /// </summary>
            internal static bool sweepImmediately;
            internal static bool incrementalSweeping;
            internal static int frameCollectCount;
            internal static bool onExit;

            internal _GcSweepingStrategy() : base(0) { }

            public override bool Sweepable()
            {
                return sweepImmediately || base.Sweepable();
            }
        }

        internal class _GcGenerationStrategy : IGcGenerationStrategy
        {
            /// <summary>
            /// Generation rules in milliseconds: an entry advances once it has lived more than
            /// 10000 * gen ms and is collectable once untouched for more than 10000 * gen ms.
            /// Example: at generation 3 an entry needs over 30000 ms untouched; at generation 0 any
            /// positive idle time qualifies. Generations go up to 6.
            /// </summary>
            public const int MAX_GENERATION_INDEX = 6;
            private const int _genDelta = 10000;

            public static int Now() { return Utils.GetSystemTicksMS(); }

            public int GetMaxGenerationCount()
            {
                return MAX_GENERATION_INDEX;
            }

            public int GetGenerationLifeTime()
            {
                return _genDelta;
            }

            public bool NextGeneration(int gen, int lived)
            {
                return lived > _genDelta * gen;
            }

            public bool Collectable(int gen, int last)
            {
                return (Now() - last) > _genDelta * gen;
            }
        }
        #endregion

        /// <summary>
        /// Mirrors the header taken to sit just before the first element of a managed byte array: a
        /// type pointer and the int length that HackArraySizeCall rewrites.
        /// </summary>
        private struct ArrayHeader
        {
            internal IntPtr type;
            internal int length;
        }
        #endregion (自定义结构体, 队列啥的,数据类型）


        #region helper funcs

        /// <summary>
        /// Calls func with bytes seen as size long: the array's length field (ArrayHeader, just
        /// before the first element) is overwritten for the call and restored afterwards, so a
        /// pooled buffer larger than the data goes through without a copy. func must not keep the
        /// array.
        /// </summary>
        public static unsafe T HackArraySizeCall<T>(byte[] bytes, int size, Func<byte[], T> func)
        {
            // Example: a 100-byte pooled buffer with size 40 shows Length 40 to func; a size of
            // 100 or -1 passes the array through unchanged.
            if (size < 0 || size >= bytes.Length)
            {
                return func(bytes);
            }
            fixed (byte* p = bytes)
            {
                var pHeader = (ArrayHeader*)(p - sizeof(ArrayHeader));
                var length = pHeader->length;
                pHeader->length = size;
                try
                {
                    return func(bytes);
                }
                finally
                {
                    pHeader->length = length;
                }
            }
        }

        public static string GetBundleRootPath()
        {
            // The bundle root is the AssetBundles folder under the project asset root;
            // LoadManifest and UpdateRootPath both build on it.
            return Common.ProjectPath.GetAssetRoot() + "/AssetBundles";
        }


        public static int GetMaxAsyncLoadingBlockTime(ThreadPriority priority)
        {
            // Indexed by the ThreadPriority int: Low gives 40, BelowNormal and Normal 20, High 0.
            return _MaxAsyncLoadingBlockTime[(int)priority];
        }

        public static string DumpAssetBundleRequest(AssetBundleRequest req)
        {
            // Text used in the LoadAssetAsync timeout log; a null request gives a fixed message.
            if (req != null)
            {
                var sb = StringUtils.newStringBuilder;
                sb.AppendLine("Dump AssetBundleRequest:");
                sb.AppendFormat(" allowSceneActivation: {0}", req.allowSceneActivation).AppendLine();
                sb.AppendFormat(" isDone: {0}", req.isDone).AppendLine();
                sb.AppendFormat(" priority: {0}", req.priority).AppendLine();
                sb.AppendFormat(" progress: {0}", req.progress).AppendLine();
                return sb.ToString();
            }
            return "null AssetBundleRequest";
        }
        #endregion
    }
}
