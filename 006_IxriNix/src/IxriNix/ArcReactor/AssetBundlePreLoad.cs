/*
 * Decides which file path a bundle load should use, downloading or unpacking the file first when
 * needed. Initialize picks a package reader per platform and fetches the download hooks; until it
 * runs, downloads count as disabled and no reader exists, so device paths come back untouched.
 * OnNotifyBundlePreLoad returns existing files as they are and rewrites persistent-data paths in
 * the macOS editor. Otherwise it either asks the download hook for a local path or falls back to
 * GetLoadPath, which unpacks the file from the package. ZipReader wraps native zip functions and
 * keeps one native handle per thread.
 */
using System.IO;
using Common;
using UnityEngine;

namespace IxriNix.ArcReactor
{
    public class AssetBundlePreLoad
    {
        /// <summary>
        /// These three are set only from the GetFuncHook result in Initialize. Until then, or when
        /// that lookup fails, downloads stay disabled and both hooks stay null.
        /// </summary>
        static bool IsEnableDownload = false;
        private static ZipReader m_zipReader = null;
        private static System.Func<string, bool> CheckUsePagkeFile = null;
        private static System.Func<string, string> DownloadResSyn = null;
        /// <summary>
        /// Read once when the type initializes; it maps persistent-data paths onto streaming assets
        /// in the macOS editor.
        /// </summary>
        private static string m_streamPath = Application.streamingAssetsPath;

        public static void Initialize()
        {
            // The macOS editor returns before the hook lookup, so downloads stay disabled there
            // and paths are only rewritten.
            if (UnityEngine.Application.platform == RuntimePlatform.OSXEditor)
            {
                return;
            }
            else if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                // On Android the package is the file at Application.dataPath, with entries under
                // the assets/AssetBundles/ prefix.
                m_zipReader = new ZipReader(Application.dataPath, "assets/AssetBundles/");
            }
            else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // On iOS a zip beside the streaming assets folder is used, with entries under
                // last/, and only if that file exists.
                string pkgFile = UnityEngine.Application.streamingAssetsPath + ".zip";
                if (SolriTra.NativeAPI.IsFile(pkgFile))
                {
                    m_zipReader = new ZipReader(pkgFile, "last/");
                }
            }
            try
            {
                // The result is read as three elements: the check hook, the download hook and the
                // enable switch. A wrong delegate type leaves that hook null. A short array or a
                // non-bool third element throws, and the catch resets all three.
                object[] arrObjs = Utils.RflxStaticCall("Launcher.DefaultResources", "GetFuncHook", null, "Assembly-CSharp-firstpass") as object[];
                if (arrObjs != null)
                {
                    CheckUsePagkeFile = arrObjs[0] as System.Func<string, bool>;
                    DownloadResSyn = arrObjs[1] as System.Func<string, string>;
                    IsEnableDownload = (bool)arrObjs[2];
                }
            }
            catch (System.Exception)
            {
                CheckUsePagkeFile = null;
                DownloadResSyn = null;
                IsEnableDownload = false;
            }
        }

        /// <summary>
        /// Example: with downloads enabled and CheckUsePagkeFile returning false, the path goes to
        /// DownloadResSyn. If that yields null or empty, an error is logged and GetLoadPath unpacks
        /// the in-package copy to the same path.
        /// </summary>
        public static string OnNotifyBundlePreLoad(string path, bool syncRequest)
        {
            // 相对路径使用默认方式加载。
            if (SolriTra.NativeAPI.IsFile(path))
            {
                 return path;
            }
            if (Application.platform == RuntimePlatform.OSXEditor)
            {
                path = path.Replace(Application.persistentDataPath, m_streamPath);
                return path;
            }

            // 非相对路径就都应该是下载下来的。
            bool bUseDefault = false;
            string loadPath = string.Empty;

            // With downloads enabled but no check hook, bUseDefault stays false and the download
            // hook is tried.
            if (!IsEnableDownload)
            {
                // 未启用远程下载。
                bUseDefault = true;
            }
            else if (CheckUsePagkeFile != null)
            {
                bUseDefault = CheckUsePagkeFile(path);
            }

            if (bUseDefault)
            {
                return GetLoadPath(path);
            }

            if (DownloadResSyn != null)
            {
                loadPath = DownloadResSyn(path);
            }

            // Also reached when DownloadResSyn is null, so a missing hook logs the same error
            // before falling back.
            if(string.IsNullOrEmpty(loadPath))
            {
                const string msg = "error! sync download faild, retry load inApp file. path = {0}";
                LogFile.Instance.LogError(msg, path);

                loadPath = GetLoadPath(path);
            }

            return loadPath;
        }


        /// <summary>
        /// On Android and iOS, unpacks the file named by path's file name into path's directory, so the
        /// returned path then exists. An unzip failure is only logged, and the same path is still
        /// returned.
        /// </summary>
        private static string GetLoadPath(string path)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // 非AB形式，需要解压，才能提供给路径给WWW。
                if (m_zipReader != null)
                {
                    // The entry name and output folder come from the requested path. On Android,
                    // /x/y/a.bundle unpacks entry assets/AssetBundles/a.bundle into /x/y.
                    string outfile = System.IO.Path.GetFileName(path);
                    string outpath = System.IO.Path.GetDirectoryName(path);
                    if (!m_zipReader.Unzip(outfile, outpath))
                    {
                        UnityEngine.Debug.LogError(string.Format("Unzip {0} -> {1} failed!", outfile, outpath));
                    }
                }
            }
            else if (Application.platform == RuntimePlatform.OSXEditor)
            {
                // In the macOS editor the same rewrite as in OnNotifyBundlePreLoad applies.
                path = path.Replace(Application.persistentDataPath, m_streamPath);
            }
            return path;
        }

        /// <summary>
        /// Reads entries from one zip package through native delegates. Each thread gets its own
        /// native handle paired with a lock object, so calls on one handle are serialized while
        /// threads work on separate handles.
        /// </summary>
        private class ZipReader : System.IDisposable
        {
            private bool m_disposed;
            static System.Func<string, nint> _ZipOpen;
            static System.Func<nint, int> _ZipClose;
            static System.Func<nint, string, int> _ZipFileSize;
            static System.Func<
                nint, // handle
                string, // filename
                string, // outpath
                int,   // sync
                int // success
            > _UnzipFile;

            /// <summary>
            /// Fetches the four native functions as one array in fixed order: open, close, entry
            /// size, unzip. If the lookup throws, all four are null and the error is logged; a
            /// wrong element type leaves only that delegate null.
            /// </summary>
            static ZipReader()
            {
                try
                {
                    object[] arrObjs = Utils.RflxStaticCall("IxriNix.NativeCore.UnzipHelper", "GetInterfaces", null, "Assembly-CSharp-firstpass") as object[];
                    if (arrObjs != null)
                    {
                        _ZipOpen = arrObjs[0] as System.Func<string, nint>;
                        _ZipClose = arrObjs[1] as System.Func<nint, int>;
                        _ZipFileSize = arrObjs[2] as System.Func<nint, string, int>;
                        _UnzipFile = arrObjs[3] as System.Func<
                            nint, // handle
                            string, // filename
                            string, // outpath
                            int,   // sync
                            int // success
                        >;
                    }
                }
                catch (System.Exception e)
                {
                    _ZipOpen = null;
                    _ZipClose = null;
                    _ZipFileSize = null;
                    _UnzipFile = null;
                    LogFile.Instance.LogException(e);
                }
            }

            private string m_pkgDir = string.Empty;
            private string m_pkgPath = string.Empty;
            /// <summary>
            /// Keyed by managed thread id; each value pairs a lock object with the native handle
            /// that thread opened. Dispose sets it to null.
            /// </summary>
            private System.Collections.Generic.Dictionary<int, System.Collections.Generic.KeyValuePair<object, System.IntPtr>> m_handles = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.KeyValuePair<object, System.IntPtr>>();

            public ZipReader(string path, string pkgDir)
            {
                m_pkgPath = path;
                m_pkgDir = pkgDir;
            }

            /// <summary>
            /// The finalizer closes any handles still open through Dispose.
            /// </summary>
            ~ZipReader()
            {
                Dispose();
            }

            /// <summary>
            /// Closes each non-zero handle under its own lock, so an Unzip running on that handle
            /// finishes first. A second call returns at once.
            /// </summary>
            public void Dispose()
            {
                if (m_disposed)
                {
                    return;
                }

                if (m_handles != null)
                {
                    var tmp = m_handles;
                    m_handles = null;
                    foreach (var item in tmp)
                    {
                        var v = item.Value;
                        if (v.Key != null)
                        {
                            lock (v.Key)
                            {
                                if (v.Value != System.IntPtr.Zero)
                                {
                                    if (_ZipClose != null)
                                    {
                                        _ZipClose(v.Value);
                                    }
                                }
                            }
                        }
                    }
                }
                
                m_pkgPath = null;
                m_disposed = true;
                System.GC.SuppressFinalize(this);
            }

            public System.Collections.Generic.KeyValuePair<object, System.IntPtr> GetHandle()
            {
                // After disposal this returns a pair with a null lock object, which Unzip treats
                // as failure.
                var handle = new System.Collections.Generic.KeyValuePair<object, System.IntPtr>(null, System.IntPtr.Zero);
                if (m_disposed)
                {
                    return handle;
                }

                int thid = System.Threading.Thread.CurrentThread.ManagedThreadId;
                lock (m_handles)
                {
                    // A thread reuses the handle it opened first. If _ZipOpen is missing, a pair
                    // with a null key is cached, so every later Unzip on that thread fails without
                    // retrying.
                    if (m_handles.TryGetValue(thid, out handle))
                    {
                        return handle;
                    }

                    if (_ZipOpen != null)
                    {
                        handle = new System.Collections.Generic.KeyValuePair<object, System.IntPtr>(new object(), _ZipOpen(m_pkgPath));
                    }
                    m_handles.Add(thid, handle);
                }

                return handle;
            }

            public bool Unzip(string filename, string outpath)
            {
                var handle = GetHandle();
                if(handle.Key == null)
                {
                    return false;
                }

                // Entry names are the package prefix plus the bare file name.
                filename = m_pkgDir + filename;
                lock (handle.Key)
                {
                    // A negative size means the entry is missing. Success requires the native
                    // unzip to return exactly the entry's size; the 1 goes to the argument
                    // commented as sync.
                    int size = _ZipFileSize(handle.Value, filename);
                    if (size < 0)
                    {
                        LogFile.Instance.Log("{0} not found in zip file.", filename);
                        return false;
                    }
                    return _UnzipFile(handle.Value, filename, outpath, 1) == size;
                }
            }
        }
    }
}
