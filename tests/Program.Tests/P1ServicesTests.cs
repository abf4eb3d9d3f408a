/*
 * Tests a spread of service classes, each test standing alone. The constructor resets the engine
 * loop, selects the test assets and makes a unique temp directory; Dispose deletes that directory
 * and the frame-time statistics. Engine time advances only through EngineLoop.Run or Frame, so
 * timers, screenshots and crash-report requests move in whole frames. Socket tests listen on a
 * loopback port the system picks and poll the client with SpinUntil, which gives up after 5 s.
 * Static state a test changes is put back in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Common;
using Common.CommonHelper;
using Game;
using IxriNix.Core;
using Network;
using UniLua;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 001's services: loading queue, timers, word filter, digit masking, math helpers, word wrap,
    /// config, scene asset lists, DB field mask, TCP client, pools, watchdog, crash queue,
    /// screenshot, BT preconditions and the SDK callback sink.
    /// </summary>
    public class P1ServicesTests : IDisposable
    {
        /// <summary>
        /// A new directory for each test, since xUnit creates a new instance per test.
        /// </summary>
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "p1svc-" + Guid.NewGuid().ToString("N"));

        public P1ServicesTests()
        {
            EngineLoop.Reset();
            P3Assets.Use();
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
            P1Engine.Finish();
        }

        [Fact]
        public void LoadingTaskWeighsProgressAndEndsDone()
        {
            // Weights 1 and 3 make a total of 4, so "a" alone counts 0.25 and half of "b" counts
            // 0.375.
            var tasks = new LoadingTask();
            int ticksOfB = 0;
            tasks.Add("a", 1f, s => LoadingTask.State.Done);
            tasks.Add("b", 3f, s =>
            {
                ++ticksOfB;
                LoadingTask.current.progress = 0.5f;
                // Asks for Loading on its first two calls and reports Done on the third.
                return ticksOfB < 3 ? LoadingTask.State.Loading : LoadingTask.State.Done;
            });
            tasks.Start();

            tasks.Tick();
            Assert.Equal(0.25f, tasks.progress, 3);
            // the first tick of a task only starts it: the progress it reports then is dropped
            tasks.Tick();
            Assert.Equal(0.25f, tasks.progress, 3);
            tasks.Tick();
            // "b" reports 0.5: (1 + 3 × 0.5) / 4 = 0.625.
            Assert.Equal(0.625f, tasks.progress, 3);
            Assert.False(tasks.done);
            tasks.Tick();
            // The fourth tick is b's third call, which returns Done; progress is then exactly 1.
            Assert.True(tasks.done);
            Assert.Equal(1f, tasks.progress);
        }

        [Fact]
        public void LoadingTaskStopsAtAThrowingTask()
        {
            var tasks = new LoadingTask();
            bool laterRan = false;
            tasks.Add("boom", 1f, s => { throw new InvalidOperationException("boom"); });
            tasks.Add("later", 1f, s => { laterRan = true; return LoadingTask.State.Done; });
            // The exception doesn't escape Tick: the loop runs three times without a catch.
            tasks.Start();
            for (int i = 0; i < 3; ++i)
                tasks.Tick();

            Assert.False(tasks.done);
            Assert.False(laterRan);
            // The thrower blocks the queue: the later task never runs and progress stays 0.
            Assert.Equal(0f, tasks.progress);
        }

        [Fact]
        public void ClocksCountDeltasAndAlarmsOnEngineTime()
        {
            var clock = new Clocks(2f);
            // TimesUp adds its argument to a running total: 2 alone is not past the 2 s interval,
            // while 2 + 3.5 = 5.5 is.
            Assert.False(clock.TimesUp(2f));
            Assert.True(clock.TimesUp(3.5f));
            Assert.Equal(5.5f, clock.lastInterval, 3);
            // 1.5 s carried over: 0.4 more is not yet past 2
            Assert.False(clock.TimesUp(0.4f));

            int rings = 0;
            // The callback counts how often the alarm fires.
            var once = new Clocks(0.5f, true, null, () => ++rings);
            Assert.False(once.OverTime());
            once.SetAlarm();
            EngineLoop.Run(20);
            // OverTime is true once after the alarm fires, then false again, and the callback ran
            // once.
            Assert.True(once.OverTime());
            Assert.False(once.OverTime());
            Assert.Equal(1, rings);
        }

        [Fact]
        public void WordFilterMasksLongestWordAcrossSpaces()
        {
            var root = new WordNode(' ', 0);
            WordFilterTool.AddWordToTree(root, "bad");
            WordFilterTool.AddWordToTree(root, "badly");

            // Each call passes one tree and null for the other argument, and either position masks
            // matches. "badly" is masked in full, so the longest word wins over "bad".
            Assert.Equal("a *** day", WordFilterTool.ReplaceKeyWords("a bad day", true, root, null));
            Assert.Equal("*****", WordFilterTool.ReplaceKeyWords("badly", false, null, root));
            // matching ignores spaces and puts them back where they were
            Assert.Equal("* **", WordFilterTool.ReplaceKeyWords("b ad", true, root, null));

            string clean = "good day";
            // Text with no match comes back as the same string instance, not a copy.
            Assert.Same(clean, WordFilterTool.ReplaceKeyWords(clean, true, root, null));
            Assert.False(WordFilterTool.IsContainsWarningWord(clean, root));

            // removing a word never stored leaves the shorter stored word it begins with
            Assert.False(WordFilterTool.RemoveWordToTree(root, "badness"));
            Assert.True(WordFilterTool.IsContainsWarningWord("a bad day", root));
            // Removing "bad" clears only that word; "badly" is still found.
            Assert.True(WordFilterTool.RemoveWordToTree(root, "bad"));
            Assert.False(WordFilterTool.IsContainsWarningWord("a bad day", root));
            Assert.True(WordFilterTool.IsContainsWarningWord("badly", root));

            // a one-letter word is masked where the text goes on into a longer word's start
            var letters = new WordNode(' ', 0);
            WordFilterTool.AddWordToTree(letters, "x");
            WordFilterTool.AddWordToTree(letters, "xyz");
            // "xy" doesn't complete "xyz", so only the stored "x" is masked.
            Assert.Equal("*y", WordFilterTool.ReplaceKeyWords("xy", true, letters, null));
        }

        [Fact]
        public void SpecialUtilsMasksDigitsPastTheLimitInPlace()
        {
            // A fresh copy, because ReplaceNumber writes into the string itself; the interned
            // literal would otherwise be changed everywhere it is used.
            string s = new string("a12345".ToCharArray());
            string same = s;
            // By default the first three digits stay and the rest are masked. The alias shows the
            // original instance was changed, and a limit of 0 masks every digit.
            Assert.Equal("a123**", SpecialUtils.ReplaceNumber(ref s));
            Assert.Equal("a123**", same);
            string all = new string("x9y9".ToCharArray());
            Assert.Equal("x*y*", SpecialUtils.ReplaceNumber(ref all, 0));

            // Four digits count even when a letter splits them; three don't, and null gives false.
            Assert.True(SpecialUtils.CheckContainNumber("12a34"));
            Assert.False(SpecialUtils.CheckContainNumber("12a3"));
            Assert.False(SpecialUtils.CheckContainNumber(null));
        }

        [Fact]
        public void MathHelpersAndContainerAndDefines()
        {
            // A 3-4-5 triangle gives distance 5. The result (6, 0) lies 6 units along the x
            // direction of (2, 0).
            Assert.Equal(5f, MathCompter.GetDistance2D_Vec2(Vector2.zero, new Vector2(3, 4)));
            Assert.Equal(new Vector2(6, 0), MathCompter.GetPointWhitVector2(Vector2.zero, new Vector2(2, 0), 3, 2f));
            // (2, 1) lies in the box from (0, 0) to (2, 2), edge included; (3, 1) is outside.
            Assert.True(MathCompter.PointIsBeTweenVector2New(Vector2.zero, new Vector2(2, 2), new Vector2(2, 1)));
            Assert.False(MathCompter.PointIsBeTweenVector2New(Vector2.zero, new Vector2(2, 2), new Vector2(3, 1)));
            // (1, 0, 0) lies on the segment to (4, 0, 0); (5, 0, 0) is past its end.
            Assert.True(MathCompter.PointIsBeTweenVector3(Vector3.zero, new Vector3(4, 0, 0), new Vector3(1, 0, 0), true));
            Assert.False(MathCompter.PointIsBeTweenVector3(Vector3.zero, new Vector3(4, 0, 0), new Vector3(5, 0, 0)));

            var dict = new Dictionary<string, int>();
            // A new key gives true. An existing key gives false but still takes the new value (2),
            // and a null dictionary gives false.
            Assert.True(ContainerUtils.DictionaryAdd(dict, "k", 1));
            Assert.False(ContainerUtils.DictionaryAdd(dict, "k", 2));
            Assert.Equal(2, dict["k"]);
            Assert.False(ContainerUtils.DictionaryAdd<string, int>(null, "k", 3));

            // Only the symbol defined for this build is reported; null and UNITY_EDITOR are not.
            Assert.True(ScriptingDefineSymbols.IsDefined("NOT_USE_FAST_STREAM"));
            Assert.False(ScriptingDefineSymbols.IsDefined(null));
            Assert.False(ScriptingDefineSymbols.IsDefined("UNITY_EDITOR"));
        }

        [Fact]
        public void WordwrapBreaksAtSpacesAndKeepsClosingPunctuationOffLineStarts()
        {
            // the NGUI stand-in prints Latin at half the font size (8) and CJK at the full size (16)
            NGUIText.fontSize = 16;
            string nl = Environment.NewLine;
            // Every line, the last one included, ends with Environment.NewLine.
            Assert.Equal("hello" + nl + "world" + nl, WordwrapUtil.GetWrappedStr("hello world", null, 48));
            // the full-width comma may not begin a line, so it stays with the character before it
            Assert.Equal("你" + nl + "好，" + nl + "世界" + nl, WordwrapUtil.GetWrappedStr("你好，世界", null, 32));
            // Blank lines in the input are kept as empty lines.
            Assert.Equal("a" + nl + nl + "b" + nl, WordwrapUtil.GetWrappedStr("a\n\nb", null, 48));
            // Trailing spaces don't make an extra line.
            Assert.Equal("hello" + nl + "world" + nl, WordwrapUtil.GetWrappedStr("hello world   ", null, 48));

            var label = new GameObject("label").AddComponent<UILabel>();
            // Text that needs no wrapping lands on the label unchanged.
            WordwrapUtil.WrappedUILabel(label, "x");
            Assert.Equal("x", label.text);
        }

        [Fact]
        public void ConfigManagerLoadsGlobalConfigOnceAndRejectsUnknownGroups()
        {
            // Destroy first, so the global config is loaded by this test.
            ConfigManager.Destroy();
            ConfigFile global = ConfigManager.global;
            Assert.Equal(1, global.GetInt("Global.version"));
            Assert.Same(global, ConfigManager.global);
            ConfigManager.Reload();
            // Reload swaps in a new instance; group id 3 is unknown and gives null.
            Assert.NotSame(global, ConfigManager.global);
            Assert.Null(ConfigManager.GetConfig((ConfigManager.GroupId)3));
        }

        [Fact]
        public void SceneAssetGroupsDecodeListsAndOrder()
        {
            // "{0}" and "{1}" index into "strings". NPC names gain ".prefab", and level 20's
            // duplicate "wolf" appears once in its list. "order" places 10 after 20 and nothing
            // after 10.
            File.WriteAllText(Path.Combine(m_dir, "AssetGroups.json"),
                "{\"num\":2,\"order\":[20,10],\"strings\":[\"Scenes/\",\"Npc/\"]," +
                "\"levels\":[" +
                "{\"info\":{\"id\":10,\"level\":\"{0}town.unity\",\"music\":[\"bgm/town.ogg\"]},\"npcs\":[\"{1}guard\"],\"sfx\":[\"sfx/bell.wav\"]}," +
                "{\"info\":{\"id\":20,\"level\":\"{0}field.unity\"},\"monsters\":[\"wolf\",\"wolf\"]}]}");
            SceneAssetGroups.Load(m_dir + "/");

            // The list for a level runs level file, music, NPCs, then sound effects.
            Assert.Equal(new List<string> { "Scenes/town.unity", "bgm/town.ogg", "Npc/guard.prefab", "sfx/bell.wav" },
                SceneAssetGroups.PeekAssetPathList(10));
            Assert.Equal(new List<string> { "Scenes/field.unity", "wolf.prefab" }, SceneAssetGroups.PeekAssetPathList(20));
            Assert.Equal(10, SceneAssetGroups.GetNextLevelIDByCurId(20));
            Assert.Equal(-1, SceneAssetGroups.GetNextLevelIDByCurId(10));
            // An id not in the file gives null rather than an empty list.
            Assert.Null(SceneAssetGroups.PeekAssetPathList(30));
        }

        [Fact]
        public void DBCacheReadsTheBase64FieldMask()
        {
            // Builds a table with a __mask field and leaves it on the stack top for the query at
            // index -1.
            var L = LuaAPI.NewState();
            L.L_LoadString("return { __mask = 'FA' }");
            L.PCall(0, 1, 0);
            using (var q = new UniLuax.LuaDatabase.Query(L, -1))
            {
                // 'F' = 5: fields 0 and 2 changed, 1 not; 'A' = 0: fields 6..11 unchanged;
                // fields past the mask count as changed
                var mask = Code.Database.DBCache.LoadCurrentFieldMask(q, true);
                Assert.True(mask[0]);
                Assert.False(mask[1]);
                Assert.True(mask[2]);
                Assert.False(mask[7]);
                Assert.True(mask[12]);

                // With false instead of true, the same query reports field 1 as changed.
                Assert.True(Code.Database.DBCache.LoadCurrentFieldMask(q, false)[1]);
            }
        }

        [Fact]
        public void SocketClientFramesHeadersAndSendsOverLoopback()
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var client = new SocketClient();
            var statuses = new List<SocketClient.Status>();
            client.onStatusChanged = s => statuses.Add(s);
            try
            {
                client.AsyncConnect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, 5000);
                using (var peer = listener.AcceptTcpClient())
                {
                    Assert.True(SpinUntil(() => { client.Tick(); return client.status == SocketClient.Status.Connected; }));
                    var stream = peer.GetStream();
                    // the status may turn Connected after a Tick: the next one starts the threads
                    client.Tick();
                    // size 10 counts the 6-byte header: id 7 with a 4-byte body, then an empty id 1
                    // split over two writes
                    lock (client.rawRecvBuffer)
                    {
                        // A header is a 4-byte size followed by a 2-byte id. The first write holds
                        // all of id 7's packet (10 - 6 = 4 body bytes) plus the first two bytes of
                        // the next header, 6 and 0.
                        stream.Write(new byte[] { 10, 0, 0, 0, 7, 0, 1, 2, 3, 4, 6, 0 }, 0, 12);
                        // a reader holding the ring buffer sees no header whose bytes are not in it yet
                        Thread.Sleep(200);
                        // The test holds the buffer's lock, so nothing can be parsed yet; 200 ms
                        // gives the receive thread time to try.
                        lock (client.rawRecvHeaderQueue) Assert.Empty(client.rawRecvHeaderQueue);
                    }
                    // Completes the second header: size 6 with id 1, so its body is 6 - 6 = 0
                    // bytes.
                    stream.Write(new byte[] { 0, 0, 1, 0 }, 0, 4);
                    Assert.True(SpinUntil(() => { client.Tick(); lock (client.rawRecvHeaderQueue) return client.rawRecvHeaderQueue.Count == 2; }));
                    var first = client.rawRecvHeaderQueue.Dequeue();
                    var second = client.rawRecvHeaderQueue.Dequeue();
                    Assert.Equal((ushort)7, first.id);
                    Assert.Equal(4u, first.size);
                    Assert.Equal((ushort)1, second.id);
                    Assert.Equal(0u, second.size);
                    // The ring buffer keeps all 16 bytes, headers included.
                    Assert.True(SpinUntil(() => client.rawRecvBuffer.Count == 16));

                    // Write sends the bytes as given, with no header added.
                    Assert.True(client.Write(new byte[] { 9, 8, 7 }, 3));
                    var got = new byte[3];
                    int n = 0;
                    while (n < 3) n += stream.Read(got, n, 3 - n);
                    Assert.Equal(new byte[] { 9, 8, 7 }, got);
                }
                // a status change reaches the listener on the next Tick
                Assert.True(SpinUntil(() => { client.Tick(); return statuses[statuses.Count - 1] == SocketClient.Status.Disconnected; }));
                Assert.Contains(SocketClient.Status.Connected, statuses);
                // Writing after the disconnect returns false.
                Assert.False(client.Write(new byte[1], 1));
            }
            finally
            {
                client.Close(false);
                listener.Stop();
            }
        }

        [Fact]
        public void SocketClientSendsNothingQueuedBeforeACloseOnTheNextConnection()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var client = new SocketClient();
            try
            {
                client.AsyncConnect("127.0.0.1", port, 5000);
                using (listener.AcceptTcpClient())
                {
                    // connected, but no Tick has started the send thread, so the block stays queued
                    Assert.True(SpinUntil(() => client.connected));
                    Assert.True(client.Write(new byte[] { 1, 1 }, 2));
                    // Closing drops the block still waiting in the send queue.
                    client.Close();
                }
                client.AsyncConnect("127.0.0.1", port, 5000);
                using (var peer = listener.AcceptTcpClient())
                {
                    Assert.True(SpinUntil(() => { client.Tick(); return client.status == SocketClient.Status.Connected; }));
                    client.Tick();
                    // The peer reads exactly 9, 8, 7 first, so the dropped 1, 1 never reached the
                    // new connection.
                    Assert.True(client.Write(new byte[] { 9, 8, 7 }, 3));
                    var got = new byte[3];
                    int n = 0;
                    // A 5 s receive timeout keeps the read loop from hanging if nothing arrives.
                    peer.Client.ReceiveTimeout = 5000;
                    while (n < 3) n += peer.GetStream().Read(got, n, 3 - n);
                    Assert.Equal(new byte[] { 9, 8, 7 }, got);
                }
            }
            finally
            {
                client.Close(false);
                listener.Stop();
            }
        }

        [Fact]
        public void SocketClientRefusesAPacketSmallerThanItsHeader()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var client = new SocketClient();
            try
            {
                client.AsyncConnect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, 5000);
                using (var peer = listener.AcceptTcpClient())
                {
                    Assert.True(SpinUntil(() => { client.Tick(); return client.status == SocketClient.Status.Connected; }));
                    // The header claims a size of 5, less than its own 6 bytes; the client
                    // disconnects and queues no header.
                    peer.GetStream().Write(new byte[] { 5, 0, 0, 0, 1, 0 }, 0, 6);
                    Assert.True(SpinUntil(() => { client.Tick(); return client.status == SocketClient.Status.Disconnected; }));
                    Assert.Empty(client.rawRecvHeaderQueue);
                }
            }
            finally
            {
                client.Close(false);
                listener.Stop();
            }
        }

        [Fact]
        public void NetPackerPassesDataThroughWithoutASessionKey()
        {
            var packer = new NetPacker();
            var data = new byte[] { 1, 2, 3 };
            // Without a session key, Pack returns the same array and size, and Unpack returns the
            // same data.
            var packed = packer.Pack(data, 3);
            Assert.Same(data, packed.Key);
            Assert.Equal(3, packed.Value);
            var msg = new MessageData { data = data, dataSize = 3 };
            Assert.Same(data, packer.Unpack(msg).data);
        }

        [Fact]
        public void MemoryPoolSweepRunsOncePerInterval()
        {
            // 601 frames pass before the first Sweep.
            EngineLoop.Run(601);
            // CommonLog captures log lines while it is in scope.
            using (var log = new CommonLog())
            {
                MemoryPoolSettings.Sweep();
                MemoryPoolSettings.Sweep();
                // Two sweeps in a row log the pool usage once, so the second one falls inside the
                // interval.
                Assert.Single(log.lines.FindAll(l => l.StartsWith("BlockPool use memory")));
            }
        }

        [Fact]
        public void ResFileTreeCachesLoadedListsOnly()
        {
            string dir = Path.Combine(m_dir, "res");
            // The list of files lives in a ".fls" file next to the directory path, one path per
            // line; the empty line is skipped.
            File.WriteAllText(dir + ".fls", "ui/atlas/main.png\nui\\font.ttf\n\nmodels/hero.prefab\n");
            FileTree tree = ResFileTree.CacheTree(dir);
            Assert.NotNull(tree);
            Assert.Same(tree, ResFileTree.GetTree(dir));
            // Caching the same path again returns the same tree.
            Assert.Same(tree, ResFileTree.CacheTree(dir));
            // Lookups ignore case: "UI/Atlas/main.png" finds "ui/atlas/main.png". "ui" is a
            // directory, and an unlisted file gives null.
            Assert.True(tree.Find("UI/Atlas/main.png").isFile);
            Assert.False(tree.Find("ui").isFile);
            Assert.Null(tree.Find("ui/none.png"));

            string missing = Path.Combine(m_dir, "none");
            // A path with no list gives null and leaves nothing in the cache.
            Assert.Null(ResFileTree.CacheTree(missing));
            Assert.Null(ResFileTree.GetTree(missing));
        }

        [Fact]
        public void ThreadGuardInterruptsAThreadThatStopsTicking()
        {
            var guard = new IxriNix.Base.ThreadGuard();
            bool interrupted = false;
            var target = new Thread(() =>
            {
                // The thread registers with the guard and then never ticks it, sleeping 30 s.
                guard.Initialize();
                try { Thread.Sleep(30000); }
                catch (ThreadInterruptedException) { interrupted = true; }
            });
            target.Start();
            try
            {
                // The 20 s join is shorter than the 30 s sleep, so finishing in time needs the
                // interrupt.
                Assert.True(target.Join(20000));
                Assert.True(interrupted);
            }
            finally
            {
                guard.Uninitialize();
            }
        }

        [Fact]
        public void CrashReporterPostsTheOldestReportAndTheNextOnceItsRequestEnds()
        {
            // The report queue is private and static, so it is cleared by reflection to drop
            // reports left by other code.
            var field = typeof(CrashReporter).GetField("s_reports", BindingFlags.NonPublic | BindingFlags.Static);
            var reports = (System.Collections.IList)field.GetValue(null);
            reports.Clear();
            CrashReporter.Report(LogType.Exception, "trace");
            CrashReporter.Report("Lua", "stack", "1.3.0");
            CrashReporter.AsyncCrash();
            // AsyncCrash leaves both reports queued.
            Assert.Equal(2, reports.Count);
            // one request a report: the report host is refused at once, the request ends on the next frame
            CrashReporter.Tick();
            CrashReporter.Tick();
            // Two Ticks in the same frame take one report; the second waits until a frame has
            // ended the first request.
            Assert.Equal(1, reports.Count);
            EngineLoop.Frame();
            CrashReporter.Tick();
            Assert.Equal(0, reports.Count);
            // A last frame lets the second request end too, so none is left running.
            EngineLoop.Frame();
        }

        [Fact]
        public void SocketClientLogsItsStatusChanges()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var client = new SocketClient();
            try
            {
                using (var log = new CommonLog())
                {
                    client.AsyncConnect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, 5000);
                    // The status change is logged during AsyncConnect itself, before any Tick.
                    Assert.Contains("Socket: Status Changed: None -> Connecting", log.lines);
                    // an untagged call of the same shape prints as before
                    LogFile.Instance.Log("load {0}", "x");
                    Assert.Contains("load x", log.lines);
                }
            }
            finally
            {
                client.Close(false);
                listener.Stop();
            }
        }

        [Fact]
        public void ScreenshotWritesTheFileAtEndOfFrame()
        {
            string output = Path.Combine(m_dir, "shot.jpg");
            string done = null;
            Texture2D tex = null;
            // The callback gets the written path and the captured texture, 64 wide as the rect
            // asks.
            Screenshot.Capture(new Rect(0, 0, 64, 32), output, (p, t) => { done = p; tex = t; });
            // Runs up to 10 frames, stopping once the callback has run.
            EngineLoop.Run(10, () => done != null);

            Assert.Equal(output, done);
            Assert.True(File.Exists(output));
            Assert.Equal(64, tex.width);

            string bad = Path.Combine(m_dir, "missing-dir", "shot.png");
            done = null;
            Screenshot.FastCapture(bad, (p, t) => done = p);
            EngineLoop.Run(10, () => done != null);
            // The target directory doesn't exist, so the callback gets "" in place of a path.
            Assert.Equal("", done);
        }

        [Fact]
        public void PreconditionsRecordOnlyNamedPasses()
        {
            BehaviorTree.BTDebugger.enabled = true;
            // Recording is switched on and the record emptied, so only this test's lines appear.
            BehaviorTree.BTDebugger.frameRecord.Length = 0;
            try
            {
                Assert.True(new BaseTFPrecondition(o => (int)o > 1, "far").Evaluate(2));
                Assert.False(new PlayerFPrecondition(o => (int)o > 1, "near").Evaluate(1));
                Assert.True(new PetFPrecondition(o => true, null).Evaluate(0));
                Assert.True(new TarotFPrecondition(null, "none").Evaluate(0));
                // Only "far", a named precondition that passed, is recorded. "near" failed, the
                // pet precondition has no name, and the one built with a null predicate still
                // evaluates true but isn't recorded.
                Assert.Equal("TFPrecondition ok: far\n", BehaviorTree.BTDebugger.frameRecord.ToString());
            }
            finally
            {
                BehaviorTree.BTDebugger.enabled = false;
                BehaviorTree.BTDebugger.frameRecord.Length = 0;
            }
        }

        [Fact]
        public void SdkCallbackReachesTheSubscriber()
        {
            var sink = new GameObject("sdk").AddComponent<IxberaPlatformMono>();
            string got = null;
            IxberaPlatformMono.OnSdkCallBack = s => got = s;
            try
            {
                // SendMessage reaches Callback by its method name, as a native SDK call would.
                sink.gameObject.SendMessage("Callback", "login:ok");
                Assert.Equal("login:ok", got);
            }
            finally
            {
                IxberaPlatformMono.OnSdkCallBack = null;
            }
            // After unsubscribing, a direct call with no subscriber must not throw.
            sink.Callback("dropped");
        }

        static bool SpinUntil(Func<bool> cond)
        {
            // Polls every 5 ms and returns false after 5 s, so a stuck socket fails an assertion
            // instead of hanging the run.
            return SpinWait.SpinUntil(() => { if (cond()) return true; Thread.Sleep(5); return false; }, 5000);
        }
    }
}
