namespace CalraBex
{
    /// <summary>
    /// The engine callback running at the moment (SolriTra.GlobalStatus.curMonoCallType, set
    /// through MonoCallTypeGuard); _Any when none was named.
    /// </summary>
    public enum MonoCallType
    {
        _Any,
        Update,
        FixedUpdate,
        LateUpdate,
        NpcUpdate,
    }
}
