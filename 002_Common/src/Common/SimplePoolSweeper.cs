/*
 * Keeps three parallel callback lists, one entry per registered pool, for sweeping, size reporting
 * and ticking. Register appends to all three together, which keeps the lists the same length, so
 * Tick can index the tick callbacks by the size list's count. Tick turns frame deltas into a
 * once-per-second call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    public static class SimplePoolSweeper
    {
        private static List<Action> sweepActionList = new List<Action>();
        private static List<Func<int>> getTotalSizeActionList = new List<Func<int>>();
        private static List<Action<float>> tickActionList = new List<Action<float>>();
        private static float m_tickTimeInterval = 1.0f;

        /// <summary>
        /// Calls GetTotalSize on the shared BlockPool instances for five element types and discards
        /// the results, so those instances are reached when the sweeper is first used.
        /// </summary>
        static SimplePoolSweeper()
        {
            BlockPool<int>.sharedInstance.GetTotalSize();
            BlockPool<Vector2>.sharedInstance.GetTotalSize();
            BlockPool<Vector3>.sharedInstance.GetTotalSize();
            BlockPool<Vector4>.sharedInstance.GetTotalSize();
            BlockPool<Color32>.sharedInstance.GetTotalSize();
        }

        /// <summary>
        /// 强制回收所有的内存池(不包含BlockPool)。
        /// </summary>
        public static void Sweep()
        {
            for (int i = 0; i < sweepActionList.Count; i++)
            {
                sweepActionList[i]();
            }
        }

        /// <summary>
        /// 获得所有内存池(不包含BlockPool)总占用内存(字节单位)
        /// </summary>
        public static int GetTotalSize()
        {
            int totalSize = 0;
            for (int i = 0; i < getTotalSizeActionList.Count; i++)
            {
                totalSize += getTotalSizeActionList[i]();
            }
            return totalSize;
        }

        /// <summary>
        /// 累计时间满一秒后，调用所有已注册的池的Tick。
        /// </summary>
        /// <param name="dtTime">间隔的时间差</param>
        public static void Tick(float dtTime)
        {
            // Counts down the remaining time; with deltas of 0.4 it reaches -0.2 on the third tick
            // and fires, and the overshoot is dropped at reset.
            if (m_tickTimeInterval > 0)
            {
                m_tickTimeInterval -= dtTime;
            }

            if (m_tickTimeInterval <= 0.0f)
            {
                // The reset comes before the loop, so every tick callback receives 1.0 rather than
                // the elapsed time.
                m_tickTimeInterval = 1.0f;
                for (int i = 0; i < getTotalSizeActionList.Count; i++)
                {
                    tickActionList[i](m_tickTimeInterval);
                }
            }
        }

        public static void Register(Action sweepAction, Func<int> getTotalSizeAction, Action<float> tickAction)
        {
            sweepActionList.Add(sweepAction);
            getTotalSizeActionList.Add(getTotalSizeAction);
            tickActionList.Add(tickAction);
        }
    }
}
