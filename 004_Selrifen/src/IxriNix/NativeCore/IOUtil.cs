/*
 * Sends each file query or change (exists, delete, size, directory test, make directories, read
 * bytes, rename) to the native library, falling back to System.IO. _Native tries the native call
 * while the shared _Valid flag holds and otherwise runs the managed version. _WithPath copies a
 * path into unmanaged ANSI memory for the native call and frees it afterwards. Each method gives
 * the same kind of answer on either route: a bool, or a count with -1 for failure.
 */
namespace IxriNix.NativeCore
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The file calls that GetInterfaces hands out. Each goes to the native library; once a call
    /// finds no library, every later call takes System.IO instead.
    /// </summary>
    public static partial class IOUtil
    {
        /// <summary>
        /// Shared by every method, so one missing library switches them all to System.IO; nothing
        /// shown sets it back to true.
        /// </summary>
        private static bool _Valid = true;

        private static T _Native<T>(Func<T> call, Func<T> managed)
        {
            if (_Valid)
            {
                try
                {
                    return call();
                }
                catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
                {
                    _Valid = false;
                    LogFile.Instance.Log("IOUtil: no native library, using System.IO. {0}", e.Message);
                }
            }
            return managed();
        }

        private static T _WithPath<T>(string path, Func<IntPtr, T> call)
        {
            IntPtr p = Marshal.StringToHGlobalAnsi(path);
            try
            {
                return call(p);
            }
            finally
            {
                // Runs whether the native call returns or throws, so the unmanaged copy of the
                // path is always freed.
                Marshal.FreeHGlobal(p);
            }
        }

        private static bool _IsFile(string path)
        {
            return _Native(() => _WithPath(path, p => DLLAPI.IxriNix_IO_IsFile(p) != 0), () => File.Exists(path));
        }

        private static bool _DeleteFile(string path)
        {
            return _Native(() => _WithPath(path, p => DLLAPI.IxriNix_IO_DeleteFile(p) != 0), () =>
            {
                if (!File.Exists(path)) return false;
                File.Delete(path);
                return true;
            });
        }

        /// <summary>
        /// The size of a file, 0 for a directory, -1 when there is neither.
        /// </summary>
        private static int _GetFileSize(string path)
        {
            return _Native(() => _WithPath(path, p => DLLAPI.IxriNix_IO_GetFileSize(p)), () =>
            {
                if (Directory.Exists(path)) return 0;
                // FileInfo.Length is a long and is cast to int here.
                return File.Exists(path) ? (int)new FileInfo(path).Length : -1;
            });
        }

        private static bool _IsDirectory(string path)
        {
            return _Native(() => _WithPath(path, p => DLLAPI.IxriNix_IO_IsDirectory(p) != 0), () => Directory.Exists(path));
        }

        private static bool _MakeDirectories(string path)
        {
            return _Native(() => _WithPath(path, p => DLLAPI.IxriNix_IO_MakeDirectories(p) != 0), () => Directory.CreateDirectory(path).Exists);
        }

        /// <summary>
        /// Reads up to size bytes from offset into the start of buffer; the count read, or -1.
        /// </summary>
        private static int _ReadFileBytes(string path, byte[] buffer, int size, int offset)
        {
            if (buffer == null || size < 0 || offset < 0) return -1;
            // Clamping keeps both routes inside buffer: with size 100 and a 64-byte buffer, at
            // most 64 bytes are read.
            size = Math.Min(size, buffer.Length);
            return _Native(() => _WithPath(path, p =>
            {
                // the native read starts at the beginning of the file, so the bytes before offset
                // are read too and skipped
                IntPtr buff = Marshal.AllocHGlobal(offset + size);
                try
                {
                    // Worked example: offset 10 and size 20 ask for 30 bytes. A 25-byte file gives
                    // got 25 and read 15. An 8-byte file gives read -2, which returns 0.
                    int got = DLLAPI.IxriNix_IO_ReadFileBytes(p, buff, offset + size);
                    if (got < 0) return -1;
                    int read = got - offset;
                    if (read <= 0) return 0;
                    Marshal.Copy(new IntPtr(buff.ToInt64() + offset), buffer, 0, read);
                    return read;
                }
                finally
                {
                    Marshal.FreeHGlobal(buff);
                }
            }), () =>
            {
                try
                {
                    using (FileStream fs = File.OpenRead(path))
                    {
                        // Seeking past the end of the file is allowed, and the Read after it then
                        // returns 0.
                        fs.Seek(offset, SeekOrigin.Begin);
                        return fs.Read(buffer, 0, size);
                    }
                }
                catch (IOException)
                {
                    return -1;
                }
                catch (UnauthorizedAccessException)
                {
                    return -1;
                }
            });
        }

        private static bool _RenameFile(string srcPath, string dstPath)
        {
            // Both paths are marshalled, nested. The inner finally frees dstPath's copy before the
            // outer one frees srcPath's.
            return _Native(() => _WithPath(srcPath, s => _WithPath(dstPath, d => DLLAPI.IxriNix_IO_RenameFile(s, d) != 0)), () =>
            {
                if (!File.Exists(srcPath)) return false;
                // Overwrite is true, so an existing file at dstPath is replaced.
                File.Move(srcPath, dstPath, true);
                return true;
            });
        }
    }
}
