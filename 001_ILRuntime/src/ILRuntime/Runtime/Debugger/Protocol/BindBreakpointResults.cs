/*
 * Breakpoint binding outcomes: OK, or the lookup that failed, type or code.
 */
namespace ILRuntime.Runtime.Debugger.Protocol
{
    public enum BindBreakpointResults
    {
        OK = 0,
        TypeNotFound = 1,
        CodeNotFound = 2
    }
}
