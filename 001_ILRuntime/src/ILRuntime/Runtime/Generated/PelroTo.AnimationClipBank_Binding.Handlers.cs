// The handlers that PelroTo_AnimationPlayer_Binding.Register names and PelroTo.AnimationClipBank_Binding.cs does not hold,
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
    unsafe partial class PelroTo_AnimationPlayer_Binding
    {
        /// <summary>
        /// Forwards five AnimationPlayer members to interpreted code: a clip length lookup by name,
        /// Play with seven parameters, two speed setters and the baseSpeed getter. Each handler
        /// reads its arguments from the top of the interpreter stack down to the instance, which is
        /// in the deepest slot. It frees the slots that held objects, calls the member and
        /// overwrites the instance slot with the result. Floats are passed as raw bits in Value and
        /// booleans as 1 or 0, so each call leaves exactly one slot.
        /// </summary>
        static StackObject* GetClipLength_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // There is one argument plus the instance, so __ret is __esp - 2, the instance slot,
            // and the float length is written there.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // A string is stored as an object, so it is fetched through __mStack and converted by
            // CheckCLRTypes, and its slot is freed once it has been read.
            global::System.String @name = (global::System.String)typeof(global::System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.AnimationPlayer instance_of_this_method = (global::PelroTo.AnimationPlayer)typeof(global::PelroTo.AnimationPlayer).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // The float result is stored as its exact bits, so a length such as 1.5 keeps the same
            // float value in the slot.
            var result_of_this_method = instance_of_this_method.GetClipLength(@name);

            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* Play_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Play uses eight slots, seven arguments above the instance; the bool result replaces
            // the instance, and returning __ret + 1 leaves the stack seven slots lower.
            StackObject* __ret = ILIntepreter.Minus(__esp, 8);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // tags, the last parameter, is on top at __esp - 1, and name, the first parameter, is
            // at __esp - 7.
            global::System.Int32 @tags = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.Single @normalizedTime = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // Only a stored 1 reads as true; 0 and any other value, such as 2, give false.
            global::System.Boolean @fixedSpeed = ptr_of_this_method->Value == 1;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            global::System.Single @speed = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 5);
            global::System.Single @crossFadeTime = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 6);
            // WrapMode is an enum stored as a boxed object, so it goes through CheckCLRTypes with
            // the enum flags and its slot is freed, unlike the float and int arguments.
            global::UnityEngine.WrapMode @wrapMode = (global::UnityEngine.WrapMode)typeof(global::UnityEngine.WrapMode).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 7);
            global::System.String @name = (global::System.String)typeof(global::System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 8);
            global::PelroTo.AnimationPlayer instance_of_this_method = (global::PelroTo.AnimationPlayer)typeof(global::PelroTo.AnimationPlayer).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.Play(@name, @wrapMode, @crossFadeTime, @speed, @fixedSpeed, @normalizedTime, @tags);

            __ret->ObjectType = ObjectTypes.Integer;
            // The bool result is stored as Integer 1 or 0, the same encoding that was used to read
            // fixedSpeed.
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        static StackObject* SetCurrentSpeed_10(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // speed is a float read from its bits, so it needs no Free; only the instance slot is
            // freed.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.Single @speed = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.AnimationPlayer instance_of_this_method = (global::PelroTo.AnimationPlayer)typeof(global::PelroTo.AnimationPlayer).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.SetCurrentSpeed(@speed);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        static StackObject* get_baseSpeed_14(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // A getter has only the instance, so __ret is the instance slot; returning __ret + 1
            // leaves the stack depth unchanged, with the float in place of the object.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelroTo.AnimationPlayer instance_of_this_method = (global::PelroTo.AnimationPlayer)typeof(global::PelroTo.AnimationPlayer).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.baseSpeed;

            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* SetSpeed_15(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // SetSpeed has the same layout as SetCurrentSpeed: speed is on top, the instance is
            // below it, and the bool result is written over the instance.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.Single @speed = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.AnimationPlayer instance_of_this_method = (global::PelroTo.AnimationPlayer)typeof(global::PelroTo.AnimationPlayer).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.SetSpeed(@speed);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }
    }
}
