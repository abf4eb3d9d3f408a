/*
 * Runs the launcher's update screen in Unity and connects it to the UpdateManager singleton. Awake
 * finds the UI widgets and sets the paths to LocalVersion.xml under streaming assets. Start
 * decides whether only bundled resources are used, then checks the network, then calls
 * StartUpdate. StartUpdate gives the manager paths, device and channel ids, backup CDN lists and
 * callbacks, then starts it. Each frame ticks UpdateSystem and redraws the progress bar from the
 * manager's download info while it runs. The flow-begin callback fills the version and step
 * labels, and FinishCallback either enters the game or shows an error box whose retry restarts the
 * update after a network check.
 */
using CalraBex;
using IxriNix.NativeCore;
using Selrifen.Update;
using Selrifen.Update.Manager;
using Selrifen.Update.Singleton;
using System;
using System.Diagnostics;
using UnityEngine;
using Raldania.Start;
using Launcher;

namespace Selrifen.Update
{
    /// <summary>
    /// MonoBehaviour placed on the launcher root. Its child hierarchy must contain every path that
    /// FindAllComponents looks up.
    /// </summary>
    public class UIUpdateForm : MonoBehaviour
    {
        /// <summary>
        /// When true, the update flow gets by with the resources bundled in the app. Start sets it
        /// before CheckNetWork reads it, and CheckNetWork then lets the flow run with no network at
        /// all.
        /// </summary>
        private bool _onlyUseTransRes = true;

        /// <summary>
        /// Platform codes passed to UpdateManager.Initialize through _pType. Code 0 makes
        /// StartUpdate use dataPath as the assets root and lets FinishCallback stop on an
        /// app-download skip.
        /// </summary>
        private const int AndroidPlatform = 0;
        private const int IOSPlatform = 1;
        /// <summary>
        /// Awake always assigns this code, so _pType is 2 whenever StartUpdate runs.
        /// </summary>
        private const int WindowsPlatform = 2;

        /// <summary>
        /// Result codes arrive as the ret argument of FinishCallback. Negative values are failures
        /// that GetErrorMsg turns into messages. This one also formats MustNeedDiskSpace into its
        /// text.
        /// </summary>
        private const int RET_FREEDISKSPACE_NO_ENOUGH = -19;

        //restype.xml中资源的md5md对应不上，then エラー
        private const int RET_FAIL_REPAIR_RES = -18;
        /// <summary>
        /// GetErrorMsg has no case for this code, so it gets the generic network_abnormal message.
        /// </summary>
        private const int RET_SKIP_BY_ABORT = -17;

        /// <summary>
        /// Shares the unzip failure message with RET_FAIL_UNZIP_RES_FILE in GetErrorMsg.
        /// </summary>
        private const int RET_FAIL_TRANS_FAIL = -16;

        //下载xml时发生异常
        private const int RET_FAIL_EXCEPTION_DOWNLOAD = -15;

        //解析远程资源服务器上的xml失败
        private const int RET_FAIL_PARSE_RES_XML_FILE = -14;
        //保存本地xml失败 目录不可写
        private const int RET_FAIL_SAVE_LOCAL_XML_FILE = -13;
        //解析本地资源xml文件失败
        private const int RET_FAIL_PARSE_LOCAL_XML_FILE = -12;
        //解压资源包错误
        private const int RET_FAIL_UNZIP_RES_FILE = -11;

        //解析map文件错误（文件存在，但无法被正确解析为FileMap）
        private const int RET_FAIL_PARSE_MAP_FILE = -10;
        //资源文件md5错误
        private const int RET_FAIL_RES_FILE_MD5_ERROR = -9;
        //资源文件不存在
        private const int RET_FAIL_RES_FILE_NOT_EXIST = -8;
        //下载localxml时文件不存在
        private const int RET_FAIL_LOCAL_XML_NOT_EXIST = -7;
        //map文件下载但md5对不上
        private const int RET_FAIL_MAP_MD5_ERROR = -6;
        //下载map文件失败
        private const int RET_FAIL_DOWNLOAD_MAP_FILE = -5;
        //获取远程资源xml路径失败
        private const int RET_FAIL_RES_XML_PATH_ERROR = -4;
        //下载远程资源xml失败
        private const int RET_FAIL_DOWNLOAD_RES_XML = -3;
        //从inapp下载localxml出错
        private const int RET_FAIL_DOWNLOAD_LOCAL_XML = -2;
        //更新失败
        private const int RET_FAIL = -1;
        //init result
        private const int RET_INIT = 0;

        //更新成功
        private const int RET_SUCCESS = 1;

        //用户主动取消
        private const int RET_SKIP_BY_CANCEL = 2;

        //app版本更新，跳过
        private const int RET_SKIP_BY_DOWNLOAD_APP = 3;

        //skip：verupdate by force trans res
        private const int RET_SKIP_BY_FORCE_TRANS_RESOURCE = 4;

        //skip: back download
        private const int RET_SKIP_BY_BACKDOWNLOAD = 5;

        //skip: disable downloader
        private const int RET_SKIP_BY_DISABLEDOWNLOAD = 5;

        //Launch界面update进度条
        static UIProgressBar _Progress;

        /// <summary>
        /// Hidden by FindAllComponents, while onFlowBeginCallback still writes the two version
        /// labels under it.
        /// </summary>
        private GameObject _VersionRootObj;
        /// <summary>
        /// Shown with the localized not-WiFi notice on 4G, and hidden and cleared on WiFi, by
        /// NetWorkChange.
        /// </summary>
        private UILabel _NotWiFiNotice;

        //显示版本号
        private UILabel _AppVer;
        /// <summary>
        /// Filled with the resource version, formatted through the res_version string.
        /// </summary>
        private UILabel _ResVer;

        /// <summary>
        /// Step text written only through setFlowLabel.
        /// </summary>
        private UILabel _StepLabel;
        /// <summary>
        /// Static so the static SetGameLauncherRealyProgress can write it. Holds either a
        /// percentage or a "done/total (speed/s)" string.
        /// </summary>
        static UILabel _PercentageLabel;

        //0 android 1 ios
        private int _pType = 2;

        /// <summary>
        /// Disk space required, starting at 400. UpdateManager overwrites it through
        /// NoticeMustNeedDiskSpace, and GetErrorMsg formats it into the disk-space message.
        /// </summary>
        private int MustNeedDiskSpace = 400;

        /// <summary>
        /// 提示框
        /// </summary>
        private Transform tipBoxTrans;
        /// <summary>
        /// Label under TipBox/Progress/Value. TipBox is hidden again at the start of every flow.
        /// </summary>
        static UILabel progressValueLabel = null;

        private bool _use_C_uncompress = false;
        private FlowEnumCopy flowType;
        /// <summary>
        /// Progress and total of the native unzip, written by SetUncompressZipProgress,
        /// UncompressZip and C_Proress.
        /// </summary>
        private long _c_UncompressProgress;
        private long _c_UncompressTotal;
        /// <summary>
        /// Percent per second that RefreshPreloadProgress adds before the preload total is known.
        /// </summary>
        private float _speedPreload = 10.0f;

        /// <summary>
        /// Static paths set in Awake and read by StartUpdate. LocalVersion.xml is joined onto the
        /// streaming-assets directory.
        /// </summary>
        private static string _storePath = "";
        private static string _localXmlAbsPath = "";

        private const float REFRESH_RATE = 0.3f;
        /// <summary>
        /// Adds up frame time and is reset to 0 once it reaches one second. refreshProgress samples
        /// speed only when it reads exactly 0, so speed covers about one second.
        /// </summary>
        private float _perSecondTimer = 0f;

        public string Tag = "ios_frist";
        /// <summary>
        /// _speed is bytes gained between two samples. _oldProgressValue is the nowSize taken at
        /// the last sample.
        /// </summary>
        private long _speed;
        private long _oldProgressValue;
        private int _initSDKState;

        /// <summary>
        /// Copied from GameStart.DownloaderMark in StartUpdate, passed to the manager, and tested
        /// in OnDownloadNotice.
        /// </summary>
        private bool downloaderBot = false;

        /// <summary>
        /// Preload progress on a 0..100 scale. _total stays 0 until UpdateManager reports a preload
        /// total.
        /// </summary>
        private float _total;
        private float _progress;
        public bool regionControl;

        /// <summary>
        /// Sets paths before StartUpdate can read them, finds widgets, and subscribes to
        /// wantsToQuit. OnDestroy removes that subscription so the static event holds no destroyed
        /// component.
        /// </summary>
        void Awake()
        {
            // Fixed to the Windows code whatever the runtime platform, so the Android branches in
            // StartUpdate and FinishCallback are never taken.
            _pType = WindowsPlatform;
            _storePath = UnityEngine.Application.streamingAssetsPath;
            UnityEngine.Application.wantsToQuit += Application_wantsToQuit;
            _localXmlAbsPath = _storePath + "/LocalVersion.xml";
            FindAllComponents();
            RegUICallback();
            // Sends a custom statistics event with fixed arguments through PlatformInterface.
            PlatformInterface.StatisticalData(PlatformInterface.StatisticalType.CUSTOM_EVENT, new string[] { "8", "TASK", "10" });
        }

        /// <summary>
        /// Returning true lets every quit request that goes through Unity proceed, including the one
        /// from ExitGame.
        /// </summary>
        bool Application_wantsToQuit()
        {
            return true;
        }

        /// <summary>
        /// ChanelDifine.isQuitGame makes the SDK exit and process kill run only once. Killing the
        /// current process ends it right after the SDK exit.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (!ChanelDifine.isQuitGame)
            {
                ChanelDifine.isQuitGame = true;
                PlatformInterface.SDKExit();
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// Runs after Awake, so the widgets and paths exist. The resource-only flag and the channel
        /// id must be set here before CheckNetWork ends up in StartUpdate.
        /// </summary>
        private void Start()
        {
            if (UnityEngine.Application.isEditor)
            {
                // In the editor the flag follows UpdateSystem.UseUpdateFlow. In a build it follows
                // GameStart.EnableDownload, inverted in both cases.
                _onlyUseTransRes = !UpdateSystem.Instance.UseUpdateFlow;
            }
            else
            {
                _onlyUseTransRes = !Raldania.Start.GameStart.Instance.EnableDownload;
            }
            if (ChanelDifine.CurChanelType == ChanelType.Quick)
            {
                // Only the Quick channel asks the native layer for a sub-channel id. StartUpdate
                // later passes it to UpdateManager.SetSubChanelId.
                ChanelDifine.CurSubChannelId = PlatformInterface.CallMethod<int>("getSubChannelId");
            }
            UnityEngine.Debug.Log("================== ChanelType = " + ChanelDifine.CurChanelType + "  subChanelId = " + ChanelDifine.CurSubChannelId);
            CheckNetWork(StartUpdate);
        }

        private void OnDestory()
        {
        }

        //network callback
        private void NetWorkChange(E_NetWorkState state)
        {
            // States other than 4G and WiFi leave the notice as it is.
            if (state == E_NetWorkState.Net_4G)
            {
                _NotWiFiNotice.gameObject.SetActive(true);
                _NotWiFiNotice.text = Updatelanguage.GetStringByName("notice_not_wifi");
            }
            else if (state == E_NetWorkState.Net_WiFi)
            {
                _NotWiFiNotice.gameObject.SetActive(false);
                _NotWiFiNotice.text = "";
            }
        }

        /// <summary>
        /// Ticks the UpdateSystem singleton every frame, then passes the frame delta to UpdateUI,
        /// which drives the speed timer and progress refresh.
        /// </summary>
        private void Update()
        {
            UpdateSystem.Instance.Update();
            UpdateUI(UnityEngine.Time.deltaTime);
        }


        void OnDestroy()
        {
            UnityEngine.Application.wantsToQuit -= Application_wantsToQuit;
        }

        void OnClose(object obj)
        {
            gameObject.SetActive(false);
        }

        void OnClickCloseBtn()
        {
            OnClose(null);
        }

        //*****************************
        private void ExitGame()
        {
            // Goes through wantsToQuit, which returns true, and then OnApplicationQuit, which
            // exits the SDK and kills the process.
            UnityEngine.Application.Quit();
        }

        //*****************************
        private void RetryCheckNetWork()
        {
            CheckNetWork(StartUpdate);
        }

        void CheckNetWork(Action callback)
        {
            // WiFi and 4G run the callback; any other state runs it only when bundled resources
            // alone are used, and otherwise shows the network message with a retry.
            switch (NetWorkState.GetCurNetWorkState())
            {
                case E_NetWorkState.Net_WiFi:
                    {
                        callback();
                        break;
                    }
                case E_NetWorkState.Net_4G:
                    {
                        callback();
                        break;
                    }
                default:
                    {
                        if (_onlyUseTransRes)
                        {
                            callback();
                            break;
                        }
                        // Retry calls CheckNetWork again with the same callback, so the box keeps
                        // coming back until a network or resource-only mode lets the callback run.
                        // The second button has empty text and no action.
                        UIMsgBoxForm.Open(Updatelanguage.GetStringByName("network_off"), Updatelanguage.GetStringByName("retry"), "", (Action)(() =>
                        {
                            CheckNetWork(callback);
                        }), null);
                        break;
                    }
            }
        }

        /// <summary>
        /// Transform.Find paths are relative to this object. A missing child makes the chained
        /// GetComponent or gameObject call throw a NullReferenceException.
        /// </summary>
        void FindAllComponents()
        {
            _Progress = transform.Find("Bottom/Progress").GetComponent<UIProgressBar>();
            _VersionRootObj = transform.Find("version").gameObject;
            _VersionRootObj.SetActive(false);
            _AppVer = transform.Find("version/AppVer").GetComponent<UILabel>();
            _ResVer = transform.Find("version/ResVer").GetComponent<UILabel>();
            _StepLabel = transform.Find("Bottom/Progress/StepLabel").GetComponent<UILabel>();
            _NotWiFiNotice = transform.Find("NotWiFiNotice").GetComponent<UILabel>();
            _PercentageLabel = transform.Find("Bottom/Progress/PercentageLabel").GetComponent<UILabel>();
            tipBoxTrans = transform.Find("TipBox");
            progressValueLabel = tipBoxTrans.Find("Progress/Value").GetComponent<UILabel>();

            // The fox object under the progress bar is switched on every time.
            transform.Find("Bottom/Progress/fox").gameObject.SetActive(true);
        }

        void RegUICallback()
        {
        }


        void onClickStartBtn()
        {
            StartUpdate();
        }
        void onClickBackDownBtn()
        {
        }


        /// <summary>
        /// Returns at once if the manager is already running, so repeated clicks or retry callbacks
        /// don't initialize it twice. Initialize comes first and StartUpdate last, so all callbacks
        /// are registered before any flow begins.
        /// </summary>
        public void StartUpdate()
        {
            if (UpdateManager.Instance.Running())
            {
                return;
            }

            string localXmlPath = _localXmlAbsPath;
            string storeDir = _storePath;
            // Unity's device identifier is handed to the manager as the device id.
            string imeiOrMacOrIdfa = UnityEngine.SystemInfo.deviceUniqueIdentifier;
            downloaderBot = GameStart.Instance.DownloaderMark;
            string appVersionName = GameStart.Instance.InAppClientVersion;
            string resVersionName = GameStart.Instance.InAppResouceVersion;
            string inAppLocalXmlPath = UnityEngine.Application.streamingAssetsPath + "/LocalVersion.xml";

            string extAssetsRoot = "";
            // With _pType fixed to 2 by Awake, the assets root here is always streamingAssetsPath.
            if (_pType == 0)
            {
                extAssetsRoot = UnityEngine.Application.dataPath;
            }
            else
            {
                extAssetsRoot = UnityEngine.Application.streamingAssetsPath;
            }
            UnityEngine.Debug.Log(string.Format("localXmlPath={0} \n inAppLocalXmlPath={1} \n storeDir={2}", localXmlPath, inAppLocalXmlPath, storeDir));
            string[] remoteXmlBackupCdns = GameStart.Instance.RemoteXmlBackupCdn;
            string[] assetsBackupCdns = GameStart.Instance.AssetsBackUpCdn;
            // Processor count is passed to Initialize together with the resource-only flag.
            int coreCnt = UnityEngine.SystemInfo.processorCount;
            UpdateManager.Instance.Initialize(localXmlPath, inAppLocalXmlPath, extAssetsRoot, storeDir, _pType, coreCnt, _onlyUseTransRes, false);
            UpdateManager.Instance.RegisterLog(DebugLog, ErrorLog, WriteLog);
            UpdateManager.Instance.SetDownloaderMark(downloaderBot);
            UpdateManager.Instance.SetImeiOrMacOrIdfa(imeiOrMacOrIdfa);
            UpdateManager.Instance.Set_NoticeDiskSpaceCallBack(NoticeMustNeedDiskSpace);
            UpdateManager.Instance.SetTransData(appVersionName, resVersionName, extAssetsRoot);
            UpdateManager.Instance.SetBackupCdn(remoteXmlBackupCdns, assetsBackupCdns);
            UnityEngine.Debug.Log("======================= curSubChannelId = " + ChanelDifine.CurSubChannelId);
            UpdateManager.Instance.SetSubChanelId(ChanelDifine.CurSubChannelId);
            string platformName = ChanelDifine.CurChanelType.ToString();
            UnityEngine.Debug.Log("======================= platformName = " + platformName);
            UpdateManager.Instance.SetClientDownClientFunc(OnClientDownloadFinish, platformName);
            UpdateManager.Instance.SetDownloadNoticeFunc(OnDownloadNotice);
            UpdateManager.Instance.SetOnFlowBeginCallback(onFlowBeginCallback);
            UpdateManager.Instance.SetInAppBundleMd5CallBack(GetInAppBundleMd5);
            UpdateManager.Instance.SetFinishCallback(FinishCallback);
            UpdateManager.Instance.StartUpdate();
        }
        /// <summary>
        /// Callback from UpdateManager. Stores the required space for the
        /// RET_FREEDISKSPACE_NO_ENOUGH message.
        /// </summary>
        private void NoticeMustNeedDiskSpace(int space)
        {
            MustNeedDiskSpace = space;
        }

        private void SetUncompressZipProgress(string path, long curProSize)
        {
            _c_UncompressProgress = curProSize;
        }

        /// <summary>
        /// Unzips in two passes with the same archive and path arrays. The first pass has no
        /// progress callback and its fifth-from-last flag true; element 0 is its error code and
        /// element 2 a total stored in _c_UncompressTotal. Only when that error is 0 does a second
        /// pass run with SetUncompressZipProgress as the progress callback and that flag false;
        /// element 0 is again the error and element 3 is logged as bytes written. Returns 0 on
        /// success or the first nonzero error.
        /// </summary>
        private long UncompressZip(string srcPath, string outRootPath)
        {
            Action<string, long> uncompressZipProgresscallBack = new Action<string, long>(SetUncompressZipProgress);
            long errorCode = 0;
            long[] freeSizeInfo = UnzipHelper.Unzip(srcPath, outRootPath,
                        new string[] { "assets" }, new string[] { "assets/bin/*" },
                       null, null, null, true, true, false);
            if (freeSizeInfo != null)
            {
                UnityEngine.Debug.Log(string.Format("error: {0}", freeSizeInfo[0]));
            }
            errorCode = freeSizeInfo[0];
            if (errorCode == 0)
            {
                _c_UncompressTotal = freeSizeInfo[2];
                long[] result = UnzipHelper.Unzip(srcPath, outRootPath,
                        new string[] { "assets" }, new string[] { "assets/bin/*" },
                       null, uncompressZipProgresscallBack, null, true, false, false);
                if (result != null)
                {
                    UnityEngine.Debug.Log(string.Format("error: {0}", result[0]));
                    UnityEngine.Debug.Log(string.Format("total wrote: {0}", result[3]));
                }

                errorCode = result[0];
            }
            return errorCode;
        }

        /// <summary>
        /// Returns the fifth entry of NativeCommon.GetInterfaces as a string-to-string function.
        /// Returns null when the array is null or has fewer than five entries. A fifth entry of
        /// another type throws InvalidCastException.
        /// </summary>
        private Func<string, string> GetCCheckMd5Hook()
        {
            Func<string, string> checksumHook = null;

            object[] hooks = NativeCommon.GetInterfaces();
            if (hooks != null && hooks.Length >= 5)
            {
                checksumHook = (Func<string, string>)hooks[4];
            }

            return checksumHook;
        }

        // **************** UI *********
        public void UpdateUI(float delta)
        {
            // At 60 fps the timer passes 1.0 after about 60 frames and is set to 0. The
            // refreshProgress call in that same frame then takes a speed sample.
            _perSecondTimer += delta;
            if (_perSecondTimer >= 1f)
            {
                _perSecondTimer = 0f;
            }

            // Progress is polled only while the manager runs, and refreshProgress also returns
            // when there is no current flow.
            if (UpdateManager.Instance.Running())
            {
                refreshProgress();
            }
        }

        //-------------------------
        private void onFlowBeginCallback(object obj)
        {
            refreshProgress();

            string appVersion = "";
            string resVersion = "";
            _PercentageLabel.text = "";
            UpdateSystem.Instance.GetVersionInfo(out appVersion, out resVersion);

            // UpdateSystem stores the versions before the fallback below, so it can keep empty
            // values while the labels show the in-app versions.
            UpdateSystem.Instance.AppVersion = appVersion;
            UpdateSystem.Instance.ResVersion = resVersion;
            if (string.IsNullOrEmpty(appVersion) || string.IsNullOrEmpty(resVersion))
            {
                appVersion = GameStart.Instance.InAppClientVersion;
                resVersion = GameStart.Instance.InAppResouceVersion;
            }

            // Joined as app-res, for example "1.2.0" and "3.4" give "1.2.0-3.4".
            IxberaPlatformTool.AppVersion = appVersion + "-" + resVersion;
            _AppVer.text = string.Format(Updatelanguage.GetStringByName("client_version"), appVersion);
            _ResVer.text = string.Format(Updatelanguage.GetStringByName("res_version"), resVersion);

            // With no current flow, the version labels are set but the step label and flowType
            // stay unchanged.
            if (UpdateManager.Instance.CurrentFlowIsEmtpy()) return;

            string _stepLabel = "";
            flowType = UpdateManager.Instance.GetCurFlowType();

            tipBoxTrans.gameObject.SetActive(false);
            switch (flowType)
            {
                // Bundled-resource transfer also loads the default resources through
                // GameStart.InitDefRes.
                case FlowEnumCopy.Flow1TransResource:
                    _stepLabel = Updatelanguage.GetStringByName("unzip_res");
                    Raldania.Start.GameStart.Instance.InitDefRes();
                    IxberaPlatformTool.LogUpdateEvent("Launcher", "update", "", "", "", "", "Flow1TransResource", "");
                    break;
                case FlowEnumCopy.Flow2LocalXml:
                    _stepLabel = Updatelanguage.GetStringByName("init_res");
                    break;
                // The remote XML step sets no step text, so the label is cleared to an empty
                // string.
                case FlowEnumCopy.Flow3RemoteXml:
                    IxberaPlatformTool.LogUpdateEvent("Launcher", "update", "", "", "", "", "Flow3RemoteXml", "");
                    break;
                case FlowEnumCopy.Flow4DownloadClient:
                    string appVer = "";
                    appVer = UpdateManager.Instance.GetRemoteAppVersion();
                    _stepLabel = Updatelanguage.GetStringByName("update_client_ver") + appVer;
                    IxberaPlatformTool.LogUpdateEvent("Launcher", "update", "", "", "", "", "Flow4DownloadClient", "");
                    break;
                case FlowEnumCopy.Flow7ExDownloadMapFile:
                    _stepLabel = Updatelanguage.GetStringByName("download_check_file");
                    IxberaPlatformTool.LogUpdateEvent("Launcher", "update", "", "", "", "", "Flow7ExDownloadMapFile", "");
                    break;
                case FlowEnumCopy.Flow8ExCheckResource:
                    _stepLabel = Updatelanguage.GetStringByName("check_res");
                    IxberaPlatformTool.LogUpdateEvent("Launcher", "update", "", "", "", "", "Flow8ExCheckResource", "");
                    break;
                case FlowEnumCopy.Flow9RepairResource:
                    string resVer = UpdateManager.Instance.GetRemoteResVersion();
                    _stepLabel = string.Format(Updatelanguage.GetStringByName("res_update"), resVer);
                    IxberaPlatformTool.LogUpdateEvent("Launcher", "update", "", "", "", "", "Flow9RepairResource", "");
                    break;
                // Every flow not listed, including the non-Ex map and check flows, shows the
                // generic loading label.
                default:
                    _stepLabel = Updatelanguage.GetStringByName("loading_res");
                    break;
            }

            setFlowLabel(_stepLabel);
        }
        /// <summary>
        /// Reads the current download path, sizes and mode from the manager through ref arguments.
        /// The first call with _oldProgressValue at 0 seeds it with nowSize. On a sample frame, old
        /// 3,000,000 and now 5,000,000 give a speed of 2,000,000 bytes. A smaller nowSize, such as
        /// a new flow starting over, gives a negative speed that is clamped to 0. A totalSize of 0
        /// or less shows 0 instead of dividing.
        /// </summary>
        void refreshProgress()
        {
            string path = "";
            long nowSize = 0;
            long totalSize = 0;
            bool useDownload = false;
            if (UpdateManager.Instance.CurrentFlowIsEmtpy()) return;

            UpdateManager.Instance.GetDownloadInfo(ref path, ref totalSize, ref nowSize, ref useDownload);

            if (_oldProgressValue == 0)
            {
                _oldProgressValue = nowSize;
            }
            if (_perSecondTimer == 0)
            {
                _speed = _perSecondTimer == 0 ? nowSize - _oldProgressValue : 0;
                _oldProgressValue = nowSize;
                if (_speed < 0)
                {
                    _speed = 0;
                }
            }

            float value = totalSize <= 0 ? 0f : (float)nowSize / (float)totalSize;
            setProgress(value, _speed, nowSize, totalSize, useDownload);            
        }

        /// <summary>
        /// Static entry point that drives the bar directly. For example 0.456 shows as "45.6%". It
        /// throws if FindAllComponents has not yet filled the static fields.
        /// </summary>
        public static void SetGameLauncherRealyProgress(float progressValue)
        {
            _Progress.value = progressValue;
            _PercentageLabel.text = string.Format("{0:F1}%", progressValue * 100);
        }

        /// <summary>
        /// Works in two phases. Until the manager reports a nonzero total, progress rises by
        /// _speedPreload per second up to 60. After that, progress is raised to at least 60, and
        /// each call adds count/_total*40 to the running value. With a total of 200 and 50 loaded,
        /// every call adds 10, and setProgress clamps anything past 100.
        /// </summary>
        private void RefreshPreloadProgress()
        {


            if (!UpdateManager.Instance.ShowPreloadPregress())
            {
                return;
            }



            if (_total == 0)
            {
                _progress += _speedPreload * UnityEngine.Time.deltaTime;
                if (_progress > 60)
                {
                    _progress = 60;
                }

                float total = 0;
                total = UpdateManager.Instance.GetPreloadTotal();
                _total = total;
            }
            else
            {
                if (_progress < 60)
                {
                    _progress = 60;
                }
                int count = 0;
                count = UpdateManager.Instance.GetPreloadedCount();
                _progress += (count / _total) * 40;
            }
            setProgress(_progress / 100, 0, 0, 0);
        }

        /// <summary>
        /// On success it enters the game, except for an app-download skip when _pType is 0. On
        /// failure it still enters the game if the message box's GodAction is AlreadyEnable.
        /// Otherwise it shows the error with a retry. Early returns skip the updateEnd event.
        /// </summary>
        void FinishCallback(bool result, int ret)
        {
            string errMsg = "";
            refreshProgress();
            if (result)
            {
                if (ret == RET_SKIP_BY_DOWNLOAD_APP && _pType == 0)
                {
                    return;
                }
                setFlowLabel(Updatelanguage.GetStringByName("launcher_game"));
                setProgress(0, 0, 0, 0);

                EnterGame();
            }
            else
            {
                if (UIMsgBoxForm.GodAction == UIMsgBoxForm.GodActionMode.AlreadyEnable)
                {
                    setFlowLabel(Updatelanguage.GetStringByName("launcher_game"));
                    setProgress(0, 0, 0, 0);
                    EnterGame();
                    return;
                }
                errMsg = GetErrorMsg(ret);
                E_NetWorkState NetState = NetWorkState.GetCurNetWorkState();
                // With no network, the network-off text replaces any code-specific message.
                if (NetState == E_NetWorkState.Net_None)
                {
                    errMsg = Updatelanguage.GetStringByName("network_off");
                }

                UIMsgBoxForm.Open(errMsg, Updatelanguage.GetStringByName("retry"), "", (Action)(() =>
                {
                    // Retry checks the network again before restarting.
                    CheckNetWork(UpdateManager.Instance.Restart);
                }), null);
            }
            IxberaPlatformTool.LogUpdateEvent("Launcher", "update", "", "", "", "", "updateEnd", "");
        }

        string GetInAppBundleMd5(string id)
        {
            // Looks up the bundle MD5 in the DefaultResources singleton's bundle list.
            // UpdateManager calls this through SetInAppBundleMd5CallBack.
            return MonoSingleton<DefaultResources>.sharedInstance.bundleInfoList.GetInAppBundleMd5(id);
        }

        string GetErrorMsg(int code)
        {
            // Codes with no case below, such as RET_FAIL, RET_SKIP_BY_ABORT and
            // RET_FAIL_EXCEPTION_DOWNLOAD, keep this default.
            string errMsg = Updatelanguage.GetStringByName("network_abnormal");
            switch (code)
            {
                case RET_FAIL_DOWNLOAD_MAP_FILE:
                case RET_FAIL_MAP_MD5_ERROR:
                    errMsg = Updatelanguage.GetStringByName("error_msg_download_mapfile_fail");
                    break;

                case RET_FAIL_DOWNLOAD_RES_XML:
                    errMsg = Updatelanguage.GetStringByName("error_msg_download_remotexml_fail");
                    break;

                case RET_FAIL_LOCAL_XML_NOT_EXIST:
                case RET_FAIL_PARSE_LOCAL_XML_FILE:
                    errMsg = Updatelanguage.GetStringByName("error_msg_pars_localxml_fail");
                    break;

                case RET_FAIL_PARSE_MAP_FILE:
                    errMsg = Updatelanguage.GetStringByName("error_msg_pars_mapfile_fail");
                    break;

                case RET_FAIL_PARSE_RES_XML_FILE:
                case RET_FAIL_RES_FILE_MD5_ERROR:
                case RET_FAIL_RES_FILE_NOT_EXIST:
                case RET_FAIL_RES_XML_PATH_ERROR:
                    errMsg = Updatelanguage.GetStringByName("error_msg_pars_remotexml_fail");
                    break;

                case RET_FAIL_UNZIP_RES_FILE:
                case RET_FAIL_TRANS_FAIL:
                    errMsg = Updatelanguage.GetStringByName("error_msg_unzip_res_fail");
                    break;

                case RET_FAIL_REPAIR_RES:
                    errMsg = Updatelanguage.GetStringByName("error_msg_repair_res_fail");
                    break;

                case RET_FREEDISKSPACE_NO_ENOUGH:
                    errMsg = Updatelanguage.GetStringByName("error_msg_unzip_freespace_noenough");
                    // The localized text holds a placeholder for the size, filled from
                    // MustNeedDiskSpace, which is 400 unless the manager reported another value.
                    errMsg = string.Format(errMsg, MustNeedDiskSpace);
                    break;

            }
            return errMsg;
        }


        void EnterGame()
        {
            UpdateSystem.Instance.UpdateFinishedEnterGame();
        }

        /// <summary>
        /// Clamps the ratio to 0..1 for the bar. The label shows sizes and speed in download mode,
        /// or a percent with one decimal otherwise, so 0.4567 shows as "45.7%".
        /// </summary>
        void setProgress(float percatage, long speed, long hasSize, long totalSize, bool useDownload = false)
        {
            if (_Progress == null) return;
            if (percatage > 1f) percatage = 1f;
            if (percatage < 0f) percatage = 0f;
            _Progress.value = percatage;
            percatage = percatage * 100f;

            if (useDownload)
            {
                if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    // flowType holds the value set by the last onFlowBeginCallback. On iPhone the
                    // remote XML and plain map-file download steps leave the label blank.
                    if (flowType == FlowEnumCopy.Flow3RemoteXml || flowType == FlowEnumCopy.Flow7DownloadMapFile)
                    {
                        _PercentageLabel.text = "";
                    }
                    else
                    {
                        _PercentageLabel.text = string.Format("{0}/{1} ({2}/s)", UpdateSystem.Instance.GetUnitBySize(hasSize), UpdateSystem.Instance.GetUnitBySize(totalSize), UpdateSystem.Instance.GetUnitBySize(speed));
                    }
                }
                else
                {
                    _PercentageLabel.text = string.Format("{0}/{1} ({2}/s)", UpdateSystem.Instance.GetUnitBySize(hasSize), UpdateSystem.Instance.GetUnitBySize(totalSize), UpdateSystem.Instance.GetUnitBySize(speed));
                }
            }
            else
            {
                _PercentageLabel.text = string.Format("{0:F1}%", percatage);
            }
        }
        void setFlowLabel(string str)
        {
            _StepLabel.text = str;
        }

        private void OnClientDownloadFinish(bool success, bool useOpenUrl)
        {
        }

        /// <summary>
        /// Every path ends in CurrentFlowResume. Sizes below 50 MiB (52,428,800 bytes) resume at
        /// once. Larger sizes build a localized size string first, choosing the extra-resource
        /// wording when the downloader mark is set and the manager reports a bundled-resource flow.
        /// </summary>
        void OnDownloadNotice(long size, bool isClient)
        {
            if (size < 50 * 1024 * 1024)
            {
                UpdateManager.Instance.CurrentFlowResume();
                return;
            }
            string sizeStr = UpdateSystem.Instance.GetUnitBySize(size);

            if (isClient)
            {
                //点击更新提示
                string str = string.Format(Updatelanguage.GetStringByName("new_client_needupdate_size"), sizeStr);
            }
            else
            {
                string str = string.Format(Updatelanguage.GetStringByName("new_res_needupdate_size"), sizeStr);
                if (downloaderBot)
                {
                    bool isTransRes = UpdateManager.Instance.IsTransRes();

                    if (isTransRes)
                    {
                        str = string.Format(Updatelanguage.GetStringByName("need_download_extran_res_size"), sizeStr);
                    }
                    UpdateManager.Instance.CurrentFlowResume();
                    return;
                }
            }
            UpdateManager.Instance.CurrentFlowResume();
        }
        //********
        private void DebugLog(string log)
        {
            UnityEngine.Debug.Log(log);
        }

        private void ErrorLog(string log)
        {
            UnityEngine.Debug.LogError(log);
        }

        private void WriteLog(string log)
        {
            LogFile.Instance.Log(log);
        }

        /// <summary>
        /// Stores item counts in the same fields that UncompressZip fills with byte sizes.
        /// </summary>
        private void C_Proress(int curCount, int totalCount)
        {
            _c_UncompressProgress = curCount;
            _c_UncompressTotal = totalCount;
        }

        // ******** help
        private T FindUI<T>(string path) where T : MonoBehaviour, new()
        {
            Transform trans = transform.Find(path);
            if (trans == null)
            {
                UnityEngine.Debug.LogError("Find ui fail -> " + path);
                return default(T);
            }
            return trans.GetComponent<T>();
        }
        #region buttonCallback
        /// <summary>
        /// Same action as the retry in FinishCallback: check the network, then restart the manager.
        /// </summary>
        void dj()
        {
            CheckNetWork(UpdateManager.Instance.Restart);
        }
        #endregion

        /// <summary>
        /// Values 0 to 11 compared against UpdateManager.GetCurFlowType. The plain and Ex forms of
        /// Flow7 and Flow8 are separate values, and only the Ex forms get their own step labels.
        /// </summary>
        public enum FlowEnumCopy
        {
            Flow1TransResource = 0,
            Flow2LocalXml = 1,
            Flow3RemoteXml = 2,
            Flow4DownloadClient = 3,
            Flow5DownloadBaseRes = 4,
            Flow6ReleaseBaseRes = 5,
            Flow7DownloadMapFile = 6,
            Flow7ExDownloadMapFile = 7,
            Flow8CheckResource = 8,
            Flow8ExCheckResource = 9,
            Flow9RepairResource = 10,
            FlowFinish = 11
        };
    }
}
