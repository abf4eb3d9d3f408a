// The handlers that UnityEngine_Playables_PlayableExtensions_Binding.Register names and
// UnityEngine_Playables_PlayableExtensions_Binding.cs does not hold (a float weight, a double
// time), written as the binding generator writes its handlers.
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class UnityEngine_Playables_PlayableExtensions_Binding
    {
        /// <summary>
        /// Calls the static generic SetInputWeight with T fixed to AnimationMixerPlayable. There is
        /// no receiver: playable, index and weight sit at esp-3, esp-2 and esp-1.
        /// </summary>
        static StackObject* SetInputWeight_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The method is void with three arguments, so the new stack top is the lowest argument
            // slot.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The weight is stored as raw float bits in Value.
            System.Single @weight = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // An int argument sits directly in Value and is not freed.
            System.Int32 @inputIndex = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // The struct argument is boxed in __mStack, so it is converted with the value-type
            // flag and its slot is freed.
            UnityEngine.Animations.AnimationMixerPlayable @playable = (UnityEngine.Animations.AnimationMixerPlayable)typeof(UnityEngine.Animations.AnimationMixerPlayable).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            // This handler binds only the AnimationMixerPlayable instantiation of the generic
            // method.
            UnityEngine.Playables.PlayableExtensions.SetInputWeight<UnityEngine.Animations.AnimationMixerPlayable>(@playable, @inputIndex, @weight);

            return __ret;
        }

        /// <summary>
        /// Calls SetTime with T fixed to Playable. The playable is at esp-2, and the double time is
        /// at esp-1.
        /// </summary>
        static StackObject* SetTime_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Two arguments and no result, so both slots are dropped.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // A double occupies 8 bytes starting at Value, read by one pointer cast.
            System.Double @value = *(double*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // The Playable struct comes boxed from __mStack, and its slot is released after
            // conversion.
            UnityEngine.Playables.Playable @playable = (UnityEngine.Playables.Playable)typeof(UnityEngine.Playables.Playable).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            UnityEngine.Playables.PlayableExtensions.SetTime<UnityEngine.Playables.Playable>(@playable, @value);

            return __ret;
        }

        /// <summary>
        /// Same as SetTime_3, but with T fixed to AnimationMixerPlayable, so each struct type has
        /// its own handler.
        /// </summary>
        static StackObject* SetTime_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The time is read as a 64-bit double from the slot at esp-1.
            System.Double @value = *(double*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            UnityEngine.Animations.AnimationMixerPlayable @playable = (UnityEngine.Animations.AnimationMixerPlayable)typeof(UnityEngine.Animations.AnimationMixerPlayable).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            // The call is made with the generic argument bound to AnimationMixerPlayable.
            UnityEngine.Playables.PlayableExtensions.SetTime<UnityEngine.Animations.AnimationMixerPlayable>(@playable, @value);

            return __ret;
        }
    }
}
