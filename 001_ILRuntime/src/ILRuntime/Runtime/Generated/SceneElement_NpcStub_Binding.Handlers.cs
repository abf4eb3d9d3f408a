// The handlers that SceneElement_NpcStub_Binding.Register names and SceneElement_NpcStub_Binding.cs does not hold,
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
    unsafe partial class SceneElement_NpcStub_Binding
    {
        /// <summary>
        /// Reads m_patrolMoveSpeed from the NpcStub behind o and pushes it as a Float slot,
        /// returning the next free slot.
        /// </summary>
        static StackObject* CopyToStack_m_patrolMoveSpeed_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::SceneElement.NpcStub)o).m_patrolMoveSpeed;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Stores the float held in the slot into m_patrolMoveSpeed. The tag is not checked and
        /// nothing is popped here.
        /// </summary>
        static StackObject* AssignFromStack_m_patrolMoveSpeed_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @m_patrolMoveSpeed = *(float*)&ptr_of_this_method->Value;
            ((global::SceneElement.NpcStub)o).m_patrolMoveSpeed = @m_patrolMoveSpeed;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Same push pattern for m_moveAnimBaseSpeed: four float bytes in Value, tag Float, stack
        /// top moved up by one.
        /// </summary>
        static StackObject* CopyToStack_m_moveAnimBaseSpeed_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::SceneElement.NpcStub)o).m_moveAnimBaseSpeed;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Stores the slot's float bits into m_moveAnimBaseSpeed on the shared instance o points
        /// to, and leaves the stack pointer where it was.
        /// </summary>
        static StackObject* AssignFromStack_m_moveAnimBaseSpeed_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @m_moveAnimBaseSpeed = *(float*)&ptr_of_this_method->Value;
            ((global::SceneElement.NpcStub)o).m_moveAnimBaseSpeed = @m_moveAnimBaseSpeed;
            return ptr_of_this_method;
        }
    }
}
