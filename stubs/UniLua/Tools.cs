// Stand-in for UniLua.Tools: the debug log hooks and the compiler (source to bytecode through
// native Lua's load and lua_dump; the output is Lua 5.4 bytecode).
using System;
using System.IO;
using System.Text;
using KLua = KeraLua.Lua;

namespace UniLua
{
	/// <summary>A compiled chunk: its bytecode as lua_dump writes it, debug information kept.</summary>
	public class LuaProto
	{
		internal byte[] Code;
	}
}

namespace UniLua.Tools
{
	public static class ULDebug
	{
		public static Action<object> Log = o => Console.WriteLine(o);
		public static Action<object> LogError = o => Console.Error.WriteLine(o);
	}

	public static class Compiler
	{
		/// <summary>
		/// Compiles a source file (a relative name is under LuaFile.RootPath); a syntax error throws
		/// LuaRuntimeException with Lua's message.
		/// </summary>
		public static LuaProto CompileFile(string fileName)
		{
			byte[] source = LuaState.SkipComment(File.ReadAllBytes(LuaFile.Resolve(fileName)));
			return new LuaProto { Code = Compile(source, "@" + fileName, "t", false) };
		}

		public static void DumpingToFile(LuaProto proto, string fileName, bool strip)
		{
			byte[] code = strip ? Compile(proto.Code, "=?", "b", true) : proto.Code;
			File.WriteAllBytes(fileName, code);
		}

		static byte[] Compile(byte[] chunk, string name, string mode, bool strip)
		{
			using (var k = new KLua(false))
			{
				k.Encoding = Encoding.UTF8;
				if (k.LoadBuffer(chunk, name, mode) != KeraLua.LuaStatus.OK)
					throw new LuaRuntimeException(ThreadStatus.LUA_ERRSYNTAX, k.ToString(-1, false));
				var output = new MemoryStream();
				KeraLua.LuaWriter writer = (L, p, size, ud) =>
				{
					var buffer = new byte[(int)size];
					System.Runtime.InteropServices.Marshal.Copy(p, buffer, 0, buffer.Length);
					output.Write(buffer, 0, buffer.Length);
					return 0;
				};
				k.Dump(writer, IntPtr.Zero, strip);
				GC.KeepAlive(writer);
				return output.ToArray();
			}
		}
	}
}
