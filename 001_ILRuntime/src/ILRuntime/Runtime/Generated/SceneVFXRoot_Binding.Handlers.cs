// The handlers that SceneVFXRoot_Binding.Register names and SceneVFXRoot_Binding.cs does not hold,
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
    unsafe partial class SceneVFXRoot_Binding
    {
        /// <summary>
        /// Instance setter for particleDensity. The value is at __esp - 1 and the instance below it
        /// at __esp - 2.
        /// </summary>
        static StackObject* set_particleDensity_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Returning __esp - 2 pops both the value and the instance and pushes nothing.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.Single @value = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::SceneVFXRoot instance_of_this_method = (global::SceneVFXRoot)typeof(global::SceneVFXRoot).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // Only the instance slot is freed, because the float argument lives inline in its
            // slot.
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.particleDensity = @value;

            return __ret;
        }

        /// <summary>
        /// Getter for the same property. The instance in the top slot is replaced by the Float
        /// result, so the depth stays the same.
        /// </summary>
        static StackObject* get_particleDensity_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // __ret and the instance slot are the same address, which is why the instance is read
            // and freed before the result is written.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::SceneVFXRoot instance_of_this_method = (global::SceneVFXRoot)typeof(global::SceneVFXRoot).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.particleDensity;

            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }
    }
}
