// The handlers that PelroTo_EntityInitInfo_Binding.Register names and PelroTo_EntityInitInfo_Binding.cs does not hold,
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
    unsafe partial class PelroTo_EntityInitInfo_Binding
    {
        /// <summary>
        /// Reads m_code from the object that o refers to and writes it into the free slot at __ret.
        /// Returning __ret + 1 leaves exactly one new value on the interpreter stack.
        /// </summary>
        static StackObject* CopyToStack_m_code_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.EntityInitInfo)o).m_code;
            // m_code is a ulong, so the slot is tagged Long. The next line then stores all eight
            // bytes starting at Value, and the tag tells later readers to take the whole width.
            __ret->ObjectType = ObjectTypes.Long;
            *(ulong*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Copies the value in the slot at ptr_of_this_method into m_code. The slot's tag is never
        /// checked, so its bytes are taken as a ulong whatever was pushed. Returning the same
        /// pointer means this handler pops nothing itself.
        /// </summary>
        static StackObject* AssignFromStack_m_code_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.UInt64 @m_code = *(ulong*)&ptr_of_this_method->Value;
            ((global::PelroTo.EntityInitInfo)o).m_code = @m_code;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Same push pattern as m_code, but m_x is a float. Only its four bytes go into Value, and
        /// the slot is tagged Float.
        /// </summary>
        static StackObject* CopyToStack_m_x_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.EntityInitInfo)o).m_x;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Assigning through the cast of o only compiles for a reference type, so the store lands
        /// on the shared instance that o points to. If o holds any other type, the cast throws
        /// InvalidCastException.
        /// </summary>
        static StackObject* AssignFromStack_m_x_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @m_x = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.EntityInitInfo)o).m_x = @m_x;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Pushes m_z as one Float slot and returns the slot above it.
        /// </summary>
        static StackObject* CopyToStack_m_z_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.EntityInitInfo)o).m_z;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Reads the slot's bits as a float without checking its tag and writes them to m_z. The
        /// stack pointer is returned unchanged.
        /// </summary>
        static StackObject* AssignFromStack_m_z_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @m_z = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.EntityInitInfo)o).m_z = @m_z;
            return ptr_of_this_method;
        }
    }
}
