// Stand-in for UniLua: the state interfaces (core API and auxiliary library) and LuaAPI.NewState.
namespace UniLua
{
	/// <summary>
	/// Only part of UniLua's ILuaAPI is declared here. Members such as Insert and Replace are
	/// absent, so calls to them do not compile against this stub.
	/// </summary>
	public interface ILuaAPI
	{
		ILuaState NewThread();
		ThreadStatus Resume(ILuaState from, int numArgs);
		ThreadStatus Status { get; }
		int YieldK(int numResults, int context, CSharpFunctionDelegate continueFunc);
		ThreadStatus GetContext(out int context);

		int GetTop();
		void SetTop(int index);
		void Pop(int n);
		void PushValue(int index);
		void Remove(int index);
		int UpvalueIndex(int i);

		LuaType Type(int index);
		string TypeName(LuaType t);
		bool IsTable(int index);
		bool IsFunction(int index);
		bool IsNil(int index);
		bool IsString(int index);

		void PushNil();
		void PushBoolean(bool b);
		void PushInteger(int n);
		void PushUnsigned(uint n);
		void PushUInt64(ulong n);
		void PushNumber(double n);
		void PushString(string s);
		void PushLightUserData(object o);
		void PushCSharpFunction(CSharpFunctionDelegate f);
		void PushCSharpClosure(CSharpFunctionDelegate f, int n);

		bool ToBoolean(int index);
		int ToInteger(int index);
		uint ToUnsigned(int index);
		ulong ToUInt64(int index);
		double ToNumber(int index);
		string ToString(int index);
		object ToUserData(int index);
		object ToObject(int index);

		void NewTable();
		void CreateTable(int narray, int nrec);
		void GetField(int index, string key);
		void SetField(int index, string key);
		void GetTable(int index);
		void SetTable(int index);
		void RawGet(int index);
		void RawSet(int index);
		void RawGetI(int index, int n);
		void RawSetI(int index, int n);
		int RawLen(int index);
		bool Next(int index);
		void GetGlobal(string name);
		void SetGlobal(string name);
		bool GetMetaTable(int index);
		void SetMetaTable(int index);
		string GetUpvalue(int funcIndex, int n);
		string SetUpvalue(int funcIndex, int n);

		void Call(int numArgs, int numResults);
		ThreadStatus PCall(int numArgs, int numResults, int errFunc);
		ThreadStatus PCallK(int numArgs, int numResults, int errFunc, int context, CSharpFunctionDelegate continueFunc);
		int Error();
		ThreadStatus Load(ILoadInfo loadinfo, string name, string mode);

		bool GetStack(int level, LuaDebug ar);
	}

	public interface ILuaAuxLib
	{
		void L_OpenLibs();
		void L_RequireF(string moduleName, CSharpFunctionDelegate openFunc, bool global);
		void L_NewLib(NameFuncPair[] define);
		int L_Ref(int t);
		void L_Unref(int t, int reference);
		bool L_GetSubTable(int index, string fname);
		int L_Len(int index);
		string L_ToString(int index);
		string L_CheckString(int narg);
		int L_OptInt(int narg, int def);
		int L_Error(string fmt, params object[] args);
		ThreadStatus L_LoadString(string s);
		ThreadStatus L_LoadFile(string filename);
		ThreadStatus L_DoFile(string filename);
	}

	public interface ILuaState : ILuaAPI, ILuaAuxLib
	{
	}

	public static class LuaAPI
	{
		public static ILuaState NewState()
		{
			return LuaState.NewMainState();
		}
	}
}
