/*
 * Exercises the asset side through xunit facts, with each fact on a new class instance. The
 * constructor gives every fact its own temporary folder, after P3Assets.Use() and an engine loop
 * reset. Dispose strips the process-wide hooks through ClearSetup and deletes the folder, so
 * statics set by one fact do not carry into the next. Shared helpers create the bundle manager
 * with its manifest loaded, pump engine frames until a condition holds, and unwrap text assets.
 * Most facts end by asserting on what a loader, cache or hook returned after frames or worker
 * polling have run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Common;
using IxriNix.ArcReactor;
using IxriNix.ArcReactor.Internal;
using SolriTra;
using UnityEngine;
using Xunit;
using AssetBundleManifest = IxriNix.ArcReactor.AssetBundleManifest;

namespace Program.Tests
{
    /// <summary>
    /// 006's asset side (IxriNix.ArcReactor): bootstrap, bundle manifest and manager, bundle files,
    /// handle cache, loader front end, file glue and string helpers. The sample bundles are
    /// Assets/StreamingAssets/AssetBundles (manifest and stand-in bundle files).
    /// </summary>
    public class P6AssetTests : IDisposable
    {
        /// <summary>
        /// Full manifest path of the sample text asset; the loader fact asks for it as
        /// "Sample/hello.txt" and gets this path back with ":TextAsset" appended.
        /// </summary>
        const string HelloPath = "Assets/Resources/Sample/hello.txt";
        /// <summary>
        /// Format "N" gives 32 hex digits without dashes, so each instance's folder name is unique;
        /// Dispose deletes it recursively.
        /// </summary>
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "p6asset-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Re-read on every use rather than cached, so it follows whatever root the bundle manager
        /// reports at the time.
        /// </summary>
        static string BundleRoot { get { return AssetBundleManager.GetBundleRootPath(); } }

        public P6AssetTests()
        {
            // Facts share process-wide statics, so each one starts from this setup and a reset
            // frame loop.
            P3Assets.Use();
            EngineLoop.Reset();
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            // Hooks go first, then the recursive delete removes everything the fact wrote under
            // m_dir.
            ClearSetup();
            Directory.Delete(m_dir, true);
        }

        /// <summary>
        /// Takes back what Setup.Initialize installs (bundle manager, engine-side hooks): the other
        /// tests use the engine side without them.
        /// </summary>
        internal static void ClearSetup()
        {
            // Only destroyed when present, since facts that never call Manager() or
            // Setup.Initialize leave no singleton.
            if (Singleton<AssetBundleManager>.valid)
                Singleton<AssetBundleManager>.Destroy();
            // Every public static ABMApi field whose name starts with "Func_" is nulled by name,
            // so a new field of that form is cleared without editing this method.
            const BindingFlags statics = BindingFlags.Public | BindingFlags.Static;
            foreach (var f in typeof(ABMApi).GetFields(statics))
                if (f.Name.StartsWith("Func_"))
                    f.SetValue(null, null);
            // The same sweep for AssetLoader: fields ending in "HookFunc", plus DumpFunc.
            foreach (var f in typeof(AssetLoader).GetFields(statics))
                if (f.Name.EndsWith("HookFunc") || f.Name == "DumpFunc")
                    f.SetValue(null, null);
            // These hooks do not fit the name patterns, so each is cleared by hand; a new hook of
            // that kind must be added here.
            AssetManager.ImpCtorHookFunc = null;
            PelroTo.BaseMaterialsCache.ImpCtorHook = null;
            PelroTo.EntitySkin.ImpCtorHook = null;
            // Null drops whatever pre-load callback a fact installed directly or through ABMApi.
            AssetBundleCache.SetBundlePreLoadNotifyCallback(null);
        }

        /// <summary>
        /// Asserts that the manifest loads, so a fact fails here rather than at its first asset
        /// load.
        /// </summary>
        static AssetBundleManager Manager()
        {
            Singleton<AssetBundleManager>.Create();
            var abm = Singleton<AssetBundleManager>.sharedInstance;
            Assert.True(abm.LoadManifest());
            return abm;
        }

        // runs frames back to back, as the host does, until done or 5 s passed
        static void Pump(Func<bool> done, Action tick = null)
        {
            // done() is checked before the clock and before each frame, so a condition already
            // true runs no frame; running out of time does not fail here, the caller's asserts do.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!done() && clock.ElapsedMilliseconds < 5000)
            {
                // tick runs after every frame, e.g. the bundle manager's Update, which moves async
                // loads forward.
                EngineLoop.Frame();
                if (tick != null)
                    tick();
            }
        }

        static string Text(AssetObject asset)
        {
            // Assert.IsType requires exactly TextAsset and returns the cast object.
            return Assert.IsType<TextAsset>(asset.obj).text;
        }

        [Fact]
        public void SetupWiresTheAssetSubsystem()
        {
            using (var log = new CommonLog())
            {
                Setup.Initialize();
                // Initialize is called inside the log scope so its InitAPI banner is captured.
                Assert.Contains(log.lines, l => l.Contains("=== AssetBundleManager.InitAPI()"));
            }
            Assert.NotNull(ABMApi.Func_Load);
            Assert.NotNull(AssetLoader.LoadHookFunc);
            // The hook is a factory: each call must yield an AssetCache.
            Assert.IsType<AssetCache>(AssetManager.ImpCtorHookFunc());

            // the bundle manager is made and fed through the engine-side API
            Assert.False(ABMApi.loaded);
            // Create, then LoadManifest, is what flips ABMApi.loaded from false to true.
            ABMApi.Create();
            Assert.True(ABMApi.LoadManifest());
            Assert.True(ABMApi.loaded);
            Assert.Equal("hello", Text(ABMApi.Load(HelloPath, typeof(TextAsset), AssetLoadFlag.None)));
            // the pre-load hook is reached by name in the asset assembly ("GalreRen")
            Func<string, bool, string> hook = (path, sync) => path;
            // The setter returns the callback it replaces: non-null here because Initialize
            // installed one, then exactly the lambda when it is cleared with null.
            Assert.NotNull(ABMApi.SetBundlePreLoadNotifyCallback(hook));
            Assert.Same(hook, ABMApi.SetBundlePreLoadNotifyCallback(null));

            // version and project queries: a player is the main project and has no project folders
            Assert.Equal(typeof(Setup).AssemblyQualifiedName, Setup.GetVersion());
            Assert.True(Setup.IsMainProject());
            Assert.False(Setup.IsBuildProject());
            using (var log = new CommonLog())
            {
                // Outside the editor the root is empty and a warning is logged instead.
                Assert.Equal(string.Empty, Setup.GetProjectRootPath());
                Assert.Contains(log.lines, l => l.Contains("only supported in editor mode"));
            }
        }

        [Fact]
        public void ManifestMapsAssetsToBundlesAndDependencies()
        {
            var manifest = new AssetBundleManifest();
            Assert.True(manifest.Load(BundleRoot + "/AssetBundleManifest.json"));
            Assert.Equal("StandaloneLinux64", manifest.target);
            Assert.True(manifest.Exists(HelloPath));
            // The sample manifest lists three assets.
            Assert.Equal(3, manifest.allAssets.Length);
            // The asset's own bundle comes first, then its dependency: hello sits in sample_text,
            // which needs sample_shared.
            Assert.Equal(new[] { "sample_text", "sample_shared" },
                AssetBundleManager.GetDependencies(manifest, new List<string> { HelloPath }));
            var all = new List<string>();
            // Walks dependencies recursively from a bundle entry; the HashSet is the visited set
            // and the list collects the root first.
            AssetBundleManager.GetAllDeps(manifest, manifest.FindById("sample_text"), all, new HashSet<string>());
            Assert.Equal(new[] { "sample_text", "sample_shared" }, all);

            // default bundles reached from an asset leave the dependency lists when asked
            string json = Path.Combine(m_dir, "m.json");
            // Hand-written manifest: asset a lives in b1, d in def; b1 depends on def and b2, and
            // only def carries flags 16.
            File.WriteAllText(json, "{\"header\":{\"target\":\"x\"},\"assets\":{\"a\":\"b1\",\"d\":\"def\"},"
                + "\"bundles\":{\"b1\":{\"deps\":[\"def\",\"b2\"]},\"def\":{\"flags\":16},\"b2\":{}}}");
            // The second argument asks for flagged bundles to be dropped: b1's list becomes b1,
            // b2, and def is gone from the manifest itself.
            Assert.True(manifest.Load(json, true));
            Assert.Equal(new[] { "b1", "b2" }, AssetBundleManager.GetDependencies(manifest, new List<string> { "a" }));
            Assert.Null(manifest.FindById("def"));

            // a missing or broken file leaves the manifest empty
            File.WriteAllText(json, "{\"assets\":{\"a\":\"b1\",\"a\":\"b2\"}}");
            Assert.False(manifest.Load(json));
            Assert.False(manifest.Exists("a"));
            Assert.False(manifest.Load(Path.Combine(m_dir, "none.json")));
        }

        [Fact]
        public void BundleManagerLoadsSyncAndAsync()
        {
            // as the launcher: 30 frames a second planned, frame-time statistics on the update proxies
            Application.targetFrameRate = 30;
            P1Engine.StartGlobalUpdates();
            Singleton<FrameTimeStat>.Destroy();
            Singleton<FrameTimeStat>.Create();
            int frames = 0;
            Pump(() => ++frames > 5);
            var abm = Manager();
            Assert.True(abm.loaded);
            Assert.Equal("hello", Text(abm.Load(HelloPath, typeof(TextAsset))));
            // An unknown path yields null rather than throwing.
            Assert.Null(abm.Load("Assets/Resources/Sample/none.txt"));

            AssetObject result = null;
            // A non-zero id means the request was accepted; 0 means refused, as the unknown path
            // at the end shows.
            uint id = abm.LoadAsync("Assets/Resources/Sample/shared.txt", o => result = o, typeof(TextAsset));
            Assert.NotEqual(0u, id);
            Assert.True(abm.IsLoading("Assets/Resources/Sample/shared.txt"));
            // Progress is non-negative while loading; once the callback has run, the id reports
            // -1.
            Assert.True(abm.GetLoadingProgress(id) >= 0);
            Pump(() => result != null, abm.Update);
            Assert.Equal("shared", Text(result));
            Assert.Equal(-1f, abm.GetLoadingProgress(id));

            // a cancelled request never calls back
            bool called = false;
            id = abm.LoadAsync(HelloPath, o => called = true);
            // Cancelling a live id returns true; twenty pumped Update frames then show the
            // callback never fired.
            Assert.True(abm.CancelLoading(id));
            frames = 0;
            Pump(() => ++frames > 20, abm.Update);
            Assert.False(called);
            Assert.Equal(0u, abm.LoadAsync("Assets/Resources/Sample/none.txt", o => called = true));
            // Pairs with StartGlobalUpdates above.
            P1Engine.Finish();
        }

        [Fact]
        public void BundleFilesOpenFromDiskFromMemoryOrThroughThePreLoadHook()
        {
            var manifest = new AssetBundleManifest();
            Assert.True(manifest.Load(BundleRoot + "/AssetBundleManifest.json"));
            var cache = new AssetBundleCache();
            cache.Initialize();
            // The in-memory switch is process-wide, so it is saved here and restored in finally.
            bool fromMemory = AssetBundleManager.IsLoadBundleFromFromMemoryEnabled;
            try
            {
                var loader = cache.LoadFromCacheOrDownload(BundleRoot + "/sample_text.ab", manifest.FindById("sample_text"));
                Assert.Equal(new FileInfo(BundleRoot + "/sample_text.ab").Length, loader.size);
                Assert.NotNull(loader.assetBundle.LoadAsset<TextAsset>(HelloPath));
                Assert.False(loader.isLoadFromMemory);
                // Asking again for the same path returns the very same loader object.
                Assert.Same(loader, cache.LoadFromCacheOrDownload(BundleRoot + "/sample_text.ab", manifest.FindById("sample_text")));

                // small bundles flagged so are read into a pooled buffer and opened from memory
                AssetBundleManager.IsLoadBundleFromFromMemoryEnabled = true;
                loader = cache.LoadFromCacheOrDownload(BundleRoot + "/sample_shared.ab", manifest.FindById("sample_shared"));
                Assert.Equal("shared", loader.assetBundle.LoadAsset<TextAsset>("shared").text);
                Assert.True(loader.isLoadFromMemory);

                // a bundle that is not on disk is asked of the pre-load hook, on the worker
                string asked = null;
                // The callback gets the requested path and a sync flag and returns the path to
                // open instead.
                AssetBundleCache.SetBundlePreLoadNotifyCallback((path, sync) => { asked = path; return BundleRoot + "/sample_text.ab"; });
                string missing = Path.Combine(m_dir, "sample_text.ab");
                loader = cache.LoadFromCacheOrDownload(missing, manifest.FindById("sample_text"));
                // The hook runs on a worker, so isDone is polled up to 500 × 10 ms, about 5 s.
                for (int i = 0; i < 500 && !loader.isDone; i++)
                    System.Threading.Thread.Sleep(10);
                Assert.Equal(missing, asked);
                Assert.Equal(new FileInfo(BundleRoot + "/sample_text.ab").Length, loader.size);
                // The file actually opened was the one the hook returned, not the missing path.
                Assert.True(loader.useSrcFile);
            }
            finally
            {
                AssetBundleManager.IsLoadBundleFromFromMemoryEnabled = fromMemory;
                cache.Uninitialize();
            }

            // the disk cache is emptied whole
            string cacheRoot = ProjectPath.persistentDataPath + "/__cache__";
            Directory.CreateDirectory(cacheRoot + "/sub");
            File.WriteAllBytes(cacheRoot + "/sub/x.ab", new byte[10]);
            // ClearAll reports bytes removed: one 10-byte file gives 10, and the subfolder's file
            // is gone.
            Assert.Equal(10, AssetBundleCache.ClearAll());
            Assert.False(File.Exists(cacheRoot + "/sub/x.ab"));
        }

        /// <summary>
        /// Web and raw headers differ only in the signature; every later field is written
        /// big-endian, so flipping compression on a read header must reproduce Header(false) byte
        /// for byte.
        /// </summary>
        static byte[] Header(bool web)
        {
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            bw.Write(Encoding.ASCII.GetBytes((web ? "UnityWeb" : "UnityRaw") + "\0"));
            bw.Write(new byte[] { 0, 0, 0, 3 });                          // stream version
            bw.Write(Encoding.ASCII.GetBytes("5.x.x\0" + "5.6.4f1\0"));
            bw.Write(new byte[] { 0, 0, 0, 100, 0, 0, 0, 60, 0, 0, 0, 1 }); // min streamed, header size, levels to download
            bw.Write(new byte[] { 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 1, 244 }); // 1 level: (0, 500)
            bw.Write(new byte[] { 0, 0, 2, 88, 0, 0, 0, 52, 0 });          // complete size 600, data header 52, pad
            return ms.ToArray();
        }

        [Fact]
        public void BundleHeaderReadsAndWritesItsBigEndianForm()
        {
            var header = new AssetBundleHeader();
            // The "UnityWeb" signature is what makes the header read as compressed.
            header.ReadHeader(new BinaryReader(new MemoryStream(Header(true))));
            Assert.True(header.IsValidAssetType());
            Assert.True(header.IsCompressed());
            Assert.Equal(60, header.GetHeaderSize());
            Assert.Equal(560, header.GetUncompressSize());

            var ms = new MemoryStream();
            header.WriteHeader(new BinaryWriter(ms));
            // Reading then writing must give back the exact input bytes.
            Assert.Equal(Header(true), ms.ToArray());

            header.SetCompressed(false);
            ms = new MemoryStream();
            header.WriteHeader(new BinaryWriter(ms));
            Assert.Equal(Header(false), ms.ToArray());
        }

        [Fact]
        public void PreLoadKeepsPathsThatExist()
        {
            // Initialize must run before notifications are handled.
            AssetBundlePreLoad.Initialize();
            string file = BundleRoot + "/sample_text.ab";
            Assert.Equal(file, AssetBundlePreLoad.OnNotifyBundlePreLoad(file, true));
            // downloads are off and nothing is packed on this platform: the path stays as asked
            string missing = Path.Combine(m_dir, "x.ab");
            Assert.Equal(missing, AssetBundlePreLoad.OnNotifyBundlePreLoad(missing, false));
        }

        [Fact]
        public void MonitorReportsChangedFilesOnTheGlobalUpdate()
        {
            Action tick = null;
            // The first register captures the action so the test can call it as the global update;
            // the second only reports success; order is ignored.
            UnityUtils.SetGlobalUpdateRegister(new Func<Action, int, bool>[] { (f, order) => { tick = f; return true; }, (f, order) => true });
            var seen = new List<string>();
            var monitor = new AssetSystemMonitor();
            try
            {
                // Start refuses a folder that does not exist and returns false.
                Assert.False(monitor.Start(Path.Combine(m_dir, "none"), seen.Add));
                Assert.True(monitor.Start(m_dir, seen.Add));
                Assert.NotNull(tick);
                string file = Path.Combine(m_dir, "a.txt");
                File.WriteAllText(file, "x");
                // Changes are only reported when tick runs, so the loop sleeps and ticks up to 300
                // times.
                for (int i = 0; i < 300 && seen.Count == 0; i++)
                {
                    System.Threading.Thread.Sleep(10);
                    tick();
                }
                Assert.Contains(file, seen);

                // After Stop, a new write followed by a tick reports nothing.
                monitor.Stop();
                seen.Clear();
                File.WriteAllText(Path.Combine(m_dir, "b.txt"), "y");
                System.Threading.Thread.Sleep(200);
                tick();
                Assert.Empty(seen);
            }
            finally
            {
                monitor.Dispose();
                // Null restores the default register for other facts.
                UnityUtils.SetGlobalUpdateRegister(null);
            }
        }

        [Fact]
        public void AssetCacheSharesOneItemPerPathAndFreesItWhenUnused()
        {
            int loads = 0;
            var text = new TextAsset("t");
            var cache = new AssetCache();
            // A sync-only loader that counts its calls and returns the same TextAsset every time;
            // the async and third slots are null.
            cache.SetLoader((string file, Type type, out string fixedPath, AssetLoadFlag flags) =>
            {
                fixedPath = file;
                loads++;
                return new AssetObject(text, file);
            }, null, null);
            cache.Initialize();

            var h1 = cache.Load("x");
            // Same path again: the loader is not called, both handles share one asset, but each
            // keeps its own tag.
            var h2 = cache.Load("x", typeof(TextAsset), AssetTag.Texture);
            Assert.Equal(1, loads);
            Assert.Same(text, h1.As<TextAsset>());
            Assert.Same(h1.asset, h2.asset);
            Assert.Equal(AssetTag.Texture, h2.tag);

            // held handles keep the item through a forced sweep
            cache.Sweep(true);
            Assert.Equal(1, cache.Count);

            h1.Dispose();
            h2.Dispose();
            // Disposing twice is part of the case; the forced sweep afterwards still leaves zero
            // items.
            h2.Dispose();
            cache.Sweep(true);
            Assert.Equal(0, cache.Count);
            // With the item swept, the next Load calls the loader again, so loads reaches 2.
            cache.Load("x").Dispose();
            Assert.Equal(2, loads);

            // pinned items stay until unpinned
            var h3 = cache.Load("y");
            h3.Dispose();
            // SetImmortal returns true for a cached path; a pinned item survives a forced sweep
            // even with no handle.
            Assert.True(cache.SetImmortal("y", true));
            cache.Sweep(true);
            Assert.Equal(1, cache.Count);
            Assert.True(cache.SetImmortal("y", false));
            cache.Sweep(true);
            Assert.Equal(0, cache.Count);
        }

        [Fact]
        public void AnAsyncCallbackThatDisposesItsHandleLetsTheNextOneRun()
        {
            Action<AssetObject> done = null;
            var cache = new AssetCache();
            // The async loader only stores the completion action and returns id 1; nothing
            // finishes until the test calls done.
            cache.SetLoader(null, (string file, Type type, Action<AssetObject> action, out string fixedPath, AssetLoadFlag flags, ThreadPriority priority) =>
            {
                fixedPath = file;
                done = action;
                return 1;
            }, null);
            cache.Initialize();

            IAssetHandle first = null;
            // The callback runs later, when done is invoked, so first is already assigned when it
            // disposes its own handle.
            first = cache.LoadAsync("x", (id, o) => first.Dispose());
            AssetObject second = null;
            cache.LoadAsync("x", (id, o) => second = o);
            // One completion for "x" fans out to both waiting callbacks; the first one's dispose
            // must not stop the second.
            done(new AssetObject(new TextAsset("t"), "x"));
            Assert.NotNull(second);
        }

        [Fact]
        public void LoaderPrefersBundlesAndFallsBackToResources()
        {
            // without bundles the path goes to Resources
            var logo = AssetLoaderEx.Load("Default/Texture/logo.png", null);
            // Before InitAPI no bundles are used, so the path goes to Resources.
            Assert.IsType<Texture2D>(logo.obj);

            AssetBundleManager.InitAPI();
            Manager();
            {
                string fixedPath;
                Assert.Equal("hello", Text(AssetLoaderEx.Load("Sample/hello.txt", null, out fixedPath)));
                // The short path is widened to the full Assets/Resources path, and the requested
                // type name is appended.
                Assert.Equal(HelloPath + ":TextAsset", fixedPath);
                Assert.IsType<Texture2D>(AssetLoaderEx.Load("Default/Texture/logo", typeof(Texture2D)).obj);

                AssetObject bundled = null, resource = null;
                uint id1 = AssetLoaderEx.LoadAsync("Sample/shared.txt", typeof(TextAsset), o => bundled = o, out fixedPath);
                uint id2 = AssetLoaderEx.LoadAsync("Default/Texture/healthy", typeof(Texture2D), o => resource = o, out fixedPath);
                // The bundle load gets a real id; the Resources load gets one marked fake, and it
                // is completed by TickAsyncLoading rather than the manager's Update.
                Assert.False(AssetBundleManager.IsFakeAsyncId(id1));
                Assert.True(AssetBundleManager.IsFakeAsyncId(id2));
                Pump(() => bundled != null && resource != null, () =>
                {
                    Singleton<AssetBundleManager>.sharedInstance.Update();
                    AssetLoaderEx.TickAsyncLoading();
                });
                Assert.Equal("shared", Text(bundled));
                Assert.IsType<Texture2D>(resource.obj);
                // Both loads done, so nothing is still pending.
                Assert.False(AssetLoaderEx.IsLoading());
            }
        }

        [Fact]
        public void PooledPrefabsSpawnFromOneSharedLoad()
        {
            var pool = new GameObject("pool").AddComponent<SpawnPool>();
            // A sync pooled load returns the spawned Transform and registers the prefab in the
            // pool.
            var t = AssetLoaderEx.LoadPrefabFromPool("Default/System/FingerGestures/Prefabs/Mouse Gestures.prefab", pool);
            Assert.NotNull(t);
            Assert.True(AssetLoaderEx.IsInPool("Default/System/FingerGestures/Prefabs/Mouse Gestures.prefab", pool));

            var spawned = new List<Transform>();
            uint id1, id2;
            // Two requests for the same prefab both succeed with distinct ids; each spawns its own
            // Transform.
            Assert.True(AssetLoaderEx.LoadPrefabFromPoolAsync("Launcher/AppUpdater/UIRoot/UIRoot.prefab", spawned.Add, pool, out id1));
            Assert.True(AssetLoaderEx.LoadPrefabFromPoolAsync("Launcher/AppUpdater/UIRoot/UIRoot.prefab", spawned.Add, pool, out id2));
            Assert.NotEqual(id1, id2);
            Pump(() => spawned.Count >= 2, AssetLoaderEx.TickAsyncLoading);
            Assert.Equal(2, spawned.Count);
            Assert.NotSame(spawned[0], spawned[1]);
            Assert.True(AssetLoaderEx.IsInPool("Launcher/AppUpdater/UIRoot/UIRoot.prefab", pool));
        }

        [Fact]
        public void AssetsAreClassifiedByExtension()
        {
            // Extensions match case-insensitively: ".PNG" is a texture.
            Assert.Equal(AssetType.Texture, AssetLoaderEx.ClassifyAsset("a/b.PNG"));
            Assert.Equal(typeof(Texture), AssetLoaderEx.GetTypeFromAssetType(AssetType.Texture));
            // "b.mesh.asset" counts as a mesh, so the compound extension is recognised.
            Assert.Equal(AssetType.Mesh, AssetLoaderEx.ClassifyAsset("m/b.mesh.asset"));
            Assert.Equal(AssetType.Prefab, AssetLoaderEx.ClassifyAsset("ui/panel.prefab"));
            Assert.Equal(typeof(GameObject), AssetLoaderEx.GetTypeFromAssetType(AssetType.Prefab));
            Assert.True(AssetLoaderEx.IsPrimitiveAsset(AssetType.Texture));
            Assert.False(AssetLoaderEx.IsPrimitiveAsset(AssetType.Prefab));
            // A name with no extension maps to the enum's default value.
            Assert.Equal(default(AssetType), AssetLoaderEx.ClassifyAsset("noext"));
        }

        [Fact]
        public void GlueFileCallsWorkWithOrWithoutTheNativeLibrary()
        {
            // Initialize selects the native calls or the managed ones; the asserts below must hold
            // either way.
            Glue.Initialize();
            string file = Path.Combine(m_dir, "a.bin");
            File.WriteAllBytes(file, new byte[] { 1, 2, 3, 4, 5 });
            var buffer = new byte[4];
            Assert.True(Glue.IsFile(file));
            Assert.False(Glue.IsDirectory(file));
            Assert.Equal(5, Glue.GetFileSize(file));
            // Asking for 8 bytes into a 4-byte buffer returns 4 and fills it with the file's first
            // 4 bytes.
            Assert.Equal(4, Glue.ReadFileBytes(file, buffer, 8));
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, buffer);
            // Asking for 4 bytes from offset 3 of a 5-byte file returns the 2 that remain.
            Assert.Equal(2, Glue.ReadFileBytes(file, buffer, 4, 3));
            Assert.True(Glue.RenameFile(file, file + ".2"));
            Assert.True(Glue.DeleteFile(file + ".2"));
            Assert.False(Glue.IsFile(file + ".2"));
            // A null path reports long.MaxValue free bytes.
            Assert.Equal(long.MaxValue, Glue.GetDiskFreeSpace(null));
            // No user is asked: Show returns ID_OK directly.
            Assert.Equal(Glue.MessageBox.ID_OK, Glue.MessageBox.Show("t", "m", Glue.MessageBox.MB_OKCANCEL));
        }

        [Fact]
        public void StringHacksWorkOnPooledNullTerminatedStrings()
        {
            // Length stops at the first NUL: "ab\0c" gives 2, and DisNTString cuts the string
            // there.
            Assert.Equal(2, StringHack.GetNTStringLength("ab\0c"));
            Assert.Equal("ab", StringHack.DisNTString("ab\0c"));

            var sb = new StringBuilder("hello");
            string seen = null;
            // The pooled string goes back to the pool when the using block ends.
            using (var nts = StringHack.AllocNTString())
            {
                // The builder's text is copied into a longer pooled string with a NUL after it:
                // logical length 5, real Length above 5.
                string s = nts.MakeTempNTString(sb);
                Assert.True(StringHack.IsNTString(s));
                Assert.Equal(5, StringHack.GetNTStringLength(s));
                Assert.True(s.Length > 5);
                // The delegate sees the string cut to 3 characters, giving 3 and "hel"; afterwards
                // Length is above 5 again.
                Assert.Equal(3, s.HackNTStringLength(x => x.Length, 3));
                Assert.Equal("hel", s.HackNTStringLength(x => new string(x.ToCharArray()), 3));
                Assert.True(s.Length > 5);
            }
            // The builder's content and the extra argument 1 are passed together, giving "hello1".
            StringHack.HackStringBuilderCall(sb, 1, (s, n) => seen = new string(s.ToCharArray()) + n);
            Assert.Equal("hello1", seen);
            var go = new GameObject("x");
            StringHack.SetObjectName(go, sb);
            Assert.Equal("hello", go.name);

            // the comparer reads up to a NUL, so the pooled form finds the plain key
            var cmp = NTStringComparer.sharedInstance;
            // Comparison and hashing read only up to a NUL, so "abc\0zz" matches "abc", while
            // "abcd" still differs from "abc".
            Assert.True(cmp.Equals("abc", "abc\0zz"));
            Assert.Equal(cmp.GetHashCode("abc"), cmp.GetHashCode("abc\0zz"));
            Assert.False(cmp.Equals("abcd", "abc"));
        }

        [Fact]
        public void PatchHooksGoInWhereTheirTargetExists()
        {
            using (var log = new CommonLog())
            {
                AttributeHelperEngineHack.Setup();
                // Setup logs its result; in this environment it reports False.
                Assert.Contains("AttributeHelperEngineHack Setup: False", log.lines);
            }

            IxriNix.ArcReactor.NGUIBoost.Setup();
            // NGUIBoost.Setup installs the object-name API used by SetObjectName.
            Assert.NotNull(SolriTra.Internal.StringHack.API_SetObjectName);

            // the draw call's shader finder looks for the clipped variant
            var found = UIDrawCall.findShaderFunc(Shader.Find("Unlit/Transparent Colored"), null, 1);
            Assert.Equal("Hidden/Unlit/Transparent Colored 1", found.Value.name);

            // pooled materials and shortened mesh arrays
            var mat = UIDrawCall.newMaterialFunc(null, Shader.Find("Unlit/Transparent Colored 1"), 1);
            Assert.Equal("Unlit/Transparent Colored 1", mat.shader.name);
            UIDrawCall.deleteMaterialFunc(mat);
            var mesh = new Mesh();
            // The first builder method sets only the first n vertices: 3 of 8 gives vertexCount 3
            // and leaves the array at 8.
            var setVertices = (Action<Mesh, Vector3[], int>)UIDrawCall.meshBuilderMethods[0];
            var vertices = new Vector3[8];
            setVertices(mesh, vertices, 3);
            Assert.Equal(3, mesh.vertexCount);
            Assert.Equal(8, vertices.Length);
        }
    }
}
