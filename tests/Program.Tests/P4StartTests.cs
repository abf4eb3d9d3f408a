/*
 * Checks the launcher's start-up pieces one at a time through the singletons and static registries
 * they share: GameStart.Instance for settings, splash and consent, DefaultResources for preloaded
 * bundles, Common.UnityUtils for per-frame callbacks, and a few static hooks. Tests that need
 * files run inside a P4Env, which writes them under env.sa and env.pdp. P4Env.Run steps coroutines
 * to their end, and EngineLoop pumps frames. Tests that change process-wide state without a P4Env
 * either call EngineLoop.Reset first or put the state back in a finally block, so one test's
 * registrations or hooks cannot leak into the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalraBex;
using Launcher;
using Raldania.Start;
using Selrifen.Update;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The pieces of the start path that 004 holds: settings, strings, splash, consent, default
    /// resources, network state, per-frame registries, gestures, glue.
    /// </summary>
    public class P4StartTests
    {
        /// <summary>
        /// The settings file is moved from env.sa into env.pdp, so the load can only pass by
        /// reading the persistent copy. Besides the plain values, the test pins several rules. A
        /// missing resource version yields "0". The backup CDN list is split on commas and keeps
        /// its order. "True" with a capital letter leaves DownloaderMark false, while "true" turns
        /// downloads on. gameId also sets the channel type and the platform object.
        /// </summary>
        [Fact]
        public void LocalVersionSettingsComeFromThePersistentCopyFirst()
        {
            using (var env = new P4Env())
            {
                env.LocalVersion(("local_app_version", "2.0.0"), ("gameId", "7"), ("enableDownload", "true"), ("downloader", "True"),
                    ("remoteXmlBackupCdn", "http://127.0.0.1:1,http://127.0.0.1:2"));
                File.Move(Path.Combine(env.sa, "LocalVersion.xml"), Path.Combine(env.pdp, "LocalVersion.xml"));

                // LoadAndParseLocalXML is a coroutine; P4Env.Run steps it to the end and returns
                // whether it succeeded.
                Assert.True(P4Env.Run(GameStart.Instance.LoadAndParseLocalXML()));

                Assert.Equal("2.0.0", GameStart.Instance.InAppClientVersion);
                Assert.Equal("0", GameStart.Instance.InAppResouceVersion);
                Assert.True(GameStart.Instance.EnableDownload);
                Assert.False(GameStart.Instance.DownloaderMark);
                Assert.Equal(new[] { "http://127.0.0.1:1", "http://127.0.0.1:2" }, GameStart.Instance.RemoteXmlBackupCdn);
                Assert.Equal(ChanelType.IxberaPC, ChanelDifine.CurChanelType);
                Assert.Equal(7, ChanelDifine.GameId);
                Assert.Equal(typeof(PCPlatformBase), PlatformInterface.PCPlatform.GetType());
            }
        }

        /// <summary>
        /// The language file yields its configured string for "retry" and null, not an exception,
        /// for a key it lacks; LoadLanguageCofigFinished is checked only after the coroutine has
        /// run through.
        /// </summary>
        [Fact]
        public void UpdateStringsComeFromTheLanguageFile()
        {
            using (var env = new P4Env())
            {
                Assert.True(P4Env.Run(Updatelanguage.LoadUpdateLanguage()));
                Assert.True(Updatelanguage.LoadLanguageCofigFinished);
                Assert.Equal("重试", Updatelanguage.GetStringByName("retry"));
                Assert.Null(Updatelanguage.GetStringByName("no_such_key"));
            }
        }

        [Fact]
        public void TheSplashSharesOneBackgroundThatFitsTheScreen()
        {
            using (var env = new P4Env())
            {
                UITexture logo = GameStart.Instance.LoadGameLogo();
                EngineLoop.Frame();
                UIRoot root = logo.transform.parent.GetComponent<UIRoot>();
                Assert.NotNull(root);
                // The splash texture sits under a new UIRoot, sized 10 pixels wider and 6 taller
                // than the screen; for 1920x1080 that is 1930x1086. LoadHealthy hands back that
                // same texture while it lives.
                Assert.Equal(Screen.width + 10, logo.width);
                Assert.Equal(Screen.height + 6, logo.height);
                Assert.Same(logo, GameStart.Instance.LoadHealthy());

                // SetUIRoot fits the root to the screen width and gives its manual height the same
                // 6-pixel margin as the background.
                GameStart.Instance.SetUIRoot(root);
                Assert.Equal(Screen.width, root.manualWidth);
                Assert.Equal(Screen.height + 6, root.manualHeight);
                Assert.True(root.fitWidth);
                Assert.False(root.fitHeight);

                GameStart.Instance.DestoryBG();
                // Unity's overloaded equality reports a destroyed object as null, which
                // Assert.Null would not see, so the comparison is written out; afterwards
                // LoadHealthy has to build a fresh texture.
                Assert.True(logo == null);
                Assert.NotSame(logo, GameStart.Instance.LoadHealthy());
            }
        }

        /// <summary>
        /// SetAgreePrivacy(false) on a fresh state keeps CheckPrivacy false; SetAgreePrivacy(true)
        /// sets the flag and stores 1 under "AgreeKey", so the check then passes.
        /// </summary>
        [Fact]
        public void PrivacyConsentIsOnlyEverGranted()
        {
            using (var env = new P4Env())
            {
                // Both the in-memory flag and the stored key are cleared, so the check starts from
                // no consent whichever of the two it reads.
                GameStart.Instance.AgreePrivacy = false;
                PlayerPrefs.DeleteKey("AgreeKey");
                Assert.False(GameStart.Instance.CheckPrivacy());

                GameStart.Instance.SetAgreePrivacy(false);
                Assert.False(GameStart.Instance.CheckPrivacy());

                GameStart.Instance.SetAgreePrivacy(true);
                Assert.True(GameStart.Instance.CheckPrivacy());
                Assert.True(GameStart.Instance.AgreePrivacy);
                Assert.Equal(1, PlayerPrefs.GetInt("AgreeKey"));
            }
        }

        /// <summary>
        /// The view needs a UIRoot with an orthographic camera under it before InitFrameSize,
        /// because the web frame is placed from the view's corners in screen points.
        /// </summary>
        [Fact]
        public void ThePrivacyScreenShowsTheShippedPageAndAgreeingStoresConsent()
        {
            using (var env = new P4Env())
            {
                GameStart.Instance.AgreePrivacy = false;
                UIRoot root = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Launcher/AppUpdater/UIRoot/UIRoot")).GetComponent<UIRoot>();
                Camera camera = new GameObject("Camera").AddComponent<Camera>();
                camera.orthographic = true;
                camera.orthographicSize = 1;
                camera.transform.SetParent(root.transform, false);
                root.UpdateScale();
                var view = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Launcher/AppUpdater/UIRoot/UserPrivacyPolicy"), root.transform).GetComponent<UserPrivacyPolicy>();
                var web = view.GetComponentInChildren<UniWebView>();
                int status = 0;
                // OnPageFinished reports the status of the loaded page; 200 is expected for the
                // shipped main.html.
                web.OnPageFinished += (v, code, url) => status = code;

                view.InitFrameSize(camera, root);
                view.ShowPrivacyPolicy();
                // the corners' screen points, each cut to a whole pixel
                Assert.Equal(Screen.width / 2 - 500, web.Frame.x, 1f);
                // On a 1920x1080 screen the expected frame starts at (460, 240) and is 1000 by
                // 580; the one-pixel tolerance absorbs the rounding of the corners.
                Assert.Equal(Screen.height / 2 - 300, web.Frame.y, 1f);
                Assert.Equal(1000, web.Frame.width, 1f);
                Assert.Equal(580, web.Frame.height, 1f);
                Assert.Equal("file://" + Path.Combine(env.sa, "PrivacyPolicy/main.html"), web.Url);
                Assert.Equal(200, status);

                // SendMessage calls the agree button's OnClick as a tap would. The next frame lets
                // the view's destruction complete, after which consent is both set and reported.
                view.transform.Find("agreeBtn").gameObject.SendMessage("OnClick");
                EngineLoop.Frame();
                Assert.True(view == null);
                Assert.True(GameStart.Instance.AgreePrivacy);
                Assert.True(GameStart.Instance.CheckPrivacy());
            }
        }

        /// <summary>
        /// Writes the bundle manifest, then one file per bundle: a header line naming the bundle,
        /// followed by its entries. Each entry is the content length, the asset path and the
        /// content, as in "5 Assets/Resources/UI/Hello.txt" followed by "hello". It then takes the
        /// shared DefaultResources instance and pumps up to 200 frames until its status leaves
        /// None. The status is returned as found, so callers assert Ready or Failed themselves.
        /// </summary>
        static DefaultResources Preload(P4Env env, string manifest, params (string id, string entries)[] bundles)
        {
            env.Write("Json/DefaultAssetBundleManifest.json", manifest);
            foreach (var b in bundles)
                env.Write("Json/" + b.id + ".ab", "UnityStandInBundle 1 " + b.id + "\n" + b.entries);
            var res = MonoSingleton<DefaultResources>.sharedInstance;
            EngineLoop.Run(200, () => res.status != DefaultResources.Status.None);
            return res;
        }

        /// <summary>
        /// One asset, Assets/Resources/UI/Hello.txt, lives in bundle b1, which depends on b0; b0
        /// has no dependencies of its own.
        /// </summary>
        const string HelloManifest = "{\"header\":{\"target\":\"pc\"},\"assets\":{\"Assets/Resources/UI/Hello.txt\":\"b1\"},\"bundles\":{\"b1\":{\"flags\":0,\"deps\":[\"b0\"]},\"b0\":{}}}";

        [Fact]
        public void DefaultResourcesPreloadTheirBundlesAndLoadFromThemOrResources()
        {
            using (var env = new P4Env())
            {
                var res = Preload(env, HelloManifest, ("b1", "5 Assets/Resources/UI/Hello.txt\nhello\n"), ("b0", ""));
                Assert.Equal(DefaultResources.Status.Ready, res.status);

                // Load takes paths relative to Assets/Resources, so "UI/Hello.txt" finds the asset
                // in b1. Paths the manifest lacks, such as the UIRoot prefab and the logo texture,
                // come from Resources instead, and a path found in neither yields null.
                Assert.Equal("hello", ((TextAsset)res.Load("UI/Hello.txt", typeof(TextAsset))).text);
                Assert.NotNull(((GameObject)res.Load("Launcher/AppUpdater/UIRoot/UIRoot", null)).GetComponent<UIRoot>());
                Assert.NotNull(res.Load("Default/Texture/logo.png", null) as Texture);
                Assert.Null(res.Load("UI/Missing.txt", typeof(TextAsset)));

                // ClassifyAsset goes by the file's extension, ignoring case, so ".PNG" is a
                // texture. A dot inside a directory name gives Unknown, and "x.mesh.asset" is
                // Generic.
                Assert.Equal(DefaultResources.AssetType.Texture, DefaultResources.ClassifyAsset("a/b.PNG"));
                Assert.Equal(DefaultResources.AssetType.Unknown, DefaultResources.ClassifyAsset("a.dir/b"));
                Assert.Equal(DefaultResources.AssetType.Generic, DefaultResources.ClassifyAsset("x.mesh.asset"));
            }
        }

        [Fact]
        public void AMissingBundleFailsThePreload()
        {
            using (var env = new P4Env())
            {
                // Only b0 is written, so b1, which holds the asset and names b0 as its dependency,
                // is absent and the whole preload ends Failed.
                var res = Preload(env, HelloManifest, ("b0", ""));
                Assert.Equal(DefaultResources.Status.Failed, res.status);
            }
        }

        [Fact]
        public void ManifestAndMd5ListsParse()
        {
            var manifest = new Launcher.AssetBundleManifest();
            Assert.True(manifest.Load(HelloManifest));
            Assert.Equal("pc", manifest.target);
            Assert.Equal(new[] { "Assets/Resources/UI/Hello.txt" }, manifest.allAssets);
            // Find by asset path returns the same bundle object that FindById gives for its
            // bundle, and an asset outside the manifest gives null.
            Assert.Same(manifest.FindById("b1"), manifest.Find("Assets/Resources/UI/Hello.txt"));
            Assert.NotNull(manifest.FindById("b0"));
            Assert.Null(manifest.Find("Assets/Resources/UI/Other.txt"));

            var list = new BundleInfoList();
            // The id and md5 arrays are parallel: Get tells whether an id is listed, and
            // GetInAppBundleMd5 returns the md5 at the same index. When the arrays differ in
            // length, Load fails and the earlier list is gone too, so Get("b1") turns false.
            Assert.True(list.Load("{\"id\":[\"b1\",\"b0\"],\"md5\":[\"m1\",\"m0\"]}"));
            Assert.True(list.Get("b1"));
            Assert.Equal("m0", list.GetInAppBundleMd5("b0"));
            Assert.False(list.Get("b9"));

            Assert.False(list.Load("{\"id\":[\"b1\",\"b0\"],\"md5\":[\"m1\"]}"));
            Assert.False(list.Get("b1"));
        }

        [Fact]
        public void NetworkStateFollowsReachability()
        {
            // Reachability is process-wide, so the old value is put back even if an assertion
            // fails.
            var old = Application.internetReachability;
            try
            {
                // Carrier data maps to Net_4G, no reach to Net_None and a local network to
                // Net_WiFi. GetCurNetWorkState reads the current reachability on each call, while
                // InitNetWork stores it in CurNetWorkState.
                Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
                Assert.Equal(E_NetWorkState.Net_4G, NetWorkState.GetCurNetWorkState());
                Application.internetReachability = NetworkReachability.NotReachable;
                Assert.Equal(E_NetWorkState.Net_None, NetWorkState.GetCurNetWorkState());
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
                NetWorkState.InitNetWork();
                Assert.Equal(E_NetWorkState.Net_WiFi, NetWorkState.CurNetWorkState);
            }
            finally
            {
                Application.internetReachability = old;
            }
        }

        /// <summary>
        /// Callbacks run in ascending order, so b at 1 runs before a at 2. A callback registered
        /// while a frame runs, as late is from inside a, waits for the next frame, where its order
        /// 0 puts it first. Unregistering needs the order used to register, so b with 7 fails. Once
        /// the last callback is gone, UpdateProxy is disabled.
        /// </summary>
        [Fact]
        public void PerFrameRegistriesRunInOrderAndTakeChangesNextFrame()
        {
            EngineLoop.Reset();
            var calls = new List<string>();
            Action late = () => calls.Add("late");
            Action a = null;
            Action b = () => calls.Add("b");
            a = () =>
            {
                calls.Add("a");
                Common.UnityUtils.RegisterGlobalUpdate(late, 0);
            };
            // The global registry is pointed at UpdateProxy's registers before anything is
            // registered.
            Common.UnityUtils.SetGlobalUpdateRegister(UpdateProxy.GetRegs());

            Assert.True(Common.UnityUtils.RegisterGlobalUpdate(a, 2));
            Assert.True(Common.UnityUtils.RegisterGlobalUpdate(b, 1));
            EngineLoop.Frame();
            Assert.Equal(new[] { "b", "a" }, calls);

            calls.Clear();
            Assert.True(Common.UnityUtils.UnregisterGlobalUpdate(a, 2));
            Assert.False(Common.UnityUtils.UnregisterGlobalUpdate(b, 7));
            EngineLoop.Frame();
            Assert.Equal(new[] { "late", "b" }, calls);

            Assert.True(Common.UnityUtils.UnregisterGlobalUpdate(late, 0));
            Assert.True(Common.UnityUtils.UnregisterGlobalUpdate(b, 1));
            // calls is not cleared here, so an unchanged list proves that nothing ran in this
            // frame.
            EngineLoop.Frame();
            Assert.Equal(new[] { "late", "b" }, calls);
            Assert.False(MonoSingleton<UpdateProxy>.sharedInstance.enabled);
        }

        [Fact]
        public void PreUpdateCallbacksRunBeforeUpdateCallbacksWhateverWasCreatedFirst()
        {
            // Both creation orders are tried, each after a reset, to show that pre-update
            // callbacks run first whichever register was filled first.
            foreach (bool updateFirst in new[] { true, false })
            {
                EngineLoop.Reset();
                var calls = new List<string>();
                Common.UnityUtils.SetGlobalUpdateRegister(UpdateProxy.GetRegs());
                Common.UnityUtils.SetGlobalPreUpdateRegister(PreUpdateProxy.GetRegs());
                if (updateFirst) Assert.True(Common.UnityUtils.RegisterGlobalUpdate(() => calls.Add("update")));
                Assert.True(Common.UnityUtils.RegisterGlobalPreUpdate(() => calls.Add("pre")));
                if (!updateFirst) Assert.True(Common.UnityUtils.RegisterGlobalUpdate(() => calls.Add("update")));
                EngineLoop.Frame();
                Assert.Equal(new[] { "pre", "update" }, calls);
            }
        }

        /// <summary>
        /// A callback that throws stays registered: each Update still returns 2, and after two
        /// updates both callbacks have run twice, 4 runs in all.
        /// </summary>
        [Fact]
        public void UpdateCallbackGroupKeepsAFailingCallback()
        {
            var group = new UpdateCallbackGroup();
            int runs = 0;
            group.Register(() => { runs++; throw new InvalidOperationException("boom"); }, 1);
            group.Register(() => runs++, 2);
            Assert.Equal(2, group.Update());
            Assert.Equal(2, group.Update());
            Assert.Equal(4, runs);
        }

        [Fact]
        public void FingerGesturesComeFromTheirPrefabUnderTheRoot()
        {
            using (var env = new P4Env())
            {
                // Create builds the gestures object from its prefab, named "[MouseGestures]",
                // under Common.Root.root.
                FingerGesturesInitializer.Create();
                Assert.True(FingerGesturesInitializer.initialized);
                Assert.Equal("[MouseGestures]", FingerGestures.Instance.name);
                Assert.Same(Common.Root.root, FingerGestures.Instance.transform.parent);

                // Setting fingerGesturesActive toggles the object's active state; it is set back
                // to true so later tests find it active.
                FingerGesturesInitializer.fingerGesturesActive = false;
                Assert.False(FingerGestures.Instance.gameObject.activeSelf);
                FingerGesturesInitializer.fingerGesturesActive = true;
            }
        }

        [Fact]
        public void GlueHandsCallsToTheHooksTheGameSets()
        {
            string played = null;
            // _PostSound is a static hook; PostSound passes the name and the vital flag through
            // it, which the lambda records as "click!". It is cleared in finally so other tests
            // see no hook.
            Glue._PostSound = (name, vital) => played = name + (vital ? "!" : "");
            try
            {
                Glue.PostSound("click", true);
                Assert.Equal("click!", played);
                // With null arguments, GetInstanceComponent returns null.
                Assert.Null(Glue.GetInstanceComponent(null, null, t => played = "component"));
            }
            finally
            {
                Glue._PostSound = null;
            }
        }
    }
}
