// The handlers that PelroTo_CameraController_Binding.Register names and PelroTo_CameraController_Binding.cs does not hold,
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
    unsafe partial class PelroTo_CameraController_Binding
    {
        /// <summary>
        /// Forwards CameraController calls from interpreted code and exposes six of its float
        /// fields. The method handlers read arguments from the top of the interpreter stack down to
        /// the instance in the deepest slot, and they free the slots that held objects. After the
        /// call they either drop every argument slot for a void method or overwrite the instance
        /// slot with the result. The static KDefaultTargetOffsetY getter takes no slots and pushes
        /// one. The field handlers copy a field's float bits into a slot, or store a slot's float
        /// bits into the object.
        /// </summary>
        static StackObject* SetDestDistance_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Two float arguments and the instance take three slots, and __ret = __esp - 3 is the
            // instance slot. SetDestDistance returns nothing, so that slot becomes the new top and
            // all three slots are popped.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // smoothTime, the last parameter, is on top and distance is under it, which matches
            // the call order (distance, smoothTime).
            global::System.Single @smoothTime = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.Single @distance = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::PelroTo.CameraController instance_of_this_method = (global::PelroTo.CameraController)typeof(global::PelroTo.CameraController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // Only the instance slot is freed, because it alone refers to an object; the two float
            // slots hold their values inline.
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.SetDestDistance(@distance, @smoothTime);

            return __ret;
        }

        static StackObject* SetDestYaw_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // SetDestYaw uses the same three-slot layout as SetDestDistance, with yaw in the
            // middle slot.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.Single @smoothTime = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.Single @yaw = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::PelroTo.CameraController instance_of_this_method = (global::PelroTo.CameraController)typeof(global::PelroTo.CameraController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.SetDestYaw(@yaw, @smoothTime);

            // Returning __ret instead of __ret + 1 pushes nothing. For example, if __esp is at
            // index 10, __ret is 7, so after the call the next free slot is 7 and the three
            // argument slots are gone.
            return __ret;
        }

        static StackObject* SetDestPitch_5(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // pitch is at __esp - 2 and smoothTime is on top, as in the other SetDest handlers.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.Single @smoothTime = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.Single @pitch = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::PelroTo.CameraController instance_of_this_method = (global::PelroTo.CameraController)typeof(global::PelroTo.CameraController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.SetDestPitch(@pitch, @smoothTime);

            return __ret;
        }

        static StackObject* InitialFromConfig_8(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // InitialFromConfig uses five slots: distance is on top, then yaw, pitch, the
            // ConfigFile cf, and the instance at __esp - 5. The call takes them back in
            // declaration order: cf, pitch, yaw, distance.
            StackObject* __ret = ILIntepreter.Minus(__esp, 5);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.Single @distance = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.Single @yaw = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::System.Single @pitch = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            // cf is the only argument that is an object, so it is the only argument converted
            // through CheckCLRTypes and freed.
            global::Common.ConfigFile @cf = (global::Common.ConfigFile)typeof(global::Common.ConfigFile).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 5);
            global::PelroTo.CameraController instance_of_this_method = (global::PelroTo.CameraController)typeof(global::PelroTo.CameraController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.InitialFromConfig(@cf, @pitch, @yaw, @distance);

            // The bool result is stored as Integer 1 or 0 in the instance slot, and returning
            // __ret + 1 leaves one slot where there were five.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        static StackObject* SetISOMode_9(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.Single @distance = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // enable is true only when the slot holds exactly 1; a stored 0 or any other number
            // passes false to the call below.
            global::System.Boolean @enable = ptr_of_this_method->Value == 1;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::PelroTo.CameraController instance_of_this_method = (global::PelroTo.CameraController)typeof(global::PelroTo.CameraController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // enable comes before distance in the call, even though distance is on top of the
            // stack.
            instance_of_this_method.SetISOMode(@enable, @distance);

            return __ret;
        }

        static StackObject* get_KDefaultTargetOffsetY_16(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // There are no arguments and no instance, so __ret is __esp itself: the value is
            // written to the first free slot, and returning __ret + 1 grows the stack by one.
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);

            // The value is read from the type, not from an instance, so no slot is freed.
            var result_of_this_method = global::PelroTo.CameraController.KDefaultTargetOffsetY;

            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* SetTargetOffsetY_17(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // offsetY and smoothTime follow the SetDest layout, and the void call leaves the stack
            // three slots lower.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.Single @smoothTime = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.Single @offsetY = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::PelroTo.CameraController instance_of_this_method = (global::PelroTo.CameraController)typeof(global::PelroTo.CameraController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.SetTargetOffsetY(@offsetY, @smoothTime);

            return __ret;
        }

        /// <summary>
        /// Field handlers get the object through ref o instead of from the stack; the field's float
        /// bits go to __ret, and __ret + 1 is returned.
        /// </summary>
        static StackObject* CopyToStack_m_orbitDistance_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.CameraController)o).m_orbitDistance;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* AssignFromStack_m_orbitDistance_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The field is assigned through the cast, so the change reaches the object o refers
            // to, with no write back into o as in the VisualEquip handler.
            global::System.Single @m_orbitDistance = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.CameraController)o).m_orbitDistance = @m_orbitDistance;
            return ptr_of_this_method;
        }

        static StackObject* CopyToStack_m_yaw_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.CameraController)o).m_yaw;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* AssignFromStack_m_yaw_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // m_yaw is stored as given, and no wrapping into a range is applied here.
            global::System.Single @m_yaw = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.CameraController)o).m_yaw = @m_yaw;
            return ptr_of_this_method;
        }

        static StackObject* CopyToStack_m_pitch_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.CameraController)o).m_pitch;
            // m_pitch is passed in a single slot as raw float bits.
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* AssignFromStack_m_pitch_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // m_pitch is not clamped to m_minPitch here, so storing -90 when m_minPitch is -60
            // keeps -90.
            global::System.Single @m_pitch = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.CameraController)o).m_pitch = @m_pitch;
            return ptr_of_this_method;
        }

        static StackObject* CopyToStack_m_minOrbitDistance_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.CameraController)o).m_minOrbitDistance;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* AssignFromStack_m_minOrbitDistance_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Setting m_minOrbitDistance does not adjust m_orbitDistance or m_maxOrbitDistance,
            // because each field handler writes only its own field.
            global::System.Single @m_minOrbitDistance = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.CameraController)o).m_minOrbitDistance = @m_minOrbitDistance;
            return ptr_of_this_method;
        }

        static StackObject* CopyToStack_m_maxOrbitDistance_5(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.CameraController)o).m_maxOrbitDistance;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* AssignFromStack_m_maxOrbitDistance_5(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The new limit is written as is, so a maximum below m_minOrbitDistance is kept.
            global::System.Single @m_maxOrbitDistance = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.CameraController)o).m_maxOrbitDistance = @m_maxOrbitDistance;
            return ptr_of_this_method;
        }

        static StackObject* CopyToStack_m_minPitch_6(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // m_minPitch is read at the time of the call, so later writes to the field do not
            // change the pushed copy.
            var result_of_this_method = ((global::PelroTo.CameraController)o).m_minPitch;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* AssignFromStack_m_minPitch_6(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The slot is read as a float whatever its tag, so the value must have been pushed as
            // a float.
            global::System.Single @m_minPitch = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.CameraController)o).m_minPitch = @m_minPitch;
            return ptr_of_this_method;
        }
    }
}
