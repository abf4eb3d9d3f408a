using System;
using UniLua;

namespace UniLuax
{
	/// <summary>
	/// A Lua function held through a registry reference, called from C#. It is made either from a
	/// value on the stack, or from a C# style signature such as
	/// "bool DatabaseTool.WalkDataset(UniLuax.LuaTinker+Table, UniLuax.LuaTinker+Table)", whose
	/// dotted name is looked up from _G on first use (and again on every use until found). The
	/// state is held weakly, like LuaTable. Errors raised by the function are logged through
	/// LuaTinker.OnError and the call returns the default value.
	/// </summary>
	public class LuaFunctor : IDisposable
	{
		private const int LUA_NOREF = -2;
		private const int LUA_REGISTRYINDEX = -1001000;

		private WeakReference m_L;
		private int m_ref = LUA_NOREF;
		private string m_path;

		public LuaFunctor(ILuaState L, string signature)
		{
			m_L = new WeakReference(L);
			int paren = signature.IndexOf('(');
			string head = (paren >= 0 ? signature.Substring(0, paren) : signature).Trim();
			int space = head.LastIndexOfAny(new char[] { ' ', '\t', '\r', '\n' });
			m_path = space >= 0 ? head.Substring(space + 1) : head;
		}

		/// <summary>
		/// References the function at index; with pop, the value is also removed from the stack.
		/// </summary>
		public LuaFunctor(ILuaState L, int index, bool pop)
		{
			m_L = new WeakReference(L);
			if (L.IsFunction(index))
			{
				L.PushValue(index);
				m_ref = L.L_Ref(LUA_REGISTRYINDEX);
			}
			if (pop)
			{
				L.Remove(index);
			}
		}

		public ILuaState L
		{
			get { return (m_L != null) ? m_L.Target as ILuaState : null; }
		}

		/// <summary>True when the function is (or can now be) bound.</summary>
		public static implicit operator bool(LuaFunctor f)
		{
			return f != null && f._Bind();
		}

		private bool _Bind()
		{
			var L = this.L;
			if (L == null)
			{
				return false;
			}
			if (m_ref != LUA_NOREF)
			{
				return true;
			}
			if (m_path == null)
			{
				return false;
			}
			int top = L.GetTop();
			string[] names = m_path.Split('.');
			L.GetGlobal(names[0]);
			for (int i = 1; i < names.Length && L.IsTable(-1); ++i)
			{
				L.GetField(-1, names[i]);
				L.Remove(-2);
			}
			if (L.IsFunction(-1))
			{
				m_ref = L.L_Ref(LUA_REGISTRYINDEX);
			}
			L.SetTop(top);
			return m_ref != LUA_NOREF;
		}

		/// <summary>Pushes the function, or nil when it is not bound.</summary>
		public bool PushToStack()
		{
			var L = this.L;
			if (L != null)
			{
				if (_Bind())
				{
					L.RawGetI(LUA_REGISTRYINDEX, m_ref);
					return true;
				}
				L.PushNil();
			}
			return false;
		}

		/// <summary>
		/// Pushes the error handler and the function; returns the stack top to restore, or -1
		/// (nothing pushed) when the function is not bound.
		/// </summary>
		private int _Begin(ILuaState L, out int errfunc)
		{
			errfunc = 0;
			if (L == null || !_Bind())
			{
				return -1;
			}
			int top = L.GetTop();
			L.PushCSharpClosure(LuaTinker.OnError, 0);
			errfunc = L.GetTop();
			L.RawGetI(LUA_REGISTRYINDEX, m_ref);
			return top;
		}

		public void Invoke()
		{
			var L = this.L;
			int errfunc;
			int top = _Begin(L, out errfunc);
			if (top >= 0)
			{
				L.PCall(0, 0, errfunc);
				L.SetTop(top);
			}
		}

		public void Invoke<T>(T arg)
		{
			var L = this.L;
			int errfunc;
			int top = _Begin(L, out errfunc);
			if (top >= 0)
			{
				LuaTinker.GPush<T>.Invoke(L, arg);
				L.PCall(1, 0, errfunc);
				L.SetTop(top);
			}
		}

		private R _Result<R>(ILuaState L, int top, ThreadStatus status)
		{
			R ret = default(R);
			if (status == ThreadStatus.LUA_OK)
			{
				ret = LuaTinker.GRead<R>.Invoke(L, -1);
			}
			L.SetTop(top);
			return ret;
		}

		public R RInvoke<R, A1>(A1 a1)
		{
			var L = this.L;
			int errfunc;
			int top = _Begin(L, out errfunc);
			if (top < 0)
			{
				return default(R);
			}
			LuaTinker.GPush<A1>.Invoke(L, a1);
			return _Result<R>(L, top, L.PCall(1, 1, errfunc));
		}

		public R RInvoke<R, A1, A2>(A1 a1, A2 a2)
		{
			var L = this.L;
			int errfunc;
			int top = _Begin(L, out errfunc);
			if (top < 0)
			{
				return default(R);
			}
			LuaTinker.GPush<A1>.Invoke(L, a1);
			LuaTinker.GPush<A2>.Invoke(L, a2);
			return _Result<R>(L, top, L.PCall(2, 1, errfunc));
		}

		public R RInvoke<R, A1, A2, A3>(A1 a1, A2 a2, A3 a3)
		{
			var L = this.L;
			int errfunc;
			int top = _Begin(L, out errfunc);
			if (top < 0)
			{
				return default(R);
			}
			LuaTinker.GPush<A1>.Invoke(L, a1);
			LuaTinker.GPush<A2>.Invoke(L, a2);
			LuaTinker.GPush<A3>.Invoke(L, a3);
			return _Result<R>(L, top, L.PCall(3, 1, errfunc));
		}

		public void Dispose()
		{
			var L = this.L;
			if (L != null && m_ref != LUA_NOREF)
			{
				L.L_Unref(LUA_REGISTRYINDEX, m_ref);
			}
			m_ref = LUA_NOREF;
			m_L = null;
		}
	}
}
