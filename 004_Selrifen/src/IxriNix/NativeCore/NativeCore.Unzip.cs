/*
 * Runs a native unzip over a zip file and reports its progress to optional managed actions. The
 * static Unzip entry point builds an instance holding the options and actions. _Unzip packs them
 * into a native argument struct: directory filters as zero-terminated byte lists, pointers to
 * three static callbacks, and a GCHandle to the instance as context. The callbacks resolve that
 * context back to the instance and invoke its actions, and after the native call the counts
 * written into the struct are copied to public fields and returned in a four-entry array. An
 * exception from the native call sets a static flag that makes every later unzip return -1.
 */
namespace IxriNix.NativeCore
{
    using IxriNix.Base;
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// 解压zip包帮助类
    /// </summary>
    public class UnzipHelper
    {
        /// <summary>
        /// Filter lists passed to native code; null or empty entries are skipped when they are
        /// encoded.
        /// </summary>
        string[] srcDirs;
        string[] excludeDirs;

        System.Action onBegin;
        System.Action<string, long> onProgress;
        System.Action onEnd;

        /// <summary>
        /// Filled from the native struct after each _Unzip, including when the native call threw.
        /// </summary>
        public long outTotalsize;
        public long outTotalwrote;
        public int outFilenum;

        public bool scanOnly;
        public bool useSubUnzipPath;
        public bool showFileNameInProgress;

        /// <summary>
        /// Process-wide: once any unzip throws, _Unzip returns -1 for every instance without
        /// calling native code.
        /// </summary>
        private static bool _IsValid_Unzip = true;

        /// <summary>
        /// Held statically so the function pointers made from them stay valid whenever native code
        /// calls back.
        /// </summary>
        private static DLLAPI.UnzipBegin_Callback _onBegin = null;
        private static DLLAPI.UnzipProgress_Callback _onProgress = null;
        private static DLLAPI.UnzipEnd_Callback _onEnd = null;

        static UnzipHelper()
        {
            _onBegin = new DLLAPI.UnzipBegin_Callback(OnUnzipBegin);
            _onProgress = new DLLAPI.UnzipProgress_Callback(OnUnzipProgress);
            _onEnd = new DLLAPI.UnzipEnd_Callback(OnUnzipEnd);
        }


        /// <summary>
        /// Unlike the other GetInterfaces methods, this builds a new array on every call.
        /// </summary>
        public static object[] GetInterfaces()
        {
            return new object[]
            {
                new System.Func<string,IntPtr>(DLLAPI.IxriNix_ZipOpen),
                new System.Func<IntPtr,int>(DLLAPI.IxriNix_ZipClose),
                new System.Func<IntPtr,string,int>(DLLAPI.IxriNix_ZipFileSize),
                new System.Func<IntPtr,string,string,int,int>(DLLAPI.IxriNix_UnzipFile),
                new Func<string, string, IntPtr,int>(DLLAPI.IxriNix_Unzip),
            };
        }

        [AOT.MonoPInvokeCallback(typeof(DLLAPI.UnzipBegin_Callback))]
        static void OnUnzipBegin(IntPtr ctx)
        {
            // A zero context means there is no managed instance to notify. Exceptions are caught
            // and logged here so they do not unwind into the native caller.
            if (ctx != IntPtr.Zero)
            {
                try
                {
                    System.Runtime.InteropServices.GCHandle handle1 = System.Runtime.InteropServices.GCHandle.FromIntPtr(ctx);
                    if (handle1.Target != null)
                    {
                        UnzipHelper unzip = handle1.Target as UnzipHelper;
                        if(unzip != null && unzip.onBegin != null)
                        {
                            unzip.onBegin();
                        }
                    }
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }

        [AOT.MonoPInvokeCallback(typeof(DLLAPI.UnzipProgress_Callback))]
        static void OnUnzipProgress(IntPtr pathptr, long size,IntPtr ctx)
        {
            if (ctx != IntPtr.Zero)
            {
                try
                {
                    System.Runtime.InteropServices.GCHandle handle1 = System.Runtime.InteropServices.GCHandle.FromIntPtr(ctx);
                    if (handle1.Target != null)
                    {
                        UnzipHelper unzip = handle1.Target as UnzipHelper;
                        if (unzip != null && unzip.onProgress != null)
                        {
                            // The native path is marshalled only when file names were requested;
                            // otherwise the action gets an empty string with the same size.
                            if (unzip.showFileNameInProgress)
                            {
                                unzip.onProgress(Marshal.PtrToStringAnsi(pathptr), size);
                            }
                            else
                            {
                                unzip.onProgress(string.Empty, size);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }

        [AOT.MonoPInvokeCallback(typeof(DLLAPI.UnzipEnd_Callback))]
        static void OnUnzipEnd(IntPtr ctx)
        {
            if (ctx != IntPtr.Zero)
            {
                try
                {
                    System.Runtime.InteropServices.GCHandle handle1 = System.Runtime.InteropServices.GCHandle.FromIntPtr(ctx);
                    if (handle1.Target != null)
                    {
                        UnzipHelper unzip = handle1.Target as UnzipHelper;
                        if (unzip != null && unzip.onEnd!= null)
                        {
                            unzip.onEnd();
                        }
                    }
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Encodes strings as one block of zero-terminated entries followed by an extra zero; for
        /// example, {"a", "bc"} gives alloc 1 + 2 + 3 = 6 bytes: a 0 b c 0 0. Null or empty entries
        /// are skipped, a null or empty array yields IntPtr.Zero, an array of only empty entries
        /// yields a single zero byte, and the caller must free the block with FreeHGlobal.
        /// </summary>
        static unsafe IntPtr _AllocStringList(string[] slist)
        {
            IntPtr ptr = IntPtr.Zero;
            if(slist != null && slist.Length > 0)
            {
                int alloc = 1;
                for (int i = 0; i < slist.Length; i++)
                {
                  if (!string.IsNullOrEmpty(slist[i]))
                  {
                      alloc += slist[i].Length + 1;
                  }
                }

                ptr = Marshal.AllocHGlobal(alloc);
                byte* pv = (byte*)ptr;
                for (int i = 0; i < slist.Length; i++)
                {
                    if (!string.IsNullOrEmpty(slist[i]))
                    {
                        string s = slist[i];
                        // Only the low byte of each char is stored, one byte per char, which keeps
                        // the bytes written equal to the size counted above.
                        for(int c = 0; c < s.Length; c++)
                        {
                            *pv++ = (byte)s[c];
                        }
                        *pv++ = 0;
                    }
                }
                *pv++ = 0;
            }
            return ptr;
        }

        /// <summary>
        /// Returns the native result, or -1 when this or any earlier call has thrown, because the static
        /// flag then disables unzipping for the rest of the process.
        /// </summary>
        unsafe int _Unzip(string zipfile, string outpath)
        {
            if (_IsValid_Unzip)
            {
                int ret = 0;
                // Lets the static callbacks find this instance through the context pointer; freed
                // in the finally block.
                System.Runtime.InteropServices.GCHandle handle1 = System.Runtime.InteropServices.GCHandle.Alloc(this);
                DLLAPI.UnzipArgs unzipArgs = new DLLAPI.UnzipArgs();
                unzipArgs.src_dirs = _AllocStringList(srcDirs);
                unzipArgs.exclude_dirs= _AllocStringList(excludeDirs);
                unzipArgs.on_begin = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate<DLLAPI.UnzipBegin_Callback>(_onBegin);
                unzipArgs.on_progress = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate<DLLAPI.UnzipProgress_Callback>(_onProgress);
                unzipArgs.on_end = System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate<DLLAPI.UnzipEnd_Callback>(_onEnd);

                // Zeroed on the way in; the native call writes its results back through the struct
                // pointer, and the finally block copies them out.
                unzipArgs.out_filenum = 0;
                unzipArgs.out_totalsize = 0;
                unzipArgs.out_totalwrote = 0;
                unzipArgs.scanonly = scanOnly ? 1 : 0;
                unzipArgs.use_sub_unzip_path = useSubUnzipPath ? 1 : 0;
                unzipArgs.context = System.Runtime.InteropServices.GCHandle.ToIntPtr(handle1);

                try
                {
                    // unzipArgs is a stack local, so this address is valid only for the duration
                    // of the native call.
                    void* pv = &unzipArgs;
                    ret = DLLAPI.IxriNix_Unzip(zipfile, outpath, new IntPtr(pv));
                }
                catch(Exception e)
                {
                    // Any exception disables unzipping for the rest of the process, and this
                    // caller sees -1.
                    _IsValid_Unzip = false;
                    ret = -1;
                    LogFile.Instance.LogException(e);
                }
                finally
                {
                    // Runs on success and failure alike: the handle and both lists are released,
                    // and whatever counts the struct holds are copied to the public fields.
                    handle1.Free();
                    if (unzipArgs.src_dirs != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(unzipArgs.src_dirs);
                    }
                    if (unzipArgs.exclude_dirs != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(unzipArgs.exclude_dirs);
                    }
                    this.outFilenum = unzipArgs.out_filenum;
                    this.outTotalsize = unzipArgs.out_totalsize;
                    this.outTotalwrote = unzipArgs.out_totalwrote;
                }
                return ret;
            }
            else
            {
                return -1;
            }
            
        }

        public static long[] Unzip(string zipfile, string outpath, string[] srcDirs, string[] excludeDirs, System.Action onBegin = null, System.Action<string,long> onProgress = null,System.Action onEnd = null, bool useSubUnzipPath = false, bool scanOnly = false, bool showFileNameInProgress = false)
        {
            // Layout: [0] native result or -1, [1] file count, [2] total size, [3] total written.
            // If _Unzip throws, entries not yet set stay 0.
            long[] ret = new long[4];
            UnzipHelper unzip = new UnzipHelper();
            unzip.srcDirs = srcDirs;
            unzip.excludeDirs = excludeDirs;
            unzip.onBegin = onBegin;
            unzip.onProgress = onProgress;
            unzip.onEnd = onEnd;
            unzip.scanOnly = scanOnly;
            unzip.useSubUnzipPath = useSubUnzipPath;
            unzip.showFileNameInProgress = showFileNameInProgress;
            try
            {
                ret[0] = unzip._Unzip(zipfile, outpath);
                ret[1] = unzip.outFilenum;
                ret[2] = unzip.outTotalsize;
                ret[3] = unzip.outTotalwrote;
            }
            catch (Exception e)
            {
                LogFile.Instance.LogException(e);
            }
            return ret;
        }
    }
}
