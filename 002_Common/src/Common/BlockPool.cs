using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Common
{
    /// <summary>
    /// Pool of arrays whose lengths are powers of two, one BlockAllocator per length up to
    /// MaxBlockSize. Allocate(n) hands out an array of at least n elements (null when n is out of
    /// range). BlockPool stays out of SimplePoolSweeper's Sweep and GetTotalSize; its Tick runs
    /// each allocator's sweeper.
    /// </summary>
    public class BlockPool<T>
    {
        public const int MaxBlockSize = 1 << 20;

        private static BlockPool<T> _sharedInstance;

        public static BlockPool<T> sharedInstance
        {
            get
            {
                if (_sharedInstance == null)
                {
                    var pool = new BlockPool<T>();
                    _sharedInstance = pool;
                    SimplePoolSweeper.Register(() => { }, () => 0, pool.Tick);
                }
                return _sharedInstance;
            }
        }

        private readonly BlockAllocator<T>[] m_allocators = new BlockAllocator<T>[21];

        private BlockPool() { }

        public T[] Allocate(int size)
        {
            if (size <= 0 || size > MaxBlockSize)
                return null;
            return TryGet(Utils.AlignToBlock(size)).Allocate();
        }

        /// <summary>
        /// Takes back an array of a pooled length and clears the caller's reference.
        /// </summary>
        public void Free(ref T[] block)
        {
            if (block != null)
            {
                var allocator = TryGet(block.Length);
                if (allocator != null)
                    allocator.Free(block);
            }
            block = null;
        }

        /// <summary>
        /// The allocator for arrays of exactly size elements, or null when size is not pooled.
        /// </summary>
        public BlockAllocator<T> TryGet(int size)
        {
            if (!Utils.IsBlockAligned(size) || size > MaxBlockSize)
                return null;
            int index = 0;
            while ((1 << index) < size)
                ++index;
            lock (m_allocators)
                return m_allocators[index] ?? (m_allocators[index] = new BlockAllocator<T>(size));
        }

        public int GetTotalSize()
        {
            int total = 0;
            lock (m_allocators)
            {
                foreach (var a in m_allocators)
                    if (a != null)
                        total += a.GetTotalSize();
            }
            return total;
        }

        private void Tick(float dt)
        {
            BlockAllocator<T>[] allocators;
            lock (m_allocators)
                allocators = (BlockAllocator<T>[])m_allocators.Clone();
            foreach (var a in allocators)
                if (a != null && a.sweeper != null)
                    a.sweeper();
        }
    }

    /// <summary>
    /// Free list of arrays of one length.
    /// </summary>
    public class BlockAllocator<T>
    {
        public delegate void SweepAction();

        /// <summary>
        /// Called on each BlockPool tick; callers set it to trim or clear on their own schedule.
        /// </summary>
        public SweepAction sweeper;

        public readonly int blockSize;
        private readonly Stack<T[]> m_free = new Stack<T[]>();

        public BlockAllocator(int blockSize)
        {
            this.blockSize = blockSize;
        }

        public T[] Allocate()
        {
            lock (m_free)
            {
                if (m_free.Count > 0)
                    return m_free.Pop();
            }
            return new T[blockSize];
        }

        public void Free(T[] block)
        {
            if (RuntimeHelpers.IsReferenceOrContainsReferences<T>())
                Array.Clear(block, 0, block.Length);
            lock (m_free)
                m_free.Push(block);
        }

        /// <summary>
        /// Drops half of the free arrays.
        /// </summary>
        public void TrimExcess()
        {
            lock (m_free)
            {
                for (int n = m_free.Count / 2; n > 0; --n)
                    m_free.Pop();
            }
        }

        public void Clear()
        {
            lock (m_free)
                m_free.Clear();
        }

        public int GetTotalSize()
        {
            int elementSize = typeof(T).IsValueType ? Marshal.SizeOf(typeof(T)) : IntPtr.Size;
            lock (m_free)
                return m_free.Count * blockSize * elementSize;
        }
    }
}
