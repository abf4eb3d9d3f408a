/*
 * Gives engine-side code one entry point for null-terminated string helpers and for naming
 * objects. Every helper but SetObjectName passes its arguments unchanged to the asset system's
 * implementation and returns its result, so pooled buffers and comparison rules live there alone.
 * SetObjectName instead goes through the API_SetObjectName delegate, which stays null until
 * something assigns it, and until then falls back to the plain name property.
 */
using System;
using System.Text;
using Object = UnityEngine.Object;
using Impl = IxriNix.ArcReactor.Internal.StringHack;
using NTStringRef = IxriNix.ArcReactor.Internal.StringHack.NTStringRef;

namespace SolriTra.Internal
{
    /// <summary>
    /// The null-terminated string helpers as the engine side (SolriTra) calls them. The pooled
    /// buffers and comparisons are the asset system's (IxriNix.ArcReactor.Internal.StringHack);
    /// naming objects goes through API_SetObjectName, which the asset system installs.
    /// </summary>
    public static class StringHack
    {
        /// <summary>Names an object from a StringBuilder; null names it through ToString.</summary>
        public static Action<Object, StringBuilder> API_SetObjectName;

        public static void SetObjectName(Object obj, StringBuilder name)
        {
            // An installed delegate gets every call, null object or null name included; only the
            // fallback skips nulls.
            if (API_SetObjectName != null)
            {
                API_SetObjectName(obj, name);
            }
            else if (obj != null && name != null)
            {
                // The fallback allocates a new string from the builder on each call.
                obj.name = name.ToString();
            }
        }

        public static NTStringRef AllocNTString()
        {
            return Impl.AllocNTString();
        }

        public static string MakeTempNTString(NTStringRef ntstr, StringBuilder sb, int startIndex = 0, int count = -1)
        {
            return Impl.MakeTempNTString(ntstr, sb, startIndex, count);
        }

        public static string MakeTempNTString(NTStringRef ntstr, string str, int startIndex = 0, int count = -1)
        {
            return Impl.MakeTempNTString(ntstr, str, startIndex, count);
        }

        /// <summary>
        /// Declared with this, so any string can call it as s.GetNTStringLength().
        /// </summary>
        public static int GetNTStringLength(this string s)
        {
            return Impl.GetNTStringLength(s);
        }

        public static string DisNTString(string s)
        {
            return Impl.DisNTString(s);
        }

        public static StringBuilder StringBuilder_Append(StringBuilder sb, StringBuilder s)
        {
            return Impl.StringBuilder_Append(sb, s);
        }

        public static bool StringBuilder_StartsWith(StringBuilder sb, string s)
        {
            return Impl.StringBuilder_StartsWith(sb, s);
        }

        public static bool StartsWith(string sb, string s)
        {
            return Impl.StartsWith(sb, s);
        }

        public static bool StringBuilder_Equals(StringBuilder s1, StringBuilder s2)
        {
            return Impl.StringBuilder_Equals(s1, s2);
        }

        public static bool StringBuilder_Equals(StringBuilder s1, string s2)
        {
            return Impl.StringBuilder_Equals(s1, s2);
        }
    }
}
