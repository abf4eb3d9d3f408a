using System;

namespace Common
{
    /// <summary>
    /// Byte FIFO over a circular array that grows on Write; Capacity can be set to shrink it (never
    /// below Count). Not thread safe: callers lock around it.
    /// </summary>
    public class RingBuffer
    {
        private byte[] m_buffer;
        private int m_head;
        private int m_count;

        public RingBuffer(int capacity)
        {
            m_buffer = new byte[Math.Max(capacity, 1)];
        }

        public int Count
        {
            get { return m_count; }
        }

        public int Capacity
        {
            get { return m_buffer.Length; }
            set
            {
                var buffer = new byte[Math.Max(Math.Max(value, m_count), 1)];
                _CopyOut(buffer, m_count);
                m_buffer = buffer;
                m_head = 0;
            }
        }

        public void Clear()
        {
            m_head = 0;
            m_count = 0;
        }

        public void Write(byte[] data, int length)
        {
            if (m_count + length > m_buffer.Length)
            {
                int capacity = m_buffer.Length;
                while (capacity < m_count + length)
                    capacity *= 2;
                Capacity = capacity;
            }
            int tail = (m_head + m_count) % m_buffer.Length;
            int first = Math.Min(length, m_buffer.Length - tail);
            Buffer.BlockCopy(data, 0, m_buffer, tail, first);
            Buffer.BlockCopy(data, first, m_buffer, 0, length - first);
            m_count += length;
        }

        /// <summary>
        /// Moves up to length bytes into data; returns how many.
        /// </summary>
        public int Read(byte[] data, int length)
        {
            int n = Math.Min(length, m_count);
            _CopyOut(data, n);
            m_head = (m_head + n) % m_buffer.Length;
            m_count -= n;
            return n;
        }

        private void _CopyOut(byte[] dst, int n)
        {
            int first = Math.Min(n, m_buffer.Length - m_head);
            Buffer.BlockCopy(m_buffer, m_head, dst, 0, first);
            Buffer.BlockCopy(m_buffer, 0, dst, first, n - first);
        }
    }
}
