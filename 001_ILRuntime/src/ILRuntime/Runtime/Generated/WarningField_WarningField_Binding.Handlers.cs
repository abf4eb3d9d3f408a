// The handlers that WarningField_WarningField_Binding.Register names and WarningField_WarningField_Binding.cs does not hold,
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
    unsafe partial class WarningField_WarningField_Binding
    {
        /// <summary>
        /// Handler for the exitTime setter. The float value sits at __esp - 1 and the instance at
        /// __esp - 2. __ret is the instance's slot, so returning it pops both arguments and pushes
        /// nothing, as a setter with no result leaves the stack.
        /// </summary>
        static StackObject* set_exitTime_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The float is read straight from the slot's Value bits. Unlike the instance below it,
            // this slot is not freed.
            global::System.Single @value = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // The instance is turned back into an object, cast to WarningField, and then its slot
            // is freed.
            global::WarningField.WarningField instance_of_this_method = (global::WarningField.WarningField)typeof(global::WarningField.WarningField).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.exitTime = @value;

            return __ret;
        }

        /// <summary>
        /// Copies alphaChangeValue from the instance in o into the slot at __ret as a Float, then
        /// returns the next free slot.
        /// </summary>
        static StackObject* CopyToStack_alphaChangeValue_5(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::WarningField.WarningField)o).alphaChangeValue;
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Writes the float bits of the slot into alphaChangeValue of o, then returns the slot
        /// unchanged.
        /// </summary>
        static StackObject* AssignFromStack_alphaChangeValue_5(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.Single @alphaChangeValue = *(float*)&ptr_of_this_method->Value;
            ((global::WarningField.WarningField)o).alphaChangeValue = @alphaChangeValue;
            return ptr_of_this_method;
        }
    }
}
