/*
 * Starts the shared Lua runtime once, and can tear it down or rebuild it. Startup registers an
 * init hook that opens LuaDatabase and caches Unity types. It then starts LuaTasker and runs
 * Startup.lua if that file exists under the Lua root. Finally it empties the main thread's stack.
 * Uninitialize and ReInitialize close behaviours, source cache, database and tasker in the same
 * order. ReInitialize then reruns Startup and reloads all behaviours.
 */
using System.IO;

using UniLua;

namespace UniLuax
{
	public static class LuaStartup
	{
		private const string StartupFile = "Startup.lua";

		static bool m_initialized = false;

		public static void Initialize()
		{
			if (!m_initialized) {
				Startup ();
				m_initialized = true;
			}
		}

		private static void Startup()
		{
			LogFile.Instance.Log ("UniLuax.LuaStartup");

			// 需要在Lua启动时执行初始化,所以这里需要一个Hook
			LuaInitHook.onLuaInit += (ILuaState _L) => {

			// These calls run only when LuaInitHook.DoInitialize fires with a state, not while
			// Startup registers the hook.
			LuaDatabase.Open ();

			Common.TypeHelper.CacheType (typeof(UnityEngine.Object), false);
			Common.TypeHelper.CacheType (typeof(UnityEngine.Transform), true);
			Common.TypeHelper.CacheType (typeof(UnityEngine.GameObject), true);
			Common.TypeHelper.CacheType (typeof(UnityEngine.Component), true);
			Common.TypeHelper.CacheType (typeof(UnityEngine.Behaviour), true);
			Common.TypeHelper.CacheType (typeof(UnityEngine.MonoBehaviour), true);
			Common.TypeHelper.CacheType (typeof(UnityEngine.Vector2), true);
			Common.TypeHelper.CacheType (typeof(UnityEngine.Vector3), true);
			Common.TypeHelper.CacheType (typeof(UnityEngine.Vector4), true);
			Common.TypeHelper.CacheType (typeof(UnityEngine.Quaternion), true);
			Common.TypeHelper.CacheType (typeof(UnityEngine.Camera), true);
			};

			LuaTasker.Initialize(null);

			ILuaState L = LuaTasker.GetLuaMainThread();

			System.Object ldb = LuaDatabase.sharedInstance;
			// Asserts that the database instance exists once the tasker is initialized.
			Common.DebugUtils.Assert(object.ReferenceEquals(ldb, null) == false, "!");

			try {
				bool forgetIt = false;
				// The name returned by FixSourceFileName is used both for the existence check and
				// for L_DoFile. A missing file is logged as an error only in the main project.
				string srcFile = LuaTinker.FixSourceFileName(StartupFile, out forgetIt, null);
				if (File.Exists(Path.Combine(Common.ProjectPath.LUAFILE_LUA_ROOT, srcFile))) {
					LogFile.Instance.Log("LuaStartup DoFile: {0}", srcFile);
					L.L_DoFile (srcFile);
				} else if (Common.ProjectPath.IsMainProject ()) {
					LogFile.Instance.LogError ("lua {0} not found!", StartupFile);
				}
			}
			catch(LuaRuntimeException e) {
				LogFile.Instance.LogError ("LuaRuntimeException: {0}", e.ErrCode);
			}
			catch(System.Exception e) {
				LogFile.Instance.LogException (e);
			}

			LogFile.Instance.Log (LuaTinker.DumpStack (L));
			LogFile.Instance.Log ("LuaStartup end, stack size = {0}", L.GetTop ());

			// 防止启动时堆栈不干净
			L.SetTop (0);
		}

		public static void Uninitialize()
		{
			if (m_initialized) {
				m_initialized = false;

				Common.LuaBehaviour.CloseAll ();
				SourceCache.Close ();
				LuaDatabase.Close ();
				LuaTasker.Uninitialize (null);
			}
		}

		/// <summary>
		/// Rebuilds the runtime if the tasker is down or the database is gone. It then clears the
		/// init hook in either case, so a pending hook cannot fire later.
		/// </summary>
		public static void Ensure()
		{
			if (!LuaTasker.hasInitialized
				|| LuaDatabase.sharedInstance == null) {
				ReInitialize ();
			}
			LuaInitHook.onLuaInit = null;
		}

		public static void ReInitialize()
		{
			// Set before the rebuild, so a later Initialize call does not run Startup again.
			m_initialized = true;

			Common.LuaBehaviour.CloseAll ();
			SourceCache.Close ();
			LuaDatabase.Close ();
			LuaTasker.Uninitialize (null);

			Startup ();

			Common.LuaBehaviour.ReloadAll ();
		}
	}
}
