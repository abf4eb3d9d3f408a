using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security;
using BaseMono.Xml;
using Selrifen.Update.Manager;

namespace Selrifen.Update.Flow
{
    /// <summary>
    /// In-app resources: when the store is not the app's own folder, a store that has no version
    /// file, or one older than the app's, takes the app's LocalVersion.xml (a fresh install or a
    /// new app: the app's resources are the current ones).
    /// </summary>
    public class Flow1TransResource : UpdateFlow
    {
        public Flow1TransResource() : base(FlowType.Flow1TransResource) { }

        public override IEnumerator Run(UpdateManager m)
        {
            if (string.Equals(Path.GetFullPath(m.localXmlPath), Path.GetFullPath(m.inAppLocalXmlPath), StringComparison.Ordinal))
                yield break;
            string stored = null;
            if (File.Exists(m.localXmlPath))
                stored = UpdateManager.ChildText(UpdateManager.LoadXml(m.localXmlPath), "local_app_version");
            if (stored != null && UpdateManager.CompareVersion(stored, m.inAppAppVersion) >= 0)
                yield break;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(m.localXmlPath));
                File.Copy(m.inAppLocalXmlPath, m.localXmlPath, true);
                m.isTransRes = true;
                m.Log("in-app resources {0} ({1}) taken into the store", m.inAppAppVersion, m.inAppResVersion);
            }
            catch (Exception e)
            {
                m.LogError("trans resource failed: " + e.Message);
                m.Fail(UpdateManager.RET_FAIL_TRANS_FAIL);
            }
        }
    }

    /// <summary>
    /// The store's LocalVersion.xml: versions, the remote xml's CDN and the base resources already
    /// released. With downloads off, the update ends here.
    /// </summary>
    public class Flow2LocalXml : UpdateFlow
    {
        public Flow2LocalXml() : base(FlowType.Flow2LocalXml) { }

        public override IEnumerator Run(UpdateManager m)
        {
            if (!File.Exists(m.localXmlPath))
            {
                m.Fail(UpdateManager.RET_FAIL_LOCAL_XML_NOT_EXIST);
                yield break;
            }
            SecurityElement root = UpdateManager.LoadXml(m.localXmlPath);
            string app = UpdateManager.ChildText(root, "local_app_version");
            string res = UpdateManager.ChildText(root, "local_patch_res_version");
            if (string.IsNullOrEmpty(app) || string.IsNullOrEmpty(res))
            {
                m.Fail(UpdateManager.RET_FAIL_PARSE_LOCAL_XML_FILE);
                yield break;
            }
            m.localXml = root;
            m.localAppVersion = app;
            m.localResVersion = res;
            m.remoteXmlCdn = UpdateManager.ChildText(root, "remoteXmlCdn");
            m.localBaseResMd5 = UpdateManager.ChildText(root, "base_res_md5");
            if (m.onlyUseTransRes)
            {
                m.Skip(UpdateManager.RET_SKIP_BY_FORCE_TRANS_RESOURCE);
            }
        }
    }

    /// <summary>
    /// RemoteVersion.xml from the CDN named in LocalVersion.xml, else from each backup CDN in turn.
    /// </summary>
    public class Flow3RemoteXml : UpdateFlow
    {
        public Flow3RemoteXml() : base(FlowType.Flow3RemoteXml) { }

        public override IEnumerator Run(UpdateManager m)
        {
            string[] cdns = FileDownload.Urls("", new[] { m.remoteXmlCdn }, m.remoteXmlBackupCdn);
            if (cdns.Length == 0)
            {
                m.Fail(UpdateManager.RET_FAIL_RES_XML_PATH_ERROR);
                yield break;
            }
            var d = new FileDownload(FileDownload.Urls(UpdateManager.RemoteXmlName, new[] { m.remoteXmlCdn }, m.remoteXmlBackupCdn), null, null);
            while (!d.Tick())
            {
                m.SetProgress(d.url, 0, 0, true);
                yield return null;
            }
            if (d.error != FileDownload.Error.None)
            {
                m.Fail(UpdateManager.RET_FAIL_DOWNLOAD_RES_XML);
                yield break;
            }
            // the CDN that answered also serves the assets unless the remote xml names another
            if (!m.ReadRemoteXml(d.bytes, cdns[Array.IndexOf(d.urls, d.url)].TrimEnd('/')))
            {
                m.Fail(UpdateManager.RET_FAIL_PARSE_RES_XML_FILE);
            }
        }
    }

    /// <summary>
    /// A newer app: its package is fetched into the store's Client folder and the update ends
    /// there (the new app is installed from it).
    /// </summary>
    public class Flow4DownloadClient : UpdateFlow
    {
        public Flow4DownloadClient() : base(FlowType.Flow4DownloadClient) { }

        public override bool Needed(UpdateManager m)
        {
            return UpdateManager.CompareVersion(m.remoteAppVersion, m.localAppVersion) > 0;
        }

        public override IEnumerator Run(UpdateManager m)
        {
            if (m.NoticeDownload(m.clientSize, true))
                while (m.waitingResume) yield return null;
            bool ok = false;
            if (!string.IsNullOrEmpty(m.clientUrl))
            {
                string dest = Path.Combine(m.storeDir, "Client", Path.GetFileName(new Uri(m.clientUrl).AbsolutePath));
                var d = new FileDownload(new[] { m.clientUrl }, dest, m.clientMd5);
                while (!d.Tick())
                {
                    m.SetProgress(d.url, m.clientSize, 0, true);
                    yield return null;
                }
                ok = d.error == FileDownload.Error.None;
                if (ok) m.clientPackage = dest;
            }
            if (m.clientDownFunc != null) m.clientDownFunc(ok, false);
            if (ok) m.Skip(UpdateManager.RET_SKIP_BY_DOWNLOAD_APP);
            else m.Fail(UpdateManager.RET_FAIL);
        }
    }

    /// <summary>
    /// The base resources zip named by the remote xml, when the store has not released that one
    /// yet.
    /// </summary>
    public class Flow5DownloadBaseRes : UpdateFlow
    {
        public Flow5DownloadBaseRes() : base(FlowType.Flow5DownloadBaseRes) { }

        public override bool Needed(UpdateManager m)
        {
            return m.BaseResNeeded();
        }

        public override IEnumerator Run(UpdateManager m)
        {
            if (!m.HasFreeSpace(m.baseResSize))
            {
                m.Fail(UpdateManager.RET_FREEDISKSPACE_NO_ENOUGH);
                yield break;
            }
            if (m.NoticeDownload(m.baseResSize, false))
                while (m.waitingResume) yield return null;
            var d = new FileDownload(FileDownload.Urls(m.baseRes, m.assetsCdn), m.BaseResZipPath, m.baseResMd5);
            while (!d.Tick())
            {
                m.SetProgress(d.url, m.baseResSize, 0, true);
                yield return null;
            }
            m.SetProgress(m.baseRes, m.baseResSize, d.received, true);
            if (d.error != FileDownload.Error.None)
                m.Fail(UpdateManager.DownloadRet(d.error));
        }
    }

    /// <summary>
    /// Unpacks the base zip into the store: the entries under "assets/", but not "assets/bin/",
    /// with "assets/" taken off their paths.
    /// </summary>
    public class Flow6ReleaseBaseRes : UpdateFlow
    {
        public Flow6ReleaseBaseRes() : base(FlowType.Flow6ReleaseBaseRes) { }

        public override bool Needed(UpdateManager m)
        {
            return m.BaseResNeeded();
        }

        public override IEnumerator Run(UpdateManager m)
        {
            int ret = 0;
            try
            {
                using (ZipArchive zip = ZipFile.OpenRead(m.BaseResZipPath))
                {
                    var entries = new List<ZipArchiveEntry>();
                    long total = 0;
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (!e.FullName.StartsWith("assets/", StringComparison.Ordinal) || e.FullName.StartsWith("assets/bin/", StringComparison.Ordinal) || e.FullName.EndsWith("/"))
                            continue;
                        entries.Add(e);
                        total += e.Length;
                    }
                    if (!m.HasFreeSpace(total))
                    {
                        ret = UpdateManager.RET_FREEDISKSPACE_NO_ENOUGH;
                    }
                    else
                    {
                        long done = 0;
                        string root = Path.GetFullPath(m.storeRoot) + Path.DirectorySeparatorChar;
                        foreach (ZipArchiveEntry e in entries)
                        {
                            string dest = Path.GetFullPath(Path.Combine(root, e.FullName.Substring("assets/".Length)));
                            if (!dest.StartsWith(root, StringComparison.Ordinal))
                                throw new IOException("entry outside the store: " + e.FullName);
                            Directory.CreateDirectory(Path.GetDirectoryName(dest));
                            e.ExtractToFile(dest, true);
                            done += e.Length;
                            m.SetProgress(e.FullName, total, done, false);
                        }
                    }
                }
                if (ret == 0)
                {
                    File.Delete(m.BaseResZipPath);
                    m.localBaseResMd5 = m.baseResMd5;
                }
            }
            catch (Exception e)
            {
                m.LogError("release base resources failed: " + e.Message);
                ret = UpdateManager.RET_FAIL_UNZIP_RES_FILE;
            }
            if (ret != 0) m.Fail(ret);
            yield break;
        }
    }

    /// <summary>
    /// The map file named by the remote xml, unless the store already holds that one.
    /// </summary>
    public class Flow7DownloadMapFile : UpdateFlow
    {
        public Flow7DownloadMapFile() : base(FlowType.Flow7DownloadMapFile) { }

        public override bool Needed(UpdateManager m)
        {
            return !string.IsNullOrEmpty(m.mapFile);
        }

        public override IEnumerator Run(UpdateManager m)
        {
            if (File.Exists(m.MapFilePath) && FileDownload.Md5File(m.MapFilePath) == m.mapMd5)
                yield break;
            var d = new FileDownload(FileDownload.Urls(m.mapFile, m.assetsCdn), m.MapFilePath, null);
            while (!d.Tick())
            {
                m.SetProgress(d.url, 0, 0, true);
                yield return null;
            }
            if (d.error != FileDownload.Error.None)
                m.Fail(UpdateManager.RET_FAIL_DOWNLOAD_MAP_FILE);
        }
    }

    /// <summary>
    /// Checks the stored map file against the MD5 the remote xml gives, and reads it.
    /// </summary>
    public class Flow7ExDownloadMapFile : UpdateFlow
    {
        public Flow7ExDownloadMapFile() : base(FlowType.Flow7ExDownloadMapFile) { }

        public override bool Needed(UpdateManager m)
        {
            return !string.IsNullOrEmpty(m.mapFile);
        }

        public override IEnumerator Run(UpdateManager m)
        {
            if (!string.IsNullOrEmpty(m.mapMd5) && FileDownload.Md5File(m.MapFilePath) != m.mapMd5)
            {
                File.Delete(m.MapFilePath);
                m.Fail(UpdateManager.RET_FAIL_MAP_MD5_ERROR);
                yield break;
            }
            FileMap map = FileMap.Parse(File.ReadAllText(m.MapFilePath));
            if (map == null)
            {
                m.Fail(UpdateManager.RET_FAIL_PARSE_MAP_FILE);
                yield break;
            }
            m.map = map;
        }
    }

    /// <summary>
    /// Sorts the map's resources: the app's own copy is current (its MD5 from the app's bundle
    /// list equals the map's), a copy stands in the store (checked next), the app's copy is out of
    /// date (fetched before the game starts), or there is none (fetched in the background or when
    /// asked for).
    /// </summary>
    public class Flow8CheckResource : UpdateFlow
    {
        public Flow8CheckResource() : base(FlowType.Flow8CheckResource) { }

        public override bool Needed(UpdateManager m)
        {
            return m.map != null;
        }

        public override IEnumerator Run(UpdateManager m)
        {
            var inApp = new Dictionary<string, string>();
            foreach (ResEntry e in m.map.entries)
            {
                string appMd5 = m.inAppBundleMd5 != null ? m.inAppBundleMd5(e.id) : null;
                if (!string.IsNullOrEmpty(appMd5) && string.Equals(appMd5, e.md5, StringComparison.OrdinalIgnoreCase))
                {
                    e.state = ResEntry.InApp;
                    inApp[e.id] = e.md5;
                }
                else
                {
                    e.state = ResEntry.Missing;
                    e.launch = !File.Exists(m.StoredPath(e)) && !string.IsNullOrEmpty(appMd5);
                }
            }
            m.inAppBundlesMd5 = inApp;
            yield break;
        }
    }

    /// <summary>
    /// Checks the MD5 of every stored copy; a wrong one is deleted and fetched again by the repair.
    /// </summary>
    public class Flow8ExCheckResource : UpdateFlow
    {
        public Flow8ExCheckResource() : base(FlowType.Flow8ExCheckResource) { }

        public override bool Needed(UpdateManager m)
        {
            return m.map != null;
        }

        public override IEnumerator Run(UpdateManager m)
        {
            var stored = m.map.entries.FindAll(e => e.state == ResEntry.Missing && File.Exists(m.StoredPath(e)));
            long total = 0, done = 0;
            foreach (ResEntry e in stored) total += e.size;
            for (int i = 0; i < stored.Count; i++)
            {
                ResEntry e = stored[i];
                string path = m.StoredPath(e);
                if (FileDownload.Md5File(path) == e.md5)
                {
                    e.state = ResEntry.Stored;
                }
                else
                {
                    m.Log("stored {0} does not match the map: repaired", e.path);
                    File.Delete(path);
                    e.launch = true;
                }
                done += e.size;
                m.SetProgress(e.path, total, done, false);
                if (i % 16 == 15) yield return null;
            }
        }
    }

    /// <summary>
    /// Fetches what must be current before the game starts: out-of-date app resources and stored
    /// copies that failed their check. Each file is MD5-checked against the map.
    /// </summary>
    public class Flow9RepairResource : UpdateFlow
    {
        public Flow9RepairResource() : base(FlowType.Flow9RepairResource) { }

        public override bool Needed(UpdateManager m)
        {
            return m.map != null && m.map.entries.Exists(e => e.launch && !e.available);
        }

        public override IEnumerator Run(UpdateManager m)
        {
            var list = m.map.entries.FindAll(e => e.launch && !e.available);
            long total = 0, done = 0;
            foreach (ResEntry e in list) total += e.size;
            if (!m.HasFreeSpace(total))
            {
                m.Fail(UpdateManager.RET_FREEDISKSPACE_NO_ENOUGH);
                yield break;
            }
            if (m.NoticeDownload(total, false))
                while (m.waitingResume) yield return null;
            foreach (ResEntry e in list)
            {
                var d = new FileDownload(FileDownload.Urls(e.path, m.assetsCdn), m.StoredPath(e), e.md5);
                while (!d.Tick())
                {
                    m.SetProgress(e.path, total, done, true);
                    yield return null;
                }
                if (d.error != FileDownload.Error.None)
                {
                    e.state = ResEntry.Failed;
                    m.LogError(string.Format("repair {0} failed: {1} {2}", e.path, d.error, d.message));
                    m.Fail(d.error == FileDownload.Error.Md5 ? UpdateManager.RET_FAIL_REPAIR_RES : UpdateManager.DownloadRet(d.error));
                    yield break;
                }
                e.state = ResEntry.Stored;
                done += e.size;
                m.AddDownloaded(d.received);
                m.SetProgress(e.path, total, done, true);
            }
        }
    }

    /// <summary>
    /// Records the new resource version (and the released base zip) in the store's
    /// LocalVersion.xml.
    /// </summary>
    public class FlowFinish : UpdateFlow
    {
        public FlowFinish() : base(FlowType.FlowFinish) { }

        public override IEnumerator Run(UpdateManager m)
        {
            if (!m.SaveLocalXml())
                m.Fail(UpdateManager.RET_FAIL_SAVE_LOCAL_XML_FILE);
            yield break;
        }
    }
}
