// Stand-in for UniLua's LuaState: the ILuaState API (Lua 5.2 as ported to C#) handed on to native
// Lua 5.4 through KeraLua. See LuaBridge.cs for how C# functions, errors and yields cross over.
using System;
using System.IO;
using System.Text;
using KLua = KeraLua.Lua;
using KType = KeraLua.LuaType;
using KRegistry = KeraLua.LuaRegistry;

namespace UniLua
{
	public partial class LuaState : ILuaState
	{
		#region Threads

		public ILuaState NewThread()
		{
			Room(1);
			return new LuaState(K.NewThread(), G);
		}

		public ThreadStatus Resume(ILuaState from, int numArgs)
		{
			var f = from as LuaState;
			// A coroutine resuming itself would count its own stale C-call depth; use the main thread.
			if (f == null || f == this)
				f = G.Main;
			// Anchored in the registry while it runs, since its owner may drop its reference meanwhile.
			Room(1);
			K.PushThread();
			K.XMove(f.K, 1);
			int anchor = f.K.Ref(KRegistry.Index);
			try
			{
				int nres;
				return Map(K.Resume(f.K, numArgs, out nres));
			}
			finally
			{
				f.K.Unref(KRegistry.Index, anchor);
			}
		}

		public ThreadStatus Status
		{
			get { return Map(K.Status); }
		}

		/// <summary>
		/// Only valid as `return L.YieldK(...)` in a C# function running on a coroutine: the yield
		/// happens when the function returns. After a resume, continueFunc runs with the resumed
		/// values on its stack and GetContext reporting LUA_YIELD and context.
		/// </summary>
		public int YieldK(int numResults, int context, CSharpFunctionDelegate continueFunc)
		{
			if (_depth == 0 || !K.IsYieldable)
				throw new LuaRuntimeException(ThreadStatus.LUA_ERRRUN, this == G.Main || _depth == 0
					? "attempt to yield from outside a coroutine" : "attempt to yield across a C-call boundary");
			_pendingYield = new PendingYield { N = numResults, Ctx = context, K = continueFunc };
			return -1;
		}

		public ThreadStatus GetContext(out int context)
		{
			context = Ctx;
			return CtxStatus;
		}

		#endregion

		#region Stack

		public int GetTop()
		{
			return K.GetTop();
		}

		public void SetTop(int index)
		{
			if (index > 0)
				Room(Math.Max(0, index - K.GetTop()));
			K.SetTop(index);
		}

		public void Pop(int n)
		{
			K.Pop(n);
		}

		public void PushValue(int index)
		{
			Room(1);
			K.PushCopy(index);
		}

		public void Remove(int index)
		{
			K.Remove(index);
		}

		/// <summary>Upvalue 1 of every C# closure holds its delegate, so the caller's upvalues follow it.</summary>
		public int UpvalueIndex(int i)
		{
			return LuaDef.LUA_REGISTRYINDEX - (i + 1);
		}

		public LuaType Type(int index)
		{
			var t = K.Type(index);
			if (t == KType.UserData && IsObjectUserData(index))
				return LuaType.LUA_TLIGHTUSERDATA;
			return (LuaType)(int)t;
		}

		public string TypeName(LuaType t)
		{
			switch (t)
			{
				case LuaType.LUA_TNONE: return "no value";
				case LuaType.LUA_TLIGHTUSERDATA: return "userdata";
				case LuaType.LUA_TUINT64: return "number";
				default: return K.TypeName((KType)(int)t);
			}
		}

		public bool IsTable(int index)
		{
			return K.Type(index) == KType.Table;
		}

		public bool IsFunction(int index)
		{
			return K.Type(index) == KType.Function;
		}

		public bool IsNil(int index)
		{
			return K.Type(index) == KType.Nil;
		}

		public bool IsString(int index)
		{
			return K.IsString(index);
		}

		#endregion

		#region Push

		public void PushNil()
		{
			Room(1);
			K.PushNil();
		}

		public void PushBoolean(bool b)
		{
			Room(1);
			K.PushBoolean(b);
		}

		public void PushInteger(int n)
		{
			Room(1);
			K.PushInteger(n);
		}

		public void PushUnsigned(uint n)
		{
			Room(1);
			K.PushInteger(n);
		}

		/// <summary>A Lua 5.4 integer with the same 64 bits.</summary>
		public void PushUInt64(ulong n)
		{
			Room(1);
			K.PushInteger(unchecked((long)n));
		}

		/// <summary>
		/// Whole numbers go in as integers so that Lua prints them as Lua 5.2 did ("3", not "3.0").
		/// </summary>
		public void PushNumber(double n)
		{
			Room(1);
			if (n == Math.Floor(n) && Math.Abs(n) <= 9007199254740992.0 && !(n == 0 && double.IsNegative(n)))
				K.PushInteger((long)n);
			else
				K.PushNumber(n);
		}

		public void PushString(string s)
		{
			Room(1);
			if (s == null)
				K.PushNil();
			else
				K.PushString(s);
		}

		/// <summary>
		/// Pushes a C# object as a userdata of its own (the same one each time while Lua keeps it),
		/// so it can carry its own metatable. Type() reports it as LUA_TLIGHTUSERDATA.
		/// </summary>
		public void PushLightUserData(object o)
		{
			if (o == null)
				PushNil();
			else
				PushObjectValue(o);
		}

		public void PushCSharpFunction(CSharpFunctionDelegate f)
		{
			PushCSharpClosure(f, 0);
		}

		public void PushCSharpClosure(CSharpFunctionDelegate f, int n)
		{
			PushRawFunction(f, n);
			Room(1);
			K.RawGetInteger(KRegistry.Index, G.WrapRef);
			K.Rotate(-2, 1);
			Protected(1, 1);
		}

		#endregion

		#region To

		public bool ToBoolean(int index)
		{
			return K.ToBoolean(index);
		}

		/// <summary>Truncates like Lua 5.2: 2.9 gives 2.</summary>
		public int ToInteger(int index)
		{
			if (K.IsInteger(index))
				return unchecked((int)K.ToInteger(index));
			return (int)K.ToNumber(index);
		}

		public uint ToUnsigned(int index)
		{
			if (K.IsInteger(index))
				return unchecked((uint)K.ToInteger(index));
			return unchecked((uint)(long)K.ToNumber(index));
		}

		public ulong ToUInt64(int index)
		{
			if (K.IsInteger(index))
				return unchecked((ulong)K.ToInteger(index));
			double d = K.ToNumber(index);
			return d >= 9223372036854775808.0 ? (ulong)d : unchecked((ulong)(long)d);
		}

		public double ToNumber(int index)
		{
			return K.ToNumber(index);
		}

		/// <summary>Strings and numbers; a number is converted without changing the stack slot.</summary>
		public string ToString(int index)
		{
			var t = K.Type(index);
			UIntPtr len;
			if (t == KType.String)
				return LuaNative.ReadString(LuaNative.lua_tolstring(Handle, index, out len), len);
			if (t != KType.Number)
				return null;
			Room(1);
			K.PushCopy(index);
			string s = LuaNative.ReadString(LuaNative.lua_tolstring(Handle, -1, out len), len);
			K.Pop(1);
			return s;
		}

		/// <summary>The C# object of a pushed object; an IntPtr for a native light userdata.</summary>
		public object ToUserData(int index)
		{
			var t = K.Type(index);
			if (t == KType.UserData)
				return IsObjectUserData(index) ? G.GetObject(K.ToUserData(index)) : null;
			if (t == KType.LightUserData)
				return K.ToUserData(index);
			return null;
		}

		/// <summary>
		/// The value as a C# object. Tables, functions and threads give one identity object per
		/// live value (LuaTable, LuaCsClosureValue for C# functions, LuaObjectRef otherwise).
		/// </summary>
		public object ToObject(int index)
		{
			switch (K.Type(index))
			{
				case KType.Boolean: return K.ToBoolean(index);
				case KType.Number: return K.ToNumber(index);
				case KType.String: return ToString(index);
				case KType.LightUserData: return K.ToUserData(index);
				case KType.UserData:
					if (IsObjectUserData(index))
						return G.GetObject(K.ToUserData(index));
					return Intern(index, LuaType.LUA_TUSERDATA);
				case KType.Table: return Intern(index, LuaType.LUA_TTABLE);
				case KType.Function: return Intern(index, LuaType.LUA_TFUNCTION);
				case KType.Thread: return Intern(index, LuaType.LUA_TTHREAD);
				default: return null;
			}
		}

		#endregion

		#region Tables

		public void NewTable()
		{
			Room(1);
			K.NewTable();
		}

		public void CreateTable(int narray, int nrec)
		{
			Room(1);
			K.CreateTable(narray, nrec);
		}

		// The accesses below may run metamethods, which may raise; those go through a protected
		// call of a bridge helper so that no Lua error unwinds through C#.

		public void GetField(int index, string key)
		{
			Room(4);
			if (IsPlainTable(index))
			{
				K.GetField(index, key);
				return;
			}
			index = K.AbsIndex(index);
			K.RawGetInteger(KRegistry.Index, G.GetRef);
			K.PushCopy(index);
			K.PushString(key);
			Protected(2, 1);
		}

		public void SetField(int index, string key)
		{
			Room(4);
			if (IsPlainTable(index))
			{
				K.SetField(index, key);
				return;
			}
			index = K.AbsIndex(index);
			K.RawGetInteger(KRegistry.Index, G.SetRef);
			K.PushCopy(index);
			K.PushString(key);
			K.PushCopy(-4);
			Protected(3, 0);
			K.Pop(1);
		}

		public void GetTable(int index)
		{
			Room(3);
			if (IsPlainTable(index))
			{
				K.GetTable(index);
				return;
			}
			index = K.AbsIndex(index);
			K.RawGetInteger(KRegistry.Index, G.GetRef);
			K.PushCopy(index);
			K.PushCopy(-3);
			Protected(2, 1);
			K.Remove(-2);
		}

		public void SetTable(int index)
		{
			Room(4);
			if (IsPlainTable(index))
			{
				CheckKey(-2);
				K.SetTable(index);
				return;
			}
			index = K.AbsIndex(index);
			K.RawGetInteger(KRegistry.Index, G.SetRef);
			K.PushCopy(index);
			K.PushCopy(-4);
			K.PushCopy(-4);
			Protected(3, 0);
			K.Pop(2);
		}

		public void RawGet(int index)
		{
			CheckTable(index);
			K.RawGet(index);
		}

		public void RawSet(int index)
		{
			CheckTable(index);
			CheckKey(-2);
			K.RawSet(index);
		}

		public void RawGetI(int index, int n)
		{
			CheckTable(index);
			Room(1);
			K.RawGetInteger(index, n);
		}

		public void RawSetI(int index, int n)
		{
			CheckTable(index);
			K.RawSetInteger(index, n);
		}

		public int RawLen(int index)
		{
			return K.RawLen(index);
		}

		public bool Next(int index)
		{
			CheckTable(index);
			Room(1);
			return K.Next(index);
		}

		public void GetGlobal(string name)
		{
			Room(1);
			K.PushGlobalTable();
			GetField(-1, name);
			K.Remove(-2);
		}

		public void SetGlobal(string name)
		{
			Room(1);
			K.PushGlobalTable();
			K.Rotate(-2, 1);
			SetField(-2, name);
			K.Pop(1);
		}

		public bool GetMetaTable(int index)
		{
			Room(1);
			return K.GetMetaTable(index);
		}

		public void SetMetaTable(int index)
		{
			K.SetMetaTable(index);
		}

		public string GetUpvalue(int funcIndex, int n)
		{
			Room(1);
			return K.GetUpValue(funcIndex, n);
		}

		public string SetUpvalue(int funcIndex, int n)
		{
			return K.SetUpValue(funcIndex, n);
		}

		#endregion

		#region Calls and loading

		/// <summary>An error in the callee comes back as a LuaRuntimeException.</summary>
		public void Call(int numArgs, int numResults)
		{
			Protected(numArgs, numResults);
		}

		public ThreadStatus PCall(int numArgs, int numResults, int errFunc)
		{
			return Map(K.PCall(numArgs, numResults, errFunc));
		}

		/// <summary>
		/// A protected call made from C#: the callee cannot yield through the C# frames, so a yield
		/// inside it fails as "attempt to yield across a C-call boundary" and continueFunc is not used.
		/// </summary>
		public ThreadStatus PCallK(int numArgs, int numResults, int errFunc, int context, CSharpFunctionDelegate continueFunc)
		{
			return PCall(numArgs, numResults, errFunc);
		}

		/// <summary>Raises the value on top as a Lua error (thrown as LuaRuntimeException).</summary>
		public int Error()
		{
			throw TakeError(ThreadStatus.LUA_ERRRUN);
		}

		public ThreadStatus Load(ILoadInfo loadinfo, string name, string mode)
		{
			var ms = new MemoryStream();
			int c;
			while ((c = loadinfo.ReadByte()) != -1)
				ms.WriteByte((byte)c);
			return LoadBytes(ms.ToArray(), name, mode);
		}

		ThreadStatus LoadBytes(byte[] bytes, string name, string mode)
		{
			Room(1);
			return Map(K.LoadBuffer(bytes, name, mode));
		}

		#endregion

		#region Debug

		/// <summary>Level 0 is the running function; the bridge's own frames are not counted.</summary>
		public bool GetStack(int level, LuaDebug ar)
		{
			Room(2);
			var d = new KeraLua.LuaDebug();
			int visible = -1;
			for (int lv = 0; K.GetStack(lv, ref d) != 0; lv++)
			{
				if (IsBridgeFrame(ref d))
					continue;
				if (++visible == level)
				{
					ar.Native = d;
					ar.Level = lv;
					return true;
				}
			}
			return false;
		}

		public bool GetInfo(string what, LuaDebug ar)
		{
			if (!K.GetInfo(what, ref ar.Native))
				return false;
			ar.Name = ar.Native.Name;
			if (what.IndexOf('n') >= 0 && ar.Native.What == "C")
			{
				// A C# function is called by its bridge wrapper: report the name the wrapper was called by.
				var outer = new KeraLua.LuaDebug();
				if (K.GetStack(ar.Level + 1, ref outer) != 0 && K.GetInfo("Sn", ref outer) && outer.Source == LuaShared.BridgeChunk)
					ar.Name = outer.Name;
			}
			ar.Source = ar.Native.Source;
			ar.ShortSrc = ar.Native.ShortSource;
			ar.CurrentLine = ar.Native.CurrentLine;
			ar.LastLineDefined = ar.Native.LastLineDefined;
			return true;
		}

		string Where(int level)
		{
			var ar = new LuaDebug();
			if (GetStack(level, ar) && GetInfo("Sl", ar) && ar.CurrentLine > 0)
				return ar.ShortSrc + ":" + ar.CurrentLine + ": ";
			return string.Empty;
		}

		#endregion

		#region Auxiliary library

		public void L_OpenLibs()
		{
			K.OpenLibs();
		}

		public void L_RequireF(string moduleName, CSharpFunctionDelegate openFunc, bool global)
		{
			L_GetSubTable(LuaDef.LUA_REGISTRYINDEX, "_LOADED");
			GetField(-1, moduleName);
			if (!K.ToBoolean(-1))
			{
				K.Pop(1);
				PushCSharpFunction(openFunc);
				PushString(moduleName);
				Call(1, 1);
				K.PushCopy(-1);
				SetField(-3, moduleName);
			}
			K.Remove(-2);
			if (global)
			{
				PushValue(-1);
				SetGlobal(moduleName);
			}
		}

		public void L_NewLib(NameFuncPair[] define)
		{
			CreateTable(0, define.Length);
			foreach (var pair in define)
			{
				PushCSharpFunction(pair.Func);
				K.SetField(-2, pair.Name);
			}
		}

		public int L_Ref(int t)
		{
			ReleasePendingUnrefs();
			return K.Ref((KRegistry)t);
		}

		/// <summary>
		/// Native Lua is not thread-safe: a registry ref released on another thread (a finalizer)
		/// waits for the owning thread's next L_Ref/L_Unref.
		/// </summary>
		public void L_Unref(int t, int reference)
		{
			if (t == LuaDef.LUA_REGISTRYINDEX && System.Threading.Thread.CurrentThread.ManagedThreadId != G.OwnerThread)
			{
				lock (G.PendingUnrefs)
					G.PendingUnrefs.Add(reference);
				return;
			}
			ReleasePendingUnrefs();
			K.Unref((KRegistry)t, reference);
		}

		void ReleasePendingUnrefs()
		{
			if (G.PendingUnrefs.Count == 0 || System.Threading.Thread.CurrentThread.ManagedThreadId != G.OwnerThread)
				return;
			int[] refs;
			lock (G.PendingUnrefs)
			{
				refs = G.PendingUnrefs.ToArray();
				G.PendingUnrefs.Clear();
			}
			foreach (int r in refs)
				K.Unref(KRegistry.Index, r);
		}

		public bool L_GetSubTable(int index, string fname)
		{
			index = K.AbsIndex(index);
			GetField(index, fname);
			if (K.Type(-1) == KType.Table)
				return true;
			K.Pop(1);
			NewTable();
			PushValue(-1);
			SetField(index, fname);
			return false;
		}

		public int L_Len(int index)
		{
			var t = K.Type(index);
			if (t == KType.String || IsPlainTable(index))
				return K.RawLen(index);
			index = K.AbsIndex(index);
			Room(2);
			K.RawGetInteger(KRegistry.Index, G.LenRef);
			K.PushCopy(index);
			Protected(1, 1);
			int n = ToInteger(-1);
			K.Pop(1);
			return n;
		}

		/// <summary>Pushes the value as a string (honouring __tostring) and returns it.</summary>
		public string L_ToString(int index)
		{
			index = K.AbsIndex(index);
			Room(3);
			if (K.GetMetaTable(index))
			{
				K.PushString("__tostring");
				K.RawGet(-2);
				if (K.Type(-1) != KType.Nil)
				{
					K.Remove(-2);
					K.PushCopy(index);
					Protected(1, 1);
					if (K.Type(-1) != KType.String)
						throw new LuaRuntimeException(ThreadStatus.LUA_ERRRUN, "'__tostring' must return a string");
					return ToString(-1);
				}
				K.Pop(2);
			}
			UIntPtr len;
			return LuaNative.ReadString(LuaNative.luaL_tolstring(Handle, index, out len), len);
		}

		public string L_CheckString(int narg)
		{
			if (!K.IsString(narg))
				throw ArgError(narg, "string expected, got " + TypeName(Type(narg)));
			return ToString(narg);
		}

		public int L_OptInt(int narg, int def)
		{
			var t = K.Type(narg);
			if (t == KType.None || t == KType.Nil)
				return def;
			if (!K.IsNumber(narg))
				throw ArgError(narg, "number expected, got " + TypeName(Type(narg)));
			return ToInteger(narg);
		}

		LuaRuntimeException ArgError(int narg, string msg)
		{
			return new LuaRuntimeException(ThreadStatus.LUA_ERRRUN, Where(1) + "bad argument #" + narg + " (" + msg + ")");
		}

		/// <summary>Raises a Lua error with a C# format string, prefixed with the caller's position.</summary>
		public int L_Error(string fmt, params object[] args)
		{
			string msg = args == null || args.Length == 0 ? fmt : string.Format(fmt, args);
			throw new LuaRuntimeException(ThreadStatus.LUA_ERRRUN, Where(1) + msg);
		}

		public ThreadStatus L_LoadString(string s)
		{
			return LoadBytes(Encoding.UTF8.GetBytes(s), s, null);
		}

		/// <summary>A relative name is looked up under LuaFile.RootPath; the chunk is named "@" + filename.</summary>
		public ThreadStatus L_LoadFile(string filename)
		{
			byte[] bytes;
			try
			{
				bytes = File.ReadAllBytes(LuaFile.Resolve(filename));
			}
			catch (Exception e)
			{
				PushString("cannot open " + filename + ": " + e.Message);
				return ThreadStatus.LUA_ERRFILE;
			}
			return LoadBytes(SkipComment(bytes), "@" + filename, null);
		}

		public ThreadStatus L_DoFile(string filename)
		{
			ThreadStatus status = L_LoadFile(filename);
			if (status != ThreadStatus.LUA_OK)
				return status;
			return PCall(0, LuaDef.LUA_MULTRET, 0);
		}

		#endregion
	}
}
