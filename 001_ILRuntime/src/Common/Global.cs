/*
 * Process-wide static flags that any code can read or change at runtime.
 */
using Common;

namespace Common
{
    public class Global
    {
        public static bool OffLineMode = false;
        public static bool NewImp = false;
        public static bool DoubleSelect = true;
    }

}
