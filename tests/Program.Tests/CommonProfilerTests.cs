/*
 * Checks that ProfilerAPI passes Open and BeginSample to the delegates in its static Func_ fields.
 * An exception thrown by the EndSample hook does not reach the caller; its message is written to
 * the lines collected by CommonLog, next to a line reporting ENABLE_PROFILER as True.
 */
#define ENABLE_PROFILER
using System;
using System.Collections.Generic;
using CalraBex;
using Xunit;

namespace Program.Tests
{
    public class CommonProfilerTests
    {
        [Fact]
        public void ProfilerHooksAreCalledAndTheirErrorsLogged()
        {
            var samples = new List<string>();
            bool opened = false;
            ProfilerAPI.Func_Open = () => opened = true;
            ProfilerAPI.Func_BeginSample = samples.Add;
            ProfilerAPI.Func_EndSample = () => { throw new InvalidOperationException("profiler gone"); };
            try
            {
                using (var log = new CommonLog())
                {
                    ProfilerAPI.Open();
                    ProfilerAPI.BeginSample("x");
                    ProfilerAPI.EndSample();

                    Assert.True(opened);
                    Assert.Equal(new[] { "x" }, samples);
                    Assert.Contains("ProfilerAPI Open. ENABLE_PROFILER = True", log.lines);
                    Assert.Contains(log.lines, l => l.Contains("profiler gone"));
                }
            }
            finally
            {
                // The hooks are static, so clearing them in finally keeps them out of other tests
                // even when an assertion fails.
                ProfilerAPI.Func_Open = null;
                ProfilerAPI.Func_BeginSample = null;
                ProfilerAPI.Func_EndSample = null;
            }
        }
    }
}
