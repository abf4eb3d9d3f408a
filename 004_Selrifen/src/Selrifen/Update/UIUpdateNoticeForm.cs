/*
 * Drives the in-game download notice overlay. It shows a spinning floating icon with a percentage,
 * a details panel with size text and a pause/resume button, and a centre dialog when a scene
 * download would start off WiFi. m_progressType selects what is tracked: BaseProgress follows the
 * background base-resource download begun through OpenBaseUI, CurProgress follows a scene download
 * begun through OpenCurSceneUI and the OK path, and None stops all per-frame work. Update calls
 * RefreshProgress, which once per second reads totals, speed and finish flags from UpdateSystem,
 * writes results back into it and moves between states as downloads end. All download actions go
 * through UpdateSystem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Selrifen.Update
{
    public class UIUpdateNoticeForm : MonoBehaviour
    {
        /// <summary>
        /// None makes Update return at once, so the icon stops spinning and no totals are read.
        /// CurProgress also keeps the base-UI coroutine waiting until the scene download ends.
        /// </summary>
        private enum ProgressType
        {
            None,
            BaseProgress,
            CurProgress,
        }

        private ProgressType m_progressType = ProgressType.None;
        private Transform m_floatTrans;
        private GameObject m_floatIconBtn;
        private Transform m_floatIcon;
        private UILabel m_floatLabel;
        /// <summary>
        /// Degrees per second applied to the icon. It starts at 30 and is replaced from the
        /// download speed each second, but only while in BaseProgress.
        /// </summary>
        private float m_rotateSpeed = 30f;
        private Transform m_centerTrans;
        private Transform m_descPanelTrans;
        private UILabel m_downloadProgressInfo;
        private UISprite m_downloadProgressBar;
        private GameObject m_playOrPauseBtn;
        private UISprite m_pauseSprite;
        /// <summary>
        /// Seconds accumulated since the last progress refresh; reset to zero once it reaches one.
        /// </summary>
        private float m_timeDelta;
        private float m_rotateDeltaZ;
        /// <summary>
        /// After a play/pause click m_clickEnable goes false, and this counts frame time up to 2
        /// seconds before clicks are accepted again.
        /// </summary>
        private float m_clickEnableTimeDown = 0f;
        private bool m_clickEnable = true;

        /// <summary>
        /// Base total captured when the base UI opens. It is used only for the details text;
        /// RefreshProgress reads the live total instead.
        /// </summary>
        private long m_baseTotalSize;
        private long m_curNeedDownloadSize;
        private Vector3 roteV3 = Vector3.zero;
        private bool m_init = false;

        /// <summary>
        /// Set once the base download is reported finished. From then on SetFloatIconShow is
        /// ignored, and a finished scene download hides the icon instead of returning to base
        /// tracking.
        /// </summary>
        private bool m_isBaseDownloadFinished = false;
        /// <summary>
        /// Last known pause state of the base download, refreshed from UpdateSystem when the
        /// details panel opens or the button is clicked; OpenCurSceneUI reads it.
        /// </summary>
        private bool m_pauseState = false;

        /// <summary>
        /// OkAction and NoAction are invoked from the OK and No buttons of the non-WiFi dialog; a
        /// null action is skipped.
        /// </summary>
        public System.Action OkAction;
        public System.Action NoAction;

        /// <summary>
        /// Checkbox state from the non-WiFi dialog, reset to true each time the dialog is built.
        /// When true, OpenCurSceneUI skips the dialog.
        /// </summary>
        public bool ChooseFrameBtn = false;

        static UIUpdateNoticeForm m_instance;
        /// <summary>
        /// Builds the form lazily on first access. It loads the prefab from Resources, attaches it
        /// under the object named UIRoot, takes or adds this component on the loaded object, caches
        /// widgets in OnInit and then hides it. The first access therefore returns an inactive
        /// form.
        /// </summary>
        public static UIUpdateNoticeForm Instance
        {
            get
            {
                if (m_instance == null)
                {
                    GameObject go = GameObject.Find("UIRoot");
                    GameObject prefab = UpdateCenter.LoadPrefabFromResources("Launcher/AppUpdater/UIRoot/UIUpdateNoticeForm", "UIUpdateNoticeForm");
                    UpdateCenter.AddChild(go, prefab);
                    m_instance = prefab.GetComponent<UIUpdateNoticeForm>(); ;
                    if (m_instance == null)
                    {
                        m_instance = prefab.AddComponent<UIUpdateNoticeForm>();
                    }
                    m_instance.OnInit();
                    m_instance.Close();
                }

                return m_instance;
            }
        }

        private void OnInit()
        {
            // The lookups run in this order because the icon, label and panel children are
            // searched under transforms found just before. A missing path makes the following
            // GetComponent or gameObject access throw.
            m_floatTrans = NGUITools.Find(this.transform, "FloatIcon/FloatIcon");
            m_floatIconBtn = m_floatTrans.gameObject;
            m_floatIcon = NGUITools.Find(m_floatTrans, "icon");
            m_floatLabel = NGUITools.Find(m_floatTrans, "Label").GetComponent<UILabel>();

            m_centerTrans = NGUITools.Find(this.transform, "Center");
            m_descPanelTrans = NGUITools.Find(this.transform, "DescPanel");
            m_downloadProgressInfo = NGUITools.Find(m_descPanelTrans, "ValueBG/Label").GetComponent<UILabel>();
            m_downloadProgressBar = NGUITools.Find(m_descPanelTrans, "ValueBG/ProgressBar").GetComponent<UISprite>();
            m_playOrPauseBtn = NGUITools.Find(m_descPanelTrans, "PauseBtn").gameObject;
            m_pauseSprite = m_playOrPauseBtn.GetComponent<UISprite>();
            // Clicking the floating icon reopens the details panel in whichever mode is current.
            UIEventListener.Get(m_floatIconBtn).onClick = (GameObject floatIconBtn) =>
            {
                ShowDownloadInfoPanel(true);
            };

            // Update does nothing until this flag is set.
            m_init = true;
        }

        /// <summary>
        /// Polls while a scene download is tracked, so the base UI never takes over in the middle
        /// of one. Afterwards it shows the icon only if bytes remain, otherwise it hides the whole
        /// form.
        /// </summary>
        IEnumerator ChickOpenBaseUI()
        {
            while (true)
            {
                if (m_progressType == ProgressType.CurProgress)
                    yield return CoroInstructions.WaitForSeconds_1;
                else
                    break;
            }
            
            m_baseTotalSize = UpdateSystem.Instance.BackDownloadTotalSize;
            long totalloadSize = UpdateSystem.Instance.GetTotalDownloadedSize();
            // Example: a 200MB total with 200MB downloaded fails this test and the form is
            // deactivated; with 150MB downloaded, tracking switches to BaseProgress.
            if (m_baseTotalSize > totalloadSize)
            {
                m_progressType = ProgressType.BaseProgress;
                m_floatTrans.gameObject.SetActive(true);
                m_isBaseDownloadFinished = false;

                // Hides the non-WiFi dialog, which may still be open from a scene request.
                ShowNoWiFiTip(false);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void OpenBaseUI()
        {
            // The object is activated before StartCoroutine because Unity does not run coroutines
            // on an inactive object.
            gameObject.SetActive(true);
            StartCoroutine(ChickOpenBaseUI());
        }



        public void OpenCurSceneUI(long needDownloadSize, bool isWiFi)
        {
            gameObject.SetActive(true);
            m_curNeedDownloadSize = needDownloadSize;
            m_floatTrans.gameObject.SetActive(true);

            // The non-WiFi dialog appears only when all three tests fail: not on WiFi,
            // ChooseFrameBtn false, and the base download last seen paused. Otherwise scene
            // tracking starts at once and the details panel opens.
            if (isWiFi || ChooseFrameBtn||m_pauseState == false)
            {
                OnClickOkBtn();
                ShowDownloadInfoPanel(true);
            }
            else
            {
                ShowNoWiFiTip(true);
            }
        }

        public void SetFloatIconShow(bool show)
        {
            // Ignored before OnInit has cached the icon and after the base download has finished.
            if (m_floatIconBtn != null && m_isBaseDownloadFinished == false)
                m_floatIconBtn.SetActive(show);
        }

        /// <summary>
        /// Rebuilt on every show: children are looked up again and handlers reassigned. Because
        /// onClick is assigned rather than added to, reopening replaces earlier handlers instead of
        /// stacking them.
        /// </summary>
        private void ShowDownloadInfoPanel(bool show)
        {
            m_descPanelTrans.gameObject.SetActive(show);
            if (show)
            {
                GameObject mask = NGUITools.Find(m_descPanelTrans, "Mask").gameObject;
                UILabel descLabel = NGUITools.Find(m_descPanelTrans, "Desc").GetComponent<UILabel>();
                GameObject okBtn = NGUITools.Find(m_descPanelTrans, "Button").gameObject;
                NGUITools.Find(m_descPanelTrans, "Button/Label").GetComponent<UILabel>().text = Updatelanguage.GetStringByName("ikown");

                UIEventListener.Get(okBtn).onClick = (GameObject _ikownBtn) =>
                {
                    m_descPanelTrans.gameObject.SetActive(false);
                };

                // Base mode shows the play/pause button with the sprite matching the download's
                // current pause state. Scene mode hides the button and describes the scene size
                // instead.
                if (m_progressType == ProgressType.BaseProgress)
                {
                    descLabel.text = string.Format(Updatelanguage.GetStringByName("base_download_desc"), UpdateSystem.Instance.GetUnitBySize(m_baseTotalSize));
                    

                    m_playOrPauseBtn.SetActive(true);
                    m_pauseState = UpdateSystem.Instance.IsBaseResPaused();
                    if (m_pauseState)
                    {
                        m_pauseSprite.spriteName = "Play";
                    }
                    else
                    {
                        m_pauseSprite.spriteName = "stop";
                    }

                    // Reads the pause state fresh on each click rather than trusting m_pauseState.
                    // Resume goes through OnClickResumeBtn, which resumes all downloads, while
                    // pause stops only the base download. Further clicks are blocked until
                    // UpdatePlayAndStopBtnClickable re-enables them after 2 seconds.
                    UIEventListener.Get(m_playOrPauseBtn).onClick = (GameObject _playOrPauseBtn) =>
                    {
                        if (m_clickEnable)
                        {
                            m_pauseState = UpdateSystem.Instance.IsBaseResPaused();

                            if (m_pauseState)
                            {
                                OnClickResumeBtn();
                                m_pauseState = false;
                            }
                            else
                            {
                                UpdateSystem.Instance.PauseBaseResDownload();
                                m_pauseSprite.spriteName = "Play";
                                m_pauseState = true;
                            }

                            m_clickEnable = false;
                        }

                    };
                }
                else
                {
                    m_playOrPauseBtn.SetActive(false);
                    descLabel.text = string.Format(Updatelanguage.GetStringByName("curscene_download_desc"), UpdateSystem.Instance.GetUnitBySize(m_curNeedDownloadSize));
                }

                // Tapping the mask closes the panel except during a scene download; the button
                // inside closes it in either mode.
                UIEventListener.Get(mask).onClick = (GameObject _descPanelMask) =>
                {
                    if (m_progressType != ProgressType.CurProgress)
                        m_descPanelTrans.gameObject.SetActive(false);
                };
            }
        }

        private void RefreshProgress()
        {
            // Example: at 60 frames per second deltaTime is about 0.0167, so the block below runs
            // about every 60 frames. Any time beyond one second is dropped because the counter is
            // reset to zero rather than reduced.
            m_timeDelta += UnityEngine.Time.deltaTime;
            if (m_timeDelta >= 1)
            {
                m_timeDelta = 0f;
                long total = 0;
                long downloaded = 0;
                // The speed is stored back into UpdateSystem so the label and the base-mode icon
                // speed use the same sample.
                UpdateSystem.Instance.DownLoadSpeed = UpdateSystem.Instance.GetDownloadSpeed();

                if (m_progressType == ProgressType.BaseProgress)
                {
                    total = UpdateSystem.Instance.BackDownloadTotalSize;
                    downloaded = UpdateSystem.Instance.GetTotalDownloadedSize();

                    // The long speed is divided by the integer 5000 before conversion to float.
                    // For example, 150000 gives 30 degrees per second, and anything below 5000
                    // gives 0, which stops the spin.
                    m_rotateSpeed = (UpdateSystem.Instance.DownLoadSpeed / 5000);
                    // On finish the state drops to None, so Update stops refreshing and this
                    // branch runs once. The icon and panel are hidden and the finish callback
                    // registered in UpdateSystem runs.
                    if (UpdateSystem.Instance.IsBaseResDownloadFinish())
                    {
                        Debug.Log("====================== BaseResDownloadFinish");
                        IxberaPlatformTool.LogUpdateEvent("update", "game", "", "", "", "", "BackDownloadEnd", "");

                        m_progressType = ProgressType.None;
                        m_isBaseDownloadFinished = true;
                        m_floatTrans.gameObject.SetActive(false);
                        ShowDownloadInfoPanel(false);
                        UpdateSystem.Instance.OnDownloadFinished();
                    }
                }
                else if (m_progressType == ProgressType.CurProgress)
                {
                    UpdateSystem.Instance.GetCurSceneTotalResSize(out total, out downloaded);
                    if (UpdateSystem.Instance.IsCurSceneDownloadFinish())
                    {

                        // After a scene download ends, tracking returns to BaseProgress if a
                        // background download was triggered and has not finished, and the icon
                        // stays visible. Otherwise everything is hidden.
                        if (UpdateSystem.Instance.backDownloadState == UpdateSystem.BackDownloadState.AlreadyTriggerDownload)
                        {
                            if (m_isBaseDownloadFinished)
                            {
                                m_progressType = ProgressType.None;
                                m_floatTrans.gameObject.SetActive(false);
                                ShowDownloadInfoPanel(false);
                            }
                            else
                            {
                                m_progressType = ProgressType.BaseProgress;
                                ShowDownloadInfoPanel(false);
                            }
                        }
                        else
                        {
                            m_progressType = ProgressType.None;
                            m_floatTrans.gameObject.SetActive(false);
                            ShowDownloadInfoPanel(false);
                        }

                        // Totals are read again after the finish check. A mismatch such as 48MB of
                        // 50MB marks the scene download as failed, yet CurSceneDownloadFinish is
                        // set true in both cases.
                        UpdateSystem.Instance.GetCurSceneTotalResSize(out total, out downloaded);
                        if (downloaded != total) UpdateSystem.Instance.CurSceneDownloadFail = true;
                        else UpdateSystem.Instance.CurSceneDownloadFail = false;
                        UpdateSystem.Instance.CurSceneDownloadFinish = true;
                    }
                }
                // The label and bar are also updated in the tick where the state has just become
                // None, so the last figures stay on screen. Example: 30MB of 120MB fills 0.25 and
                // shows 25%; the int cast truncates, so 0.999 shows 99%.
                m_downloadProgressInfo.text = string.Format("{0}/{1} ({2}/s)", UpdateSystem.Instance.GetUnitBySize(downloaded), UpdateSystem.Instance.GetUnitBySize(total),
                    UpdateSystem.Instance.GetUnitBySize(UpdateSystem.Instance.DownLoadSpeed));

                m_downloadProgressBar.fillAmount = total > 0 ? (float)downloaded / (float)total : 0f;
                m_floatLabel.text = ((int)(m_downloadProgressBar.fillAmount * 100)).ToString() + "%";
            }

            // Runs every frame, not only on refresh ticks. The angle wraps at 360 and is applied
            // as a negative Z rotation.
            m_rotateDeltaZ += m_rotateSpeed * Time.deltaTime;
            if (m_rotateDeltaZ >= 360)
            {
                m_rotateDeltaZ -= 360;
            }
            roteV3.z = -m_rotateDeltaZ;
            m_floatIcon.transform.localRotation = UnityEngine.Quaternion.Euler(roteV3);
        }

        /// <summary>
        /// Builds the non-WiFi dialog showing the size still needed. OK moves into scene tracking,
        /// No only closes the dialog, and the frame toggles ChooseFrameBtn.
        /// </summary>
        private void ShowNoWiFiTip(bool show)
        {
            m_centerTrans.gameObject.SetActive(show);
            if (show)
            {
                string msg = string.Format(Updatelanguage.GetStringByName("next_scence_download_tip"), UpdateSystem.Instance.GetUnitBySize(m_curNeedDownloadSize));
                UILabel msgLabel = NGUITools.Find(m_centerTrans, "MsgLabel").GetComponent<UILabel>();
                UILabel warningLabel = NGUITools.Find(m_centerTrans, "WarningLabel").GetComponent<UILabel>();
                UILabel goLabel = NGUITools.Find(m_centerTrans, "goLabel").GetComponent<UILabel>();
                GameObject okBtn = NGUITools.Find(m_centerTrans, "OkBtn").gameObject;
                GameObject noBtn = NGUITools.Find(m_centerTrans, "NoBtn").gameObject;
                GameObject frameBtn = NGUITools.Find(m_centerTrans, "Frame").gameObject;
                GameObject frameTick = NGUITools.Find(m_centerTrans, "Frame/Get").gameObject;
                msgLabel.text = msg;
                warningLabel.text = Updatelanguage.GetStringByName("notice_notwifi");
                goLabel.text = Updatelanguage.GetStringByName("not_callme_download");

                // 恢复默认状态
                ChooseFrameBtn = true;
                // The tick mirrors ChooseFrameBtn, which OpenCurSceneUI reads on its next call.
                frameTick.SetActive(ChooseFrameBtn);

                UIEventListener.Get(frameBtn).onClick = (GameObject _frameBtn) =>
                {
                    ChooseFrameBtn = !ChooseFrameBtn;
                    frameTick.SetActive(ChooseFrameBtn);
                };
                UIEventListener.Get(okBtn).onClick = (GameObject _okBtn) =>
                {
                    OnClickOkBtn();
                };

                UIEventListener.Get(noBtn).onClick = (GameObject _noBtn) =>
                {
                    OnClickNoBtn();
                };
            }
        }

        private void OnClickResumeBtn()
        {
            // ResumeAll resumes every download kind, not only base resources; the stop sprite
            // marks a running download.
            UpdateSystem.Instance.ResumeAll();
            m_pauseSprite.spriteName = "stop";
        }

        /// <summary>
        /// 非WIFI环境下继续并进入下载流程
        /// </summary>
        private void OnClickOkBtn()
        {
            // Entering CurProgress makes Update start refreshing scene totals and keeps any
            // pending base-UI coroutine waiting.
            m_progressType = ProgressType.CurProgress;
            m_centerTrans.gameObject.SetActive(false);
            if (OkAction != null)
                OkAction();
        }

        /// <summary>
        /// 非WIFI环境下继续取下载流程(继续游戏)
        /// </summary>
        private void OnClickNoBtn()
        {
            // Leaves m_progressType unchanged, so any running base tracking continues; only the
            // dialog closes.
            m_centerTrans.gameObject.SetActive(false);

            if (NoAction != null)
            {
                NoAction();
            }
        }

        /// <summary>
        /// On WiFi, a triggered but unfinished background download is resumed and the icon shown.
        /// On 4G it is paused unless Choose4GBackDownload is set. With no network the base download
        /// is paused whatever its state.
        /// </summary>
        private void NetWorkChangeState(E_NetWorkState workState)
        {
            switch (workState)
            {
                case E_NetWorkState.Net_WiFi:
                    {
                        if (UpdateSystem.Instance.backDownloadState == UpdateSystem.BackDownloadState.AlreadyTriggerDownload)
                        {
                            if (!m_isBaseDownloadFinished)
                            {
                                m_floatTrans.gameObject.SetActive(true);
                                UpdateSystem.Instance.ResumeAll();
                                m_pauseSprite.spriteName = "stop";
                            }
                        }

                        break;
                    }
                case E_NetWorkState.Net_4G:
                    {
                        if (UpdateSystem.Instance.backDownloadState == UpdateSystem.BackDownloadState.AlreadyTriggerDownload)
                        {
                            if (!UpdateSystem.Instance.Choose4GBackDownload)
                            {
                                UpdateSystem.Instance.PauseBaseResDownload();
                                m_pauseSprite.spriteName = "Play";
                            }
                        }

                        break;
                    }
                case E_NetWorkState.No_Enable:
                    {
                        UpdateSystem.Instance.PauseBaseResDownload();
                        m_pauseSprite.spriteName = "Play";

                        break;
                    }
                default:
                    break;
            }
        }


        private void UpdatePlayAndStopBtnClickable()
        {
            if (!m_clickEnable)
            {
                // Counts only while Update runs, so the cooldown freezes whenever the state is
                // None.
                m_clickEnableTimeDown += Time.deltaTime;

                if (m_clickEnableTimeDown >= 2)
                {
                    m_clickEnable = true;
                    m_clickEnableTimeDown = 0f;
                }
            }
        }

        private void Update()
        {
            if (!m_init)
                return;

            // With nothing tracked, progress refresh, rotation and the click cooldown all stop.
            if (m_progressType == ProgressType.None)
                return;

            RefreshProgress();

            UpdatePlayAndStopBtnClickable();
        }

        private void OnDestroy()
        {
        }

        /// <summary>
        /// Deactivates rather than destroys, so m_instance stays valid for the next OpenBaseUI or
        /// OpenCurSceneUI.
        /// </summary>
        private void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
