namespace Common.GameManager
{
    /// <summary>
    /// Lifecycle states in declared order, from New through the transitions to Exited; from
    /// Finishing on, a cue only moves to Exited.
    /// </summary>
    public enum StateType
    {
        New,
        TransIn,
        Running,
        Suspend,
        TransOut,
        Finishing,
        Exited
    }
}
