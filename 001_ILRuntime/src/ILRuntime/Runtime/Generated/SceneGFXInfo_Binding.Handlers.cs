// The handlers that SceneGFXInfo_Binding.Register names and SceneGFXInfo_Binding.cs does not hold,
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
    unsafe partial class SceneGFXInfo_Binding
    {
        /// <summary>
        /// Getter for fogOffsetY. The only slot is the instance, and the float result replaces it.
        /// </summary>
        static StackObject* get_fogOffsetY_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // __ret is the instance's slot. Writing the result there and returning __ret + 1
            // leaves the stack depth unchanged: one slot popped, one pushed.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::SceneGFXInfo instance_of_this_method = (global::SceneGFXInfo)typeof(global::SceneGFXInfo).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // The slot is freed before the result is written. This releases the instance's
            // __mStack entry first, so the same slot can then hold an inline float.
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.fogOffsetY;

            // The result is tagged Float and its four bytes are stored in Value.
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Same one-in, one-out layout as fogOffsetY, reading fogOffsetXZ instead.
        /// </summary>
        static StackObject* get_fogOffsetXZ_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::SceneGFXInfo instance_of_this_method = (global::SceneGFXInfo)typeof(global::SceneGFXInfo).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // A null instance throws NullReferenceException here, after its slot has already been
            // freed.
            var result_of_this_method = instance_of_this_method.fogOffsetXZ;

            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }
    }
}
