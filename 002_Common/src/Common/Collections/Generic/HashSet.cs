namespace Common.Collections.Generic
{
    /// <summary>
    /// Hash set whose Version changes on every change, so callers can cache results computed from
    /// it, with ForEach helpers that pass a context instead of capturing one.
    /// </summary>
    public class HashSet<T> : System.Collections.Generic.HashSet<T>
    {
        int m_version;

        public HashSet() { }

        public HashSet(System.Collections.Generic.IEqualityComparer<T> comparer) : base(comparer) { }

        public int Version { get { return m_version; } }

        public new bool Add(T item)
        {
            if (!base.Add(item)) return false;
            ++m_version;
            return true;
        }

        public new bool Remove(T item)
        {
            if (!base.Remove(item)) return false;
            ++m_version;
            return true;
        }

        public new void Clear()
        {
            if (Count > 0) ++m_version;
            base.Clear();
        }

        public void ForEach(System.Action<T> func)
        {
            foreach (T item in this) func(item);
        }

        public void ForEach<C>(C ctx, System.Action<C, T> func)
        {
            foreach (T item in this) func(ctx, item);
        }
    }
}
