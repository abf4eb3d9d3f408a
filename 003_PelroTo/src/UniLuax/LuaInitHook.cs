/*
 * Holds one callback that DoInitialize runs on a Lua state and then clears, so later calls do
 * nothing until another is assigned.
 */
using UniLua;
using LuaInit = UniLuax.LuaInitHook.LuaInit;

namespace UniLuax
{
	public class LuaInitHook
	{
		private static LuaInit OnLuaInit;

		public delegate void LuaInit(ILuaState L);

		public static LuaInit onLuaInit
		{
			get { return OnLuaInit; }
			set { OnLuaInit = value; }
		}

		public static void DoInitialize(ILuaState L)
		{
			if (OnLuaInit != null) {
				// 只需要一次,以后不再使用了
				OnLuaInit.Invoke (L);
				OnLuaInit = null;
			}
		}
	}
}
