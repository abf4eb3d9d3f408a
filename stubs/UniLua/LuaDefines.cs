// Stand-in for UniLua (the Lua VM ported to C#): the constants, enums and small types of its
// public API, as the parts use them. The VM itself is native Lua 5.4 from the KeraLua package.
using System;
using System.IO;

namespace UniLua
{
	public enum LuaType
	{
		LUA_TNONE = -1,
		LUA_TNIL = 0,
		LUA_TBOOLEAN = 1,
		/// <summary>Also reported for C# objects pushed with PushLightUserData.</summary>
		LUA_TLIGHTUSERDATA = 2,
		LUA_TNUMBER = 3,
		LUA_TSTRING = 4,
		LUA_TTABLE = 5,
		LUA_TFUNCTION = 6,
		LUA_TUSERDATA = 7,
		LUA_TTHREAD = 8,
		/// <summary>
		/// Lua 5.4 keeps 64-bit values as plain integers, so Type() reports them as LUA_TNUMBER and
		/// never returns this value.
		/// </summary>
		LUA_TUINT64 = 9,
	}

	/// <summary>Lua 5.2 status codes; the native 5.4 codes are mapped onto them.</summary>
	public enum ThreadStatus
	{
		LUA_OK = 0,
		LUA_YIELD = 1,
		LUA_ERRRUN = 2,
		LUA_ERRSYNTAX = 3,
		LUA_ERRMEM = 4,
		LUA_ERRGCMM = 5,
		LUA_ERRERR = 6,
		LUA_ERRFILE = 7,
	}

	public static class LuaDef
	{
		public const int LUA_MULTRET = -1;
		public const int LUA_REGISTRYINDEX = -1001000;
	}

	public static class LuaConst
	{
		public const int LUA_NOREF = -2;
		public const int LUA_MULTRET = LuaDef.LUA_MULTRET;
		public const int LUA_REGISTRYINDEX = LuaDef.LUA_REGISTRYINDEX;
	}

	public delegate int CSharpFunctionDelegate(ILuaState L);

	public class NameFuncPair
	{
		public string Name;
		public CSharpFunctionDelegate Func;

		public NameFuncPair(string name, CSharpFunctionDelegate func)
		{
			Name = name;
			Func = func;
		}
	}

	/// <summary>
	/// A Lua error seen from C#: thrown by Error/L_Error and by Call or a metamethod-driven access
	/// that failed. Thrown inside a C# function called from Lua, it becomes a Lua error again.
	/// </summary>
	public class LuaRuntimeException : Exception
	{
		public ThreadStatus ErrCode { get; private set; }
		// Error values that are not strings wait in the state's error slot under this serial.
		internal int ValueSerial;

		public LuaRuntimeException(ThreadStatus errCode, string message) : base(message)
		{
			ErrCode = errCode;
		}
	}

	/// <summary>A stack frame found by GetStack and filled by LuaState.GetInfo.</summary>
	public class LuaDebug
	{
		public string Name;
		public string Source;
		public int CurrentLine;
		public int LastLineDefined;
		internal string ShortSrc;
		internal int Level;
		internal KeraLua.LuaDebug Native;
	}

	/// <summary>Identity of a Lua table, function, thread or foreign userdata seen through ToObject.</summary>
	public class LuaObjectRef
	{
		internal IntPtr Pointer;
		internal LuaType ValueType;

		public override string ToString()
		{
			string name = ValueType == LuaType.LUA_TTABLE ? "table" : ValueType == LuaType.LUA_TFUNCTION ? "function"
				: ValueType == LuaType.LUA_TTHREAD ? "thread" : "userdata";
			return string.Format("{0}: 0x{1:x}", name, Pointer.ToInt64());
		}
	}

	public class LuaTable : LuaObjectRef
	{
		/// <summary>Native tables size themselves; nothing to compact.</summary>
		public void TrimExcess()
		{
		}
	}

	/// <summary>A C# function as a Lua value.</summary>
	public class LuaCsClosureValue : LuaObjectRef
	{
		public CSharpFunctionDelegate F;
	}

	public interface ILoadInfo
	{
		int ReadByte();
		int PeekByte();
	}

	/// <summary>Where L_LoadFile and L_DoFile look for relative file names.</summary>
	public static class LuaFile
	{
		/// <summary>Root for relative names; null means the current directory.</summary>
		public static string RootPath;

		internal static string Resolve(string fileName)
		{
			if (string.IsNullOrEmpty(RootPath) || Path.IsPathRooted(fileName))
				return fileName;
			return Path.Combine(RootPath, fileName);
		}
	}
}

/// <summary>
/// Reads a chunk from a file stream; owns the stream. In the global namespace, where the parts look
/// it up without importing UniLua.
/// </summary>
public class FileLoadInfo : UniLua.ILoadInfo, IDisposable
{
	private readonly BufferedStream _stream;
	private int _peek = -2;

	public FileLoadInfo(FileStream stream)
	{
		_stream = new BufferedStream(stream);
	}

	public int ReadByte()
	{
		int c = PeekByte();
		_peek = -2;
		return c;
	}

	public int PeekByte()
	{
		if (_peek == -2)
			_peek = _stream.ReadByte();
		return _peek;
	}

	/// <summary>
	/// Skips a UTF-8 byte order mark and a first line starting with '#'; the line break stays so
	/// line numbers do not shift.
	/// </summary>
	public void SkipComment()
	{
		if (PeekByte() == 0xEF)
		{
			ReadByte();
			if (PeekByte() == 0xBB) ReadByte();
			if (PeekByte() == 0xBF) ReadByte();
		}
		if (PeekByte() == '#')
		{
			while (PeekByte() != -1 && PeekByte() != '\n')
				ReadByte();
		}
	}

	public void Dispose()
	{
		_stream.Dispose();
	}
}
