namespace Common
{
    /// <summary>
    /// ForceSweep sweeps even before the sweeping strategy allows it; ForceCollect collects every
    /// entry that is not refused, whatever its age. The other names are callers' names for these.
    /// </summary>
    public enum DataCacheSweepLevel
    {
        Default = 0x0,
        ForceSweep = 0x1,
        ForceCollect = 0x2,
        /// <summary>
        /// Value 3 must stay the union of ForceSweep and ForceCollect.
        /// </summary>
        All = 0x3, // ForceSweep | ForceCollect

        Normal = Default,
        Low = Default,
        Incremental = Default,
        Acceptable = Default,
        Force = All,
        Full = All,
    }
}
