/*
 * Internal kinds of exception handler clause in a method body: Catch 0, Finally 1 and Fault 2.
 */
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Utils;
using ILRuntime.CLR.Method;

namespace ILRuntime.CLR.Method
{
    internal enum ExceptionHandlerType
    {
        Catch = 0,
        Finally = 1,
        Fault = 2,
    }
}
