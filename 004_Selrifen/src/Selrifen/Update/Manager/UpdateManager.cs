using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;
using BaseMono.Xml;
using Selrifen.Update.Flow;

namespace Selrifen.Update.Manager
{
    /// <summary>
    /// Runs the update flows (Flow1TransResource ... FlowFinish) one after another, stepped by
    /// Update on the main thread, and afterwards fetches resources in the background, for a scene
    /// or one at a time. Its settings come from UIUpdateForm (Initialize and the setters); it ends
    /// by calling the finish callback with one of the RET_* codes.
    /// Files: the store's LocalVersion.xml (versions, the remote xml's CDN), RemoteVersion.xml on
    /// the CDN, the map file it names, and the resources, stored under storeDir/Download by their
    /// map path.
    /// </summary>
    public partial class UpdateManager : Selrifen.Update.Singleton.Singleton<UpdateManager>
    {
        #region result codes (the values UIUpdateForm reads)
        public const int RET_FREEDISKSPACE_NO_ENOUGH = -19;
        public const int RET_FAIL_REPAIR_RES = -18;
        public const int RET_SKIP_BY_ABORT = -17;
        public const int RET_FAIL_TRANS_FAIL = -16;
        public const int RET_FAIL_EXCEPTION_DOWNLOAD = -15;
        public const int RET_FAIL_PARSE_RES_XML_FILE = -14;
        public const int RET_FAIL_SAVE_LOCAL_XML_FILE = -13;
        public const int RET_FAIL_PARSE_LOCAL_XML_FILE = -12;
        public const int RET_FAIL_UNZIP_RES_FILE = -11;
        public const int RET_FAIL_PARSE_MAP_FILE = -10;
        public const int RET_FAIL_RES_FILE_MD5_ERROR = -9;
        public const int RET_FAIL_RES_FILE_NOT_EXIST = -8;
        public const int RET_FAIL_LOCAL_XML_NOT_EXIST = -7;
        public const int RET_FAIL_MAP_MD5_ERROR = -6;
        public const int RET_FAIL_DOWNLOAD_MAP_FILE = -5;
        public const int RET_FAIL_RES_XML_PATH_ERROR = -4;
        public const int RET_FAIL_DOWNLOAD_RES_XML = -3;
        public const int RET_FAIL_DOWNLOAD_LOCAL_XML = -2;
        public const int RET_FAIL = -1;
        public const int RET_INIT = 0;
        public const int RET_SUCCESS = 1;
        public const int RET_SKIP_BY_CANCEL = 2;
        public const int RET_SKIP_BY_DOWNLOAD_APP = 3;
        public const int RET_SKIP_BY_FORCE_TRANS_RESOURCE = 4;
        #endregion

        public const string RemoteXmlName = "RemoteVersion.xml";
        public const string StoreFolder = "Download";

        #region settings
        internal string localXmlPath;
        internal string inAppLocalXmlPath;
        internal string extAssetsRoot;
        internal string storeDir;
        internal int platformType;
        internal int coreCount;
        internal bool onlyUseTransRes;

        Action<string> m_log;
        Action<string> m_logError;
        Action<string> m_writeLog;

        internal bool downloaderMark;
        internal string deviceId;
        internal int subChanelId;
        internal string platformName;
        internal string inAppAppVersion = "";
        internal string inAppResVersion = "";
        internal string[] remoteXmlBackupCdn;
        internal string[] assetsBackupCdn;
        internal Action<int> noticeDiskSpace;
        internal Action<bool, bool> clientDownFunc;
        internal Action<long, bool> downloadNotice;
        internal Action<object> onFlowBegin;
        internal Func<string, string> inAppBundleMd5;
        internal Action<bool, int> finishCallback;
        #endregion

        #region what the flows found
        internal SecurityElement localXml;
        internal string localAppVersion = "";
        internal string localResVersion = "";
        internal string remoteXmlCdn;
        internal string localBaseResMd5;
        internal bool isTransRes;

        internal string remoteAppVersion = "";
        internal string remoteResVersion = "";
        internal string clientUrl;
        internal string clientMd5;
        internal long clientSize;
        internal string clientPackage;
        internal string baseRes;
        internal string baseResMd5;
        internal long baseResSize;
        internal string mapFile;
        internal string mapMd5;
        internal string[] assetsCdn = new string[0];

        internal FileMap map;
        internal Dictionary<string, string> inAppBundlesMd5;
        #endregion

        #region flow state
        readonly List<UpdateFlow> m_flows = new List<UpdateFlow>
        {
            new Flow1TransResource(), new Flow2LocalXml(), new Flow3RemoteXml(), new Flow4DownloadClient(),
            new Flow5DownloadBaseRes(), new Flow6ReleaseBaseRes(), new Flow7DownloadMapFile(), new Flow7ExDownloadMapFile(),
            new Flow8CheckResource(), new Flow8ExCheckResource(), new Flow9RepairResource(), new FlowFinish(),
        };
        int m_flowIndex = -1;
        UpdateFlow m_current;
        IEnumerator m_run;
        bool m_running;
        bool m_finished;
        int m_failCode;
        int m_skipCode;
        internal bool waitingResume;

        string m_progressPath = "";
        long m_progressTotal;
        long m_progressNow;
        bool m_progressDownload;

        int m_preloadTotal;
        int m_preloadedCount;
        #endregion

        #region setup
        /// <summary>
        /// useCUncompress asks for the native unzip; the base zip is always unpacked in managed code.
        /// </summary>
        public void Initialize(string localXmlPath, string inAppLocalXmlPath, string extAssetsRoot, string storeDir, int platformType, int coreCount, bool onlyUseTransRes, bool useCUncompress)
        {
            AbortFlows();
            this.localXmlPath = localXmlPath;
            this.inAppLocalXmlPath = inAppLocalXmlPath;
            this.extAssetsRoot = extAssetsRoot;
            this.storeDir = storeDir;
            this.platformType = platformType;
            this.coreCount = coreCount;
            this.onlyUseTransRes = onlyUseTransRes;
            ResetFound();
        }

        public void RegisterLog(Action<string> log, Action<string> logError, Action<string> writeLog)
        {
            m_log = log;
            m_logError = logError;
            m_writeLog = writeLog;
        }

        public void SetDownloaderMark(bool mark) { downloaderMark = mark; }
        public void SetImeiOrMacOrIdfa(string id) { deviceId = id; }
        public void Set_NoticeDiskSpaceCallBack(Action<int> callback) { noticeDiskSpace = callback; }
        public void SetSubChanelId(int id) { subChanelId = id; }
        public void SetDownloadNoticeFunc(Action<long, bool> notice) { downloadNotice = notice; }
        public void SetOnFlowBeginCallback(Action<object> callback) { onFlowBegin = callback; }
        public void SetInAppBundleMd5CallBack(Func<string, string> callback) { inAppBundleMd5 = callback; }
        public void SetFinishCallback(Action<bool, int> callback) { finishCallback = callback; }

        /// <summary>
        /// The versions the app was built with, and the folder that holds its own resources.
        /// </summary>
        public void SetTransData(string appVersion, string resVersion, string root)
        {
            inAppAppVersion = appVersion ?? "";
            inAppResVersion = resVersion ?? "";
            extAssetsRoot = root;
        }

        public void SetBackupCdn(string[] remoteXmlCdns, string[] assetsCdns)
        {
            remoteXmlBackupCdn = remoteXmlCdns;
            assetsBackupCdn = assetsCdns;
        }

        public void SetClientDownClientFunc(Action<bool, bool> callback, string platformName)
        {
            clientDownFunc = callback;
            this.platformName = platformName;
        }
        #endregion

        #region running
        public bool Running() { return m_running; }

        public void StartUpdate()
        {
            if (m_running) return;
            ResetFound();
            m_flowIndex = -1;
            m_current = null;
            m_run = null;
            m_failCode = 0;
            m_skipCode = 0;
            m_finished = false;
            waitingResume = false;
            m_running = true;
            WriteLog("update start: {0}", localXmlPath);
        }

        /// <summary>
        /// Runs the flows again from the first, with the same settings (a retry after a failure).
        /// </summary>
        public void Restart()
        {
            if (m_running) return;
            StartUpdate();
        }

        /// <summary>
        /// Stops the flows and the background downloads; nothing is called back.
        /// </summary>
        public void AbortFlows()
        {
            m_running = false;
            m_current = null;
            m_run = null;
            waitingResume = false;
            StopWorker();
        }

        public bool CurrentFlowIsEmtpy() { return m_current == null; }

        /// <summary>
        /// Lets the flow that waits after its download notice go on.
        /// </summary>
        public void CurrentFlowResume() { waitingResume = false; }

        public UIUpdateForm.FlowEnumCopy GetCurFlowType()
        {
            return (UIUpdateForm.FlowEnumCopy)(int)(m_current != null ? m_current.type : FlowType.FlowFinish);
        }

        /// <summary>
        /// Steps the current flow once, and hands the finished background downloads to their
        /// callbacks.
        /// </summary>
        public void Update()
        {
            RunMainThreadCallbacks();
            if (!m_running || waitingResume) return;
            if (m_current == null && !NextFlow()) return;

            bool more;
            try
            {
                more = m_run.MoveNext();
            }
            catch (Exception e)
            {
                LogError(m_current + " failed: " + e);
                m_failCode = RET_FAIL;
                more = false;
            }
            if (more) return;

            if (m_failCode != 0) Finish(false, m_failCode);
            else if (m_skipCode != 0) Finish(true, m_skipCode);
            else if (m_current.type == FlowType.FlowFinish) Finish(true, RET_SUCCESS);
            else
            {
                m_current = null;
                m_run = null;
            }
        }

        bool NextFlow()
        {
            while (++m_flowIndex < m_flows.Count)
            {
                UpdateFlow flow = m_flows[m_flowIndex];
                if (!flow.Needed(this)) continue;
                m_current = flow;
                m_run = flow.Run(this);
                // the store has reached the remote version: GetVersionInfo answers it from the last flow's begin
                if (flow.type == FlowType.FlowFinish && !string.IsNullOrEmpty(remoteResVersion)) localResVersion = remoteResVersion;
                SetProgress("", 0, 0, false);
                Log("flow begin: {0}", flow);
                if (onFlowBegin != null) onFlowBegin(flow);
                return true;
            }
            Finish(true, RET_SUCCESS);
            return false;
        }

        void Finish(bool result, int ret)
        {
            WriteLog("update end: {0} {1}", result, ret);
            m_running = false;
            m_finished = result;
            m_current = null;
            m_run = null;
            if (finishCallback != null) finishCallback(result, ret);
        }

        void ResetFound()
        {
            localXml = null;
            localAppVersion = localResVersion = "";
            remoteXmlCdn = localBaseResMd5 = null;
            isTransRes = false;
            remoteAppVersion = remoteResVersion = "";
            clientUrl = clientMd5 = clientPackage = baseRes = baseResMd5 = mapFile = mapMd5 = null;
            clientSize = baseResSize = 0;
            assetsCdn = new string[0];
            map = null;
            inAppBundlesMd5 = null;
            ResetDownloads();
        }
        #endregion

        #region for the flows
        internal string storeRoot { get { return Path.Combine(storeDir, StoreFolder); } }
        internal string MapFilePath { get { return Path.Combine(storeDir, mapFile); } }
        internal string BaseResZipPath { get { return Path.Combine(storeDir, Path.GetFileName(baseRes)); } }
        internal string StoredPath(ResEntry e) { return Path.Combine(storeRoot, e.path); }

        internal void Fail(int code) { m_failCode = code; }
        internal void Skip(int code) { m_skipCode = code; }

        internal void SetProgress(string path, long total, long now, bool useDownload)
        {
            m_progressPath = path ?? "";
            m_progressTotal = total;
            m_progressNow = now;
            m_progressDownload = useDownload;
        }

        /// <summary>
        /// Tells the UI the size about to be fetched; true when the flow must then wait for
        /// CurrentFlowResume (which the UI may already have called from inside the notice).
        /// </summary>
        internal bool NoticeDownload(long size, bool isClient)
        {
            if (downloadNotice == null) return false;
            waitingResume = true;
            downloadNotice(size, isClient);
            return true;
        }

        /// <summary>
        /// False, after telling the UI how many MB are missing, when the store's disk has less
        /// free room than size bytes (an unknown free size counts as enough).
        /// </summary>
        internal bool HasFreeSpace(long size)
        {
            long free = -1;
            try
            {
                var f = IxriNix.NativeCore.DiskSpaceRequireHandler.GetInterfaces()[0] as Func<string, long>;
                if (f != null) free = f(storeDir);
            }
            catch (Exception e)
            {
                LogError("free space unknown: " + e.Message);
            }
            if (free < 0 || free >= size) return true;
            if (noticeDiskSpace != null) noticeDiskSpace((int)((size - free + 1048575) / 1048576));
            return false;
        }

        internal bool BaseResNeeded()
        {
            return !string.IsNullOrEmpty(baseRes) && !string.Equals(baseResMd5 ?? "", localBaseResMd5 ?? "", StringComparison.OrdinalIgnoreCase);
        }

        internal static int DownloadRet(FileDownload.Error error)
        {
            switch (error)
            {
                case FileDownload.Error.Md5: return RET_FAIL_RES_FILE_MD5_ERROR;
                case FileDownload.Error.NotFound: return RET_FAIL_RES_FILE_NOT_EXIST;
                default: return RET_FAIL_EXCEPTION_DOWNLOAD;
            }
        }

        /// <summary>
        /// RemoteVersion.xml: app_version and res_version (required); client_url, client_md5,
        /// client_size (the newer app's package); base_res, base_res_md5, base_res_size (a zip of
        /// base resources); map_file, map_md5 (the map file); assets_cdn (where the files lie, else
        /// the CDN that gave this file). Files on the assets CDN are also looked for on the backup
        /// CDNs of LocalVersion.xml.
        /// </summary>
        internal bool ReadRemoteXml(byte[] bytes, string fromCdn)
        {
            SecurityParser sp = MonoXmlUtils.LoadXmlFromContent(System.Text.Encoding.UTF8.GetString(bytes));
            SecurityElement root = sp != null ? sp.ToXml() : null;
            string app = ChildText(root, "app_version");
            string res = ChildText(root, "res_version");
            if (string.IsNullOrEmpty(app) || string.IsNullOrEmpty(res)) return false;
            remoteAppVersion = app;
            remoteResVersion = res;
            clientUrl = ChildText(root, "client_url");
            clientMd5 = ChildText(root, "client_md5");
            clientSize = ChildLong(root, "client_size");
            baseRes = ChildText(root, "base_res");
            baseResMd5 = ChildText(root, "base_res_md5");
            baseResSize = ChildLong(root, "base_res_size");
            mapFile = ChildText(root, "map_file");
            mapMd5 = ChildText(root, "map_md5");
            if (mapMd5 != null) mapMd5 = mapMd5.ToLowerInvariant();
            string cdn = ChildText(root, "assets_cdn");
            assetsCdn = FileDownload.Urls("", new[] { string.IsNullOrEmpty(cdn) ? fromCdn : cdn }, assetsBackupCdn);
            return true;
        }

        /// <summary>
        /// Writes the versions now in the store into its LocalVersion.xml.
        /// </summary>
        internal bool SaveLocalXml()
        {
            if (localXml == null) return false;
            SetChild(localXml, "local_patch_res_version", localResVersion);
            if (!string.IsNullOrEmpty(localBaseResMd5)) SetChild(localXml, "base_res_md5", localBaseResMd5);
            try
            {
                MonoXmlUtils.SaveXml(localXmlPath, localXml);
                return true;
            }
            catch (Exception e)
            {
                LogError("save " + localXmlPath + " failed: " + e.Message);
                return false;
            }
        }

        internal static SecurityElement LoadXml(string path)
        {
            SecurityParser sp = MonoXmlUtils.LoadXml(path);
            return sp != null ? sp.ToXml() : null;
        }

        internal static string ChildText(SecurityElement root, string tag)
        {
            SecurityElement e = root != null ? root.SearchForChildByTag(tag) : null;
            return e != null && e.Text != null ? e.Text.Trim() : null;
        }

        static long ChildLong(SecurityElement root, string tag)
        {
            long v;
            return long.TryParse(ChildText(root, tag), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
        }

        static void SetChild(SecurityElement root, string tag, string text)
        {
            SecurityElement e = root.SearchForChildByTag(tag);
            if (e == null) root.AddChild(new SecurityElement(tag, SecurityElement.Escape(text)));
            else e.Text = SecurityElement.Escape(text);
        }

        /// <summary>
        /// Compares dotted versions part by part, numerically where both parts are numbers
        /// ("1.10" is after "1.9"); a missing part counts as 0.
        /// </summary>
        internal static int CompareVersion(string a, string b)
        {
            string[] pa = (a ?? "").Split('.');
            string[] pb = (b ?? "").Split('.');
            for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
            {
                string x = i < pa.Length ? pa[i].Trim() : "0";
                string y = i < pb.Length ? pb[i].Trim() : "0";
                long nx, ny;
                int c = long.TryParse(x, out nx) && long.TryParse(y, out ny) ? nx.CompareTo(ny) : string.CompareOrdinal(x, y);
                if (c != 0) return c;
            }
            return 0;
        }

        internal void Log(string format, params object[] args)
        {
            if (m_log != null) m_log("[Update] " + string.Format(format, args));
        }

        internal void LogError(string msg)
        {
            if (m_logError != null) m_logError("[Update] " + msg);
        }

        // the start and the end of a run also go to the log file
        void WriteLog(string format, params object[] args)
        {
            if (m_writeLog != null) m_writeLog("[Update] " + string.Format(format, args));
        }
        #endregion

        #region queries
        /// <summary>
        /// The current flow's download or check: the file it works on, total and done bytes, and
        /// whether it is downloading.
        /// </summary>
        public void GetDownloadInfo(ref string path, ref long totalSize, ref long nowSize, ref bool useDownload)
        {
            path = m_progressPath;
            totalSize = m_progressTotal;
            nowSize = m_progressNow;
            useDownload = m_progressDownload;
        }

        /// <summary>
        /// The versions in the store (empty until the local xml is read).
        /// </summary>
        public void GetVersionInfo(out string appVersion, out string resVersion)
        {
            appVersion = localAppVersion;
            resVersion = localResVersion;
        }

        public string GetRemoteAppVersion() { return remoteAppVersion; }
        public string GetRemoteResVersion() { return remoteResVersion; }

        /// <summary>
        /// True when this run took the app's own resources into the store.
        /// </summary>
        public bool IsTransRes() { return isTransRes; }

        /// <summary>
        /// Bundle id -> MD5 of the app's own bundles that are still current; null until the map
        /// file was checked (downloads off, or no map).
        /// </summary>
        public Dictionary<string, string> GetMd5InAppBundles() { return inAppBundlesMd5; }

        /// <summary>
        /// Reserved for what the update hands the game beyond the MD5 table; nothing yet.
        /// </summary>
        public object[] GetReservedInfo() { return new object[0]; }
        #endregion

        #region preload progress (after the update, while the game preloads)
        /// <summary>
        /// True after a successful update until the preloaded count reaches the total.
        /// </summary>
        public bool ShowPreloadPregress()
        {
            return m_finished && (m_preloadTotal == 0 || m_preloadedCount < m_preloadTotal);
        }

        public void SetPreloadTotal(int total) { m_preloadTotal = total; }
        public int GetPreloadTotal() { return m_preloadTotal; }
        public void SetPreloadedCount(int count) { m_preloadedCount = count; }
        public int GetPreloadedCount() { return m_preloadedCount; }
        #endregion
    }
}
