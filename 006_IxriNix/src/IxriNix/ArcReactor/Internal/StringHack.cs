using System;
using System.Text;

using Object = UnityEngine.Object;

namespace IxriNix.ArcReactor.Internal
{
    public static partial class StringHack
    {
        public static void SetObjectName(Object obj, StringBuilder name)
        {
            // Unity's overloaded == treats destroyed objects as null, so those are skipped too.
            if (obj != null && name != null)
            {
                // The name comes from the pooled buffer; an empty builder goes through ToString
                // instead.
                StringHack.HackStringBuilderCall(name, obj, (Action<string, Object>)((s, o) => { o.name = s; }));
            }
        }

        public static Action<Object, StringBuilder> GetAPI_SetObjectName()
        {
            return (SetObjectName);
        }

        /// <summary>
        /// Calls func with the pooled string ntstr seen as its first length chars: the string's
        /// length field (four bytes before the first char, as in HackStringBuilderCall) is
        /// overwritten for the call and restored afterwards. func must not keep the string.
        /// </summary>
        public static unsafe T HackNTStringLength<T>(this string ntstr, Func<string, T> func, int length)
        {
            int stringLength = ntstr.Length;
            if (length < 0 || length >= stringLength)
            {
                return func(ntstr);
            }
            fixed (char* p = ntstr)
            {
                int* p_str_len = (int*)((byte*)p - 4);
                *p_str_len = length;
                try
                {
                    return func(ntstr);
                }
                finally
                {
                    *p_str_len = stringLength;
                }
            }
        }
    }
}
