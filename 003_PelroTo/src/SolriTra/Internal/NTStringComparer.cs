/*
 * Equality comparer for strings that walks both strings through pinned char pointers, with a
 * lazily created shared instance. Hashing stops at the first NUL character or at the end of the
 * string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolriTra.Internal
{
    public class NTStringComparer : IEqualityComparer<String>
    {
        private static NTStringComparer _sharedInstance;

        /// <summary>
        /// Counts leading characters that match, stopping at the first difference, at a NUL in
        /// either string, or at the end of either string. The result is true only when that count
        /// equals x.Length. For example, x = "ab" and y = "ab" match 2 characters and return true.
        /// </summary>
        public unsafe bool Equals(string x, string y)
        {
            int same = 0;
            fixed (char* xx = x, yy = y)
            {
                char* p = xx, q = yy;
                int lx = x.Length;
                int ly = y.Length;
                for (int i = 0, j = 0; i < lx && *q != 0 && *p != 0 && j < ly; ++p, ++q, ++i, ++j)
                {
                    if (*p != *q) break;
                    ++same;
                }
            }
            return same == x.Length;
        }

        /// <summary>
        /// For each character up to a NUL or the length, adds the character times 193951 and then
        /// multiplies the running sum by 399283. Int arithmetic wraps in the default unchecked
        /// context. An empty string hashes to 0.
        /// </summary>
        public unsafe int GetHashCode(string obj)
        {
            int hash = 0;
            int l = 0;
            int lx = obj.Length;
            fixed (char* pin = obj)
            {
                for (char* p = pin; *p != 0 && l < lx; ++l)
                {
                    hash += *p++ * 193951;
                    hash = hash * 399283;
                }
            }
            return hash;
        }

        public static NTStringComparer sharedInstance
        {
            get
            {
                if (_sharedInstance == null)
                {
                    _sharedInstance = new NTStringComparer();
                }
                return _sharedInstance;
            }
        }
    }
}
