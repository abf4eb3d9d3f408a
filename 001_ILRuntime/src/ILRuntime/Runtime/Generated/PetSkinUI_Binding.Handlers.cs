// The handlers that PetSkinUI_Binding.Register names and PetSkinUI_Binding.cs does not hold,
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
    unsafe partial class PetSkinUI_Binding
    {
        /// <summary>
        /// Calls SetSkinUIByHeight with four arguments plus the instance, five slots in all. Slots
        /// were pushed in parameter order and are read back from the top. So __esp - 1 holds
        /// playMode, the last parameter, and __esp - 5 holds the instance.
        /// </summary>
        static StackObject* SetSkinUIByHeight_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The method returns nothing, so __ret is the lowest of the five slots, and returning
            // it pops all of them.
            StackObject* __ret = ILIntepreter.Minus(__esp, 5);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The IsEnum and IsValueType flags tell CheckCLRTypes that the target is the WrapMode
            // enum, a value type, before the result is cast to it.
            global::UnityEngine.WrapMode @playMode = (global::UnityEngine.WrapMode)typeof(global::UnityEngine.WrapMode).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.String @playAnimetionName = (global::System.String)typeof(global::System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // modelHeight is a float kept inline in the slot. Unlike the other arguments, it is
            // read from Value and not freed.
            global::System.Single @modelHeight = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            global::UnityEngine.Transform @anchor = (global::UnityEngine.Transform)typeof(global::UnityEngine.Transform).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 5);
            // The instance comes from the lowest slot. If it is null, the call below throws
            // NullReferenceException after all five slots have been freed.
            global::PetSkinUI instance_of_this_method = (global::PetSkinUI)typeof(global::PetSkinUI).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // Every argument is already in a local and its slot released. The call therefore works
            // only on those locals and changes nothing on the interpreter stack.
            instance_of_this_method.SetSkinUIByHeight(@anchor, @modelHeight, @playAnimetionName, @playMode);

            return __ret;
        }

        /// <summary>
        /// Same five-slot layout as SetSkinUIByHeight, with modelSize in the float position. From
        /// the top the slots are playMode, playAnimetionName, modelSize, anchor, then the instance;
        /// no result is pushed.
        /// </summary>
        static StackObject* SetSkinUIBySize_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 5);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::UnityEngine.WrapMode @playMode = (global::UnityEngine.WrapMode)typeof(global::UnityEngine.WrapMode).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.String @playAnimetionName = (global::System.String)typeof(global::System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // The float argument is read inline and needs no Free, like modelHeight above.
            global::System.Single @modelSize = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            global::UnityEngine.Transform @anchor = (global::UnityEngine.Transform)typeof(global::UnityEngine.Transform).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 5);
            global::PetSkinUI instance_of_this_method = (global::PetSkinUI)typeof(global::PetSkinUI).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // Arguments are passed in declaration order, the reverse of the order they were read
            // off the stack.
            instance_of_this_method.SetSkinUIBySize(@anchor, @modelSize, @playAnimetionName, @playMode);

            return __ret;
        }
    }
}
