// The handlers that IxriNix_Gfx_RadialMotionBlur_Binding.Register names and IxriNix_Gfx_RadialMotionBlur_Binding.cs does not hold,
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
    unsafe partial class IxriNix_Gfx_RadialMotionBlur_Binding
    {
        /// <summary>
        /// Getter for m_blurAmount on RadialMotionBlur. It pushes one Float slot at __ret and
        /// returns __ret + 1.
        /// </summary>
        static StackObject* CopyToStack_m_blurAmount_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::IxriNix.Gfx.RadialMotionBlur)o).m_blurAmount;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Setter for m_blurAmount. The new value is inline at ptr_of_this_method, and that pointer
        /// is returned unchanged because nothing is freed.
        /// </summary>
        static StackObject* AssignFromStack_m_blurAmount_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The float is read from the slot's bits before the assignment. Because the assignment
            // goes through the cast, RadialMotionBlur must be a class, and o is not reassigned.
            global::System.Single @m_blurAmount = *(float*)&ptr_of_this_method->Value;
            ((global::IxriNix.Gfx.RadialMotionBlur)o).m_blurAmount = @m_blurAmount;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Getter for m_focusRadius. The Float tag is set before the four value bytes, so the slot
        /// is read as a float.
        /// </summary>
        static StackObject* CopyToStack_m_focusRadius_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::IxriNix.Gfx.RadialMotionBlur)o).m_focusRadius;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Setter for m_focusRadius. It assigns directly to the object o refers to.
        /// </summary>
        static StackObject* AssignFromStack_m_focusRadius_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @m_focusRadius = *(float*)&ptr_of_this_method->Value;
            ((global::IxriNix.Gfx.RadialMotionBlur)o).m_focusRadius = @m_focusRadius;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Getter for m_focusX. Like every getter here, it leaves exactly one value and returns the
        /// slot after it.
        /// </summary>
        static StackObject* CopyToStack_m_focusX_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::IxriNix.Gfx.RadialMotionBlur)o).m_focusX;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Setter for m_focusX. It reads the inline float and assigns it through the cast, with no
        /// copy.
        /// </summary>
        static StackObject* AssignFromStack_m_focusX_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @m_focusX = *(float*)&ptr_of_this_method->Value;
            ((global::IxriNix.Gfx.RadialMotionBlur)o).m_focusX = @m_focusX;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Getter for m_focusY, pushing one Float slot.
        /// </summary>
        static StackObject* CopyToStack_m_focusY_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::IxriNix.Gfx.RadialMotionBlur)o).m_focusY;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Setter for m_focusY. It returns ptr_of_this_method as given, like the other setters.
        /// </summary>
        static StackObject* AssignFromStack_m_focusY_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The value is read as a float from Value. A slot holding another type would be
            // reinterpreted rather than converted.
            global::System.Single @m_focusY = *(float*)&ptr_of_this_method->Value;
            ((global::IxriNix.Gfx.RadialMotionBlur)o).m_focusY = @m_focusY;
            return ptr_of_this_method;
        }
    }
}
