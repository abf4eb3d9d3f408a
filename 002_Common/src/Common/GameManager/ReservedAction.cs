namespace Common.GameManager
{
    /// <summary>
    /// 下次循环预约动作,终止/挂起
    /// </summary>
    public enum ReservedAction
    {
        /// <summary>
        /// Values are bit flags: OnlyTick | OnlyRender equals TickAndRender, and Suspend is 0
        /// meaning neither.
        /// </summary>
        Suspend = 0x0,
        OnlyTick = 0x1,
        OnlyRender = 0x2,
        TickAndRender = 0x3,
        /// <summary>
        /// Terminate uses its own bit, so it does not overlap the tick and render bits.
        /// </summary>
        Terminate = 0x4,
        /// <summary>
        /// What a new StateCue holds until its first action is set.
        /// </summary>
        Enter = 0x8,
        /// <summary>
        /// Flag (StateCue.StopRecursiveFlag) that a cue keeps apart from the action.
        /// </summary>
        StopRecursive = 0x40000000,
    }
}
