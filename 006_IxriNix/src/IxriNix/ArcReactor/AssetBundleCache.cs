/*
 * Caches AssetBundle files and the loaders that open them. LoadFromCacheOrDownload keeps one
 * ABLoader per path in m_files. A new loader is either sized at once from a file already on disk,
 * or sized by a task on the decompressor TaskDistributor after the pre-load hook returns a
 * readable path. An ABLoader opens its bundle lazily in the assetBundle getter: it waits for that
 * task, then loads from a pooled memory buffer or from the file. Static hooks wired by Initialize
 * report lock, load and unload events to BundleFileCache, which tracks total size and open-file
 * count and drops the least recently touched closed, unlocked, writable entries when a limit is
 * exceeded; _DecompressBundleMT holds the LZMA decompression path with disk-space checks that can
 * prompt the user.
 */
#pragma warning disable 0162
using Common;
using SevenZip;
using SolriTra;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Threading = System.Threading;
using UnityThreading;

namespace IxriNix.ArcReactor
{
    public class AssetBundleCache
    {
        #region InnerClass/Enums
        public enum RequireDiskSpaceResult : int
        {
            Unknown = 0,
            KeepRetry = 1,
            Abort = 2,
        }
        /// <summary>
        /// Holds one bundle's paths, size, pending sizing task and loaded AssetBundle. Fields
        /// written from task threads (error, fullPath, size and the two marks) go through locks or
        /// Interlocked; _bundle and _task are plain fields.
        /// </summary>
        public class ABLoader : IDisposable
        {
            /// <summary>
            /// True when there is no task or the task has ended; the assetBundle getter clears
            /// _task after waiting, so a loader that has been read once reports done.
            /// </summary>
            public bool isDone
            {
                get
                {
                    if (_task == null)
                    {
                        return true;
                    }

                    return _task.HasEnded;
                }
            }

            /// <summary>
            /// Dispose(bool) sets _fullPath to null, so null marks a disposed loader; the
            /// constructor leaves it as the empty string, which counts as not disposed.
            /// </summary>
            public bool disposed
            {
                get
                {
                    return _fullPath == null;
                }
            }

            /// <summary>
            /// Blocking accessor. With no bundle and no recorded error it waits on the sizing task
            /// through _YieldTickTask, then loads the bundle; an exception becomes the error text.
            /// The task is disposed and cleared in finally whatever happens, so later calls skip
            /// the wait. Once error is non-empty the getter returns the null bundle without trying
            /// again.
            /// </summary>
            public AssetBundle assetBundle
            {
                get
                {
                    if (_bundle == null && string.IsNullOrEmpty(error))
                    {
                        try
                        {
                            ABMApi.BeginLoading();
                            // The boolean from the wait is not checked; only the error text set by
                            // the task decides whether loading is attempted.
                            _YieldTickTask(_task, _srcPath);
                            if (string.IsNullOrEmpty(error))
                            {
                                // The argument is not used as the load path: CreateAssetBundle
                                // reads this.fullPath, which the sizing task sets.
                                CreateAssetBundle(_srcPath);
                            }
                        }
                        catch (Exception e)
                        {
                            error = e.ToString();
                            LogFile.Instance.LogException(e);
                        }
                        finally
                        {
                            ABMApi.EndLoading();
                            if (_task != null)
                            {
                                // Copied and nulled before Dispose so nothing that reads _task
                                // afterwards reaches a disposed task.
                                var _task_ = _task;
                                _task = null;
                                _task_.Dispose();
                            }
                        }
                    }
                    return _bundle;
                }
            }

            /// <summary>
            /// Non-blocking: returns whatever bundle is already loaded, or null, without waiting or
            /// loading.
            /// </summary>
            public AssetBundle tryAssetBundle { get { return _bundle; } }

            /// <summary>
            /// Has its own lock because the sizing task writes it from a worker thread while the
            /// main thread reads it. Empty and null both read as no error to every check here;
            /// Dispose sets it to null.
            /// </summary>
            public string error
            {
                get
                {
                    lock (_error_lock)
                    {
                        return _error;
                    }
                }
                set
                {
                    lock (_error_lock)
                    {
                        _error = value;
                    }
                }
            }

            /// <summary>
            /// Dispose sets the backing field to null, which makes a second Dispose return at once.
            /// </summary>
            public string srcPath
            {
                get
                {
                    return _srcPath;
                }
                set
                {
                    _srcPath = value;
                }
            }

            /// <summary>
            /// Path the bundle is opened from; set by LoadFromCacheOrDownload or by the sizing
            /// task, reset to empty when that task fails and to null on dispose.
            /// </summary>
            public string fullPath
            {
                get
                {
                    lock (_fullPath_lock)
                    {
                        return _fullPath;
                    }
                }
                set
                {
                    lock (_fullPath_lock)
                    {
                        _fullPath = value;
                    }
                }
            }

            /// <summary>
            /// Byte size of the file at fullPath; 0 means unknown or failed. Interlocked keeps
            /// 64-bit reads and writes whole across threads.
            /// </summary>
            public long size
            {
                get { return Threading.Interlocked.Read(ref _size); }
                set { Threading.Interlocked.Exchange(ref _size, value); }
            }

            /// <summary>
            /// Stored as a long 0/1 so Interlocked can be used; the sizing task sets it after
            /// measuring the file returned by the pre-load hook.
            /// </summary>
            public bool useSrcFile
            {
                get { return Threading.Interlocked.Read(ref _useSrcFile) > 0; }
                set { Threading.Interlocked.Exchange(ref _useSrcFile, value ? 1L : 0L); }
            }

            /// <summary>
            /// Usable while a bundle is loaded or a task is still running; an ended task with no
            /// bundle counts as not valid.
            /// </summary>
            public bool valid
            {
                get
                {
                    return _bundle != null || (_task != null && !_task.HasEnded);
                }
            }

            /// <summary>
            /// True while _task is held, which includes a task that has ended but has not yet been
            /// cleared by the assetBundle getter.
            /// </summary>
            public bool isDecompressing
            {
                get
                {
                    return _task != null;
                }
            }

            public bool isLoadFromMemory
            {
                get
                {
                    return _loadFromMemory;
                }
            }

            /// <summary>
            /// Set by _DecompressBundleMT around the pre-load call; while it is set, _YieldTickTask
            /// keeps moving its start time forward so the wait does not time out.
            /// </summary>
            internal volatile int _preloadingMarked;
            /// <summary>
            /// CompareExchange(ref x, 0, 0) reads the value atomically without changing it; the
            /// setter only flips 0 to 1 or 1 to 0, so setting the current value changes nothing.
            /// </summary>
            internal bool preloadingMarked
            {
                get
                {
                    return Threading.Interlocked.CompareExchange(ref _preloadingMarked, 0, 0) != 0;
                }
                set
                {
                    if (value)
                    {
                        Threading.Interlocked.CompareExchange(ref _preloadingMarked, 1, 0);
                    }
                    else
                    {
                        Threading.Interlocked.CompareExchange(ref _preloadingMarked, 0, 1);
                    }
                }
            }

            /// <summary>
            /// Forwarded to the pre-load hook as its bool argument by GetBundleSzie and
            /// _DecompressBundleMT.
            /// </summary>
            internal volatile int _syncLoadingMarked;
            internal bool syncLoadingMarked
            {
                get
                {
                    return Threading.Interlocked.CompareExchange(ref _syncLoadingMarked, 0, 0) != 0;
                }
                set
                {
                    if (value)
                    {
                        Threading.Interlocked.CompareExchange(ref _syncLoadingMarked, 1, 0);
                    }
                    else
                    {
                        Threading.Interlocked.CompareExchange(ref _syncLoadingMarked, 0, 1);
                    }
                }
            }

            /// <summary>
            /// Set only by CreateAssetBundle and cleared by Dispose.
            /// </summary>
            internal AssetBundle _bundle;
            /// <summary>
            /// CreateAssetBundle does nothing while this is null; LoadFromCacheOrDownload compares
            /// it by reference when deciding whether to reuse a loader.
            /// </summary>
            internal AssetBundleManifest.BundleInfo _bundleInfo;
            /// <summary>
            /// Sizing task from the decompressor pool; null when the file already existed or once
            /// the task has been waited for and disposed.
            /// </summary>
            internal UnityThreading.Task _task;
            /// <summary>
            /// True only when the bundle came from AssetBundle.LoadFromMemory; the load and unload
            /// hooks receive its negation as whether a file stays open.
            /// </summary>
            internal bool _loadFromMemory;

            /// <summary>
            /// Static hooks shared by every loader; Initialize points the lock, load, unload and
            /// yield hooks at BundleFileCache handlers. Every call site wraps them in try/catch, so
            /// a throwing hook is only logged.
            /// </summary>
            internal static Action<string> onLockAssetBundleFile = null;

            /// <summary>
            /// Arguments: full path, size, useSrcFile (which the cache stores as read-only) and
            /// whether a file handle stays open.
            /// </summary>
            internal static Action<string, long, bool, bool> onLoadAssetBundleFile = null;

            /// <summary>
            /// Arguments: full path and whether the file had been kept open rather than loaded from
            /// memory.
            /// </summary>
            internal static Action<string, bool> onUnloadAssetBundleFile = null;

            /// <summary>
            /// Called on each round of _YieldTickTask, letting the cache run deferred space checks
            /// on the waiting thread.
            /// </summary>
            internal static Action onYieldInBackgroundTaskThread = null;

            /// <summary>
            /// Called with the full path and the memory flag when a load fails while the file
            /// exists on disk.
            /// </summary>
            internal static Action<string, bool> onLoadAssetBundleFailed = null;

            const int _MaxThreadWaitMS = 60 * 1000;
            /// <summary>
            /// Polls with 1 ms sleeps until the task ends, calling the yield hook each round; the
            /// parameters shadow the fields of the same name. The timeout is measured from the
            /// start or from the last round in which a preload was marked. Returns false after more
            /// than 60 000 ms without a preload mark. Otherwise it returns true after the task ends
            /// and a further 5 ms sleep; a null task returns true after the 5 ms sleep alone.
            /// </summary>
            bool _YieldTickTask(UnityThreading.Task _task, string _srcPath)
            {
                int time = Utils.GetSystemTicksMS();
                while(_task != null && !_task.HasEnded)
                {
                    _OnYieldInBackgroundTaskThread();
                    int _time = Utils.GetSystemTicksMS();
                    if(!preloadingMarked)
                    {
                        // Difference of millisecond tick counts: a start of 1 000 and a current 62
                        // 000 give 61 000, which exceeds 60 000, so the wait gives up.
                        if(_time - time > _MaxThreadWaitMS)
                        {
                            LogFile.Instance.LogError("Wait for theading task over time!\n{0}", _srcPath ?? "Unknown AssetBundle");
                            return false;
                        }
                    }
                    else
                    {
                        time = _time;
                    }
                    Threading.Thread.Sleep(1);
                }
            
                Threading.Thread.Sleep(5);
                return true;
            }

            /// <summary>
            /// Calls the yield hook if one is set and logs any exception, so a throwing hook does
            /// not end the wait loop.
            /// </summary>
            static void _OnYieldInBackgroundTaskThread()
            {
                if (onYieldInBackgroundTaskThread != null)
                {
                    try
                    {
                        onYieldInBackgroundTaskThread();
                    }
                    catch (Exception e)
                    {
                        LogFile.Instance.LogException(e);
                    }
                }
            }

            internal string _srcPath = string.Empty;
            /// <summary>
            /// Passed negated to Unload: the default true gives Unload(false), which leaves objects
            /// already loaded from the bundle alive.
            /// </summary>
            internal bool _weakref = true;
            object _fullPath_lock = new object();
            object _error_lock = new object();
            string _fullPath = string.Empty;
            long _size = 0;
            long _useSrcFile = 0;
            string _error = string.Empty;
            /// <summary>
            /// Records the source path and manifest entry and passes fullPath to the lock hook,
            /// which pins an entry BundleFileCache already tracks. The fullPath argument is not
            /// stored; callers set the property afterwards.
            /// </summary>
            public ABLoader(string srcPath, string fullPath, AssetBundleManifest.BundleInfo bundleInfo)
            {
                _srcPath = srcPath;
                _bundleInfo = bundleInfo;
            
                if (onLockAssetBundleFile != null)
                {
                    try
                    {
                        onLockAssetBundleFile(fullPath);
                    }
                    catch (Exception e)
                    {
                        LogFile.Instance.LogException(e);
                    }
                }
            }

            /// <summary>
            /// Finalizers run on the GC thread, so disposal is posted to the Unity main thread
            /// through the dispatcher, where Unload can be called.
            /// </summary>
            ~ABLoader()
            {
                UnityThreadHelper.Dispatcher.Dispatch(() => Dispose(true));
            }

            /// <summary>
            /// Returns srcPath if that file exists, otherwise the same file name under
            /// StreamingAssets/AssetBundles; a missing "x/ui.ab" becomes streamingAssetsPath +
            /// "/AssetBundles/ui.ab".
            /// </summary>
            string GetLoadPath(string srcPath)
            {
                string path = srcPath;

                if (!System.IO.File.Exists(srcPath))
                {
                    string abName = System.IO.Path.GetFileName(srcPath);
                    path = Application.streamingAssetsPath + "/AssetBundles/" + abName;
                }

                return path;
            }

            /// <summary>
            /// Loads the bundle once, only when a manifest entry exists and size is positive;
            /// otherwise it returns false and records no error. Files of up to 256 KB go through
            /// memory when the entry asks for it and memory loading is enabled, or whenever the
            /// open-file limit is reached. Larger files and all other cases use LoadFromFile. On
            /// failure, size becomes 0, the failure hook runs if the file exists, and a message is
            /// appended to error. On success the load hook reports the file to the cache.
            /// </summary>
            internal bool CreateAssetBundle(string _path)
            {
                if (_bundle == null)
                {
                    if (_bundleInfo != null)
                    {
                        if (this.size > 0)
                        {
                            try
                            {
                                this._loadFromMemory = false;
                                ABMApi.BeginLoading();
                                // When the cache already counts the maximum of open files, small
                                // bundles are read into memory so no further file handle stays
                                // open.
                                if ((_bundleInfo.loadFromMemory && AssetBundleManager.IsLoadBundleFromFromMemoryEnabled) || AssetBundleCache.BundleFileCache.isReachMaxOpenFileCount)
                                {
                                    int fileSize = 0;
                                    bool hasAlloc = false;
                                    byte[] buffer = null;
                                    // A size of 0 or less leaves _bundle null, which the check
                                    // after the try turns into an error.
                                    fileSize = Glue.GetFileSize(this.fullPath);
                                    if (fileSize > 0)
                                    {
                                        // 256 * 1024 = 262 144 bytes; a 300 000-byte file goes to
                                        // LoadFromFile instead.
                                        const int _maxLoadFromMemoryFileSize = 256 * 1024;
                                        if (fileSize <= _maxLoadFromMemoryFileSize)
                                        {
                                            // size is refreshed from disk so the load hook reports
                                            // the bytes actually read.
                                            this.size = fileSize;
                                            try
                                            {
                                                buffer = BlockPool<byte>.sharedInstance.Allocate(fileSize);
                                                hasAlloc = buffer != null;
                                                int loadFileBytes = Glue.ReadFileBytes(fullPath, buffer, fileSize, 0);
                                                // A short or empty read leaves _bundle null and is
                                                // reported as a load failure below.
                                                if (loadFileBytes == fileSize && loadFileBytes > 0)
                                                {
                                                    // The pooled buffer is handed with fileSize to
                                                    // HackArraySizeCall, which calls LoadFromMemory with
                                                    // it.
                                                    AssetBundle hackAssetBundle = AssetBundleManager.HackArraySizeCall<AssetBundle>(buffer, fileSize, (_bytes) =>
                                                    {
                                                        return AssetBundle.LoadFromMemory(_bytes);
                                                    });
                                                    if (hackAssetBundle != null)
                                                    {
                                                        this._bundle = hackAssetBundle;
                                                        this._bundle.name = fullPath;
                                                        this._loadFromMemory = true;
                                                    }
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                LogFile.Instance.LogException(e);
                                            }
                                            finally
                                            {
                                                // Returned to the pool in finally, after
                                                // LoadFromMemory has returned, whether or not the
                                                // load succeeded.
                                                if (buffer != null && hasAlloc)
                                                {
                                                    BlockPool<byte>.sharedInstance.Free(ref buffer);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            this._bundle = AssetBundle.LoadFromFile(this.fullPath);
                                        }
                                    }
                                }
                                else
                                {
                                    this._bundle = AssetBundle.LoadFromFile(this.fullPath);
                                }
                            }
                            catch (Exception e)
                            {
                                LogFile.Instance.LogException(e);
                                error = e.ToString();
                            }
                            finally
                            {
                                ABMApi.EndLoading();
                            }
                            
                            if(this._bundle == null)
                            {
                                // Zeroing size means LoadFromCacheOrDownload's size comparison can
                                // no longer match this loader.
                                this.size = 0;
                                bool isFile = Glue.IsFile(this.fullPath);
                                if (isFile && onLoadAssetBundleFailed != null)
                                {
                                    try
                                    {
                                        onLoadAssetBundleFailed(fullPath, _loadFromMemory);
                                    }
                                    catch (Exception e)
                                    {
                                        Debug.LogException(e);
                                    }
                                }
                                // Appends instead of overwriting, so an exception text caught
                                // above stays in front of this summary.
                                error = (error ?? string.Empty) + string.Format("\nAssetBundle.CreateFromFile failed: {0}, Exists = {1}", fullPath, isFile);
                            }

                            if (this._bundle != null)
                            {
                                if (onLoadAssetBundleFile != null)
                                {
                                    try
                                    {
                                        // useSrcFile arrives as readOnly, and the cache will not
                                        // drop read-only entries; the last flag tells whether a
                                        // file handle stays open.
                                        onLoadAssetBundleFile(fullPath, size, useSrcFile, !_loadFromMemory);
                                    }
                                    catch (Exception e)
                                    {
                                        LogFile.Instance.LogException(e);
                                    }
                                }
                            }
                        }
                    }
                }
                return this._bundle != null;
            }

            /// <summary>
            /// Runs once: the first call nulls _srcPath and later calls return at the top. It waits
            /// for a pending task through _YieldTickTask and unloads the bundle between
            /// BeginLoading and EndLoading. It then tells the unload hook, and finally nulls
            /// fullPath, error and the manifest entry so disposed reports true.
            /// </summary>
            void Dispose(bool disposing)
            {
                if (_srcPath == null)
                {
                    return;
                }

                // Kept for the wait's log message, because the field is cleared first so re-entry
                // returns early.
                string _test = _srcPath;
                _srcPath = null;

                if (_task != null)
                {
                    _YieldTickTask(_task, _test);
                    _task.Dispose();
                    _task = null;
                }

                if (_bundle != null)
                {
                    if(AssetBundleManager.DebugMode)
                    {
                        LogFile.Instance.Log("<{1}>unload bundle: {0} - {2}", fullPath, Time.frameCount, (_bundleInfo != null ? _bundleInfo.path : "???"));
                    }

                    try
                    {
                        ABMApi.BeginLoading();
                        // With _weakref true this is Unload(false): objects already loaded from
                        // the bundle stay alive.
                        _bundle.Unload(!_weakref);
                    }
                    catch (Exception e)
                    {
                        LogFile.Instance.LogException(e);
                    }
                    finally
                    {
                        ABMApi.EndLoading();
                    }
                    _bundle = null;

                    if (onUnloadAssetBundleFile != null)
                    {
                        try
                        {
                            // fullPath is cleared only after this hook, so the cache can still
                            // find its entry.
                            onUnloadAssetBundleFile(fullPath, !_loadFromMemory);
                        }
                        catch (Exception e)
                        {
                            LogFile.Instance.LogException(e);
                        }
                    }
                }

                _fullPath = null;
                _error = null;
                _bundleInfo = null;
            }

            public void Dispose()
            {
                Dispose(true);
                // Suppresses the finalizer so an explicitly disposed loader does not queue a
                // second Dispose on the dispatcher.
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Per-request state handed to native code and disk-space checks as a raw pointer. index
        /// counts disk-space requests; the first is granted without checking. state becomes Abort
        /// when the user aborts or ignores, or when retries run out. id tags log lines.
        /// </summary>
        internal struct DecompressorContext
        {
            internal enum State : int
            {
                Normal = 0,
                Abort = 1,
            }
            internal int index;
            internal int state;
            internal int id;

            /// <summary>
            /// The counter starts at 0 and is incremented before it is read, so ids begin at 1.
            /// </summary>
            internal static int GenId()
            {
                Threading.Interlocked.Increment(ref globalId);
                return globalId;
            }
            static volatile int globalId = 0;
        }
        #endregion

        #region Values
        /// <summary>
        /// Native decompressor result codes: negatives are failures, 0 is success with a new output
        /// file, and 1 is success with the input used as it is. -1000 makes _DecompressBundleMT
        /// fall back to the managed path.
        /// </summary>
        const int ABDEC_INVALID_C_FUNCTION = -1000;
        const int ABDEC_ERROR_DISKSPACE_FAIL = -6;
        const int ABDEC_ERROR_FATAL = -5;
        const int ABDEC_ERROR_DEC_FAILED = -4;
        const int ABDEC_ERROR_OUTPUT = -3;
        const int ABDEC_ERROR_INVALID_BUNDLE = -2;
        const int ABDEC_ERROR_INPUT = -1;
        const int ABDEC_ERROR_OK = 0;
        const int ABDEC_ERROR_OK_BYPASS = 1;
        /// <summary>
        /// Extra bytes added to each disk-space request. _RequireDiskSpaceMT adds it once more, so
        /// the first request in _DecompressBundleMT asks for 10 + 10 = 20 bytes.
        /// </summary>
        const long _FileEnlargeSize = 10;

        /// <summary>
        /// After the header the stream holds 5 LZMA property bytes, then an 8-byte uncompressed
        /// length; the 8-byte buffer holds either.
        /// </summary>
        const int LZMA_BUF_SIZE = 8;
        const int LZMA_PROPERTIES_SIZE = 5;
        const int UINT64_SIZE = 8;

        /// <summary>
        /// Prompts are shown while index is below 10; since the free first request moves index to
        /// 1, at most nine prompts follow before a request is refused outright.
        /// </summary>
        const int kMaxDiskSpaceRetryCount = 10;
        /// <summary>
        /// Button set passed to Glue.MessageBox.Show and the results compared against it; both
        /// abort and ignore mark the context as aborted.
        /// </summary>
        const uint kMessageBoxAbortRetryIgnore = 2u;
        const uint kMessageBoxResultAbort = 3u;
        const uint kMessageBoxResultIgnore = 5u;

        /// <summary>
        /// Worker pool created in Initialize with AssetBundleManager.MaxDecompressTaskCount
        /// threads; LoadFromCacheOrDownload dispatches to it, so Initialize must run first.
        /// </summary>
        TaskDistributor m_decompressingTaskDistributor;
        /// <summary>
        /// Loaders keyed by path. LoadFromCacheOrDownload reuses or replaces entries, Update
        /// removes failed or disposed ones without disposing them, and Uninitialize disposes all of
        /// them.
        /// </summary>
        Common.Collections.Generic.Dictionary<string, ABLoader> m_files = new Common.Collections.Generic.Dictionary<string, ABLoader>();

        public static bool fileCacheEnabled
        {
            get { return BundleFileCache.enabled; }
            set
            {
                BundleFileCache.enabled = value;
                LogFile.Instance.Log("BundleFileCache.enabled = {0}", value);
            }
        }

        public static long maxCacheFileSize
        {
            get { return BundleFileCache.maxFileSizeInTotal; }
            set
            {
                long maxSize = value;
                // A value of 0 or less falls back to 1 GiB, 1 073 741 824 bytes.
                if (maxSize <= 0)
                {
                    maxSize = 1024 * 1024 * 1024;
                }
                BundleFileCache.maxFileSizeInTotal = maxSize;
                LogFile.Instance.Log("BundleFileCache.maxFileSizeInTotal = {0}", maxSize);
            }
        }

        public static long curCacheFileSize { get { return BundleFileCache.curFileSizeInTotal; } }

        public static int maxOpenedFileCount
        {
            get { return BundleFileCache.maxOpenedFileCount; }
            set
            {
                int maxCount = value;
                // A value of 0 or less falls back to 200.
                if (maxCount <= 0)
                {
                    maxCount = 200;
                }
                BundleFileCache.maxOpenedFileCount = maxCount;
                LogFile.Instance.Log("BundleFileCache.maxOpenCount = {0}", maxCount);
            }
        }

        public static int curOpenedFileCount { get { return BundleFileCache.curOpenedFileCount; } }

        public static int curLoadedFileCount { get { return BundleFileCache.curLoadedFileCount; } }

        /// <summary>
        /// Changed with Interlocked from worker threads; the getters use CompareExchange(ref x, 0,
        /// 0) as an atomic read.
        /// </summary>
        internal static volatile int _curDecompressTaskCount = 0;
        public static int curDecompressTaskCount { get { return Threading.Interlocked.CompareExchange(ref _curDecompressTaskCount, 0, 0); } }
        internal static volatile int _curABDownloadTaskCount = 0;
        public static int curABDownloadTaskCount { get { return Threading.Interlocked.CompareExchange(ref _curABDownloadTaskCount, 0, 0); } }

        /// <summary>
        /// Optional native decompressor set through SetNativeBundleDecompressor; while null,
        /// _DecompressBundleMT uses only the managed LZMA path.
        /// </summary>
        static SystemEX.Func_ByRef<string, string, int, IntPtr, int> NativeBundleDecompressor = null;
        /// <summary>
        /// Created on first request and cached, so every caller gets the same delegate instance.
        /// </summary>
        static Func<int, IntPtr, int> NativeRequireDiskSpaceCallback = null;
        /// <summary>
        /// Serializes disk-space prompts so concurrent decompress tasks show one message box at a
        /// time.
        /// </summary>
        static object _MessageBoxLocker = new object();

        /// <summary>
        /// MakeCachedFilePath and GetOutputFilePath build paths under BASE_ROOT; ClearAll deletes
        /// under ROOT, its __cache__ subfolder.
        /// </summary>
        internal static string BASE_ROOT = ProjectPath.persistentDataPath;
        internal static string ROOT = BASE_ROOT + "/__cache__";

        /// <summary>
        /// Turns backslashes into forward slashes, logs and returns the result; BASE_ROOT and ROOT
        /// keep their values.
        /// </summary>
        public static string SetBaseRoot(string path)
        {
            path = path.Replace('\\', '/');
            
            Debug.Log("============= SetBaseRoot, path = " + path);
            return path;
        }

        #region ABLoader Interface
        /// <summary>
        /// Wires the lock, load, unload and yield hooks to the BundleFileCache handlers and creates
        /// the decompressor pool; onLoadAssetBundleFailed is not assigned here.
        /// </summary>
        public void Initialize()
        {
            ABLoader.onLockAssetBundleFile = _OnLockAssetBundleFile;
            ABLoader.onLoadAssetBundleFile = _OnLoadAssetBundleFile;
            ABLoader.onUnloadAssetBundleFile = _OnUnloadAssetBundleFile;
            ABLoader.onYieldInBackgroundTaskThread = _OnYieldInBackgroundTaskThread;

            int maxDecompressTaskCount = AssetBundleManager.MaxDecompressTaskCount;
            m_decompressingTaskDistributor = new TaskDistributor("AssetBundle Decompressor", maxDecompressTaskCount);
            LogFile.Instance.Log("AssetBundle Decompressor has been created with {0} thread(s).", maxDecompressTaskCount);
        }

        /// <summary>
        /// Disposes each loader, and each Dispose may wait on a pending task through
        /// _YieldTickTask; the map is emptied afterwards.
        /// </summary>
        public void Uninitialize()
        {
            var iter = m_files.Begin();
            while (iter)
            {
                iter.Value.Dispose();
                iter.Next();
            }
            m_files.Clear();
        }

        public void Warmup(AssetBundleManifest manifest)
        {
            // Only logs; the manifest is not read.
            Debug.Log("============ Warmup");
        }

        /// <summary>
        /// Deletes every file under ROOT and returns the bytes freed.
        /// </summary>
        public static long ClearAll()
        {
            LogFile.Instance.Log("AssetBundleCache ClearAll Root = {0}", ROOT);
            var fileList = _GetFiles();
            long cbSize = 0;
            for(int i = 0; i < fileList.Count; ++i)
            {
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileList[i]);
                // Lengths are summed only for files that exist at that moment, and a file whose
                // delete throws is still counted in the result.
                if(fileInfo.Exists)
                {
                    cbSize += fileInfo.Length;
                    try
                    {
                        System.IO.File.Delete(fileList[i]);
                    }
                    catch(Exception e)
                    {
                        LogFile.Instance.LogException(e);
                    }
                }
            }
            LogFile.Instance.Log("AssetBundleCache ClearAll size = {0}", cbSize);
            return cbSize;
        }

        /// <summary>
        /// Keeps only what follows the last '/', so "bundles/ui/main.ab" becomes BASE_ROOT +
        /// "/main.ab"; without a '/', LastIndexOf gives -1, plus 1 is 0, and the whole path is
        /// used.
        /// </summary>
        public static string MakeCachedFilePath(string path)
        {
            var builder = StringUtils.newStringBuilder;
            int lastIndex = path.LastIndexOf('/') + 1;
            builder.Append(BASE_ROOT);
            builder.Append('/');
            builder.Append(path, lastIndex, path.Length - lastIndex);
            return builder.ToString();
        }

        /// <summary>
        /// "ui" becomes BASE_ROOT + "/ui.ab".
        /// </summary>
        public static string GetOutputFilePath(string abName)
        {
            var builder = StringUtils.newStringBuilder;
            builder.Append(BASE_ROOT);
            builder.Append('/');
            builder.Append(abName);
            builder.Append(".ab");

            return builder.ToString();
        }

        /// <summary>
        /// Returns the loader for path, reusing the cached one only if it is intact and matches;
        /// otherwise the old one is disposed and a new one is created. A new loader whose file
        /// already has a positive size is ready at once. Otherwise a pool task runs the pre-load
        /// hook and measures the resulting file. The loader is registered in m_files before that
        /// task may have finished.
        /// </summary>
        public ABLoader LoadFromCacheOrDownload(string path, AssetBundleManifest.BundleInfo info)
        {
            ABLoader loader = null;
            string srcPath = path;
            
            // srcPath and fullPath are the same string, so both path conditions below reduce to
            // loader.fullPath == path.
            string fullPath = path;
            m_files.TryGetValue(fullPath, out loader);
            // Runs at most once, since every path through it ends in break; it serves as a block
            // that can be left early.
            while (loader != null)
            {
                // Reuse needs the same srcPath, the same manifest entry object, no error and no
                // disposal.
                if (!loader.disposed && loader.srcPath == srcPath && loader._bundleInfo == info && string.IsNullOrEmpty(loader.error))
                {
                    if ((loader.fullPath == fullPath && !loader.useSrcFile) || (loader.fullPath == srcPath && loader.useSrcFile))
                    {
                        // A loaded bundle is reused as it is; otherwise the file on disk must
                        // still have the recorded positive size.
                        if (loader.tryAssetBundle != null)
                        {
                            break;
                        }
                        int fileSize = Glue.GetFileSize(loader.fullPath);
                        if (fileSize > 0 && fileSize == loader.size)
                        {
                            break;
                        }
                    }
                    else if (loader.isDecompressing)
                    {
                        // A loader whose full path is not set yet but whose task is held is
                        // reused, so the same sizing work is not dispatched twice.
                        break;
                    }
                }
                // Every other case removes the stale loader from the map and disposes it, which
                // may wait for its task.
                var _loader = loader;
                loader = null;
                m_files.Remove(fullPath);
                _loader.Dispose();
                break;
            }

            if (loader == null)
            {
                loader = new ABLoader(srcPath, fullPath, info);

                int outFileSize = Glue.GetFileSize(fullPath);
                // An existing non-empty file needs no task, and useSrcFile stays false.
                if (outFileSize > 0)
                {
                    loader.fullPath = fullPath;
                    loader.size = outFileSize;
                }
                else
                {
                    string _fullPath = fullPath;
                    string _srcPath = srcPath;
                    var _loader = loader;
                    // Runs on a decompressor thread. GetBundleSzie calls the pre-load hook and
                    // measures the file it returns. Success sets size, useSrcFile and fullPath; an
                    // exception resets size and fullPath, records the error and logs both paths
                    // with whether they exist.
                    loader._task = m_decompressingTaskDistributor.Dispatch(() =>
                    {
                        // The counter covers only the sizing work; the decrement in finally keeps
                        // it balanced when sizing throws.
                        Threading.Interlocked.Increment(ref _curDecompressTaskCount);
                        string err = string.Empty;
                        try
                        {
                            _loader.size = GetBundleSzie(_loader, _srcPath);
                            _loader.useSrcFile = true;
                            _loader.fullPath = fullPath;
                        }
                        catch (Exception e)
                        {
                            err = (err ?? string.Empty) + e.ToString();
                        }
                        finally
                        {
                            Threading.Interlocked.Decrement(ref _curDecompressTaskCount);
                        }

                        if(!string.IsNullOrEmpty(err))
                        {
                            _loader.size = 0;
                            _loader.error = err;
                            _loader.fullPath = string.Empty;
                            LogFile.Instance.LogError("error: {0}\nin: {1}, exists = {2}\nout: {3}, exists = {4}", err, _srcPath, Glue.IsFile(_srcPath), _fullPath, Glue.IsFile(_fullPath));
                        }
                    });
                }
                // Reached only when no reusable loader exists; any stale entry under this key was
                // removed above.
                m_files.Add(fullPath, loader);
            }

            return loader;
        }
        #endregion

        #region Funcs
        /// <summary>
        /// Removes loaders that report an error or were disposed. Keys are gathered first and
        /// removed after the walk, so the map is not changed while the iterator runs. Removed
        /// loaders are not disposed here.
        /// </summary>
        public void Update()
        {
            var iter = m_files.Begin();
            List<string> removeList = null;
            while (iter)
            {
                var loader = iter.Value;
                if (!string.IsNullOrEmpty(loader.error) || loader.disposed)
                {
                    removeList = removeList ?? new List<string>();
                    removeList.Add(iter.Key);
                }
                iter.Next();
            }

            if (removeList != null)
            {
                for (int i = 0, count = removeList.Count; i < count; ++i)
                {
                    m_files.Remove(removeList[i]);
                }
            }
        }

        static List<string> _GetFiles()
        {
            // Absolute paths of the files under ROOT, with no filter.
            return FileUtils.GetFileList(ROOT, filter: null, relative: false);
        }

        /// <summary>
        /// Text for the negative native codes; every other code, including -6 and -1000, maps to an
        /// empty string.
        /// </summary>
        static string NativeBundleDecompressorErrorInfo(int code)
        {
            switch (code)
            {
                case ABDEC_ERROR_FATAL:
                    return "NativeDecompressBundle fatal error!";
                case ABDEC_ERROR_DEC_FAILED:
                    return "NativeDecompressBundle decode failed!";
                case ABDEC_ERROR_OUTPUT:
                    return "NativeDecompressBundle error output file!";
                case ABDEC_ERROR_INVALID_BUNDLE:
                    return "NativeDecompressBundle invalid bundle!";
                case ABDEC_ERROR_INPUT:
                    return "NativeDecompressBundle error input file!";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Adapter for native callers. It returns 1 when space is granted and 0 when refused or
        /// when an exception is thrown. context must point to a DecompressorContext, because
        /// _RequireDiskSpaceMT dereferences it.
        /// </summary>
        static int _NativeRequireDiskSpace(int size, IntPtr context)
        {
            try
            {
                if (_RequireDiskSpaceMT(size, context))
                {
                    return 1;
                }
            }
            catch (Exception e)
            {
                LogFile.Instance.Log(e);
            }
            return 0;
        }

        /// <summary>
        /// Passing null leaves _DecompressBundleMT with only the managed path.
        /// </summary>
        public static void SetNativeBundleDecompressor(SystemEX.Func_ByRef<string, string, int, IntPtr, int> func)
        {
            LogFile.Instance.Log("AssetBundleCache: SetNativeBundleDecompressor: {0}", func != null ? func.ToString() : "null");
            NativeBundleDecompressor = func;
        }

        /// <summary>
        /// The pre-load hook: maps a bundle file path to the path it is read from (AssetBundlePreLoad
        /// by default, which unpacks or downloads the file when it is not there).
        /// </summary>
        static Func<string, bool, string> _BundlePreLoadNotify = AssetBundlePreLoad.OnNotifyBundlePreLoad;

        /// <summary>
        /// Installs callback as the pre-load hook (null restores the default) and returns the hook
        /// it replaces.
        /// </summary>
        public static Func<string, bool, string> SetBundlePreLoadNotifyCallback(Func<string, bool, string> callback)
        {
            var old = _BundlePreLoadNotify;
            _BundlePreLoadNotify = callback ?? AssetBundlePreLoad.OnNotifyBundlePreLoad;
            return old;
        }

        /// <summary>
        /// Returns the same delegate on every call, creating it on first use.
        /// </summary>
        public static Func<int, IntPtr, int> GetNativeRequireDiskSpaceCallback()
        {
            LogFile.Instance.Log("GetNativeRequireDiskSpaceCallback");
            if(NativeRequireDiskSpaceCallback == null)
            {
                NativeRequireDiskSpaceCallback = _NativeRequireDiskSpace;
            }
            return NativeRequireDiskSpaceCallback;
        }
        #endregion

        #region Decompressor
        /// <summary>
        /// Asks the pre-load hook for the path to read, opens that file and returns its length. A
        /// missing file or null path throws, and the sizing task records that as the loader's
        /// error.
        /// </summary>
        static long GetBundleSzie(ABLoader loader, string inPath)
        {
            long fileSize = 0;
            using (var inputStream = new System.IO.FileStream(_BundlePreLoadNotify(inPath, loader.syncLoadingMarked), System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                fileSize = inputStream.Length;
            }
            return fileSize;
        }

        /// <summary>
        /// Produces a loadable file for inPath and returns an error string, empty on success, with
        /// errorCode and fileSize as outputs. It first reserves nominal disk space and runs the
        /// pre-load hook, counting this as a download. It then tries the native decompressor if one
        /// is set. Otherwise it reads the header: a compressed bundle is LZMA-decoded to outPath
        /// after a disk-space check, and an uncompressed one is used in place. A local context
        /// serves the first disk-space request; later checks use the caller's context.
        /// </summary>
        static unsafe string _DecompressBundleMT(ABLoader loader, string inPath, ref string outPath, out long fileSize, IntPtr context, out int errorCode)
        {
            fileSize = 0;
            string error = string.Empty;
            errorCode = ABDEC_ERROR_INPUT;
            bool isOrigin = false;
            string _srcPath = inPath;

            string predloadInPath = string.Empty;
            try
            {
                DecompressorContext _context;
                _context.index = 0;
                _context.state = (int)DecompressorContext.State.Normal;
                _context.id = DecompressorContext.GenId();
                var context_ptr = &_context;
                Threading.Interlocked.Increment(ref _curABDownloadTaskCount);
                // Marked so a thread waiting in _YieldTickTask does not time out during a long
                // pre-load.
                loader.preloadingMarked = true;
                // With a fresh context at index 0, this request is granted without reading free
                // space; it only advances index to 1.
                if ( !_RequireDiskSpaceMT(_FileEnlargeSize, (IntPtr)context_ptr))
                {
                    error = "Not enough disk space to download asset.";
                    errorCode = ABDEC_ERROR_DISKSPACE_FAIL;
                    return error;
                }
                // If this throws, the exception is only logged; predloadInPath stays empty and the
                // original inPath is used.
                predloadInPath = _BundlePreLoadNotify(_srcPath, loader.syncLoadingMarked);
            }
            catch (Exception e)
            {
                LogFile.Instance.LogException(e);
            }
            finally
            {
                // Cleared in finally so waiting threads resume their timeout even when the hook
                // throws.
                loader.preloadingMarked = false;
                Threading.Interlocked.Decrement(ref _curABDownloadTaskCount);
            }

            if (!string.IsNullOrEmpty(predloadInPath))
            {
                inPath = predloadInPath;
            }

            if (NativeBundleDecompressor != null)
            {
                error = string.Empty;
                int rawFileSize = 0;

                // The native function gets copies of the input path and context by reference;
                // outPath is passed straight through and can be changed for the caller.
                var _tmpInPath = inPath;
                var _context = context;
                try
                {
                    int result = NativeBundleDecompressor(ref _tmpInPath, ref outPath, ref rawFileSize, ref _context);
                    errorCode = result;
                    // -1000 falls through to the managed path below; any other code is final.
                    if (result != ABDEC_INVALID_C_FUNCTION)
                    {
                        if (result >= 0)
                        {
                            fileSize = rawFileSize;
                            // Bypass: the input is already loadable, so outPath is redirected to
                            // it.
                            if (result == ABDEC_ERROR_OK_BYPASS)
                            {
                                outPath = inPath;
                                isOrigin = true;
                            }
                            return string.Empty;
                        }
                        else
                        {
                            error = NativeBundleDecompressorErrorInfo(result);
                            return error;
                        }
                    }
                }
                catch (Exception e)
                {
                    error = e.ToString();
                    LogFile.Instance.LogException(e);
                    return error;
                }
            }

            if (Glue.IsFile(inPath))
            {
                try
                {
                    fileSize = 0;
                    error = string.Empty;
                    using (var inputStream = new System.IO.FileStream(inPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        long inLength = inputStream.Length;
                        using (System.IO.BinaryReader inputReader = new System.IO.BinaryReader(inputStream))
                        {
                            AssetBundleHeader header = new AssetBundleHeader();
                            header.ReadHeader(inputReader);
                            // A header of another type takes neither branch; the result then
                            // depends only on whether outPath already exists.
                            if (header.IsValidAssetType())
                            {
                                if (header.IsCompressed())
                                {
                                    // The old output is deleted before the space check, so a
                                    // refused request or a failed decode leaves no file and ends
                                    // as ABDEC_ERROR_FATAL below.
                                    if (Glue.IsFile(outPath))
                                    {
                                        Glue.DeleteFile(outPath);
                                    }

                                    int uncompressSize = header.GetUncompressSize();
                                    // Asks for the uncompressed size plus 10 bytes, and
                                    // _RequireDiskSpaceMT adds 10 more: 1 000 000 becomes a
                                    // request for 1 000 020.
                                    if (_RequireDiskSpaceMT(uncompressSize + _FileEnlargeSize, context))
                                    {
                                        try
                                        {
                                            fileSize = _DecompressBundleToFile(header: ref header, input: inputStream, outPath: outPath);
                                            errorCode = ABDEC_ERROR_OK;
                                        }
                                        catch (Exception e)
                                        {
                                            LogFile.Instance.LogException(e);
                                            // A partial output is removed, so the IsFile check below
                                            // reports the failure.
                                            Glue.DeleteFile(outPath);
                                        }
                                    }
                                }
                                else
                                {
                                    // Uncompressed bundles are used in place; the stream length
                                    // becomes fileSize.
                                    fileSize = inLength;
                                    outPath = inPath;
                                    isOrigin = true;
                                }
                            }
                        }
                    }

                    if (!Glue.IsFile(outPath))
                    {
                        errorCode = ABDEC_ERROR_FATAL;
                        error = "asset bundle decompress failed.";
                    }
                    else if (isOrigin)
                    {
                        errorCode = ABDEC_ERROR_OK_BYPASS;
                    }

                    return error;
                }
                catch (Exception e)
                {
                    error = e.ToString();
                    LogFile.Instance.LogException(e);
                }
            }
            else
            {
                errorCode = ABDEC_ERROR_INPUT;
                error = "bundle not found: " + inPath;
            }
            return error;
        }

        /// <summary>
        /// Writes the header marked uncompressed with its size fields zeroed, then decodes the LZMA
        /// stream that follows in input into the file. It then seeks back and rewrites the header
        /// with the final position as both size fields. The result is compared with the header's
        /// uncompressed size; a mismatch deletes the file and returns 0.
        /// </summary>
        static int _DecompressBundleToFile(ref AssetBundleHeader header, System.IO.Stream input, string outPath)
        {
            SevenZip.Compression.LZMA.Decoder codeder = new SevenZip.Compression.LZMA.Decoder();
            int fileSize = header.GetUncompressSize();
            using (var outputStream = new System.IO.FileStream(outPath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            using (System.IO.BinaryWriter outputWriter = new System.IO.BinaryWriter(outputStream))
            {
                header.SetCompressed(false);
                header.SetMinimumStreamedBytes(0);
                header.SetCompleteFileSize(0);
                header.WriteHeader(outputWriter);

                byte[] bytes = new byte[LZMA_BUF_SIZE];
                // The properties fill the first 5 bytes of the buffer, which is then reused for
                // the 64-bit length.
                input.Read(bytes, 0, LZMA_PROPERTIES_SIZE);
                codeder.SetDecoderProperties(bytes);

                input.Read(bytes, 0, UINT64_SIZE);
                Int64 outSize = System.BitConverter.ToInt64(bytes, 0);
                codeder.Code(input, outputStream, inSize: input.Length, outSize: outSize, progress: null);

                // The final position counts header plus decoded bytes and becomes both size
                // fields.
                int completeFileSize = (int)outputStream.Position;
                outputStream.Seek(0, System.IO.SeekOrigin.Begin);
                header.SetMinimumStreamedBytes(completeFileSize);
                header.SetCompleteFileSize(completeFileSize);
                header.WriteHeader(outputWriter);
            }

            
            try
            {
                // Compared with the uncompressed size read at the start, before the header fields
                // were changed.
                if (Glue.GetFileSize(outPath) != fileSize)
                {
                    LogFile.Instance.LogError("Decompressed bundle file incomplete!");
                    System.IO.File.Delete(outPath);
                    fileSize = 0;
                }
            }
            catch (Exception e)
            {
                LogFile.Instance.LogException(e);
            }

            return fileSize;
        }

        /// <summary>
        /// Grants size + 10 bytes for the request tracked by context. The first request (index 0)
        /// is granted without looking at the disk. A later one passes if free space is enough. If
        /// not, while index is below 10 the user is prompted under _MessageBoxLocker, the cache is
        /// asked to free space on the next yield, and the answer is whether free space is enough
        /// afterwards. Past the limit the request is refused and marked aborted.
        /// </summary>
        static unsafe bool _RequireDiskSpaceMT(long size, IntPtr context)
        {
            size += _FileEnlargeSize;
            DecompressorContext* decompressorContext = (DecompressorContext*)context;
            int contextId = decompressorContext->id;
            if (decompressorContext->index > 0)
            {
                long freeSpace = Glue.GetDiskFreeSpace(string.Empty);
                if (freeSpace >= size)
                {
                    return true;
                }

                if (decompressorContext->index < kMaxDiskSpaceRetryCount)
                {
                    uint messageBoxResult = 1u;
                    lock (_MessageBoxLocker)
                    {
                        try
                        {
                            // Checked again inside the lock, because another thread may have freed
                            // space while this one waited for the prompt.
                            freeSpace = Glue.GetDiskFreeSpace(string.Empty);
                            if (freeSpace >= size)
                            {
                                return true;
                            }
                            LogFile.Instance.Log("Not enough disk space. retry...\nDiskFreeSpace[{0}] : {1}", contextId, freeSpace > 0 ? StringUtils.FormatMemorySize(freeSpace) : "--");
                            decompressorContext->index++;
                            // Picked up by _OnYieldInBackgroundTaskThread on a waiting thread,
                            // which then runs EnsureSpace.
                            BundleFileCache.ensureSpaceRequired = true;
                            messageBoxResult = Glue.MessageBox.Show("Error", string.Format("Not enough disk space!\nRequire: {0}\nFree: {1}", StringUtils.FormatMemorySize(size), StringUtils.FormatMemorySize(freeSpace)), kMessageBoxAbortRetryIgnore);
                        }
                        catch (Exception e)
                        {
                            LogFile.Instance.LogException(e);
                        }
                        finally
                        {
                            // Runs even when Show throws; messageBoxResult then keeps its initial
                            // 1, which matches neither abort nor ignore.
                            if (messageBoxResult == kMessageBoxResultAbort || messageBoxResult == kMessageBoxResultIgnore)
                            {
                                decompressorContext->state = (int)DecompressorContext.State.Abort;
                            }
                        }
                    }
                    // The answer depends only on free space now, not on the button pressed, so an
                    // aborted context can still get true here.
                    return Glue.GetDiskFreeSpace(string.Empty) >= size;
                }

                decompressorContext->state = (int)DecompressorContext.State.Abort;
                LogFile.Instance.Log("Not enough disk space, abort.");
                return false;
            }

            decompressorContext->index++;
            return true;
        }
        #endregion

        #region BundleFileCache
        //for native AssetManager
        static void _OnLockAssetBundleFile(string filePath)
        {
            // While the cache is disabled, each of these hooks does nothing.
            if (BundleFileCache.enabled)
            {
                // Pins the file only if the cache already tracks it; unknown paths are ignored.
                BundleFileCache.LockFile(filePath);
            }
        }
        static void _OnLoadAssetBundleFile(string filePath, long size, bool readOnly, bool openFile)
        {
            if(BundleFileCache.enabled)
            {
                // loadFile is passed as true, so the path joins the loaded set even when no file
                // handle stays open.
                BundleFileCache.EnCache(filePath, size, openFile, readOnly, true);
            }
        }

        static void _OnUnloadAssetBundleFile(string filePath, bool closeFile)
        {
            if(BundleFileCache.enabled)
            {
                // Marks the file closed and not loaded whatever closeFile says; it stays tracked
                // for size and eviction.
                BundleFileCache.SetOpenState(filePath, false, false);
            }
        }

        static void _OnYieldInBackgroundTaskThread()
        {
            if (BundleFileCache.ensureSpaceRequired)
            {
                // The flag is cleared before the sweep, so a request raised while the sweep runs
                // is kept for the next yield.
                BundleFileCache.ensureSpaceRequired = false;
                BundleFileCache.EnsureSpace(true);
            }
        }

        /// <summary>
        /// Static bookkeeping of bundle files: total size, open count, loaded set, and items
        /// ordered for eviction in sortedFiles. An item must be removed from sortedFiles before a
        /// field used by CompareTo changes, and added back afterwards, because its place is fixed
        /// on insertion.
        /// </summary>
        static class BundleFileCache
        {
            #region InnerClasses
            internal class FileItem : IComparable<FileItem>
            {
                internal string path = string.Empty;
                internal long size;
                /// <summary>
                /// Set to DateTime.Now on creation and on every touch; older items are dropped
                /// first.
                /// </summary>
                internal DateTime lastTouch = DateTime.Now;
                internal bool opened;
                internal bool locked;
                internal bool readOnly;
                
                internal FileItem(string _path, long _size, bool _readOnly)
                {
                    path = _path;
                    size = _size;
                    readOnly = _readOnly;
                }
                
                /// <summary>
                /// Closed items sort before opened ones, then the earlier lastTouch comes first,
                /// with path as the tie-breaker. So a closed item touched earlier precedes a closed
                /// item touched later, and both precede any opened item.
                /// </summary>
                public int CompareTo(FileItem other)
                {
                    int otherOpened = other.opened ? 1 : 0;
                    int _opened = opened ? 1 : 0;
                    if (_opened != otherOpened)
                    {
                        return _opened - otherOpened;
                    }

                    int ret = lastTouch.CompareTo(other.lastTouch);
                    if (ret != 0)
                    {
                        return ret;
                    }

                    return path.CompareTo(other.path);
                }
            }
            #endregion

            #region Values
            /// <summary>
            /// Key and value are the same item; its position reflects opened and lastTouch as they
            /// were when it was inserted.
            /// </summary>
            internal static SortedDictionary<FileItem, FileItem> sortedFiles = new SortedDictionary<FileItem, FileItem>();
            /// <summary>
            /// Lookup by path over the same items that sortedFiles orders.
            /// </summary>
            internal static Dictionary<string, FileItem> files = new Dictionary<string, FileItem>();
            /// <summary>
            /// Paths currently loaded; kept separately from files and updated even for untracked
            /// paths.
            /// </summary>
            internal static HashSet<string> loadedFiles = new HashSet<string>();
            /// <summary>
            /// Scratch list reused by _EnsureSpace and cleared after each use.
            /// </summary>
            internal static List<string> removeList = new List<string>();
            internal static long maxFileSizeInTotal = 1024 * 1024 * 1024;
            internal static int maxOpenedFileCount = 200;
            internal static long curFileSizeInTotal = 0;
            internal static int curOpenedFileCount = 0;
            internal static bool enabled = false;
            /// <summary>
            /// Volatile because decompress threads set it and waiting threads read and clear it.
            /// </summary>
            internal static volatile bool ensureSpaceRequired = false;
            #endregion

            #region Properties
            internal static int curLoadedFileCount { get { return loadedFiles.Count; } }
            /// <summary>
            /// True once open files reach the limit, for example 200 of 200.
            /// </summary>
            internal static bool isReachMaxOpenFileCount { get { return curOpenedFileCount >= maxOpenedFileCount; } }
            #endregion

            #region Interfaces
            /// <summary>
            /// Logs instead of throwing, so the load hook calling it through EnCache is not
            /// interrupted.
            /// </summary>
            internal static void EnsureSpace(bool force = true)
            {
                try
                {
                    _EnsureSpace(force);
                }
                catch (Exception e)
                {
                    LogFile.Instance.LogException(e);
                }
            }

            /// <summary>
            /// Acts only when total size or open count is over its limit. It asks
            /// AssetBundleManager to sweep, then walks items oldest-first, skipping opened, locked
            /// or read-only ones. Each item collected counts against both projected totals, and
            /// collection stops once both are within limits. Collected paths are then dropped from
            /// tracking through Delete, and force is only passed on to Sweep. Example: with a 1 000
            /// MB limit and 1 100 MB in total, closed items of 60 MB and 50 MB are collected,
            /// leaving 990 MB, and the walk stops.
            /// </summary>
            internal static void _EnsureSpace(bool force)
            {
                long curSize = curFileSizeInTotal;
                int opened = curOpenedFileCount;
                if (curFileSizeInTotal > maxFileSizeInTotal || opened > maxOpenedFileCount)
                {
                    LogFile.Instance.Log("curOpenedFileCount cur/max = {0}/{1}", opened, maxOpenedFileCount);
                    var manager = Singleton<AssetBundleManager>.sharedInstance;
                    if (manager != null)
                    {
                        manager.Sweep(force);
                    }

                    // sortedFiles is not changed during the walk; deletions run afterwards from
                    // removeList, because a SortedDictionary cannot be modified while it is
                    // enumerated.
                    foreach (var fp in sortedFiles)
                    {
                        FileItem item = fp.Value;
                        if (!item.opened && !item.locked && !item.readOnly)
                        {
                            if (opened > 0)
                            {
                                opened--;
                            }

                            if (!item.readOnly)
                            {
                                curSize -= (int)fp.Value.size;
                            }
                            removeList.Add(fp.Value.path);
                            if (curSize <= maxFileSizeInTotal && opened <= maxOpenedFileCount)
                            {
                                break;
                            }
                        }
                    }

                    for (int i = 0, count = removeList.Count; i < count; ++i)
                    {
                        Delete(removeList[i]);
                    }
                    removeList.Clear();
                }

                // Checked against the real counters after the deletions, not the projected ones.
                if (curFileSizeInTotal > maxFileSizeInTotal || curOpenedFileCount > maxOpenedFileCount)
                {
                    LogFile.Instance.LogError("BundleFileCache: EnsureSpace failed, cur/size {0}/{1}", curOpenedFileCount, StringUtils.FormatMemorySize(curFileSizeInTotal));
                }
            }

            /// <summary>
            /// Re-inserts the item with a fresh lastTouch and locked set, which keeps _EnsureSpace
            /// and Delete off it until SetOpenState resets locked; unknown paths return false.
            /// </summary>
            internal static bool LockFile(string filePath)
            {
                FileItem item = null;
                if (files.TryGetValue(filePath, out item))
                {
                    sortedFiles.Remove(item);
                    item.locked = true;
                    item.lastTouch = DateTime.Now;
                    sortedFiles.Add(item, item);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Updates loadedFiles even for untracked paths. For a tracked item it changes the open
            /// count only on a real change, sets locked to match opened, and re-sorts it with a
            /// fresh touch. Closing an open file, for example, lowers curOpenedFileCount by one and
            /// unlocks it.
            /// </summary>
            internal static bool SetOpenState(string filePath, bool opened, bool loaded)
            {
                FileItem item = null;
                if(loaded)
                {
                    loadedFiles.Add(filePath);
                }
                else
                {
                    loadedFiles.Remove(filePath);
                }
                if (files.TryGetValue(filePath, out item))
                {
                    sortedFiles.Remove(item);
                    if (item.opened != opened)
                    {
                        curOpenedFileCount += opened ? 1 : -1;
                        item.opened = opened;
                    }
                    item.locked = item.opened;
                    item.lastTouch = DateTime.Now;
                    sortedFiles.Add(item, item);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Adds size to the total only for a new path, so an existing item keeps its first
            /// size. readOnly is overwritten on every call, while opened is only ever set to true
            /// here. The item is re-inserted with a new touch, then EnsureSpace runs with force
            /// equal to opened.
            /// </summary>
            internal static void EnCache(string filePath, long size, bool opened, bool readOnly, bool loadFile)
            {
                FileItem item = null;
                if(opened || loadFile)
                {
                    loadedFiles.Add(filePath);
                }
                if (!files.TryGetValue(filePath, out item))
                {
                    item = new FileItem(filePath, size, readOnly);
                    files.Add(filePath, item);
                    curFileSizeInTotal += size;
                }
                else
                {
                    sortedFiles.Remove(item);
                }
                item.lastTouch = DateTime.Now;
                item.readOnly = readOnly;
                if (opened && !item.opened)
                {
                    item.opened = opened;
                    curOpenedFileCount++;
                }

                try
                {
                    // SortedDictionary.Add throws on an equal key; the exception is logged, and an
                    // item that fails here stays in files but not in sortedFiles.
                    sortedFiles.Add(item, item);
                }
                catch (Exception e)
                {
                    LogFile.Instance.LogException(e);
                }

                EnsureSpace(opened);
            }

            /// <summary>
            /// Refuses opened, read-only or locked items and unknown paths, returning false.
            /// Otherwise it removes the item from both maps and subtracts its size from the total;
            /// the file on disk is not touched.
            /// </summary>
            internal static bool Delete(string filePath)
            {
                FileItem item = null;
                if (files.TryGetValue(filePath, out item))
                {
                    if (item.opened || item.readOnly)
                    {
                        return false;
                    }
                    if (item.locked)
                    {
                        return false;
                    }
                
                    files.Remove(filePath);
                    sortedFiles.Remove(item);
                    try
                    {
                        curFileSizeInTotal -= item.size;
                    }
                    catch (Exception e)
                    {
                        LogFile.Instance.LogException(e);
                    }
                    return true;
                }
                return false;
            }
            #endregion
        }
        #endregion
        #endregion
    }
}
