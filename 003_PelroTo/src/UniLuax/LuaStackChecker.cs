using System;
using UniLua;

namespace UniLuax
{
	public class LuaStackChecker : IDisposable
	{
		public LuaStackChecker()
		{
			ILuaState L = LuaTasker.GetLuaMainThread();
			_top = L.GetTop();
		}

		private int _top = -1;

		#region IDisposable Support
		/// <summary>
		/// Resets the main thread's stack to the height recorded when this checker was
		/// built, dropping anything pushed since.
		/// </summary>
		public void Dispose()
		{
			ILuaState L = LuaTasker.GetLuaMainThread();
			int top = L.GetTop();
			L.SetTop(_top);
		}
		#endregion

		public static LuaStackChecker Create()
		{
			return new LuaStackChecker();
		}
	}
}
