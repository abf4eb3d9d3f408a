using System;

namespace Common
{
    public static class DebugUtils
    {
        /// <summary>Logs message as an error when cond is false.</summary>
        public static void Assert(bool cond, string message)
        {
            if (!cond)
                LogFile.Instance.LogError("Assert failed: {0}", message);
        }

        /// <summary>As Assert(bool, string), building the message only when it fails.</summary>
        public static void Assert(bool cond, Func<string> message)
        {
            if (!cond)
                LogFile.Instance.LogError("Assert failed: {0}", message != null ? message() : string.Empty);
        }
    }
}
