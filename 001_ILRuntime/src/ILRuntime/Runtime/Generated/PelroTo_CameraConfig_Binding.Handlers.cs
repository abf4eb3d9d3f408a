// The handlers that PelroTo_CameraConfig_Binding.Register names and PelroTo_CameraConfig_Binding.cs does not hold,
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
    unsafe partial class PelroTo_CameraConfig_Binding
    {
        /// <summary>
        /// Exposes nine float fields of a CameraConfig to interpreted code, with a pair of handlers
        /// for each field. A CopyToStack handler reads the field from the object in o, writes its
        /// raw float bits into the slot at __ret tagged Float, and returns __ret + 1 as the new
        /// top. An AssignFromStack handler reads the float bits from the slot it is given and
        /// stores them into the object through the cast. It then returns that same pointer.
        /// </summary>
        static StackObject* CopyToStack_distance_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.CameraConfig)o).distance;
            // The float is not converted to an integer; its bits are copied as they are, so 1.0f
            // is stored in Value as 0x3F800000, and NaN or infinity is passed through unchanged.
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* AssignFromStack_distance_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The slot's Value is reinterpreted as a float whatever its tag, so the value in that
            // slot must have been pushed as a float.
            global::System.Single @distance = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.CameraConfig)o).distance = @distance;
            // The given pointer is returned unchanged, so this handler moves no slot itself.
            return ptr_of_this_method;
        }

        static StackObject* CopyToStack_yaw_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.CameraConfig)o).yaw;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* AssignFromStack_yaw_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // yaw is stored as given, and no wrapping or range check is applied to the angle here.
            global::System.Single @yaw = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.CameraConfig)o).yaw = @yaw;
            return ptr_of_this_method;
        }

        static StackObject* CopyToStack_pitch_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // Only the slot at __ret is written, and the slots above it are left as they were.
            var result_of_this_method = ((global::PelroTo.CameraConfig)o).pitch;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* AssignFromStack_pitch_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // pitch is not clamped against minPitch or maxPitch here, so a value of 100 is stored
            // as 100 even when maxPitch is 80.
            global::System.Single @pitch = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.CameraConfig)o).pitch = @pitch;
            return ptr_of_this_method;
        }

        static StackObject* CopyToStack_maxOrbitDistance_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.CameraConfig)o).maxOrbitDistance;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* AssignFromStack_maxOrbitDistance_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Nothing here compares maxOrbitDistance with minOrbitDistance, so a maximum below the
            // minimum is stored as is.
            global::System.Single @maxOrbitDistance = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.CameraConfig)o).maxOrbitDistance = @maxOrbitDistance;
            return ptr_of_this_method;
        }

        static StackObject* CopyToStack_minOrbitDistance_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.CameraConfig)o).minOrbitDistance;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* AssignFromStack_minOrbitDistance_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @minOrbitDistance = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.CameraConfig)o).minOrbitDistance = @minOrbitDistance;
            return ptr_of_this_method;
        }

        static StackObject* CopyToStack_minPitch_5(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.CameraConfig)o).minPitch;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* AssignFromStack_minPitch_5(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // minPitch is written without reference to maxPitch, so the two limits can be set in
            // either order.
            global::System.Single @minPitch = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.CameraConfig)o).minPitch = @minPitch;
            return ptr_of_this_method;
        }

        static StackObject* CopyToStack_maxPitch_6(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // maxPitch is pushed as it is stored, even when it is below minPitch.
            var result_of_this_method = ((global::PelroTo.CameraConfig)o).maxPitch;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* AssignFromStack_maxPitch_6(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @maxPitch = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.CameraConfig)o).maxPitch = @maxPitch;
            return ptr_of_this_method;
        }

        static StackObject* CopyToStack_offsetY_7(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.CameraConfig)o).offsetY;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* AssignFromStack_offsetY_7(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // offsetY, like every field of this type, is passed as the float's bits in a single
            // slot.
            global::System.Single @offsetY = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.CameraConfig)o).offsetY = @offsetY;
            return ptr_of_this_method;
        }

        static StackObject* CopyToStack_fov_8(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // fov is read from the object at the moment of the call, so the pushed value is a copy
            // that later writes to the field do not change.
            var result_of_this_method = ((global::PelroTo.CameraConfig)o).fov;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* AssignFromStack_fov_8(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The cast throws InvalidCastException if o holds another type, and a null o throws
            // NullReferenceException on the field write.
            global::System.Single @fov = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.CameraConfig)o).fov = @fov;
            return ptr_of_this_method;
        }
    }
}
