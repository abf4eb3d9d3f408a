/*
 * Counts numeric characters, as judged by Char.IsNumber, and either masks every one past the first
 * maxNum with '*' or reports whether the count goes over maxNum.
 */
using UnityEngine;
using System;

public static class SpecialUtils
{
    /// <summary>
    /// Writes '*' straight into the pinned characters of the passed string, so that string instance
    /// itself changes and is also returned. For example, "a12345" with maxNum 3 becomes "a123**",
    /// and maxNum 0 masks every digit.
    /// </summary>
    public static string ReplaceNumber(ref string value, int maxNum = 3)
    {
        if (value != null)
        {
            Int32 length2 = value.Length;
            if (length2 > 0)
            unsafe
            {
                fixed (char* pString = value)
                {
                    char* point = pString;
                    for (Int32 i = 0; i < length2; i++)
                    {
                        Char ch = *point;
                        if (Char.IsNumber(ch))
                        {
                            --maxNum;
                            if (maxNum < 0)
                            {
                                *point = '*';
                            }
                        }

                        ++point;
                    }
                }
            }

        }

        return value;
    }

    /// <summary>
    /// Returns true as soon as the (maxNum+1)th numeric character is seen, e.g. "12345" with maxNum
    /// 3 stops at '4'; null or empty input gives false.
    /// </summary>
    public static bool CheckContainNumber(string value, int maxNum = 3)
    {
        if (value != null)
        {
            Int32 length = value.Length;
            if (length > 0)
            {
                unsafe
                {
                    fixed(char* pString = value)
                    {
                        char* point = pString;
                        for(Int32 i = 0; i < length; i ++)
                        {
                            Char ch = *point;
                            if(Char.IsNumber(ch))
                            {
                                --maxNum;
                                if(maxNum < 0)
                                {
                                    return true;
                                }
                            }
                            ++point;
                        }
                    }
                }
            }
        }
        return false;
    }
}
