// The handlers that VignettingSimple_Binding.Register names and VignettingSimple_Binding.cs does not
// hold, written as the binding generator writes its handlers.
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
    unsafe partial class VignettingSimple_Binding
    {
        /// <summary>
        /// Reads m_factor from the VignettingSimple instance in o and writes it into the slot at
        /// __ret, marked as a Float. Returning __ret + 1 tells the interpreter that one slot was
        /// filled.
        /// </summary>
        static StackObject* CopyToStack_m_factor_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::VignettingSimple)o).m_factor;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Stores the float bits of the slot at ptr_of_this_method into m_factor of o. The slot is
        /// returned as it is, because a float slot holds no object that would need a Free.
        /// </summary>
        static StackObject* AssignFromStack_m_factor_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @m_factor = *(float*)&ptr_of_this_method->Value;
            ((global::VignettingSimple)o).m_factor = @m_factor;
            return ptr_of_this_method;
        }
    }
}
