/*
 * Caches loaded assets by path in a generational DataCache, so repeated sync or async loads of one
 * path share a single AssetItem and get their own handles. Initialize builds the cache and must
 * run before Load or LoadAsync, which use it without a null check. A cache miss in LoadAsync
 * stores a placeholder item tagged with the request id, and the load callback fills it in later.
 * Sweep ages entries through GcGenerationStrategy, and entries that are dropped are released. Dump
 * writes every entry, sorted, to the log file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Common;
using UnityThreading;
using Object = UnityEngine.Object;
using ThreadPriority = UnityEngine.ThreadPriority;
using SolriTra;

namespace IxriNix.ArcReactor
{
	public class AssetCache : BaseAssetCache
	{
		/// <summary>
		/// Sets generation timing: an entry at generation gen moves up once it has lived past gen
		/// times the lifetime, and it can be collected once it has gone untouched that long.
		/// </summary>
		protected class GcGenerationStrategy : IGcGenerationStrategy
		{
			
			private const int MAX_GENERATION_INDEX = 60;
			private const int MAX_GENERATION_DELTA = 10 * 1000;
			internal int _maxGen = MAX_GENERATION_INDEX;
			internal int _genDelta = MAX_GENERATION_DELTA;

			public GcGenerationStrategy(int maxGen = 0, int genDelta = 0)
			{
				// A zero or negative argument falls back to the default, so new
				// GcGenerationStrategy(0, 0) gives 60 generations of 10000 ms.
				if (maxGen <= 0)
				{
					maxGen = MAX_GENERATION_INDEX;
				}
				
				if (genDelta <= 0)
				{
					genDelta = MAX_GENERATION_DELTA;
				}

				_maxGen = maxGen;
				_genDelta = genDelta;
			}

			public static int Now()
			{
				return Common.Utils.GetSystemTicksMS();
			}

			public int GetMaxGenerationCount()
			{
				return _maxGen;
			}

			public int GetGenerationLifeTime()
			{
				return _genDelta;
			}

			public bool NextGeneration(int gen, int lived)
			{
				// With a 10000 ms lifetime, an entry at gen 3 moves up only after living more than
				// 30000 ms.
				return lived > (_genDelta * gen);
			}

			public bool Collectable(int gen, int last)
			{
				// The absolute difference keeps a last-touched time later than now from counting
				// as negative age; at gen 0 any elapsed time above zero is enough.
				return Math.Abs(Now() - last) > (_genDelta * gen);
			}
		}
		
		private DataCache<string, AssetItem> m_gcCache;
		private GcSweepingStrategy m_sweepingStrategy;
		private GcGenerationStrategy m_generationStrategy;

		public override int Count 
		{ 
			get
			{
				return (null == m_gcCache) ? 0 : m_gcCache.Count;
			}
		}
		
		public override void Initialize ()
		{
			// Repeat calls keep the existing cache and its entries.
			if (null == m_gcCache)
			{
				m_sweepingStrategy = GetGCSweepingStrategy();
				m_generationStrategy = GetGCGenerationStrategy();

				m_gcCache = new DataCache<string, AssetItem>(DefaultCacheSweepIntervalMS
				                                             , GetGCSweepingStrategy()
				                                             , GetGCGenerationStrategy()
				                                             , (item) => { if (null != item) item.Release(); }
				                                             , AssetItem.Collectable);
			}
		}
		
		public override void Uninitialize ()
		{
			if (null != m_gcCache)
			{
				m_gcCache.Clear();
				m_gcCache = null;
			}
		}
		
		public override void Clear()
		{
			if (null != m_gcCache)
			{
				m_gcCache.Clear();
			}
		}
		
		#region Asset GC

		private const int DefaultCacheSweepIntervalMS = 1000;

		public override void Sweep(bool force)
		{
			if (null != m_gcCache)
			{
				try
				{
					// A forced sweep passes ForceSweep; otherwise Acceptable is passed and the
					// DataCache decides how much to sweep.
					m_gcCache.Sweep(force ? DataCacheSweepLevel.ForceSweep : DataCacheSweepLevel.Acceptable);
				}
				catch(Exception e)
				{
					// Exceptions from the sweep are logged and not rethrown, so a failed sweep
					// does not stop the caller.
					UnityEngine.Debug.LogException(e);
				}
			}
		}

		protected virtual GcSweepingStrategy GetGCSweepingStrategy()
		{
			return new GcSweepingStrategy(DefaultCacheSweepIntervalMS);
		}

		protected virtual GcGenerationStrategy GetGCGenerationStrategy()
		{
			return new GcGenerationStrategy(0, 0);
		}
			
		#endregion

		#region Asset Load API
		
		public override IAssetHandle LoadAsync(string assetPath, System.Action<uint, AssetObject> callback = null
		                                       , Type type = null, AssetTag tag = AssetTag.None
		                                       , AssetLoadFlag flags = 0
		                                       , ThreadPriority priority = ThreadPriority.Normal)
		{
			AssetItem item = null;
			uint asyncId = 0;
			uint hHanlder = AssetHandle.GenId();
			// A load is requested only on a cache miss; TryGetValue's third argument is passed as
			// true.
			if (!m_gcCache.TryGetValue(assetPath, out item, true))
			{
				string errorInfo;
				asyncId = m_loadAsyncFunc(assetPath, type, 
											(o) => {
												// The lambda reads item and asyncId when it runs, so
												// it accepts the result only while the cached item
												// is still this request's placeholder; an item
												// already finished by Load has asyncId reset and
												// fails the check.
												if (null != item && item.asyncId == asyncId)
												{
													item.asset = o;
													item.ready = true;
													item.asyncId = 0;
													item.FinishAsyncCallbacks();
												}
												else if (null != o && !o.isGameObject)
												{
													// Results that no item will take are unloaded,
													// except GameObjects.
													o.UnloadAsset();
												}
											}
 											, out errorInfo, flags, priority);
			}
			// A nonzero id means a load was just issued, so a placeholder with no asset is cached
			// for later calls to join.
			if (0 != asyncId)
			{
				item = new AssetItem(null, tag);
				item.asyncId = asyncId;
				item.fullName = assetPath;
				item.AddAsyncCallback(hHanlder, callback);

				m_gcCache.Add(assetPath, item);
			}
			else if (null != item)
			{
				item.tag |= tag;
                item.AddAsyncCallback(hHanlder, callback);
				// If the asset is already loaded, callbacks run on the Unity dispatcher and not
				// inside this call.
				if (item.ready)
				{
					var _item = item;
					UnityThreadHelper.Dispatcher.Dispatch(() => { _item.FinishAsyncCallbacks(); });
				}
			}
			if (null != item)
			{
				return new AssetHandle(item, hHanlder, tag);
			}
			
			// Reached when the path was not cached and the loader returned id 0.
			return null;
		}
		
		public override IAssetHandle Load(string assetPath, Type type = null, AssetTag tag = AssetTag.None
		                                  , AssetLoadFlag flags = 0)
		{
			AssetItem item = null;
			m_gcCache.TryGetValue(assetPath, out item, true);
			// Also covers a pending async placeholder, which is filled in by this blocking load.
			if (null == item || !item.ready)
			{
				string errorInfo;
				var asset = m_loadFunc(assetPath, type, out errorInfo, flags); 
				if (null == item)
				{
					item = new AssetItem(asset, tag);
					m_gcCache.Add(assetPath, item);
				}
                item.ready = true;
                item.asset = asset;
				item.tag |= tag;
				item.fullName = assetPath;

				// Cancel runs before the waiting async callbacks are given the synchronously
				// loaded asset.
				item.Cancel();
				item.FinishAsyncCallbacks();
			}
			if (null != item)
			{
				// Synchronous handles carry callback id 0.
				return new AssetHandle(item, 0, tag);
			}
			return null;
		}
		
		#endregion

		#region Special Asset API

		public override bool SetImmortal(string assetPath, bool enable)
		{
			if (null != m_gcCache)
			{
				if (enable)
				{
					// The immortal count is increased and decreased per path; the call returns
					// false when the cache is not initialized.
					return m_gcCache.IncreaseImmortalCount(assetPath);
				}
				else
				{
					return m_gcCache.DecreaseImmortalCount(assetPath);
				}
			}
			return false;
		}

		#endregion

		#region Dump Info

		private static string FormatDeltaTimeMS(int timeMS)
		{
			// Divides by 1000 and prints unpadded minutes:seconds; for example 125000 ms gives
			// "2:5".
			int secs = timeMS / DefaultCacheSweepIntervalMS;
			return string.Format("{0}:{1}", secs / 60, secs % 60);
		}

		private static string FormatTimeMS(int timeMS)
		{
			int secs = timeMS / DefaultCacheSweepIntervalMS;
			return string.Format("{0}:{1}", secs / 60, secs % 60);
		}

		private static void PrintItem(StringBuilder stringBuilder, DataCache<string, AssetItem>.CacheValueInfo info)
		{
            stringBuilder.AppendFormat(string.Format("{0}: gen = {1}, last = {2}, live = {3}, ref = {4}{5}{6}"
													, info.key
													, info.generation
													, FormatTimeMS(info.lastTouchedTime)
													, FormatDeltaTimeMS(info.livedTime)
													, info.value.refCount
													, System.Environment.NewLine
                                        , info.value.stackInfo ?? "..."));
            stringBuilder.AppendLine();
		}
		
		private void _DumpInfo(StringBuilder stringBuilder, Action<StringBuilder, DataCache<string, AssetItem>.CacheValueInfo> func)
		{
			if (null != m_gcCache)
			{
				var list = new List<DataCache<string, AssetItem>.CacheValueInfo>();
				
				// Entry info is gathered through the Clear overload's callback, which returns true
				// for every entry it is given.
				m_gcCache.Clear(
					(info) => {
						list.Add(info); 
						return true;});
				
				if (list.Count > 0)
				{
					// Sorts ascending by immortal count, then generation, lived time and
					// last-touched time, and breaks ties by key.
					list.Sort(
						(l, r) => 
						{
							int cnti = (int)l.immortalCount;
							int cntj = (int)r.immortalCount;
							if (cnti != cntj)
							{
								return cnti-cntj;
							}
							if (l.generation != r.generation) 
							{
								return l.generation - r.generation;
							}
							if (l.livedTime != r.livedTime)
							{
								return l.livedTime - r.livedTime;
							}
							if (l.lastTouchedTime != r.lastTouchedTime)
							{
								return l.lastTouchedTime -r.lastTouchedTime;
							}
							
							return l.key.CompareTo(r.key);
						});
					
					for(int i = 0; i < list.Count; ++i)
					{ 
						var info = list[i];
						func(stringBuilder, info);
					}
				}
			}
		}

		public override void Dump ()
		{
			try
			{
			    var sb = StringUtils.newStringBuilder;
				try
				{
					sb.AppendLine ("AssetCache dump begin...");

					_DumpInfo(sb, PrintItem);
				}
				finally
				{
					sb.AppendLine ("AssetCache dump end.");
					LogFile.Instance.Log(sb.ToString());
				}
			}
			catch(Exception e)
			{
				LogFile.Instance.LogException(e);
			}
		}

		#endregion
	}
}
