namespace PelroTo
{
    /// <summary>
    /// Shape of a dynamic path blocker.
    /// </summary>
    public enum DyBlockType
    {
        AABB = 0,
        Circle,
        OBB,
    }
}
