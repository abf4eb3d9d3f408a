// The handlers that UIGrid_Binding.Register names and UIGrid_Binding.cs does not hold,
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
    unsafe partial class UIGrid_Binding
    {
        /// <summary>
        /// Reads cellWidth from the boxed UIGrid and pushes it as a Float slot. It returns the next
        /// free slot.
        /// </summary>
        static StackObject* CopyToStack_cellWidth_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::UIGrid)o).cellWidth;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Reinterprets the slot's Value bits as a float and stores them in cellWidth. The slot is
        /// not freed, and the same pointer is returned.
        /// </summary>
        static StackObject* AssignFromStack_cellWidth_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // A float is kept as its raw 4 bytes in Value, so it is read by pointer cast rather
            // than converted from an int.
            global::System.Single @cellWidth = *(float*)&ptr_of_this_method->Value;
            ((global::UIGrid)o).cellWidth = @cellWidth;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Same as the cellWidth reader, for cellHeight: the float is pushed into __ret, which is
        /// then advanced by one.
        /// </summary>
        static StackObject* CopyToStack_cellHeight_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::UIGrid)o).cellHeight;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Writes the float bits at Value into cellHeight and returns the slot unchanged.
        /// </summary>
        static StackObject* AssignFromStack_cellHeight_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @cellHeight = *(float*)&ptr_of_this_method->Value;
            ((global::UIGrid)o).cellHeight = @cellHeight;
            return ptr_of_this_method;
        }
    }
}
