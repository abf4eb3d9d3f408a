/*
 * Keeps a stack of reusable List buffers for each element type: Get pops a pooled buffer or makes
 * a new one, and Dispose clears the buffer and pushes it back. Each closed type registers its
 * clear and size callbacks with the static helper on first use. The helper's Clear,
 * GetTotalMemoryUsed and GetAllTypes therefore cover only types already touched. Pool access is
 * locked per type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Common
{
	public static class GlobalBufferHelper
	{
		[SLua.DoNotToLua]
		internal static List<Func<STuple<Type, int>>> _getInfoItems = new List<Func<STuple<Type, int>>>();
		[SLua.DoNotToLua]
		internal static List<Action> _clearItems = new List<Action>();

		[SLua.DoNotToLua]
		public static void Clear()
		{
			for (int i = 0; i < _clearItems.Count; i++)
			{
				_clearItems[i]();
			}
		}

		public static int GetTotalMemoryUsed()
		{
			int total = 0;
			for (int i = 0; i < _getInfoItems.Count; i++)
			{
				total += _getInfoItems[i]().Item2;
			}

			return total;
		}

		[SLua.DoNotToLua]
		public static void GetAllTypes(List<Type> types)
		{
			types.Clear();
			for (int i = 0; i < _getInfoItems.Count; i++)
			{
				types.Add(_getInfoItems[i]().Item1);
			}
		}

		/// <summary>
		/// Returns pointer size for reference types and the marshalled size for value types, using
		/// the underlying type for enums. It falls back to pointer size when marshalling rejects
		/// the type with ArgumentException.
		/// </summary>
		internal static int EstimateElementSize(Type t)
		{
			if (!t.IsValueType)
				return IntPtr.Size;
			if (t.IsEnum)
				t = Enum.GetUnderlyingType(t);
			try
			{
				return Marshal.SizeOf(t);
			}
			catch (ArgumentException)
			{
				return IntPtr.Size;
			}
		}
	}

	/// <summary>
	/// 可复用的List缓冲，Dispose时清空并回收到同类型的池中。
	/// </summary>
	public class GlobalBuffer<T> : List<T>, IDisposable
	{
		const int MaxStackSize = 16;
		const int MaxCapacity = 256;

		[SLua.DoNotToLua]
		public static readonly int ElementSize;
		static List<GlobalBuffer<T>> _poolOnStack;

		[SLua.DoNotToLua]
		bool _dispose = false;

		static GlobalBuffer()
		{
			// Bytes per element for the estimate: marshalled size for value types (pointer size when
			// the type cannot be marshalled), pointer size for references (8 on a 64-bit runtime).
			ElementSize = GlobalBufferHelper.EstimateElementSize(typeof(T));
			_poolOnStack = new List<GlobalBuffer<T>>();

			GlobalBufferHelper._clearItems.Add(()=>
			{
				ClearAll();
			});
			GlobalBufferHelper._getInfoItems.Add(()=>
			{
				return STuple.Create(typeof(T), GlobalBuffer<T>.GetTotalMemoryUsed());
			});
		}

		/// <summary>
		/// 获取当前内存池的总内存占用。
		/// </summary>
		public static int GetTotalMemoryUsed()
		{
			lock (_poolOnStack)
			{
				int total = 0;
				for (int i = 0; i < _poolOnStack.Count; i++)
				{
					// Counts only pooled buffers, and by capacity rather than by count; for int, a
					// pooled buffer of capacity 256 adds 256 × 4 = 1024 bytes.
					total += _poolOnStack[i].Capacity * ElementSize;
				}

				return total;
			}
		}

		public static void ClearAll()
		{
			lock (_poolOnStack)
			{
				_poolOnStack.Clear();
			}
		}

		/// <summary>
		/// 获取可回收对象。
		/// </summary>
		public static GlobalBuffer<T> Get()
		{
			lock (_poolOnStack)
			{
				GlobalBuffer<T> buffer = null;
				int idx = _poolOnStack.Count - 1;
				if (idx >= 0)
				{
					buffer = _poolOnStack[idx];
					_poolOnStack.RemoveAt(idx);
					buffer._dispose = false;
				}
				else
				{
					buffer = new GlobalBuffer<T>();
				}

				return buffer;
			}
		}

		/// <summary>
		/// 回收这个对象，会转送到管理器，可再次复用。
		/// </summary>
		public void Dispose() // Cache the Item
		{
			// A second Dispose is ignored, so a buffer is not pushed twice; Get resets the flag.
			if (_dispose)
				return;

			try
			{
				_dispose = true;
				Clear(); // 关键
			}
			finally
			{
				lock (_poolOnStack)
				{
					// Trimming happens only when the pool already holds a buffer. A capacity-1000
					// buffer returned to an empty pool keeps 1000, but returned to a pool of three
					// it drops to 256.
					if (_poolOnStack.Count > 0 && this.Capacity > MaxCapacity)
					{
						this.Capacity = MaxCapacity;
					}

					// With 16 buffers pooled, this one is not kept, but its flag stays set, so
					// later Dispose calls still do nothing.
					if (_poolOnStack.Count < MaxStackSize)
					{
						_poolOnStack.Add(this);
					}
				}
			}
		}

		/// <summary>
		/// 复制内容到一个新的List。
		/// </summary>
		public List<T> ToList()
		{
			var len = this.Count;
			var list = new List<T>(len);
			for (int i = 0; i < len; i++)
			{
				list.Add(this[i]);
			}

			return list;
		}
	}
}
