// The handlers that PelnoTra_LODUpdateColddownInfo_Binding.Register names and PelnoTra_LODUpdateColddownInfo_Binding.cs does not hold,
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
    unsafe partial class PelnoTra_LODUpdateColddownInfo_Binding
    {
        /// <summary>
        /// Pushes the float field time of the LODUpdateColddownInfo in o into the slot at __ret and
        /// returns the slot above it.
        /// </summary>
        static StackObject* CopyToStack_time_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelnoTra.LODUpdateColddownInfo)o).time;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Writes the slot's float bits into time on o and returns the same pointer.
        /// </summary>
        static StackObject* AssignFromStack_time_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @time = *(float*)&ptr_of_this_method->Value;
            ((global::PelnoTra.LODUpdateColddownInfo)o).time = @time;
            return ptr_of_this_method;
        }

        /// <summary>
        /// code is a UInt64 but is tagged Long, the stack's 64-bit integer tag. Writing through a
        /// ulong pointer keeps the exact bit pattern, so values above long.MaxValue survive the
        /// round trip.
        /// </summary>
        static StackObject* CopyToStack_code_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelnoTra.LODUpdateColddownInfo)o).code;
            __ret->ObjectType = ObjectTypes.Long;
            *(ulong*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Reads the slot's 64 bits as a ulong and stores them in code. This mirrors how the getter
        /// wrote them.
        /// </summary>
        static StackObject* AssignFromStack_code_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.UInt64 @code = *(ulong*)&ptr_of_this_method->Value;
            ((global::PelnoTra.LODUpdateColddownInfo)o).code = @code;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Builds an LODUpdateColddownInfo from one ulong. A constructor call has no instance slot,
        /// so the single argument's slot at __esp - 1 is also __ret and is overwritten by the
        /// result.
        /// </summary>
        static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The ulong lives inline in the slot, so it is read without Free.
            global::System.UInt64 @c = *(ulong*)&ptr_of_this_method->Value;

            var result_of_this_method = new global::PelnoTra.LODUpdateColddownInfo(@c);

            // PushObject writes the new object into __ret and returns the slot after it, leaving
            // one value where the argument was.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Two-argument constructor. Its two argument slots collapse into one, so __ret is __esp -
        /// 2, the slot of the first argument, c.
        /// </summary>
        static StackObject* Ctor_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // t is the last parameter and therefore on top. For a call with c = 5 and t = 1.5f, 5
            // sits at __esp - 2 and 1.5 at __esp - 1.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.Single @t = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.UInt64 @c = *(ulong*)&ptr_of_this_method->Value;

            // Passes c then t in declared order, reversing the order in which they were read from
            // the stack.
            var result_of_this_method = new global::PelnoTra.LODUpdateColddownInfo(@c, @t);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
