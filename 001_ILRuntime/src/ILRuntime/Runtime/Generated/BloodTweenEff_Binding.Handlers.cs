// The handlers that BloodTweenEff_Binding.Register names and BloodTweenEff_Binding.cs does not hold,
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
    unsafe partial class BloodTweenEff_Binding
    {
        /// <summary>
        /// Setter handler for the SetCurValue property. The stack holds the instance and then the
        /// value, so the value is one slot below __esp and the instance is two below.
        /// </summary>
        static StackObject* set_SetCurValue_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The result pointer marks the instance slot. Returning it unchanged pops both slots,
            // and nothing is pushed as a result.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // A float travels in the slot's Value field as its raw bits, so it is read back
            // through a float pointer rather than converted.
            global::System.Single @value = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::BloodTweenEff instance_of_this_method = (global::BloodTweenEff)typeof(global::BloodTweenEff).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.SetCurValue = @value;

            return __ret;
        }

        /// <summary>
        /// Handler for SetCurValueEffect(value, isPlayEffect). Arguments come off from the top
        /// down, so the last parameter is read first and the instance sits three slots below __esp.
        /// </summary>
        static StackObject* SetCurValueEffect_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // A bool is stored as an integer; only 1 reads as true.
            global::System.Boolean @isPlayEffect = ptr_of_this_method->Value == 1;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.Single @value = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::BloodTweenEff instance_of_this_method = (global::BloodTweenEff)typeof(global::BloodTweenEff).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // The call passes the arguments back in their declared order.
            instance_of_this_method.SetCurValueEffect(@value, @isPlayEffect);

            return __ret;
        }
    }
}
