/*
 * String helpers: a small lock-guarded pool of StringBuilders, case-optional wildcard matching,
 * byte-size formatting, ordinal prefix and suffix tests, splitting a file name into base and
 * extension, and parsing of an eight-digit hex colour.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Common
{
    public static class StringUtils
    {
        /// <summary>
        /// At most 16 builders are kept; a builder freed while the pool is full is simply dropped.
        /// </summary>
        private const int MaxPooledBuilders = 16;
        private static readonly Stack<StringBuilder> _builders = new Stack<StringBuilder>();

        /// <summary>
        /// A new, empty builder each time.
        /// </summary>
        public static StringBuilder newStringBuilder
        {
            get { return new StringBuilder(); }
        }

        /// <summary>
        /// An empty builder from the pool; give it back with FreeStringBuilder.
        /// </summary>
        public static StringBuilder AllocateStringBuilder()
        {
            // The lock keeps the stack consistent when builders are allocated and freed from
            // several threads; a new builder is made outside it.
            lock (_builders)
            {
                if (_builders.Count > 0)
                    return _builders.Pop();
            }
            return new StringBuilder();
        }

        public static void FreeStringBuilder(StringBuilder sb)
        {
            if (sb == null)
                return;
            // Setting Length to 0 empties the text but keeps the capacity, which a pooled builder
            // then reuses.
            sb.Length = 0;
            lock (_builders)
            {
                // The Contains check stops one builder from being pushed twice and later handed to
                // two callers; it scans at most 16 entries.
                if (_builders.Count < MaxPooledBuilders && !_builders.Contains(sb))
                    _builders.Push(sb);
            }
        }

        /// <summary>
        /// '*' matches any run of characters and '?' any one character.
        /// </summary>
        public static bool MatchWildcard(string str, string pattern, bool ignoreCase = true)
        {
            if (str == null || pattern == null)
                return false;
            // star is the index of the last '*' seen, and mark is the position in str up to which
            // that star currently matches.
            int s = 0, p = 0, star = -1, mark = 0;
            while (s < str.Length)
            {
                if (p < pattern.Length && (pattern[p] == '?' || _SameChar(pattern[p], str[s], ignoreCase)))
                {
                    ++s;
                    ++p;
                }
                else if (p < pattern.Length && pattern[p] == '*')
                {
                    star = p++;
                    mark = s;
                }
                else if (star >= 0)
                {
                    // Backtracking: the last star takes one more character and the rest of the
                    // pattern is retried after it. For "abcd" against "a*d", the star grows over
                    // 'b' and 'c' until 'd' matches.
                    p = star + 1;
                    s = ++mark;
                }
                else
                {
                    return false;
                }
            }
            // Trailing stars match nothing, so "ab" matches "ab**".
            while (p < pattern.Length && pattern[p] == '*')
                ++p;
            return p == pattern.Length;
        }

        private static bool _SameChar(char a, char b, bool ignoreCase)
        {
            return ignoreCase ? char.ToLowerInvariant(a) == char.ToLowerInvariant(b) : a == b;
        }

        public static string FormatMemorySize(long size)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double value = size;
            int unit = 0;
            // The size is divided by 1024 until it drops below 1024 or reaches TB, so 1536 gives
            // "1.5 KB"; Abs lets negative sizes scale too, and plain bytes print as a whole
            // number, e.g. "1023 B".
            while (Math.Abs(value) >= 1024.0 && unit < units.Length - 1)
            {
                value /= 1024.0;
                ++unit;
            }
            return unit == 0
                ? string.Format(CultureInfo.InvariantCulture, "{0} {1}", size, units[0])
                : string.Format(CultureInfo.InvariantCulture, "{0:0.##} {1}", value, units[unit]);
        }

        /// <summary>
        /// Lowers the string in place and returns it.
        /// </summary>
        public static string ToLower(ref string str)
        {
            if (str != null)
                str = str.ToLowerInvariant();
            return str;
        }

        public static bool StartsWith_Ordinal(string str, string value)
        {
            return str != null && value != null && str.StartsWith(value, StringComparison.Ordinal);
        }

        public static bool EndsWith_OrdinalIgnoreCase(string str, string value)
        {
            return str != null && value != null && str.EndsWith(value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// "a/b.wav" gives "a/b" and "wav"; without a dot in the last segment the extension is empty.
        /// </summary>
        public static void SplitBaseFilename(string fileName, out string baseName, out string extName)
        {
            baseName = fileName ?? string.Empty;
            extName = string.Empty;
            int dot = baseName.LastIndexOf('.');
            // LastIndexOfAny returns -1 when there is no separator, so the dot only counts after
            // the last '/' or '\'; "dir.v/file" keeps an empty extension.
            if (dot >= 0 && dot > baseName.LastIndexOfAny(new[] { '/', '\\' }))
            {
                extName = baseName.Substring(dot + 1);
                baseName = baseName.Substring(0, dot);
            }
        }

        /// <summary>
        /// "RRGGBBAA" in hex; anything else gives transparent black.
        /// </summary>
        public static Color32 ParseColor32(string hex)
        {
            uint v;
            if (hex == null || hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out v))
                return new Color32(0, 0, 0, 0);
            // The highest byte becomes red and the lowest alpha, so "FF000080" gives red 255,
            // green 0, blue 0, alpha 128.
            return new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
        }
    }
}
