/*
 * Default asset cache that turns the injected load, async-load and exists functions into
 * AssetHandle objects. Its cache-management members are empty virtual hooks, with Count giving 0
 * and SetImmortal giving false, for subclasses to override. Until SetLoader is called, Load and
 * LoadAsync return null and Exists returns false.
 */
using System;
using UnityEngine;

namespace SolriTra
{
	public class BaseAssetCache
	{
		public void SetLoader(BaseAssetCache.LoadFunc load, BaseAssetCache.LoadAsyncFunc loadAsync, BaseAssetCache.ExistsFunc exists)
		{
			this.m_loadFunc = load;
			this.m_loadAsyncFunc = loadAsync;
			this.m_existsFunc = exists;
		}

		public virtual void Initialize()
		{
		}

		public virtual void Uninitialize()
		{
		}

		public virtual void Clear()
		{
		}

		public virtual void Sweep(bool force)
		{
		}

		public virtual int Count
		{
			get
			{
				return 0;
			}
		}

		public virtual bool SetImmortal(string assetPath, bool enable)
		{
			return false;
		}

		public virtual void Dump()
		{
		}

		public virtual void OnEditorGUI()
		{
		}

		/// <summary>
		/// Returns the handle at once with no asset in it; the completion delegate later fills
		/// ah.asset and then passes the handle id and the object on to the caller's callback. The
		/// fixed path output and the number the loader returns are not used.
		/// </summary>
		public virtual IAssetHandle LoadAsync(string assetPath, Action<uint, AssetObject> callback = null, Type type = null, AssetTag tag = AssetTag.None, AssetLoadFlag flags = AssetLoadFlag.None, ThreadPriority priority = ThreadPriority.Normal)
		{
			if (this.m_loadAsyncFunc != null)
			{
				uint hid = AssetHandle.GenId();
				AssetHandle ah = new AssetHandle(null, hid, tag);
				string text;
				this.m_loadAsyncFunc(assetPath, type, delegate(AssetObject o)
				{
					if (hid == ah.id)
					{
						ah.asset = o;
						if (callback != null)
						{
							callback(hid, o);
						}
					}
					else if (o != null)
					{
						o.UnloadAsset();
						o = null;
					}
				}, out text, flags, priority);
				return ah;
			}
			return null;
		}

		/// <summary>
		/// Loads synchronously and wraps whatever the loader returns, null included, in a handle
		/// with a fresh id.
		/// </summary>
		public virtual IAssetHandle Load(string assetPath, Type type = null, AssetTag tag = AssetTag.None, AssetLoadFlag flags = AssetLoadFlag.None)
		{
			if (this.m_loadFunc != null)
			{
				string text;
				uint hid = AssetHandle.GenId();
				return new AssetHandle(this.m_loadFunc(assetPath, type, out text, flags), hid, tag);
			}
			return null;
		}

		public bool Exists(string filePath, Type type)
		{
			return this.m_existsFunc != null && this.m_existsFunc(filePath, type);
		}

		protected BaseAssetCache.LoadAsyncFunc m_loadAsyncFunc;

		protected BaseAssetCache.LoadFunc m_loadFunc;

		protected BaseAssetCache.ExistsFunc m_existsFunc;

		public delegate AssetObject LoadFunc(string file, Type type, out string fixedFilePath, AssetLoadFlag flags);

		public delegate uint LoadAsyncFunc(string filePath, Type type, Action<AssetObject> action, out string fixedFilePath, AssetLoadFlag flags, ThreadPriority priority);

		public delegate bool ExistsFunc(string filePath, Type type);
	}
}
