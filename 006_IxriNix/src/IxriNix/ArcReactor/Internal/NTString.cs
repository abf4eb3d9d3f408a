/*
 * Keeps a small static pool of reusable '\0'-padded strings, so text from a StringBuilder or a
 * substring can be passed to string-taking APIs without allocating a new string each time.
 * AllocNTString hands out a 1-based slot handle (NTStringRef). MakeTempNTString copies characters
 * into that slot and writes a '\0' after them, and disposing the handle marks the slot free again.
 * The HackStringBuilderCall overloads chain these steps: they fill a slot from a StringBuilder,
 * overwrite the string's length field for the duration of a callback so the callee sees the
 * builder's length, then restore it. NTStringComparer compares and hashes strings only up to their
 * first '\0'.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace IxriNix.ArcReactor.Internal
{
    // 为了减少GC，需要自己管理NT-String
    // !!! ALERT !!! : 因为是Null-Terminated，物理长度不是string.Length，而是字符串后的\0

    /// <summary>
    /// 以空字符串('\0')结尾的字符串比较方法
    /// </summary>
    public class NTStringComparer : IEqualityComparer<string>
    {
        /// <summary>
        /// Created lazily on the first read of sharedInstance.
        /// </summary>
        static NTStringComparer _sharedInstance;

        public static NTStringComparer sharedInstance
        {
            get
            {
                if (_sharedInstance == null)
                {
                    _sharedInstance = new NTStringComparer();
                }
                return (_sharedInstance);
            }
        }

        /// <summary>
        /// Walks both strings in step, counting matched chars, until a mismatch, a '\0' in either
        /// string, or the end of either length. Equality then requires that count to equal x's full
        /// Length. x "ab" against y "ab\0\0" matches 2 chars and gives true, while x "ab\0\0"
        /// against y "ab" also stops at 2 and gives false.
        /// </summary>
        public unsafe bool Equals(string x, string y)
        {
            int count = 0;

            fixed (char* _x = x, _y = y)
            {
                char* a = _x;
                char* b = _y;

                int lenx = x.Length;
                int leny = y.Length;

                for (int ii=0, jj=0; ii < lenx && *b != '\0' && *a != '\0' && jj < leny; a++, b++, ii++,jj++)
                {
                    if (*a != *b)
                    {
                        break;
                    }
                    count++;
                }
            }

            return (count == x.Length);
        }

        /// <summary>
        /// Mixes each char before the first '\0', or up to Length, with a multiply-add followed by
        /// a multiply, so "ab" and "ab\0\0" hash the same.
        /// </summary>
        public unsafe int GetHashCode(string obj)
        {
            int hash = 0;
            int count = 0;

            int len = obj.Length;

            fixed (char* _o = obj)
            {
                for (char* a = _o; *a != '\0' && count < len; count++)
                {
                    hash += (*a++) * 193951;
                    hash *= 399283;
                }
            }

            return (hash);
        }
    }
    
    public static partial class StringHack
    {
        /// <summary>
        /// Once the pool holds more than 16 entries, FreeNTString trims free slots from its tail.
        /// </summary>
        const int MaxNTStringPoolSize = 16;

        /// <summary>
        /// 分配临时内存用于以空字符串('\0')结尾的String
        /// </summary>
        /// <returns>NTString引用句柄</returns>
        public static NTStringRef AllocNTString()
        {
            // Reuses the first free slot by flipping its flag. Handles are index + 1, so a default
            // NTStringRef (slotId 0) refers to no slot.
            for (int ii = 0; ii < _TempNTStringPools.Count; ii++)
            {
                var pair = _TempNTStringPools[ii];
                if (!pair.Key)
                {
                    _TempNTStringPools[ii] = new KeyValuePair<bool, string>(true, pair.Value);
                    return (new NTStringRef() { slotId = (ii + 1) });
                }
            }
            // With no free slot, a new 256-char '\0' string is appended and its handle is the new
            // Count; the very first allocation returns slotId 1.
            _TempNTStringPools.Add(new KeyValuePair<bool, string>(true, new string('\0', 256)));
            return (new NTStringRef() { slotId = _TempNTStringPools.Count });
        }


        /// <summary>
        /// 释放以空字符串('\0')结尾的String的内存
        /// </summary>
        /// <param name="slotId">NTString引用句柄索引</param>
        /// <returns>是否成功</returns>
        static unsafe bool FreeNTString(ref int slotId)
        {
            try
            {
                // Handles outside 1..Count, or slots already free, fall through to return false; a
                // freed slot's buffer stays in the list for reuse.
                if (slotId > 0 &&
                    slotId <= _TempNTStringPools.Count)
                {
                    int index = slotId - 1;
                    var pair = _TempNTStringPools[index];
                    if (pair.Key)
                    {
                        // !!! ALERT !!! : 因为是Drity String，必须在释放后执清内存奇怪的数据
                        fixed (char* first = pair.Value)
                        {
                            *first = '\0';
                        }
                        // Marking the slot free and zeroing the caller's slotId through ref makes
                        // a second Dispose on the same variable a no-op returning false.
                        _TempNTStringPools[index] = new KeyValuePair<bool, string>(false, pair.Value);
                        slotId = 0;
                        return (true);
                    }
                }
            }
            finally
            {
                // 回收多余的Slot
                if (_TempNTStringPools.Count > MaxNTStringPoolSize)
                {
                    // Runs after every call, including successful frees. It walks back from the
                    // end, removing free slots, and stops at the first used one, so handles still
                    // in use keep their indices. For example, 18 slots with the last three free
                    // shrink to 15.
                    for (int ii = _TempNTStringPools.Count - 1; ii >= 0; ii--)
                    {
                        if (_TempNTStringPools[ii].Key)
                        {
                            break;
                        }
                        else
                        {
                            _TempNTStringPools.RemoveAt(ii);
                        }
                    }
                }
            }
            return (false);
        }

        /// <summary>
        /// 重新分配内存大小
        /// </summary>
        /// <param name="ntstr">NTString引用句柄</param>
        /// <param name="newSize">新缓存大小(以默认长度2的n次幂)</param>
        /// <returns>以空字符串('\0')结尾的String</returns>
        static string ResizeNewNTString(NTStringRef ntstr, int newSize)
        {
            // Swaps a used slot's buffer for a fresh '\0'-filled string of newSize and returns it;
            // invalid or free handles yield null.
            if (ntstr.slotId > 0 &&
                ntstr.slotId <= _TempNTStringPools.Count)
            {
                int index = ntstr.slotId - 1;
                var pair = _TempNTStringPools[index];
                if (pair.Key)
                {
                    _TempNTStringPools[index] = new KeyValuePair<bool, string>(true, new string('\0', newSize));
                    return (_TempNTStringPools[index].Value);
                }
            }

            return (null);
        }

        #region StringBuilder Operator

        /// <summary>
        /// Copies s into sb one char at a time and returns sb for chaining.
        /// </summary>
        public static StringBuilder StringBuilder_Append(StringBuilder sb, StringBuilder s)
        {
            for (int ii = 0; ii < s.Length; ii++)
            {
                sb.Append(s[ii]);
            }
            return (sb);
        }

        /// <summary>
        /// Ordinal prefix test, char by char; an empty s returns true, and an s longer than sb
        /// returns false.
        /// </summary>
        public static bool StringBuilder_StartsWith(StringBuilder sb, string s)
        {
            if (sb.Length < s.Length)
            {
                return (false);
            }

            for (int ii = 0; ii < s.Length; ii++)
            {
                if (sb[ii] != s[ii])
                {
                    return (false);
                }
            }
            return (true);
        }

        /// <summary>
        /// Same prefix test with a plain string as the subject.
        /// </summary>
        public static bool StartsWith(string sb, string s)
        {
            if (sb.Length < s.Length)
            {
                return (false);
            }

            for (int ii = 0; ii < s.Length; ii++)
            {
                if (sb[ii] != s[ii])
                {
                    return (false);
                }
            }
            return (true);
        }

        /// <summary>
        /// Build TempNTString
        /// </summary>
        /// <param name="count">Count of Char[s]</param>
        static unsafe string _MakeTempNTString(NTStringRef ntstr, string str, int startIndex = 0, int count = -1)
        {
            // A count of zero or less means "to the end". A positive count is capped at the source
            // length, so startIndex 2 and count 10 on a 5-char source copy indices 2 to 4.
            int endIndex;
            if (count > 0)
            {
                endIndex = startIndex + count;
                // 最小值
                {
                    endIndex = Math.Min(endIndex, str.Length);
                }
            }
            else
            {
                endIndex = str.Length;
            }

            int bakedLength = endIndex - startIndex;

            string s = ntstr.Value;

            // !!! 动态增加slot
            if (bakedLength >= s.Length)
            {
                // A resize is needed when the chars fill the buffer, because one extra char is
                // reserved for the '\0'; a 256-char slot therefore holds at most 255 chars. The
                // new size comes from MathLib.CeilPowerOfTwo of bakedLength + 1.
                int alignedSize = MathLib.CeilPowerOfTwo(bakedLength + 1);
                // The slot's buffer is replaced, so strings obtained earlier through this handle
                // refer to the old object, no longer in the pool.
                s = StringHack.ResizeNewNTString(ntstr, alignedSize);
            }

            // Writes straight into the pooled string's chars. Chars after the '\0' keep whatever
            // an earlier use left there, which is why readers stop at the first '\0'.
            fixed (char* _s = s)
            {
                char* a = _s;
                for (int ii = startIndex; ii < endIndex; ii++)
                {
                    *a++ = str[ii];
                }
                *a = '\0';
            }

            return (s);
        }

        /// <summary>
        /// Same copy as the string overload, reading from the StringBuilder indexer.
        /// </summary>
        static unsafe string _MakeTempNTString(NTStringRef ntstr, StringBuilder sb, int startIndex = 0, int count = -1)
        {
            int endIndex;
            if (count > 0)
            {
                endIndex = startIndex + count;
                // 最小值
                {
                    endIndex = Math.Min(endIndex, sb.Length);
                }
            }
            else
            {
                endIndex = sb.Length;
            }

            int bakedLength = endIndex - startIndex;

            string s = ntstr.Value;

            // !!! 动态增加slot
            if (bakedLength >= s.Length)
            {
                int alignedSize = MathLib.CeilPowerOfTwo(bakedLength + 1);
                s = StringHack.ResizeNewNTString(ntstr, alignedSize);
            }

            fixed (char* _s = s)
            {
                char* a = _s;
                for (int ii = startIndex; ii < endIndex; ii++)
                {
                    *a++ = sb[ii];
                }
                *a = '\0';
            }

            return (s);
        }

        public static string MakeTempNTString(NTStringRef ntstr, StringBuilder sb, int startIndex = 0, int count = -1)
        {
            return (_MakeTempNTString(ntstr, sb, startIndex, count));
        }

        public static string MakeTempNTString(NTStringRef ntstr, string str, int startIndex = 0, int count = -1)
        {
            return (_MakeTempNTString(ntstr, str, startIndex, count));
        }

        /// <summary>
        /// Counts chars before the first '\0', or returns the full Length when there is none; null
        /// gives 0.
        /// </summary>
        public static int GetNTStringLength(string s)
        {
            int count = 0;

            // ALERT !!! : No Terminated '\0'
            if (s != null)
            {
                int len = s.Length;
                while (count < len && s[count] != '\0')
                {
                    count++;
                }
            }

            return (count);
        }

        /// <summary>
        /// True only when a '\0' occurs inside a non-empty string.
        /// </summary>
        public static bool IsNTString(string s)
        {
            return(!string.IsNullOrEmpty(s) && GetNTStringLength(s) != s.Length);
        }

        /// <summary>
        /// Returns a copy cut at the first '\0', so "abc\0\0" becomes "abc"; s is returned as is
        /// when it is null, empty or has no '\0'.
        /// </summary>
        public static string DisNTString(string s)
        {
            if (!string.IsNullOrEmpty(s))
            { 
                int loose = StringHack.GetNTStringLength(s);
                if (loose != s.Length)
                {
                    return (s.Substring(0, loose));
                }
            }
            return (s);
        }


        /// <summary>
        /// Fills a pooled slot from sb. When sb is non-empty and shorter than the slot, the slot
        /// string reports sb's length while action runs; otherwise action receives sb.ToString(), a
        /// newly allocated string.
        /// </summary>
        public static unsafe void HackStringBuilderCall<T>(StringBuilder sb, T arg, Action<string, T> action)
        {
            using (var stref = AllocNTString())
            {
                int len_sb = sb.Length;
                string ntstr = MakeTempNTString(stref, sb);
                int len_ntstr = ntstr.Length;

                /* Unity use Mono
                 * 
                 * typedef struct MonoString {
                 *      MonoObject object;
                 *      int length; // 覆盖这个length值
                 *      guint16 chars;
                 * } MonoString;
                 */
                fixed (char* p = ntstr)
                {
                    // p points at the first char, so stepping back four bytes reaches the length
                    // field described in the block comment above.
                    int* p_str_len = (int*)((byte*)p- 4);
                    // An empty builder, or one not shorter than the slot string, takes the
                    // ToString path with no length patch.
                    if (len_sb > 0 && len_sb < len_ntstr)
                    {
                        *p_str_len = len_sb;
                        // Exceptions from action in this branch are swallowed. The finally block
                        // restores the real length before the using block frees the slot, so
                        // action must not keep the string: both its length and its contents change
                        // afterwards.
                        try
                        {
                            action(ntstr, arg);
                            return;
                        }
                        catch (System.Exception)
                        {
                        }
                        finally
                        {
                            *p_str_len = len_ntstr;
                        }
                    }
                    else
                    {
                        // No length patch is applied here, so action sees an ordinary string.
                        action(sb.ToString(), arg);
                    }
                }
            }
        }


        /// <summary>
        /// Two-argument variant with the same slot handling and exception behaviour as the
        /// single-argument overload.
        /// </summary>
        public static unsafe void HackStringBuilderCall<T1, T2>(StringBuilder sb,
            T1 arg1, 
            T2 arg2, 
            Action<string, T1, T2> action)
        {
            using (var stref = AllocNTString())
            {
                int len_sb = sb.Length;
                string ntstr = MakeTempNTString(stref, sb);
                int len_ntstr = ntstr.Length;
                
                fixed (char* p = ntstr)
                {
                    int* p_str_len = (int*)((byte*)p - 4);
                    if (len_sb > 0 && len_sb < len_ntstr)
                    {
                        *p_str_len = len_sb;
                        try
                        {
                            action(ntstr, arg1, arg2);
                            return;
                        }
                        catch (System.Exception)
                        {
                        }
                        finally
                        {
                            *p_str_len = len_ntstr;
                        }
                    }
                    else
                    {
                        action(sb.ToString(), arg1, arg2);
                    }
                }
            }
        }


        /// <summary>
        /// Three-argument variant of the same slot-and-length pattern.
        /// </summary>
        public static unsafe void HackStringBuilderCall<T1, T2, T3>(StringBuilder sb,
            T1 arg1,
            T2 arg2,
            T3 arg3,
            Action<string, T1, T2, T3> action)
        {
            using (var stref = AllocNTString())
            {
                int len_sb = sb.Length;
                string ntstr = MakeTempNTString(stref, sb);
                int len_ntstr = ntstr.Length;

                /* Unity use Mono
                 * 
                 * typedef struct MonoString {
                 *      MonoObject object;
                 *      int length; // 覆盖这个length值
                 *      guint16 chars;
                 * } MonoString;
                 */
                fixed (char* p = ntstr)
                {
                    int* p_str_len = (int*)((byte*)p - 4);
                    if (len_sb > 0 && len_sb < len_ntstr)
                    {
                        *p_str_len = len_sb;
                        try
                        {
                            action(ntstr, arg1, arg2, arg3);
                            return;
                        }
                        catch (System.Exception)
                        {
                        }
                        finally
                        {
                            *p_str_len = len_ntstr;
                        }
                    }
                    else
                    {
                        action(sb.ToString(), arg1, arg2, arg3);
                    }
                }
            }
        }


        public static bool IsNullOrEmpty(StringBuilder s)
        {
            return (s == null || s.Length == 0);
        }

        /// <summary>
        /// Compares lengths first, then compares char by char with ordinal equality; a null
        /// argument throws on the Length access.
        /// </summary>
        public static bool StringBuilder_Equals(StringBuilder _s1, StringBuilder _s2)
        {
            int len = _s1.Length;
            int len2 = _s2.Length;

            if (len != len2)
            {
                return (false);
            }

            for (int ii = 0; ii < len; ii++)
            {
                if (_s1[ii] != _s2[ii])
                {
                    return (false);
                }
            }
            return (true);
        }


        public static bool StringBuilder_Equals(StringBuilder _s1, string _s2)
        {
            int len = _s1.Length;
            int len2 = _s2.Length;

            if (len != len2)
            {
                return (false);
            }

            for (int ii = 0; ii < len; ii++)
            {
                if (_s1[ii] != _s2[ii])
                {
                    return (false);
                }
            }
            return (true);
        }

        /// <summary>
        /// Compares sb against only the first _s2Len chars of _s2, letting a '\0'-padded pooled
        /// string be compared by its logical length.
        /// </summary>
        public static bool StringBuilder_Equals(StringBuilder _s1, string _s2, int _s2Len)
        {
            int len = _s1.Length;
            int len2 = _s2Len;

            if (len != len2)
            {
                return (false);
            }

            for (int ii = 0; ii < len; ii++)
            {
                if (_s1[ii] != _s2[ii])
                {
                    return (false);
                }
            }
            return (true);
        }


        /// <summary>
        /// Each entry pairs an in-use flag with its buffer; list position + 1 is the handle id,
        /// which is why entries are only ever removed from the tail.
        /// </summary>
        static List<KeyValuePair<bool, string>> _TempNTStringPools = new List<KeyValuePair<bool, string>>();

        /// <summary>
        /// Value handle for one pool slot; copies share the same slotId, and Dispose frees the
        /// slot, zeroing only the copy it is called on.
        /// </summary>
        public struct NTStringRef : IDisposable
        {
            internal int slotId;

            /// <summary>
            /// Returns the slot's current buffer, or null when the handle is 0, out of range, or
            /// points at a free slot.
            /// </summary>
            internal string Value
            {
                get
                {
                    if (slotId > 0 &&
                        slotId <= _TempNTStringPools.Count)
                    {
                        int index = slotId - 1;
                        var pair = _TempNTStringPools[index];
                        if (pair.Key)
                        {
                            return (pair.Value);
                        }
                    }
                    return (null);
                }
            }

            public void Dispose()
            {
                StringHack.FreeNTString(ref slotId);
            }

            /// <summary>
            /// Instance shortcuts that pass this handle to the static MakeTempNTString.
            /// </summary>
            public string MakeTempNTString(StringBuilder sb, int startIndex = 0, int count = -1)
            {
                return (StringHack.MakeTempNTString(this, sb, startIndex, count));
            }

            public string MakeTempNTString(string str, int startIndex = 0, int count = -1)
            {
                return (StringHack.MakeTempNTString(this, str, startIndex, count));
            }
        }

        #endregion
    }
}
