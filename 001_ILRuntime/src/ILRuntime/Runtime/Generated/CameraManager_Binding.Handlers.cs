// The handlers that CameraManager_Binding.Register names and CameraManager_Binding.cs does not hold,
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
    unsafe partial class CameraManager_Binding
    {
        static StackObject* ChangeCamera_5(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // ChangeCamera returns nothing, so the handler returns this slot, the one the instance
            // held. The caller's stack top then drops by all nine slots and nothing is pushed.
            StackObject* __ret = ILIntepreter.Minus(__esp, 9);

            // Arguments are taken top-down. The last parameter, initCameraMoveTime, is the top
            // slot at __esp - 1, and each earlier parameter sits one slot lower.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Float arguments are kept inline in the slot. The Value bits are read back as a
            // float, so this slot needs no Free.
            global::System.Single @initCameraMoveTime = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // Only a stored value of exactly 1 reads as true; any other value gives false.
            global::System.Boolean @isInitCameraParameters = ptr_of_this_method->Value == 1;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // The string lives on the managed stack. ToObject takes it out before Free releases
            // the slot.
            global::System.String @camTag = (global::System.String)typeof(global::System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            global::System.Int32 @z = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 5);
            global::System.Int32 @y = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 6);
            global::System.Int32 @x = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 7);
            global::System.Single @rotationYAxis = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 8);
            global::System.Single @fieldOfView = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 9);
            // The instance is the deepest of the nine slots, at __esp - 9, so it is read last.
            // CheckCLRTypes converts the stored object to CameraManager before the cast.
            global::CameraManager instance_of_this_method = (global::CameraManager)typeof(global::CameraManager).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // The call passes the arguments in declaration order, the reverse of the order they
            // were read: fieldOfView from __esp - 8 first, initCameraMoveTime from __esp - 1 last.
            instance_of_this_method.ChangeCamera(@fieldOfView, @rotationYAxis, @x, @y, @z, @camTag, @isInitCameraParameters, @initCameraMoveTime);

            return __ret;
        }
    }
}
