// The handlers that VFXMissile_Binding.Register names and VFXMissile_Binding.cs does not hold,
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
    unsafe partial class VFXMissile_Binding
    {
        /// <summary>
        /// Calls SetVFXMissileInfo on a VFXMissile with six arguments. Seven slots (receiver plus
        /// six arguments) are replaced by one bool result.
        /// </summary>
        static StackObject* SetVFXMissileInfo_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The receiver is the deepest of the seven slots, at esp-7, and the result is written
            // there.
            StackObject* __ret = ILIntepreter.Minus(__esp, 7);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::UnityEngine.Vector2 @targetVec2 = new global::UnityEngine.Vector2();
            // When a Vector2 value binder is registered, it parses the vector from the slot.
            // Otherwise the boxed value is converted and its slot freed, so Free runs only in that
            // branch.
            if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector2_Binding_Binder.ParseValue(ref @targetVec2, __intp, ptr_of_this_method, __mStack, true);
            } else {
                @targetVec2 = (global::UnityEngine.Vector2)typeof(global::UnityEngine.Vector2).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
                __intp.Free(ptr_of_this_method);
            }

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // Reference arguments (Transform, then string) are fetched from __mStack and their
            // slots are freed.
            global::UnityEngine.Transform @ownerTran = (global::UnityEngine.Transform)typeof(global::UnityEngine.Transform).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // The float and the two ints are read straight from their slot bits without Free.
            global::System.Single @SkillMissileTime = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            global::System.Int32 @SkillMissileSfxType = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 5);
            global::System.Int32 @SkillMissileSpeed = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 6);
            global::System.String @SkillMissileSfxSlot = (global::System.String)typeof(global::System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 7);
            global::VFXMissile instance_of_this_method = (global::VFXMissile)typeof(global::VFXMissile).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // The slots were read last argument first; the call passes them in declaration order.
            var result_of_this_method = instance_of_this_method.SetVFXMissileInfo(@SkillMissileSfxSlot, @SkillMissileSpeed, @SkillMissileSfxType, @SkillMissileTime, @ownerTran, @targetVec2);

            // The bool is pushed as an Integer: 1 for true, 0 for false.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }
    }
}
