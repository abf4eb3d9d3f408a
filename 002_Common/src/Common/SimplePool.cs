using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Pool of reusable objects. CtorFunc runs on Allocate, DtorFunc on Free, ReleaseFunc when a
    /// spare object is dropped for good; CreateInstance builds new ones. Every pool registers with
    /// SimplePoolSweeper and SimplePoolStatistics; its Tick drops dequeuePercent of the spare objects
    /// above poolMinCount every dequeuePeriod seconds (SimplePoolSetting).
    /// </summary>
    public class SimplePool<T> where T : class
    {
        public static Func<T> CreateInstance;
        public static Action<T> CtorFunc;
        public static Action<T> DtorFunc;
        public static Action<T> ReleaseFunc;
        /// <summary>
        /// Bytes one pooled object holds, for GetTotalSize; unset counts nothing.
        /// </summary>
        public static Func<T, int> ElementSizeFunc;

        private static SimplePool<T> _sharedInstance;

        public static SimplePool<T> sharedInstance
        {
            get { return _sharedInstance ?? (_sharedInstance = new SimplePool<T>()); }
        }

        private readonly Stack<T> m_spare = new Stack<T>();
        private int m_totalCreate;
        private int m_totalDestroy;
        private int m_used;
        private int m_usedMax;
        private int m_spareMax;
        private float m_tickTime;

        public SimplePool()
        {
            SimplePoolSweeper.Register(Sweep, GetTotalSize, Tick);
            SimplePoolStatistics.Register(GetStatisticsData);
        }

        public T Allocate()
        {
            T item = m_spare.Count > 0 ? m_spare.Pop() : _Create();
            if (CtorFunc != null)
                CtorFunc(item);
            if (++m_used > m_usedMax)
                m_usedMax = m_used;
            return item;
        }

        /// <summary>
        /// Takes the object back and clears the caller's reference.
        /// </summary>
        public void Free(ref T item)
        {
            if (item == null)
                return;
            if (DtorFunc != null)
                DtorFunc(item);
            m_spare.Push(item);
            if (m_spare.Count > m_spareMax)
                m_spareMax = m_spare.Count;
            --m_used;
            item = null;
        }

        /// <summary>
        /// Creates spare objects until count are waiting.
        /// </summary>
        public void Preload(int count)
        {
            while (m_spare.Count < count)
                m_spare.Push(_Create());
            if (m_spare.Count > m_spareMax)
                m_spareMax = m_spare.Count;
        }

        /// <summary>
        /// Drops every spare object.
        /// </summary>
        public void Sweep()
        {
            _Release(m_spare.Count);
        }

        public int GetTotalSize()
        {
            if (ElementSizeFunc == null)
                return 0;
            int size = 0;
            foreach (var item in m_spare)
                size += ElementSizeFunc(item);
            return size;
        }

        private void Tick(float dt)
        {
            m_tickTime += dt;
            if (m_tickTime < SimplePoolSetting.dequeuePeriod)
                return;
            m_tickTime = 0;
            int extra = m_spare.Count - SimplePoolSetting.poolMinCount;
            if (extra > 0)
                _Release(Mathf.CeilToInt(extra * SimplePoolSetting.dequeuePercent));
        }

        private SimplePoolStatisticsData GetStatisticsData()
        {
            return new SimplePoolStatisticsData()
            {
                PoolName = typeof(T).Name,
                TotalCreate = m_totalCreate,
                TotalDestory = m_totalDestroy,
                TotalUsed = m_usedMax,
                SpareMax = m_spareMax,
                SpareCurrent = m_spare.Count,
                SpareSize = () => m_spare.Count,
                Time = Time.realtimeSinceStartup,
                FrameCount = (ulong)Time.frameCount,
            };
        }

        private T _Create()
        {
            ++m_totalCreate;
            return CreateInstance != null ? CreateInstance() : Activator.CreateInstance<T>();
        }

        private void _Release(int count)
        {
            for (; count > 0 && m_spare.Count > 0; --count)
            {
                var item = m_spare.Pop();
                ++m_totalDestroy;
                if (ReleaseFunc != null)
                    ReleaseFunc(item);
            }
        }
    }
}
