namespace Common.Collections.Generic
{
    /// <summary>
    /// Dictionary with a light cursor: Begin() gives an iterator that converts to true while it
    /// points at an entry (Key, Value) and moves on with Next().
    /// </summary>
    public class Dictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>
    {
        public Dictionary() { }

        public Dictionary(int capacity) : base(capacity) { }

        public Dictionary(System.Collections.Generic.IEqualityComparer<TKey> comparer) : base(comparer) { }

        public Dictionary(int capacity, System.Collections.Generic.IEqualityComparer<TKey> comparer) : base(capacity, comparer) { }

        public Iterator Begin() { return new Iterator(this); }

        public struct Iterator
        {
            Enumerator m_it;
            bool m_valid;

            internal Iterator(Dictionary<TKey, TValue> dict)
            {
                m_it = dict.GetEnumerator();
                m_valid = m_it.MoveNext();
            }

            public TKey Key { get { return m_it.Current.Key; } }

            public TValue Value { get { return m_it.Current.Value; } }

            public Iterator Next()
            {
                m_valid = m_valid && m_it.MoveNext();
                return this;
            }

            public static implicit operator bool(Iterator it) { return it.m_valid; }
        }
    }
}
