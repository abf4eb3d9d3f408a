/*
 * Drives the whole update flow end to end. StartPath repeats the launcher's loading. EnterGame
 * registers an enter-game callback, adds an UpdateCenter and pumps frames. The assertions then
 * read the Download store under env.sa, the saved LocalVersion.xml, the update form's labels and
 * the request log of a LoopbackCdn. ServeUpdate lays out the CDN folder and the local settings,
 * and RemoteXml edits the served remote file afterwards; both must run before StartPath, because
 * the start path reads what they write. Tests without a CDN keep downloads off and check that the
 * game is still entered.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using CdnServer;
using CalraBex;
using Launcher;
using Raldania.Start;
using Selrifen.Update;
using Selrifen.Update.Manager;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The update flow of the start path, from UpdateCenter to the enter-game callback (004).
    /// </summary>
    public class P4UpdateFlowTests
    {
        // what Launcher.Start does before it starts the update
        static void StartPath()
        {
            // The same order as the launcher: settings, then update strings, then the default
            // resources, whose preload has to end Ready before the update starts.
            Assert.True(P4Env.Run(GameStart.Instance.LoadAndParseLocalXML()));
            Assert.True(P4Env.Run(Updatelanguage.LoadUpdateLanguage()));
            var res = MonoSingleton<DefaultResources>.sharedInstance;
            EngineLoop.Run(100, () => res.status != DefaultResources.Status.None);
            Assert.Equal(DefaultResources.Status.Ready, res.status);
        }

        /// <summary>
        /// Returns how many times the enter-game callback fired: 1 when the flow finished, or 0
        /// when the update started and stopped without entering, as after a failed check.
        /// </summary>
        static int EnterGame(int maxFrames)
        {
            int entered = 0;
            UpdateSystem.Instance.RegisterEnterGame(() => entered++);
            new GameObject("[UpdateRoot]").AddComponent<UpdateCenter>();
            // until the game is entered, or the update ran and stopped
            bool started = false;
            P4Env.RunFrames(maxFrames, () =>
            {
                // started is needed because Running() is false before the update begins; without
                // it the loop would end on the first frame.
                if (UpdateManager.Instance.Running()) started = true;
                return entered > 0 || (started && !UpdateManager.Instance.Running());
            });
            return entered;
        }

        /// <summary>
        /// Finds a label by its path under UIUpdateForm in the "[UIRootForUpdate]" object.
        /// </summary>
        static UILabel Label(string path)
        {
            return GameObject.Find("[UIRootForUpdate]").transform.Find("UIUpdateForm/" + path).GetComponent<UILabel>();
        }

        [Fact]
        public void WithDownloadsOffTheFlowEntersTheGame()
        {
            using (var env = new P4Env())
            {
                StartPath();
                // The default settings leave downloads off, so the flow enters the game without
                // loading the bundle md5 table or creating a Download folder. The labels show
                // client version 1.0.0, resource version 0 and the entering step.
                Assert.False(GameStart.Instance.EnableDownload);

                Assert.Equal(1, EnterGame(200));
                Assert.False(UpdateManager.Instance.Running());
                Assert.Null(UpdateSystem.Instance.AllInAppBundlesMd5);
                Assert.Equal("客户端版本：1.0.0", Label("version/AppVer").text);
                Assert.Equal("资源版本：0", Label("version/ResVer").text);
                Assert.Equal("正在进入游戏", Label("Bottom/Progress/StepLabel").text);
                Assert.False(Directory.Exists(Path.Combine(env.sa, "Download")));
            }
        }

        [Fact]
        public void WithoutANetworkTheFlowWithDownloadsOffStillEntersTheGame()
        {
            using (var env = new P4Env())
            {
                StartPath();
                // Reachability is cut only after the start path, and it is restored to a local
                // network in finally because it is process-wide.
                Application.internetReachability = NetworkReachability.NotReachable;
                try
                {
                    Assert.Equal(1, EnterGame(200));
                }
                finally
                {
                    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
                }
            }
        }

        /// <summary>
        /// Lowercase hex MD5 of the UTF-8 bytes, the form the file map and the remote xml carry.
        /// </summary>
        static string Md5(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        /// <summary>
        /// A CDN with a newer resource version: ui/a.ab is the app's own and current, ui/b.ab
        /// replaces the app's copy, ui/c.ab stands broken in the store, ui/d.ab is new (background).
        /// The local xml names a dead CDN first, the test CDN as its backup.
        /// </summary>
        static LoopbackCdn ServeUpdate(P4Env env, string servedB = "B2")
        {
            // Each map line is "path md5 size", using the md5 and size of the intended text; for
            // example, "A1" gives its md5 and size 2. ui/b.ab is written as servedB but listed as
            // "B2", so any other servedB fails its check.
            string cdnDir = Path.Combine(env.root, "cdn");
            var files = new[] { ("ui/a.ab", "A1"), ("ui/b.ab", "B2"), ("ui/c.ab", "C2"), ("ui/d.ab", "D2") };
            var map = new StringBuilder("# path md5 size\n");
            foreach (var (path, text) in files)
            {
                Directory.CreateDirectory(Path.Combine(cdnDir, "ui"));
                File.WriteAllText(Path.Combine(cdnDir, path), path == "ui/b.ab" ? servedB : text);
                map.AppendFormat("{0} {1} {2}\n", path, Md5(text), text.Length);
            }
            File.WriteAllText(Path.Combine(cdnDir, "FileMap.txt"), map.ToString());
            File.WriteAllText(Path.Combine(cdnDir, UpdateManager.RemoteXmlName),
                "<remote_info><app_version>1.0.0</app_version><res_version>2</res_version><map_file>FileMap.txt</map_file><map_md5>" + Md5(map.ToString()) + "</map_md5></remote_info>");
            var cdn = new LoopbackCdn(cdnDir);
            // Port 1 on loopback is the primary CDN and serves nothing, so the flow only gets
            // anywhere by falling back to the backup.
            env.LocalVersion(("enableDownload", "true"), ("remoteXmlCdn", "http://127.0.0.1:1"), ("remoteXmlBackupCdn", cdn.url), ("assetsBackUpCdn", cdn.url));
            // In-app md5s: a matches "A1" on the CDN, while b is recorded as "B1" and so differs
            // from "B2".
            env.Write("Json/BundleInfo.json", "{\"id\":[\"a\",\"b\"],\"md5\":[\"" + Md5("A1") + "\",\"" + Md5("B1") + "\"]}");
            // The stored ui/c.ab holds "broken", whose md5 differs from the md5 of "C2" in the
            // map.
            env.Write("Download/ui/c.ab", "broken");
            return cdn;
        }

        static string[] Requested(LoopbackCdn cdn)
        {
            return cdn.requests.Select(r => r.path).ToArray();
        }

        [Fact]
        public void FromTheCdnTheFlowFetchesAndRepairsThenEntersTheGame()
        {
            using (var env = new P4Env())
            using (var cdn = ServeUpdate(env))
            {
                StartPath();
                Assert.True(GameStart.Instance.EnableDownload);

                Assert.Equal(1, EnterGame(2000));
                string store = Path.Combine(env.sa, "Download");
                // b and c are fetched into the store, and d is left for the background download.
                // The logged requests to the test CDN come in this order. Only a keeps its in-app
                // md5 entry, since b was replaced.
                Assert.Equal("B2", File.ReadAllText(Path.Combine(store, "ui/b.ab")));
                Assert.Equal("C2", File.ReadAllText(Path.Combine(store, "ui/c.ab")));
                Assert.False(File.Exists(Path.Combine(store, "ui/d.ab")));
                Assert.Equal(new[] { "/RemoteVersion.xml", "/FileMap.txt", "/ui/b.ab", "/ui/c.ab" }, Requested(cdn));
                Assert.Equal(new[] { "a" }, UpdateSystem.Instance.AllInAppBundlesMd5.Keys.ToArray());
                // The new resource version is written back into LocalVersion.xml and shown, and
                // AppVersion joins the client and resource versions as "1.0.0-2".
                Assert.Contains("<local_patch_res_version>2</local_patch_res_version>", File.ReadAllText(Path.Combine(env.sa, "LocalVersion.xml")));
                Assert.Equal("资源版本：2", Label("version/ResVer").text);
                Assert.Equal("1.0.0-2", IxberaPlatformTool.AppVersion);
                Assert.Equal("正在进入游戏", Label("Bottom/Progress/StepLabel").text);
            }
        }

        /// <summary>
        /// With b served corrupt, the game is not entered, the bad file is not kept, and a box with
        /// only an OK button reports the failed repair. Clicking OK runs the update again, which
        /// fetches the remote xml anew and ends in the same box.
        /// </summary>
        [Fact]
        public void AResourceThatFailsItsCheckIsReportedInTheMessageBoxAndRetried()
        {
            using (var env = new P4Env())
            using (var cdn = ServeUpdate(env, servedB: "B2-corrupt"))
            {
                StartPath();
                Assert.Equal(0, EnterGame(2000));

                var box = GameObject.Find("[UIRootForUpdate]").transform.Find("UIMsgBoxForm");
                Assert.True(box.gameObject.activeSelf);
                Assert.Equal("资源修复失败", box.Find("MsgLabel").GetComponent<UILabel>().text);
                Assert.Equal("重试", box.Find("OkBtn/Label").GetComponent<UILabel>().text);
                Assert.False(box.Find("CancelBtn").gameObject.activeSelf);
                Assert.False(File.Exists(Path.Combine(env.sa, "Download/ui/b.ab")));

                // Requests are counted before the retry, so only the new ones are searched.
                int before = cdn.requests.Length;
                box.Find("OkBtn").gameObject.SendMessage("OnClick");
                Assert.True(UpdateManager.Instance.Running());
                P4Env.RunFrames(2000, () => !UpdateManager.Instance.Running());
                Assert.True(box.gameObject.activeSelf);
                Assert.Contains("/RemoteVersion.xml", Requested(cdn).Skip(before));
            }
        }

        /// <summary>
        /// After entering, d is the only resource still missing. sortABs.txt names it, and
        /// backDownloadState is set back to None so that InitialBackDownload triggers. The total of
        /// 2 is the size of "D2" from the map, and the downloaded size matches it once the download
        /// finishes.
        /// </summary>
        [Fact]
        public void TheBackgroundDownloadFetchesWhatTheUpdateLeft()
        {
            using (var env = new P4Env())
            using (var cdn = ServeUpdate(env))
            {
                StartPath();
                Assert.Equal(1, EnterGame(2000));
                new GameObject("UIRoot");
                env.Write("sortABs.txt", "d\n");
                UpdateSystem.Instance.backDownloadState = UpdateSystem.BackDownloadState.None;

                UpdateSystem.Instance.InitialBackDownload();
                Assert.Equal(UpdateSystem.BackDownloadState.AlreadyTriggerDownload, UpdateSystem.Instance.backDownloadState);
                Assert.Equal(2, UpdateSystem.Instance.BackDownloadTotalSize);

                Assert.True(P4Env.RunFrames(2000, () => UpdateSystem.Instance.IsBaseResDownloadFinish()));
                Assert.Equal("D2", File.ReadAllText(Path.Combine(env.sa, "Download/ui/d.ab")));
                Assert.Equal(2, UpdateSystem.Instance.GetTotalDownloadedSize());
            }
        }

        /// <summary>
        /// With a and b present, the check returns false and calls back at once. With d missing, it
        /// returns true, shows a notice with the size of 2 bytes, and calls back only after the
        /// download, which brings called to 2.
        /// </summary>
        [Fact]
        public void ASceneWaitsForItsMissingResourcesOnly()
        {
            using (var env = new P4Env())
            using (var cdn = ServeUpdate(env))
            {
                StartPath();
                Assert.Equal(1, EnterGame(2000));
                // The notice form is looked up under this object by its name.
                new GameObject("UIRoot");
                int called = 0;

                Assert.False(UpdateSystem.Instance.CheckSceneResExistByResList(new System.Collections.Generic.List<string> { "a", "b" }, () => called++));
                Assert.Equal(1, called);
                Assert.True(UpdateSystem.Instance.CurSceneDownloadFinish);

                Assert.True(UpdateSystem.Instance.CheckSceneResExistByResList(new System.Collections.Generic.List<string> { "a", "d" }, () => called++));
                Assert.Equal(1, called);
                Assert.False(UpdateSystem.Instance.CurSceneDownloadFinish);
                Transform desc = GameObject.Find("UIRoot").transform.Find("UIUpdateNoticeForm/DescPanel");
                Assert.Equal("正在下载当前场景资源，共2b", desc.Find("Desc").GetComponent<UILabel>().text);

                Assert.True(P4Env.RunFrames(2000, () => UpdateSystem.Instance.CurSceneDownloadFinish && called == 2));
                Assert.False(UpdateSystem.Instance.CurSceneDownloadFail);
                Assert.Equal("D2", File.ReadAllText(Path.Combine(env.sa, "Download/ui/d.ab")));
            }
        }

        [Fact]
        public void TheHooksForTheBundleLoaderUseTheAppsCopyOrDownload()
        {
            using (var env = new P4Env())
            using (var cdn = ServeUpdate(env))
            {
                StartPath();
                Assert.Equal(1, EnterGame(2000));

                // GetFuncHook is private and static, so it is reached by reflection; it returns an
                // object array holding the package check, the download function and a flag
                // asserted true.
                object[] hooks = (object[])typeof(DefaultResources).GetMethod("GetFuncHook", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Invoke(null, null);
                var usePackage = (Func<string, bool>)hooks[0];
                var download = (Func<string, string>)hooks[1];
                Assert.True((bool)hooks[2]);
                // The package check accepts a bundle whose in-app copy is current (a) and refuses
                // one the app does not hold (d).
                Assert.True(usePackage(Path.Combine(env.pdp, "AssetBundles/a.ab")));
                Assert.False(usePackage(Path.Combine(env.pdp, "AssetBundles/d.ab")));

                // The download function takes the AssetBundles path, stores the file under
                // env.sa/Download by its map name, ui/d.ab, and returns that path; a name the map
                // lacks gives an empty string.
                string stored = download(Path.Combine(env.pdp, "AssetBundles/d.ab"));
                Assert.Equal(Path.Combine(env.sa, "Download", "ui/d.ab"), stored);
                Assert.Equal("D2", File.ReadAllText(stored));
                Assert.Equal("", download(Path.Combine(env.pdp, "AssetBundles/zz.ab")));
            }
        }

        /// <summary>
        /// Rewrites the served remote xml in place: it swaps in the app version and inserts extra
        /// elements before the closing tag. It reads the file ServeUpdate wrote, so it has to
        /// follow that call.
        /// </summary>
        static void RemoteXml(P4Env env, string extra, string app = "1.0.0")
        {
            string path = Path.Combine(env.root, "cdn", UpdateManager.RemoteXmlName);
            string xml = File.ReadAllText(path).Replace("<app_version>1.0.0</app_version>", "<app_version>" + app + "</app_version>");
            File.WriteAllText(path, xml.Replace("</remote_info>", extra + "</remote_info>"));
        }

        [Fact]
        public void ABaseZipIsReleasedIntoTheStoreOnce()
        {
            using (var env = new P4Env())
            using (var cdn = ServeUpdate(env))
            {
                // The zip holds one entry under assets/ and two that are not to reach the store.
                string zip = Path.Combine(env.root, "cdn", "base.zip");
                using (var archive = System.IO.Compression.ZipFile.Open(zip, System.IO.Compression.ZipArchiveMode.Create))
                {
                    foreach (var (name, text) in new[] { ("assets/ui/d.ab", "D2"), ("assets/bin/x.dll", "x"), ("other/y.txt", "y") })
                        using (var w = new StreamWriter(archive.CreateEntry(name).Open()))
                            w.Write(text);
                }
                // MD5 of the zip's bytes, checked against base_res_md5; base_res_size is the
                // file's length.
                string md5 = Convert.ToHexString(MD5.HashData(File.ReadAllBytes(zip))).ToLowerInvariant();
                RemoteXml(env, "<base_res>base.zip</base_res><base_res_md5>" + md5 + "</base_res_md5><base_res_size>" + new FileInfo(zip).Length + "</base_res_size>");
                StartPath();

                Assert.Equal(1, EnterGame(2000));
                string store = Path.Combine(env.sa, "Download");
                // assets/ui/d.ab is released as ui/d.ab, while the assets/bin and other/ entries
                // are not. The zip itself is not kept under env.sa, and its md5 is recorded in
                // LocalVersion.xml.
                Assert.Equal("D2", File.ReadAllText(Path.Combine(store, "ui/d.ab")));
                Assert.False(Directory.Exists(Path.Combine(store, "bin")));
                Assert.False(File.Exists(Path.Combine(store, "other/y.txt")));
                Assert.False(File.Exists(Path.Combine(env.sa, "base.zip")));
                Assert.Contains("<base_res_md5>" + md5 + "</base_res_md5>", File.ReadAllText(Path.Combine(env.sa, "LocalVersion.xml")));

                // A restart with that md5 recorded does not request the zip again.
                int before = cdn.requests.Length;
                UpdateManager.Instance.Restart();
                P4Env.RunFrames(2000, () => !UpdateManager.Instance.Running());
                Assert.DoesNotContain("/base.zip", Requested(cdn).Skip(before));
            }
        }

        /// <summary>
        /// A remote app version of 1.1.0 makes the flow download the client package into
        /// env.sa/Client, checked against its md5 and its size of 7, the length of "package". The
        /// flow then stops there: the file map is never requested and no bundle md5 table is
        /// loaded, yet the enter-game callback still fires once.
        /// </summary>
        [Fact]
        public void ANewerAppIsFetchedAndTheUpdateStopsThere()
        {
            using (var env = new P4Env())
            using (var cdn = ServeUpdate(env))
            {
                Directory.CreateDirectory(Path.Combine(env.root, "cdn", "Client"));
                File.WriteAllText(Path.Combine(env.root, "cdn", "Client", "Program_1.1.0.zip"), "package");
                RemoteXml(env, "<client_url>" + cdn.url + "/Client/Program_1.1.0.zip</client_url><client_md5>" + Md5("package") + "</client_md5><client_size>7</client_size>", "1.1.0");
                StartPath();

                Assert.Equal(1, EnterGame(2000));
                Assert.Equal("package", File.ReadAllText(Path.Combine(env.sa, "Client", "Program_1.1.0.zip")));
                Assert.DoesNotContain("/FileMap.txt", Requested(cdn));
                Assert.Null(UpdateSystem.Instance.AllInAppBundlesMd5);
            }
        }
    }
}
