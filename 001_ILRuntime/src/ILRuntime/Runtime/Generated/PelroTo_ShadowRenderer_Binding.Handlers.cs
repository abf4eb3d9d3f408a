// The handlers that PelroTo_ShadowRenderer_Binding.Register names and PelroTo_ShadowRenderer_Binding.cs does not hold,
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
    unsafe partial class PelroTo_ShadowRenderer_Binding
    {
        /// <summary>
        /// Instance setter for maxShadowCasterDistanceSq. The caller pushes the instance first and
        /// the value second, so the value is at __esp - 1 and the instance at __esp - 2.
        /// </summary>
        static StackObject* set_maxShadowCasterDistanceSq_6(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Returning __esp - 2 removes both slots and pushes no result.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.Single @value = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.ShadowRenderer instance_of_this_method = (global::PelroTo.ShadowRenderer)typeof(global::PelroTo.ShadowRenderer).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // The instance slot refers to an object held in __mStack, so it is freed once the
            // reference is in a local. The float slot needs no freeing.
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.maxShadowCasterDistanceSq = @value;

            return __ret;
        }
    }
}
