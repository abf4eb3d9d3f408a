using System;
using System.Collections.Generic;

namespace Common
{
    public static class ListExtensions
    {
        /// <summary>
        /// List.RemoveAll with an argument handed to the predicate, so a cached delegate can be
        /// used without a closure. Removes in one pass and returns the number removed.
        /// </summary>
        public static int RemoveAllEx<T, A>(this List<T> list, A arg, Func<T, A, bool> match)
        {
            int kept = 0;
            int count = list.Count;
            for (int i = 0; i < count; ++i)
            {
                T item = list[i];
                if (!match(item, arg))
                    list[kept++] = item;
            }
            int removed = count - kept;
            if (removed > 0)
                list.RemoveRange(kept, removed);
            return removed;
        }
    }
}
