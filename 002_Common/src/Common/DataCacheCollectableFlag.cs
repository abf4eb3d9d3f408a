namespace Common
{
    /// <summary>
    /// 缓冲集合当前数据的垃圾收集判定
    /// What a cache's collectable callback says about one entry during a sweep. Callers name the
    /// same answers differently; each name below is one of the base values.
    /// </summary>
    public enum DataCacheCollectableFlag
    {
        None = 0x0,             // 未知: the entry's age decides (the generation strategy)
        No = 0x1,               // 不回收
        Yes = 0x2,              // 可回收
        /// <summary>
        /// Touching is set together with Yes while collecting, so test it as a flag.
        /// </summary>
        Touching = 0x4,         // 正在回收(+Yes)
        BreakCollect = 0x8,     // 打断回收
        /// <summary>
        /// Combined with No: the entry is kept unless its age says it may go.
        /// </summary>
        TimeoutCheckFirst = 0x10,
        /// <summary>
        /// The entry is removed without the erase callback (nothing left to free).
        /// </summary>
        Dropout = 0x20,

        Accept = None,
        RejectSoft = No,
        RejectForbidSweep = BreakCollect,
        CanEvict = None,
        Unused = No,
        GenerationCollectable = None,
        AccessCollectable = None,
        Pass = Yes,
        DontDestroyNow = No,
        Bypass = No,
        Collcted = Yes,
        Normal = None,
    }
}
