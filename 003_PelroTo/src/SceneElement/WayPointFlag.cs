namespace SceneElement
{
    /// <summary>
    /// Per-waypoint flags (stored as an Int16). IngnoredBlocks: the planner does not test the
    /// line of sight from the previous point to this one.
    /// </summary>
    [System.Flags]
    public enum WayPointFlag : short
    {
        None = 0,
        IngnoredBlocks = 1,
    }
}
