/*
 * Continue or Break for iteration, and a hash-and-next-index link.
 */
namespace Common.Collections.Generic
{
    public enum CollectionsIterationOp
    {
        Continue,
        Break,
    }

    internal struct Link
    {
        public int HashCode;
        public int Next;
    }
}
