// The handlers that PelnoTra_VisualEquip_Binding.Register names and PelnoTra_VisualEquip_Binding.cs does not hold,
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
    unsafe partial class PelnoTra_VisualEquip_Binding
    {
        /// <summary>
        /// Bridges the playerID field and the twenty-argument constructor of VisualEquip to
        /// interpreted code. The field handlers move the 64-bit id between a stack slot and the
        /// instance behind ref o, and they write the changed instance back into o. The constructor
        /// handler reads every argument from the top of the stack down and builds the instance.
        /// Depending on isNewObj, it then either pushes the instance or writes it into the slot
        /// below the arguments.
        /// </summary>
        static StackObject* CopyToStack_playerID_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelnoTra.VisualEquip)o).playerID;
            // The slot is tagged Long, and the whole unsigned 64-bit value is written through a
            // ulong pointer that starts at Value, so all 64 bits are stored and not only the
            // 32-bit Value.
            __ret->ObjectType = ObjectTypes.Long;
            *(ulong*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* AssignFromStack_playerID_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::System.UInt64 @playerID = *(ulong*)&ptr_of_this_method->Value;
            // For a value type, casting o gives a copy, so the field is set on ins and ins is then
            // stored back into o; for a reference type this stores the same reference again.
            global::PelnoTra.VisualEquip ins =(global::PelnoTra.VisualEquip)o;
            ins.playerID = @playerID;
            o = ins;
            return ptr_of_this_method;
        }

        static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Twenty arguments sit on the stack, and __ret points at the lowest of them, which
            // holds career, the first constructor parameter; the result goes into that slot.
            StackObject* __ret = ILIntepreter.Minus(__esp, 20);

            // Arguments are read from the top down, so playerID, the last parameter, is at __esp -
            // 1 and career is at __esp - 20; the constructor call below puts them back in
            // declaration order.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.UInt64 @playerID = *(ulong*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::System.Int32 @lightFoot = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            global::System.Int32 @lightBody = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            global::System.Int32 @fashion_wingId = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 5);
            global::System.Int32 @fashion_breastplate = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 6);
            global::System.Int32 @fashion_offhand = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 7);
            global::System.Int32 @fashion_weapon = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 8);
            global::System.Int32 @totemId = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 9);
            global::System.Int32 @wingId = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 10);
            global::System.Int32 @enhanceLevelId = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 11);
            global::System.Int32 @polymorphId = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 12);
            global::System.Int32 @awaken = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 13);
            global::System.Int32 @mountStreamer = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 14);
            global::System.Int32 @mountVFXLevel = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 15);
            global::System.Int32 @mountId = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 16);
            global::System.Int32 @breastplate = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 17);
            global::System.Int32 @offhand = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 18);
            global::System.Int32 @weapon = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 19);
            // Enum arguments are stored as boxed objects, so each one is fetched as an object,
            // converted to Gender by CheckCLRTypes, and its slot is freed; the int arguments above
            // are read straight from Value and are not freed.
            global::Gender @gender = (global::Gender)typeof(global::Gender).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 20);
            global::Career @career = (global::Career)typeof(global::Career).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = new global::PelnoTra.VisualEquip(@career, @gender, @weapon, @offhand, @breastplate, @mountId, @mountVFXLevel, @mountStreamer, @awaken, @polymorphId, @enhanceLevelId, @wingId, @totemId, @fashion_weapon, @fashion_offhand, @fashion_breastplate, @fashion_wingId, @lightBody, @lightFoot, @playerID);

            // When the constructor runs on existing storage instead of through new, the target is
            // in the slot just below the arguments. __ret steps down to that slot, the value is
            // written back there, and that slot is returned as the new top, so no result is
            // pushed.
            if (!isNewObj)
            {
                __ret--;
                WriteBackInstance(__domain, __ret, __mStack, ref result_of_this_method);
                return __ret;
            }

            // Otherwise the new instance is pushed in place of career, which leaves one slot where
            // there were twenty.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
