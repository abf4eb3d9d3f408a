/*
 * Keeps a fixed stock of 200 reusable AnimEvent objects, built when the class is first used, so
 * events are taken and returned instead of allocated. Create pops the last free event and stamps a
 * fresh guid, and returns null once the stock is empty. Destroy pushes the event back and resets
 * it, which zeroes its guid.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SolriTra;


namespace PelroTo
{
	internal class AnimEvent : IDisposable {
		internal int guid = 0;
		public AnimEventId id = AnimEventId.Undefine;
		public int intValue = 0;
		public float floatValue = 0;
		public string stringValue = string.Empty;

		internal AnimEvent(int guid)
		{
			this.guid = guid;
		}

		public void Dispose()
		{
		    this.Reset();
		}
		public void Reset()
		{
			this.guid = 0;
			this.id = AnimEventId.Undefine;
			this.intValue = 0;
			this.floatValue = 0;
			this.stringValue = string.Empty;
		}
	}


	internal static class AnimEventPool {
		static List<AnimEvent> m_pool = new List<AnimEvent>();
		static int MaxPoolSize = 200;
		static int GUIDGen = 0;

		static AnimEventPool()
		{
			Reset();
		}

		public static AnimEvent Create()
		{
			AnimEvent result = null;
			if (m_pool.Count > 0)
			{
				result = m_pool[m_pool.Count-1];
				m_pool.RemoveAt(m_pool.Count-1);
				result.guid = ++GUIDGen;
			}
			return result;
		}
		public static bool Destroy(AnimEvent e)
		{
			// A zero guid marks an event that was already returned, so a second Destroy of the
			// same object is refused.
			if (e.guid == 0) {
				return false;
			}
			m_pool.Add(e);
			e.Dispose();
			return true;
		}

		private static void Reset()
		{
			GUIDGen = 0;
			m_pool.Clear();
			m_pool.Capacity = MaxPoolSize;
			for (int i = 0; i < MaxPoolSize; i++)
			{
				AnimEvent e = new AnimEvent (++GUIDGen);
				m_pool.Add(e);
			}
		}
	}
}
