namespace Common
{
    /// <summary>
    /// 缓冲集合当前数据的垃圾收集判定
    /// </summary>
    public enum DataCacheCollectableFlag
    {
        None = 0x0,             // 未知
        No = 0x1,               // 不回收
        Yes = 0x2,              // 可回收
        /// <summary>
        /// Touching is set together with Yes while collecting, so test it as a flag.
        /// </summary>
        Touching = 0x4,         // 正在回收(+Yes)
        BreakCollect = 0x8,     // 打断回收
    }
}
