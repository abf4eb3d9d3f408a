/*
 * Exposes native platform services as managed delegates, handed out through GetInterface or
 * GetInterfaces as object arrays whose element order callers depend on. Each static class binds
 * its delegates in its static constructor, which runs on first use and logs setup.
 * DiskSpaceRequireHandler installs one native callback that forwards to a multicast of managed
 * hooks. GetRemovableDiskPath and OSMessageBox stop calling native code after the first exception
 * and fall back to empty or logged results.
 */
using System;

namespace IxriNix.NativeCore
{
    /// <summary>
    /// Both delegates return 0 without calling any native code.
    /// </summary>
    public static class NativeSigHandler
    {      
        static NativeSigHandler() {
            LogFile.Instance.Log("NULL NativeSigHandler Setup.");
        }

        public static object[] GetInterfaces() {
            return new object[] {
                new System.Func<int>(() => {
                    return 0;
                }),

                new System.Func<int>(() => {
                    return 0;
                })
            };
        }
    }

    public static class BinaryLoader
    {
        private static System.Func<string, string, byte[]> Loader;
        private static System.Func<string, string, string, string, int> Creator;

        /// <summary>
        /// The native buffer holds a 4-byte little-endian length followed by the payload. For
        /// example, header bytes 10 00 00 00 give size 16, and 16 bytes are copied from ptr+4. Any
        /// exception, including a bad pointer, is logged and yields null. The buffer is freed in
        /// finally after the copy, so the returned managed array does not refer to native memory.
        /// </summary>
        private static byte[] BinFile_Load(string file, string key) {
            byte[] ret = null;

            IntPtr ptr = IntPtr.Zero;
            try {
                ptr = DLLAPI.BinFile_Read(file, key);                

                int size = 0;
                size |= System.Runtime.InteropServices.Marshal.ReadByte(ptr, 0);
                size |= System.Runtime.InteropServices.Marshal.ReadByte(ptr, 1) << 8;
                size |= System.Runtime.InteropServices.Marshal.ReadByte(ptr, 2) << 16;
                size |= System.Runtime.InteropServices.Marshal.ReadByte(ptr, 3) << 24;

                ret = new byte[size];
                // Adding 4 skips the length header.
                System.Runtime.InteropServices.Marshal.Copy(new IntPtr(ptr.ToInt64() + 4), ret, 0, size);
            }
            catch (Exception e) {
                ret = null;
                LogFile.Instance.Log(
                    "BinaryLoader Failed: {0} -> {1}\n{2}",
                    file,
                    key,
                    e);
            }
            finally {
                if (ptr != IntPtr.Zero)
                {
                    DLLAPI.BinFile_Free(ptr);
                }
            }

            return ret;
        }

        static BinaryLoader()
        {
            LogFile.Instance.Log("BinaryLoader setup.");
            BinaryLoader.Loader = BinFile_Load;
            // Creator is bound directly to the native function, with no exception handling around
            // calls to it.
            BinaryLoader.Creator = DLLAPI.BinFile_Create;
        }

        public static System.Func<string, string, byte[]> GetInterface() {
            return BinaryLoader.Loader;
        }

        /// <summary>
        /// Index 0 is the loader and index 1 is the creator.
        /// </summary>
        public static object[] GetInterfaces() {
            return new object[] {
                BinaryLoader.Loader,
                BinaryLoader.Creator
            };
        }
    }

    public static class NativeCommon
    {
        static NativeCommon() {
            LogFile.Instance.Log("NativeCommon Setup.");
        }

        /// <summary>
        /// Order is malloc, free, debug break, crash, then MD5 of a file path. Each entry calls
        /// straight into DLLAPI without catching exceptions.
        /// </summary>
        public static object[] GetInterfaces() {
            return new object[] {
                new Func<int, IntPtr>(size =>{
                    return DLLAPI.IxriNix_Malloc(size);
                }),

                new Action<IntPtr>(ptr => {
                    DLLAPI.IxriNix_Free(ptr);
                }),

                new Action(() => {
                    DLLAPI.IxriNix_DebugBreak();
                }),

                new Action(() => {
                    DLLAPI.IxriNix_CrashMe();
                }),

                new Func<string, string>(filePath => {
                    return DLLAPI.IxriNix_MD5File(filePath);
                })
            };
        }
    }

    public static partial class DiskSpaceRequireHandler
    {
        /// <summary>
        /// Multicast of registered hooks. When several are registered, Invoke returns only the last
        /// delegate's result.
        /// </summary>
        private static System.Func<int, IntPtr, int> Func_RequireDiskSpace = null;
        private static System.Func<string, long> Func_GetDiskFreeSpace = null;
        private static System.Func<string> Func_GetRemovableDiskPath = null;
        private static bool IsValid_GetDiskFreeSpace = true;
        private static bool IsValid_GetRemovableDiskPath = true;
        /// <summary>
        /// The native side is given this delegate, and the static field keeps it reachable so the
        /// garbage collector does not reclaim it while native code may call it.
        /// </summary>
        private static DLLAPI.RequireDiskSpaceHook Hook_RequireDiskSpace = _RequireDiskSpaceHook;
        [AOT.MonoPInvokeCallback(typeof(DLLAPI.RequireDiskSpaceHook))]
        static int _RequireDiskSpaceHook(int size, IntPtr context) {
            int ret;
            if (Func_RequireDiskSpace != null) {
                try {

                    ret = Func_RequireDiskSpace.Invoke(size, context);
                }
                catch (Exception e) {
                    LogFile.Instance.LogError("{0}\n{1}", context, e);
                    ret = 0;
                }
            }
            else {
                return 1;
            }
            return ret;
        }

        static DiskSpaceRequireHandler() {
            LogFile.Instance.Log("DiskSpaceRequireHandler Setup.");
            Func_GetDiskFreeSpace = GetDiskFreeSpace;
            Func_GetRemovableDiskPath = GetRemovableDiskPath;
            try {
                // Only a native result of 1 is logged as success. Other results are ignored, and
                // exceptions such as a missing library are logged.
                if(1 ==  DLLAPI.IxriNix_SetupRequireDiskSpaceHook(Hook_RequireDiskSpace)) {
                    LogFile.Instance.Log("DiskSpaceRequireHandler Setup Ok.");
                }
            }
            catch (Exception e) {
                LogFile.Instance.Log("DiskSpaceRequireHandler Setup failed: {0}", e);
            }
        }

        /// <summary>
        /// Returns an empty string when the native pointer is zero. After the first exception, the
        /// flag is cleared and later calls skip native code and return an empty string.
        /// </summary>
        private static string GetRemovableDiskPath() {
            if (IsValid_GetRemovableDiskPath) {
                try {
                    var ptr = DLLAPI.IxriNix_GetRemovableDiskPath();
                    if (ptr != IntPtr.Zero) {
                        return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptr);
                    }
                }
                catch (Exception e) {
                    IsValid_GetRemovableDiskPath = false;
                    LogFile.Instance.LogException(e);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Delegate equality matches the same method on the same target, so registering an already
        /// listed hook returns early without logging or adding it again.
        /// </summary>
        public static void RegisterRequireDiskSpaceHook(Func<int, IntPtr, int> f) {
            if(Func_RequireDiskSpace != null) {
                var d = (System.Delegate)f;
                foreach (var dd in Func_RequireDiskSpace.GetInvocationList()) {
                    if(dd == d) {
                        return;
                    }
                }
            }
            LogFile.Instance.Log(
                "RegisterRequireDiskSpaceHook {0}",
                f);
            Func_RequireDiskSpace += f;
        }
        
        public static void UnregisterRequireDiskSpaceHook(Func<int, IntPtr, int> f) {
            LogFile.Instance.Log(
                "UnregisterRequireDiskSpaceHook {0}",
                f);
            // Removing a hook that is not registered changes nothing. Once the last hook is
            // removed, the field becomes null and the native callback returns 1.
            Func_RequireDiskSpace -= f;
        }

        /// <summary>
        /// Index 0 is the free-space query and index 1 is the removable-disk path.
        /// </summary>
        public static object[] GetInterfaces() {
            return new object[] {
                Func_GetDiskFreeSpace,
                Func_GetRemovableDiskPath
            };
        }
    }
    
    public static class OSMessageBox
    {
        public const uint ID_OK = 1;
        public const uint ID_CANCEL = 2;
        public const uint ID_ABORT = 3;
        public const uint ID_RETRY = 4;
        public const uint ID_IGNORE = 5;
        public const uint ID_YES = 6;
        public const uint ID_NO   =  7;

        public const uint ICON_Hand = 0x00000010;
        public const uint ICON_Question = 0x00000020;
        public const uint ICON_Exclamation = 0x00000030;
        public const uint ICON_Asterisk = 0x00000040;
        public const uint ICON_User = 0x00000080;

        /// <summary>
        /// Cleared permanently after the first native exception, switching Show to logging.
        /// </summary>
        private static bool _Valid = true;
        private static System.Func<string, string, uint, uint> _Func = null;

        static OSMessageBox() {
            LogFile.Instance.Log("OSMessageBox Setup.");
            _Func = (title, msg, flags) => {
                return Show(title, msg, flags);
            };
        }

        /// <summary>
        /// Uses the native dialog's result while it works. In fallback it logs title and message
        /// and returns 1. The mask test is non-zero for ICON_Hand and ICON_Question as well, since
        /// 0x10 &amp; 0x30 and 0x20 &amp; 0x30 are both non-zero, so these also log as warnings.
        /// </summary>
        private static uint Show(string title, string msg, uint flags) {
            if (_Valid) {
                try {
                    return (uint)DLLAPI.IxriNix_MessageBox(title, msg, flags);
                }
                catch (Exception e) {
                    _Valid = false;
                    LogFile.Instance.LogException(e);
                }
            }
            if (!_Valid) {
                var m = string.Format("{0}\n{1}", title, msg);
                if ((flags & OSMessageBox.ICON_Exclamation) != 0) {
                    LogFile.Instance.LogWarning(m);
                }
                else {
                    LogFile.Instance.Log(m);
                }
            }
            return 1;
        }

        public static System.Func<string, string, uint, uint> GetInterface() {
            return _Func;
        }

        public static object[] GetInterfaces() {
            return new object[] { _Func };
        }
    }
}
