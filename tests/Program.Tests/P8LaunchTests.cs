/*
 * Runs the host launch against a fresh temporary copy of the asset directory and checks the launch
 * result and the order of captured log lines. The constructor resets the engine loop and the
 * hot-fix domain, copies the assets, points the persistent path into the temporary root and
 * subscribes to log messages. Each test then reads the shared log through Line and Count. Dispose
 * undoes all of this in reverse: singleton quit flags, the log subscription, engine and domain
 * state, and the original paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The program's start from the host: Launcher.Start, the update flow, DLLLoader and
    /// ILRunTimeAgent, up to Game.Main.Create of the hot-fix assembly (001).
    /// </summary>
    public class P8LaunchTests : IDisposable
    {
        readonly string m_root;
        readonly string m_assets;
        /// <summary>
        /// Saved so Dispose can restore the global Application paths that the constructor
        /// redirects.
        /// </summary>
        readonly string m_oldData;
        readonly string m_oldPdp;
        /// <summary>
        /// Filled by OnLog in arrival order, so index comparisons between lines show which step
        /// logged first.
        /// </summary>
        readonly List<string> m_log = new List<string>();

        public P8LaunchTests()
        {
            // Resets shared static state first, so one test's engine loop or loaded domain cannot
            // leak into the next.
            EngineLoop.Reset();
            P8HotFix.ResetDomain();
            m_oldData = Application.dataPath;
            m_oldPdp = Application.persistentDataPath;
            // A unique directory per test keeps parallel or repeated runs from sharing files.
            m_root = Path.Combine(Path.GetTempPath(), "p8-" + Guid.NewGuid().ToString("N"));
            m_assets = Path.Combine(m_root, "Assets");
            Copy(m_oldData, m_assets);
            EngineLoop.Configure(null, Path.Combine(m_root, "persistent"));
            Application.logMessageReceived += OnLog;
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            m_log.Add(condition);
        }

        /// <summary>
        /// Recursive copy, so tests can add or replace files in m_assets without touching the real
        /// data path.
        /// </summary>
        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from))
                File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from))
                Copy(d, Path.Combine(to, Path.GetFileName(d)));
        }

        int Line(string start)
        {
            // Returns -1 when no line matches, which the ordering assertions rely on to fail.
            return m_log.FindIndex(l => l.StartsWith(start, StringComparison.Ordinal));
        }

        int Count(string line)
        {
            // Counts exact matches only, unlike Line's prefix match.
            return m_log.FindAll(l => l == line).Count;
        }

        [Fact]
        public void TheHostRunsGameMainCreateAfterTheUpdateFlowThenTheGameUntilItQuits()
        {
            File.WriteAllBytes(Path.Combine(m_assets, "StreamingAssets", "EnCodeHotCode.bytes"), P8HotFix.Encoded());

            Assert.Equal(LaunchResult.Started, Host.Program.Launch(m_assets, 3600));

            // Create's component ran its frames and its coroutine; the run ended on its quit.
            Assert.Equal(P8HotFix.QuitFrame, Count("Game.Update"));
            // This allows one fewer coroutine entry than update frames.
            Assert.True(Count("Game.Coroutine") >= P8HotFix.QuitFrame - 1, string.Join("\n", m_log));
            Assert.True(Line("Game.OnApplicationQuit") > m_log.LastIndexOf("Game.Update"));
            Assert.True(Application.quitRequested);

            Assert.Equal("[Main]", UnityEngine.Object.FindObjectOfType<Launcher.Start>().name);
            int update = Line("Update Finished.");
            int launch = Line("LaunchGame 00000");
            int init = Line("ILRunTime LoadAssembly Init");
            int create = Line(P8HotFix.CreateLog);
            // update >= 0 is checked first; after that, a missing later line would be -1 and break
            // the strict ordering.
            Assert.True(update >= 0 && update < launch && launch < init && init < create, string.Join("\n", m_log));
            Assert.Equal(-1, Line("dll path is not find"));
            Assert.NotNull(ILRunTimeAgent.AppDomain.GetType("Game.Main"));
        }

        [Fact]
        public void WithoutTheHotFixFileTheLogSaysTheDllPathIsNotFound()
        {
            Assert.Equal(LaunchResult.NoHotFix, Host.Program.Launch(m_assets, 3600));

            // The expected text must match the logged message exactly, so the file name is joined
            // with a literal "/" rather than Path.Combine.
            string path = Path.Combine(m_assets, "StreamingAssets") + "/EnCodeHotCode.bytes";
            Assert.True(Line("dll path is not find! path = " + path) > Line("LaunchGame 00000"));
            Assert.Null(ILRunTimeAgent.AppDomain);
        }

        [Fact]
        public void AHotFixFileThatDoesNotLoadIsNotReportedAsStarted()
        {
            // the assembly not XOR-ed: decoding garbles it
            File.WriteAllBytes(Path.Combine(m_assets, "StreamingAssets", "EnCodeHotCode.bytes"), P8HotFix.Build());

            // A file that is present but fails to load still creates the domain, yet the launch
            // never reaches Create and ends as TimedOut.
            Assert.Equal(LaunchResult.TimedOut, Host.Program.Launch(m_assets, 3600));

            Assert.True(Line("LaunchGame 00000") >= 0, string.Join("\n", m_log));
            Assert.Equal(-1, Line(P8HotFix.CreateLog));
            Assert.NotNull(ILRunTimeAgent.AppDomain);
        }

        /// <summary>The quit messages stop every MonoSingleton from being made again; a new run makes them again.</summary>
        static void ForgetQuit()
        {
            // Static fields of a generic type exist once per closed type, so every closed
            // MonoSingleton base found in the base chain has its own _hasQuit to clear.
            foreach (Type t in typeof(CalraBex.MonoSingleton<>).Assembly.GetTypes())
                for (Type b = t.BaseType; b != null; b = b.BaseType)
                    if (b.IsGenericType && !b.ContainsGenericParameters && b.GetGenericTypeDefinition() == typeof(CalraBex.MonoSingleton<>))
                        b.GetField("_hasQuit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }

        public void Dispose()
        {
            ForgetQuit();
            Application.logMessageReceived -= OnLog;
            EngineLoop.Reset();
            P8HotFix.ResetDomain();
            EngineLoop.Configure(m_oldData, m_oldPdp);
            // A failed delete is ignored, so leftover files cannot turn a passing test into a
            // failure.
            try
            {
                Directory.Delete(m_root, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
