/*
 * Keeps assets pinned in their pools while a preload set is alive. Each cache item raises an
 * immortal count on a prefab, VFX or sound entry when it is created, and lowers the count again
 * when it is disposed. AssetsPreloadCache collects items, reports when all have finished loading,
 * and disposes them together. Finalizers release nothing directly. They post Dispose(false) to
 * UnityThreadHelper's dispatcher, and the items post their count decreases there as well, so pool
 * calls run on dispatched work and not on the finalizer thread.
 */
namespace PelnoTra
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Base class for one pinned asset. Subclasses start loading in their constructor, set m_loaded
    /// when the load completes, and drop the pin in ReleaseUnmanaged.
    /// </summary>
    public class AssetsPreloadCacheItem : IDisposable
    {
        protected bool m_loaded;
        private bool m_disposed;

        /// <summary>
        /// Disposal is posted to the dispatcher instead of being done here. Dispose(false) then
        /// skips ReleaseManaged.
        /// </summary>
        ~AssetsPreloadCacheItem()
        {
            UnityThreadHelper.Dispatcher.Dispatch(() =>
            {
                Dispose(false);
            });
        }

        public bool loaded { get { return m_loaded; } }
        /// <summary>
        /// Explicit release runs both release steps and suppresses the finalizer, so no later
        /// Dispose(false) is posted. A second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (!m_disposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
        /// <summary>
        /// Order of steps: the unmanaged release runs first and receives the disposing flag,
        /// managed fields are cleared only on explicit disposal, and the item is then marked
        /// disposed so that repeated calls return early.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }
            ReleaseUnmanaged(disposing);//清空所有非托管资源(包括Managed有引用非托管的资源)
            if (disposing)
            {
                ReleaseManaged();//清空所有托管资源
            }
            m_disposed = true;
        }
        protected virtual void ReleaseUnmanaged(bool disposing)
        {
        }
        protected virtual void ReleaseManaged()
        {
        }
    }

    /// <summary>
    /// Owns a list of items. Clear disposes and empties the list but keeps the cache usable, while
    /// Dispose ends it.
    /// </summary>
    public class AssetsPreloadCache : IDisposable
    {
        private bool m_disposed;
        private List<AssetsPreloadCacheItem> m_caches = new List<AssetsPreloadCacheItem>();

        ~AssetsPreloadCache()
        {
            UnityThreadHelper.Dispatcher.Dispatch(() =>
            {
                Dispose(false);
            });
        }

        public void Dispose()
        {
            if (!m_disposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }
        protected virtual void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }
            // Every item is disposed on both the explicit path and the finalizer path. Explicit
            // disposal then sets m_caches to null, which is why Clear and IsAllLoaded check for
            // null.
            if (m_caches != null)
            {
                for (int i = 0; i < m_caches.Count; ++i)
                {
                    m_caches[i].Dispose();
                }
                m_caches.Clear();
            }
            if (disposing)
            {
                m_caches = null;
            }
            m_disposed = true;
        }

        /// <summary>
        /// Null items are ignored, so the list never holds null.
        /// </summary>
        public void Add(AssetsPreloadCacheItem item)
        {
            if (item != null)
            {
                m_caches.Add(item);
            }
        }

        public void Clear()
        {
            if (m_caches != null)
            {
                for (int i = 0; i < m_caches.Count; ++i)
                {
                    m_caches[i].Dispose();
                }
                m_caches.Clear();
            }
        }

        /// <summary>
        /// Returns true when every item reports loaded, and an empty or disposed cache counts as
        /// loaded. Example: for items whose loaded values are true then false, the loop returns
        /// false at the second item.
        /// </summary>
        public bool IsAllLoaded()
        {
            if (m_caches != null)
            {
                for (int i = 0; i < m_caches.Count; ++i)
                {
                    if (!m_caches[i].loaded)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Pins one prefab in the shared prefab loader's pool.
    /// </summary>
    public class ScenePrefabCacheItem : AssetsPreloadCacheItem
    {
        private string m_prefabPath;

        public ScenePrefabCacheItem(string prefabPath)
        {
            // m_prefabPath is set only in the load callback. Disposing the item before that
            // callback runs therefore decreases nothing.
            IncreasePrefabImmortalCount(prefabPath);
        }

        private void IncreasePrefabImmortalCount(string prefabPath)
        {
            PelroTo.PrefabLoader.PreloadPrefab(prefabPath, true, IncreaseImmortal, PelroTo.PrefabLoader.UpdatePoolType.View);
        }
        /// <summary>
        /// Load callback. m_loaded is set first, so the item counts as loaded even when the pool
        /// has no entry for the path. The path is recorded only after the count is raised, so any
        /// later decrease matches a real increase. The finally block calls UnlockPrefabPoolsRef
        /// even if raising the count throws.
        /// </summary>
        private void IncreaseImmortal(SpawnPool pool, string prefabPath)
        {
            m_loaded = true;
            try
            {
                PrefabPool prefabPool = pool.GetPrefabPool(prefabPath);
                if (null != prefabPool)
                {
                    prefabPool.IncreaseImmortalCount();
                    m_prefabPath = prefabPath;
                }
            }
            finally
            {
                pool.UnlockPrefabPoolsRef();
            }
        }
        /// <summary>
        /// Looks the pool up again at release time. It does nothing if the path is empty or if the
        /// pool or its entry no longer exists.
        /// </summary>
        private void DecreasePrefabImmortalCount(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                var pool = PelroTo.PrefabLoader.pool;
                if (pool != null)
                {
                    var prefabPool = pool.GetPrefabPool(filePath);
                    if (prefabPool != null)
                    {
                        prefabPool.DecreaseImmortalCount();
                    }
                }
            }
        }
        /// <summary>
        /// Explicit disposal decreases the count at once. On the finalizer path the path is copied
        /// into a local and the decrease is posted to the dispatcher.
        /// </summary>
        protected override void ReleaseUnmanaged(bool disposing)
        {
            if (disposing)
            {
                DecreasePrefabImmortalCount(m_prefabPath);
            }
            else
            {
                if (!string.IsNullOrEmpty(m_prefabPath))
                {
                    string temp = m_prefabPath;
                    UnityThreadHelper.Dispatcher.Dispatch(() =>
                    {
                        DecreasePrefabImmortalCount(temp);
                    });
                }
            }
        }

        protected override void ReleaseManaged()
        {
            m_prefabPath = null;
        }
    }

    /// <summary>
    /// Pins one VFX prefab. m_vfxPrefabPath keeps the name as it was requested, and
    /// m_vfxFullPrefabPath keeps the pool path reported by the load callback. Decreases use only
    /// the pool path, with needRootPath set to false.
    /// </summary>
    public class VFXPrefabCacheItem : AssetsPreloadCacheItem
    {
        private string m_vfxPrefabPath;
        private string m_vfxFullPrefabPath;
        public VFXPrefabCacheItem(string vfxPrefabPath)
        {
            IncreaseVFXImmortalCount(vfxPrefabPath, true);
            // The manager's event holds a reference to this item until ReleaseUnmanaged removes
            // the handler.
            PelroTo.VFXManager.sharedInstance.onNotifyVFXQualityLevelChanged += NotifyVFXQualityLevelChanged;
        }

        private void IncreaseVFXImmortalCount(string prefabName, bool needRootPath)
        {
            m_vfxPrefabPath = prefabName;
            PelroTo.VFXManager.sharedInstance.PreloadPrefab(prefabName, needRootPath, true, IncreaseImmortal, PelroTo.VFXManager.UpdatePoolType.View);
        }

        private void IncreaseImmortal(SpawnPool pool, string prefabPath)
        {
            m_loaded = true;
            try
            {
                PrefabPool prefabPool = pool.GetPrefabPool(prefabPath);
                if (null != prefabPool)
                {
                    prefabPool.IncreaseImmortalCount();
                    m_vfxFullPrefabPath = prefabPath;
                }
            }
            finally
            {
                pool.UnlockPrefabPoolsRef();
            }
        }

        private void DecreaseVFXImmortalCount(string prefabName, bool needRootPath)
        {
            if (PelroTo.VFXManager.valid)
            {
                var pool = PelroTo.VFXManager.sharedInstance.pool;
                if (pool != null)
                {
                    var prefabPool = pool.GetPrefabPool(PelroTo.VFXManager.FixPath(prefabName, needRootPath));
                    if (prefabPool != null)
                    {
                        prefabPool.DecreaseImmortalCount();
                    }
                }
            }
        }

        /// <summary>
        /// Drops the current pin and requests the prefab again by its original name.
        /// m_vfxFullPrefabPath stays null until the new load callback runs, so a release in between
        /// decreases nothing.
        /// </summary>
        private void NotifyVFXQualityLevelChanged(PelroTo.VFXQualityLevel oldVal, PelroTo.VFXQualityLevel newVal)
        {
            if (PelroTo.VFXManager.valid)
            {
                if (!string.IsNullOrEmpty(m_vfxFullPrefabPath))
                {
                    DecreaseVFXImmortalCount(m_vfxFullPrefabPath, false);
                    m_vfxFullPrefabPath = null;
                }
                IncreaseVFXImmortalCount(m_vfxPrefabPath, true);
            }
        }
        /// <summary>
        /// Nothing is released, and the handler is not removed, when the VFX manager is no longer
        /// valid.
        /// </summary>
        protected override void ReleaseUnmanaged(bool disposing)
        {
            if (PelroTo.VFXManager.valid)
            {
                if (disposing)
                {
                    if (!string.IsNullOrEmpty(m_vfxFullPrefabPath))
                    {
                        DecreaseVFXImmortalCount(m_vfxFullPrefabPath, false);
                        m_vfxFullPrefabPath = null;
                    }
                    PelroTo.VFXManager.sharedInstance.onNotifyVFXQualityLevelChanged -= NotifyVFXQualityLevelChanged;
                }
                else
                {
                    // Finalizer path: the path is copied, and both the decrease and the handler
                    // removal run on work posted to the dispatcher.
                    string path = m_vfxFullPrefabPath;
                    UnityThreadHelper.Dispatcher.Dispatch(() =>
                    {
                        if (!string.IsNullOrEmpty(path))
                        {
                            DecreaseVFXImmortalCount(path, false);
                        }
                        PelroTo.VFXManager.sharedInstance.onNotifyVFXQualityLevelChanged -= NotifyVFXQualityLevelChanged;
                    });
                }
            }
        }

        protected override void ReleaseManaged()
        {
            m_vfxPrefabPath = null;
            m_vfxFullPrefabPath = null;
        }
    }

    /// <summary>
    /// Pins one sound effect; prepare and increase run at once, so m_loaded is set as soon as
    /// the count is raised.
    /// </summary>
    public class SoundPrefabCacheItem: AssetsPreloadCacheItem
    {
        private string m_soundPrefabPath;
        public SoundPrefabCacheItem(string soundPrefabPath)
        {
            IncreaseSoundImmortalCount(soundPrefabPath);
        }

        private void IncreaseSoundImmortalCount(string soundName)
        {
            m_soundPrefabPath = soundName;
            UniSoundSystem.sharedInstance.PrepareSoundFX(m_soundPrefabPath, false);
            UniSoundSystem.sharedInstance.IncreaseSoundFXImmortalCount(m_soundPrefabPath);
            m_loaded = true;
        }

        private void DecreaseSoundImmortalCount(string prefabName)
        {
            UniSoundSystem.sharedInstance.DecreaseSoundFXImmortalCount(prefabName);
        }

        /// <summary>
        /// Both paths skip an empty path. On the finalizer path the decrease runs on posted work
        /// using a copied path.
        /// </summary>
        protected override void ReleaseUnmanaged(bool disposing)
        {
            if (disposing)
            {
                if (!string.IsNullOrEmpty(m_soundPrefabPath))
                {
                    DecreaseSoundImmortalCount(m_soundPrefabPath);
                }
            }
            else
            {
                string path = m_soundPrefabPath;
                UnityThreadHelper.Dispatcher.Dispatch(() =>
                {
                    if (!string.IsNullOrEmpty(path))
                    {
                        DecreaseSoundImmortalCount(path);
                    }
                });
            }
        }

        protected override void ReleaseManaged()
        {
            m_soundPrefabPath = null;
        }
    }
}
