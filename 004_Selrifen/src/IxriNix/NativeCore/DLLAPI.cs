/*
 * Binds the IxriNix_NativeCore library with cdecl P/Invoke declarations for asset-bundle
 * decompression, a keyed binary file format, zip extraction with progress callbacks, file IO, JSON
 * parsing, 4x4 matrix math, JNI calls and debugger hooks. Most imports return plain ints or
 * IntPtrs whose meaning is defined on the native side. Path arguments arrive either as marshalled
 * strings or as raw IntPtrs that the caller allocates and frees. IxriNix_MD5File is the only
 * member with managed logic: it owns a fixed-size result buffer. Any delegate handed to native
 * code as a hook or callback must stay referenced from managed code for as long as native code may
 * call it, or the garbage collector can reclaim it.
 */
using System;
using System.Runtime.InteropServices;

namespace IxriNix.NativeCore
{
	static internal class DLLAPI
	{
		public const string Name = "IxriNix_NativeCore";
		/// <summary>
		/// This is the byte size of the buffer that IxriNix_MD5File allocates, so the native digest
		/// plus its terminator has to fit in it.
		/// </summary>
		public const int MAX_PATH = 512;
		
		/// <summary>
		/// 解压指定的AB包到输出路径
		/// </summary>
		/// <param name="inputFilePath">输入文件路径</param>
		/// <param name="outputFilePath">输出文件路径</param>
		/// <param name="fileSize">文件大小</param>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static int AB_Decompress(string inputFilePath, string outputFilePath, out int fileSize, IntPtr context);

		// 绝大部分时候不需要开发者自己Free
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static IntPtr BinFile_Read(string path, string key);

		/// <summary>
		/// This is the counterpart of BinFile_Read, for the cases where the caller does release the
		/// returned pointer itself.
		/// </summary>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static void BinFile_Free(IntPtr ptr);

		/// <summary>
		/// 创建一个自定义格式的二进制文件
		/// </summary>
		/// <param name="inFile"></param>
		/// <param name="iconFile"></param>
		/// <param name="outFile"></param>
		/// <param name="key"></param>
		/// <returns></returns>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static int BinFile_Create(string inFile, string iconFile, string outFile, string key);

		/// <summary>
		/// Memory from this allocator goes back through IxriNix_Free, not Marshal.FreeHGlobal,
		/// because it comes from the native library's own allocator.
		/// </summary>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static IntPtr IxriNix_Malloc(int size);

		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static void IxriNix_Free(IntPtr p);

		/// <summary>
		/// 拦截调试器 - 如果和调试器连接，执行时会停下来
		/// </summary>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static void IxriNix_DebugBreak();

		/// <summary>
		/// 直接写一个NULL到地址0x00
		/// </summary>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static void IxriNix_CrashMe();

		/// <summary>
		/// This private raw entry point writes a null-terminated ANSI string into result, and the
		/// wrapper below ignores its int return value.
		/// </summary>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl, EntryPoint = "IxriNix_MD5File")]
		private extern static int _IxriNix_MD5File(string filename, IntPtr result);

		/// <summary>
		/// The hex MD5 of the file that the native side writes into a buffer, or "" when it wrote
		/// nothing.
		/// </summary>
		public static string IxriNix_MD5File(string filename)
		{
			// The buffer is MAX_PATH (512) bytes of unmanaged memory that native code writes the
			// digest into.
			IntPtr result = Marshal.AllocHGlobal(MAX_PATH);
			try
			{
				// A terminator is written at offset 0 first, so if the native call writes nothing
				// the buffer reads back as "" instead of leftover heap bytes.
				Marshal.WriteByte(result, 0, 0);
				_IxriNix_MD5File(filename, result);
				// PtrToStringAnsi reads up to the first zero byte, and the ?? guarantees the
				// caller never receives null.
				return Marshal.PtrToStringAnsi(result) ?? string.Empty;
			}
			finally
			{
				// Freeing in finally releases the buffer even when the native call or the string
				// conversion throws.
				Marshal.FreeHGlobal(result);
			}
		}

		/// <summary>
		/// Native code calls this delegate with a size and the context pointer. The cdecl attribute
		/// matches the convention of the imports.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[MonoNativeFunctionWrapper]
		public delegate int RequireDiskSpaceHook(int size, IntPtr context);

		/// <summary>
		/// The hook instance must stay referenced from managed code after registration, because
		/// native code keeps only a function pointer to it.
		/// </summary>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static int IxriNix_SetupRequireDiskSpaceHook(RequireDiskSpaceHook hook);

		/// <summary>
		/// The path is a caller-allocated native string. The long return value can report sizes
		/// above the int range used by IxriNix_IO_GetFileSize.
		/// </summary>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static long IxriNix_GetDiskFreeSpace(IntPtr path);


		// IxriNix_Unzip
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct UnzipArgs
		{
			/// <summary>
			/// The struct reaches IxriNix_Unzip as an IntPtr, so it must be copied into unmanaged
			/// memory before the call and copied back afterwards to read the out_ fields. src_dirs
			/// and exclude_dirs point to string arrays that the caller builds and frees.
			/// </summary>
			public IntPtr src_dirs;		// string[] -- 可以解压多个文件到同一个位置
			public IntPtr exclude_dirs; // string[] -- 尽量不止2层目录，并使用 / (斜杠) 作为分割符
			/// <summary>
			/// These three fields hold function pointers for the Unzip callback delegates, for
			/// example from Marshal.GetFunctionPointerForDelegate, and those delegates must outlive
			/// the call.
			/// </summary>
			public IntPtr on_begin;
			public IntPtr on_progress;
			public IntPtr on_end;
			public int scanonly;
			public int use_sub_unzip_path;
			/// <summary>
			/// Native code fills the out_ fields, so they are only visible after the struct has
			/// been copied back from unmanaged memory.
			/// </summary>
			public long out_totalsize;
			public long out_totalwrote;
			public int out_filenum;
			/// <summary>
			/// Each of the three callback delegates receives this same kind of IntPtr context as
			/// its last argument.
			/// </summary>
			public IntPtr context;
		}

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[MonoNativeFunctionWrapper]
		public delegate void UnzipBegin_Callback(IntPtr context);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[MonoNativeFunctionWrapper]
		public delegate void UnzipProgress_Callback(IntPtr path, long size, IntPtr context);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[MonoNativeFunctionWrapper]
		public delegate void UnzipEnd_Callback(IntPtr context);

		/// <summary>
		/// 从压缩包中解压一个或多个文件到目标
		/// NOTE: 目标路径仅有限位数都是目录
		/// NOTE: 文件路径使用 / (斜杠) 作为分割符，不支持\
		/// </summary>
		/// <param name="zipfile"></param>
		/// <param name="outpath"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static Int32 IxriNix_Unzip(
			string zipfile,
			string outpath,
			IntPtr args);


		/// <summary>
		/// This is a handle-based zip API: ZipOpen returns a handle, ZipFileSize and UnzipFile take
		/// it, and ZipClose releases it. Each opened handle therefore needs one matching close.
		/// </summary>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static IntPtr IxriNix_ZipOpen(string zipfile);
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static int IxriNix_ZipClose(IntPtr zipfile);

		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static int IxriNix_ZipFileSize(IntPtr zipfile, string name);

		/// <summary>
		/// flatten is an int used as a C-style flag.
		/// </summary>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static int IxriNix_UnzipFile(IntPtr zipfile, string name, string path, int flatten);

		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static int IxriNix_JSONParseFromFile(string path, IntPtr handler);

		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static int IxriNix_JSONParseFromString(string source, IntPtr handler);

		/// <summary>
		/// 获取可移动磁盘路径
		/// </summary>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static IntPtr IxriNix_GetRemovableDiskPath();

		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static int IxriNix_MessageBox(string title, string msg, UInt32 flags);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		[MonoNativeFunctionWrapper]
		public delegate int SigHandleHook(int code);
	
		/// <summary>
		/// 判断指定路径是否是一个文件
		/// </summary>
		/// <returns>是文件返回true，否则返回false</returns>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static int IxriNix_IO_IsFile(IntPtr path);

		/// <summary>
		/// 删除文件
		/// </summary>
		/// <returns>删除成功返回true, 否则返回false</returns>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static int IxriNix_IO_DeleteFile(IntPtr path);

		/// <summary>
		/// Both paths are native strings that the caller allocates and frees, like the other IO
		/// calls that take an IntPtr.
		/// </summary>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static int IxriNix_IO_RenameFile(IntPtr srcPath, IntPtr dstPath);

		/// <summary>
		/// 返回文件大小
		/// </summary>
		/// <returns>文件大小，如果是个目录则返回0</returns>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static int IxriNix_IO_GetFileSize(IntPtr path);

		/// <summary>
		/// 是否目录
		/// </summary>
		/// <returns>其它文件返回false， 目录返回true</returns>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static int IxriNix_IO_IsDirectory(IntPtr path);

		/// <summary>
		/// 迭代创建目录
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static int IxriNix_IO_MakeDirectories(IntPtr path);

		/// <summary>
		/// </summary>
		/// <param name="path"></param>
		/// <param name="buff"></param>
		/// <param name="size"></param>
		/// <returns>返回实际读到的字节数</returns>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static int IxriNix_IO_ReadFileBytes(IntPtr path, IntPtr buff, int size);

		/// <summary>
		/// pout receives the result and must point to memory the caller has allocated or pinned, as
		/// with the other matrix imports.
		/// </summary>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static void IxriNix_Math_Mat4_Inverse(IntPtr pout, IntPtr _mat);

		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static void IxriNix_Math_Mat4_Mul(IntPtr pout, IntPtr _m1, IntPtr _m2);

		/// <summary>
		/// This transforms the whole array at _p3 in one native call instead of crossing the
		/// interop boundary once per point.
		/// </summary>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static void IxriNix_Math_Mat4_Mul_P3Array(IntPtr pout, IntPtr _mat, IntPtr _p3, int p3_array_len);


		/// <summary>
		/// The Java class and method are chosen by name at runtime, and paramCode describes the
		/// arguments that args points to.
		/// </summary>
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static IntPtr jni_call_java_class_method(string className, string methodName, string paramCode, IntPtr args);

		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static IntPtr jni_call_static_java_class_method(string className, string methodName, string paramCode, IntPtr args);

		
		[DllImport(Name, CallingConvention = CallingConvention.Cdecl)]
		public extern static IntPtr jni_test_varaiable_paramter(string fmt, IntPtr args);
	}
}
