/*
 * These tests run the asset front end and its services against a temporary Assets folder, with
 * Resources text files written for each test, and the engine pointed there. Dispose runs twenty
 * frames so deferred work finishes, resets the loop, points the engine back at the repository
 * Assets, and deletes the folder. Bundle back-end hooks, variants, the budget flag and the image
 * table are static or shared state, so each test that changes them puts them back in a finally
 * block. That way later tests see no back end and no variant. Loads are checked by path form,
 * variant order, pooling, handles and frame timing.
 */
using System;
using System.IO;
using System.Text;
using Common;
using SolriTra;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 003's asset front end and services (SolriTra) with no bundle back end: loads fall back to
    /// Resources in a temporary Assets folder.
    /// </summary>
    public class P3AssetTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own uniquely named
        /// folder.
        /// </summary>
        readonly string m_assets = Path.Combine(Path.GetTempPath(), "p3asset-" + Guid.NewGuid().ToString("N"));

        public P3AssetTests()
        {
            EngineLoop.Reset();
            P3Assets.Use();
            string unused = ProjectPath.ROOT;
            // The plain file and the zh variant copy share the relative path Config/a.txt, so
            // whichever text comes back shows which folder the load used.
            Write("Resources/Config/a.txt", "plain");
            Write("Resources/Localize/_CN/zh/Config/a.txt", "zh");
            // A prefab in the engine's text form: one object carrying a BoxCollider.
            Write("Resources/Prefabs/box.prefab", "GameObject box\n  Component BoxCollider\n");
            // The engine is configured after the files exist, so the loader sees them from the
            // start.
            EngineLoop.Configure(m_assets);
            var proxies = new object[] { PreUpdateProxy.sharedInstance, LateUpdateProxy.sharedInstance };
        }

        public void Dispose()
        {
            // Twenty frames run any delayed or async work the test left pending before the loop is
            // reset.
            EngineLoop.Run(20);
            EngineLoop.Reset();
            EngineLoop.Configure(P3Assets.Root);
            Directory.Delete(m_assets, true);
        }

        /// <summary>
        /// Creates any missing folders and returns the full path, which tests use for file-system
        /// calls.
        /// </summary>
        string Write(string name, string text)
        {
            string path = Path.Combine(m_assets, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void LoaderFallsBackToResourcesAndClassifies()
        {
            Assert.Equal("plain", AssetLoader.Load<TextAsset>("Config/a.txt").text);
            // A full Assets/Resources path resolves to the same file as the Resources-relative
            // one.
            Assert.Equal("plain", AssetLoader.Load<TextAsset>("Assets/Resources/Config/a.txt").text);
            Assert.Null(AssetLoader.Load<TextAsset>("Config/none.txt"));
            // Classification goes by extension. The two-part ".mesh.asset" maps to Mesh, the
            // upper-case ".PNG" still maps to Texture, an unknown extension gives Generic, and no
            // extension gives Unknown.
            Assert.Equal(AssetType.Mesh, AssetLoader.ClassifyAsset("M/b.mesh.asset"));
            Assert.Equal(AssetType.Texture, AssetLoader.ClassifyAsset("UI/a.PNG"));
            Assert.Equal(AssetType.Generic, AssetLoader.ClassifyAsset("x/y.foo"));
            Assert.Equal(AssetType.Unknown, AssetLoader.ClassifyAsset("x/y"));
            // A ".unity" path maps to the Level type.
            Assert.Equal(typeof(AssetLoader.Level), AssetLoader.GetTypeFromAssetType(AssetLoader.ClassifyAsset("a.unity")));
        }

        [Fact]
        public void VariantComesFirstInTheLoadPath()
        {
            // Variants are pushed and popped. The finally block pops even if an assertion fails,
            // so the load on the next line after it sees no variant.
            AssetLoader.PushVariant("Localize/_CN/zh");
            try
            {
                Assert.Equal("Localize/_CN/zh", AssetLoader.PeekVariant());
                // With the variant pushed, its folder is tried first and the zh copy wins.
                Assert.Equal("zh", AssetLoader.Load<TextAsset>("Config/a.txt").text);
            }
            finally
            {
                AssetLoader.PopVariant();
            }
            Assert.Equal("plain", AssetLoader.Load<TextAsset>("Config/a.txt").text);
            var path = new StringBuilder("UI/a.png");
            // FixAssetFullPath puts "Assets/Resources/" and the variant in front of the relative
            // path.
            Assert.Equal("Assets/Resources/Localize/_CN/zh/UI/a.png", AssetLoader.FixAssetFullPath(path, "Localize/_CN/zh").ToString());
        }

        [Fact]
        public void BundleBackEndTakesLoadsWhenLoaded()
        {
            var fromBundle = new TextAsset("bundle");
            string asked = null;
            ABMApi.Func_HasLoaded = () => true;
            // the front end hands over pooled null-terminated strings (read up to the first NUL, as native code does)
            ABMApi.Func_Exists = p => p.Split('\0')[0] == "Assets/Resources/Config/b.txt";
            ABMApi.Func_Load = (p, t, f) => { asked = p; return new AssetObject(fromBundle, p); };
            try
            {
                // The loaded flag comes from the HasLoaded hook.
                Assert.True(ABMApi.loaded);
                Assert.Same(fromBundle, AssetLoader.Load<TextAsset>("Config/b.txt"));
                // The bundle is asked with the full Assets/Resources path, not the relative one.
                Assert.Equal("Assets/Resources/Config/b.txt", asked);
                // A path the bundle says does not exist still loads from Resources.
                Assert.Equal("plain", AssetLoader.Load<TextAsset>("Config/a.txt").text);
            }
            finally
            {
                ABMApi.Func_HasLoaded = null;
                ABMApi.Func_Exists = null;
                ABMApi.Func_Load = null;
            }
            // With the hooks cleared, the back end reports itself as not loaded.
            Assert.False(ABMApi.loaded);
        }

        [Fact]
        public void AnAssetUnloadedTwiceDropsItsBundleOnce()
        {
            int refs = 0;
            ABMApi.Func_RefBundle = (id, deps) => { refs++; return true; };
            ABMApi.Func_UnrefBundle = (id, deps) => { refs--; return true; };
            try
            {
                var asset = new AssetObject(new TextAsset("bundle"), "a.txt", new AssetBundleRef { id = "ui", depIds = new string[0] });
                asset.UnloadAsset();
                asset.UnloadAsset();
                // The count nets to zero: each ref is matched by exactly one unref, and the second
                // UnloadAsset drops nothing more.
                Assert.Equal(0, refs);
            }
            finally
            {
                ABMApi.Func_RefBundle = null;
                ABMApi.Func_UnrefBundle = null;
            }
        }

        [Fact]
        public void PooledPrefabsAreSpawnedAndReused()
        {
            SpawnPool pool = GameObjectPool.sharedInstance.GetPool(PoolName.Scene);
            Transform first = AssetLoader.LoadPrefabFromPool("Prefabs/box.prefab", pool);
            Assert.NotNull(first);
            // The spawned object carries the collider named in the prefab text.
            Assert.NotNull(first.GetComponent<BoxCollider>());
            Assert.True(AssetLoader.IsInPool("Prefabs/box.prefab", pool));
            pool.Despawn(first);
            Transform second = AssetLoader.LoadPrefabFromPool("Prefabs/box.prefab", pool);
            // After a despawn, the next spawn hands back the same transform instead of making a
            // new one.
            Assert.Same(first, second);
        }

        [Fact]
        public void AssetManagerHandsOutHandles()
        {
            var manager = Singleton<AssetManager>.sharedInstance;
            // Initialize is called before any load.
            manager.Initialize();
            using (var handle = manager.Load("Config/a.txt", typeof(TextAsset)))
            {
                Assert.Equal("plain", handle.As<TextAsset>().text);
                // A plain load carries no tag. The using block disposes the handle.
                Assert.Equal(AssetTag.None, handle.tag);
            }
            AssetObject loaded = null;
            uint loadedId = 0;
            var async = manager.LoadAsync("Config/a.txt", (id, o) => { loadedId = id; loaded = o; }, typeof(TextAsset));
            // The callback is not called inside LoadAsync.
            Assert.Null(loaded);
            EngineLoop.Run(10);
            // Within ten frames the callback receives the same id and asset object as the returned
            // handle.
            Assert.Equal(async.id, loadedId);
            Assert.Same(loaded, async.asset);
            Assert.Equal("plain", async.As<TextAsset>().text);
        }

        [Fact]
        public void DeferredActionsRunOnTheirFrameOrTime()
        {
            int n = 0, delayed = 0, cancelled = 0;
            int start = Time.frameCount;
            // A post for frame 2 in LateUpdate has not run after one frame but has run by frame
            // three.
            DeferredActionQueue.PostAction(() => n++, 2, DeferredActionQueue.UpdateType.LateUpdate);
            DeferredActionQueue.DelayAction(() => delayed++, 0.5f, type: DeferredActionQueue.UpdateType.LateUpdate);
            int id = DeferredActionQueue.PostAction(() => cancelled++, 1, DeferredActionQueue.UpdateType.LateUpdate);
            Assert.True(DeferredActionQueue.IsAlive(id));
            // Cancel reports true, and the cancelled action never runs; the final assertion checks
            // this.
            Assert.True(DeferredActionQueue.Cancel(id));
            EngineLoop.Run(1);
            Assert.Equal(0, n);
            EngineLoop.Run(2);
            Assert.Equal(1, n);
            // Three frames are about 0.1 s, short of the 0.5 s delay. Twenty more bring the total
            // to about 0.77 s, past it.
            Assert.Equal(0, delayed);
            EngineLoop.Run(20);
            Assert.Equal(1, delayed);
            Assert.Equal(0, cancelled);
        }

        [Fact]
        public void NativeApiWrapsTheFileSystem()
        {
            NativeAPI.Setup();
            string file = Write("n/a.bin", "hello");
            Assert.True(NativeAPI.IsFile(file));
            Assert.True(NativeAPI.IsDirectory(Path.GetDirectoryName(file)));
            Assert.Equal(5, NativeAPI.GetFileSize(file));
            // offset is where in the buffer the file's first bytes go
            var buffer = new byte[4];
            // Three bytes of the five-byte file are requested at buffer offset 1. The return value
            // is the byte count, and buffer[0] stays untouched.
            Assert.Equal(3, NativeAPI.ReadFileBytes(file, buffer, 3, 1));
            Assert.Equal("hel", Encoding.ASCII.GetString(buffer, 1, 3));
            string moved = file + ".moved";
            // After the rename, only the new path is a file, and DeleteFile then removes it.
            Assert.True(NativeAPI.RenameFile(file, moved));
            Assert.False(NativeAPI.IsFile(file));
            Assert.True(NativeAPI.DeleteFile(moved));
            Assert.False(NativeAPI.IsFile(moved));
            Assert.True(NativeAPI.GetDiskFreeSpace(m_assets) > 0);
        }

        [Fact]
        public void FrameTimeStatMeasuresFramesAndBudget()
        {
            var stat = Singleton<FrameTimeStat>.sharedInstance;
            // registers its frame hooks with this test's update proxies
            stat.Uninitialize();
            stat.Reset();
            stat.Initialize();
            Assert.True(stat.frameBudgetEnable);
            // the rate is measured on the wall clock, at least 0.2 s and 5 frames a sample
            for (int i = 0; i < 12; ++i)
            {
                // Twelve 25 ms sleeps give about 0.3 s over twelve frames, enough for at least one
                // sample.
                System.Threading.Thread.Sleep(25);
                EngineLoop.Frame();
            }
            Assert.True(stat.avgFps > 0f);
            Assert.True(FrameTimeStat.GetBudgetRemainMS() >= 0);
            stat.frameBudgetEnable = false;
            // With the budget off, the remaining budget reads as int.MaxValue.
            Assert.Equal(int.MaxValue, FrameTimeStat.GetBudgetRemainMS());
            // The singleton is shared, so the flag is turned back on.
            stat.frameBudgetEnable = true;
        }

        [Fact]
        public void AssetVariantNamesSoundVariant()
        {
            string old = GlobalStatus.curAssetVariant;
            string seen = null;
            Action<string, string> listener = (now, before) => seen = now;
            GlobalStatus.onAssetVariantChanged += listener;
            try
            {
                GlobalStatus.curAssetVariant = "Localize/_CN/zh";
                // "Localize/_CN/zh" becomes the sound prefix "[_CN^zh]:", and the listener
                // receives the new value.
                Assert.Equal("[_CN^zh]:", GlobalStatus.curSFXNameVariant);
                Assert.Equal("Localize/_CN/zh", seen);
                // A variant without that layout gives an empty prefix.
                Assert.Equal(string.Empty, GlobalStatus.ParseSFXNamePrefixFromVariant("Other"));
            }
            finally
            {
                GlobalStatus.onAssetVariantChanged -= listener;
                GlobalStatus.curAssetVariant = old;
            }
        }

        [Fact]
        public void ImageInfoTableGivesSizes()
        {
            // This flag changes where GetAssetRoot points, and the finally block turns it off
            // again.
            ProjectPath.DownloaderBot = true;
            string json = Path.Combine(ProjectPath.GetAssetRoot(), "ImageInfo.json");
            Directory.CreateDirectory(Path.GetDirectoryName(json));
            // The "root" entry is a prefix rather than an image, so it does not count as a key.
            File.WriteAllText(json, "{\"root\":\"Assets/Resources/\",\"UI/a.png\":[64,32],\"UI/b.png\":[8,8]}");
            try
            {
                Assert.True(ImageInfo.Reload());
                ImageInfo info;
                Assert.True(ImageInfo.TryGetImageInfo("UI/a.png", out info));
                Assert.Equal(64, info.width);
                Assert.Equal(32, info.height);
                // A path that starts with the root prefix finds the same table as the short form.
                Assert.True(ImageInfo.TryGetImageInfo("Assets/Resources/UI/b.png", out info));
                Assert.False(ImageInfo.TryGetImageInfo("UI/c.png", out info));
                Assert.Equal(2, ImageInfo.GetKeys().Length);
            }
            finally
            {
                File.Delete(json);
                ProjectPath.DownloaderBot = false;
                // Reloading after the delete leaves the table empty for other tests.
                ImageInfo.Reload();
            }
        }

        [Fact]
        public void ShaderCacheFindsThroughHookOrEngine()
        {
            // With no hook, Find falls back to the engine's own shader lookup.
            Assert.Equal("Unlit/Texture", ShaderCache.Find("Unlit/Texture").name);
            var own = Shader.Find("Custom/Own");
            ShaderCache.Imp_Find = name => name == "X" ? own : null;
            try
            {
                // When the hook returns a shader, Find uses it. The finally block clears the hook
                // again.
                Assert.Same(own, ShaderCache.Find("X"));
            }
            finally
            {
                ShaderCache.Imp_Find = null;
            }
            Assert.Equal(Shader.PropertyToID("_MainTex"), ShaderCache.PropId_MainTex);
        }

        [Fact]
        public void ProfilerSavesItsMarks()
        {
            SolriTra.Internal.UProfiler.Init();
            // The samples are nested. Each EndSample names the sample it closes, inner before
            // outer.
            SolriTra.Internal.UProfiler.BeginSample("outer");
            SolriTra.Internal.UProfiler.BeginSample("inner");
            SolriTra.Internal.UProfiler.EndSample("inner");
            SolriTra.Internal.UProfiler.EndSample("outer");
            // Save writes profile.csv into the persistent data folder, and the file contains the
            // sample names.
            SolriTra.Internal.UProfiler.Save();
            string csv = Path.Combine(Application.persistentDataPath, "profile.csv");
            Assert.True(File.Exists(csv));
            Assert.Contains("outer", File.ReadAllText(csv));
        }
    }
}
