/*
 * Each test runs the platform layer inside a disposable P4Env and checks what the code returns,
 * logs or writes to disk. Network tests add a LoopbackCdn that serves one of the env's folders,
 * and they check what that server received. Asynchronous work is pumped with P4Env.RunFrames or
 * P4Env.Run until a condition holds or the frame budget runs out, so asserts after those calls
 * only see finished work. The tests cover two channel platforms, hashing and request signing,
 * download helpers and their retries, native wrappers without their library, the soft id file, and
 * the language, region and channel-name tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CdnServer;
using Ixbera.Plugins.WebRequest;
using IxriNix.NativeCore;
using LocaleX;
using SolriTra.Framework;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 004's channel SDK bridge, telemetry and signing, web helpers, native wrappers, soft id,
    /// language config and channel constants.
    /// </summary>
    public class P4PlatformTests
    {
        /// <summary>
        /// Sample pay request whose orderExt field is itself a JSON string, so its quotes are
        /// escaped twice: once for the inner JSON and once for the C# literal.
        /// </summary>
        const string Order = "{\"orderExt\":\"{\\\"goodstokenurl\\\":\\\"u\\\",\\\"pay_sandbox\\\":\\\"1\\\"}\",\"price\":\"6\",\"productCode\":\"p1\",\"serverId\":\"9\",\"roleId\":\"r1\"}";

        [Fact]
        public void TheQQGameHallChannelWithoutItsLauncherIsNotSignedInAndUnpaid()
        {
            using (var env = new P4Env())
            {
                var platform = new RENMEVANPlatform();
                string result = null;
                // The callback keeps the last SDK result, so a null after a call proves no
                // callback fired.
                platform.OnSdkCallBack = r => result = r;

                platform.Init();
                platform.ReqLogin();
                Assert.Null(result);
                // No address is obtained when login never completes.
                Assert.Null(platform.GetAddress());

                platform.Pay(Order);
                // Payment goes out through the web socket client, and its failure shows up only as
                // a log line, never as a callback.
                Assert.True(env.Logged("SendAsync fail"));
                // Target is the instance behind the client's result callback, so Pay has bound
                // that callback to a method of this platform.
                Assert.Same(UnityWebSocketClient.Instance.ResultSdkCallBack.Target, platform);
            }
        }

        [Fact]
        public void The360LauncherChannelFindsNoWindowSignsNobodyInAndTakesNoPayment()
        {
            using (var env = new P4Env())
            {
                var platform = new RoundPlatform();
                string result = null;
                platform.OnSdkCallBack = r => result = r;

                platform.Init();
                platform.ReqLogin();
                // Login reports nothing, and the pay below reports nothing either.
                Assert.Null(result);
                platform.Pay("{\"orderExt\":\"{\\\"payurl\\\":\\\"u\\\",\\\"exts_cp\\\":\\\"x\\\"}\",\"price\":\"6\",\"productCode\":\"p1\",\"roleId\":\"r1\"}");
                Assert.Null(result);
            }
        }

        [Fact]
        public void TheHashesAreLowerCaseHex()
        {
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", IxberaPlatformTool.EncryptSHA256("abc"));
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", IxberaPlatformTool.EncryptSHA1("abc"));
            // Empty input gives an empty string rather than the digest of empty input.
            Assert.Equal("", IxberaPlatformTool.EncryptSHA256(""));
        }

        [Fact]
        public void ASignedRequestCarriesItsHeadersSignatureAndEncryptedData()
        {
            using (var env = new P4Env())
            using (var server = new LoopbackCdn(env.root))
            {
                string answer = null;
                IxberaPlatformTool.Request(server.url + "/v1/", "{\"ltype\":\"Launcher\"}", false, a => answer = a);
                // RunFrames returns false if 2000 frames pass before the answer arrives, which
                // fails the test instead of hanging it.
                Assert.True(P4Env.RunFrames(2000, () => answer != null));
                Assert.Equal("{}", answer);

                var request = server.requests.Single();
                Assert.Equal("POST", request.method);
                Assert.Equal("100", request.headers["appid"]);
                // The timestamps header is in seconds and must lie within the minute before the
                // check.
                Assert.InRange(int.Parse(request.headers["timestamps"]), IxberaPlatformTool.GetTimestampsInSeconds() - 60, IxberaPlatformTool.GetTimestampsInSeconds());
                // posted as a form: the JSON is URL-escaped
                string body = System.Net.WebUtility.UrlDecode(Encoding.UTF8.GetString(request.body));
                var data = new JSONObject(body).GetField("data").str;
                // The plain JSON is sent only in encrypted form; for this input the base64 data
                // decodes to 128 bytes.
                Assert.Equal(128, Convert.FromBase64String(data).Length);

                // the signature covers the secret, the non-empty headers sorted by name and the body
                string[] names = { "appid", "channel", "device", "deviceid", "imei", "package", "platform", "timestamps", "version" };
                // Builds the signed string the same way the sender must. With appid 100 and
                // timestamps T it starts "appid100", continues in name order with "timestampsT"
                // and the rest, and skips missing or empty headers.
                string signed = string.Concat(names.Where(n => request.headers.ContainsKey(n) && request.headers[n] != "").Select(n => n + request.headers[n]));
                Assert.Equal(IxberaPlatformTool.EncryptSHA256("YOUR_SECRET_KEY" + signed + body), request.headers["sign"]);
            }
        }

        [Fact]
        public void WebFetchesReadFilesAndLoopbackAndCountTheirRetries()
        {
            using (var env = new P4Env())
            using (var server = new LoopbackCdn(env.sa))
            {
                string text = null;
                // A plain file path is fetched the same way as an http URL.
                Common.Root.coro.RunCoroutine(WebRequestKit.DownloadText(Path.Combine(env.sa, "LocalVersion.xml"), t => text = t));
                byte[] bytes = null;
                Common.Root.coro.RunCoroutine(WebRequestKit.DownloadBytes(server.url + "/Json/BundleInfo.json", b => bytes = b));
                var retries = new List<int>();
                int failures = 0;
                // Asks for 3 retries and passes a callback that receives the number of retries
                // left.
                Common.Root.coro.RunCoroutine(WebRequestKit.DownloadText(server.url + "/missing.xml", t => { if (t == null) failures++; }, 3, retries.Add));

                Assert.True(P4Env.RunFrames(2000, () => text != null && bytes != null && retries.Count == 3));
                Assert.Contains("<chanelId>200</chanelId>", text);
                Assert.Equal("{\"id\":[],\"md5\":[]}", Encoding.UTF8.GetString(bytes).Trim());
                // The retry callback counts down the retries left: 2, then 1, then 0.
                Assert.Equal(new[] { 2, 1, 0 }, retries);
                // The completion callback is expected to get null three times for the missing
                // file.
                Assert.Equal(3, failures);
            }
        }

        [Fact]
        public void AFailedDownloadIsLoggedAndItsErrorBodyIsNotHandedOn()
        {
            using (var env = new P4Env())
            using (var server = new LoopbackCdn(env.sa))
            {
                byte[] data = null;
                // Run steps the coroutine until it ends, with a limit of 1000000 steps, and
                // reports whether it finished.
                Assert.True(P4Env.Run(WebRequestTool.DownloadFile(server.url + "/missing.xml", b => data = b), 1000000));
                Assert.Null(data);
                Assert.True(env.Logged("DownloadFile Error"));
            }
        }

        [Fact]
        public void WithoutTheNativeLibraryTheWrappersDegradeAsTheyDo()
        {
            using (var env = new P4Env())
            {
                // Without the native library the message box logs "title\nmessage" and answers
                // ID_OK.
                Assert.Equal(OSMessageBox.ID_OK, OSMessageBox.GetInterface()("title", "message", OSMessageBox.ICON_Exclamation));
                Assert.True(env.Logged("title\nmessage"));
                Assert.Null(BinaryLoader.GetInterface()("file", "key"));
                // Unzip reports -1 in its first slot and zeros in the others.
                Assert.Equal(new long[] { -1, 0, 0, 0 }, UnzipHelper.Unzip("a.zip", env.pdp, new[] { "assets" }, new string[0]));
                string a = "in", b = "out";
                int size = 0;
                IntPtr ctx = IntPtr.Zero;
                // The asset bundle hook answers -1000 instead of calling into native code.
                Assert.Equal(-1000, AssetBundleUtil.GetInterface()(ref a, ref b, ref size, ref ctx));
                // This native entry has no managed fallback, so calling it throws
                // DllNotFoundException.
                Assert.Throws<DllNotFoundException>(() => ((Func<string, string>)NativeCommon.GetInterfaces()[4])("file"));

                // the file calls 003's NativeAPI and 006's Glue take: they fall back to System.IO
                object[] io = IOUtil.GetInterfaces();
                // Entries in the interface array are picked by position and cast to their delegate
                // shape.
                var read = io[5] as Func<string, byte[], int, int, int>;
                Assert.NotNull(read);
                string path = Path.Combine(env.pdp, "f.bin");
                File.WriteAllBytes(path, new byte[] { 1, 2, 3, 4, 5, 6 });
                var buffer = new byte[3];
                // Reads 3 bytes starting at offset 2 of {1..6}, so the buffer gets 3, 4, 5 and the
                // call returns 3.
                Assert.Equal(3, read(path, buffer, 3, 2));
                Assert.Equal(new byte[] { 3, 4, 5 }, buffer);
                // Entry 2 returns the file length, 6 bytes here.
                Assert.Equal(6, ((Func<string, int>)io[2])(path));
                Assert.True(((Func<string, string, bool>)io[6])(path, path + ".2"));
                Assert.False(((Func<string, bool>)io[0])(path));
                // Free space on the persistent folder's disk must be positive.
                Assert.True(((Func<string, long>)DiskSpaceRequireHandler.GetInterfaces()[0])(env.pdp) > 0);
            }
        }

        [Fact]
        public void TheSoftIdIsKeptInItsFile()
        {
            using (var env = new P4Env())
            {
                string file = Path.Combine(env.pdp, "soft-id-v2.data");
                // The file holds the id followed by a newline, and Init keeps only the text of the
                // first line.
                File.WriteAllText(file, "2024010203040506123\n");
                SoftID.Init();
                Assert.Equal("2024010203040506123", SoftID.id);

                File.Delete(file);
                SoftID.Init();
                // When the file is missing, Init makes a new 19-digit id and writes it as the
                // file's first line.
                Assert.Matches("^[0-9]{19}$", SoftID.id);
                Assert.Equal(SoftID.id, File.ReadAllLines(file)[0]);
            }
        }

        [Fact]
        public void LanguagesRegionsAndChannelNames()
        {
            Assert.Equal(Language.zh_TW, LanguageConfig.GetSupportDefaultLan(DistributionRegion.Taiwan));
            Assert.Equal(Language.zh, LanguageConfig.GetSupportDefaultLan(DistributionRegion.Brand));
            string[] regions = LanguageConfig.GetDistributionEnums();
            // The region names are indexed by enum value, so casting a region to int finds its
            // name.
            Assert.Equal(11, regions.Length);
            Assert.Equal("HongKong", regions[(int)DistributionRegion.HongKong]);
            Assert.Equal("ca", LanguageConfig.GetLanguageEnums()[12]);

            Assert.Equal("pc_360", ChanelDifine.GetPlatformNameByType(PlatformType.PC_360));
            // The int overload takes a raw number, and Naked maps to a shared name.
            Assert.Equal("pc_or_naked", ChanelDifine.GetPlatformNameByType((int)PlatformType.Naked));
            // A number with no channel falls back to its decimal text.
            Assert.Equal("999", ChanelDifine.GetPlatformNameByType(999));
        }
    }
}
