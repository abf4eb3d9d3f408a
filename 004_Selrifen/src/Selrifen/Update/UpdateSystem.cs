/*
 * Singleton entry point for the update and download system; most methods forward to
 * UpdateManager.Instance, while a few keep state shared with the notice form and game code.
 * InitialBackDownload moves backDownloadState from None through InitSuccess to
 * AlreadyTriggerDownload and starts the base-resource download, with UIUpdateNoticeForm showing
 * it. CheckSceneResExistByResList queues a scene's bundles, opens the form in scene mode and
 * stores a callback that Update fires once the scene download is reported finished, so Update must
 * be called every frame for that callback to run. The notice form writes back DownLoadSpeed,
 * CurSceneDownloadFinish and CurSceneDownloadFail and triggers OnDownloadFinished.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Selrifen.Update.Singleton;
using Selrifen.Update.Manager;
using Selrifen.Update;
using UnityEngine;

namespace Selrifen.Update
{
/// <summary>
/// 更新系统（入口）
/// </summary>
public class UpdateSystem
{
    #region 声明

    //1000-1999表示成功步骤
    public const int User_Agree_PrivatePolicy = 1000;

    /// <summary>
    /// Status codes are grouped by step in blocks of a thousand. Where a block holds several codes,
    /// the round value is the success or start state and the values just above it are failure,
    /// timeout or cancel variants.
    /// </summary>
    public const int TransResSuccess = 2000;
    public const int Error_TransResFaild = 2001;

    public const int ParseLocalXmlSuccess = 3000;
    public const int Error_Parse_LocalXmlFaild = 3001;

    public const int RemoteXmlFlowSuccess = 4000;
    public const int Error_DownloadRemoteFaild = 4001;
    public const int Error_ParseRemoteFaild = 4002;

    public const int DownloadClientSuccess = 5000;
    public const int Error_DownloadClientFaild = 5001;
    public const int Error_UserCancelDownloadClient = 5002;

    public const int MapFileFlowSuccess = 6000;
    public const int Error_DownloadMapFileFaild = 6001;
    public const int Error_ParseMapFileFaild = 6002;

    public const int CheckUpdateFileSuccess = 7000;     //检查需要下载的资源成功

    public const int DownloadUpdateFileSuccess = 8000;
    public const int Error_UserCancelUpdateRes = 8001;
    public const int Error_RepairResFaild = 8002;

    public const int BackDown_Start_WithWIFI = 9000;
    public const int BackDown_Start_With4G = 10000;
    public const int BackDown_With4G_Cancel = 11000;
    public const int BackDown_Finished_Success = 12000;
    public const int BackDown_Finished_HasFail = 12001;

    public const int BackDown_LoadLevel_Download = 13000;
    public const int BackDown_LoadLevel_Success = 14000;
    public const int BackDown_LoadLevel_Fail = 14001;
    public const int BackDown_LoadLevel_TimeOut = 14002;

    public const int BackDown_LoadLevel_4G_Wait = 15000;

    public const int BackDown_LoadLevel_4G_Download = 16000;
    public const int BackDown_LoadLevel_4G_Cancel = 17000;

    public const int SDKInitSuccess = 100000;
    public const int SDKInitFailure = 100001;

    /// <summary>
    /// In the editor, false makes CheckSceneResExistByResList run its callback at once without
    /// downloading anything.
    /// </summary>
    public bool UseUpdateFlow { get; set; }

    public string AppVersion { get; set; }
    public string ResVersion { get; set; }

    /// <summary>
    /// Starts true, meaning no scene download is pending. CheckSceneResExistByResList sets it false
    /// when bytes remain, and the notice form sets it true when the scene download ends, even on
    /// failure.
    /// </summary>
    private bool _curSceneDownloadFinish = true;
    public bool CurSceneDownloadFinish
    {
        get { return _curSceneDownloadFinish; }
        set { _curSceneDownloadFinish = value; }
    }

    /// <summary>
    /// Set by InitialBackDownload from the manager's base-resource total; zero until then.
    /// </summary>
    private long _backDownloadTotalSize;
    public long BackDownloadTotalSize
    {
        get { return _backDownloadTotalSize; }
    }

    /// <summary>
    /// _curLevelTotalSize and _curLevelDownloaded are filled as out arguments by
    /// CheckSceneResExistByResList and keep that snapshot, not live progress.
    /// </summary>
    private long _curLevelTotalSize;
    public long CurLevelTotalSize
    {
        get { return _curLevelTotalSize; }
    }

    private long _curLevelDownloaded;
    public long CurLevelDownloaded
    {
        get { return _curLevelDownloaded; }
    }

    /// <summary>
    /// Set true when the background download starts without WiFi; the notice form then skips
    /// pausing the base download on a switch to 4G.
    /// </summary>
    private bool choose4GBackDownload = false;
    public bool Choose4GBackDownload
    {
        get { return choose4GBackDownload; }
    }

    /// <summary>
    /// Null until UpdateFinishedEnterGame fills it, as is _reservedInfo below.
    /// </summary>
    private Dictionary<string, string> m_allInAppBundlesMd5 = null;
    public Dictionary<string, string> AllInAppBundlesMd5
    {
        get
        {
            return m_allInAppBundlesMd5;
        }
    }

    private object[] _reservedInfo = null;
    public object[] ReservedInfo
    {
        get
        {
            return _reservedInfo;
        }
    }


    /// <summary>
    /// Advanced only inside InitialBackDownload. The notice form checks for AlreadyTriggerDownload
    /// to decide whether base tracking resumes after a scene download or a network change.
    /// </summary>
    public BackDownloadState backDownloadState = BackDownloadState.None;

    public enum BackDownloadState
    {
        None,
        InitSuccess,
        AlreadyTriggerDownload,
    }

    /// <summary>
    /// 取得包体出厂后Assets目录下资源的唯一标识MD5值
    /// </summary>
    /// <returns>失败：null != 成功：Key=资源</returns>
    private Dictionary<string, string> GetMd5InAppBundles()
    {
        return UpdateManager.Instance.GetMd5InAppBundles();
    }
    #endregion

    #region 以下修改用于新方案接入
    /// <summary>
    /// Map ids recorded by SetAlreadyDownloadMap; adding a duplicate returns false and leaves the
    /// set unchanged.
    /// </summary>
    HashSet<int> alreadyDownloadMap = new HashSet<int>();
    /// <summary>
    /// 设置已下载地图
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool SetAlreadyDownloadMap(int value)
    {
        return alreadyDownloadMap.Add(value);
    }
    /// <summary>
    /// 查找已下载的地图
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public bool FindAlreadyDownloadMap(int value)
    {
        return alreadyDownloadMap.Contains(value);
    }
    #endregion

    #region 新UI显示接口
    public void OpenUpdateBoxUI(string msg, Action sureBtnCallback)
    {
        // Wraps the callback so a null one is skipped; only the confirm button gets a label and a
        // handler.
        UIMsgBoxForm.Open(msg, Updatelanguage.GetStringByName("sure"), null, () =>
        {
            if (sureBtnCallback != null)
                sureBtnCallback();
        }, null);
    }
    #endregion

    #region 游戏内声明

    /// <summary>
    /// Single static slot: a later RegisterEnterGame replaces the earlier callback.
    /// </summary>
    private static Action enterGameCallBack;
    public void RegisterEnterGame(Action callBack)
    {
        enterGameCallBack = callBack;
    }
    public void UpdateFinishedEnterGame()
    {
        // The Md5 table and reserved info are fetched before the callback, so code run by the
        // callback can read them.
        m_allInAppBundlesMd5 = GetMd5InAppBundles();
        _reservedInfo = UpdateManager.Instance.GetReservedInfo();
        if (enterGameCallBack != null)
        {
            enterGameCallBack();
        }
    }

    #endregion

    #region 后台下载

    /// <summary>
    /// Single static slot, replaced on each registration; the notice form calls OnDownloadFinished
    /// when the base download ends.
    /// </summary>
    private static Action _onBackDownloadFinished;
    public void RegBackDownloadFinish(Action callBack)
    {
        _onBackDownloadFinished = callBack;
    }
    public void OnDownloadFinished()
    {
        if (_onBackDownloadFinished != null)
        {
            _onBackDownloadFinished.Invoke();
        }
    }
    #endregion


    /// <summary>
    /// Written once per second by the notice form from GetDownloadSpeed; it holds the last sample
    /// between refreshes.
    /// </summary>
    private long _downLoadSpeed = 0;

    public long DownLoadSpeed
    {
        get { return _downLoadSpeed; }
        set { _downLoadSpeed = value; }
    }

    /// <summary>
    /// 实例
    /// </summary>
    private static UpdateSystem _instance;

    #region 单例

    private UpdateSystem()
    {

    }

    /// <summary>
    /// Created on first access; because the constructor is private, this property is the only way
    /// to get an instance.
    /// </summary>
    public static UpdateSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UpdateSystem();
            }

            return _instance;
        }
    }

    #endregion


    #region 对外接口(下载相关)
    /// <summary>
    /// 初始化后台下载
    /// </summary>
    public void InitialBackDownload()
    {
        // A triggered background download is never set up again. With state InitSuccess, the
        // manager total is not set a second time, but the base size is still re-read.
        if (backDownloadState == BackDownloadState.AlreadyTriggerDownload)
            return;

        if (backDownloadState == BackDownloadState.None)
        {
            UpdateManager.Instance.SetBackDownloadTotalSize();
            backDownloadState = BackDownloadState.InitSuccess;
        }

        _backDownloadTotalSize = GetBaseResTotalSize();

        // Integer division by 1048576 logs whole megabytes; for example, 5000000 bytes prints 4.
        Debug.Log("========================== back download size = " + _backDownloadTotalSize / 1048576);
        // Nothing starts when no base bytes remain.
        if (_backDownloadTotalSize > 0)
        {
            Action backDownload = () =>
            {
                // The bundle list is read line by line from sortABs.txt under StreamingAssets and
                // handed to the manager before downloads resume and the form opens in base mode.
                var sortABs = File.ReadAllLines(Application.streamingAssetsPath + "/sortABs.txt");
                UpdateManager.Instance.BackDownloadTotalData(sortABs);

                ResumeAll();
                UIUpdateNoticeForm.Instance.OpenBaseUI();
                UIUpdateNoticeForm.Instance.SetFloatIconShow(true);
                backDownloadState = BackDownloadState.AlreadyTriggerDownload;
                if (NetWorkState.GetCurNetWorkState() != E_NetWorkState.Net_WiFi)
                {
                    NetWorkState.GetCurNetWorkState();
                }
            };

            // With no network the method returns while the state stays InitSuccess, so a later
            // call can try again.
            if (NetWorkState.GetCurNetWorkState() == E_NetWorkState.No_Enable)
                return;

            if (NetWorkState.GetCurNetWorkState() == E_NetWorkState.Net_WiFi)
            {
                backDownload();
            }
            else
            {
                // Both branches start the download; off WiFi, Choose4GBackDownload is set true
                // first.
                choose4GBackDownload = true;
                backDownload();
            }
        }
    }
    #endregion
    /// <summary>
    /// 删除所有过期资源包
    /// </summary>
    public void DeleteAllObsoleteBundle()
    {
        UpdateManager.Instance.DeleteAllObsoleteBundle();
    }
    /// <summary>
    /// 通过场景资源列表 检查并执行下载
    /// callback：下载时传:资源下载完成后的回调，正在下载中只回调一个。
    /// cancelCallback：下载时传，用户选择不下载的回调。
    /// </summary>
    /// <param name="bundleIdList"></param>
    /// <param name="callback"></param>
    /// <param name="cancelCallback"></param>
    /// <returns>是否存在下载资源</returns>
    public bool CheckSceneResExistByResList(List<string> bundleIdList, Action callback = null, Action cancelCallback = null)
    {
        // 编辑器不调用更新流程
        if (Application.isEditor && !UseUpdateFlow)
        {
            if (callback != null)
                callback.Invoke();
            return false;
        }

        // Steps run in order: pause the current scene download, queue the list, then read totals,
        // where need = total − downloaded. Example: 80MB total with 80MB present gives 0, so the
        // callback runs at once and false is returned. With 30MB present, 50MB remains and the
        // download resumes.
        if (bundleIdList != null && bundleIdList.Count > 0)
        {
            PauseCurSceneDownload();
            DownloadCurSceneRes(bundleIdList);
            GetCurSceneTotalResSize(out _curLevelTotalSize, out _curLevelDownloaded);
            long needDownloadSize = _curLevelTotalSize - _curLevelDownloaded;
            if (needDownloadSize == 0)
            {
                _curSceneDownloadFinish = true;
                if (callback != null)
                    callback.Invoke();
                return false;
            }
            _curSceneDownloadFinish = false;

            // Any pending callback from an earlier call is overwritten by the assignment below, so
            // it will not run.
            ResumeCurSceneDownload();

            // The callback is kept and runs from Update once the download completes. The download
            // continues in the background.
            _curSceneFinishCallback = callback;

            // 开启加载进度UI
            UIUpdateNoticeForm.Instance.OpenCurSceneUI(needDownloadSize, true);// IsWiFi

            // True means a download was started. Because isWiFi is passed as true, the form goes
            // straight to scene tracking without the non-WiFi dialog.
            return true;
        }
        else
        {
            // A null or empty list counts as nothing to download: the finished flag is set and the
            // callback runs immediately.
            _curSceneDownloadFinish = true;

            if (callback != null)
                callback.Invoke();

            return false;
        }
    }
    /// <summary>
    /// 单个资源下载
    /// callback:首次下载时回调，再次请求不回调。(这是设计缺陷，直接请求只回调首次内容)
    /// </summary>
    /// <param name="path"></param>
    /// <param name="callback"></param>
    public bool DownloadRes(string path, Action<string, bool, object> callback, object obj)
    {
        return UpdateManager.Instance.DownloadResource(path, callback, obj);
    }
    /// <summary>
    /// 单个资源下载(Key=资源信息)
    /// </summary>
    /// <param name="path"></param>
    public string DownloadResSyn(string path)
    {
        // The manager returns a success flag together with the value; on failure string.Empty is
        // returned instead.
        KeyValuePair<bool, string> valuePairRes = UpdateManager.Instance.DownloadResourceSynEx(path);

        if (valuePairRes.Key)
            return valuePairRes.Value;

        return string.Empty;
    }
    /// <summary>
    /// 回调
    /// </summary>
    /// <param name="path"></param>
    /// <param name="result"></param>
    private void OnDownloadCallback(string path, bool result, object obj)
    {

    }
    /// <summary>
    /// 下载当前场景资源 混合模式
    /// </summary>
    /// <param name="mapID"></param>
    public void DownloadCurSceneRes(int mapID)
    {
    }
    /// <summary>
    /// 下载当前场景资源 必须模式
    /// </summary>
    /// <param name="sceneBundle"></param>
    public void DownloadCurSceneRes(List<string> bundleIdList)
    {
        UpdateManager.Instance.BackDownloadSceneDataByResList(bundleIdList, true, false);

    }
    /// <summary>
    /// 暂停下载
    /// </summary>
    public void PauseAll()
    {
        UpdateManager.Instance.PauseAll();
    }
    /// <summary>
    /// 恢复下载
    /// </summary>
    public void ResumeAll()
    {
        UpdateManager.Instance.ResumeAll();
    }
    /// <summary>
    /// 当前是否都是暂停
    /// </summary>
    /// <returns></returns>
    public bool IsPaused()
    {
        // IsPaused, IsBaseResPaused and IsCurScenePaused are separate queries; the notice form's
        // play/pause button uses IsBaseResPaused.
        return UpdateManager.Instance.IsPaused();
    }
    /// <summary>
    /// 暂停基础资源下载
    /// </summary>
    public void PauseBaseResDownload()
    {
        UpdateManager.Instance.PauseBaseDownload();
    }
    /// <summary>
    /// 回复基础资源下载
    /// </summary>
    public void ResumeBaseResDownload()
    {
        UpdateManager.Instance.ResumeBaseDownload();
    }
    /// <summary>
    /// 当前基础资源是否都是暂停
    /// </summary>
    /// <returns></returns>
    public bool IsBaseResPaused()
    {
        return UpdateManager.Instance.IsBaseResPaused();
    }
    /// <summary>
    /// 暂停当前场景资源下载
    /// </summary>
    public void PauseCurSceneDownload()
    {
        UpdateManager.Instance.PauseCurSceneDownload();
    }
    /// <summary>
    /// 恢复当前场景资源下载
    /// </summary>
    public void ResumeCurSceneDownload()
    {
        UpdateManager.Instance.ResumeCurSceneDownload();
    }
    /// <summary>
    /// 当前是否都是暂停
    /// </summary>
    /// <returns></returns>
    public bool IsCurScenePaused()
    {
        return UpdateManager.Instance.IsCurScenePaused();
    }
    /// <summary>
    /// 当前场景是否下载完成（包括了正在下载和已经下载在向CDN发请求的资源）
    /// </summary>
    /// <returns></returns>
    public bool IsCurSceneDownloadFinish()
    {
        // Polled both by Update here and by the notice form's once-per-second refresh in scene
        // mode.
        return UpdateManager.Instance.IsCurSceneDownloadFinish();
    }
    /// <summary>
    /// 加载游戏后从后台下载资源是否下载完成（包括了正在下载和已经下载在向CDN发请求的资源）
    /// </summary>
    /// <returns></returns>
    public bool IsBaseResDownloadFinish()
    {
        // Polled each second by the notice form in base mode; a true result ends base tracking
        // there.
        return UpdateManager.Instance.IsBaseResDownloadFinish();
    }
    /// <summary>
    /// 当前场景总大小（包括了正在下载和已经下载在向CDN发请求的资源）
    /// total为需要下载的总大小
    /// </summary>
    public void GetCurSceneTotalResSize(out long total, out long downloaded)
    {
        UpdateManager.Instance.GetCurSceneTotalResSize(out total, out downloaded);
    }

    public long GetBaseResTotalSize()
    {
        return UpdateManager.Instance.GetTotalBaseResSize();
    }

    /// <summary>
    /// 获得已经下载的字节
    /// </summary>
    /// <returns></returns>
    public long GetTotalDownloadedSize()
    {
        return UpdateManager.Instance.GetTotalDownloadedSize();
    }


    public long GetDownloadSpeed()
    {
        return UpdateManager.Instance.GetDownloadSpeed();
    }


    /// <summary>
    /// Set by the notice form when a finished scene download has fewer bytes than its total; it is
    /// not reset anywhere in this class.
    /// </summary>
    public bool CurSceneDownloadFail = false;

    /// <summary>
    /// Pending scene callback, set by CheckSceneResExistByResList and cleared by Update just before
    /// it runs.
    /// </summary>
    private Action _curSceneFinishCallback;

    #region 对外接口
    public void SetPreloadTotal(int total)
    {
        UpdateManager.Instance.SetPreloadTotal(total);
    }

    public void SetPreloadedCount(int count)
    {
        UpdateManager.Instance.SetPreloadedCount(count);
    }

    public void Update()
    {
        // The manager is advanced first, so the finish check sees this frame's state.
        UpdateManager.Instance.Update();
        if (_curSceneFinishCallback != null && IsCurSceneDownloadFinish())
        {
            // The field is cleared before invoking, so the callback can start a new scene check
            // and store a new callback without it being wiped. Each stored callback runs at most
            // once.
            Action finishCallback = _curSceneFinishCallback;
            _curSceneFinishCallback = null;
            finishCallback.Invoke();
        }
    }

    public void AbortUpdate()
    {
        UpdateManager.Instance.AbortFlows();
    }

    public void GetVersionInfo(out string appVers, out string resVers)
    {
        UpdateManager.Instance.GetVersionInfo(out appVers, out resVers);
    }

    #endregion

    #region 局部使用
    public void SetGameLauncherRealyProgress(float progressValue)
    {
        // Forwards to UIUpdateForm's static method.
        UIUpdateForm.SetGameLauncherRealyProgress(progressValue);
    }


    public void ResetDownloadFloatIconPos()
    {
        // Only re-shows the floating icon; after the base download finishes, SetFloatIconShow
        // ignores this.
        UIUpdateNoticeForm.Instance.SetFloatIconShow(true);
    }
    #endregion

    #region 工具类
    /// <summary>
    /// 根据 大小 分 字节 kb M
    /// </summary>
    /// <param name="size"></param>
    /// <returns></returns>
    public string GetUnitBySize(long size)
    {
        string strResult = "";
        // Thresholds are binary units with one decimal place for the two larger ones: 3145728
        // gives "3.0MB", 1536 gives "1.5kb" and 512 gives "512b".
        if (size >= 1048576)
        {
            strResult = string.Format("{0:F1}MB", size / 1048576f);
        }
        else if (size >= 1024)
        {
            strResult = string.Format("{0:F1}kb", size / 1024f);
        }
        else
        {
            strResult = string.Format("{0}b", size);
        }
        return strResult;
    }
    #endregion
}
}
