/*
 * Keeps a table of punctuation and symbol characters, each flagged as not allowed to start a line,
 * not allowed to end a line, or both, and answers lookups against it. The static constructor sorts
 * the table by code point once, and both query methods depend on that order for a binary search.
 * Callers pass a character as an int, and a character missing from the table gets false from
 * either query. All state is static and shared, and only the static constructor writes to it.
 */
using UnityEngine;
using System;

public static class NGUITextSymblo
{
    /// <summary>
    /// Set to breakInfos.Length in the static constructor. Both searches use it to get their last
    /// index, count minus one.
    /// </summary>
    private static int g_iNumBreakCharacters;

    /// <summary>
    /// One table entry: a code point plus its two line-break flags. Either flag, both, or neither
    /// may be true.
    /// </summary>
    private struct BreakInfo
    {
        /// <summary>
        /// Stored as int although the constructor takes a char, so the int argument of the queries
        /// compares against it directly through implicit widening.
        /// </summary>
        public int ch;
        /// <summary>
        /// True when a line may not begin with this character, so it should stay on the line before
        /// it.
        /// </summary>
        public bool isNotBeginningChar;
        /// <summary>
        /// True when a line may not end with this character, so it should move down with the text
        /// that follows it.
        /// </summary>
        public bool isNotEndingChar;

        public BreakInfo(char ch, bool isNotBeginningChar, bool isNotEndingChar)
        {
            this.ch = ch;
            this.isNotBeginningChar = isNotBeginningChar;
            this.isNotEndingChar = isNotEndingChar;
        }
    }

    /// <summary>
    /// The order of entries here does not matter for lookups, because the static constructor sorts
    /// them. A new entry can go anywhere in the list. If a code point is listed twice, which
    /// entry's flags a search returns depends on where the halving lands.
    /// </summary>
    private static BreakInfo[] breakInfos = new BreakInfo[]
    {
        new BreakInfo(Convert.ToChar(0x0021), true , false),
        new BreakInfo(Convert.ToChar(0x0022), true , true ),
        new BreakInfo(Convert.ToChar(0x0024), false, true ),
        new BreakInfo(Convert.ToChar(0x0025), true , false),
        new BreakInfo(Convert.ToChar(0x0027), true , true ),
        new BreakInfo(Convert.ToChar(0x0028), false, true ),
        new BreakInfo(Convert.ToChar(0x0029), true , false),
        new BreakInfo(Convert.ToChar(0x002c), true , false),
        new BreakInfo(Convert.ToChar(0x002e), true , false),
        new BreakInfo(Convert.ToChar(0x002f), true , true ),
        new BreakInfo(Convert.ToChar(0x003a), true , false),
        new BreakInfo(Convert.ToChar(0x003b), true , false),
        new BreakInfo(Convert.ToChar(0x003f), true , false),
        new BreakInfo(Convert.ToChar(0x005b), false, true ),
        new BreakInfo(Convert.ToChar(0x005c), false, true ),
        new BreakInfo(Convert.ToChar(0x005d), true , false),
        new BreakInfo(Convert.ToChar(0x007b), false, true ),
        new BreakInfo(Convert.ToChar(0x007d), true , false),
        new BreakInfo(Convert.ToChar(0x00a3), false, true ),
        new BreakInfo(Convert.ToChar(0x00a5), false, true ),
        new BreakInfo(Convert.ToChar(0x00a7), false, true ),
        new BreakInfo(Convert.ToChar(0x00b0), true , false),
        new BreakInfo(Convert.ToChar(0x00b7), true , false),
        new BreakInfo(Convert.ToChar(0x2013), true , false),
        new BreakInfo(Convert.ToChar(0x2014), true , false),
        new BreakInfo(Convert.ToChar(0x2018), false, true ),
        new BreakInfo(Convert.ToChar(0x2019), true , false),
        new BreakInfo(Convert.ToChar(0x201c), false, true ),
        new BreakInfo(Convert.ToChar(0x201d), true , false),
        new BreakInfo(Convert.ToChar(0x2025), true , false),
        new BreakInfo(Convert.ToChar(0x2026), true , false),
        new BreakInfo(Convert.ToChar(0x2027), true , false),
        new BreakInfo(Convert.ToChar(0x2032), true , false),
        new BreakInfo(Convert.ToChar(0x2033), true , false),
        new BreakInfo(Convert.ToChar(0x2035), false, true ),
        new BreakInfo(Convert.ToChar(0x2103), true , false),
        new BreakInfo(Convert.ToChar(0x2574), true , false),
        new BreakInfo(Convert.ToChar(0x266f), false, true ),
        new BreakInfo(Convert.ToChar(0x3001), true , false),
        new BreakInfo(Convert.ToChar(0x3002), true , false),
        new BreakInfo(Convert.ToChar(0x3005), true , false),
        new BreakInfo(Convert.ToChar(0x3008), false, true ),
        new BreakInfo(Convert.ToChar(0x3009), true , false),
        new BreakInfo(Convert.ToChar(0x300a), false, true ),
        new BreakInfo(Convert.ToChar(0x300b), true , false),
        new BreakInfo(Convert.ToChar(0x300c), false, true ),
        new BreakInfo(Convert.ToChar(0x300d), true , false),
        new BreakInfo(Convert.ToChar(0x300e), false, true ),
        new BreakInfo(Convert.ToChar(0x300f), true , false),
        new BreakInfo(Convert.ToChar(0x3010), false, true ),
        new BreakInfo(Convert.ToChar(0x3011), true , false),
        new BreakInfo(Convert.ToChar(0x3012), false, true ),
        new BreakInfo(Convert.ToChar(0x3014), false, true ),
        new BreakInfo(Convert.ToChar(0x3015), true , false),
        new BreakInfo(Convert.ToChar(0x301d), false, true ),
        new BreakInfo(Convert.ToChar(0x301e), true , false),
        new BreakInfo(Convert.ToChar(0x301f), true , false),
        new BreakInfo(Convert.ToChar(0x3041), true , false),
        new BreakInfo(Convert.ToChar(0x3043), true , false),
        new BreakInfo(Convert.ToChar(0x3045), true , false),
        new BreakInfo(Convert.ToChar(0x3047), true , false),
        new BreakInfo(Convert.ToChar(0x3049), true , false),
        new BreakInfo(Convert.ToChar(0x3063), true , false),
        new BreakInfo(Convert.ToChar(0x3083), true , false),   // small ya
        new BreakInfo(Convert.ToChar(0x3085), true , false),   // small yu
        new BreakInfo(Convert.ToChar(0x3087), true , false),   // small yo
        new BreakInfo(Convert.ToChar(0x308e), true , false),   // small wa
        new BreakInfo(Convert.ToChar(0x309b), true , false),
        new BreakInfo(Convert.ToChar(0x309c), true , false),
        new BreakInfo(Convert.ToChar(0x309d), true , false),
        new BreakInfo(Convert.ToChar(0x309e), true , false),
        new BreakInfo(Convert.ToChar(0x30a1), true , false),
        new BreakInfo(Convert.ToChar(0x30a3), true , false),
        new BreakInfo(Convert.ToChar(0x30a5), true , false),
        new BreakInfo(Convert.ToChar(0x30a7), true , false),
        new BreakInfo(Convert.ToChar(0x30a9), true , false),
        new BreakInfo(Convert.ToChar(0x30c3), true , false),
        new BreakInfo(Convert.ToChar(0x30e3), true , false),   // small ya
        new BreakInfo(Convert.ToChar(0x30e5), true , false),   // small yu
        new BreakInfo(Convert.ToChar(0x30e7), true , false),   // small yo
        new BreakInfo(Convert.ToChar(0x30ee), true , false),   // small wa
        new BreakInfo(Convert.ToChar(0x30f5), true , false),
        new BreakInfo(Convert.ToChar(0x30f6), true , false),
        new BreakInfo(Convert.ToChar(0x30fb), true , false),
        new BreakInfo(Convert.ToChar(0x30fc), true , false),
        new BreakInfo(Convert.ToChar(0x30fd), true , false),
        new BreakInfo(Convert.ToChar(0x30fe), true , false),
        new BreakInfo(Convert.ToChar(0xfe50), true , false),
        new BreakInfo(Convert.ToChar(0xfe51), true , false),
        new BreakInfo(Convert.ToChar(0xfe52), true , false),
        new BreakInfo(Convert.ToChar(0xfe54), true , false),
        new BreakInfo(Convert.ToChar(0xfe55), true , false),
        new BreakInfo(Convert.ToChar(0xfe56), true , false),
        new BreakInfo(Convert.ToChar(0xfe57), true , false),
        new BreakInfo(Convert.ToChar(0xfe59), false, true ),   // small brackets
        new BreakInfo(Convert.ToChar(0xfe5a), true , false),   // small brackets
        new BreakInfo(Convert.ToChar(0xfe5b), false, true ),   // small brackets
        new BreakInfo(Convert.ToChar(0xfe5c), true , false),   // small brackets
        new BreakInfo(Convert.ToChar(0xfe5d), false, true ),   // small brackets
        new BreakInfo(Convert.ToChar(0xfe5e), true , false),   // small brackets
        new BreakInfo(Convert.ToChar(0xff01), true , false),
        new BreakInfo(Convert.ToChar(0xff04), false, true ),
        new BreakInfo(Convert.ToChar(0xff05), true , false),
        new BreakInfo(Convert.ToChar(0xff08), false, true ),
        new BreakInfo(Convert.ToChar(0xff09), true , false),
        new BreakInfo(Convert.ToChar(0xff0c), true , false),
        new BreakInfo(Convert.ToChar(0xff0e), true , false),
        new BreakInfo(Convert.ToChar(0xff1a), true , false),
        new BreakInfo(Convert.ToChar(0xff1b), true , false),
        new BreakInfo(Convert.ToChar(0xff1f), true , false),
        new BreakInfo(Convert.ToChar(0xff20), false, true ),
        new BreakInfo(Convert.ToChar(0xff3b), false, true ),
        new BreakInfo(Convert.ToChar(0xff3d), true , false),
        new BreakInfo(Convert.ToChar(0xff5b), false, true ),
        new BreakInfo(Convert.ToChar(0xff5d), true , false),
        new BreakInfo(Convert.ToChar(0xffe0), true , true ),
        new BreakInfo(Convert.ToChar(0xffe1), false, true ),
        new BreakInfo(Convert.ToChar(0xffe5), false, true ),
        new BreakInfo(Convert.ToChar(0xffe6), false, true ),
    };

    /// <summary>
    /// Runs once before the class is first used. It sorts breakInfos ascending by ch in place with
    /// an exchange sort. Each slot i is compared with every later slot j and they swap when out of
    /// order, so after pass i, slot i holds the smallest remaining value. Trace [0x29, 0x21, 0x28]:
    /// i=0, j=1 swaps to [0x21, 0x29, 0x28]; i=0, j=2 keeps it; i=1, j=2 swaps to [0x21, 0x28,
    /// 0x29].
    /// </summary>
    static NGUITextSymblo()
    {
        g_iNumBreakCharacters = breakInfos.Length;

        // Stops one short of the end, since the last slot is already settled once all earlier
        // slots hold their minimums.
        for (int i = 0; i < g_iNumBreakCharacters - 1; ++i)
        {
            for (int j = i + 1; j < g_iNumBreakCharacters; ++j)
            {
                if (breakInfos[i].ch > breakInfos[j].ch)
                {
                    BreakInfo tempInfo = breakInfos[i];
                    breakInfos[i] = breakInfos[j];
                    breakInfos[j] = tempInfo;
                }
            }
        }
    }

    /// <summary>
    /// Binary search over the sorted table for c. It returns that entry's isNotBeginningChar, or
    /// false if c is absent. It narrows the inclusive range [i, j] by half on each probe, so a
    /// table of about 120 entries needs at most 7 probes.
    /// </summary>
    public static bool IsNonBeginningChar(int c)
    {
        int i = 0;
        int j = g_iNumBreakCharacters - 1;
        int k = 0;

        while (i <= j)
        {
            // Takes the midpoint as an offset from i rather than (i + j) / 2, which keeps the sum
            // from overflowing. For example, i=4 and j=9 give k=4+2=6.
            k = ((j - i) / 2) + i;
            if (breakInfos[k].ch == c)
                return breakInfos[k].isNotBeginningChar;
            else if (c < breakInfos[k].ch)
                j = k - 1;
            else
                i = k + 1;
        }
        // Reached once the range is empty (i > j), meaning c is not in the table. Ordinary letters
        // and digits, such as 0x41, give false here.
        return false;
    }

    /// <summary>
    /// Uses the same search as IsNonBeginningChar and differs only in returning isNotEndingChar. If
    /// the search logic changes, both methods need the same change.
    /// </summary>
    public static bool IsNonEndingChar(int c)
    {
        int i = 0;
        int j = g_iNumBreakCharacters - 1;
        int k = 0;

        while (i <= j)
        {
            // Same overflow-free midpoint. For example, i=0 and j=5 give k=2, and the next range
            // is [0, 1] or [3, 5] depending on the comparison.
            k = ((j - i) / 2) + i;
            if (breakInfos[k].ch == c)
                return breakInfos[k].isNotEndingChar;
            else if (c < breakInfos[k].ch)
                j = k - 1;
            else
                i = k + 1;
        }
        // False for any c not in the table, the same as the beginning-character query.
        return false;
    }
}
