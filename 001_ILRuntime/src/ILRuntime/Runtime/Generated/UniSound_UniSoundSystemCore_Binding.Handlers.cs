// The handlers that UniSound_UniSoundSystemCore_Binding.Register names and UniSound_UniSoundSystemCore_Binding.cs does not hold,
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
    unsafe partial class UniSound_UniSoundSystemCore_Binding
    {
        /// <summary>
        /// Calls GetGlobalVolume(type) on a UniSoundSystemCore. Two slots, the receiver below and
        /// the enum argument on top, are replaced by one float result.
        /// </summary>
        static StackObject* GetGlobalVolume_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // __ret is the deepest consumed slot (the receiver), so the result lands where the
            // receiver was.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // Arguments are taken from the top down, so the last parameter is read first.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // An enum argument is boxed in __mStack. It goes through ToObject and CheckCLRTypes
            // with the enum flag, and its slot is then freed.
            global::UniSound.SoundType @type = (global::UniSound.SoundType)typeof(global::UniSound.SoundType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::UniSound.UniSoundSystemCore instance_of_this_method = (global::UniSound.UniSoundSystemCore)typeof(global::UniSound.UniSoundSystemCore).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // The receiver was fetched after the argument but is used before it here.
            var result_of_this_method = instance_of_this_method.GetGlobalVolume(@type);

            // The float's raw bits are written into Value, with the slot marked Float.
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Calls SetGlobalVolume(type, volume) on a UniSoundSystemCore. Three slots are taken:
        /// receiver, type and volume.
        /// </summary>
        static StackObject* SetGlobalVolume_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The method returns nothing, so the stack top goes back to the receiver's slot and
            // all three slots are dropped.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The float is read straight from the slot's bits and needs no Free, unlike the enum
            // and the receiver below.
            global::System.Single @volume = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::UniSound.SoundType @_type = (global::UniSound.SoundType)typeof(global::UniSound.SoundType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::UniSound.UniSoundSystemCore instance_of_this_method = (global::UniSound.UniSoundSystemCore)typeof(global::UniSound.UniSoundSystemCore).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // The call order (type, then volume) is the reverse of the order in which the slots
            // were read.
            instance_of_this_method.SetGlobalVolume(@_type, @volume);

            // Returning __ret without +1 pushes no result.
            return __ret;
        }
    }
}
