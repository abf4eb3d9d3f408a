// The handlers that GlobalSettings_Binding_Camera_Binding.Register names and GlobalSettings_Binding_Camera_Binding.cs does not hold,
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
    unsafe partial class GlobalSettings_Binding_Camera_Binding
    {
        /// <summary>
        /// Field getter, called with the boxed GlobalSettings.Camera in o. It writes
        /// isoOrbitDistance into the __ret slot as a Float and returns __ret + 1 to show one value
        /// was pushed.
        /// </summary>
        static StackObject* CopyToStack_isoOrbitDistance_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::GlobalSettings.Camera)o).isoOrbitDistance;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Field setter. The new float sits inline at ptr_of_this_method, and the handler returns
        /// that pointer unchanged because it frees nothing.
        /// </summary>
        static StackObject* AssignFromStack_isoOrbitDistance_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @isoOrbitDistance = *(float*)&ptr_of_this_method->Value;
            // If GlobalSettings.Camera is a struct, this cast unboxes a copy, so setting the field
            // changes only ins.
            global::GlobalSettings.Camera ins =(global::GlobalSettings.Camera)o;
            ins.isoOrbitDistance = @isoOrbitDistance;
            // Writing ins back through the ref parameter is what carries the change to the
            // caller's value. For a struct, dropping this line would lose the assignment.
            o = ins;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Same getter shape as above, for orthographicSize. The Float tag must match the four
        /// bytes stored next.
        /// </summary>
        static StackObject* CopyToStack_orthographicSize_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::GlobalSettings.Camera)o).orthographicSize;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Setter for orthographicSize. It follows the same copy, set and write-back order as the
        /// isoOrbitDistance setter.
        /// </summary>
        static StackObject* AssignFromStack_orthographicSize_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @orthographicSize = *(float*)&ptr_of_this_method->Value;
            global::GlobalSettings.Camera ins =(global::GlobalSettings.Camera)o;
            ins.orthographicSize = @orthographicSize;
            // Without this write-back, a struct Camera would keep its old orthographicSize.
            o = ins;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Getter for orthoNearClipPlane: it reads from the value in o and pushes one Float slot.
        /// </summary>
        static StackObject* CopyToStack_orthoNearClipPlane_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::GlobalSettings.Camera)o).orthoNearClipPlane;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Setter for orthoNearClipPlane. The inline float is read first, then assigned to the copy
        /// and boxed back into o.
        /// </summary>
        static StackObject* AssignFromStack_orthoNearClipPlane_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @orthoNearClipPlane = *(float*)&ptr_of_this_method->Value;
            global::GlobalSettings.Camera ins =(global::GlobalSettings.Camera)o;
            ins.orthoNearClipPlane = @orthoNearClipPlane;
            o = ins;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Getter for orthoFarClipPlane, with the same one-slot push.
        /// </summary>
        static StackObject* CopyToStack_orthoFarClipPlane_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::GlobalSettings.Camera)o).orthoFarClipPlane;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Setter for orthoFarClipPlane. It returns ptr_of_this_method unchanged, like every setter
        /// in this class.
        /// </summary>
        static StackObject* AssignFromStack_orthoFarClipPlane_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @orthoFarClipPlane = *(float*)&ptr_of_this_method->Value;
            global::GlobalSettings.Camera ins =(global::GlobalSettings.Camera)o;
            ins.orthoFarClipPlane = @orthoFarClipPlane;
            // Reassigning o is what makes the new far plane reach the caller when Camera is a
            // struct.
            o = ins;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Getter for nearClipPlane. It stores the field as a Float at __ret and returns __ret + 1.
        /// </summary>
        static StackObject* CopyToStack_nearClipPlane_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::GlobalSettings.Camera)o).nearClipPlane;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Setter for nearClipPlane, with the same copy, set and write-back steps.
        /// </summary>
        static StackObject* AssignFromStack_nearClipPlane_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @nearClipPlane = *(float*)&ptr_of_this_method->Value;
            global::GlobalSettings.Camera ins =(global::GlobalSettings.Camera)o;
            ins.nearClipPlane = @nearClipPlane;
            o = ins;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Getter for farClipPlane, pushing one Float slot.
        /// </summary>
        static StackObject* CopyToStack_farClipPlane_5(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::GlobalSettings.Camera)o).farClipPlane;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Setter for farClipPlane. The float is inline, so no slot is freed.
        /// </summary>
        static StackObject* AssignFromStack_farClipPlane_5(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @farClipPlane = *(float*)&ptr_of_this_method->Value;
            global::GlobalSettings.Camera ins =(global::GlobalSettings.Camera)o;
            ins.farClipPlane = @farClipPlane;
            // The copy is written back last; for a struct, skipping this line would lose the
            // assignment.
            o = ins;
            return ptr_of_this_method;
        }
    }
}
