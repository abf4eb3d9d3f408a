/*
 * Debugger stepping modes; None is 0, the default value.
 */
namespace ILRuntime.Runtime.Debugger
{
    public enum StepTypes
    {
        None = 0,
        Into = 1,
        Over = 2,
        Out = 3
    }
}
