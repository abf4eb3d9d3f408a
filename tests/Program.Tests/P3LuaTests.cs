/*
 * Exercises the Lua layer: the task runner and its script threads, chunks run on the main thread,
 * calls between C# and Lua, the table database, stack tables, bytecode compilation, type-name
 * parsing and typed config loading. Each test instance resets the engine loop, selects the shared
 * assets, creates its own temporary folder and restarts the VM. It then registers a global Lua
 * function `report` whose strings are collected in m_reports, so most tests assert on that list
 * and on the main thread's stack height. Dispose shuts the VM down and deletes the folder, so
 * every test begins with a fresh VM and no leftover files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UniLua;
using UniLuax;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 003's Lua layer (UniLuax) on the UniLua stand-in: the VM is restarted through LuaStartup for
    /// each test, whose Startup.lua (Assets/StreamingAssets/LuaRoot) loads DatabaseTool.lua.
    /// </summary>
    public class P3LuaTests : IDisposable
    {
        /// <summary>
        /// Strings passed to the Lua `report` function, in call order; tests compare the whole
        /// list, so both order and count matter.
        /// </summary>
        readonly List<string> m_reports = new List<string>();
        /// <summary>
        /// A unique folder per test instance, so runs never share files; Dispose deletes it
        /// recursively.
        /// </summary>
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "p3lua-" + Guid.NewGuid().ToString("N"));

        public P3LuaTests()
        {
            // Loop and assets are set up before the VM restarts, and `report` is registered after
            // the restart, on the VM the test then uses.
            EngineLoop.Reset();
            P3Assets.Use();
            Directory.CreateDirectory(m_dir);
            LuaStartup.ReInitialize();
            // Reads argument 1 as a string, pops it and returns 0, so the Lua call yields no
            // results.
            LuaTasker.RegisterCSharpFunction("report", L => { m_reports.Add(L.L_ToString(1)); L.Pop(1); return 0; });
        }

        public void Dispose()
        {
            LuaStartup.Uninitialize();
            Directory.Delete(m_dir, true);
        }

        /// <summary>
        /// Joins the name under the temporary folder and creates any subfolders in it, so
        /// "Database/items.lua" also creates Database; returns the full path for APIs that take a
        /// file.
        /// </summary>
        string Write(string name, string text)
        {
            string path = Path.Combine(m_dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Fetched on every access, so it follows the current main thread after a restart instead
        /// of keeping an old one.
        /// </summary>
        static ILuaState L { get { return LuaTasker.GetLuaMainThread(); } }

        [Fact]
        public void StartupOpensDatabaseAndRunsStartupScript()
        {
            // The log capture only sees lines written inside its scope, which is why the VM is
            // restarted again here.
            using (var log = new CommonLog())
            {
                LuaStartup.ReInitialize();
                Assert.Contains("LuaStartup DoFile: Startup.lua", log.lines);
            }
            Assert.NotNull(LuaDatabase.sharedInstance);
            // After startup the main stack is empty and DatabaseTool is a global table.
            Assert.Equal(0, L.GetTop());
            L.GetGlobal("DatabaseTool");
            Assert.True(L.IsTable(-1));
            L.Pop(1);
        }

        [Fact]
        public void ScriptThreadSleepsAndExits()
        {
            // main registers an exit handler, reports "a" and the string form of an unset
            // thread-local value, sleeps, reports "b" and exits with code 3.
            string file = Write("t.lua", "function main() atexit(function() report('bye') end); report('a'); report(tostring(LuaThread.TlsGetValue('unset'))); sleep(100); report('b'); exit(3) end");
            int id = 0;
            using (var log = new CommonLog())
            {
                // RunFile runs the thread up to its sleep before returning, so "a" and "nil" are
                // already reported.
                Assert.Equal(LuaTasker.ResultCode.OK, LuaTasker.RunFile(file, ref id));
                Assert.Equal(new[] { "a", "nil" }, m_reports);
                // One Run(50) does not end sleep(100); two more do, and the thread runs to exit,
                // with the exit handler's "bye" after "b".
                LuaTasker.Run(50);
                Assert.Equal(new[] { "a", "nil" }, m_reports);
                LuaTasker.Run(50);
                LuaTasker.Run(50);
                Assert.Equal(new[] { "a", "nil", "b", "bye" }, m_reports);
                Assert.Contains("Exit code: 3", log.lines);
                // One further Run removes the finished thread, after which its id no longer
                // resolves.
                LuaTasker.Run(50);
                Assert.Null(LuaTasker.GetThread(id));
            }
        }

        [Fact]
        public void InitializeMakesThePassedContextCurrent()
        {
            // A new context passed to Initialize becomes current together with its main thread;
            // the test then uninitializes it and calls MakeCurrent() before Dispose runs.
            var ctx = new LuaTasker.LuaContext();
            Assert.True(LuaTasker.Initialize(ctx));
            Assert.Same(ctx, LuaTasker.GetContext());
            Assert.Same(ctx.GetMainThread(), LuaTasker.GetLuaMainThread());
            LuaTasker.Uninitialize(ctx);
            LuaTasker.MakeCurrent();
        }

        [Fact]
        public void ScriptPostedByAQueuedScriptRunsOnTheNextRun()
        {
            // The first script posts a second one while it runs; that one waits for the next Run,
            // so each Run only handles what was queued before it.
            LuaTasker.GetContext().PostRunSource("function main() LuaThread.PostRunSource('function main() report(\"second\") end'); report('first') end", null, EnvType.Default);
            LuaTasker.Run(50);
            Assert.Equal(new[] { "first" }, m_reports);
            LuaTasker.Run(50);
            Assert.Equal(new[] { "first", "second" }, m_reports);
        }

        [Fact]
        public void MainThreadRunKeepsGlobalsInItsEnvironment()
        {
            // With the default environment, globals the chunk writes live in its own environment:
            // `x` is 1 inside the chunk but nil in the real globals afterwards.
            Assert.Equal(LuaTasker.ResultCode.OK, LuaTasker.RunStringOnMainThread("x = 1; report(tostring(x))"));
            Assert.Equal(new[] { "1" }, m_reports);
            L.SetTop(0);
            L.GetGlobal("x");
            Assert.True(L.IsNil(-1));
            L.Pop(1);
        }

        [Fact]
        public void MainThreadRunOfAFailingChunkReturnsFailed()
        {
            string error = null;
            // The callback gets the error message at the stack top; after the failure the main
            // thread still runs chunks normally.
            Assert.Equal(LuaTasker.ResultCode.Failed, LuaTasker.RunStringOnMainThread("error('boom')",
                runtimeErrorCallback: s => { error = s.L_ToString(-1); return 1; }));
            Assert.Contains("boom", error);
            L.SetTop(0);
            Assert.Equal(LuaTasker.ResultCode.OK, LuaTasker.RunStringOnMainThread("report('ok')"));
            Assert.Equal(new[] { "ok" }, m_reports);
        }

        [Fact]
        public void MainThreadRunLeavesTheStackAsItWas()
        {
            // Values returned by the chunk are dropped, and the stack returns to height 0 on both
            // success and failure.
            Assert.Equal(LuaTasker.ResultCode.OK, LuaTasker.RunStringOnMainThread("return 1, 2"));
            Assert.Equal(0, L.GetTop());
            Assert.Equal(LuaTasker.ResultCode.Failed, LuaTasker.RunStringOnMainThread("error('boom')", runtimeErrorCallback: s => 1));
            Assert.Equal(0, L.GetTop());
        }

        [Fact]
        public void ThreadRunOfAFailingChunkReturnsFailed()
        {
            string error = null;
            int threadId = 0;
            // A chunk that fails while running never starts a thread, not even when it defined
            // main before the error, so nothing is reported.
            Assert.Equal(LuaTasker.ResultCode.Failed, LuaTasker.RunString("error('boom')", ref threadId,
                runtimeErrorCallback: s => { error = s.L_ToString(-1); return 1; }));
            Assert.Contains("boom", error);
            // the entry that the chunk defined before its error does not start
            Assert.Equal(LuaTasker.ResultCode.Failed, LuaTasker.RunString("function main() report('main') end error('boom')", ref threadId,
                runtimeErrorCallback: s => 1));
            Assert.Empty(m_reports);
        }

        [Fact]
        public void CallsGlobalFunctionsFromCSharp()
        {
            // EnvType.None puts `add` in the real globals, where RCall can look it up by name: 2 +
            // 3 gives 5.
            Assert.Equal(LuaTasker.ResultCode.OK, LuaTasker.RunStringOnMainThread("function add(a, b) return a + b end", EnvType.None));
            L.SetTop(0);
            Assert.Equal(5, LuaTinker.RCall<int, int, int>(L, "add", 2, 3));
            LuaTinker.VCall<string>(L, "report", "v");
            Assert.Equal(new[] { "v" }, m_reports);
            Assert.Equal(0, L.GetTop());
        }

        [Fact]
        public void AFailingGlobalFunctionLeavesTheCallersStackAsItWas()
        {
            Assert.Equal(LuaTasker.ResultCode.OK, LuaTasker.RunStringOnMainThread("function fail(a) error('boom') end", EnvType.None));
            L.SetTop(0);
            L.PushInteger(7);
            // The failing call yields default 0, and the caller's stack is restored to height 1
            // with the 7 untouched.
            Assert.Equal(0, LuaTinker.RCall<int, int>(L, "fail", 1));
            Assert.Equal(1, L.GetTop());
            Assert.Equal(7, L.ToInteger(1));
            L.SetTop(0);
        }

        [Fact]
        public void DatabaseLoadsAndQueriesDataset()
        {
            // ROOT is pointed at the temporary Database folder and set back to null in finally, so
            // later tests use the default root again.
            string root = Path.Combine(m_dir, "Database");
            Write("Database/items.lua", "return {[1]={name='Sword',price=10},[2]={name='Shield',price=7},count=2}");
            LuaDatabase.ROOT = root;
            try
            {
                var db = LuaDatabase.sharedInstance;
                Assert.True(db.Load("items"));
                Assert.Equal(10, db.QueryValue<int>("items", 1, "price"));
                // Integer keys come back as 1 and 2, and string keys only as "count".
                Assert.Equal(new List<int> { 1, 2 }, db.GetDatasetIKeys("items", true));
                Assert.Equal(new List<string> { "count" }, db.GetDatasetSKeys("items"));
                using (var query = db.CreateQuery("items"))
                    Assert.Equal(2, query.GetInt("count"));
                Assert.True(db.Unload("items"));
                Assert.False(db.IsLoaded("items"));
            }
            finally
            {
                LuaDatabase.ROOT = null;
            }
        }

        [Fact]
        public void TableTextRoundTrips()
        {
            var db = LuaDatabase.sharedInstance;
            // The serialized text places integer key 1 before the string keys a, b and sub, and
            // writes sub's items with explicit indexes [1] and [2].
            using (var table = db.DeserializeTable("{b = 'x', a = 1.5, [1] = true, sub = {2, 3}}"))
            {
                Assert.NotNull(table);
                var st = table.ToStackTable();
                string text = db.SerializeTable(st, true, true);
                Assert.Equal("{[1]=true,a=1.5,b=\"x\",sub={[1]=2,[2]=3}}", text);
                // a value that is no table is not left on the stack
                int top = L.GetTop();
                Assert.Equal(LuaTinker.Table.Empty, st.GetSubTable("a"));
                Assert.Equal(LuaTinker.Table.Empty, st.GetSubTable("none"));
                Assert.Equal(top, L.GetTop());
                st.Remove();
            }
            // Unparsable text yields an object whose valid flag is false, not null.
            using (var bad = db.DeserializeTable("{a = "))
                Assert.False(bad.valid);
        }
        [Fact]
        public void ScriptsReachCSharpClassesThroughTinker()
        {
            // Registers the C# class by its full name, its constructor, field and method from
            // signature strings; with X = 4 the script reports 4 + (2 + 3) = 9.
            Assert.Equal(LuaTasker.ResultCode.OK, LuaTasker.RunStringOnMainThread(
                "local F = LuaTinker.DefineClass('Program.Tests.P3LuaFoo')\n" +
                "LuaTinker.RegCtor(F)\n" +
                "LuaTinker.RegField(F, 'int X')\n" +
                "LuaTinker.RegMethod(F, 'int Add(int, int)')\n" +
                "local f = F.new()\n" +
                "f.X = 4\n" +
                "report(tostring(f.X + f:Add(2, 3)))"));
            Assert.Equal(new[] { "9" }, m_reports);
        }

        [Fact]
        public void EngineValuesBecomeTablesAndBack()
        {
            L.SetTop(0);
            // Vector3 and Color are stored as values in a table and read back unchanged; a missing
            // key returns the default that was passed.
            var outer = new LuaTinker.Table(L);
            Common.LuaSerializer.SetTableValue(outer, "pos", new Vector3(1, 2, 3));
            Common.LuaSerializer.SetTableValue(outer, "tint", Color.red);
            Assert.Equal(new Vector3(1, 2, 3), Common.LuaSerializer.ReadTableValue<Vector3>(outer, "pos"));
            Assert.Equal(Color.red, Common.LuaSerializer.ReadTableValue<Color>(outer, "tint"));
            Assert.Equal(Vector3.zero, Common.LuaSerializer.ReadTableValue(outer, "none", Vector3.zero));
            // A Vector3 becomes a table with 3 entries, and ArrayGet(1) yields 2, its second
            // component.
            var t = Common.LuaSerializer.UserDataSerializer<Vector3>.Invoke(L, new Vector3(1, 2, 3));
            Assert.Equal(3, t.Length);
            Assert.Equal(2f, t.ArrayGet<float>(1));
            L.SetTop(0);
        }

        [Fact]
        public void StackTableFollowsItsTableWhenTheStackShifts()
        {
            L.SetTop(0);
            // The integer sits at index 1, so the new stack table is at 2; after index 1 is
            // removed, Validate moves it to 1, and Dispose pops it.
            L.PushInteger(1);
            var t = new LuaStackTable(L);
            Assert.Equal(2, t.index);
            L.Remove(1);
            Assert.True(t.Validate());
            Assert.Equal(1, t.index);
            t.Dispose();
            Assert.Equal(0, L.GetTop());

            // The named table "cfg" and its "sub" table stay as globals after both are disposed
            // and the stack is empty, so a chunk run with EnvType.None sees cfg.sub as a table.
            using (var cfg = new LuaStackTable(L, "cfg"))
            using (var sub = cfg.PushSubTable("sub"))
                Assert.NotNull(sub);
            Assert.Equal(0, L.GetTop());
            Assert.Equal(LuaTasker.ResultCode.OK, LuaTasker.RunStringOnMainThread("report(type(cfg.sub))", EnvType.None));
            Assert.Equal(new[] { "table" }, m_reports);
            L.SetTop(0);
        }

        [Fact]
        public void LuacCleanAndRemoveSourceDeleteTheirFiles()
        {
            // Clean removes compiled files (.luac and .luac.meta) in subfolders as well but keeps
            // the .lua sources; RemoveSource then removes those, leaving no files at all.
            Write("src/a.lua", "return 1");
            Write("src/a.luac", "x");
            Write("src/sub/b.lua", "return 2");
            Write("src/sub/b.luac.meta", "x");
            string src = Path.Combine(m_dir, "src");
            Luac.Clean(src);
            Assert.False(File.Exists(Path.Combine(src, "a.luac")));
            Assert.False(File.Exists(Path.Combine(src, "sub/b.luac.meta")));
            Assert.True(File.Exists(Path.Combine(src, "a.lua")));
            Luac.RemoveSource(src);
            Assert.Empty(Directory.GetFiles(src, "*", SearchOption.AllDirectories));
        }

        [Fact]
        public void LuacCompilesSourcesNextToThem()
        {
            // CompileAll writes a.luac next to a.lua; loading it and calling it with 0 arguments
            // and 1 result gives 40 + 2 = 42.
            Write("src/a.lua", "return 40 + 2");
            string src = Path.Combine(m_dir, "src");
            Luac.CompileAll(src);
            string bin = Path.Combine(src, "a.luac");
            Assert.True(File.Exists(bin));
            Assert.Equal(ThreadStatus.LUA_OK, L.L_LoadFile(bin));
            L.Call(0, 1);
            Assert.Equal(42, L.ToInteger(-1));
            L.SetTop(0);
        }

        [Fact]
        public void NativeLuacReportsMissingCompiler()
        {
            // no batools/luac beside the Assets folder here
            string src = Write("n/a.lua", "return 1");
            using (var log = new CommonLog())
            {
                // Without the native compiler it logs "Compile lua failed: " followed by the
                // source path with forward slashes, and src + "c" (a.luac) is never created.
                NativeLua.Luac.CompileAll(Path.GetDirectoryName(src));
                Assert.Contains(log.lines, l => l.StartsWith("Compile lua failed: " + src.Replace('\\', '/')));
            }
            Assert.False(File.Exists(src + "c"));
        }

        [Fact]
        public void TypeHelperParsesNamesAndSignatures()
        {
            Type t;
            // Resolves the C# alias "int" as well as full names; the signature parser splits out
            // the return type, the name, the generic arguments and the parameter types, dropping
            // parameter names.
            Assert.True(Common.TypeHelper.TryFindType("int", out t));
            Assert.Equal(typeof(int), t);
            Assert.Equal(typeof(Vector3), Common.TypeHelper.GetType("UnityEngine.Vector3"));
            var helper = new Common.TypeHelper();
            string ret, name;
            List<string> targs, args;
            Assert.True(helper.ParseMethodSignature("void Foo<int>(int a, string b)", out ret, out name, out targs, out args));
            Assert.Equal("void", ret);
            Assert.Equal("Foo", name);
            Assert.Equal(new List<string> { "int" }, targs);
            Assert.Equal(new List<string> { "int", "string" }, args);
            Assert.Equal(typeof(List<int>), helper.ParseFullTypeName("System.Collections.Generic.List<int>").type);
        }

        [Fact]
        public void UConfigLoadsTypedSettings()
        {
            // Each setting is read back with its type; the value list comes out sorted by key
            // (Count, Name, On, Speed), not in text order, and loading leaves the Lua stack empty.
            string file = Write("UConfig.lua", "{__type_list__={Speed=2,Name=3,On=0,Count=1},Speed=1.5,Name='abc',On=true,Count=7}");
            var config = new GameObject("cfg").AddComponent<Common.UConfig>();
            config.LoadFromFile(file);
            Assert.Equal(1.5f, config.GetValue("Speed", 0f));
            Assert.Equal("abc", config.GetValue("Name", ""));
            Assert.True(config.GetValue("On", false));
            Assert.Equal(7, config.GetValue<int>("Count", 0));
            Assert.Equal(new[] { "Count", "Name", "On", "Speed" }, config.values.ConvertAll(v => v.key));
            Assert.Equal(0, L.GetTop());
        }
    }

    /// <summary>
    /// Plain class with a public field and method that ScriptsReachCSharpClassesThroughTinker
    /// reaches from Lua by its full name.
    /// </summary>
    public class P3LuaFoo
    {
        public int X;

        public int Add(int a, int b)
        {
            return a + b;
        }
    }
}

