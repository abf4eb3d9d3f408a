// The handlers that NGUIText_Binding.Register names and NGUIText_Binding.cs does not hold,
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
    unsafe partial class NGUIText_Binding
    {
        /// <summary>
        /// This getter is for a static field, so it ignores o. It tags the slot at __ret as Float,
        /// stores spacingX's bits in the Value field through a float pointer, and returns __ret + 1
        /// as the new top.
        /// </summary>
        static StackObject* CopyToStack_spacingX_15(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.spacingX;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Reinterprets the slot's Value bits as a float and writes them into the static spacingX.
        /// o is unused, and ptr_of_this_method is returned unchanged.
        /// </summary>
        static StackObject* AssignFromStack_spacingX_15(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @spacingX = *(float*)&ptr_of_this_method->Value;
            global::NGUIText.spacingX = @spacingX;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Same pattern as the spacingX getter, applied to the static spacingY. One Float slot is
        /// filled at __ret and the following slot is returned.
        /// </summary>
        static StackObject* CopyToStack_spacingY_16(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.spacingY;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Stores the float held inline in the slot into the static spacingY. No slot is freed
        /// because the value lives in Value and is not an object reference.
        /// </summary>
        static StackObject* AssignFromStack_spacingY_16(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @spacingY = *(float*)&ptr_of_this_method->Value;
            global::NGUIText.spacingY = @spacingY;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Pushes the static fontScale as a Float slot at __ret and returns the next slot.
        /// </summary>
        static StackObject* CopyToStack_fontScale_17(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::NGUIText.fontScale;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Copies the slot's float bits into the static fontScale and returns the slot pointer as
        /// given.
        /// </summary>
        static StackObject* AssignFromStack_fontScale_17(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @fontScale = *(float*)&ptr_of_this_method->Value;
            global::NGUIText.fontScale = @fontScale;
            return ptr_of_this_method;
        }
    }
}
