/*
 * A stack-like free list of List<Vector2> buffers that all have one capacity. The constructor
 * preallocates the lists. Allocate pops the last free list; when none are left, it adds one new
 * list if extending is allowed, or else returns null. Free clears a list and pushes it back only
 * if its capacity matches. Sweep calls a custom sweeper delegate if one is set, or else
 * TrimExcess.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelroTo
{
    public class Path2dSubPool
    {
        public delegate void SweepAction();
        private SweepAction m_sweeper = null;
        public SweepAction sweeper { get { return m_sweeper; } set { m_sweeper = value; } }

        /// <summary>
        /// Used in place of a path length of zero or less.
        /// </summary>
        private const int DefaultMaxPathLenNum = 10;
        private int m_maxPathNum;
        private int m_pathLength;
        private bool m_extendAble = false;
        private int m_initMaxPathNum;
        private List<List<Vector2>> m_freeBlocks;

        public bool extendAble { get { return m_extendAble; } set { m_extendAble = value; } }

        public void TrimExcess()
        {
            if (m_freeBlocks.Count > m_initMaxPathNum)
            {
                // Drops free lists past the starting count; with a start of 8 and 12 free, the
                // last 4 are removed.
                m_freeBlocks.RemoveRange(m_initMaxPathNum, m_freeBlocks.Count - m_initMaxPathNum);
                m_freeBlocks.TrimExcess();
            }
        }

        public void Sweep()
        {
            if (m_sweeper == null)
            {
                TrimExcess();
            }
            else
            {
                m_sweeper();
            }
        }

        // ---------------------------------
        // constructor
        // -------------------------------

        public Path2dSubPool(int pathLength, int maxNum, bool extendAble)
        {
            if (pathLength <= 0) pathLength = DefaultMaxPathLenNum;

            m_freeBlocks = new List<List<Vector2>>(maxNum);
            // List<T>(n) gives a capacity of exactly n, so maxNum lists are preallocated and that
            // count is kept for TrimExcess.
            m_maxPathNum = m_freeBlocks.Capacity;
            m_initMaxPathNum = m_maxPathNum;

            m_extendAble = extendAble;

            m_pathLength = pathLength;
            for (int i = 0; i < m_maxPathNum; ++i)
                m_freeBlocks.Add(new List<Vector2>(m_pathLength));
        }

        public void Clear()
        {
            m_freeBlocks.Clear();
        }

        public void DeepClear()
        {
            m_freeBlocks.Clear();
            m_freeBlocks.TrimExcess();
        }

        // -------------------------------
        // properties
        // -------------------------------

        public int allocatedCount
        {
            // m_maxPathNum is the free list's capacity as recorded at construction or at the last
            // growth.
            get { return m_maxPathNum - m_freeBlocks.Count; }
        }

        public int freeCount
        {
            get { return m_freeBlocks.Count; }
        }

        // ------------------------------
        // functions
        // ------------------------------

        public List<Vector2> Allocate()
        {

            // bail if we can't allocate more blocks
            if (m_freeBlocks.Count == 0)
            {

                if (m_extendAble)
                {
                    m_freeBlocks.Add(new List<Vector2>(m_pathLength));
                    m_maxPathNum = m_freeBlocks.Capacity;
                }
                else { return null; }
            }

            // Taking from the end avoids shifting the rest of the list.
            int index = m_freeBlocks.Count - 1;
            var newNode = m_freeBlocks[index];
            m_freeBlocks.RemoveAt(index);
            return newNode;
        }

        public void Free(ref List<Vector2> p)
        {
            // A list that grew past m_pathLength, or was made elsewhere, is not taken back; Clear
            // keeps its capacity for reuse.
            if (p.Capacity == m_pathLength)
            {
                p.Clear();
                m_freeBlocks.Add(p);
            }
        }

        public int GetTotalSize()
        {
            // Bytes for two floats per point: a capacity of 8 with length 16 gives 8*16*4*2 =
            // 1024.
            return m_freeBlocks.Capacity * m_pathLength * sizeof(float) * 2;
        }

    };
}
