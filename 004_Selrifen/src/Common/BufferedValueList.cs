/*
 * Keeps a growable list of structs in a public array plus a count, taking arrays from the shared
 * BlockPool<T> and creating a plain array, counted in MemoryHelper.TotalAllocated, only when the
 * pool returns null. Growth runs through _AllocateMore or RequireSpace and shrinking through Slim,
 * Trim or Release, and each hands the old array back to the pool only when its length passes
 * Utils.IsBlockAligned. _AllocateMore also records the peak capacity for profiling.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Common
{
    public class BufferedValueList<T> where T : struct
    {
        private const int DefaultBuffSize = 32;
        /// <summary>
        /// Estimated per-element byte size, computed once per T and used only to add fresh
        /// allocations to MemoryHelper.TotalAllocated.
        /// </summary>
        public static readonly int ElementSize = GlobalBufferHelper.EstimateElementSize(typeof(T));
        
        /// <summary>
        /// Backing array, possibly null; only the first size entries belong to the list, so its
        /// length is capacity, not count.
        /// </summary>
        public T[] buffer;
        public int size;
        /// <summary>
        /// Indexes the array directly without comparing against size, so indices from size up to
        /// buffer.Length reach slots outside the list.
        /// </summary>
        public T this[int i]   
        {
            get { return buffer[i]; }
            set { buffer[i] = value; }
        }
        #region Profiler api
        /// <summary>
        /// Peak array length set by _AllocateMore and the time in seconds it was reached;
        /// RequireSpace and Slim leave both unchanged.
        /// </summary>
        private int _maxSizeRecord = 0;
        public int maxSizeRecord { get { return _maxSizeRecord; } }
        private int _lastRecordTimeSec = 0;
        public int lastRecordTimeSec { get { return _lastRecordTimeSec; } }
        #endregion

        #region Runtime api
        /// <summary>
        /// Trims first, so the caller gets the list's own buffer with length equal to size, not a
        /// copy, or null when the list is empty.
        /// </summary>
        public T[] ToArray()
        {
            Trim();
            return buffer;
        }

        /// <summary>
        /// Example: with size 10, RemoveRange(2, 3) passes the check because 2+3 is at most 10,
        /// then _Shift moves entries 5..9 down to 2..6 and sets size to 7.
        /// </summary>
        public void RemoveRange(int index, int count)
        {
            _CheckRange(index, count);

            if (count > 0)
            {
                _Shift(index, -count);
            }
        }

        public void Clear()
        {
            size = 0;
        }

        public void Release()
        {
            size = 0;
            if(buffer != null 
                && Utils.IsBlockAligned(buffer.Length))
            {
                BlockPool<T>.sharedInstance.Free(ref buffer);
            }

            buffer = null;
        }

        public void Add(T item)
        {
            if (buffer == null || size == buffer.Length)
                _AllocateMore();
            buffer[size++] = item;
        }

        public void Add(ref T item)
        {
            if (buffer == null || size == buffer.Length)
                _AllocateMore();

            buffer[size++] = item;
        }

        /// <summary>
        /// Reserves the next slot and returns its index without writing it, so the slot holds
        /// whatever the array already had there; callers fill it through the indexer or buffer.
        /// </summary>
        public int Add()
        {
            if (buffer == null || size == buffer.Length)
                _AllocateMore();

            return size++;
        }

        /// <summary>
        /// Shrinks capacity to Utils.AlignToBlock(size) rather than to size exactly, and does
        /// nothing when the list is empty or full or when the aligned size equals the current
        /// length.
        /// </summary>
        public void Slim()
        {
            if (size > 0 && size < buffer.Length)
            {
                var newSize = Utils.AlignToBlock(size);
                if (newSize != buffer.Length)
                {
                    var newBlock = BlockPool<T>.sharedInstance.Allocate(newSize);
                    if (newBlock == null)
                    {
                        newBlock = new T[newSize];
                        MemoryHelper.TotalAllocated += newBlock.Length * ElementSize;
                    }
                    System.Array.Copy(buffer, newBlock, size);

                    if (buffer != null 
                        && Utils.IsBlockAligned(buffer.Length))
                    {
                        BlockPool<T>.sharedInstance.Free(ref buffer);
                    }

                    buffer = newBlock;
                }
            }
        }

        /// <summary>
        /// Unlike Slim, makes the length exactly size, trying the pool only when size itself passes
        /// IsBlockAligned. With size 0 the buffer is given back and set to null.
        /// </summary>
        public void Trim()
        {
            if (size > 0)
            {
                if (size < buffer.Length)
                {
                    T[] newBuffer = null;
                    if (Utils.IsBlockAligned(size))
                    {
                        var newBlock = BlockPool<T>.sharedInstance.Allocate(size);
                        if (newBlock != null)
                            newBuffer = newBlock;
                    }

                    if (newBuffer == null)
                    {
                        newBuffer = new T[size];
                        MemoryHelper.TotalAllocated += size * ElementSize;
                    }

                    for (int i = 0; i < size;i++)
                        newBuffer[i] = buffer[i];

                    if(Utils.IsBlockAligned(buffer.Length))
                    {
                        BlockPool<T>.sharedInstance.Free(ref buffer);
                    }

                    buffer = newBuffer;
                }
            }
            else
            {
                if(buffer != null 
                    &&Utils.IsBlockAligned(buffer.Length))
                {
                    BlockPool<T>.sharedInstance.Free(ref buffer);
                }

                buffer = null;
            }
        }

        /// <summary>
        /// Makes room for num more items without changing size. Example: size 30, length 32, num 5
        /// gives needed 35, so the whole old array is copied into a new one of AlignToBlock(35)
        /// entries.
        /// </summary>
        public void RequireSpace(int num)
        {
            var cur = buffer != null ? buffer.Length : 0;

            int needed = size + num;
            if (needed > cur)
            {
                var newSize = Utils.AlignToBlock(needed);
                T[] newBuffer = BlockPool<T>.sharedInstance.Allocate(newSize);
                if (newBuffer == null)
                {
                    newBuffer = new T[newSize];
                    MemoryHelper.TotalAllocated += newBuffer.Length * ElementSize;
                }
                    
                if (size > 0 && buffer != null)
                {
                    buffer.CopyTo(newBuffer, 0);
                }
                if (buffer != null 
                    &&Utils.IsBlockAligned(buffer.Length))
                {
                    BlockPool<T>.sharedInstance.Free(ref buffer);
                }
                    
                buffer = newBuffer;
            }
        }
        #endregion

        #region Inner API
        private void _AllocateMore()
        {
            T[] newBuffer = null;
            // The first array asks for 32 entries; later ones double the current length, never
            // below 32, before Utils.AlignToBlock, so a 32-entry array asks for 64.
            int newSize = DefaultBuffSize;
            if (buffer != null)
            {
                newSize = System.Math.Max(buffer.Length << 1, DefaultBuffSize);
            }
            newSize = Utils.AlignToBlock(newSize);
            newBuffer = BlockPool<T>.sharedInstance.Allocate(newSize);
            if( newBuffer == null )
            {
                newBuffer = new T[newSize];
                MemoryHelper.TotalAllocated += newBuffer.Length * ElementSize;
            }

            if (size > 0 && buffer != null)
            {
                buffer.CopyTo(newBuffer, 0);
            }
            if (buffer != null
                && Utils.IsBlockAligned(buffer.Length))
            {
                BlockPool<T>.sharedInstance.Free(ref buffer);
            }
            if (newBuffer.Length > _maxSizeRecord)
            {
                _maxSizeRecord = newBuffer.Length;
                _lastRecordTimeSec = Common.Utils.GetSystemTicksSec();
            }
            buffer = newBuffer;
        }

        /// <summary>
        /// For a negative delta, start moves to the first kept element after the gap, so the copy
        /// closes the gap; entries past the new size keep their old values.
        /// </summary>
        private void _Shift(int start, int delta)
        {
            if (delta < 0)
            {
                start -= delta;
            }

            if (start < size)
            {
                System.Array.Copy(buffer, start, buffer, start + delta, size - start);

            }
            size = size + delta;
        }

        private void _CheckRange(int idx, int count)
        {

            if (idx < 0)
            {
                throw new System.ArgumentOutOfRangeException("index");

            }
            if (count < 0)
            {
                throw new System.ArgumentOutOfRangeException("count");

            }
            if (idx + count > size)
            {
                throw new System.ArgumentException("index and count exceed length of list");

            }
        }
        #endregion

    }
}
