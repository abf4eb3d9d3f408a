/*
 * Resolves asset paths and types and loads assets from the asset bundle manager or, failing that,
 * from Resources, either synchronously or asynchronously, and spawns prefab instances through a
 * SpawnPool. _FixAssetPathWithType first picks an extension and type. _Load and LoadAsync then try
 * the bundle under Assets/Resources/ and fall back to Resources with the extension and prefix
 * removed. Pooled prefab loads register a request with LoadReqQueueBank; the first request per
 * path starts LoadAsync, whose completion marks the queue ready, and TickAsyncLoading later
 * instantiates and fires callbacks. SetupHooks installs these methods as AssetLoader's hook
 * delegates.
 */
using System;
using System.Text;
using SolriTra;
using IxriNix.ArcReactor.Internal;
using Common;
using Common.Collections.Generic;
using UnityEngine;

using Object = UnityEngine.Object;
using Level = SolriTra.AssetLoader.Level;

namespace IxriNix.ArcReactor
{
    public static partial class AssetLoaderEx
    {
        /// <summary>
        /// These properties only forward to AssetLoader's static hooks, so setting one here sets it
        /// there as well.
        /// </summary>
        public static AssetLoader.PrefabPoolSettingsInitHook PrefabPoolSettingsInitHookFunc
        {
            get { return AssetLoader.PrefabPoolSettingsInitHookFunc; }
            set { AssetLoader.PrefabPoolSettingsInitHookFunc = value; }
        }

        public static AssetLoader.GetFallbackResourcePathHook GetFallbackResourcePathHookFunc
        {
            get { return AssetLoader.GetFallbackResourcePathHookFunc; }
            set { AssetLoader.GetFallbackResourcePathHookFunc = value; }
        }

        /// <summary>
        /// Returns the index of the extension's dot within the first len characters, or -1. It
        /// scans backwards at most MaxExtLength steps, stops at a path separator, and never
        /// inspects index 0. A dot whose suffix spells "asset" in any case is remembered and the
        /// scan continues. For "a/b.mesh.asset" the dot at 8 matches, the scan goes on and returns
        /// 3, giving ".mesh.asset"; for "x/foo.png" it stops at the first dot.
        /// </summary>
        private static int _IndexOfExt(string fullPathName, int len = -1)
        {
            if (len < 0)
            {
                len = fullPathName.Length;
            }
            int last = len - 1;
            int first = Math.Max(1, last - MaxExtLength);
            int matched = 0;
            string assetExt = "asset";
            int assetExtLen = assetExt.Length;
            int extIndex = -1;
            for (int i = last; i >= first; i--)
            {
                char c = fullPathName[i];
                if (c == '/' || c == '\\')
                {
                    break;
                }
                if (c == '.')
                {
                    extIndex = i;
                    if (matched != assetExtLen)
                    {
                        break;
                    }
                    // After the asset dot, letters are no longer compared; only a further dot or a
                    // separator matters.
                    matched = -1;
                }
                else if (matched >= 0)
                {
                    // Compares against "asset" from its last letter, since the scan runs right to
                    // left.
                    if (matched < assetExtLen && char.ToLower(c) == assetExt[assetExtLen - 1 - matched])
                    {
                        matched++;
                    }
                    else
                    {
                        matched = -1;
                    }
                }
            }
            return extIndex;
        }

        /// <summary>
        /// <br>修正预制体Prefab工程绝对路径.</br>
        /// </summary>
        /// <param name="filePath">待修正的资源路径. 如文件名; Resources下的相对路径</param>
        /// <param name="type">待加载的资源类型</param>
        /// <returns>修正后的加载参数</returns>
        private static LoadParams _FixAssetPathWithType(string filePath, Type type)
        {
            // With an extension, both builders copy the path as given and, if no type was passed,
            // the type is inferred from the extension. Without one, the extension is chosen from
            // the type. For "ui/panel" with a null type the result is "ui/panel.prefab",
            // "ui/panel" and GameObject.
            LoadParams ret = new LoadParams();
            ret.fullPath = StringUtils.AllocateStringBuilder();
            ret.fullPathWithoutExt = StringUtils.AllocateStringBuilder();
            // This length, rather than filePath.Length, bounds both the extension search and every
            // copy below.
            int len = StringHack.GetNTStringLength(filePath);
            int extIndex = _IndexOfExt(filePath, len);
            if (extIndex != -1)
            {
                ret.fullPath.Append(filePath, 0, len);
                ret.fullPathWithoutExt.Append(filePath, 0, extIndex);

                if (type == null)
                {
                    int extLen = len - extIndex;
                    using (var _ext = StringHack.AllocNTString())
                    {
                        // The extension goes to ClassifyAssetByExt as written, without
                        // lowercasing; an unmatched one ends up as Object.
                        type = GetTypeFromAssetType(
                            _ext.MakeTempNTString(filePath, extIndex, extLen)
                                .HackNTStringLength(_ext_ => ClassifyAssetByExt(_ext_), extLen));
                    }
                }
            }
            else
            {
                ret.fullPathWithoutExt.Append(filePath, 0, len);

                // Types with no branch below, Texture for example, leave fullPath empty. _Load and
                // LoadAsync then skip the bundle lookup and use Resources only.
                if (type != null)
                {
                    // Component types, Component itself included, are loaded through their prefab
                    // and so also get .prefab.
                    if (type == typeof(GameObject) || type.IsSubclassOf(typeof(Component)) || type == typeof(Component))
                    {
                        ret.fullPath.Append(filePath, 0, len).Append(PrefabExt);
                    }
                    else if (type == typeof(Animation))
                    {
                        ret.fullPath.Append(filePath, 0, len).Append(".anim");
                    }
                    else if (type == typeof(Shader))
                    {
                        ret.fullPath.Append(filePath, 0, len).Append(".shader");
                    }
                    else if (type == typeof(Material))
                    {
                        ret.fullPath.Append(filePath, 0, len).Append(".mat");
                    }
                    else if (type == typeof(Font))
                    {
                        ret.fullPath.Append(filePath, 0, len).Append(".ttf");
                    }
                    else if (type == typeof(Level))
                    {
                        ret.fullPath.Append(filePath, 0, len).Append(".unity");
                    }
                }
                else
                {
                    type = typeof(GameObject);
                    ret.fullPath.Append(filePath, 0, len).Append(PrefabExt);
                }
            }
            ret.type = type ?? typeof(Object);
            return ret;
        }

        /// <summary>
        /// Pre-incremented from zero, so the first id is 1 and 0 stays free to mean no request,
        /// which the cancel methods test for.
        /// </summary>
        private static uint _assetLoadReqIdGen;
        public static uint GenLoadReqId()
        {
            return ++_assetLoadReqIdGen;
        }

        /// <summary>
        /// Matches the whole extension including its dot, case-sensitively; anything unlisted gives
        /// InvalidAssetType. ".mesh.asset" is reachable only because _IndexOfExt returns two-part
        /// extensions ending in .asset.
        /// </summary>
        public static AssetType ClassifyAssetByExt(string ext)
        {
            AssetType type = AssetType.InvalidAssetType;
            switch (ext)
            {
                case ".ttf":
                    type = AssetType.Font;
                    break;
                case ".png":
                case ".tga":
                case ".jpg":
                case ".bmp":
                case ".psd":
                case ".dds":
                case ".exr":
                    type = AssetType.Texture;
                    break;
                case ".anim":
                    type = AssetType.Animation;
                    break;
                case ".controller":
                    type = AssetType.Controller;
                    break;
                case ".mat":
                    type = AssetType.Material;
                    break;
                case ".fbx":
                case ".obj":
                case ".mesh.asset":
                    type = AssetType.Mesh;
                    break;
                case ".shader":
                case ".cginc":
                    type = AssetType.Shader;
                    break;
                case ".cs":
                case ".js":
                    type = AssetType.Script;
                    break;
                case PrefabExt:
                    type = AssetType.Prefab;
                    break;
                case ".unity":
                    type = AssetType.Scene;
                    break;
                case ".txt":
                case ".lua":
                case ".json":
                case ".xml":
                    type = AssetType.TextAsset;
                    break;
                case ".bytes":
                    type = AssetType.BytesAsset;
                    break;
                case ".wav":
                case ".mp3":
                case ".ogg":
                    type = AssetType.Audio;
                    break;
                case ".mp4":
                    type = AssetType.AVProVideo;
                    break;
            }
            return type;
        }

        /// <summary>
        /// Lowercases the extension before matching, so "Icon.PNG" is a Texture; a path without an
        /// extension yields default(AssetType).
        /// </summary>
        public static AssetType ClassifyAsset(string filePath)
        {
            int extIndex = _IndexOfExt(filePath);
            if (extIndex != -1)
            {
                int extLen = filePath.Length - extIndex;
                using (var _ext = StringHack.AllocNTString())
                {
                    return _ext.MakeTempNTString(filePath, extIndex, extLen)
                               .HackNTStringLength(_ext_ => ClassifyAssetByExt(StringUtils.ToLower(ref _ext_)), extLen);
                }
            }
            return default(AssetType);
        }

        /// <summary>
        /// Kinds without a Unity type here, such as BytesAsset, Script or Controller, map to
        /// Object; Scene maps to AssetLoader.Level.
        /// </summary>
        public static Type GetTypeFromAssetType(AssetType type)
        {
            switch (type)
            {
                case AssetType.Prefab:
                    return typeof(GameObject);
                case AssetType.Texture:
                    return typeof(Texture);
                case AssetType.Animation:
                    return typeof(AnimationClip);
                case AssetType.Audio:
                    return typeof(AudioClip);
                case AssetType.Shader:
                    return typeof(Shader);
                case AssetType.Mesh:
                    return typeof(Mesh);
                case AssetType.Material:
                    return typeof(Material);
                case AssetType.Font:
                    return typeof(Font);
                case AssetType.TextAsset:
                    return typeof(TextAsset);
                case AssetType.Scene:
                    return typeof(Level);
            }
            return typeof(Object);
        }

        /// <summary>
        /// Prefab, Material, Scene and InvalidAssetType are not among these.
        /// </summary>
        public static bool IsPrimitiveAsset(AssetType type)
        {
            return type == AssetType.Audio
                || type == AssetType.Animation
                || type == AssetType.BytesAsset
                || type == AssetType.TextAsset
                || type == AssetType.Texture
                || type == AssetType.Mesh
                || type == AssetType.Font
                || type == AssetType.Shader
                || type == AssetType.AVProVideo
                || type == AssetType.Script
                || type == AssetType.Controller;
        }

        /// <summary>
        /// Fixes the type to GameObject, so a path without an extension gets .prefab; the resolved
        /// path from _Load is discarded.
        /// </summary>
        public static AssetObject LoadPrefabAsset(string filePath, AssetLoadFlag flags = AssetLoadFlag.None)
        {
            string unusedFilePath;
            return _Load(filePath, typeof(GameObject), out unusedFilePath, flags);
        }
        
        /// <summary>
        /// Spawns an instance of a loaded prefab from pool, keyed by poolName, which callers pass
        /// as the request's file path. With any option other than None it only makes sure a prefab
        /// pool exists and returns null. Exceptions are logged instead of thrown, and a
        /// non-GameObject asset gives null.
        /// </summary>
        private static Transform PoolInstantiate(string poolName, AssetObject assetObject, SpawnPool pool
            , AssetLoadOption option = AssetLoadOption.None
            , int assetUsageScopeMask = 0
            , string poolVariant = ""
        )
        {
            if (assetObject != null && assetObject.isGameObject)
            {
                Transform ins = null;
                try
                {
                    PrefabPool prefabPool = null;
                    PrefabsDictValue prefab = null;

                    // 批量加载对接
                    assetObject.name = poolName;
                    TryGetPrefab(poolName, pool, out prefab);
                    if (option != AssetLoadOption.None)
                    {
                        if (prefab == null)
                        {
                            prefabPool = PrefabPool.New().Init(assetObject, pool,
                                assetUsageScopeMask, true, poolVariant);
                            pool.CreatePrefabPool(prefabPool);
                        }
                    }
                    else
                    {
                        if (prefab != null)
                        {
                            // A new wrapper around the same underlying object as the pooled prefab
                            // is unloaded, and the pooled wrapper is spawned from instead.
                            if (assetObject.obj == prefab.asset.obj
                                && assetObject != prefab.asset)
                            {
                                assetObject.UnloadAsset();
                                assetObject = prefab.asset;
                            }
                        }
                        // Spawn can create a prefab pool and report it through prefabPool, which
                        // is what triggers the settings hook below.
                        ins = pool.Spawn(assetObject, ref prefabPool, assetUsageScopeMask, poolVariant);
                    }

                    // The settings hook runs only when a prefab pool was created in this call.
                    if (prefabPool != null && PrefabPoolSettingsInitHookFunc != null)
                    {
                        PrefabPoolSettingsInitHookFunc(poolName, prefabPool, pool);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }

                if (ins != null)
                {
                    UnityUtils.Reset(ins);
                }
                return ins;
            }
            return null;
        }

        public static bool IsInPool(string filePath, SpawnPool pool)
        {
            PrefabsDictValue prefab = null;
            return pool.prefabs.TryGetValue(filePath, out prefab) && prefab != null && prefab.valid;
        }

        /// <summary>
        /// An entry that exists but is null or no longer valid is removed from the pool's table and
        /// logged, and the method then reports no prefab.
        /// </summary>
        public static bool TryGetPrefab(string filePath, SpawnPool pool, out PrefabsDictValue prefab)
        {
            if (pool.prefabs.TryGetValue(filePath, out prefab))
            {
                if (prefab != null && prefab.valid)
                {
                    return true;
                }
                else
                {
                    pool.prefabs.Remove(filePath); // 可能发生过释放
                    LogFile.Instance.LogError("SpawnPool: Invalid prefab pool found: {0}", filePath);
                    prefab = null;
                }
            }
            return false;
        }

        public static AssetObject Load(string file,
          Type type, AssetLoadFlag flags = AssetLoadFlag.None)
        {
            string unusedFilePath;
            return _Load(file, type, out unusedFilePath, flags);
        }
 
        public static AssetObject Load(string file,
            Type type, out string fixedFilePath, AssetLoadFlag flags = AssetLoadFlag.None)
        {
            return _Load(file, type, out fixedFilePath, flags);
        }

        /// <summary>
        /// Tries the bundle first, then Resources. The bundle step needs ABMApi.loaded, a path not
        /// starting with Default/ and a chosen extension; a relative path gains Assets/Resources/
        /// plus any variant folder. With variant "hd", "ui/panel" is looked up as
        /// "Assets/Resources/hd/ui/panel.prefab". On a miss, Resources.Load gets "hd/ui/panel".
        /// Failures return null and are logged, outside silent mode.
        /// </summary>
        private static AssetObject _Load(string filePath, Type type, out string fixedFilePath, AssetLoadFlag flags)
        {
            AssetObject ret = null;
            fixedFilePath = string.Empty;
            try
            {
                string variant = AssetLoader.currentVariant;
                using (LoadParams _fixed = _FixAssetPathWithType(filePath, type))
                {
                    var bm = Singleton<AssetBundleManager>.sharedInstance;
                    if (ABMApi.loaded && !StringHack.StartsWith(filePath, DefaultRoot) && _fixed.fullPath.Length > 0)
                    {
                        if (!StringHack.StringBuilder_StartsWith(_fixed.fullPath, AssetsRoot))
                        {
                            _fixed.fullPath.Insert(0, ResourcesRoot);
                            if (!string.IsNullOrEmpty(variant))
                            {
                                // Both inserts use the same index, so the '/' goes in first and
                                // the variant lands in front of it.
                                _fixed.fullPath.Insert(ResourcesRoot.Length, '/');
                                _fixed.fullPath.Insert(ResourcesRoot.Length, variant);
                            }
                        }
                        bool bmExists = false;
                        using (var _tempAssetPath_ = StringHack.AllocNTString())
                        {
                            bmExists = ABMApi.Exists(_tempAssetPath_.MakeTempNTString(_fixed.fullPath));
                        }
                        if (bmExists)
                        {
                            ret = ABMApi.Load(_fixed.fullPath.ToString(), _fixed.type, AssetLoadFlag.None);
                            if (ret != null)
                            {
                                fixedFilePath = _fixed.GetFullAssetPath();
                            }
                        }
                    }
                    if (ret == null)
                    {
                        Object obj = null;
                        StringBuilder relPath = RelateToResourcesPath(_fixed.fullPathWithoutExt);
                        string resPath;
                        if (!string.IsNullOrEmpty(variant))
                        {
                            relPath.Insert(0, '/');
                            relPath.Insert(0, variant);
                            resPath = relPath.ToString();
                        }
                        else
                        {
                            // Reuses the caller's string when the relative path is unchanged,
                            // avoiding a new allocation.
                            resPath = StringHack.StringBuilder_Equals(relPath, filePath) ? filePath : relPath.ToString();
                        }
                        try
                        {
                            // EndLoading sits in finally, so it runs even if Resources.Load
                            // throws.
                            ABMApi.BeginLoading();
                            obj = Resources.Load(resPath, _fixed.type);
                        }
                        finally
                        {
                            ABMApi.EndLoading();
                        }
                        if (obj != null)
                        {
                            fixedFilePath = _fixed.GetFullAssetPath();
                            ret = new AssetObject(obj, resPath, null);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogFile.Instance.LogError("Load {0} failed! Exception: {1}", filePath, e.ToString());
            }

            if (ret == null && !AssetLoader.IsSilentMode())
            {
                LogFile.Instance.LogError("Load {0} failed!", filePath);
            }

            return ret;
        }

        /// <summary>
        /// Returns an id for the pending load and reports the asset through action. A bundle hit
        /// returns the bundle manager's own id. Otherwise a fake id is made, Resources.LoadAsync is
        /// started, and the task is polled by LoadReqQueueBank.Tick. If the bundle has the asset
        /// but returns id 0 for it, 0 is returned and a task without a loader is still queued, so
        /// action receives null on a later tick.
        /// </summary>
        public static uint LoadAsync(string filePath,
            Type type, Action<AssetObject> action, out string fixedFilePath,
            AssetLoadFlag flags = AssetLoadFlag.None, ThreadPriority priority = ThreadPriority.Normal
        )
        {
            uint asyncId = 0;
            string resPath = string.Empty;
            ResourceRequest loader = null;
            fixedFilePath = string.Empty;
            using (LoadParams _fixed = _FixAssetPathWithType(filePath, type))
            {
                string variant = AssetLoader.currentVariant;
                var bm = Singleton<AssetBundleManager>.sharedInstance;
                bool bmLoadFailed = false;
                if (ABMApi.loaded
                    && !StringHack.StartsWith(filePath, DefaultRoot)
                    && _fixed.fullPath.Length > 0)
                {
                    if (!StringHack.StringBuilder_StartsWith(_fixed.fullPath, AssetsRoot))
                    {
                        _fixed.fullPath.Insert(0, ResourcesRoot);
                        if (!string.IsNullOrEmpty(variant))
                        {
                            _fixed.fullPath.Insert(ResourcesRoot.Length, '/');
                            _fixed.fullPath.Insert(ResourcesRoot.Length, variant);
                        }
                    }
                    bool bmExists = false;
                    using (var _tempAssetPath_ = StringHack.AllocNTString())
                    {
                        bmExists = bm.Exists(_tempAssetPath_.MakeTempNTString(_fixed.fullPath));
                    }
                    if (bmExists)
                    {
                        asyncId = bm.LoadAsync(_fixed.fullPath.ToString(), action, _fixed.type, flags, priority);
                        if (asyncId != 0)
                        {
                            fixedFilePath = _fixed.GetFullAssetPath();
                            return asyncId;
                        }
                        bmLoadFailed = true;
                    }
                }

                if (!bmLoadFailed)
                {
                    // Fake ids are told apart by AssetBundleManager.IsFakeAsyncId, which is how
                    // CancelInternalAsyncLoading routes a cancel to CancelResLoadTask.
                    asyncId = AssetBundleManager.GenFakeAsyncId();

                    StringBuilder relPath = RelateToResourcesPath(_fixed.fullPathWithoutExt);
                    if (!string.IsNullOrEmpty(variant))
                    {
                        relPath.Insert(0, '/');
                        relPath.Insert(0, variant);
                        resPath = relPath.ToString();
                    }
                    else
                    {
                        resPath = StringHack.StringBuilder_Equals(relPath, filePath) ? filePath : relPath.ToString();
                    }

                    // With no callback nothing is loaded or queued, though a fake id is still
                    // returned.
                    if (action != null)
                    {
                        loader = Resources.LoadAsync(resPath, _fixed.type);
                    }

                    if (loader != null)
                    {
                        fixedFilePath = _fixed.GetFullAssetPath();
                    }
                }

                // Also reached after the bundle declined the load, with loader null and asyncId 0.
                if (action != null)
                {
                    LoadReqQueueBank.sharedInstance.PushAsyncResLoadTask(
                        resPath, loader, _fixed.type, action, asyncId, priority
                    );
                }
            }
            return asyncId;
        }

        /// <summary>
        /// Strips a leading Assets/Resources/, so "Assets/Resources/ui/panel" becomes "ui/panel";
        /// other paths come back unchanged.
        /// </summary>
        public static string RelateToResourcesPath(string path)
        {
            if (StringHack.StartsWith(path, ResourcesRoot))
            {
                path = path.Substring(ResourcesRoot.Length);
            }
            return path;
        }

        /// <summary>
        /// Edits the builder in place and returns the same instance.
        /// </summary>
        private static StringBuilder RelateToResourcesPath(StringBuilder path)
        {
            if (StringHack.StringBuilder_StartsWith(path, ResourcesRoot))
            {
                path.Remove(0, ResourcesRoot.Length);
            }
            return path;
        }
 
        #region 队列
 
        /// <summary>
        /// 取消内部异步加载.
        /// </summary>
        private static bool CancelInternalAsyncLoading(ref uint asyncGUID)
        {
            // The caller's id is zeroed before cancelling, so neither a repeat call nor a throwing
            // cancel can act on it twice. Fake ids go to the bank's resource tasks, others to the
            // bundle manager; the result says whether anything was cancelled.
            if (asyncGUID != 0)
            {
                try
                {
                    uint asyncId = asyncGUID;
                    asyncGUID = 0;
                    if (!AssetBundleManager.IsFakeAsyncId(asyncId))
                    {
                        var bm = Singleton<AssetBundleManager>.sharedInstance;
                        return bm != null && bm.CancelLoading(asyncId);
                    }
                    else
                    {
                        var _bankInstance = LoadReqQueueBank.sharedInstance;
                        return _bankInstance != null && _bankInstance.CancelResLoadTask(asyncId);
                    }
                }
                catch (Exception e)
                {
                    LogFile.Instance.LogException(e);
                }
            }
            return false;
        }

        /// <summary>
        /// Completion of a leader's load. It marks the queue ready with its object so waiting
        /// requests are instantiated on later ticks. It also locks a pooled prefab entry, if one is
        /// given, until the queue's UnrefPrefabValue.
        /// </summary>
        private static void _AsyncEndCall(LoadReqQueue reqQueue, AssetObject prefab, PrefabsDictValue prefabRef = null)
        {
            if (reqQueue != null)
            {
                reqQueue.ready = true;
                reqQueue.loadedObj = prefab;
                reqQueue.prefabRef = prefabRef;
                reqQueue.internalAsyncGUID = 0; // 防止继续调用CancelLoading(guid)去取消（已经完成还在主线程中等等待处理的）异步加载请求
            }

            if (prefabRef != null)
            {
                prefabRef.Lock();
            }
        }

        /// <summary>
        /// Exception-guarded form used from load callbacks, so a failure here is logged instead of
        /// propagating into whoever invoked the callback.
        /// </summary>
        private static void _AsyncEndPCall(LoadReqQueue reqQueue, AssetObject prefab, PrefabsDictValue prefabRef = null)
        {
            try
            {
                _AsyncEndCall(reqQueue, prefab, prefabRef);
            }
            catch (Exception e)
            {
                LogFile.Instance.LogException(e);
            }
        }

        /// <summary>
        /// 保证返回的预制体也是队列中优先级最高的.
        /// </summary>
        private static void _SyncEndCall(string filePath, AssetObject prefab)
        {
            // When a path is loaded synchronously while an async queue for it is pending, the
            // async load is cancelled and the queue is made ready with the synchronous result, so
            // its waiting requests use it.
            var reqQueue = LoadReqQueueBank.sharedInstance.FindLoadingQueue(filePath);
            if (reqQueue != null)
            {
                CancelInternalAsyncLoading(ref reqQueue.internalAsyncGUID);
                reqQueue.ready = true;
                reqQueue.loadedObj = prefab;
            }
        }

        private static int _lastTickFrame = 0; // <! 记录上一次驱动帧,避免被外部驱动重复驱动

        /// <summary>
        /// In play mode the bank ticks at most once per frame; when not playing, or at frame 0,
        /// every call ticks.
        /// </summary>
        public static void TickAsyncLoading()
        {
            if (Time.frameCount > 0
                && _lastTickFrame == Time.frameCount
                && Application.isPlaying)
            {
                return;
            }
            _lastTickFrame = Time.frameCount;

            LoadReqQueueBank.sharedInstance.Tick();
        }

        /// <summary>
        /// The caller's id is cleared first so it cannot be cancelled twice; an id of 0 returns
        /// false.
        /// </summary>
        public static bool CancelAsyncLoading(ref uint asyncGUID)
        {
            uint reqGUID = asyncGUID;
            asyncGUID = 0;
            return reqGUID != 0 && LoadReqQueueBank.sharedInstance.CancelReq(reqGUID);
        }

        public static void StopAllLoading()
        {
            LoadReqQueueBank.sharedInstance.Clear();
        }

        public static bool IsLoading()
        {
            return LoadReqQueueBank.sharedInstance.IsLoading();
        }

        /// <summary>
        /// Queues a request for filePath and hands back its id. The callback is not run here but
        /// from the bank's tick, even when the prefab is already pooled. Only the leader, the first
        /// request for the path, starts work; the loop ends with break and so acts as a single if.
        /// Returns false only when the leader's LoadAsync returned 0.
        /// </summary>
        public static bool LoadPrefabFromPoolAsync(string filePath
            , Action<Transform> asyncCallback, SpawnPool pool
            , out uint asyncGUID
            , AssetLoadOption option = AssetLoadOption.None
            , AssetLoadFlag flags = AssetLoadFlag.None
            , int assetUsageScopeMask = 0
        )
        {
            bool asyncFlag = true;
            bool isLeader;
            var loadReq = LoadReqQueueBank.sharedInstance.CreateReq(
                filePath, asyncCallback, pool, option, out isLeader
                , assetUsageScopeMask, Application.backgroundLoadingPriority
                , AssetLoader.currentVariant);
            var reqQueue = loadReq.parent;
            asyncGUID = loadReq.reqGUID;
            while (isLeader)
            {
                PrefabsDictValue value = null;
                // Already pooled: the queue becomes ready at once with the pooled asset, and that
                // entry is locked while requests wait.
                if (TryGetPrefab(filePath, pool, out value))
                {
                    asyncFlag = true;
                    _AsyncEndPCall(reqQueue, value.asset, value);
                }
                else
                {
                    string fixedFilePath = string.Empty;
                    LoadReqQueue _reqQueue_ = reqQueue;
                    uint asyncId = LoadAsync(
                        filePath,
                        typeof(GameObject),
                        (AssetObject asset) =>
                        {
                            // A loaded object that is not a GameObject is unloaded and treated as
                            // a failed load.
                            if (asset != null && !asset.isGameObject)
                            {
                                asset.UnloadAsset();
                                asset = null;
                            }
                            _AsyncEndPCall(_reqQueue_, asset);
                        },
                        out fixedFilePath, flags, Application.backgroundLoadingPriority
                    );
                    LoadReqQueue _queue = loadReq.parent;
                    if (asyncId != 0)
                    {
                        _queue.internalAsyncGUID = asyncId;
                    }
                    else
                    {
                        // No load was started, so the queue is made ready with no object and its
                        // waiting requests finish with a null Transform.
                        asyncFlag = false;
                        _queue.ready = true;
                        _queue.loadedObj = null;
                    }
                }
                break;
            }
            return asyncFlag;
        }

        /// <summary>
        /// Synchronous counterpart. It uses the pooled prefab if valid, otherwise loads with Load
        /// and rejects non-GameObjects, then spawns with option None.
        /// </summary>
        public static Transform LoadPrefabFromPool(string filePath, SpawnPool pool
            , AssetLoadFlag flags = AssetLoadFlag.None, int assetUsageScopeMask = 0)
        {
            AssetObject prefab = null;
            PrefabsDictValue pre = null;
            Transform transform = null;
            TryGetPrefab(filePath, pool, out pre);
            if (pre != null && pre.valid)
            {
                prefab = pre.asset;
            }
            else
            {
                prefab = Load(filePath, typeof(GameObject), flags);
                if (prefab != null && !prefab.isGameObject)
                {
                    prefab.UnloadAsset();
                    prefab = null;
                }
            }

            // The result, even null, goes to any pending async queue for the path so those
            // requests complete with it.
            _SyncEndCall(filePath, prefab);
            if (prefab != null)
            {
                transform = PoolInstantiate(
                    filePath, prefab, pool, AssetLoadOption.None,
                    assetUsageScopeMask, AssetLoader.currentVariant
                );
            }

            return transform;
        }
        #endregion //  队列
        
        /// <summary>
        /// Only singletons that are currently valid are dumped; an exception is logged instead of
        /// thrown.
        /// </summary>
        public static void Dump()
        {
            try
            {
                if (Singleton<AssetManager>.valid)
                {
                    Singleton<AssetManager>.sharedInstance.Dump();
                }

                if (Singleton<AssetBundleManager>.valid)
                {
                    Singleton<AssetBundleManager>.sharedInstance.Dump();
                }
            }
            catch (Exception e)
            {
                LogFile.Instance.LogException(e);
            }
        }

        /// <summary>
        /// Points each AssetLoader hook delegate at this class's implementation and makes
        /// AssetManager build AssetCache instances.
        /// </summary>
        public static void SetupHooks()
        {
            AssetManager.ImpCtorHookFunc = () => new AssetCache();

            AssetLoader.LoadHookFunc = Load;
            AssetLoader.LoadAsyncHookFunc = LoadAsync;
            AssetLoader.LoadPrefabFromPoolAsyncHookFunc = LoadPrefabFromPoolAsync;
            AssetLoader.LoadPrefabFromPoolHookFunc = LoadPrefabFromPool;
            AssetLoader.TickAsyncLoadingHookFunc = TickAsyncLoading;
            AssetLoader.CancelAsyncLoadingHookFunc = CancelAsyncLoading;
            AssetLoader.StopAllLoadingHookFunc = StopAllLoading;
            AssetLoader.IsLoadingHookFunc = IsLoading;
            AssetLoader.DumpFunc = Dump;
        }
    }
}
