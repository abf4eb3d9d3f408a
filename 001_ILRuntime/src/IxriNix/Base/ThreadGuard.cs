/*
 * Detects a stalled thread. Initialize takes the calling thread as the target and starts one guard
 * thread, and after that the target must call Tick regularly. Tick counts elapsed milliseconds
 * down and signals a shared event about every ten seconds. When the guard's ten-second wait gets
 * no signal, the guard interrupts the target and logs.
 */
using Common;
using IxriNix.Base;
using System.Threading;

namespace IxriNix.Base
{
    /// <summary>
    /// 线程卡死检测
    /// </summary>
    public class ThreadGuard
    {
        /// <summary>
        /// 线程检查间隔
        /// </summary>
        private const float PulseIntervalMS = 10000f;

        /// <summary>
        /// 线程块时间上限
        /// </summary>
        private const int ThreadBlockTimeLimitMS = 10000;

        /// <summary>
        /// Read and written only through Interlocked, because Uninitialize and the guard run on
        /// different threads; 1 ends the guard loop.
        /// </summary>
        private int m_exit = 0;
        private ManualResetEvent m_pulseEvent = new ManualResetEvent(false);
        private Thread m_guardThread;
        private Thread m_targetThread;
        /// <summary>
        /// Milliseconds left before Tick signals again. It starts at 0, so the first Tick with
        /// elapsed time drives it negative and the next one signals.
        /// </summary>
        private int m_pulseElapsedMS;

        /// <summary>
        /// 上一帧时间
        /// </summary>
        private int m_lastTickTimeMS;

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            m_lastTickTimeMS = Utils.GetSystemTicksMS();

            if (null == m_guardThread)
            {
                m_targetThread = Thread.CurrentThread;
                m_guardThread = new Thread(new ThreadStart(_DoWork));
                m_guardThread.Start();
            }
        }

        /// <summary>
        /// 反初始化
        /// </summary>
        public void Uninitialize()
        {
            if (null != m_guardThread)
            {
                // Setting the event first lets a pending wait return true, so shutting down is not
                // counted as a stall.
                m_pulseEvent.Set();
                Interlocked.Exchange(ref m_exit, 1);
                m_guardThread.Join(1000);
                m_guardThread = null;
            }
            m_targetThread = null;
        }

        /// <summary>
        /// 的tick
        /// </summary>
        public void Tick()
        {
            var tickTimeMS = Utils.GetSystemTicksMS();
            int pastTimeMS = tickTimeMS - m_lastTickTimeMS;

            if (m_pulseElapsedMS < 0)
            {
                if (m_targetThread != null && m_targetThread.IsAlive)
                {
                    m_pulseEvent.Set();
                    m_pulseElapsedMS = ThreadBlockTimeLimitMS;
                }
            }
            else
            {
                m_pulseElapsedMS -= pastTimeMS;
            }

            m_lastTickTimeMS = tickTimeMS;
        }

        /// <summary>
        /// 执行任务
        /// </summary>
        private void _DoWork()
        {
            bool result;
            while (0 == Interlocked.CompareExchange(ref m_exit, 0, 0))
            {
                result = m_pulseEvent.WaitOne(ThreadBlockTimeLimitMS);

                m_pulseEvent.Reset();

                if (!result && m_targetThread != null)
                {
                    // This raises ThreadInterruptedException in the target only when it is, or
                    // next becomes, blocked in a wait, sleep or join.
                    m_targetThread.Interrupt();
                    LogFile.Instance.Log("Main thread stuck!");
                }

                Thread.Sleep(1000);
            }
        }
    }
}
