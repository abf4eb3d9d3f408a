namespace System
{
    /// <summary>
    /// Value-type tuples (no allocation) with Item1.. fields.
    /// </summary>
    public struct STuple<T1, T2>
    {
        public T1 Item1;
        public T2 Item2;

        public STuple(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }
    }

    public struct STuple<T1, T2, T3>
    {
        public T1 Item1;
        public T2 Item2;
        public T3 Item3;

        public STuple(T1 item1, T2 item2, T3 item3)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
        }
    }

    public static class STuple
    {
        public static STuple<T1, T2> Create<T1, T2>(T1 item1, T2 item2)
        {
            return new STuple<T1, T2>(item1, item2);
        }

        public static STuple<T1, T2, T3> Create<T1, T2, T3>(T1 item1, T2 item2, T3 item3)
        {
            return new STuple<T1, T2, T3>(item1, item2, item3);
        }
    }
}
