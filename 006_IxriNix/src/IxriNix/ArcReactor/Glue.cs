/*
 * Static gateway to platform file and system services. Each operation calls a delegate when one is
 * installed and otherwise falls back to System.IO or a fixed default. Initialize records the
 * persistent data path and gets seven file delegates from a reflected IOUtil.GetInterfaces call.
 * It installs them only if all seven arrive with the expected signatures. A nested MessageBox
 * class forwards dialogs to its own delegate and reports OK on failure.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using SolriTra;

namespace IxriNix.ArcReactor
{
    #region class Glue

    public static class Glue
    {
        #region class MessageBox

        /// <summary>
        /// The button ids, button layouts and icon flags have the same values as the Win32
        /// MessageBox constants. Show passes flags through to the delegate unchanged.
        /// </summary>
        public static class MessageBox
        {
            public const uint ID_OK = 1;
            public const uint ID_CANCEL = 2;
            public const uint ID_ABORT = 3;
            public const uint ID_RETRY = 4;
            public const uint ID_IGNORE = 5;
            public const uint ID_YES = 6;
            public const uint ID_NO = 7;

            public const uint MB_OK = 0x00000000;
            public const uint MB_OKCANCEL = 0x00000001;
            public const uint MB_ABORTRETRYIGNORE = 0x00000002;
            public const uint MB_YESNOCANCEL = 0x00000003;
            public const uint MB_YESNO = 0x00000004;
            public const uint MB_RETRYCANCEL = 0x00000005;
            public const uint MB_CANCELTRYCONTINUE = 0x00000006;

            public const uint ICON_Hand = 0x00000010;
            public const uint ICON_Question = 0x00000020;
            public const uint ICON_Exclamation = 0x00000030;
            public const uint ICON_Asterisk = 0x00000040;
            public const uint ICON_User = 0x00000080;

            internal static Func<string, string, uint, uint> ShowDelegate;

            public static uint Show(string title, string msg, uint flags)
            {
                try
                {
                    // Any exception is logged and the call returns ID_OK. This includes the
                    // NullReferenceException thrown when no delegate is installed.
                    return ShowDelegate(title, msg, flags);
                }
                catch (Exception e)
                {
                    LogFile.Instance.LogException(e);
                }

                return ID_OK;
            }
        }

        #endregion

        #region Private/Protected members

        #region Function wrappers

        /// <summary>
        /// Initialize assigns none of these four; each wrapper checks for null and returns a
        /// default instead.
        /// </summary>
        static Func<int> Func_BeginNativePCall = null;
        static Func<int> Func_EndNativePCall = null;
        static Func<string, long> Func_GetDiskFreeSpace = null;
        static Func<string> Func_GetRemovableDiskPath = null;
        
        static Func<string, bool> Func_IsFile = null;
        static Func<string, bool> Func_DeleteFile = null;
        static Func<string, string, bool> Func_RenameFile = null;
        static Func<string, int> Func_GetFileSize = null;
        static Func<string, bool> Func_IsDirectory = null;
        static Func<string, bool> Func_MakeDirectories = null;
        static Func<string, byte[], int, int, int> Func_ReadFileBytes = null;

        #endregion

        /// <summary>
        /// Empty until Initialize runs, so before then GetDiskFreeSpace passes an empty path on to
        /// its hook.
        /// </summary>
        static string PersistentDataPath = string.Empty;

        #endregion

        #region Public members

        public static bool GPUSkinningVSEnabled = false;

        public static void EnableGPUSkinningVS(bool enable)
        {
            GPUSkinningVSEnabled = enable;
            LogFile.Instance.Log("GPUSkinningVSEnabled = {0}", enable);
        }

        /// <summary>
        /// Inform native to do some setups to prevent setjmp/longjmp from be OBLITERATED by unity.
        /// </summary>
        public static int BeginNativePCall()
        {
            if (Func_BeginNativePCall != null)
            {
                var ret = Func_BeginNativePCall();
                // A non-zero result is logged as a longjmp value and returned unchanged. With no
                // hook, the call reports 0.
                if (ret != 0)
                    LogFile.Instance.Log("BeginNativePCall, longjmp( {0} )", ret);

                return ret;
            }

            return 0;
        }

        public static void EndNativePCall()
        {
            if (Func_EndNativePCall != null)
                Func_EndNativePCall();
        }

        public static long GetDiskFreeSpace(string path)
        {
            if (Func_GetDiskFreeSpace != null)
            {
                if (string.IsNullOrEmpty(path))
                    path = PersistentDataPath;
                return Func_GetDiskFreeSpace(path);
            }

            // Without a hook, free space reports long.MaxValue, so any size check against it
            // passes.
            return long.MaxValue;
        }

        public static string GetRemovableDiskPath()
        {
            if (Func_GetRemovableDiskPath != null)
            {
                return Func_GetRemovableDiskPath();
            }
            return string.Empty;
        }

        public static bool IsFile(string path)
        {
            // On iOS the check always uses System.IO, even when a hook is installed.
            if(Application.platform == RuntimePlatform.IPhonePlayer)
                return System.IO.File.Exists(path);
            if (Func_IsFile != null)
                return Func_IsFile(path);
            else
                // Editor...
                return System.IO.File.Exists(path);
        }

        public static bool DeleteFile(string path)
        {
            if (Func_DeleteFile != null)
                return Func_DeleteFile(path);
            else
            {
                // Editor...
                try
                {
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                        // Success means the file existed before and is gone afterwards. A path
                        // with no file returns false.
                        return !File.Exists(path);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                return false;
            }
        }

        public static bool RenameFile(string srcPath, string dstPath)
        {
            if (Func_RenameFile != null)
                return Func_RenameFile(srcPath, dstPath);
            else
            {
                // Editor...
                try
                {
                    // File.Move throws when the source is missing or the destination already
                    // exists; both cases are logged and return false.
                    File.Move(srcPath, dstPath);
                    return true;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }

                return false;
            }
        }

        public static bool IsDirectory(string path)
        {
            if (Func_IsDirectory != null)
                return Func_IsDirectory(path);
            else
                // Editor...
                return Directory.Exists(path);
        }

        public static int GetFileSize(string path)
        {
            if (Func_GetFileSize != null)
                return Func_GetFileSize(path);
            else
            {
                // Editor...
                try
                {
                    // The long length is cast to int. A missing file throws, and the result is -1.
                    return (int)new FileInfo(path).Length;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                
                return -1;
            }
        }

        public static int ReadFileBytes(string path, byte[] buffer, int size, int offset = 0)
        {
            // Clamps the request to the buffer: a 4096-byte buffer with size 10000 reads at most
            // 4096, and a null buffer makes size 0. The hook receives this clamped size too.
            size = Mathf.Min(buffer != null ? buffer.Length : 0, size);
            if (Func_ReadFileBytes != null)
                return Func_ReadFileBytes(path, buffer, size, offset);
            else
            {
                // Editor...
                if (buffer != null)
                {
                    try
                    {
                        using (FileStream fs = File.OpenRead(path))
                        {
                            // offset positions the file, not the buffer: bytes always land from
                            // buffer index 0. The result is the count actually read, which can be
                            // short near end of file.
                            fs.Seek(offset, SeekOrigin.Begin);
                            var ret = fs.Read(buffer, 0, size);
                            fs.Close();
                            return ret;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                
                // -1 covers both a null buffer and any I/O exception.
                return -1;
            }
        }

        public static void Initialize()
        {
            PersistentDataPath = Application.persistentDataPath;

            object[] datas = null;
            // Only a default branch exists, so every platform takes the same reflection path into
            // the first-pass assembly.
            switch (Application.platform)
            {
                default:
                    datas = Common.Utils.RflxStaticCall("IxriNix.NativeCore.IOUtil", "GetInterfaces", null, "Assembly-CSharp-firstpass") as object[];
                    break;
            }

            // The loop runs at most once and acts as a breakable block. A wrong array length or
            // any element of the wrong delegate type installs none of the seven, leaving the
            // wrappers on their fallbacks.
            while (datas != null && datas.Length == 7)
            {
                // Array order is fixed: IsFile, DeleteFile, GetFileSize, IsDirectory,
                // MakeDirectories, ReadFileBytes, RenameFile.
                Func<string, bool> p0 = datas[0] as Func<string, bool>;
                Func<string, bool> p1 = datas[1] as Func<string, bool>;
                Func<string, int> p2 = datas[2] as Func<string, int>;
                Func<string, bool> p3 = datas[3] as Func<string, bool>;
                Func<string, bool> p4 = datas[4] as Func<string, bool>;
                Func<string, byte[], int, int, int> p5 = datas[5] as Func<string, byte[], int, int, int>;
                Func<string, string, bool> p6 = datas[6] as Func<string, string, bool>;

                if (p0 == null || p1 == null || p2 == null || p3 == null || p4 == null || p5 == null || p6 == null)
                    break;

                Func_IsFile = p0;
                Func_DeleteFile = p1;
                Func_GetFileSize = p2;
                Func_IsDirectory = p3;
                Func_MakeDirectories = p4;
                Func_ReadFileBytes = p5;
                Func_RenameFile = p6;
                return;
            }
        }
        #endregion
    }

    #endregion
}
