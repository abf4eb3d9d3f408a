/*
 * Singleton front end that routes loading, existence checks, immortality flags and sweeps to one
 * BaseAssetCache. Initialize builds the cache from ImpCtorHookFunc when it is set, otherwise a
 * plain BaseAssetCache, then wires in AssetLoader's load, async-load and exists functions. Before
 * Initialize and after Uninitialize, each call returns null, false or 0 or does nothing. Update
 * runs a non-forced sweep of the cache.
 */
using System;
using Common;
using UnityEngine;

namespace SolriTra
{
	public class AssetManager : Singleton<AssetManager>
	{
		public int Count
		{
			get
			{
				if (this.m_cache == null)
				{
					return 0;
				}
				return this.m_cache.Count;
			}
		}

		/// <summary>
		/// ImpCtorHookFunc has to be assigned before this runs to substitute a cache subclass; the
		/// loader functions are set after the cache's own Initialize.
		/// </summary>
		public override void Initialize()
		{
			LogFile.Instance.Log("AssetManager.Initialize");
			if (AssetManager.ImpCtorHookFunc != null)
			{
				this.m_cache = AssetManager.ImpCtorHookFunc();
			}
			else
			{
				this.m_cache = new BaseAssetCache();
			}
			this.m_cache.Initialize();
			this.m_cache.SetLoader(new BaseAssetCache.LoadFunc(AssetLoader.Load), new BaseAssetCache.LoadAsyncFunc(AssetLoader.LoadAsync), new BaseAssetCache.ExistsFunc(AssetLoader.Exists));
		}

		public override void Uninitialize()
		{
			if (this.m_cache != null)
			{
				this.m_cache.Uninitialize();
				this.m_cache = null;
			}
			LogFile.Instance.Log("AssetManager.Uninitialize");
		}

		public bool SetImmortal(string assetPath, bool enable)
		{
			return this.m_cache != null && this.m_cache.SetImmortal(assetPath, enable);
		}

		public void Update()
		{
			if (this.m_cache != null)
			{
				try
				{
					this.m_cache.Sweep(false);
				}
				finally
				{
				}
			}
		}

		public void Clear()
		{
			if (this.m_cache != null)
			{
				this.m_cache.Clear();
			}
		}

		public bool Exists(string filePath, Type type)
		{
			return this.m_cache != null && this.m_cache.Exists(filePath, type);
		}

		public IAssetHandle Load(string assetPath, Type type = null, AssetTag tag = AssetTag.None, AssetLoadFlag flags = AssetLoadFlag.None)
		{
			if (this.m_cache == null)
			{
				return null;
			}
			return this.m_cache.Load(assetPath, type, tag, flags);
		}

		public IAssetHandle LoadAsync(string assetPath, Action<uint, AssetObject> callback = null, Type type = null, AssetTag tag = AssetTag.None, AssetLoadFlag flags = AssetLoadFlag.None, ThreadPriority priority = ThreadPriority.Normal)
		{
			if (this.m_cache == null)
			{
				return null;
			}
			return this.m_cache.LoadAsync(assetPath, callback, type, tag, flags, priority);
		}

		public bool Preload(string assetPath, bool immortal)
		{
			return this.PreloadEx(assetPath, immortal, AssetTag.None, AssetLoadFlag.None);
		}

		/// <summary>
		/// Starts an async load at the application's background loading priority and marks the path
		/// immortal once the delivered asset matches the returned handle by object and id; the
		/// result says whether a handle was created, not whether loading finished or succeeded.
		/// </summary>
		public bool PreloadEx(string assetPath, bool immortal, AssetTag tag, AssetLoadFlag flags)
		{
			if (this.m_cache == null)
			{
				return false;
			}
			IAssetHandle handle = null;
			uint earlyId = 0U;
			AssetObject earlyAsset = null;
			// The handle variable is captured by the callback and is only assigned after LoadAsync
			// returns. If the loader completes synchronously, handle is still null inside the
			// callback, so the delivered asset is recorded and checked once LoadAsync returns.
			handle = this.m_cache.LoadAsync(assetPath, delegate(uint id, AssetObject o)
			{
				if (handle == null)
				{
					earlyId = id;
					earlyAsset = o;
					return;
				}
				if (handle != null && o != null && handle.asset == o && handle.id == id)
				{
					this.SetImmortal(assetPath, immortal);
				}
			}, null, tag, flags, Application.backgroundLoadingPriority);
			// Handles a load that completed synchronously: for example, a callback that delivered
			// id 7 before LoadAsync returned is applied here when the returned handle's id is also
			// 7.
			if (handle != null && earlyAsset != null && handle.asset == earlyAsset && handle.id == earlyId)
			{
				this.SetImmortal(assetPath, immortal);
			}
			return handle != null;
		}

		public void Dump()
		{
			if (this.m_cache != null)
			{
				this.m_cache.Dump();
			}
		}

		public void OnEditorGUI()
		{
		}

		/// <summary>
		/// Read on each Initialize; a null value selects the default BaseAssetCache.
		/// </summary>
		public static AssetManager.ImpCtorHook ImpCtorHookFunc;

		private BaseAssetCache m_cache;

		public delegate BaseAssetCache ImpCtorHook();
	}
}
