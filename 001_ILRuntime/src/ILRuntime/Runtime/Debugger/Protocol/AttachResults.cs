/*
 * Debugger attach outcomes: OK is 0 and AlreadyAttached is 1.
 */
namespace ILRuntime.Runtime.Debugger.Protocol
{
    public enum AttachResults
    {
        OK = 0,
        AlreadyAttached = 1
    }
}
