// The handlers that PelroTo_ActionCmd_Binding.Register names and PelroTo_ActionCmd_Binding.cs does not hold,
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
    unsafe partial class PelroTo_ActionCmd_Binding
    {
        /// <summary>
        /// Lets interpreted code read and write the float fields m_period and m_overTime of an
        /// ActionCmd. Each CopyToStack handler pushes the field's bits as a Float slot and returns
        /// the pointer one past that slot. Each AssignFromStack handler reads the float bits from
        /// the slot it is given and stores them in the object.
        /// </summary>
        static StackObject* CopyToStack_m_period_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.ActionCmd)o).m_period;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* AssignFromStack_m_period_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // C# allows a field to be set directly through the cast only when the type is a class,
            // so the write reaches the object o refers to and nothing needs to be written back
            // into o.
            global::System.Single @m_period = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.ActionCmd)o).m_period = @m_period;
            return ptr_of_this_method;
        }

        static StackObject* CopyToStack_m_overTime_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.ActionCmd)o).m_overTime;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// The pointer it was given is returned unchanged, so this handler moves no slot itself.
        /// </summary>
        static StackObject* AssignFromStack_m_overTime_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @m_overTime = *(float*)&ptr_of_this_method->Value;
            ((global::PelroTo.ActionCmd)o).m_overTime = @m_overTime;
            return ptr_of_this_method;
        }
    }
}
