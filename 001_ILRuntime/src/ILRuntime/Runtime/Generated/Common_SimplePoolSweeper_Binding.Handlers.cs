// The handlers that Common_SimplePoolSweeper_Binding.Register names and Common_SimplePoolSweeper_Binding.cs does not hold,
// written as the binding generator writes its handlers.
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class Common_SimplePoolSweeper_Binding
    {
        /// <summary>
        /// Forwards the static SimplePoolSweeper.Tick(dtTime). There is no instance, so the only
        /// slot is the float at __esp - 1.
        /// </summary>
        static StackObject* Tick_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Tick returns nothing, so returning __esp - 1 pops the argument and pushes nothing.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The float is inline in the slot's bits, so there is nothing to Free.
            global::System.Single @dtTime = *(float*)&ptr_of_this_method->Value;

            global::Common.SimplePoolSweeper.Tick(@dtTime);

            return __ret;
        }
    }
}
