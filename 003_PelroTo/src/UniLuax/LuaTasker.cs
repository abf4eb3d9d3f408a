/*
 * Hosts Lua scripts as coroutines of one shared Lua state per context and drives them
 * cooperatively from the game loop. Initialize builds the state and installs the LuaThread library
 * and the yield, sleep, atexit and exit globals. RunFile or RunString then loads a chunk onto a
 * new coroutine, runs its top level, looks up an entry function and resumes it until its first
 * yield. Each later call to Run, or LuaThreadBank.RunScript for banked scripts, ticks every live
 * coroutine: frame and millisecond waits count down, and a coroutine whose waits have run out is
 * resumed. A coroutine that finishes, fails or asks to exit runs its atexit functions and is
 * destroyed, which releases its registry references and its entry in a static map from ILuaState
 * to LuaThread that the Lua-callable functions use to find their thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniLua;
using UniLua.Tools;

namespace UniLuax
{
	//
	//  _doc_comment_:
	//	封装了Lua脚本的运行环境。
	//	可以运行Lua脚本文件（或字符串）。
	//	使用Yield的话会停止当前Lua脚本的执行。直到通过调用 LuaTasker.Run 方法来继续执行。
	//	控制Lua脚本的执行和停止，通过Run或者Close方法。
	//		Run ，执行Lua脚本。
	//		Close，停止执行Lua脚本。同时要释放掉相关资源。
	
	public static class LuaTasker
	{
		//	name alias for require a lua module, used by require this file:  require <LIB_NAME>
		public const string LIB_NAME = "LuaThread";
		/// <summary>
		/// Name of the function InternalRun looks up after the top-level chunk has run when no
		/// entry is passed; that function is resumed as the coroutine body.
		/// </summary>
		public const string ENTRY_NAME = "main";
		/// <summary>
		/// Global names under which RegisterGlobalApi installs the atexit, yield, sleep and exit
		/// functions; sleep maps to the millisecond wait, not the frame wait.
		/// </summary>
		public const string API_ATEXIT = "atexit";
		public const string API_YIELD = "yield";
		public const string API_SLEEP = "sleep";
		public const string API_EXIT = "exit";
		/// <summary>
		/// Key, inside each thread's registry-held method table, of the array of atexit functions;
		/// DoExitCall reads it from the last entry back to the first.
		/// </summary>
		public const string ATEXIT_CALL_LIST_NAME = "__atexit_call_list__";
		/// <summary>
		/// The context created by a parameterless Initialize; MakeCurrent(null) and
		/// Uninitialize(null) fall back to it.
		/// </summary>
		static LuaTasker.LuaContext _DefaultContext = null;
		/// <summary>
		/// Context that the static entry points work on; most of them dereference it without a null
		/// check, so Initialize or MakeCurrent must come first.
		/// </summary>
		static LuaTasker.LuaContext _CurrentContext = null;

		/// <summary>
		/// One Lua state with its bankless coroutines and its queue of scripts to start; Close
		/// releases everything bound to the state together.
		/// </summary>
		public class LuaContext
		{
			/// <summary>
			/// Shared by all contexts: maps each coroutine's ILuaState to its LuaThread, so C#
			/// functions called from Lua, which only receive the state, can find their thread.
			/// </summary>
			static Dictionary<ILuaState, LuaThread> allocated = new Dictionary<ILuaState, LuaThread>();
			internal string name = string.Empty;
			internal ILuaState mainThread;
			/// <summary>
			/// Set only while Internal_Run is ticking a thread and reset to null in its finally
			/// block.
			/// </summary>
			internal LuaThread currentThread;
			/// <summary>
			/// Coroutines started without a bank; LuaTasker.Run ticks them and removes those whose
			/// registry reference has been released.
			/// </summary>
			internal List<LuaThread> children = new List<LuaThread>();
			/// <summary>
			/// Scripts queued by PostRunFile/PostRunSource; LuaTasker.Run starts them after ticking
			/// the children.
			/// </summary>
			internal List<PostRunInfo> postRunInfo = new List<PostRunInfo>();
			internal LuaTinker.Context tinker;

			/// <summary>
			/// A second registration for the same state logs an error but still replaces the
			/// earlier thread.
			/// </summary>
			internal static void RegisterThread(ILuaState L, LuaThread thread)
			{
				LuaThread t = null;
				if (allocated.TryGetValue(L, out t) && t != null)
				{
					ULDebug.LogError("RegisterThread:There is ready a LuaThread");
				}
				allocated[L] = thread;
			}
			/// <summary>
			/// Returns whether the map held the state; when it did not, the caller's reference is
			/// set to null, otherwise it is left as is.
			/// </summary>
			internal static bool UnregisterThread(ref ILuaState L)
			{
				LuaThread t = null;
				if (allocated.TryGetValue(L, out t))
				{
					return allocated.Remove(L);
				}
				L = null;
				return false;
			}
			/// <summary>
			/// Returns null for a state that was never registered or has been destroyed, such as
			/// the main thread.
			/// </summary>
			public static LuaThread Lookup(ILuaState L)
			{
				LuaThread t = null;
				if (allocated.TryGetValue(L, out t))
				{
					return t;
				}
				return null;
			}
			public ILuaState GetMainThread()
			{
				return mainThread;
			}
			public void PostRunSource(string source, LuaThreadBank bank, EnvType envType)
			{
				postRunInfo.Add(PostRunInfo.CreateRunSourceInfo(source, bank, envType));
			}
			/// <summary>
			/// The id is generated now so the caller can find the script later; Run passes it on to
			/// RunFile, and LuaThread keeps any positive id it is given.
			/// </summary>
			public int PostRunFile(string filePath, LuaThreadBank bank, EnvType envType)
			{
				PostRunInfo info = PostRunInfo.CreateRunFileInfo(filePath, bank, envType);
				postRunInfo.Add(info);
				return info.threadId;
			}
			/// <summary>
			/// Closes each bankless coroutine, drops queued scripts and closes the tinker context
			/// on the main state. Threads held only by a LuaThreadBank are not in children and are
			/// not closed here.
			/// </summary>
			public void Close()
			{
				if (children.Count > 0)
				{
					for (int i = 0; i < children.Count; i++)
					{
						LuaThread p = children[i];
						if (p.Close() != LuaTasker.ResultCode.OK)
						{
							LogFile.Instance.LogError("CloseAll : Close failed!\n");
						}
					}
					children.Clear();
				}
				postRunInfo.Clear();
				if (mainThread != null)
				{
					tinker.Close(mainThread);
				}
				mainThread = null;
				currentThread = null;
				tinker = null;
			}
		}
		/// <summary>
		/// A queued start request; Run treats it as a file when fileName is non-empty and as source
		/// code otherwise.
		/// </summary>
		internal class PostRunInfo
		{
			internal LuaTasker.LuaThreadBank bank = null;
			internal int threadId = 0;
			internal string fileName = string.Empty;
			internal string sourceCode = string.Empty;
			internal EnvType envType = EnvType.Default;

			public PostRunInfo()
			{

			}
			public static PostRunInfo CreateRunFileInfo(string fileName, LuaTasker.LuaThreadBank bank, EnvType envType)
			{
				return new PostRunInfo()
				{
					fileName = fileName,
					bank = bank,
					envType = envType,
					threadId = LuaTasker.LuaThread.GenId()
				};
			}
			public static PostRunInfo CreateRunSourceInfo(string source, LuaTasker.LuaThreadBank bank, EnvType envType)
			{
				return new PostRunInfo()
				{
					sourceCode = source,
					bank = bank,
					envType = envType,
					threadId = LuaTasker.LuaThread.GenId()
				};
			}
		}
		/// <summary>
		/// Returns the first thread of the bank that is still alive and was loaded from exactly
		/// this resolved file name; null for a null bank or no match.
		/// </summary>
		public static LuaTasker.LuaThread FindWithSourceName(LuaTasker.LuaThreadBank bank, string sourceName)
		{
			if (bank != null)
			{
				for (int i = 0; i < bank.scripts.Count; i++)
				{
					LuaTasker.LuaThread t = bank.scripts[i];
					if (t.handle != null && t.GetSourceFileName().Equals(sourceName))
					{
						return t;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Maps live, not exiting, file-loaded threads to their file names, and returns null rather
		/// than an empty dictionary when nothing matches.
		/// </summary>
		public static Dictionary<LuaTasker.LuaThread, string> EnumerateSource(LuaTasker.LuaThreadBank bank)
		{
			Dictionary<LuaTasker.LuaThread, string> retValue = null;
			if (bank != null)
			{
				for (int i = 0; i < bank.scripts.Count; i++)
				{
					LuaTasker.LuaThread t = bank.scripts[i];
					if (t.handle != null && !t.wantExit && t.GetSourceFileName().Length > 0)
					{
						if (retValue == null)
						{
							retValue = new Dictionary<LuaTasker.LuaThread, string>();
						}
						retValue.Add(t, t.GetSourceFileName());
					}
				}
			}
			return retValue;
		}

		/// <summary>
		/// One scheduler tick for the current context; timeMS is the time since the previous tick
		/// and is subtracted from millisecond waits.
		/// </summary>
		public static LuaTasker.ResultCode Run(int timeMS)
		{
			var children = _CurrentContext.children;
			var count = children.Count;
			int i = 0;
			// Manual index so destroyed threads can be removed in place: after a removal i stays
			// put and the next thread slides into slot i.
			while (i < count)
			{
				var t = children[i];
				t.Internal_Run(timeMS);
				// Internal_Run sets luaStateRef to LUA_NOREF when it destroys the coroutine.
				if (t.luaStateRef == LuaConst.LUA_NOREF)
				{
					children.RemoveAt(i);
					count--;
				}
				else
				{
					i++;
				}
			}
			// The count is taken before anything starts, so requests queued by scripts started in
			// this loop wait for the next tick, while requests queued by children during the tick
			// above run now.
			int infoCnt = _CurrentContext.postRunInfo.Count;
			if (infoCnt > 0)
			{
				for (i = 0; i < infoCnt; i++)
				{
					var info = _CurrentContext.postRunInfo[i];
					if (!string.IsNullOrEmpty(info.fileName))
					{
						// threadId carries the id made at queue time, so the new coroutine gets
						// the id PostRunFile returned.
						if (RunFile(info.fileName, ref info.threadId, null, null, info.bank, info.envType, null, null, LuaTinker.ReportCompileError, LuaTinker.ReportRunTimeError) != ResultCode.OK)
						{
							ULDebug.Log(string.Format("RunFile failed: {0}\n", info.fileName));
						}
					}
					else if (!string.IsNullOrEmpty(info.sourceCode))
					{
						if (RunString(info.sourceCode, ref info.threadId, null, null, info.bank, info.envType, null, null, LuaTinker.ReportCompileError, LuaTinker.ReportRunTimeError) != ResultCode.OK)
						{
							ULDebug.Log(string.Format("RunSource failed: {0}\n", info.fileName));
						}
					}
				}
				// Removes only the requests handled here, keeping any appended during the loop.
				_CurrentContext.postRunInfo.RemoveRange(0, infoCnt);
			}
			return LuaTasker.ResultCode.OK;
		}
		public static LuaTasker.LuaThread GetCurrentRunningScript()
		{
			return _CurrentContext.currentThread;
		}
		/// <summary>
		/// Stores the delegate as a global of the shared main state, so scripts reach it through
		/// the globals.
		/// </summary>
		public static void RegisterCSharpFunction(string methodName, CSharpFunctionDelegate method)
		{
			_CurrentContext.mainThread.PushCSharpFunction(method);
			_CurrentContext.mainThread.SetGlobal(methodName);
		}
		public delegate bool SourceLoaderFunc(LuaTasker.LuaThread thread, String loaderArg);
		public delegate bool RawSourceLoaderFunc(ILuaState L, string loaderArg);
		/// <summary>
		/// CompileError is returned when the loader fails; Failed covers the other refusals and
		/// runtime errors.
		/// </summary>
		public enum ResultCode
		{
			OK = 0,
			CompileError,
			Failed
		}

		/// <summary>
		/// A Lua coroutine of the context's main state plus its scheduling state; it stays alive
		/// while stateRef anchors it in the registry and is torn down by Destroy.
		/// </summary>
		public class LuaThread
		{
			/// <summary>
			/// Registry reference that keeps the coroutine object from being collected; LUA_NOREF
			/// marks a destroyed thread.
			/// </summary>
			int stateRef = LuaConst.LUA_NOREF;
			/// <summary>
			/// Registry reference to a per-thread table of named callbacks and the atexit list,
			/// created on first use.
			/// </summary>
			int localMethodsRef = LuaConst.LUA_NOREF;
			/// <summary>
			/// Shared counter, pre-incremented, so the first generated id is 1 and 0 is never
			/// generated.
			/// </summary>
			static int idGen = 0;
			int id;
			LuaThreadBank bank;
			LuaContext ctx;
			ILuaState self;
			object bindedUserData;
			/// <summary>
			/// Frames still to skip before the next resume; checked before waitTime.
			/// </summary>
			int waitFrame;
			/// <summary>
			/// Milliseconds still to wait; reaches zero or below as each tick's timeMS is
			/// subtracted.
			/// </summary>
			int waitTime;
			/// <summary>
			/// Milliseconds summed over every tick that reached this thread while it was alive.
			/// </summary>
			int runTime;
			int exitCode = 0;
			/// <summary>
			/// Set by Destroy and by the Lua exit/Terminate functions; once set, the next tick
			/// destroys instead of resuming.
			/// </summary>
			bool exit;
			/// <summary>
			/// Makes DoExitCall run the atexit list at most once.
			/// </summary>
			bool exitCallDone = false;
			EnvType envType = EnvType.Default;
			string sourceFile = string.Empty;
			string sourceCode = string.Empty;
			string commandLine = string.Empty;
			Dictionary<string, object> tls;
			/// <summary>
			/// One-shot action run by _CoContinueFunc when the coroutine comes back from a yield.
			/// </summary>
			System.Action continueAction = null;

			public int threadId { get { return id; } }

			public static int GenId()
			{
				return ++idGen;
			}
			public int GetExitCode()
			{
				return exitCode;
			}
			/// <summary>
			/// Cancels any pending frame or time wait, so the next tick resumes the coroutine.
			/// </summary>
			public void Reset()
			{
				waitFrame = 0; waitTime = 0;
			}
			public bool TlsSetValue(string name, object value)
			{
				if (tls == null)
					tls = new Dictionary<string, object>();
				tls[name] = value;
				return true;
			}
			public object TlsGetValue(string name)
			{
				if (tls == null)
					return null;
				object v = null;
				tls.TryGetValue(name, out v);
				return v;
			}
			public string GetSourceFileName()
			{
				return sourceFile;
			}
			public void SetEnvType(EnvType envType)
			{
				this.envType = envType;
			}
			public EnvType GetEnvType()
			{
				return this.envType;
			}
			public void SetSourceFileName(string fileName)
			{
				sourceFile = fileName;
			}
			/// <summary>
			/// Keeps only the first source passed, and only for threads that were not loaded from a
			/// file.
			/// </summary>
			public void StoreSourceCode(string source)
			{
				if (string.IsNullOrEmpty(sourceFile) && string.IsNullOrEmpty(sourceCode))
				{
					sourceCode = source;
				}
			}
			public void SetContinueAction(System.Action action)
			{
				this.continueAction = action;
			}
			/// <summary>
			/// Continuation passed to YieldK; when the coroutine is resumed, _CoContinueFunc
			/// destroys an exiting thread or runs its continue action.
			/// </summary>
			public static CSharpFunctionDelegate CoContinueFunc_Empty = CoContinueFunc_Empty_;
			public static CSharpFunctionDelegate CoContinueFunc = _CoContinueFunc;
			public string GetSourceCode()
			{
				return sourceCode;
			}
			public string GetCommandLine()
			{
				return commandLine;
			}
		
			/// <summary>
			/// An id of zero or less gets a fresh one from GenId.
			/// </summary>
			LuaThread(int _id)
			{
				if (_id <= 0)
				{
					_id = GenId();
				}
				this.id = _id;
			}

			public bool wantExit
			{
				get
				{
					return this.exit;
				}
			}
			public object userData
			{
				get
				{
					return this.bindedUserData;
				}
				set
				{
					this.bindedUserData = value;
				}
			}
			public int luaStateRef
			{
				get
				{
					return this.stateRef;
				}
				set
				{
					this.stateRef = value;
				}
			}
			public int GetRunTime()
			{
				return runTime;
			}
			public ILuaState handle
			{
				get 
				{
					return this.self;
				}
			}
			public LuaThreadBank ownerBank
			{
				get 
				{
					return this.bank;
				}
			}
			public LuaContext GetContext()
			{
				return this.ctx;
			}
			/// <summary>
			/// NewThread pushes the new coroutine on the main thread's stack and L_Ref pops it into
			/// the registry, which keeps it alive until Destroy releases the reference. Returns
			/// null if the coroutine could not be made.
			/// </summary>
			public static LuaThread CreateThread(LuaTasker.LuaContext ctx, int threadId)
			{
				ILuaState L = ctx.mainThread.NewThread();
				if (L == null)
				{
					return null;
				}
				LuaTasker.LuaThread t = new LuaThread(threadId);
				LuaTasker.LuaContext.RegisterThread(L, t);
				t.self = L;
				t.ctx = ctx;
				t.stateRef = ctx.mainThread.L_Ref(LuaConst.LUA_REGISTRYINDEX);
				return t;
			}
			/// <summary>
			/// If Destroy left the thread alive because DoExitCall had to resume a yielded
			/// coroutine first, one tick with zero time follows; with exit set, that tick destroys
			/// it. Always returns OK.
			/// </summary>
			public LuaTasker.ResultCode Close()
			{
				if (this.self != null)
				{
					LuaTasker.LuaContext ctx = this.ctx;
					ILuaState L = ctx.mainThread;
					if (ctx == null || L == null)
					{
						return LuaTasker.ResultCode.OK;
					}
					this.Destroy();
					if (this.self != null)
					{
						this.Internal_Run(0);
					}
				}
				return LuaTasker.ResultCode.OK;
			}
			/// <summary>
			/// Refuses a thread already marked to exit; otherwise performs one scheduler tick on
			/// it.
			/// </summary>
			public LuaTasker.ResultCode Run(int timeMS)
			{
				if (this.exit)
				{
					return LuaTasker.ResultCode.Failed;
				}
				this.Internal_Run(timeMS);
				return LuaTasker.ResultCode.OK;
			}
			/// <summary>
			/// Resumes a yielded coroutine at once, outside the tick, and by default cancels
			/// pending waits. A coroutine that finishes is destroyed and OK is returned; an error
			/// status or a thread that is not yielded gives Failed.
			/// </summary>
			public LuaTasker.ResultCode Resume(bool resetWaitCounter = true)
			{
				if (self == null)
				{
					return LuaTasker.ResultCode.Failed;
				}
				if (self.Status == ThreadStatus.LUA_YIELD)
				{
					if (resetWaitCounter)
					{
						waitFrame = 0;
						waitTime = 0;
					}
					self.Resume(self, 0);
					if (self.Status == ThreadStatus.LUA_OK)
					{
						Destroy();
					}
					else if (self.Status != ThreadStatus.LUA_YIELD)
					{
						return LuaTasker.ResultCode.Failed;
					}
					return LuaTasker.ResultCode.OK;
				}
				return LuaTasker.ResultCode.Failed;
			}
			/// <summary>
			/// True only while the coroutine exists and is not suspended, which is also the status
			/// of one that has finished its body but not yet been destroyed.
			/// </summary>
			public bool IsValid()
			{
				return self != null && self.Status == ThreadStatus.LUA_OK;
			}
			/// <summary>
			/// Treats a destroyed thread, one marked to exit, and one with status LUA_OK (not
			/// suspended in a yield) as dead.
			/// </summary>
			public bool IsDead()
			{
				return self == null || this.exit || (self != null && self.Status == ThreadStatus.LUA_OK);
			}
			public bool IsYield()
			{
				return self != null && self.Status == ThreadStatus.LUA_YIELD;
			}
			/// <summary>
			/// Marks exit, runs the atexit list, releases both registry references and unregisters
			/// the state. Calling it on a destroyed thread does nothing.
			/// </summary>
			internal void Destroy()
			{
				if (self == null || this.luaStateRef == LuaConst.LUA_NOREF)
				{
					return;
				}
				exit = true;
				do
				{
					if (self != null && localMethodsRef != LuaConst.LUA_NOREF)
					{
						// DoExitCall returns false after resuming a still-yielded coroutine one
						// step; Destroy then stops, and a later tick or Close must call it again
						// before anything is released.
						if (!DoExitCall())
						{
							return;
						}
						self.L_Unref(LuaConst.LUA_REGISTRYINDEX, localMethodsRef);
						localMethodsRef = LuaConst.LUA_NOREF;
					}
				} while (false);
				self.L_Unref(LuaConst.LUA_REGISTRYINDEX, this.luaStateRef);
				this.luaStateRef = LuaConst.LUA_NOREF;
				LuaContext.UnregisterThread(ref self);
				self = null;
				tls = null;
				waitTime = 0;
				waitFrame = 0;
				// With id reset to 0, Find and GetThread no longer match this thread by its old
				// id.
				id = 0;
			}
			internal void AttachToBank(LuaThreadBank bank)
			{
				this.bank = bank;
			}
			/// <summary>
			/// True when the state has a non-empty stack and an active call at level 0, that is,
			/// the coroutine is in the middle of a call rather than idle between resumes.
			/// </summary>
			public static bool IsThreadRunable(ILuaState L)
			{
				if (L.Status == ThreadStatus.LUA_OK && L.GetTop() > 0)
				{
					LuaDebug dbg = new LuaDebug();
					if (L.GetStack(0, dbg))
					{
						return true;		//	进行中
					}
				}
				return false;	//	未运行
			}
			/// <summary>
			/// Runs the atexit functions once, last registered first, each in a protected call with
			/// ReportRunTimeError as handler. Returns false without running them when the coroutine
			/// is yielded and has a method table: it is resumed one step so its body can reach its
			/// end or another yield.
			/// </summary>
			internal bool DoExitCall()
			{
				if (!this.exitCallDone)
				{
					if (localMethodsRef != LuaConst.LUA_NOREF && self != null && self.Status == ThreadStatus.LUA_YIELD)
					{
						self.Resume(self, 0);
						return false;
					}
					exitCallDone = true;

					if (localMethodsRef != LuaConst.LUA_NOREF)
					{
						int top = self.GetTop();
						ILuaState L = self;
						try
						{
							L.RawGetI(LuaConst.LUA_REGISTRYINDEX, localMethodsRef);
							if (L.IsTable(-1))
							{
								L.GetField(-1, ATEXIT_CALL_LIST_NAME);
								if (L.IsTable(-1))
								{
									int n = L.RawLen(-1);
									L.PushCSharpClosure(LuaTinker.ReportRunTimeError, 0);
									int err = L.GetTop();
									// With three registered functions the loop calls entries 3, 2,
									// 1; -2 is the list because the error handler sits on top of
									// it.
									for (int i = n; i >= 1; i--)
									{
										L.RawGetI(-2, i);
										if (L.IsFunction(-1))
										{
											L.PCall(0, 0, err);
										}
										else{
											// Entries that are not functions are popped and
											// skipped.
											L.Pop(1);
										}
									}
								}
							}
						}catch(System.Exception e)
						{
							Debug.LogException(e);
						}finally
						{
							// Restores the stack even if a call threw, dropping the method table,
							// list and handler.
							L.SetTop(top);
						}
						LogFile.Instance.Log("Exit code: {0}", this.exitCode);
					}
					// When called from inside the running coroutine, as LuaTerminate does, the
					// coroutine is yielded with CoContinueFunc as continuation.
					if (self != null && LuaThread.IsThreadRunable(self))
					{
						self.YieldK(0, 0, LuaThread.CoContinueFunc);
					}
				}
				return true;
			}
			/// <summary>
			/// One tick. When both waits have run out, or exit is set, the coroutine is resumed or
			/// destroyed; else waitFrame drops by one; else waitTime drops by timeMS. Example:
			/// after sleep(100) with 33 ms ticks, waitTime goes 67, 34, 1, -32 and the fifth tick
			/// resumes; WaitFrame(2) resumes on the third tick.
			/// </summary>
			internal void Internal_Run(int timeMS)
			{
				if (this.stateRef != LuaConst.LUA_NOREF)
				{
					try
					{
						ctx.currentThread = this;
						if (this.exit || (this.waitTime <= 0 && this.waitFrame <= 0))
						{
							// A coroutine not suspended in a yield has finished or failed, so it
							// is marked to exit instead of being resumed.
							if (self.Status != ThreadStatus.LUA_YIELD)
							{
								exit = true;
							}
							if (exit || ThreadStatus.LUA_YIELD != self.Resume(self, 0))
							{
								//	协程结束
								Destroy();
							}
						}
						else if (this.waitFrame > 0)
						{
							this.waitFrame--;
						}
						else if (this.waitTime > 0)
						{
							this.waitTime -= timeMS;
						}
						// Counted on every tick that reaches this thread, including waiting ticks
						// and the one that destroys it.
						this.runTime += timeMS;
					}
					finally
					{
						// Cleared in finally so an exception from Resume does not leave a stale
						// current thread.
						ctx.currentThread = null;
					}
				}
			}
			/// <summary>
			/// Creates the per-thread table lazily and anchors it in the registry, which all
			/// coroutines of the state share.
			/// </summary>
			internal void FetchLocalMethodTable()
			{
				if (self != null && this.localMethodsRef == LuaConst.LUA_NOREF)
				{
					self.NewTable();
					localMethodsRef = self.L_Ref(LuaConst.LUA_REGISTRYINDEX);
				}
			}
			internal static int CoContinueFunc_Empty_(ILuaState L)
			{
				return 0;
			}
			/// <summary>
			/// Looks the coroutine up by its state; an exiting thread is destroyed, otherwise the
			/// pending continue action runs once.
			/// </summary>
			internal static int _CoContinueFunc(ILuaState L)
			{
				int status = 0;
				L.GetContext(out status);
				LuaThread t = LuaContext.Lookup(L);
				if (t.exit)
				{
					t.Destroy();
				}
				else if (t.continueAction != null)
				{
					System.Action action = t.continueAction;
					t.continueAction = null;//	可能会在回调中重新设置。
					action();
				}
				return 0;
			}

			

			//	协程的一堆方法，实际上是对用户提供的方法，包括：沉睡、获取运行时间、退出等。
			internal static int LuaWaitFrame(ILuaState L)
			{
				// Acts only when called from the thread's own coroutine with a number argument:
				// the count is truncated to int, added to any pending wait, and the coroutine
				// yields. Otherwise it returns nothing and does not yield.
				LuaThread t = LuaContext.Lookup(L);
				if (t != null && t.self == L && L.Type(1) == LuaType.LUA_TNUMBER)
				{
					int frameCnt = (int)L.ToNumber(1);
					t.waitFrame += frameCnt;
					return L.YieldK(0, 0, LuaThread.CoContinueFunc);
				}
				return 0;
			}
			/// <summary>
			/// Yields unconditionally; the next tick with no pending wait resumes it.
			/// </summary>
			internal static int LuaYield(ILuaState L)
			{
				return L.YieldK(0, 0, LuaThread.CoContinueFunc);
			}
			/// <summary>
			/// Same rules as LuaWaitFrame, but the value is in milliseconds and is counted down by
			/// each tick's timeMS.
			/// </summary>
			internal static int LuaWaitTime(ILuaState L)
			{
				LuaThread t = LuaContext.Lookup(L);
				if (t != null && t.self == L && L.Type(1) == LuaType.LUA_TNUMBER)
				{
					int time = (int)L.ToNumber(1);
					t.waitTime += time;
					return L.YieldK(0, 0, LuaThread.CoContinueFunc);
				}
				return 0;
			}
			/// <summary>
			/// Returns no value when called from a state with no LuaThread, such as the main
			/// thread.
			/// </summary>
			internal static int LuaGetRunTime(ILuaState L)
			{
				LuaThread t = LuaContext.Lookup(L);
				if (t != null)
				{
					L.PushInteger(t.runTime);
					return 1;
				}
				return 0;
			}
			/// <summary>
			/// Unity's last frame time in milliseconds, truncated; not tied to any script.
			/// </summary>
			internal static int LuaGetElapsedTime(ILuaState L)
			{
				L.PushInteger((int)(UnityEngine.Time.deltaTime * 1000));
				return 1;
			}
			/// <summary>
			/// Real time since startup in milliseconds, truncated to int.
			/// </summary>
			internal static int LuaGetTime(ILuaState L)
			{
				L.PushInteger((int)(UnityEngine.Time.realtimeSinceStartup * 1000));
				return 1;
			}
			/// <summary>
			/// Pushes nil for a missing name; returns no value when the first argument is not a
			/// string or there is no thread.
			/// </summary>
			internal static int LuaTlsGetValue(ILuaState L)
			{
				LuaThread t = LuaContext.Lookup(L);
				if (t != null && L.IsString(1))
				{
					string name = L.ToString(1);
					object v = t.TlsGetValue(name);
					if (v != null)
					{
						LuaTinker.PushObject(L, v);
					}
					else
					{
						L.PushNil();
					}
					return 1;
				}
				return 0;
			}
			/// <summary>
			/// A value that reads as null is ignored, so assigning nil leaves an earlier value in
			/// place instead of removing it.
			/// </summary>
			internal static int LuaTlsSetValue(ILuaState L)
			{
				LuaThread t = LuaContext.Lookup(L);
				if (t != null && L.IsString(1))
				{
					string name = L.ToString(1);
					object v = LuaTinker.ReadObjectAsLuaType(L, 2);
					if (v != null)
					{
						t.TlsSetValue(name, v);
					}
				}
				return 0;
			}
			/// <summary>
			/// Stores argument 2 under key argument 1 in the thread's method table with a raw set,
			/// so a nil value removes the key; InvokeCallback later calls it by name.
			/// </summary>
			internal static int LuaRegisterCallback(ILuaState L)
			{
				LuaThread t = LuaContext.Lookup(L);
				if (t != null)
				{
					t.FetchLocalMethodTable();
					L.RawGetI(LuaConst.LUA_REGISTRYINDEX, t.localMethodsRef);
					if (L.IsTable(-1))
					{
						L.PushValue(1);//	key
						L.PushValue(2); //	value
						L.RawSet(-3);//	t[key] = value; pop key and value
						L.Pop(1);	//	pop t
					}
				}
				return 0;
			}
			/// <summary>
			/// Appends the argument to the thread's atexit list, creating the list on first use;
			/// values that are not functions are stored but skipped when the list runs.
			/// </summary>
			internal static int LuaAtExit(ILuaState L)
			{
				LuaThread t = LuaContext.Lookup(L);
				if (t != null)
				{
					t.FetchLocalMethodTable();
					L.RawGetI(LuaConst.LUA_REGISTRYINDEX, t.localMethodsRef);
					if (L.IsTable(-1))
					{
						L.L_GetSubTable(-1, ATEXIT_CALL_LIST_NAME);	//	atexit 注册的方法都将存储在这里面, 整体上是一个 Stack 层叠结构，只能 append 和 remove.
						int n = L.RawLen(-1);
						L.PushValue(1);	//	key is an integer, 1 based.
						L.RawSetI(-2, n + 1);
						// Pops the list and the method table, leaving the stack as it was.
						L.Pop(2);
					}
				}
				return 0;
			}
			/// <summary>
			/// Calls the callback named by argument 1 with the remaining arguments and returns
			/// true, or false when there is no thread or method table, no such function, or the
			/// call fails. Example: InvokeCallback("onHit", 5, "x") gives argCnt 2 and copies stack
			/// slots 2 and 3 above the function.
			/// </summary>
			internal static int LuaInvokeCallback(ILuaState L)
			{
				LuaThread t = LuaContext.Lookup(L);
				if (t != null && t.localMethodsRef != LuaConst.LUA_NOREF && L.IsString(1))
				{
					int argCnt = L.GetTop() - 1;
					string key = L.ToString(1);
					//	note: 设置 ERROR 处理函数在 methodRef 可能为 nil 之前，
					//	如果遇到错误再 PCall, 会导致报错信息里面没有记录脚本行号的信息。
					//	搞不清楚为啥会这样。
					//	先把错误处理函数设置上是没问题的，应该。
					t.self.PushCSharpClosure(LuaTinker.ReportRunTimeError, 0);
					int err = t.self.GetTop();

					L.RawGetI(LuaConst.LUA_REGISTRYINDEX, t.localMethodsRef);
					if (L.IsTable(-1))
					{
						L.GetField(-1, key);
						if (L.IsFunction(-1))
						{
							int i = 2;
							for (int n = i + argCnt; i < n; i++)
							{
								L.PushValue(i);
							}
							// The call gets CoContinueFunc as continuation, so a callback that
							// yields comes back through the same path as the other waits; its
							// results are discarded.
							if (t.self.Status == ThreadStatus.LUA_OK && t.self.PCallK(argCnt, 0, err, 0, LuaThread.CoContinueFunc) == ThreadStatus.LUA_OK)
							{
								ThreadStatus status = t.self.Status;
								if (ThreadStatus.LUA_YIELD == status || ThreadStatus.LUA_OK == status)
								{
									L.PushBoolean(true);
									return 1;
								}
							}
						}
					}
				}
				L.PushBoolean(false);
				return 1;
			}
			/// <summary>
			/// Marks the thread to exit, keeps an optional numeric exit code, runs the atexit list
			/// and yields; the next tick sees exit and destroys the thread without resuming it.
			/// </summary>
			internal static int LuaTerminate(ILuaState L)
			{
				LuaThread t = LuaContext.Lookup(L);
				if (t != null)
				{
					t.exit = true;
					if (L.Type(1) == LuaType.LUA_TNUMBER)
					{
						t.exitCode = L.ToInteger(1);
					}
					t.DoExitCall();
					return L.YieldK(0, 0, LuaThread.CoContinueFunc);
				}
				return 0;
			}
			/// <summary>
			/// Queues a file start that inherits this thread's bank and env type; LuaTasker.Run
			/// starts it after ticking the children.
			/// </summary>
			internal static int LuaPostRunFile(ILuaState L)
			{
				LuaThread t = LuaContext.Lookup(L);
				if (t != null && L.IsString(1))
				{
					string file = L.ToString(1);
					if (file != null)
					{
						t.ctx.postRunInfo.Add(PostRunInfo.CreateRunFileInfo(file, t.bank, t.envType));
					}
				}
				return 0;
			}
			internal static int LuaPostRunSource(ILuaState L)
			{
				LuaThread t = LuaContext.Lookup(L);
				if (t != null && L.IsString(1))
				{
					string file = L.ToString(1);
					if (file != null)
					{
						t.ctx.postRunInfo.Add(PostRunInfo.CreateRunSourceInfo(file, t.bank, t.envType));
					}
				}
				return 0;
			}
			/// <summary>
			/// Pushes the resolved file name, which is empty for scripts run from a string.
			/// </summary>
			internal static int LuaGetSourceFile(ILuaState L)
			{
				LuaThread t = LuaContext.Lookup(L);
				if (t != null)
				{
					L.PushString(t.GetSourceFileName());
					return 1;
				}
				return 0;
			}

			//	用于 require 这个模块
			internal static void RegisterGlobalApi(ILuaState L)
			{
                LogFile.Instance.Log("LuaThread.RegisterGlobalApi");
				// Only these four functions become globals; the others are reached through the
				// LuaThread library table.
				L.PushCSharpFunction(LuaYield);
				L.SetGlobal(LuaTasker.API_YIELD);
				L.PushCSharpFunction(LuaWaitTime);
				L.SetGlobal(LuaTasker.API_SLEEP);
				L.PushCSharpFunction(LuaAtExit);
				L.SetGlobal(LuaTasker.API_ATEXIT);
				L.PushCSharpFunction(LuaTerminate);
				L.SetGlobal(LuaTasker.API_EXIT);
			}
			/// <summary>
			/// Library opener for L_RequireF; builds the function table and returns it as the
			/// module value.
			/// </summary>
			internal static int OpenLib(ILuaState L)
			{
				NameFuncPair[] funcs = new NameFuncPair[]{
					new NameFuncPair("GetElapsedTime", LuaTasker.LuaThread.LuaGetElapsedTime),
					new NameFuncPair("TlsGetValue", LuaTasker.LuaThread.LuaTlsGetValue),
					new NameFuncPair("TlsSetValue", LuaTasker.LuaThread.LuaTlsSetValue),
					new NameFuncPair("GetRunTime", LuaTasker.LuaThread.LuaGetRunTime),
					new NameFuncPair("GetSourceFile", LuaTasker.LuaThread.LuaGetSourceFile),
					new NameFuncPair("GetTime", LuaTasker.LuaThread.LuaGetTime),
					new NameFuncPair("InvokeCallback", LuaTasker.LuaThread.LuaInvokeCallback),
					new NameFuncPair("RegisterCallback", LuaTasker.LuaThread.LuaRegisterCallback),
					new NameFuncPair("PostRunFile", LuaTasker.LuaThread.LuaPostRunFile),
					new NameFuncPair("PostRunSource", LuaTasker.LuaThread.LuaPostRunSource),
					new NameFuncPair("Terminate", LuaTasker.LuaThread.LuaTerminate),
					new NameFuncPair("WaitFrame", LuaTasker.LuaThread.LuaWaitFrame),
					new NameFuncPair("WaitTime", LuaTasker.LuaThread.LuaWaitTime),
					new NameFuncPair("AtExit", LuaTasker.LuaThread.LuaAtExit)
				};
				L.L_NewLib(funcs);
				return 1;
			}
		}
		//	 当新启动一个脚本的时候，需要指定一个脚本资源限制器，否则可能会导致CPU被占满。
		//	如果单纯的作为类库来使用，则不需要脚本资源限制器。
		public class LuaThreadBank
		{
			/// <summary>
			/// Threads of this bank; null until the first AddThread and again after Close. They are
			/// ticked by RunScript, not by LuaTasker.Run.
			/// </summary>
			internal List<LuaThread> scripts;
			public object userData;

			/// <summary>
			/// Closes every thread and discards the list, so the bank starts from empty on the next
			/// AddThread.
			/// </summary>
			public LuaTasker.ResultCode Close()
			{
				if (scripts != null)
				{
					for (int i = 0, n = scripts.Count; i < n; i++)
					{
						LuaThread p = scripts[i];
						if (p.Close() != LuaTasker.ResultCode.OK)
						{
							ULDebug.Log("CloseAll : Close failed!\n");
						}
					}
					scripts.Clear();
					scripts = null;
				}
				return ResultCode.OK;
			}

			/// <summary>
			/// A duplicate id is only logged; the thread is added anyway.
			/// </summary>
			public void AddThread(LuaThread thread)
			{
                if (scripts == null)
                {
                    scripts = new List<LuaThread>();
                }
                for (int i = 0; i < scripts.Count; i++)
                {
                    if (scripts[i].threadId == thread.threadId)
                    {
                        LogFile.Instance.LogError("Invalid LuaThreadId: id alreay exists in bank!, threadId = {0}", thread.threadId);
                    }
                }
                scripts.Add(thread);
                thread.AttachToBank(this);
			}
			/// <summary>
			/// Ticks each thread once, then drops those whose state handle Destroy has cleared.
			/// Always returns OK.
			/// </summary>
			public LuaTasker.ResultCode RunScript(int timeMS)
			{
				LuaTasker.ResultCode retCode = LuaTasker.ResultCode.OK;
				if (scripts != null)
				{
					for (int i = 0; i < scripts.Count; ++i)
					{
						LuaThread info = scripts[i];
						info.Internal_Run(timeMS);
					}
					scripts.RemoveAll(t=>t.handle == null);
				}
				return retCode;
			}
			public int Count
			{
				get
				{
					if (scripts != null)
					{
						return scripts.Count;
					}
					return 0;
				}
			}
			public LuaThread Get(int index)
			{
				if (scripts != null && index >= 0 && index < scripts.Count)
				{
					return scripts[index];
				}
				return null;
			}
			public LuaThread Find(int id)
			{
				if (scripts != null)
				{
					for (int i = 0; i < scripts.Count; i++)
					{
						if (scripts[i].threadId == id)
						{
							return scripts[i];
						}
					}
				}
				return null;
			}
		}
		/// <summary>
		/// True once Initialize has created a main state for the current context.
		/// </summary>
		public static bool hasInitialized
		{
			get
			{
				return _CurrentContext != null && _CurrentContext.mainThread != null;
			}
		}

		public static LuaTinker.Context GetTinkerContext()
		{
			return _CurrentContext.tinker;
		}
		public static LuaContext GetContext()
		{
			return _CurrentContext;
		}
		public static ILuaState GetLuaMainThread()
		{
			return _CurrentContext.mainThread;
		}
		/// <summary>
		/// Searches only the given bank; without a bank, only the current context's bankless
		/// threads are searched.
		/// </summary>
		public static LuaThread GetThread(int threadId, LuaThreadBank bank = null)
		{
			if (bank != null)
			{
				return bank.Find(threadId);
			}
			for (int i = 0; i < _CurrentContext.children.Count; i++)
			{
				LuaThread child = _CurrentContext.children[i];
				if (child.threadId == threadId)
				{
					return child;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns false when ctx is already current; null selects the default context.
		/// </summary>
		public static bool MakeCurrent(LuaContext ctx = null)
		{
			if (ctx == _CurrentContext)
			{
				return false;
			}
			_CurrentContext = ctx;
			if (_CurrentContext == null)
			{
				_CurrentContext = _DefaultContext;
			}
			return true;
		}
		/// <summary>
		/// With null, closes the default context and forgets it; otherwise closes ctx. Either way
		/// no context is current afterwards, so MakeCurrent or Initialize must come before further
		/// use.
		/// </summary>
		public static void Uninitialize(LuaContext ctx = null)
		{
			_CurrentContext = ctx;
			if (_CurrentContext == null)
			{
				_CurrentContext = _DefaultContext;
				_DefaultContext = null;
			}
			if (_CurrentContext != null)
			{
				_CurrentContext.Close();
				_CurrentContext = null;
			}
		}
		/// <summary>
		/// Returns false without building anything when the default already exists and no ctx is
		/// given, or when ctx already has a state; in the second case ctx has still been made
		/// current.
		/// </summary>
		public static bool Initialize(LuaContext ctx = null)
		{
			LogFile.Instance.Log("LuaTasker.Initialize");
			if (ctx == null && _DefaultContext != null)
			{
				return false;
			}
			if (ctx == null)
			{
				_DefaultContext = new LuaTasker.LuaContext();
				ctx = _DefaultContext;
			}
			_CurrentContext = ctx;
			if (_CurrentContext.mainThread != null)
			{
				return false;
			}
			// Relative file names (L_LoadFile/L_DoFile, require) are under the Lua root.
			UniLua.LuaFile.RootPath = LuaTinker.ROOT;
			ILuaState L = LuaAPI.NewState();
			_CurrentContext.name = "<default>";
			_CurrentContext.mainThread = L;
			_CurrentContext.tinker = new LuaTinker.Context();
			_CurrentContext.tinker.Initialize(L);
			LogFile.Instance.Log("LuaTasker.OpenLibs");
			L.L_OpenLibs();
			L.PushCSharpFunction(LuaTinker.luaB_createtable);
			L.SetGlobal("createtable");
            LuaTinker.AddLoader(L, LuaTinker.loader_Luac);
			// Opens the LuaThread library and also stores it as a global, as the true flag
			// requests; the module value is left on the stack.
			L.L_RequireF(LuaTasker.LIB_NAME, LuaTasker.LuaThread.OpenLib, true);
			LuaTasker.LuaThread.RegisterGlobalApi(L);
			LuaInitHook.DoInitialize(L);
			// Clears whatever the setup steps left on the main stack.
			L.SetTop(0);
			return true;
		}

		/// <summary>
		/// threadId is in and out: a positive value becomes the new coroutine's id, zero or less
		/// asks for a generated one, and on return it holds the id used, even if the coroutine was
		/// already destroyed.
		/// </summary>
		public static ResultCode RunString(string source, ref int threadId, string entry = null, LuaThread script = null, LuaThreadBank bank = null, EnvType envType = EnvType.Default, System.Func<ILuaState, object, int> preCall = null, object userData = null, CSharpFunctionDelegate compileErrorCallback=null, CSharpFunctionDelegate runtimeErrorCallback=null)
		{
			return InternalRun(_LoadFromString, source, entry, script, bank, envType, preCall, userData, compileErrorCallback, runtimeErrorCallback, ref threadId);
		}
		public static ResultCode RunFile(string filePath, ref int threadId, string entry = null, LuaThread script = null, LuaThreadBank bank = null, EnvType envType = EnvType.Default, System.Func<ILuaState, object, int> preCall = null, object userData = null, CSharpFunctionDelegate compileErrorCallback=null, CSharpFunctionDelegate runtimeErrorCallback=null)
		{
			return InternalRun(_LoadFromFile, filePath, entry, script, bank, envType, preCall, userData, compileErrorCallback, runtimeErrorCallback, ref threadId);
		}

		/// <summary>
		/// Runs the chunk directly on the main state, not as a coroutine: no entry function, no
		/// ticking, and its results are discarded.
		/// </summary>
		public static ResultCode RunFileOnMainThread(string filePath, EnvType envType = EnvType.Default, int envIndex = 0, CSharpFunctionDelegate compileErrorCallback = null, CSharpFunctionDelegate runtimeErrorCallback = null)
		{
			return _InternalRunOnMainThread(_RawLoadFromFile, filePath, envType, envIndex, compileErrorCallback, runtimeErrorCallback);
		}
		public static ResultCode RunFileOnMainThreadEx(string filePath, RawSourceLoaderFunc loader = null, EnvType envType = EnvType.Default, int envIndex = 0, CSharpFunctionDelegate compileErrorCallback=null, CSharpFunctionDelegate runtimeErrorCallback=null)
		{
			return _InternalRunOnMainThread(loader != null ? loader : _RawLoadFromFile, filePath, envType, envIndex, compileErrorCallback, runtimeErrorCallback);
		}
		public static ResultCode RunStringOnMainThread(string source, EnvType envType = EnvType.Default, int envIndex = 0, CSharpFunctionDelegate compileErrorCallback=null, CSharpFunctionDelegate runtimeErrorCallback=null)
		{
			return _InternalRunOnMainThread(_RawLoadFromString, source, envType, envIndex, compileErrorCallback, runtimeErrorCallback);
		}

		/// <summary>
		/// On success the compiled chunk is on the thread's stack and the resolved name is recorded
		/// for lookups by file name.
		/// </summary>
		static bool _LoadFromFile(LuaThread thread, string filePath)
		{
			bool resOut;
			string newfile = LuaTinker.FixSourceFileName(filePath, out resOut);
			if (!string.IsNullOrEmpty(newfile))
			{
				if (thread.handle.L_LoadFile(newfile) == ThreadStatus.LUA_OK)
				{
					thread.SetSourceFileName(newfile);
					return true;
				}
			}
			LuaTinker.LogError("Load lua failed: {0}, {1}", newfile, filePath);
			return false;
		}
		static bool _LoadFromString(LuaThread thread, string source)
		{
			if (thread.handle.L_LoadString(source) == ThreadStatus.LUA_OK)
			{
				thread.StoreSourceCode(source);
				return true;
			}
			else
			{
				return false;
			}
		}

		static bool _RawLoadFromFile(ILuaState L, string filePath)
		{
			bool resOut;
			string newfile = LuaTinker.FixSourceFileName(filePath, out resOut);
			if (!string.IsNullOrEmpty(newfile))
			{
				if (L.L_LoadFile(newfile) == ThreadStatus.LUA_OK)
				{
					return true;
				}
			}
			LuaTinker.LogError("Load lua failed: {0}, {1}", newfile, filePath);
			return false;
		}
		static bool _RawLoadFromString(ILuaState L, string source)
		{
			if (L.L_LoadString(source) == ThreadStatus.LUA_OK)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// __index for the default env: reads the env table raw and falls back to the global of the
		/// same key when the value is nil.
		/// </summary>
		static int EnvMetaGet_ReadSelfAndG(ILuaState L)
		{
			string key = L.ToString(2);
			L.RawGet(1);
			if (L.IsNil(-1))
			{
				L.Pop(1);
				L.GetGlobal(key);
			}
			return 1;
		}
		/// <summary>
		/// __index for Read: only the env table is read, so globals are not visible.
		/// </summary>
		static int EnvMetaGet_ReadSelf(ILuaState L)
		{
			L.ToString(2);
			L.RawGet(1);
			return 1;
		}
		/// <summary>
		/// __index for DisableRead: logs the access and returns no value, so the read gives nil.
		/// </summary>
		static int EnvMetaGet_ReadDisable(ILuaState L)
		{
			string key = L.ToString(1);
			string prop = L.ToString(2);
			LogFile.Instance.LogError("EnvMetaGet_Disable: {0}[\"{1}\"]", key, prop);
			return 0;
		}

		/// <summary>
		/// __newindex that stores the value raw into the env table (index -3), leaving globals
		/// unchanged.
		/// </summary>
		static int EnvMetaSet_Write(ILuaState L)
		{
			L.ToString(2);
			L.ToString(3);
			L.RawSet(-3);
			return 0;
		}
		/// <summary>
		/// __newindex for DisableWrite: logs and discards the assignment.
		/// </summary>
		static int EnvMetaSet_WriteDisable(ILuaState L)
		{
			string key = L.ToString(1);
			string prop = L.ToString(2);
			string v = L.ToString(3);
			LogFile.Instance.LogError("EnvMetaSet_Disable: {0}[\"{1}\"] = {2}", key, prop, v);
			return 0;
		}

		/// <summary>
		/// Gives the function on top of the stack a private env table wrapped by a metatable chosen
		/// from the type flags, and returns the name of the upvalue it replaced, which for a loaded
		/// main chunk is _ENV. Does nothing and returns empty when the top is not a function or
		/// type is None. envTable is the stack index of a table to reuse; 0 or a non-table makes a
		/// new one.
		/// </summary>
		static string PushEnvTable(ILuaState L, EnvType type, int envTable = 0)
		{
			int top = L.GetTop();
			string retval = string.Empty;
			if (L.IsFunction(top) && type != EnvType.None)
			{
				if (envTable == 0 || L.Type(envTable) != LuaType.LUA_TTABLE)
				{
					L.NewTable();
				}
				else
				{
					L.PushValue(envTable);
				}
				L.NewTable();//	set __index, __newindex methods，这里必须为每一个方法生成一个closure，并添加respective_ENV作为upvalue，不能复用。

				CSharpFunctionDelegate indexMethod = EnvMetaGet_ReadSelfAndG;
				CSharpFunctionDelegate newindexMethod = EnvMetaSet_Write;

				// Flags are checked in order, so DisableRead wins over Read. Example: Read |
				// DisableWrite gives ReadSelf and WriteDisable; with none of these flags the
				// defaults stay.
				if ((type & EnvType.Read) != 0)
				{
					indexMethod = EnvMetaGet_ReadSelf;
				}
				if ((type & EnvType.DisableRead) != 0)
				{
					indexMethod = EnvMetaGet_ReadDisable;
				}
				if ((type & EnvType.DisableWrite) != 0)
				{
					newindexMethod = EnvMetaSet_WriteDisable;
				}
				L.PushCSharpClosure(indexMethod, 0);
				L.SetField(-2, "__index");
				L.PushCSharpClosure(newindexMethod, 0);
				L.SetField(-2, "__newindex");

				//	用 metatable_respective._ENV 的方式设置关联对象。
				//	注意，发生错误时，lua会做一些额外的事情，下面的元素可能已经被弹出了。
				L.SetMetaTable(-2);
				retval = L.SetUpvalue(-2, 1);
			}
			return retval;
		}

		/// <summary>
		/// Synchronous run on the main state, refused when there is no main state or it is
		/// suspended in a yield.
		/// </summary>
		static ResultCode _InternalRunOnMainThread(RawSourceLoaderFunc loader, string loaderArg, EnvType envType, int envIndex, CSharpFunctionDelegate compileErrorCallback, CSharpFunctionDelegate runtimeErrorCallback)
		{
			ResultCode retCode = ResultCode.Failed;

			ILuaState mainThread = _CurrentContext != null ? _CurrentContext.mainThread : null;
			if (mainThread == null /* 宿主环境破坏 */ || mainThread.Status == ThreadStatus.LUA_YIELD /* 主线程正在运行中 */)
			{
				return ResultCode.Failed;
			}
			if (compileErrorCallback==null){
				compileErrorCallback = LuaTinker.ReportCompileError;
			}
			if (runtimeErrorCallback==null){
				runtimeErrorCallback = LuaTinker.ReportRunTimeError;
			}
			//	指向当前程序栈
			int top0 = mainThread.GetTop();
			// The error handler stays below the chunk, at index top1, for the protected call.
			mainThread.PushCSharpClosure(runtimeErrorCallback, 0);
			int top1 = mainThread.GetTop();
			string resName = string.Empty;
			int envTable = LuaConst.LUA_NOREF;
			do
			{
				if (!loader(mainThread, loaderArg))
				{
					if (compileErrorCallback != null)
					{
						compileErrorCallback(mainThread);
					}
					mainThread.SetTop(top0);
					retCode = ResultCode.CompileError;
					break;
				}
				try
				{
					resName = PushEnvTable(mainThread, envType, envIndex);
					// GetUpvalue pushes the env table and L_Ref pops it into the registry for the
					// duration of the call; after the finally block the table lives on only
					// through the chunk's upvalue.
					if (!string.IsNullOrEmpty(resName) && resName == "_ENV" && mainThread.GetUpvalue(-1, 1) == resName)
					{
						//	keep _ENV alive, do not let luavm gc this table
						envTable = mainThread.L_Ref(LuaConst.LUA_REGISTRYINDEX);
					}
					// LUA_MULTRET keeps all results, which SetTop(top0) then discards along with
					// the handler.
					if (mainThread.PCall(0, LuaConst.LUA_MULTRET, top1) == ThreadStatus.LUA_OK)
					{
						ThreadStatus status = mainThread.Status;
						if (status == ThreadStatus.LUA_YIELD || status == ThreadStatus.LUA_OK)
						{
							retCode = ResultCode.OK;
						}
					}
				}catch(System.Exception em)
				{
					ULDebug.LogError(em.ToString());
				}
				finally {
					if (envTable != LuaConst.LUA_NOREF)
					{
						mainThread.L_Unref(LuaConst.LUA_REGISTRYINDEX, envTable);
						envTable = LuaConst.LUA_NOREF;
					}
				}
			} while (false);
			mainThread.SetTop(top0);
			return retCode;
		}
		//	Reentrant: bad
		static ResultCode InternalRun(SourceLoaderFunc loader, string loaderArg, string entry, LuaThread script, LuaThreadBank bank, EnvType envType, System.Func<ILuaState, object, int> preCall, object userData, CSharpFunctionDelegate compileErrorCallback, CSharpFunctionDelegate runtimeErrorCallback, ref int threadId)
		{
			// Loads the chunk onto a coroutine, new unless script is given, runs its top level,
			// then resumes the entry function found in its result table, env table or globals. A
			// new coroutine without a bank joins the context's children at once; one with a bank
			// joins the bank only if still alive at the end.
			LuaThread t = script;
			ResultCode retCode = ResultCode.Failed;
			ILuaState mainThread = _CurrentContext != null ? _CurrentContext.mainThread : null;
			// A given script suspended in a yield is busy and is refused.
			if (mainThread == null /* 宿主环境破坏 */ || (t != null && t.handle.Status == ThreadStatus.LUA_YIELD))
			{
				return ResultCode.Failed;
			}
			if (compileErrorCallback==null){
				compileErrorCallback = LuaTinker.ReportCompileError;
			}
			if (runtimeErrorCallback==null){
				runtimeErrorCallback = LuaTinker.ReportRunTimeError;
			}
			if (t == null)
			{
				//	生成脚本上下文句柄
				t = LuaThread.CreateThread(_CurrentContext, threadId);
				if (t == null)
				{
					return ResultCode.Failed;
				}
				if (bank == null)
				{
					_CurrentContext.children.Add(t);
				}
				script = t;
			}
			t.SetEnvType(envType);
			//	指向当前程序栈
			int httop = t.handle.GetTop();
			ILuaState L = t.handle;
			{
				L.PushCSharpClosure(runtimeErrorCallback, 0);
				int eidx = L.GetTop();
				string resName = string.Empty;
				int envTable = LuaConst.LUA_NOREF;
				bool exitFlag = false;
				threadId = t.threadId;
				do
				{
					if (!loader(t, loaderArg))
					{
						if (compileErrorCallback != null)
						{
							compileErrorCallback(t.handle);
						}
						t.handle.SetTop(httop);
						retCode = ResultCode.CompileError;
						break;
					}
					try
					{
						// Passing no envTable index means every run gets a new env table.
						resName = PushEnvTable(L, envType);//	new and set metatable, return upvalue index of new cfunc.
						if (!string.IsNullOrEmpty(resName) && resName == "_ENV" && L.GetUpvalue(-1, 1) == resName)
						{
							//	keep _ENV alive, do not let luavm gc this table
							envTable = L.L_Ref(LuaConst.LUA_REGISTRYINDEX);
						}
						if (t.handle.PCall(0, LuaConst.LUA_MULTRET, eidx) == ThreadStatus.LUA_OK)
						{
							ThreadStatus status = t.handle.Status;
							if (status == ThreadStatus.LUA_YIELD || status == ThreadStatus.LUA_OK)
							{
								retCode = ResultCode.OK;
							}
						}
						// The entry is looked up only when the chunk completed without yielding;
						// its results are still on the stack.
						if (retCode == ResultCode.OK && t.handle.Status == ThreadStatus.LUA_OK)
						{
							// A table returned by the chunk takes priority, and the entry is read
							// from it at index -1.
							int istable = t.handle.IsTable(-1) ? -1 : 0;
							string runEntry = (entry != null && entry.Length > 0) ? entry : LuaTasker.ENTRY_NAME;//	可以指定多个入口函数
							if (istable != 0)
							{
								t.handle.GetField(istable, runEntry);
							}
							else if (envTable == LuaConst.LUA_NOREF)
							{
								t.handle.GetGlobal(runEntry);
								//	Note: 如果加载脚本过程会改变全局状态的话，只支持指定到独立table中的入口函数方式。
							}
							else
							{
								L.RawGetI(LuaConst.LUA_REGISTRYINDEX, envTable);
								if (L.IsTable(-1))
								{
									L.GetField(-1, runEntry);
								}
							}
							// If no entry function exists, retCode stays OK and the thread is
							// kept; the next tick finds it not yielded and destroys it.
							if (t.handle.IsFunction(-1))
							{
								if (envTable != LuaConst.LUA_NOREF)
								{
									// Setting the global of that name to nil means later lookups
									// through the globals, including the default env's fallback,
									// no longer find it.
									t.handle.PushNil();
									t.handle.SetGlobal(runEntry);
								}

								//	如果脚本有指定入口，并且脚本加载时就已经启动线程了 ?
								//	将state转到挂起状态，这样就可以继续脚本了的执行了
								//	将执行权从主线程转移到脚本线程
								int nArg = 0;
								int resumeTop = t.handle.GetTop();
								ThreadStatus status = ThreadStatus.LUA_OK;
								try
								{
									if (preCall != null)
									{
										// preCall pushes the entry's arguments and returns how
										// many it pushed.
										nArg = preCall(t.handle, userData);
									}
									// Starts the entry function on the coroutine; it runs until
									// its first yield or its end.
									status = t.handle.Resume(mainThread, nArg);
								}
								catch (System.Exception e)
								{
									ULDebug.LogError(e.ToString());
								}
								if (status == ThreadStatus.LUA_YIELD || status == ThreadStatus.LUA_OK)
								{
									// An entry that returns without yielding has finished, so the
									// thread is destroyed below.
									exitFlag = (status == ThreadStatus.LUA_OK);
									retCode = ResultCode.OK;
								}
								else
								{//	调用失败
									// Restores the stack to its height before the call's arguments
									// were pushed.
									t.handle.SetTop(resumeTop);
									retCode = ResultCode.Failed;
								}
							}
						}
					}catch(System.Exception e1)
					{
						ULDebug.LogError(e1.ToString());
					}finally {
							if (envTable != LuaConst.LUA_NOREF)
							{
								L.L_Unref(LuaConst.LUA_REGISTRYINDEX, envTable);
								envTable = LuaConst.LUA_NOREF;
							}
					}
				} while (false);
				// A finished or failed coroutine is destroyed here; a bankless one is then removed
				// from children by the next Run because its reference is gone.
				if (exitFlag || retCode != ResultCode.OK)
				{
					t.Destroy();
				}
			}
			// Only a still-alive coroutine joins the bank, which then ticks it in RunScript.
			if (bank != null && t.luaStateRef != LuaConst.LUA_NOREF)
			{
				bank.AddThread(script);
			}
			return retCode;
		}
    }
}
