namespace Common
{
    /// <summary>
    /// Running byte totals of the memory tricks: TotalSaved counts the bytes that were handed over
    /// without a copy (shortened pooled arrays), TotalAllocated the bytes that pools had to allocate.
    /// </summary>
    public static class MemoryHelper
    {
        public static long TotalSaved;
        public static long TotalAllocated;
    }
}
