/*
 * Keeps callbacks ordered by an integer key and runs them all on each Update call. Registrations
 * made during Update go to a deferred list, which is merged at the start of the next Update.
 * Unregistering replaces the entry with null so a running pass is not disturbed, and the next pass
 * compacts the nulls out. A flag records whether a pass is running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Launcher
{
    public class UpdateCallbackGroup
    {
        /// <summary>
        /// Null callbacks are ignored. The list is resorted on each insert, and List.Sort is not
        /// stable, so callbacks sharing an orderId may run in any order relative to each other.
        /// </summary>
        public void Register(System.Action func, int orderId = int.MaxValue)
        {
            if (func != null)
            {
                if (!m_updating)
                {
                    m_updateItems.Add(new KeyValuePair<int, Action>(orderId, func));

                    m_updateItems.Sort((l, r) =>
                    {
                        return l.Key.CompareTo(r.Key);
                    });
                }
                else
                {
                    m_deferredUpdateItems.Add(new KeyValuePair<int, Action>(orderId, func));
                }
            }
        }

        /// <summary>
        /// Both the callback and the orderId it was registered with must match, and only the first
        /// matching entry is affected. A live entry becomes null instead of being removed, so this
        /// also works while Update is iterating.
        /// </summary>
        public bool Unregister(System.Action func, int orderId = int.MaxValue)
        {
            for (int i = 0, size = m_updateItems.Count; i < size; ++i)
            {
                var kv = m_updateItems[i];
                if (kv.Value == func && kv.Key == orderId)
                {
                    m_updateItems[i] = new KeyValuePair<int, Action>(kv.Key, null);
                    return true;
                }
            }
            for (int i = 0, size = m_deferredUpdateItems.Count; i < size; ++i)
            {
                var kv = m_deferredUpdateItems[i];
                if (kv.Value == func && kv.Key == orderId)
                {
                    m_deferredUpdateItems.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        private List<KeyValuePair<int, Action>> m_updateItems = new List<KeyValuePair<int, Action>>();
        private List<KeyValuePair<int, Action>> m_deferredUpdateItems = new List<KeyValuePair<int, Action>>();
        private bool m_updating = false;

        /// <summary>
        /// Calls match on each item in order and removes, in one pass, those it returns true for,
        /// keeping the rest in order. Returns the number removed. Example: [A, null, B, null] with
        /// match true for null keeps A, moves B to index 1 and removes 2 items, leaving [A, B].
        /// </summary>
        static int TrimForEach(List<KeyValuePair<int, Action>> list, System.Func<KeyValuePair<int, Action>, bool> match)
        {
            int size = list.Count;

            int newSize = 0;

            for (int i = 0; i < size; i++)
            {
                if (match(list[i]))
                {
                    // Items before the first match need no moving; from here on, freeIndex marks
                    // the next slot for a kept item.
                    int freeIndex = i++;
                    for (; i < size; i++)
                    {
                        if (!match(list[i]))
                        {
                            list[freeIndex++] = list[i];
                        }
                    }

                    newSize = size - freeIndex;
                    list.RemoveRange(freeIndex, newSize);

                    break;
                }
            }

            return newSize;
        }

        // ReSharper disable once UnusedMethodReturnValue.Global
        public int Update()
        {
            // Deferred callbacks join the list and are sorted first, so ones registered during the
            // previous pass run in this one.
            int defferredCount = m_deferredUpdateItems.Count;
            if (defferredCount > 0)
            {
                for (int i = 0; i < defferredCount; ++i)
                {
                    m_updateItems.Add(m_deferredUpdateItems[i]);
                }
                m_deferredUpdateItems.Clear();

                m_updateItems.Sort((l, r) =>
                {
                    return l.Key.CompareTo(r.Key);
                });
            }

            try
            {
                m_updating = true;
                // Each live callback runs and is kept, while a null entry is removed. An exception
                // is logged and does not stop the remaining callbacks.
                TrimForEach(m_updateItems, (f) =>
                {
                    if (f.Value != null)
                    {
                        try
                        {
                            f.Value();
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }

                        return false;
                    }
                    return true;
                });
            }
            finally
            {
                // Reset even if TrimForEach throws, so later Register calls are not deferred
                // forever.
                m_updating = false;
            }

            return Count;
        }

        /// <summary>
        /// Includes deferred entries and nulled entries not yet compacted.
        /// </summary>
        public int Count
        {
            get { return m_updateItems.Count + m_deferredUpdateItems.Count; }
        }
    }
}
