/*
 * Static front end that installs the loader, unloader and cache used by UniSoundBuffer, whose
 * static fields it wraps. InitializeCache must run before any buffer loads, and
 * UniSoundSetup.Ensure calls it before the sound system starts. Loads resolve a path plus an
 * extension from the source type, optionally within the current asset variant, either
 * synchronously or asynchronously. When nothing can be loaded, a shared empty clip is returned,
 * and unloading never releases that clip. A generation strategy decides when idle buffers may be
 * evicted.
 */
using UnityEngine;
using System;
using Common;
using SolriTra;

namespace UniSound 
{
	public class UniSoundBufferEx
	{
		//音效加载风格
		private static bool _loadWithVariant = false;

		/// <summary>
		/// True only after InitializeCache has created the cache.
		/// </summary>
		public static bool valid
		{
			get { return audioCache != null; }
		}

		public static bool loadWithVariant
		{
			get { return _loadWithVariant; }
			set
			{ 
				if(_loadWithVariant != value)
				{
					_loadWithVariant = value;
					LogFile.Instance.Log("UniSoundBufferEx: loadWithVariant = {0}", _loadWithVariant);
				}
			}
		}

		#region AudioClip的缓存处理
		public static DataCache<string, UniSoundBuffer> audioCache
		{
			get { return UniSoundBuffer._audioCache; }
			set { UniSoundBuffer._audioCache = value; }
		}

		static UniSoundBuffer.LoadFunc _loader
		{
			get { return UniSoundBuffer._loader; }
			set { UniSoundBuffer._loader = value; }
		}

		static UniSoundBuffer.UnloadFunc _unloader
		{
			get { return UniSoundBuffer._unloader; }
			set { UniSoundBuffer._unloader = value; }
		}

		public static void SetGCEnabled(bool enabled = true)
        {
            if (audioCache != null)
                audioCache.EnableSweep(enabled);
        }

        public static bool IsGCEnabled()
        {
            return audioCache != null && audioCache.IsSweepEnabled();
        }

        public static void Sweep(DataCacheSweepLevel level = DataCacheSweepLevel.Low)
        {
            if (audioCache != null)
                audioCache.Sweep(level);
        }
		
		#region Core
		//锁时间比较长，不能太频繁地使用AudioBuffer的同步操作，堵塞UI
		public static void InitializeCache()
		{
			// The load and unload hooks are installed before the cache, and any previous cache is
			// cleared before it is replaced.
			_loader = _LoadFunc;
			_unloader = _UnloadFunc;

			if (audioCache != null)
			{
				audioCache.Clear();
			}

            audioCache = new DataCache<string, UniSoundBuffer>(
                             max: 1000,
							 gcs: null,
							 gg: new _GcGenerationStrategy(),
                             erase: (UniSoundBuffer buf) => {
                                // Eviction unloads the asset and drops the clip reference.
                                if (buf.m_asset != null)
                                {
                                    _UnloadFunc(ref buf.m_asset);
                                }

                                buf.m_clip = null;
                             },
                             collectable: Collectable
                         );
		}

		/// <summary>
		/// A null entry is reported as Dropout. A buffer with no clip, or with no references and no
		/// load in progress, can be evicted; anything else is reported as Unused.
		/// </summary>
		static DataCacheCollectableFlag Collectable(UniSoundBuffer buf)
        {
            if (buf != null)
            {
				if(buf.m_clip==null || (buf.m_refCount<=0 && !buf.IsLoading()))
                	return DataCacheCollectableFlag.CanEvict;
				else
					return DataCacheCollectableFlag.Unused;
            }
            else
            {
                return DataCacheCollectableFlag.Dropout;
            }
        }

		#endregion

		static AssetObject _LoadFunc(string dataPath, SoundSourceType type, ref bool isPlaceholder, Action<AssetObject> asyncCallback)
		{
            AudioClip emptyClip = UniSoundSystem.emptyAudioClip;

            AssetObject audioInfo = null;

			// Outside play mode, loading is always synchronous.
			if(!Application.isPlaying)
				isPlaceholder = false;
			
			if (isPlaceholder)
			{
                AssetObject _retval = null;
                LoadAudioAsync(dataPath, type, (AssetObject o) => {
                    _retval = o;
                    asyncCallback(o);
                });
                // _retval is only set when the loader calls back before LoadAudioAsync returns;
                // otherwise it is null here, and the empty-clip placeholder is returned while the
                // real asset arrives through asyncCallback.
                audioInfo = _retval;
			}
			else
			{
				isPlaceholder = false;
				if (!string.IsNullOrEmpty(dataPath))
				{
					audioInfo = LoadAudio(dataPath, type);
				}
			}

			// An empty path, an unknown extension or a failed load all yield the shared empty clip
			// instead of null.
			if (audioInfo == null)
			{
				audioInfo = new AssetObject(emptyClip, string.Empty);
			}

			return audioInfo;
		}

		static bool _UnloadFunc(ref AssetObject asset)
		{
			if (asset != null)
			{
                // The shared empty clip is never unloaded, because every placeholder points at it.
                if (asset.obj != UniSoundSystem.emptyAudioClip)
                {
                    asset.UnloadAsset();
                }
                // The caller's reference is cleared, and the return value reports whether there
                // was anything to unload.
                asset = null;
				return true;
			}
			return false;
		}

		public static string GetSoundSourceTypeExt(SoundSourceType type)
		{
			string ret = null;
			switch (type)
			{
				case SoundSourceType.MP3:
					ret = ".mp3";
					break;
				case SoundSourceType.Wave:
					ret = ".wav";
					break;
				default:
					// Only MP3 and Wave map to an extension; any other type returns an empty
					// string, which makes both load paths do nothing.
					ret = string.Empty;
					break;
			}

			return ret;
		}

        static AssetObject LoadAudio(string audioPath, SoundSourceType type)
        {
            string ext = GetSoundSourceTypeExt(type);
            if (!string.IsNullOrEmpty(ext))
            {
                string fullPath = audioPath + ext;
				if(_loadWithVariant)
				{
					var curAssetVariant = GlobalStatus.curAssetVariant;
					if (!string.IsNullOrEmpty(curAssetVariant))
					{
						using (var v = new AssetLoader.VariantGuard(curAssetVariant))
						{
							bool found = true;
							// The variant-scoped load is used only when the asset exists in that
							// variant.
							if (AssetLoader.ExistsWithVariant(fullPath, typeof(AudioClip), ref found) && found) 
							{
								return AssetLoader.Load(fullPath, typeof(AudioClip), AssetLoadFlag.StrongReferences);
							}
						}
					}
					// The fallback runs after the guard has been disposed, so it loads with
					// whatever variant setting applies outside it.
					return AssetLoader.Load(fullPath, typeof(AudioClip), AssetLoadFlag.StrongReferences);
                }
                else
                {
					// With variant loading off, the guard forces an empty variant for the duration
					// of the load.
					using (var v = new AssetLoader.VariantGuard(string.Empty))
					{
						return AssetLoader.Load(fullPath, typeof(AudioClip), AssetLoadFlag.StrongReferences);
                    }
                }
            }
            return null;
        }

        static void LoadAudioAsync(string audioPath, SoundSourceType type, Action<AssetObject> action)
        {
            string ext = GetSoundSourceTypeExt(type);
            if (!string.IsNullOrEmpty(ext))
            {
                // The path the loader reports back through outter is not used.
                string outter;
                string fullPath = audioPath + ext;
                if(_loadWithVariant)
				{
					var curAssetVariant = GlobalStatus.curAssetVariant;
					if (!string.IsNullOrEmpty(curAssetVariant))
					{
						using (var v = new AssetLoader.VariantGuard(curAssetVariant))
						{
							bool found = true;
							if (AssetLoader.ExistsWithVariant(fullPath, typeof(AudioClip), ref found) && found) 
							{
								AssetLoader.LoadAsync(fullPath, 
													typeof(AudioClip),
													(AssetObject obj) =>
													{
														if (action != null)
														{
															action(obj);
														}
													},
													out outter,
													flags: AssetLoadFlag.StrongReferences,
													priority: Application.backgroundLoadingPriority);
						
								return;
							}
						}
					}

					AssetLoader.LoadAsync(fullPath, 
										typeof(AudioClip),
										(AssetObject obj) =>
										{
											if (action != null)
											{
												action(obj);
											}
										},
										out outter,
										flags: AssetLoadFlag.StrongReferences,
										priority: Application.backgroundLoadingPriority);
                }
                else
                {
					using (var v = new AssetLoader.VariantGuard(string.Empty))
					{
						AssetLoader.LoadAsync(fullPath, 
											typeof(AudioClip),
											(AssetObject obj) =>
											{
												if (action != null)
												{
													action(obj);
												}
											},
											out outter,
											flags: AssetLoadFlag.StrongReferences,
											priority: Application.backgroundLoadingPriority);
                    }
                }
            }
        }

		
		/// <summary>
		/// Ages cached buffers in up to 10 generations, each 6000 ticks long, where the ticks come
		/// from Utils.GetSystemTicksMS.
		/// </summary>
		internal class _GcGenerationStrategy : IGcGenerationStrategy
		{
			public const int MAX_GENERATION_INDEX = 10;

			internal const int 	_genDelta = 6000;

			public static int Now()
            {
                return Utils.GetSystemTicksMS();
            }

			public int GetMaxGenerationCount()
			{
				return MAX_GENERATION_INDEX;
			}

			public int GetGenerationLifeTime()
			{
				return _genDelta;
			}

			/// <summary>
			/// An entry moves up one generation after living longer than 6000 times its generation;
			/// for example, generation 2 moves up after 12000.
			/// </summary>
			public bool NextGeneration(int gen, int lived)
			{
				return lived > _genDelta * gen;
			}

			public bool Collectable(int gen, int last)
			{
				// An entry becomes collectable after being idle longer than 6000 times its
				// generation, so generation 3 needs more than 18000, and generation 0 only needs
				// any idle time at all.
				return Math.Abs(Now() - last) > _genDelta * gen;		//空闲足够长时间才允许回收
			}
		}
		#endregion
	}
}
