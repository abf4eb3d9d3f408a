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
    }
}
