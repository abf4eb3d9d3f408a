/*
 * Keeps a Lua table alive in a state's registry through an integer reference, while holding the
 * state only weakly. Each operation fetches the table by that reference and restores the stack
 * height where it manages the stack itself. Dispose, or setting L to null, releases the reference.
 * A finalized instance whose state is still alive queues its reference in a shared list instead.
 * The next constructor call on that state releases it.
 */
using System;
using System.Collections.Generic;
using UniLua;

namespace UniLuax
{
	public class LuaTable : IDisposable
	{
		private const int LUA_NOREF = -2;
		private const int LUA_REGISTRYINDEX = -1001000;

		private WeakReference m_L;
		private int m_ref = LUA_NOREF;

		/// <summary>
		/// Holds (weak state, reference) pairs queued by finalizers. All access locks the list
		/// itself.
		/// </summary>
		private static readonly List<KeyValuePair<WeakReference, int>> s_pending = new List<KeyValuePair<WeakReference, int>> ();

		private static void ReleasePending(ILuaState L)
		{
			lock (s_pending) {
				// Walks backwards so RemoveAt skips nothing. Entries whose state was collected are
				// dropped without an unref. Entries for other states stay queued.
				for (int i = s_pending.Count - 1; i >= 0; --i) {
					var target = s_pending [i].Key.Target;
					if (target == null) {
						s_pending.RemoveAt (i);
					} else if (target == L) {
						L.L_Unref (LUA_REGISTRYINDEX, s_pending [i].Value);
						s_pending.RemoveAt (i);
					}
				}
			}
		}

		public ILuaState L {
			get {
				ILuaState L = null;
				// Once the state has been collected, the reference is reset to LUA_NOREF, so valid
				// turns false.
				if ((m_L != null) && m_L.IsAlive) {
					L = m_L.Target as ILuaState;
				} else if (m_ref != LUA_NOREF) {
					m_ref = LUA_NOREF;
				}
				return L;
			}

			set {
				if (value != null) {
					if ((m_L == null)) {
						m_L = new WeakReference (value);
					}
					else {
						m_L.Target = value;
					}
				} else {
					// Assigning null unrefs the table if the state is still alive, then forgets
					// both the state and the reference.
					ILuaState L = this.L;
					if (L != null) {
						if(m_ref != LUA_NOREF)
							L.L_Unref (LUA_REGISTRYINDEX, m_ref);
					}
					m_L = null;
					m_ref = LUA_NOREF;
				}
			}
		}

		public bool valid {
			get { return (L != null) && (m_ref != LUA_NOREF); }
		}

		public LuaTable(ILuaState L) {
			if (L != null) {
				this.L = L;
				// Drains references left by finalized tables before taking a new one.
				ReleasePending (L);
				L.NewTable ();
				m_ref = L.L_Ref (LUA_REGISTRYINDEX);
			} else {
				Common.DebugUtils.Assert (L != null, "Lua State 参数不能为空!");
			}
		}

		public LuaTable(ILuaState L, int index)
		{
			if (L != null) {
				this.L = L;
				ReleasePending (L);
				if (L.IsTable (index)) {
					L.PushValue (index);
					m_ref = L.L_Ref (LUA_REGISTRYINDEX);
				} else {
					Common.DebugUtils.Assert (false, () => string.Format("给出的堆栈索引 {0} 不合法或并非Table类型!", index));
				}
			} else {
				Common.DebugUtils.Assert (L != null, "Lua State 参数不能为空!");
			}
		}

		~LuaTable() {
			// Finalizers run off the state's thread, so the reference is released on the state's next use.
			var state = (m_L != null && m_ref != LUA_NOREF) ? m_L.Target : null;
			if (state != null) {
				lock (s_pending) {
					s_pending.Add (new KeyValuePair<WeakReference, int> (new WeakReference (state), m_ref));
				}
			}
		}

		//
		// 返回表在堆栈中的对象
		//
		public LuaTinker.Table ToStackTable() {
			var L = this.L;
			if (L != null) {
				if (m_ref != LUA_NOREF) {
					// The fetched value stays on the stack either way. When it is a table, the
					// returned wrapper points at that top slot.
					L.RawGetI (LUA_REGISTRYINDEX, m_ref);
					if (L.IsTable (-1)) {
						return new LuaTinker.Table (L, -1);
					}
				}
			}
			return LuaTinker.Table.Empty;
		}

		//
		// 将表对象推入Lua堆栈
		//
		public bool  PushToStack()
		{
			var L = this.L;
			if (L != null) {
				if (m_ref != LUA_NOREF) {
					// On true, the table is left on top for the caller to pop.
					L.RawGetI (LUA_REGISTRYINDEX, m_ref);
					if (L.IsTable (-1)) {
						return true;
					}
				}
			}
			return false;
		}

		#region IDisposable Support
		public void Dispose()
		{
			if (m_L != null) {
				var L = this.L;
				if (L != null) {
					if (m_ref != LUA_NOREF) {
						L.L_Unref (LUA_REGISTRYINDEX, m_ref);
						m_ref = LUA_NOREF;
					}
				}
				m_L = null;
			}
		}
		#endregion


		#region METHODS

		private bool FetchDoAction(Func<ILuaState, int, int> action, out int retVal)
		{
			var L = this.L;
			retVal = 0;
			if (L == null || m_ref == LUA_NOREF)
				return false;

			// Records the height so the finally block drops the table and anything the action
			// pushed, even if the action throws.
			var top = L.GetTop ();
			try {
				L.RawGetI (LUA_REGISTRYINDEX, m_ref);
				if (L.IsTable (-1)) {
					retVal = action.Invoke (L, L.GetTop ());
				}
			} finally {
				L.SetTop (top);
			}
			// Returns true whenever the state and reference are set, even if the slot held no
			// table and the action never ran. In that case retVal stays 0.
			return true;
		}

		private static int GetRawLen(ILuaState L, int index)
		{
			return L.RawLen (index);
		}

		public int rawLen { 
			get { 
				int val;
				// The success flag is ignored, so a released or collected table reads as length 0.
				FetchDoAction (GetRawLen, out val);
				return val;
			} 
		}

		public List<string> GetSKeys(bool sort = false, Comparison<string> pred = null)
		{
			var list = new List<string> ();
			var L = this.L;
			var top = L.GetTop ();
			try {
				L.RawGetI (LUA_REGISTRYINDEX, m_ref);
				if (L.IsTable (-1)) {
					L.PushNil ();
					while (L.Next (-2)) {
						// Only string keys are collected. Popping just the value keeps the key on
						// the stack as Next's cursor.
						if (L.Type (-2) == LuaType.LUA_TSTRING) {
							string key = L.ToString (-2);
							list.Add (key);
						}
						L.Pop (1);
					}
					// When Next returns false it has already popped the last key, so this pop
					// removes the table.
					L.Pop (1);
				}
			} finally {
				L.SetTop (top);
			}
			if (sort) {
				if (pred == null) {
					list.Sort ();
				} else {
					list.Sort (pred);
				}
			}
			return list;
		}

		public List<double> GetTableNKeys(bool sort = false, Comparison<double> pred = null)
		{
			var list = new List<double> ();
			var L = this.L;
			var top = L.GetTop ();
			try {
				L.RawGetI (LUA_REGISTRYINDEX, m_ref);
				if (L.IsTable (-1)) {
					L.PushNil ();
					while (L.Next (-2)) {
						if (L.Type (-2) == LuaType.LUA_TNUMBER) {
							double key = L.ToNumber (-2);
							list.Add (key);
						}
						L.Pop (1);
					}
					L.Pop (1);
				}
			} finally {
				L.SetTop (top);
			}
			if (sort) {
				if (pred == null) {
					list.Sort ();
				} else {
					list.Sort (pred);
				}
			}
			return list;
		}

		public List<int> GetTableIKeys(bool sort = false, Comparison<int> pred = null)
		{
			var list = new List<int> ();
			var L = this.L;
			var top = L.GetTop ();
			try {
				L.RawGetI (LUA_REGISTRYINDEX, m_ref);
				if (L.IsTable (-1)) {
					L.PushNil ();
					while (L.Next (-2)) {
						if (L.Type (-2) == LuaType.LUA_TNUMBER) {
							double val = L.ToNumber (-2);
							// Keeps only integral numbers; for example, key 3.0 is added as 3
							// while 2.5 is skipped.
							double intpart = Math.Floor (val);
							if (val - intpart == 0) {
								int key = (int)intpart;
								list.Add (key);
							}
						}
						L.Pop (1);
					}
					L.Pop (1);
				}
			} finally {
				L.SetTop (top);
			}
			if (sort) {
				if (pred == null) {
					list.Sort ();
				} else {
					list.Sort (pred);
				}
			}
			return list;
		}

		public void ForEach(Action<ILuaState> fun)
		{
			var L = this.L;
			var top = L.GetTop ();
			try {
				L.RawGetI (LUA_REGISTRYINDEX, m_ref);
				if (L.IsTable (-1)) {
					L.PushNil ();
					while (L.Next (-2)) {
						// fun sees the key at -2 and the value at -1. It must leave the stack as
						// it found it, since the loop pops one value and Next reuses the key at
						// -2.
						fun (L);
						L.Pop (1);
					}
					L.Pop (1);
				}
			} finally {
				L.SetTop (top);
			}
		}
		#endregion
	}
}
