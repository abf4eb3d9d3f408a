using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Keyed cache whose entries age in generations. A sweep (allowed by the sweeping strategy, or
    /// forced) asks the collectable callback about each entry that is not immortal and collects it
    /// as the answer says; collected values go to the erase callback. An entry that survives a sweep
    /// moves up a generation once the generation strategy says so, which lengthens its life.
    /// </summary>
    public class DataCache<K, V>
    {
        public struct CacheValueInfo
        {
            public K key;
            public V value;
            public int generation;
            public int immortalCount;
            public int lastTouchedTime;
            public int livedTime;
        }

        private class Entry
        {
            internal V value;
            internal int generation = 1;
            internal int generationStart;
            internal int immortalCount;
            internal int createdTime;
            internal int lastTouchedTime;
        }

        private readonly Dictionary<K, Entry> m_entries = new Dictionary<K, Entry>();
        private readonly IGcSweepingStrategy m_sweeping;
        private readonly IGcGenerationStrategy m_generation;
        private readonly Action<V> m_erase;
        private readonly Func<V, DataCacheCollectableFlag> m_collectable;
        private bool m_sweepEnabled = true;

        /// <summary>
        /// max is the sweep interval in milliseconds used when no sweeping strategy is given.
        /// </summary>
        public DataCache(int max, IGcSweepingStrategy gcs, IGcGenerationStrategy gg, Action<V> erase, Func<V, DataCacheCollectableFlag> collectable)
        {
            m_sweeping = gcs ?? new GcSweepingStrategy(max);
            m_generation = gg ?? GcGenerationStrategy.sharedInstance;
            m_erase = erase;
            m_collectable = collectable;
        }

        public int Count
        {
            get { return m_entries.Count; }
        }

        public void EnableSweep(bool enable = true)
        {
            m_sweepEnabled = enable;
        }

        public bool IsSweepEnabled()
        {
            return m_sweepEnabled;
        }

        /// <summary>
        /// False, and nothing changes, when the key is already cached.
        /// </summary>
        public bool Add(K key, V value)
        {
            if (key == null || m_entries.ContainsKey(key))
                return false;
            int now = Utils.GetSystemTicksMS();
            m_entries.Add(key, new Entry() { value = value, generationStart = now, createdTime = now, lastTouchedTime = now });
            return true;
        }

        public V Get(K key)
        {
            V value;
            TryGetValue(key, out value, true);
            return value;
        }

        /// <summary>
        /// touch marks the entry as used now, which delays its collection.
        /// </summary>
        public bool TryGetValue(K key, out V value, bool touch = false)
        {
            Entry e;
            if (key != null && m_entries.TryGetValue(key, out e))
            {
                if (touch)
                    e.lastTouchedTime = Utils.GetSystemTicksMS();
                value = e.value;
                return true;
            }
            value = default(V);
            return false;
        }

        /// <summary>
        /// Removes the entry and hands its value to the erase callback.
        /// </summary>
        public bool Remove(K key)
        {
            Entry e;
            if (key == null || !m_entries.TryGetValue(key, out e))
                return false;
            m_entries.Remove(key);
            _Erase(e.value);
            return true;
        }

        /// <summary>
        /// An immortal entry (count above zero) is never swept.
        /// </summary>
        public bool IncreaseImmortalCount(K key)
        {
            Entry e;
            if (key == null || !m_entries.TryGetValue(key, out e))
                return false;
            ++e.immortalCount;
            return true;
        }

        public bool DecreaseImmortalCount(K key)
        {
            Entry e;
            if (key == null || !m_entries.TryGetValue(key, out e) || e.immortalCount <= 0)
                return false;
            --e.immortalCount;
            return true;
        }

        /// <summary>
        /// Erases every entry.
        /// </summary>
        public void Clear()
        {
            Clear(null);
        }

        /// <summary>
        /// Walks every entry; those for which keep returns false are removed and erased.
        /// </summary>
        public void Clear(Func<CacheValueInfo, bool> keep)
        {
            int now = Utils.GetSystemTicksMS();
            foreach (var pair in new List<KeyValuePair<K, Entry>>(m_entries))
            {
                if (keep != null && keep(_Info(pair.Key, pair.Value, now)))
                    continue;
                if (m_entries.Remove(pair.Key))
                    _Erase(pair.Value.value);
            }
        }

        /// <summary>
        /// Returns the number of entries collected.
        /// </summary>
        public int Sweep(DataCacheSweepLevel level = DataCacheSweepLevel.Default)
        {
            bool forceSweep = (level & DataCacheSweepLevel.ForceSweep) != 0;
            if (!forceSweep && (!m_sweepEnabled || !m_sweeping.Sweepable()))
                return 0;
            m_sweeping.MarkSweepStep();

            bool forceCollect = (level & DataCacheSweepLevel.ForceCollect) != 0;
            int now = Utils.GetSystemTicksMS();
            int collected = 0;
            foreach (var pair in new List<KeyValuePair<K, Entry>>(m_entries))
            {
                var e = pair.Value;
                if (e.immortalCount > 0 || !m_entries.ContainsKey(pair.Key))
                    continue;

                var flag = m_collectable != null ? m_collectable(e.value) : DataCacheCollectableFlag.None;
                if ((flag & DataCacheCollectableFlag.BreakCollect) != 0)
                    break;

                bool collect;
                if ((flag & (DataCacheCollectableFlag.Yes | DataCacheCollectableFlag.Dropout)) != 0)
                    collect = true;
                else if ((flag & DataCacheCollectableFlag.No) != 0 && (flag & DataCacheCollectableFlag.TimeoutCheckFirst) == 0)
                    collect = false;
                else
                    collect = forceCollect || m_generation.Collectable(e.generation, e.lastTouchedTime);

                if (collect)
                {
                    m_entries.Remove(pair.Key);
                    ++collected;
                    if ((flag & DataCacheCollectableFlag.Dropout) == 0)
                        _Erase(e.value);
                }
                else if (e.generation < m_generation.GetMaxGenerationCount() && m_generation.NextGeneration(e.generation, now - e.generationStart))
                {
                    ++e.generation;
                    e.generationStart = now;
                }
            }
            return collected;
        }

        private static CacheValueInfo _Info(K key, Entry e, int now)
        {
            return new CacheValueInfo()
            {
                key = key,
                value = e.value,
                generation = e.generation,
                immortalCount = e.immortalCount,
                lastTouchedTime = e.lastTouchedTime,
                livedTime = now - e.createdTime,
            };
        }

        private void _Erase(V value)
        {
            if (m_erase != null)
                m_erase(value);
        }
    }
}
