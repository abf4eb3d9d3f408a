// The handlers that CameraLookAt_Binding.Register names and CameraLookAt_Binding.cs does not hold,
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
    unsafe partial class CameraLookAt_Binding
    {
        /// <summary>
        /// Handler for StartLookAt: six arguments plus the instance make seven slots. The instance
        /// is deepest, at __esp minus 7, and time, the last parameter, is on top.
        /// </summary>
        static StackObject* StartLookAt_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // This marks the instance slot, which the boolean result later overwrites.
            StackObject* __ret = ILIntepreter.Minus(__esp, 7);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Each float is the slot's Value bits reinterpreted, so the four floats come off in
            // reverse of their declared order: time, targetPitch, Targetdis, height.
            global::System.Single @time = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.Single @targetPitch = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::System.Single @Targetdis = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            global::System.Single @height = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 5);
            // Object arguments are looked up through __mStack and cast to their bound type, and
            // then their slot is released with Free. Floats need no release because they sit in
            // the slot itself.
            global::UnityEngine.Transform @target = (global::UnityEngine.Transform)typeof(global::UnityEngine.Transform).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 6);
            global::PelroTo.CameraController @cc = (global::PelroTo.CameraController)typeof(global::PelroTo.CameraController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 7);
            global::CameraLookAt instance_of_this_method = (global::CameraLookAt)typeof(global::CameraLookAt).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // The arguments go back into their declared order: cc, target, height, Targetdis,
            // targetPitch, time.
            var result_of_this_method = instance_of_this_method.StartLookAt(@cc, @target, @height, @Targetdis, @targetPitch, @time);

            __ret->ObjectType = ObjectTypes.Integer;
            // The bool result is written as an Integer, 1 or 0, in the instance slot. Returning
            // __ret + 1 pops all seven inputs and leaves one result slot for the script.
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// Handler for ResetCamera(target, time, foreceNow): four slots, read top down as
        /// foreceNow, time, target, and then the instance at __esp minus 4.
        /// </summary>
        static StackObject* ResetCamera_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 4);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Only a Value of exactly 1 counts as true.
            global::System.Boolean @foreceNow = ptr_of_this_method->Value == 1;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.Single @time = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::UnityEngine.Transform @target = (global::UnityEngine.Transform)typeof(global::UnityEngine.Transform).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            global::CameraLookAt instance_of_this_method = (global::CameraLookAt)typeof(global::CameraLookAt).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.ResetCamera(@target, @time, @foreceNow);

            __ret->ObjectType = ObjectTypes.Integer;
            // Same result handling as StartLookAt: the four slots collapse into one Integer
            // holding 1 or 0.
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }
    }
}
