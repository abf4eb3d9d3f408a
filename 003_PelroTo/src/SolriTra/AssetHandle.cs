/*
 * Wraps one AssetObject with a numeric id and a tag handed out by the cache; As<T> casts the
 * wrapped Unity object, giving null when there is no asset or it is another type. Dispose only
 * drops the reference.
 */
using System;
using UnityEngine;

namespace SolriTra
{
	internal class AssetHandle : IAssetHandle, IDisposable
	{
		/// <summary>
		/// Post-increment hands out 1 first, so 0 is not issued until the counter wraps.
		/// </summary>
		internal static uint GenId()
		{
			return _IdGen++;
		}

		internal AssetHandle(AssetObject a, uint id, AssetTag tag)
		{
			m_asset = a;
			m_id = id;
			m_tag = tag;
		}

		public AssetTag tag
		{
			get
			{
				return m_tag;
			}
		}

		public void Dispose()
		{
			m_asset = null;
		}

		public AssetObject asset
		{
			get
			{
				return m_asset;
			}
			internal set
			{
				m_asset = value;
			}
		}

		public uint id
		{
			get
			{
				return m_id;
			}
		}

		public T As<T>() where T : UnityEngine.Object
		{
			if (this.asset != null)
			{
				return this.asset.obj as T;
			}
			return default(T);
		}

		private AssetObject m_asset;

		private uint m_id;

		private AssetTag m_tag;

		private static uint _IdGen = 1U;
	}
}
