/*
 * A FIFO queue over a circular array. m_head is the slot of the oldest item and m_count is how
 * many items follow it, so logical position i lives at (m_head + i) modulo the array length.
 * Enqueue doubles the array when it is full and lays the items out again from index 0. Dequeue
 * clears the slot it leaves and moves the head on. Both iterator structs hold only the queue and a
 * logical index, and they check that index against the live count on every test.
 */
namespace Common.Collections.Generic
{
    /// <summary>
    /// FIFO queue on a ring buffer that can be walked from either end with light iterators (a
    /// struct that converts to true while it points at an item), without allocating an enumerator.
    /// </summary>
    public class Queue<T> : System.Collections.Generic.IEnumerable<T>
    {
        T[] m_items;
        int m_head;
        int m_count;

        public Queue() : this(4) { }

        public Queue(int capacity)
        {
            // A capacity of zero or less falls back to 4; a zero-length array would also stay
            // empty when Enqueue doubles it.
            m_items = new T[capacity > 0 ? capacity : 4];
        }

        public int Count { get { return m_count; } }

        /// <summary>The item at position i from the head (0 is the head).</summary>
        public T this[int i]
        {
            get
            {
                // Casting to uint rejects negative indexes with the same comparison, because -1
                // becomes 4294967295.
                if ((uint)i >= (uint)m_count) throw new System.ArgumentOutOfRangeException("i");
                // Example: length 4, head 3, i 2 gives slot (3 + 2) % 4 = 1.
                return m_items[(m_head + i) % m_items.Length];
            }
        }

        public T First { get { return Peek(); } }

        public T Last
        {
            get
            {
                if (m_count == 0) throw new System.InvalidOperationException("Queue empty");
                return this[m_count - 1];
            }
        }

        public void Enqueue(T item)
        {
            if (m_count == m_items.Length)
            {
                T[] items = new T[m_items.Length * 2];
                // The items are copied in logical order so the head can restart at 0. With length
                // 4 and head 2, slots 2, 3, 0, 1 become slots 0 to 3.
                for (int i = 0; i < m_count; ++i)
                    items[i] = m_items[(m_head + i) % m_items.Length];
                m_items = items;
                m_head = 0;
            }
            m_items[(m_head + m_count) % m_items.Length] = item;
            ++m_count;
        }

        public T Dequeue()
        {
            T item = Peek();
            // Clearing the slot stops the array from keeping a reference to the dequeued item.
            m_items[m_head] = default(T);
            m_head = (m_head + 1) % m_items.Length;
            --m_count;
            return item;
        }

        public T Peek()
        {
            if (m_count == 0) throw new System.InvalidOperationException("Queue empty");
            return m_items[m_head];
        }

        public bool Contains(T item)
        {
            var cmp = System.Collections.Generic.EqualityComparer<T>.Default;
            for (int i = 0; i < m_count; ++i)
                if (cmp.Equals(this[i], item)) return true;
            return false;
        }

        public void Clear()
        {
            // The whole array is cleared because the items may wrap around anywhere in it.
            System.Array.Clear(m_items, 0, m_items.Length);
            m_head = 0;
            m_count = 0;
        }

        public Iterator Begin() { return new Iterator(this, 0); }

        /// <summary>
        /// On an empty queue the start index is -1, so the iterator tests false at once.
        /// </summary>
        public Reversed_Iterator RBegin() { return new Reversed_Iterator(this, m_count - 1); }

        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            for (int i = 0; i < m_count; ++i)
                yield return this[i];
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>Head-to-tail cursor; Next moves it and returns the moved cursor.</summary>
        public struct Iterator
        {
            readonly Queue<T> m_queue;
            int m_index;

            internal Iterator(Queue<T> queue, int index) { m_queue = queue; m_index = index; }

            /// <summary>
            /// Positions are logical, so after a Dequeue the same index refers to the next item.
            /// </summary>
            public bool IsValid { get { return m_queue != null && m_index >= 0 && m_index < m_queue.m_count; } }

            public T Value { get { return m_queue[m_index]; } }

            public Iterator Next() { ++m_index; return this; }

            public static implicit operator bool(Iterator it) { return it.IsValid; }
        }

        /// <summary>Tail-to-head cursor.</summary>
        public struct Reversed_Iterator
        {
            readonly Queue<T> m_queue;
            int m_index;

            internal Reversed_Iterator(Queue<T> queue, int index) { m_queue = queue; m_index = index; }

            public bool IsValid { get { return m_queue != null && m_index >= 0 && m_index < m_queue.m_count; } }

            public T Value { get { return m_queue[m_index]; } }

            public Reversed_Iterator Next() { --m_index; return this; }

            public static implicit operator bool(Reversed_Iterator it) { return it.IsValid; }
        }
    }
}
