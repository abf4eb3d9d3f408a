/*
 * Wraps a Lua table sitting on a state's stack. It keeps both the table's slot and the object
 * found there, so it can find the table again if the stack shifts. Constructors create a new
 * table, adopt the table at an index, or fetch or create a global. GetSubTable and PushSubTable
 * push a field's table and wrap it. Dispose removes the table from its slot.
 */
using System;
using System.Collections.Generic;
using UniLua;

namespace UniLuax
{
	public class LuaStackTable : IDisposable
	{
		private ILuaState m_L;
		private int m_index = -1;
		private object m_pointer;

		public int index
		{
			get
			{
				int index = 0;
				if (Validate ())
				{
					index = m_index;
				}
				return index;
			}
		}

		public LuaStackTable(ILuaState L)
		{
			m_L = L;
			L.NewTable ();
			m_index = L.GetTop ();
			m_pointer = m_L.ToObject (m_index);
		}

		public LuaStackTable(ILuaState L, int index)
		{
			m_L = L;
			if (L.IsTable (index)) {
				// A negative index becomes absolute so the slot stays right after later pushes;
				// for example, with top 5, index -1 gives 5.
				if (index < 0)
					index = L.GetTop () + index + 1;
				m_index = index;
				m_pointer = m_L.ToObject (m_index);
			}
		}

		public LuaStackTable(ILuaState L, string name)
		{
			m_L = L;
			L.GetGlobal (name);
			if (!L.IsTable (-1))
			{
				L.Pop (1);
				L.NewTable ();
				L.PushValue (-1);
				L.SetGlobal (name);
			}
			m_index = L.GetTop ();
			m_pointer = m_L.ToObject (m_index);
		}

		public bool Validate()
		{
			if (m_index != 0 && m_pointer != null && m_L != null)
			{
				if (m_pointer == m_L.ToObject (m_index))
				{
					return true;
				}

				// The table has moved, so this scans upward from slot 1 and adopts the first slot
				// holding the same object. If no slot matches, the wrapper stays invalid from then
				// on.
				int top = m_L.GetTop ();
				for (int i = 1; i <= top; ++i) {
					if (m_pointer == m_L.ToObject (i)) {
						m_index = i;
						return true;
					}
				}
				m_index = 0;
				m_pointer = null;
				return false;
			}
			return false;
		}

		public LuaStackTable GetSubTable(string name)
		{
			if (Validate ())
			{
				m_L.GetField (m_index, name);
				if (m_L.IsTable (-1))
				{
					return new LuaStackTable(m_L, m_L.GetTop());
				}
				m_L.Pop (1);
			}
			return null;
		}

		public LuaStackTable PushSubTable(string name)
		{
			if (Validate())
			{
				m_L.GetField (m_index, name);
				if (!m_L.IsTable (-1))
				{
					m_L.Pop (1);
					m_L.NewTable ();
					m_L.PushValue (-1);
					m_L.SetField (m_index, name);
				}
				return new LuaStackTable (m_L, m_L.GetTop ());
			}
			return null;
		}

		#region IDisposable Support
		public void Dispose()
		{
			if (m_L != null) {
				if (Validate ()) {
					// Removing the slot shifts higher slots down. Other wrappers above it find
					// their new slot through Validate's scan.
					m_L.Remove (m_index);
				}
				m_index = 0;
				m_pointer = null;
				m_L = null;
			}
		}
		#endregion
	}
}
