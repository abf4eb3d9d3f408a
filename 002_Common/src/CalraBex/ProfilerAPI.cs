/*
 * Routes profiling calls to hooks assigned from outside. Every public method carries
 * Conditional("ENABLE_PROFILER"), so calls to it are dropped when the calling code is compiled
 * without that symbol. Open, Close, BeginSample and EndSample each skip a null hook and catch
 * exceptions, logging them instead of letting them reach the caller.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace CalraBex
{
    public static class ProfilerAPI
    {
        public static System.Action Func_Open;
        public static System.Action Func_Close;
        public static System.Action<string> Func_BeginSample;
        public static System.Action Func_EndSample;

        [Conditional("ENABLE_PROFILER")]
        public static void Open()
        {
            try
            {
                // The logged flag is a constant true, since this line only runs when the caller
                // defined ENABLE_PROFILER.
                LogFile.Instance.Log("ProfilerAPI Open. ENABLE_PROFILER = {0}", true);
                if (Func_Open != null)
                {
                    Func_Open();
                }
            }
            catch (Exception ex)
            {
                LogFile.Instance.LogException(ex);
            }
        }

        [Conditional("ENABLE_PROFILER")]
        public static void Close()
        {
            try
            {
                LogFile.Instance.Log("ProfilerAPI Close.");
                if (Func_Close != null)
                {
                    Func_Close();
                }
            }
            catch (Exception ex)
            {
                LogFile.Instance.LogException(ex);
            }
        }

        [Conditional("ENABLE_PROFILER")]
        public static void BeginSample(string name)
        {
            // The sample hooks are tested before the try and send exceptions to LogError, whereas
            // Open and Close log first and use LogException.
            if (Func_BeginSample != null)
            {
                try
                {
                    Func_BeginSample(name);
                }
                catch (Exception ex)
                {
                    LogFile.Instance.LogError(ex);
                }
            }
        }

        [Conditional("ENABLE_PROFILER")]
        public static void EndSample()
        {
            if (Func_EndSample != null)
            {
                try
                {
                    Func_EndSample();
                }
                catch (Exception ex)
                {
                    LogFile.Instance.LogError(ex);
                }
            }
        }

        /// <summary>
        /// The compiler fills in the caller's member name when the argument is omitted; the body is
        /// empty.
        /// </summary>
        [Conditional("ENABLE_PROFILER")]
        public static void BeginCall([CallerMemberName] string name = "")
        {
        }

        [Conditional("ENABLE_PROFILER")]
        public static void EndCall()
        {
        }
    }
}
