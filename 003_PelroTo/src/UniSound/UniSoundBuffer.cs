/*
 * UniSoundBuffer holds one audio clip for a data path and tracks its state with placeholder,
 * loading and error flags. Loading and releasing go through the static delegates _loader and
 * _unloader, which this class never assigns. Buffers that finish loading are registered in the
 * shared static _audioCache under their path. Load records the path and, unless only info is
 * wanted, calls the loader; Prefetch (also reached through GetData) loads on demand, and loader
 * callbacks plus a coroutine finish asynchronous loads. Unload and Release remove the path from
 * the cache and drop the clip.
 */
using Common;
using SolriTra;
using SolriTra.Internal;
using MEC;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniSound {
    /// <summary>
    /// 音情報
    /// </summary>
	public class UniSoundBuffer {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UniSoundBuffer() {
            // The type starts as UnDefine and is passed to the loader as it is.
            m_type = SoundSourceType.UnDefine;
        }

		public UniSoundBuffer(SoundSourceType _type) {
			m_type = _type;
		}
		
		public void AddRef() {
			m_refCount++;
		}
		public void DecRef() {
			// The count stops at 0 instead of wrapping the unsigned field.
			if (m_refCount > 0) {
				m_refCount--;
			}
		}

		public static void ClearCacheAll() {
			if (_audioCache != null) {
				_audioCache.Clear();
			}
		}

		public static void Sweep(bool force = false) {
			if (_audioCache != null) {
				_audioCache.Sweep(force ? DataCacheSweepLevel.Force : DataCacheSweepLevel.Normal);
			}
		}

		public bool IncreaseImmortalCount() {
			// A buffer without a path returns false without touching the cache, which must exist
			// when a path is set.
			if (!string.IsNullOrEmpty(m_dataPath)) {
				if (_audioCache.IncreaseImmortalCount(m_dataPath)) {
					return true;
				}
			}
			return false;
		}
		public bool DecreaseImmortalCount() {
			if (!string.IsNullOrEmpty(m_dataPath)) {
				if (_audioCache.DecreaseImmortalCount(m_dataPath)) {
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Needs both a clip and an asset. The previous asset is handed to _unloader before the new
        /// one is kept, and the result is true only when the cache accepts the path; m_clip is set
        /// even when it does not.
        /// </summary>
        private bool EnCache(AudioClip data, AssetObject asset) {
            if ( data != null && asset != null ) {
				m_clip = data;

				_unloader(ref m_asset);
				m_asset = asset;
				if (_audioCache != null) {
					if (_audioCache.Add(m_dataPath, this)) {
						return true;
					}
				}
            }
            return false;
        }

		/// <summary>
		/// The extension is lowercased before matching: "bgm.MP3" gives MP3, "se.ogg" gives
		/// UnDefine.
		/// </summary>
		public static SoundSourceType GetSourceTypeFromName(string fileName, out string baseFileName) {
			string extName;
			SoundSourceType r = SoundSourceType.UnDefine;
            StringUtils.SplitBaseFilename(fileName, out baseFileName, out extName);
            StringUtils.ToLower(ref extName);
            switch (extName) {
                case "wav":
                    r = SoundSourceType.Wave;
                    break;
                case "mp3":
                    r = SoundSourceType.MP3;
                    break;
                default:
                    break;
            }
			return r;
		}
		
		public bool Loaded() {
			// A placeholder clip doesn't count, but a failed load does, so waiting loops end on
			// errors.
			return ((m_clip != null && m_isPlaceholder == false) || m_errorFile == true);
		}

		public bool IsLoading() {
			return m_isLoading;
		}

		/// <summary>
		/// アクセスパスを取得
		/// </summary>
		public string GetDataPath() {
			return m_dataPath;
		}

        /// <summary>
        /// 読み込む
        /// </summary>
        /// <param name="baseFileName">ファイル名</param>
		public HSndErr Load(string baseFileName, UniSoundSystemCore system, bool onlyInfo) {
			//バッファに読み込む
			AudioClip clip = null;
			AssetObject assetObj = null;

            m_isPlaceholder = true;
			m_dataPath = baseFileName;

			//バッファにすでに入っているか確認し、入ってなかったら読み込む
			if ((onlyInfo == false) && (_loader != null) && (m_errorFile == false)) {
				m_isPlaceholder = true;
				m_isLoading = true;
				// The loader can clear m_isPlaceholder through ref; qre is read again after
				// the call.
				bool qre = m_isPlaceholder;
				try {
					assetObj = _loader(baseFileName, m_type,
						ref m_isPlaceholder, (asyncRet) => {
							if (asyncRet != null) {
								// A result is accepted only while loading is still under way, the
								// path is set, and the object is a real clip. Anything else,
								// including a callback that arrives after Unload or Release
								// cleared m_isLoading, marks the buffer as an error with the empty
								// clip.
								if (m_isLoading && m_dataPath != null && asyncRet.obj != null && asyncRet.obj != UniSoundSystem.emptyAudioClip) {
									m_clip = asyncRet.obj as AudioClip;
									if (m_clip != null) {
										m_asset = asyncRet;
										m_isLoading = false;
										return;
									}
								}
							}
							m_isPlaceholder = true;
							_unloader(ref m_asset);
							m_clip = UniSoundSystem.emptyAudioClip;
							m_errorFile = true;
                            LogFile.Instance.LogError("load AudioClip failed: {0}", m_dataPath ?? String.Empty);
							m_isLoading = false;
						});

					if (assetObj != null) {
						clip = assetObj.obj as AudioClip;
					}
				} finally {
					qre = m_isPlaceholder;
					if (qre == false) {
						m_isLoading = false;
					}
				}

				// A clip returned at once is cached, and a failed cache insert returns FAIL. If no
				// clip has arrived yet, the empty clip is assigned so m_clip is not null while the
				// load is pending.
				if (clip != null) {
					if (!EnCache(clip, assetObj)) {
						LogFile.Instance.LogError("SoundBuffer.Load.EnCache failed.");
						return HSndErr.FAIL;
					}
				} else if (m_clip == null) {
					m_clip = UniSoundSystem.emptyAudioClip;
				}
			} else {
				clip = UniSoundSystem.emptyAudioClip;
				m_clip = clip;
			}

            if (m_clip == null) {
                return HSndErr.FAIL;
            }
			return HSndErr.OK;
		}

		/// <summary>
        /// クリア
        /// </summary>
        public HSndErr Unload() {
			// Keeps m_dataPath and m_type so Prefetch can load again; m_asset is not passed to
			// _unloader here, unlike in Release.
			if (m_dataPath != null) { _audioCache.Remove(m_dataPath); }

			//なんか作ってたら削除
			if (!m_isPlaceholder && m_clip != null && m_clip != UniSoundSystem.emptyAudioClip) {
				m_clip = null;
			}
			m_clip = null;

			m_isLoading = false;
			m_errorFile = false;

            return HSndErr.OK;
        }

		public HSndErr Release() {
			if (m_dataPath != null) {
				if (_audioCache != null) {
					_audioCache.Remove(m_dataPath);
				}
			}

			m_clip = null;
			if (_unloader != null) {
				// Unlike Unload, this also releases the asset and resets the type; the path stays
				// set.
				_unloader(ref m_asset);
			}

			m_isLoading = false;
			m_errorFile = false;

			m_type = SoundSourceType.UnDefine;

			return HSndErr.OK;
		}

        private System.Collections.Generic.IEnumerator<float> _WaitForAudioClipLoading(AudioClip waitObj, AssetObject assetObj) {
			AudioClip _waitObj = waitObj;
			int count = 0;
			// Waits one frame per pass while this clip is still current and still loading, for at
			// most 99 passes, and stops early if m_clip was replaced.
			while ((_waitObj != null) && (_waitObj == m_clip) && (waitObj.loadState == AudioDataLoadState.Loading)) {
				if (++count >= 100) {
					break;
				}
				if (count == 1) {
					LogFile.Instance.Log("Wait for AudioClip[{0}:{1}] loading...", waitObj, assetObj.path);
				}
				yield return 0f;
			}
			// Finishing only when m_clip is still the awaited clip keeps a newer load from being
			// overwritten; a clip that is still loading after the limit is logged but marked
			// finished anyway.
			if (m_clip == _waitObj) {
				if ((m_clip == null) || (m_clip.loadState == AudioDataLoadState.Loading)) {
					LogFile.Instance.Log("Wait for AudioClip[{0}:{1}] loading faild!", waitObj, assetObj.path);
				}
				m_isPlaceholder = false;
				_unloader(ref m_asset);
				m_asset = assetObj;
				m_isLoading = false;
			}
        }

        /// <summary>
        /// データを先読みする
        /// </summary>
		public AudioClip Prefetch(bool async = true) {
			if (m_dataPath != null) {
				if (m_clip != null) {
					// A real clip, or a load already in progress, is returned as it is; a cache
					// entry that is not this buffer is logged.
					if ((m_isPlaceholder == false) || (m_isLoading == true)) {
						var hack = _audioCache.Get(m_dataPath);
						if (hack != this) {
							LogFile.Instance.LogError("Invalid AudioClip cache item : {0}", m_dataPath);
						}
						return m_clip;
					}
				}
				if (_loader != null) {
					if (m_isLoading == false && m_errorFile == false) {
						// An asynchronous request stays a placeholder until the callback runs; a
						// synchronous one is not a placeholder from the start.
						m_isPlaceholder = (async == true);
						m_isLoading = true;
						AudioClip clip = null;
						AssetObject assetObj = null;
						try {
							assetObj = _loader(m_dataPath, m_type,
								ref m_isPlaceholder, (asyncRet) => {
									if (asyncRet != null) {
										if (m_isLoading && m_dataPath != null && asyncRet.obj != null && asyncRet.obj != UniSoundSystem.emptyAudioClip) {
											m_clip = asyncRet.obj as AudioClip;
											if (m_clip != null) {
												// A clip that isn't fully loaded is finished in
												// _WaitForAudioClipLoading, so m_isLoading stays
												// true until then.
												if (m_clip.loadState != AudioDataLoadState.Loaded && Root.coro != null) {
													Root.coro.RunCoroutine(_WaitForAudioClipLoading(m_clip, asyncRet));
												} else {
													m_isPlaceholder = false;
													_unloader(ref m_asset);
													m_asset = asyncRet;
													m_isLoading = false;
												}
												return;
											}
										}
									} else {
										// A null result marks an error, and m_errorFile then
										// blocks further loader calls until Unload or Release
										// clears it.
										m_isPlaceholder = true;
										_unloader(ref m_asset);
										m_clip = UniSoundSystem.emptyAudioClip;
										m_errorFile = true;
                                        LogFile.Instance.LogError("load AudioClip failed: {0}", m_dataPath ?? String.Empty);
									}
									m_isLoading = false;
								});

							if (assetObj != null) {
								clip = assetObj.obj as AudioClip;
							}
						} finally {
							if ((async == false) || (m_isPlaceholder == false)) {
								m_isLoading = false;
							}
						}
						// Cached only when no entry exists for the path. If there is no clip or
						// asset yet, EnCache returns false, so the returned asset goes to
						// _unloader and the failure is logged.
						if (_audioCache.Get(m_dataPath) == null) {
							if (EnCache(clip, assetObj)) {
								return m_clip;
							}
							if (_unloader != null) {
								_unloader(ref assetObj);
							}
							LogFile.Instance.LogError("Prefetch AudioClip failed.");
						}
					}
				}
			} else {
				m_isPlaceholder = false;
				m_errorFile = true;
				_unloader(ref m_asset);
				m_clip = UniSoundSystem.emptyAudioClip;
			}
			return m_clip;
		}
		
		/// <summary>
		/// データを取得
		/// </summary>
		public AudioClip GetData() {
			// Always prefetches asynchronously, so the result may be the empty or an unfinished
			// clip.
			return Prefetch(true);
		}

        /// <summary>
        /// サウンドのタイプを取得
        /// </summary>
		public SoundSourceType GetSourceType() {
			return m_type;
		}

        private SoundSourceType m_type = SoundSourceType.UnDefine;
        private bool m_isPlaceholder;
        private bool m_isLoading;
        private bool m_errorFile;
		/// <summary>
		/// Starts empty, not null, so Prefetch takes the loading branch instead of the error
		/// branch.
		/// </summary>
		private string m_dataPath = String.Empty;
		public AudioClip m_clip;
        public AssetObject m_asset;
        public uint m_refCount;

        /// <summary>
        /// When the loader clears isPlaceholder through ref, the code treats the returned asset as
        /// a finished synchronous load; otherwise it waits for asyncCallback.
        /// </summary>
        public delegate AssetObject LoadFunc(string path, SoundSourceType type, ref bool isPlaceholder, Action<AssetObject> asyncCallback);
        public delegate bool UnloadFunc(ref AssetObject clip);
        public static LoadFunc _loader;
        public static UnloadFunc _unloader;

		public static Common.DataCache<string, UniSoundBuffer> _audioCache;

		public static bool IsExist(string name) {
			bool ret = false;
			UniSoundBuffer buf = null;
			// True only for a cached buffer whose clip is no longer a placeholder.
			if (_audioCache.TryGetValue(name, out buf, true)) {
				ret = (buf.m_isPlaceholder == false);
			}
			return ret;
		}
	}
}
