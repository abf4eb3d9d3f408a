using System.Diagnostics;

namespace SolriTra
{
    /// <summary>
    /// Frame-rate meter and per-frame asset-loading timer. Update is called once a frame; the time
    /// between BeginLoading and EndLoading calls within a frame is summed into loadingTimeMSPerFrame.
    /// </summary>
    public class FPSCounter
    {
        /// <summary>
        /// avgFps counts the frames of this many milliseconds.
        /// </summary>
        private const long AvgIntervalMS = 1000;

        private Stopwatch m_clock = Stopwatch.StartNew();
        private long m_lastFrameMS = -1;
        private float m_fps;
        private float m_avgFps;
        private int m_avgFrames;
        private long m_avgStartMS;
        private long m_loadingBeginMS = -1;
        private long m_loadingMS;

        /// <summary>
        /// Frames per second of the last frame.
        /// </summary>
        public float fps { get { return m_fps; } }

        /// <summary>
        /// Frames per second averaged over the last full interval.
        /// </summary>
        public float avgFps { get { return m_avgFps; } }

        /// <summary>
        /// Milliseconds spent loading in the current frame so far, an open span included.
        /// </summary>
        public long loadingTimeMSPerFrame
        {
            get { return m_loadingMS + (m_loadingBeginMS >= 0 ? m_clock.ElapsedMilliseconds - m_loadingBeginMS : 0); }
        }

        public bool BeginLoading()
        {
            if (m_loadingBeginMS >= 0)
                return false;
            m_loadingBeginMS = m_clock.ElapsedMilliseconds;
            return true;
        }

        public bool EndLoading()
        {
            if (m_loadingBeginMS < 0)
                return false;
            m_loadingMS += m_clock.ElapsedMilliseconds - m_loadingBeginMS;
            m_loadingBeginMS = -1;
            return true;
        }

        public void Update()
        {
            long now = m_clock.ElapsedMilliseconds;
            // A span still open at the frame's end goes on in the next frame from now.
            if (m_loadingBeginMS >= 0)
                m_loadingBeginMS = now;
            m_loadingMS = 0;

            if (m_lastFrameMS >= 0)
            {
                long frameMS = now - m_lastFrameMS;
                m_fps = frameMS > 0 ? 1000f / frameMS : m_fps;
                ++m_avgFrames;
                long span = now - m_avgStartMS;
                if (span >= AvgIntervalMS)
                {
                    m_avgFps = m_avgFrames * 1000f / span;
                    m_avgFrames = 0;
                    m_avgStartMS = now;
                }
            }
            else
            {
                m_avgStartMS = now;
            }
            m_lastFrameMS = now;
        }
    }
}
