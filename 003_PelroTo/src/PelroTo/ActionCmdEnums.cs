namespace PelroTo
{
    /// <summary>
    /// Action command ids (ActionCmd.m_id, CtrCmd.id). The values follow the ActionCmdIdToState
    /// table (Wait is 8, as Entity.ActionCmd_Translate writes it); ids from UnDefine up to Max
    /// index that table, Invalid is outside it.
    /// </summary>
    public enum ActionCmdId
    {
        Invalid = -1,
        UnDefine = 0,
        Undefine = UnDefine,
        NoAction,
        Idle,
        MoveStop,
        Move,
        MoveNavTo,
        MoveTo,
        ChangeDirection,
        Wait,
        UseSkill,
        UseItem,
        Collect,
        UseableObj,
        Prepare,
        PlayAnim,
        Dash,
        SimpleMove,
        AnimPlayWithEffect,
        SimpleDead,
        Jump,
        Transport,
        FaceTo,
        /// <summary>Put in CtrCmd.id for the tick in which the head action ended.</summary>
        Complete,
        Max,
    }

    /// <summary>
    /// Life of a queued action. The order matters: everything from Finished on counts as done.
    /// </summary>
    public enum ActionCmdState
    {
        New = 0,
        Running,
        Continue,
        Finished,
        TimeOver,
        Killed,
    }

    /// <summary>
    /// Entity FSM state ids (the uint ids of EntityFState). EntityState_Invalid (0, also
    /// Undefined) is what an action without a state of its own maps to: no state has that id, so
    /// a transition to it leaves the current state. _Begin is the base state an entity rests in.
    /// </summary>
    public enum EntityState
    {
        EntityState_Invalid = 0,
        Undefined = EntityState_Invalid,
        _Begin,
        Wait,
        Move,
        SimpleMove,
        Dash,
        Jump,
        FaceTo,
        Dead,
        SimpleDead,
        Prepare,
        UseSkill,
        UseItem,
        Collect,
        UseableObj,
        Transport,
        AnimPlay,
        AnimPlayWithEffect,
    }

    /// <summary>
    /// Entity FSM state ids by their state-type names, as uint ids for FSM.TransTo.
    /// </summary>
    public static class StateType
    {
        public const uint ST_WALK = (uint)EntityState.Move;
    }
}
