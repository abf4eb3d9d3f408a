/*
 * Serves built-in launcher assets from asset bundles when they were preloaded, and falls back to
 * Resources.Load otherwise. On initialization a coroutine reads a manifest and a bundle-info JSON
 * from StreamingAssets. For each listed asset the manifest can find, it loads that asset's
 * dependency bundles in groups of four, then its own bundle, then the asset itself, caching
 * bundles by id and assets by their manifest path. Load turns a path and an optional type into a
 * full path with extension, looks it up in that cache, and otherwise asks Resources for the
 * extensionless path. Status moves from None to Loaded or Failed when the coroutine ends, and
 * uninitializing clears both caches and unloads the bundles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;

namespace Launcher
{
    public class DefaultResources : CalraBex.MonoSingleton<DefaultResources>
    {
        /// <summary>
        /// Null is stored as an empty string and every value is trimmed, so the getter never
        /// returns null.
        /// </summary>
        public static string BundleFilePathVariant
        {
            get
            {
                return _BundleFilePathVariant;
            }
            set
            {
                _BundleFilePathVariant = value ?? string.Empty;
                _BundleFilePathVariant = _BundleFilePathVariant.Trim();
            }
        }
        static string _BundleFilePathVariant = string.Empty;

        public static bool useBundle = false;
        public static bool useUpdate = false;

        /// <summary>
        /// Category derived from a file extension. Unknown means the path had no extension that
        /// could be found, while Generic means it had one that the table does not list.
        /// </summary>
        public enum AssetType
        {
            Unknown = 0,

            Texture = 1,
            Mesh = 2,
            Shader = 3,
            AudioClip = 4,
            AnimationClip = 5,
            Font = 6,
            Controller = 7,
            Material = 8,

            Text = 9,
            Bin = 10,

            Prefab = 11,
            Level = 12,
            Script = 13,
            Video = 14,
            Generic = 15,
            Mix = 16,
        }

        /// <summary>
        /// Ready is an alias of Loaded, so the two compare equal.
        /// </summary>
        public enum Status
        {
            None,
            Loaded,
            Failed,
            Ready = Loaded,
        }

        #region fields
        /// <summary>
        /// Bound used by _IndexOfExt: the dot may sit at most this many characters before the last
        /// character, so '.controller' is still found.
        /// </summary>
        public const int MaxExtLength = 11;
        public const string PrefabExt = ".prefab";
        /// <summary>
        /// Prefix that Load adds to relative paths to build cache keys, and that
        /// RelateToResourcesPath strips again.
        /// </summary>
        public const string ResourcesRoot = "Assets/Resources/";

        private Status m_status;
        /// <summary>
        /// Parsed BundleInfo.json, or null if it failed to load; CheckUsePagkeFile reads it.
        /// </summary>
        private BundleInfoList m_bundleInfoList;
        /// <summary>
        /// Bundles keyed by id. It is null until Preload has a manifest, and null again after
        /// CloseAssetBundles.
        /// </summary>
        private Dictionary<string, AssetBundle> m_loadedBundles;
        /// <summary>
        /// Preloaded assets keyed by the asset path as the manifest lists it. Being non-null is
        /// what turns on the cache lookup in Load, even when Preload stopped partway.
        /// </summary>
        private Dictionary<string, UnityEngine.Object> m_loadedAssets;
        #endregion

        #region properties
        #region Status
        public Status status
        {
            get { return m_status; }
        }
        #endregion

        #region BundleInfoList
        public BundleInfoList bundleInfoList
        {
            get { return m_bundleInfoList; }
        }
        #endregion
        #endregion

        #region methods
        //找到后缀名字开始的位置
        private static int _IndexOfExt(string fullPathName)
        {
            // Scans backwards from the last character over at most MaxExtLength + 1 characters. It
            // stops at index 1, so a dot at index 0 is never returned, and it stops at the first
            // slash, so a dot in a folder name is ignored. Example: 'x.controller' has last index
            // 11 and lower bound 1, so the dot at 1 is returned. 'a/b' hits the slash and gives
            // -1, and so does an empty string, where the loop never runs.
            var _last = fullPathName.Length - 1;
            var p = Math.Max(1, _last - MaxExtLength);
            for (int i = _last; i >= p; --i)
            {
                var c = fullPathName[i];
                if (c == '/' || c == '\\')
                {
                    break;
                }
                if (c == '.')
                {
                    return i;
                }
            }

            return -1;
        }

        //资源类型
        public static AssetType ClassifyAssetByExt(string ext)
        {
            // Matching is exact and case-sensitive, and the extension includes its leading dot.
            // Any extension not listed stays Generic.
            var _type = AssetType.Generic;
            switch (ext)
            {
                case ".ttf":
                    _type = AssetType.Font;
                    break;
                case ".png":
                case ".tga":
                case ".jpg":
                case ".bmp":
                case ".psd":
                case ".dds":
                case ".exr":
                    _type = AssetType.Texture;
                    break;
                case ".anim":
                    _type = AssetType.AnimationClip;
                    break;
                case ".controller":
                    _type = AssetType.Controller;
                    break;
                case ".mat":
                    _type = AssetType.Material;
                    break;
                case ".fbx":
                case ".obj":
                case ".mesh.asset":
                    _type = AssetType.Mesh;
                    break;
                case ".shader":
                case ".cginc":
                    _type = AssetType.Shader;
                    break;
                case ".cs":
                case ".js":
                    _type = AssetType.Script;
                    break;
                case DefaultResources.PrefabExt:
                    _type = AssetType.Prefab;
                    break;
                case ".unity":
                    _type = AssetType.Level;
                    break;
                case ".txt":
                case ".lua":
                case ".json":
                case ".xml":
                    _type = AssetType.Text;
                    break;
                case ".bytes":
                    _type = AssetType.Bin;
                    break;
                case ".wav":
                case ".mp3":
                case ".ogg":
                    _type = AssetType.AudioClip;
                    break;
                case ".mp4":
                    _type = AssetType.Video;
                    break;
            }
            return _type;
        }

        //资源类型
        public static AssetType ClassifyAsset(string filePath)
        {
            // A path without a findable extension yields Unknown. Otherwise the extension, dot
            // included, is passed through Common.StringUtils.ToLower before the switch.
            var dotIndex = _IndexOfExt(filePath);
            if (dotIndex != -1)
            {
                var ext = filePath.Substring(dotIndex);
                return ClassifyAssetByExt(Common.StringUtils.ToLower(ref ext));
            }
            return AssetType.Unknown;
        }

        //资源类型
        public static System.Type GetTypeFromAssetType(AssetType type)
        {
            // Only categories with a matching Unity type are listed. Controller, Bin, Level,
            // Script, Video, Generic, Mix and Unknown all fall to UnityEngine.Object.
            switch (type)
            {
                case AssetType.Prefab:
                    return typeof(GameObject);
                case AssetType.Texture:
                    return typeof(Texture);
                case AssetType.AnimationClip:
                    return typeof(AnimationClip);
                case AssetType.AudioClip:
                    return typeof(AudioClip);
                case AssetType.Shader:
                    return typeof(Shader);
                case AssetType.Mesh:
                    return typeof(Mesh);
                case AssetType.Material:
                    return typeof(Material);
                case AssetType.Font:
                    return typeof(Font);
                case AssetType.Text:
                    return typeof(TextAsset);
                default:
                    return typeof(UnityEngine.Object);
            }
        }

        /// <summary>
        /// Result of _FixAssetPathWithType. fullPath carries an extension and may be null,
        /// fullPathWithoutExt is the form Resources.Load needs, and type is what to load as.
        /// </summary>
        struct LoadParams
        {
            internal string fullPath;
            internal string fullPathWithoutExt;
            internal Type type;
            /// <summary>
            /// Builds 'fullPath:TypeName', for example 'ui/logo.png:Texture'.
            /// </summary>
            internal string GetFullAssetPath()
            {
                StringBuilder sb = Common.StringUtils.newStringBuilder;
                sb.Append(fullPath);
                sb.Append(':');
                sb.Append(type.Name);
                return sb.ToString();
            }
        }
        /// <summary>
        /// Fills both path forms and a type. With an extension the path is kept, and a missing type
        /// is inferred from it, so ('ui/logo.png', null) gives Texture. Without one, the type picks
        /// the extension to add: GameObject or any Component gives '.prefab', Animation '.anim',
        /// Shader '.shader' and Material '.mat'. No type at all means GameObject and '.prefab'. Any
        /// other type leaves fullPath null, which makes Load skip the cache.
        /// </summary>
        private static LoadParams _FixAssetPathWithType(string filePath, System.Type type)
        {
            LoadParams _p = new LoadParams();

            var dotIndex = _IndexOfExt(filePath);
            if (dotIndex != -1)
            {
                _p.fullPath = filePath;
                _p.fullPathWithoutExt = filePath.Substring(0, dotIndex);
                if (type == null)
                {
                    var ext = filePath.Substring(dotIndex);
                    type = DefaultResources.GetTypeFromAssetType(ClassifyAssetByExt(Common.StringUtils.ToLower(ref ext)));
                }
            }
            else
            {
                _p.fullPathWithoutExt = filePath;
                if (type != null)
                {
                    if (type == typeof(GameObject)
                        || type.IsSubclassOf(typeof(Component))
                        || type == typeof(Component))
                    {
                        _p.fullPath = filePath + PrefabExt;
                    }
                    else if (type == typeof(Animation))
                    {
                        _p.fullPath = filePath + ".anim";
                    }
                    else if (type == typeof(Shader))
                    {
                        _p.fullPath = filePath + ".shader";
                    }
                    else if (type == typeof(Material))
                    {
                        _p.fullPath = filePath + ".mat";
                    }
                }
                else
                {
                    type = typeof(GameObject);
                    _p.fullPath = filePath + PrefabExt;
                }
            }

            _p.type = type ?? typeof(UnityEngine.Object);
            return _p;
        }

        /// <summary>
        /// Strips a leading 'Assets/Resources/' in any letter case, so 'assets/resources/ui/logo'
        /// becomes 'ui/logo'; other paths pass through unchanged.
        /// </summary>
        private static string RelateToResourcesPath(string path)
        {
            if (path.StartsWith(DefaultResources.ResourcesRoot, StringComparison.OrdinalIgnoreCase))
                path = path.Substring(DefaultResources.ResourcesRoot.Length);

            return path;
        }

        /// <summary>
        /// Looks in the preload cache first, then calls Resources.Load. Any exception is logged and
        /// the result is null, as it is when neither source has the asset. Example: ('ui/logo',
        /// typeof(Material)) checks the key 'Assets/Resources/ui/logo.mat', then loads 'ui/logo' as
        /// Material.
        /// </summary>
        public UnityEngine.Object Load(string filePath, System.Type type)
        {
            UnityEngine.Object _asset = null;

            try
            {
                LoadParams loadParams = _FixAssetPathWithType(filePath, type);
                // The cache is skipped before Preload has built it, for paths under 'Default/',
                // and when no full path could be formed. The lookup ignores the requested type.
                if (m_loadedAssets != null
                    && !filePath.StartsWith("Default/", StringComparison.Ordinal)
                    && !string.IsNullOrEmpty(loadParams.fullPath))
                {
                    // Manifest keys are full project paths, so relative paths get the Resources
                    // root in front.
                    if (!loadParams.fullPath.StartsWith("Assets/", StringComparison.Ordinal))
                    {
                        loadParams.fullPath = DefaultResources.ResourcesRoot + loadParams.fullPath;
                    }
                    m_loadedAssets.TryGetValue(loadParams.fullPath, out _asset);
                }
                if (_asset == null)
                {
                    // Resources.Load wants a path relative to a Resources folder and without an
                    // extension.
                    _asset = Resources.Load(RelateToResourcesPath(loadParams.fullPathWithoutExt), loadParams.type);
                }
            }
            catch (Exception e)
            {
                LogFile.Instance.LogError("Load {0} failed! Exception: {1}", filePath, e.ToString());
            }

            return _asset;
        }

        /// <summary>
        /// Unload(false) releases each bundle but leaves assets already loaded from it in memory.
        /// Setting the dictionary to null means bundles can only be cached again once Preload
        /// recreates it.
        /// </summary>
        public void CloseAssetBundles()
        {
            if (m_loadedBundles != null)
            {
                foreach (var kv in m_loadedBundles)
                {
                    var bundle = kv.Value;
                    if (bundle != null)
                        bundle.Unload(false);
                }
                m_loadedBundles.Clear();
                m_loadedBundles = null;
            }
        }

        private string GetBundleRootPath()
        {
            return Application.streamingAssetsPath + "/AssetBundles";
        }

        private string GetBundleRootPathForJson()
        {
            // Folder under StreamingAssets from which Preload reads both JSON files and the bundle
            // files.
            return Application.streamingAssetsPath + "/Json";
        }

        protected override void OnInitialize()
        {
            Debug.Log("DefaultResources.OnInitialize");

            // Preload runs over later frames, so status stays None until it ends, and Load
            // meanwhile serves only from Resources.
            StartCoroutine(Preload());
        }

        protected override void OnUninitialize()
        {
            Debug.Log("DefaultResources.OnUninitialize");

            // Resets all state; the asset cache is dropped before the bundles are closed.
            m_status = Status.None;
            m_bundleInfoList = null;
            if (m_loadedAssets != null)
            {
                m_loadedAssets.Clear();
                m_loadedAssets = null;
            }
            CloseAssetBundles();
        }

        /// <summary>
        /// Disposes every tracked request and restores the background loading priority that Preload
        /// raised; Preload calls it on both of its exit paths.
        /// </summary>
        static void _UnloadWWWList(ref List<UnityEngine.Networking.UnityWebRequest> wwwList)
        {
            for (int n = 0; n < wwwList.Count; ++n)
            {
                wwwList[n].Dispose();
            }
            wwwList.Clear();

            Application.backgroundLoadingPriority = ThreadPriority.Normal;
        }

        IEnumerator Preload()
        {
            m_status = Status.None;
            AssetBundleManifest manifest = null;

            // Raised for the duration of the preload and reset by _UnloadWWWList.
            Application.backgroundLoadingPriority = ThreadPriority.High;
            var allAllocatedWebRequests = new List<UnityEngine.Networking.UnityWebRequest>();
            // Creates and immediately sends a buffered GET, recording it so _UnloadWWWList can
            // dispose it.
            System.Func<string, UnityEngine.Networking.UnityWebRequest> new_WebRequst = (path) =>
            {
                var _www = new UnityEngine.Networking.UnityWebRequest(path);
                _www.downloadHandler = new UnityEngine.Networking.DownloadHandlerBuffer();
                _www.certificateHandler = new Ixbera.Plugins.WebRequest.WebRequestCertificate();
                _www.SendWebRequest();
                allAllocatedWebRequests.Add(_www);
                return _www;
                };
            // Creates an asset bundle request without sending it, since the batch loop sends it.
            // It is also recorded for disposal.
            System.Func<string, UnityEngine.Networking.UnityWebRequest> new_webRequstAB = (path) =>
            {
                var _www = UnityEngine.Networking.UnityWebRequestAssetBundle.GetAssetBundle(path);
                allAllocatedWebRequests.Add(_www);
                return _www;
            };

            // Bundles are read from this same folder as the JSON files.
            string root = GetBundleRootPathForJson();

            //manifest
            string manifestFile = "DefaultAssetBundleManifest.json";
            string _www_Path = root + "/" + manifestFile;
            Debug.Log(string.Format("WWW Load: {0}", _www_Path));
            {
                var _www = new_WebRequst(_www_Path);
                // Polls once a frame until the request completes.
                while (!_www.isDone)
                    yield return null;

                string source = System.Text.Encoding.UTF8.GetString(_www.downloadHandler.data);
                // A missing or failed manifest is only logged here; the failure exit comes later,
                // when manifest is still null.
                if (!string.IsNullOrEmpty(source) && string.IsNullOrEmpty(_www.error))
                {
                    manifest = new AssetBundleManifest();
                    manifest.Load(source);
                    Debug.Log(string.Format("DefaultResources: AssetBundleManifest loaded: {0}", manifestFile));
                }
                else
                {
                    LogFile.Instance.LogError("source == null or webRequst.error = {0}", _www.error);
                }

                // bundleInfoList
                _www_Path = root + "/BundleInfo.json";
                Debug.Log(string.Format("WWW Load: {0}", _www_Path));
                _www = new_WebRequst(_www_Path);

                while (!_www.isDone)
                    yield return null;

                // Unlike the manifest, a failed BundleInfo.json does not stop the preload;
                // m_bundleInfoList then stays null.
                string _source = _www.downloadHandler.text;
                if (!string.IsNullOrEmpty(_source) && string.IsNullOrEmpty(_www.error))
                {
                    m_bundleInfoList = new BundleInfoList();
                    m_bundleInfoList.Load(_source);
                }
                else
                {
                    LogFile.Instance.LogError("_source == null or www.error = {0}", _www.error);
                }

                if (manifest != null)
                {
                    // Both caches exist only once a manifest is present, which is what enables the
                    // cache path in Load.
                    m_loadedBundles = new Dictionary<string, UnityEngine.AssetBundle>();
                    m_loadedAssets = new Dictionary<string, UnityEngine.Object>();

                    var wwwGroup = new List<KeyValuePair<AssetBundleManifest.BundleInfo, UnityEngine.Networking.UnityWebRequest>>();

                    var waitForEndOfFrame = UnityEngine.CoroInstructions.WaitForEndOfFrame_;

                    var allAssets = manifest.allAssets;

                    // For each asset, this loads any missing dependency bundles, then its own
                    // bundle, then the asset. Bundles already in m_loadedBundles are reused, so a
                    // bundle shared by several assets is fetched once.
                    for (int i = 0; i < allAssets.Length; i++)
                    {
                        string assetPath = allAssets[i];

                        var bi = manifest.Find(assetPath);
                        if (bi != null)
                        {
                            if (bi.deps != null)
                            {
                                var deps = bi.deps;
                                // Dependencies go in groups of four, so at most four bundle
                                // downloads are pending at once; 10 dependencies become groups of
                                // 4, 4 and 2.
                                for (int iDepOffset = 0; iDepOffset < deps.Count; iDepOffset += 4)
                                {
                                    wwwGroup.Clear();

                                    try
                                    {
                                        for (int iDep = iDepOffset; iDep < deps.Count && iDep < iDepOffset + 4; ++iDep)
                                        {
                                            var dep = deps[iDep];

                                            var depId = dep.id;
                                            AssetBundle depBundle = null;
                                            if (!m_loadedBundles.TryGetValue(depId, out depBundle))
                                            {
                                                var depPath = string.Format("{0}/{1}.ab", root, depId);
                                                wwwGroup.Add(new KeyValuePair<AssetBundleManifest.BundleInfo, UnityEngine.Networking.UnityWebRequest>(dep, new_webRequstAB(depPath)));
                                            }
                                        }

                                        // Repeats until every request in the group reports done,
                                        // yielding at end of frame between passes. An error in any
                                        // request aborts the whole preload.
                                        var doneNum = 0; var totalNum = wwwGroup.Count;
                                        while (doneNum != totalNum)
                                        {
                                            doneNum = 0;
                                            for (int iDep = 0; iDep < totalNum; ++iDep)
                                            {
                                                var kv = wwwGroup[iDep];
                                                _www = kv.Value;

                                                yield return _www.SendWebRequest();
                                                if (!string.IsNullOrEmpty(_www.error))
                                                {
                                                    LogFile.Instance.LogError("1 Load Bundle failed! path = {0:x16}", kv.Key.id);
                                                    goto _DONE_FAILED_;
                                                }
                                                if (_www.isDone)
                                                    ++doneNum;
                                            }
                                            yield return waitForEndOfFrame;
                                        }
                                        // Bundles are extracted and cached only after the whole
                                        // group has finished; a null bundle or an error counts as
                                        // failure.
                                        for (int iDep = 0; iDep < wwwGroup.Count; ++iDep)
                                        {
                                            var kv = wwwGroup[iDep];
                                            var depBundle = UnityEngine.Networking.DownloadHandlerAssetBundle.GetContent(kv.Value);
                                            if (depBundle == null || !string.IsNullOrEmpty(kv.Value.error))
                                            {
                                                LogFile.Instance.LogError("2 Load Bundle failed! path = {0:x16}", kv.Key.id);
                                                goto _DONE_FAILED_;
                                            }

                                            m_loadedBundles.Add(kv.Key.id, depBundle);
                                        }
                                    }
                                    finally
                                    {
                                        // Runs also when a goto leaves the try, so the group list
                                        // is emptied on every exit.
                                        wwwGroup.Clear();
                                    }
                                }
                            }

                            var bundleId = bi.id;
                            AssetBundle bundle = null;
                            // The asset's own bundle file name is its id formatted as 16 hex
                            // digits.
                            if (!m_loadedBundles.TryGetValue(bundleId, out bundle))
                            {
                                var abPath = string.Format("{0}/{1:x16}.ab", root, bundleId);
                                // This request is disposed by the using block and is not added to
                                // the tracked list.
                                using (_www = UnityEngine.Networking.UnityWebRequestAssetBundle.GetAssetBundle(abPath))
                                {
                                    yield return _www.SendWebRequest();

                                    bundle = UnityEngine.Networking.DownloadHandlerAssetBundle.GetContent(_www);
                                    if (bundle == null || !string.IsNullOrEmpty(_www.error))
                                    {
                                        LogFile.Instance.LogError("Load Bundle failed! path = {0}", abPath);
                                        goto _DONE_FAILED_;
                                    }
                                }

                                m_loadedBundles.Add(bundleId, bundle);
                            }

                            if (bundle != null)
                            {
                                AssetBundleRequest req = null;
                                try
                                {
                                    // An exception here is logged and leaves req null, which then
                                    // counts as failure.
                                    req = bundle.LoadAssetAsync(assetPath, typeof(UnityEngine.Object));
                                }
                                catch (Exception e)
                                {
                                    LogFile.Instance.LogException(e);
                                }
                                if (req != null)
                                {
                                    // Waits for the asynchronous asset load before caching
                                    // req.asset under the manifest path.
                                    yield return req;
                                    m_loadedAssets.Add(assetPath, req.asset);
                                }
                                else
                                {
                                    LogFile.Instance.LogError("Load Asset {0} in {1:x16} failed!", assetPath, bundleId);

                                    goto _DONE_FAILED_;
                                }
                                req = null;
                            }
                        }
                    }
                }
                else
                {
                    LogFile.Instance.LogError("Load default AssetBundleManifest failed!");

                    goto _DONE_FAILED_;
                }
            }

            // Success path: marks Loaded and releases the requests. The yield break keeps it from
            // running into the failure code.
            Debug.Log("DefaultResources: Preload done.");
            m_status = Status.Loaded;
            _UnloadWWWList(ref allAllocatedWebRequests);
            yield break;

            // Failure exit. Bundles and assets cached before the failure remain in the
            // dictionaries.
            _DONE_FAILED_: { }

            _UnloadWWWList(ref allAllocatedWebRequests);
            m_status = Status.Failed;
        }

        /// <summary>
        /// True only when BundleInfo.json was loaded and has an entry for the file name without
        /// directory or extension. The update system must also have an in-app MD5 table, and both
        /// MD5 strings must be equal. Otherwise false.
        /// </summary>
        bool CheckUsePagkeFile(string path)
        {
            var allInAppBundlesMd5 = Selrifen.Update.UpdateSystem.Instance.AllInAppBundlesMd5;
            if (m_bundleInfoList != null)
            {
                var fileName = System.IO.Path.GetFileNameWithoutExtension(path);
                var bundleInfo = m_bundleInfoList.Get(fileName);
                if (bundleInfo && allInAppBundlesMd5 != null)
                {
                    string md5 = "";
                    if (allInAppBundlesMd5.TryGetValue(fileName, out md5)
                        && bundleInfo.md5.Equals(md5))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Packs three hooks into an object array: this check method, the update system's
        /// DownloadResSyn, and GameStart's EnableDownload value.
        /// </summary>
        static object[] GetFuncHook()
        {
            return new object[]
            {
                new Func<string,bool>(CalraBex.MonoSingleton<DefaultResources>.sharedInstance.CheckUsePagkeFile),
                new Func<string,string>(Selrifen.Update.UpdateSystem.Instance.DownloadResSyn),
                Raldania.Start.GameStart.Instance.EnableDownload,
            };
        }
        #endregion
    }
}
