using System;

namespace Common
{
    /// <summary>
    /// Guarded calls: a null delegate does nothing, and an exception thrown by the callee is
    /// logged instead of unwinding into the caller (a callback must not break the loop that runs
    /// it). Returns false when the delegate was null or threw.
    /// </summary>
    public static class DelegateExtensions
    {
        public static bool PCall(this Action a)
        {
            if (a == null) return false;
            try { a(); return true; }
            catch (Exception e) { LogFile.Instance.LogException(e); return false; }
        }

        public static bool PCall<T>(this Action<T> a, T arg)
        {
            if (a == null) return false;
            try { a(arg); return true; }
            catch (Exception e) { LogFile.Instance.LogException(e); return false; }
        }

        public static bool PCall<T1, T2>(this Action<T1, T2> a, T1 arg1, T2 arg2)
        {
            if (a == null) return false;
            try { a(arg1, arg2); return true; }
            catch (Exception e) { LogFile.Instance.LogException(e); return false; }
        }

        public static bool PCall<T1, T2, T3>(this Action<T1, T2, T3> a, T1 arg1, T2 arg2, T3 arg3)
        {
            if (a == null) return false;
            try { a(arg1, arg2, arg3); return true; }
            catch (Exception e) { LogFile.Instance.LogException(e); return false; }
        }
    }
}
