namespace SystemEX
{
    /// <summary>
    /// Delegate shapes with more parameters than the script host's delegate adaptors take from
    /// System, and a Func and an Action whose parameters are all by reference.
    /// </summary>
    public delegate void Action<T1, T2, T3, T4, T5>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5);

    public delegate TResult Func<T1, T2, T3, T4, T5, TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5);

    public delegate TResult Func_ByRef<T1, T2, T3, T4, TResult>(ref T1 arg1, ref T2 arg2, ref T3 arg3, ref T4 arg4);

    public delegate void Action_ByRef<T1, T2>(ref T1 arg1, ref T2 arg2);
}
