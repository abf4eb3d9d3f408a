/// <summary>
/// Running byte counters of the pooled vertex buffers: what the buffered lists allocated
/// (Common.BufferedValueList) and what the NGUI buffer reuse saved (IxriNix.ArcReactor.NGUIBoost).
/// </summary>
public static class MemoryHelper
{
    public static long TotalAllocated;
    public static long TotalSaved;
}
