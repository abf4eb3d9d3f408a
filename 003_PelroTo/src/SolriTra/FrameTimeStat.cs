/*
 * Measures per-frame timing from two global hooks and turns it into a frame-time budget that
 * DeferredActionQueue checks before running smoothed actions. PreUpdate marks the frame start and
 * refreshes a smoothed FPS. It also smooths the time spent outside the PreUpdate-to-LateUpdate
 * span, while LateUpdate records how long that span took. budgetRemainMS subtracts the time
 * already used and that outside cost from one frame at the average FPS. Initialize must register
 * both hooks for the budget to be on.
 */
using System;
using UnityEngine;

using Common;
using IxriNix.Base;

namespace SolriTra
{
    public class FrameTimeStat : Singleton<FrameTimeStat>
    {
        const float FPSRefreshTimeout = 0.2f;
        const int MinRefreshFrameCount = 5;

        double m_deltaTime;
        double m_frameEndTime;
        double m_frameBeginTime;
        float m_curFps;
        float m_avgFps;
        float m_avgEngineTimeCost;
        double m_fpsRefreshTimeout;
        double m_fpsCounterStartTime;
        int m_fpsCounter;

        Action _PreUpdate;
        Action _LateUpdate;

        static double Now()
        {
            // Seconds derived from a millisecond tick count, so all timestamps here share one
            // double-precision clock.
            return Utils.GetSystemTicksMS64() * 0.001;
        }

        public double deltaTime { get { return m_deltaTime; } }
        /// <summary>
        /// Duration in seconds from PreUpdate to LateUpdate of the most recent frame that reached
        /// LateUpdate.
        /// </summary>
        public double lastFrameElapsedTime { get { return m_frameEndTime; } }
        public double frameElapsedTime { get { return Now() - m_frameBeginTime; } }

        public int targetFrameRate { get { return Application.targetFrameRate; } set { Application.targetFrameRate = value; } }
        public float fps { get { return m_curFps; } }
        public float avgFps { get { return m_avgFps; } }

        public int budgetRemainMS {
            get {
                if (m_frameBudgetEnable) {
                    // At avgFps 30 the planned frame is about 0.0333 s. With 0.020 s already
                    // elapsed and an outside cost of 0.005 s, about 8 ms remain. The clamp keeps a
                    // zero FPS from dividing by zero, and the result never goes below 0.
                    var fps = Mathf.Clamp(avgFps, 0.1f, 60);
                    float planfTime = 1.0f / fps;
                    float engineTimeCost = (float)frameElapsedTime;

                    return MathLib.FloatToInt(MathLib.ClampNonnegative(planfTime - engineTimeCost - m_avgEngineTimeCost) * 1000f);
                }
                // When the budget is off, this value always passes the budget check in
                // DeferredActionQueue.
                return int.MaxValue;
            }
        }

        public bool frameBudgetEnable {
            get { return m_frameBudgetEnable; }
            set {
                if (m_frameBudgetEnable != value) {
                    m_frameBudgetEnable = value;
                    LogFile.Instance.Log("FrameTimeStat: FrameBudgetEnable = {0}", m_frameBudgetEnable);
                }
            }
        }

        bool m_frameBudgetEnable = true;
        FrameTimeSmoother m_smoother = new FrameTimeSmoother(3);
        FrameTimeSmoother m_engineTimeSmoother = new FrameTimeSmoother(3);

        public FrameTimeStat()
        {
            _PreUpdate = PreUpdate;
            _LateUpdate = LateUpdate;

            Reset();
        }

        public void Reset()
        {
            m_frameBeginTime = Now();
            m_deltaTime = 0;
            m_frameEndTime = 0;

            m_curFps = Application.targetFrameRate;  //初始认为最大
            m_avgFps = m_curFps;//初始认为最大
            m_fpsRefreshTimeout = FPSRefreshTimeout;
            m_fpsCounterStartTime = m_frameBeginTime;
            m_fpsCounter = 0;
            m_smoother.Clear();
            m_smoother.Add(m_curFps);

            m_avgEngineTimeCost = 0;
            m_engineTimeSmoother.Clear();
            m_engineTimeSmoother.Add(0);
        }

        void PreUpdate()
        {
            var now = Now();
            m_deltaTime = now - m_frameBeginTime;
            m_frameBeginTime = now;

            // Counting continues until at least 0.2 s have passed and at least 5 frames were
            // counted. The frame that passes both checks computes FPS from the count and the real
            // elapsed time; for example, 12 frames over 0.2 s gives 60.
            if (m_fpsRefreshTimeout > 0 || m_fpsCounter < MinRefreshFrameCount) {
                m_fpsRefreshTimeout -= m_deltaTime;
                m_fpsCounter++;
            }
            else {
                double timeInterval = now - m_fpsCounterStartTime;
                m_fpsCounterStartTime = now;
                m_fpsRefreshTimeout = FPSRefreshTimeout;

                m_curFps = (float)((double)m_fpsCounter / timeInterval);

                m_smoother.Add(m_curFps);
                m_avgFps = m_smoother.Get();

                m_fpsCounter = 0;
            }

            // Frame length minus the last PreUpdate-to-LateUpdate span estimates the time spent
            // outside that span. It is smoothed and reserved in budgetRemainMS.
            m_engineTimeSmoother.Add(Time.unscaledDeltaTime - (float)m_frameEndTime);
            m_avgEngineTimeCost = m_engineTimeSmoother.Get();
        }

        void LateUpdate()
        {
            var now = Now();
            m_frameEndTime = now - m_frameBeginTime;
        }

        public override void Initialize()
        {
            // The budget is on only if both hooks register, and && skips the LateUpdate
            // registration when PreUpdate fails.
            this.m_frameBudgetEnable = UnityUtils.RegisterGlobalPreUpdate(_PreUpdate) && UnityUtils.RegisterGlobalLateUpdate(_LateUpdate);
            LogFile.Instance.Log("FrameTimeStat.Initialize {0}", this.m_frameBudgetEnable);
        }

        public override void Uninitialize()
        {
            var success = UnityUtils.UnregisterGlobalPreUpdate(_PreUpdate) && UnityUtils.UnregisterGlobalLateUpdate(_LateUpdate);
            LogFile.Instance.Log("FrameTimeStat.Uninitialize {0}", success);
        }

        public static int GetBudgetRemainMS()
        {
            var c = Singleton<FrameTimeStat>.sharedInstance;
            if (c != null)
                return c.budgetRemainMS;
            LogFile.Instance.LogError("FrameTimeStat null!");
            // Without an instance it reports 1 ms, which still counts as budget left.
            return 1;
        }
    }
}
