namespace Common
{
    public enum DataCacheSweepLevel
    {
        Default = 0x0,
        ForceSweep = 0x1,
        ForceCollect = 0x2,
        /// <summary>
        /// Value 3 must stay the union of ForceSweep and ForceCollect.
        /// </summary>
        All = 0x3, // ForceSweep | ForceCollect
    }
}
