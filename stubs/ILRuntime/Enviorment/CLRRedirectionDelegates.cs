// Stand-in for ILRuntime's handler delegates that the repo's CLRDelegates.cs does not hold: a
// method redirection and a field binding work on the value stack (see ILIntepreter, StackObject).
using System.Collections.Generic;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Enviorment
{
    /// <summary>
    /// Runs a host method for script code: the arguments (instance first) sit below esp; it frees
    /// them, pushes the result at the first of them and returns the slot after the result.
    /// </summary>
    public unsafe delegate StackObject* CLRRedirectionDelegate(ILIntepreter intp, StackObject* esp, IList<object> mStack, CLRMethod method, bool isNewObj);

    /// <summary>Copies a field of target to the slot esp (and returns the next), or assigns it from the slot.</summary>
    public unsafe delegate StackObject* CLRFieldBindingDelegate(ref object target, ILIntepreter intp, StackObject* esp, IList<object> mStack);
}
