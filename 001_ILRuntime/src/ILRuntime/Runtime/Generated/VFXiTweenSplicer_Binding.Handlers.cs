// The handlers that VFXiTweenSplicer_Binding.Register names and VFXiTweenSplicer_Binding.cs does not hold,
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
    unsafe partial class VFXiTweenSplicer_Binding
    {
        /// <summary>
        /// Calls the static VFXiTweenSplicer.UIToWorldPos(uiPos, disRate). Two argument slots are
        /// replaced by one Vector3 result.
        /// </summary>
        static StackObject* UIToWorldPos_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // disRate is on top, read as raw float bits.
            global::System.Single @disRate = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::UnityEngine.Vector3 @uiPos = new global::UnityEngine.Vector3();
            // With a registered Vector3 binder, the vector is parsed straight from the slot.
            // Otherwise it is converted from its boxed form and the slot is freed.
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref @uiPos, __intp, ptr_of_this_method, __mStack, true);
            } else {
                @uiPos = (global::UnityEngine.Vector3)typeof(global::UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
                __intp.Free(ptr_of_this_method);
            }

            var result_of_this_method = global::VFXiTweenSplicer.UIToWorldPos(@uiPos, @disRate);

            // The result is pushed the same way it was read: through the binder into __ret,
            // followed by an explicit +1, when one exists.
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.PushValue(ref result_of_this_method, __intp, __ret, __mStack);
                return __ret + 1;
            } else {
                // Without a binder, the Vector3 is pushed as an object. PushObject returns the new
                // stack top itself.
                return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
            }
        }
    }
}
