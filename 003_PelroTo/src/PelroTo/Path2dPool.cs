/*
 * Pools List<Vector2> buffers by capacity. Each requested capacity is rounded up to a power of
 * two, and one Path2dSubPool is kept per rounded capacity. Sub-pools are made on first Allocate,
 * or ahead of time through AddPool. Free finds the sub-pool by the list's current Capacity, so a
 * list whose capacity changed may land in another sub-pool or be dropped. The static constructor
 * fills the default table and creates the shared instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelroTo
{
    public class Path2dPool
    {
        private Dictionary<int, Path2dSubPool> m_bPool = new Dictionary<int, Path2dSubPool>();

        /// <summary>
        /// Path2d pool 初始化配置
        /// </summary>
        public class Settings
        {
            public int pathLength;
            public int maxPathNum;
            public bool extendAble;
            public Settings(int s, int n, bool e) { pathLength = s; maxPathNum = n; extendAble = e; }
        }

        private static Path2dPool m_sharedInstance = null;
        public static Path2dPool sharedInstance { get { return m_sharedInstance; } }
        private static Dictionary<int, Settings> DefaultSettings;

        public Path2dPool()
        {
        }

        static Path2dPool()
        {
            DefaultSettings = new Dictionary<int, Settings>();
            // Keys are already powers of two; shorter paths get more preallocated lists, for
            // example 32 lists for length 2 but 4 lists for length 32.
            DefaultSettings.Add(2, new Path2dPool.Settings(2, 32, true));
            DefaultSettings.Add(4, new Path2dPool.Settings(4, 32, true));
            DefaultSettings.Add(8, new Path2dPool.Settings(8, 8, true));
            DefaultSettings.Add(16, new Path2dPool.Settings(16, 8, true));
            DefaultSettings.Add(32, new Path2dPool.Settings(32, 4, true));
            m_sharedInstance = new Path2dPool();
        }

        private Path2dSubPool CreateAllocator(int size)
        {
            size = AlignToBlock(size);

            Path2dPool.Settings settings = null;
            if (DefaultSettings.TryGetValue(size, out settings))
            {
                return new Path2dSubPool(settings.pathLength, settings.maxPathNum, settings.extendAble);
            }
            else
            {
                // Sizes outside the table, such as 64, get 8 lists that can grow.
                return new Path2dSubPool(size, 8, true);
            }
        }

        public static int AlignToBlock(int capacity)
        {
            // x & (x-1) clears the lowest set bit, so it is zero only for powers of two. For 5,
            // 5&4=4, so it rounds up to 8; for 8, 8&7=0, so it stays 8; 0 also passes through
            // unchanged.
            if ((capacity & (capacity-1)) != 0)
            {
                capacity = NextPowerOf2(capacity);
            }

            return capacity;
        }

        public static int NextPowerOf2(int value)
        {
            int num = 1;
            // Doubles from 1 until it reaches value: 20 steps 1,2,4,8,16,32 and gives 32; any
            // value of 1 or less gives 1.
            while (num < value)
            {
                num <<= 1;
            }
            return num;
        }

        public List<Vector2> Allocate(int capacity)
        {
            //将capacity对齐到POT  
            capacity = AlignToBlock(capacity);

            Path2dSubPool subPool = null;
            if (!m_bPool.TryGetValue(capacity, out subPool))
            {
                subPool = CreateAllocator(capacity);
                m_bPool.Add(capacity, subPool);
            }
            return subPool.Allocate();
        }

        public void Free(ref List<Vector2> p)
        {
            if (p != null)
            {
                Path2dSubPool subPool = null;
                if (m_bPool.TryGetValue(p.Capacity, out subPool))
                {
                    subPool.Free(ref p);
                }
                // The caller's reference is cleared even if no sub-pool took the list back.
                p = null;
            }
        }

        /// <summary>
        /// Unlike Allocate, this never creates a sub-pool; it returns null when none exists.
        /// </summary>
        public Path2dSubPool TryGet(int capacity)
        {
            capacity = AlignToBlock(capacity);
            Path2dSubPool subPool = null;
            m_bPool.TryGetValue(capacity, out subPool);
            return subPool;
        }

        public Path2dSubPool AddPool(int capacity,int maxnum, bool extendAble = true)
        {
            capacity = AlignToBlock(capacity);
            Path2dSubPool subPool = null;
            // If a sub-pool of that size exists, it is returned as is, and maxnum and extendAble
            // are ignored.
            if (!m_bPool.TryGetValue(capacity, out subPool))
            {
                subPool = new Path2dSubPool(capacity, maxnum, extendAble);
                m_bPool.Add(capacity, subPool);
            }                             
            return subPool;            
        }

        public int GetTotalSize()
        {
            int size = 0;

            foreach (var element in m_bPool) //KeyValuePair
            {
                // Sum of each sub-pool's byte estimate, not of memory actually in use.
                size += element.Value.GetTotalSize();
            }
            return size;
        }

        public void Sweep()
        {
            foreach (var element in m_bPool)
            {
                // Each sub-pool runs its own sweeper, or by default trims its free lists back to
                // the starting count.
                element.Value.Sweep();
            }
        }


    };
}
