using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Program.Tests
{
    /// <summary>
    /// A private Assets folder for 004's tests: the repo's Resources (views, textures) and a
    /// StreamingAssets folder that a test fills; the engine points at it while alive. Also collects
    /// the log.
    /// </summary>
    sealed class P4Env : IDisposable
    {
        public readonly string root;
        public readonly string assets;
        public readonly string sa;
        public readonly string pdp;
        public readonly List<string> log = new List<string>();
        readonly string m_oldData;
        readonly string m_oldPdp;

        public const string LanguageXml = "Localize/China/zh/SelrifenUpdate/UpdateLanguage.xml";

        public P4Env(bool shippedStreamingAssets = true)
        {
            EngineLoop.Reset();
            m_oldData = Application.dataPath;
            m_oldPdp = Application.persistentDataPath;
            string repoAssets = RepoAssets();
            root = Path.Combine(Path.GetTempPath(), "p4-" + Guid.NewGuid().ToString("N"));
            assets = Path.Combine(root, "Assets");
            sa = Path.Combine(assets, "StreamingAssets");
            pdp = Path.Combine(root, "persistent");
            Copy(Path.Combine(repoAssets, "Resources"), Path.Combine(assets, "Resources"));
            Directory.CreateDirectory(sa);
            Directory.CreateDirectory(pdp);
            if (shippedStreamingAssets)
            {
                foreach (string f in new[] { "LocalVersion.xml", "Json/DefaultAssetBundleManifest.json", "Json/BundleInfo.json", "PrivacyPolicy/main.html", LanguageXml })
                    Write(f, File.ReadAllText(Path.Combine(repoAssets, "StreamingAssets", f)));
            }
            EngineLoop.Configure(assets, pdp);
            Application.logMessageReceived += OnLog;
        }

        // the repo's Assets folder, found from this source file (the tests may run from any output folder)
        static string RepoAssets()
        {
            string file = new System.Diagnostics.StackFrame(0, true).GetFileName();
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", "..", "Assets"));
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            lock (log) log.Add(condition);
        }

        public bool Logged(string part)
        {
            lock (log) return log.Exists(l => l.Contains(part));
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
        }

        /// <summary>
        /// Writes a file under StreamingAssets.
        /// </summary>
        public string Write(string relPath, string text)
        {
            string path = Path.Combine(sa, relPath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// The shipped LocalVersion.xml with some elements' text replaced.
        /// </summary>
        public void LocalVersion(params (string tag, string text)[] values)
        {
            string xml = File.ReadAllText(Path.Combine(sa, "LocalVersion.xml"));
            foreach (var v in values)
            {
                int a = xml.IndexOf("<" + v.tag + ">", StringComparison.Ordinal) + v.tag.Length + 2;
                int b = xml.IndexOf("</" + v.tag + ">", StringComparison.Ordinal);
                xml = xml.Substring(0, a) + v.text + xml.Substring(b);
            }
            Write("LocalVersion.xml", xml);
        }

        sealed class Runner : MonoBehaviour { }

        /// <summary>
        /// Runs an engine coroutine to its end (or the frame limit); false when it did not end.
        /// </summary>
        public static bool Run(IEnumerator routine, int maxFrames = 300)
        {
            var runner = new GameObject("p4-runner").AddComponent<Runner>();
            bool done = false;
            runner.StartCoroutine(Wrap(routine, () => done = true));
            EngineLoop.Run(maxFrames, () => done);
            return done;
        }

        /// <summary>
        /// Runs frames until `until` holds, giving loopback requests a moment of real time each frame.
        /// </summary>
        public static bool RunFrames(int maxFrames, Func<bool> until)
        {
            EngineLoop.Run(maxFrames, () =>
            {
                if (until()) return true;
                System.Threading.Thread.Sleep(2);
                return false;
            });
            return until();
        }

        static IEnumerator Wrap(IEnumerator routine, Action end)
        {
            yield return routine;
            end();
        }

        public void Dispose()
        {
            Selrifen.Update.Manager.UpdateManager.Instance.AbortFlows();
            Application.logMessageReceived -= OnLog;
            EngineLoop.Reset();
            EngineLoop.Configure(m_oldData, m_oldPdp);
            try
            {
                Directory.Delete(root, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
