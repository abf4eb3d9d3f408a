using System;
namespace Common
{
    /// <summary>
    /// Snapshot of one pool's counters; SpareSize is a callback that computes the spare count when
    /// needed.
    /// </summary>
    public struct SimplePoolStatisticsData
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string PoolName;

        /// <summary>
        /// 碎块数量
        /// </summary>
        public int BlockCount;

        /// <summary>
        /// 创建峰值
        /// </summary>
        public int TotalCreate;

        /// <summary>
        /// 销毁数量
        /// </summary>
        public int TotalDestory;

        /// <summary>
        /// 使用峰值
        /// </summary>
        public int TotalUsed;

        /// <summary>
        /// 闲置峰值
        /// </summary>
        public int SpareMax;

        /// <summary>
        /// 平均闲置
        /// </summary>
        public int SpareAverage;

        /// <summary>
        /// 最新闲置
        /// </summary>
        public int SpareCurrent;

        /// <summary>
        /// 计算闲置
        /// </summary>
        public Func<int> SpareSize;

        public float Time;

        /// <summary>
        /// Unsigned 64-bit, so long sessions do not overflow the frame counter.
        /// </summary>
        public UInt64 FrameCount;

        /// <summary>
        /// Running total of spare counts, e.g. dividing by FrameCount can give an average.
        /// </summary>
        public UInt64 AdditiveSpare;
    }
}
