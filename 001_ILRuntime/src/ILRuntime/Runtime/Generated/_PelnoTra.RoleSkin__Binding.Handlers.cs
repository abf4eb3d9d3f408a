// The handlers that PelnoTra_RoleSkin_Binding.Register names and _PelnoTra.RoleSkin__Binding.cs does not hold,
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
    unsafe partial class PelnoTra_RoleSkin_Binding
    {
        /// <summary>
        /// Handler for RoleSkin.FindPassenger(id). id is at __esp - 1 and the instance at __esp -
        /// 2. The result is pushed into __ret = __esp - 2, the instance's slot, so the call pops
        /// two slots and pushes one.
        /// </summary>
        static StackObject* FindPassenger_31(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // id is read as the 8-byte ulong bits of the slot, which is not freed.
            global::System.UInt64 @id = *(ulong*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.RoleSkin instance_of_this_method = (global::PelnoTra.RoleSkin)typeof(global::PelnoTra.RoleSkin).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.FindPassenger(@id);

            object obj_result_of_this_method = result_of_this_method;
            // A result that is a CrossBindingAdaptorType is pushed as its ILInstance. This way
            // script code receives its own object rather than the host-side adaptor. Any other
            // result, including null, is pushed as it is.
            if(obj_result_of_this_method is CrossBindingAdaptorType)
            {
                return ILIntepreter.PushObject(__ret, __mStack, ((CrossBindingAdaptorType)obj_result_of_this_method).ILInstance);
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
