/*
 * File system helpers that route each call to a delegate when one is installed and otherwise fall
 * back to System.IO, returning false, -1 or a neutral value on failure. Setup saves the persistent
 * data path. Only in the Unity editor does it fetch delegates by reflection from
 * IxriNix.NativeCore types in the firstpass assembly. Each group of delegates is installed only if
 * every entry has the expected type. Until then, or outside the editor, every call uses the
 * managed fallback.
 */
using System;
using System.IO;

namespace SolriTra
{
	public static class NativeAPI
	{
		#region FileSystem Imp Interfaces
		/// <summary>
		/// Filled only by Setup; while null, the matching method below uses its fallback.
		/// </summary>
		private static Func<string,long> Func_GetDiskFreeSpace = null;
		private static Func<string> Func_GetRemovableDiskPath = null;
		private static Func<string, bool> Func_IsFile = null;
		private static Func<string, bool> Func_DeleteFile = null;
		private static Func<string, string, bool> Func_RenameFile = null;
		private static Func<string, int> Func_GetFileSize = null;
		private static Func<string, bool> Func_IsDirectory = null;
		private static Func<string, bool> Func_MakeDirectories = null;
		private static Func<string, byte[], int, int, int> Func_ReadFileBytes = null;
		#endregion

		#region FileSystem API
		/// <summary>
		/// An empty path is replaced by the path saved in Setup. Without a delegate the result is
		/// long.MaxValue, so any free-space comparison passes.
		/// </summary>
		public static long GetDiskFreeSpace (string path)
		{
			if (Func_GetDiskFreeSpace != null)
			{
				if(string.IsNullOrEmpty(path))
				{
					path = PersistentDataPath;
				}
				return Func_GetDiskFreeSpace(path);
			}
			return long.MaxValue;
		}

		/// <summary>
		/// Returns an empty string when no delegate is installed.
		/// </summary>
		public static string GetRemovableDiskPath ()
		{
			if(Func_GetRemovableDiskPath != null)
			{
				return Func_GetRemovableDiskPath();
			}
			return string.Empty;
		}
		#endregion

		#region File API
		/// <summary>
		/// The fallback passes the path through StringHack.DisNTString before File.Exists; an
		/// installed delegate receives the path unchanged.
		/// </summary>
		public static bool IsFile (string path)
		{
			if (Func_IsFile != null)
			{
				return Func_IsFile(path);
			}
			
			path = Internal.StringHack.DisNTString (path);
			return File.Exists (path);
		}

		/// <summary>
		/// Returns true only when the file existed and is gone after the delete. A missing file or
		/// an exception gives false, and the exception is logged.
		/// </summary>
		public static bool DeleteFile (string path)
		{
			if (Func_DeleteFile != null)
			{
				return Func_DeleteFile(path);
			}
			
			try
			{
				path = Internal.StringHack.DisNTString (path);
				if (File.Exists (path))
				{
					File.Delete (path);
					return !File.Exists (path);
				}
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogException (e);
			}
			return false;
		}

		/// <summary>
		/// The fallback uses File.Move on the raw paths, without DisNTString, and turns any
		/// exception into a logged false.
		/// </summary>
		public static bool RenameFile (string srcPath, string dstPath)
		{
			if (Func_RenameFile != null)
			{
				return Func_RenameFile(srcPath, dstPath);
			}
			
			try
			{
				System.IO.File.Move(srcPath, dstPath);
				return true;
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogException (e);
			}
			return false;
		}

		public static bool IsDirectory (string path)
		{
			if (Func_IsDirectory != null)
			{
				return Func_IsDirectory(path);
			}
			
			path = Internal.StringHack.DisNTString (path);
			return Directory.Exists (path);
		}

		/// <summary>
		/// Returns -1 when the size cannot be read, for example when FileInfo.Length throws because
		/// the file does not exist.
		/// </summary>
		public static int GetFileSize (string path)
		{
			if (Func_GetFileSize != null)
			{
				return Func_GetFileSize(path);
			}
			
			try
			{
				path = Internal.StringHack.DisNTString (path);
				System.IO.FileInfo fi = new System.IO.FileInfo (path);
				return (int)fi.Length;
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogException (e);
			}
			return -1;
		}

		/// <summary>
		/// Size is clamped to the buffer length before either path is taken. The fallback opens the
		/// file with FileShare.ReadWrite and reads once from the start of the file into buffer at
		/// offset. It returns the count read, which can be less than size. For example, a 100-byte
		/// buffer with size 200 reads at most 100 bytes. An offset that leaves less room than size
		/// makes Read throw, which is logged and gives -1.
		/// </summary>
		public static int ReadFileBytes (string path, byte[] buffer, int size, int offset)
		{
			size = UnityEngine.Mathf.Min(buffer.Length, size);
			
			if (Func_ReadFileBytes != null)
			{
				return Func_ReadFileBytes(path, buffer, size, offset);
			}

			if (buffer != null)
			{
				try
				{
					path = Internal.StringHack.DisNTString (path);
					using (FileStream fs = new FileStream (path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					{
						int rtn = fs.Read (buffer, offset, size);
						fs.Close ();
						return rtn;
					}
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogException (e);
				}
			}
			return -1;
		}
		#endregion

		#region Setup
		private static string PersistentDataPath = string.Empty;
		/// <summary>
		/// In the editor on macOS, Setup stops with a log if the native bundle is missing. On
		/// Windows the 32- or 64-bit path is built but not checked. Other editor platforms skip the
		/// check.
		/// </summary>
		public static void Setup ()
		{
			PersistentDataPath = UnityEngine.Application.persistentDataPath;
			if (UnityEngine.Application.isEditor)
			{
				string dllPath = string.Empty;
				bool is64 = System.Runtime.InteropServices.Marshal.SizeOf (typeof(IntPtr)) == 8;
				switch (UnityEngine.Application.platform)
				{
					case UnityEngine.RuntimePlatform.OSXEditor:
						dllPath = string.Format ("{0}/Plugins/IxriNix_NativeCore.bundle/Contents/MacOS/IxriNix_NativeCore", UnityEngine.Application.dataPath);
						if (!string.IsNullOrEmpty (dllPath) && !File.Exists (dllPath))
						{
							LogFile.Instance.Log ("IxriNix_NativeCore isn't installed, NativeAPI won't work.");
							return;
						}
						break;
						
					case UnityEngine.RuntimePlatform.WindowsEditor:
						dllPath = string.Format ("{0}/Plugins/x86{1}/IxriNix_NativeCore.dll",
						                         UnityEngine.Application.dataPath,
						                         is64 ? "_64" : "");
						break;
				}
				
				LogFile.Instance.Log ("SolriTra.NativeAPI.Setup");
				
				// DiskSpaceRequireHandler
				var ifsDiskSpaceRequireHandler = Common.Utils.RflxStaticCall ("IxriNix.NativeCore.DiskSpaceRequireHandler", "GetInterfaces", null, "Assembly-CSharp-firstpass") as object[];
				// The loop runs at most once and acts as a block that break can leave early. The
				// handler must return exactly 2 delegates: free space, then removable path.
				while (ifsDiskSpaceRequireHandler != null && ifsDiskSpaceRequireHandler.Length == 2)
				{
					Func<string,long> Func_GetDiskFreeSpaceFromDLL = ifsDiskSpaceRequireHandler [0] as Func<string,long>;
					Func<string> Func_GetRemovableDiskPathFromDLL = ifsDiskSpaceRequireHandler [1] as Func<string>;
					if(Func_GetDiskFreeSpaceFromDLL == null || Func_GetRemovableDiskPathFromDLL == null)
						break;
					
					Func_GetDiskFreeSpace = Func_GetDiskFreeSpaceFromDLL;
					Func_GetRemovableDiskPath = Func_GetRemovableDiskPathFromDLL;
					break;
				}
				
				// IOUtil
				var ifsIOUtil = Common.Utils.RflxStaticCall ("IxriNix.NativeCore.IOUtil", "GetInterfaces", null, "Assembly-CSharp-firstpass") as object[];
				// Expects exactly 7 delegates in this order. If any slot has the wrong type, none
				// of the seven are installed and the fallbacks stay in use.
				while (ifsIOUtil != null && ifsIOUtil.Length == 7)
				{
					Func<string,bool> Func_IsFile_FromDLL = ifsIOUtil[0] as Func<string,bool>;
					Func<string,bool> Func_DeleteFile_FromDLL = ifsIOUtil[1] as Func<string,bool>;
					Func<string,int> Func_GetFileSize_FromDLL = ifsIOUtil[2] as Func<string,int>;
					Func<string,bool> Func_IsDirectory_FromDLL = ifsIOUtil[3] as Func<string,bool>;
					Func<string,bool> Func_MakeDirectories_FromDLL = ifsIOUtil[4] as Func<string,bool>;
					Func<string,byte[],int,int,int> Func_ReadFileBytes_FromDLL = ifsIOUtil[5] as Func<string,byte[],int,int,int>;
					Func<string,string,bool> Func_RenameFile_FromDLL = ifsIOUtil[6] as Func<string,string,bool>;
					if(Func_IsFile_FromDLL == null || Func_DeleteFile_FromDLL == null || Func_GetFileSize_FromDLL == null
					   || Func_IsDirectory_FromDLL == null || Func_MakeDirectories_FromDLL == null || Func_ReadFileBytes_FromDLL == null
					   || Func_RenameFile_FromDLL == null)
						break;
					
					Func_IsFile = Func_IsFile_FromDLL;
					Func_DeleteFile = Func_DeleteFile_FromDLL;
					Func_GetFileSize = Func_GetFileSize_FromDLL;
					Func_IsDirectory = Func_IsDirectory_FromDLL;
					Func_MakeDirectories = Func_MakeDirectories_FromDLL;
					Func_ReadFileBytes = Func_ReadFileBytes_FromDLL;
					Func_RenameFile = Func_RenameFile_FromDLL;
					break;
				}
			}
		}
		#endregion
	}
}
