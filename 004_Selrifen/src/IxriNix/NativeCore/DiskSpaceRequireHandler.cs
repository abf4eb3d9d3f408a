using System;
using System.IO;
using System.Runtime.InteropServices;

namespace IxriNix.NativeCore
{
    public static partial class DiskSpaceRequireHandler
    {
        /// <summary>
        /// Free bytes on the disk that holds path (the persistent data folder when path is empty).
        /// After the first native failure the answer comes from DriveInfo; -1 when neither knows.
        /// </summary>
        private static long GetDiskFreeSpace(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                path = UnityEngine.Application.persistentDataPath;
            }
            if (IsValid_GetDiskFreeSpace)
            {
                IntPtr p = Marshal.StringToHGlobalAnsi(path);
                try {
                    return DLLAPI.IxriNix_GetDiskFreeSpace(p);
                }
                catch (Exception e) {
                    IsValid_GetDiskFreeSpace = false;
                    LogFile.Instance.LogException(e);
                }
                finally {
                    Marshal.FreeHGlobal(p);
                }
            }
            try {
                return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))).AvailableFreeSpace;
            }
            catch (Exception e) {
                LogFile.Instance.LogException(e);
            }
            return -1;
        }
    }
}
