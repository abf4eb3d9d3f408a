/*
 * Registers fast accessors with the ILRuntime AppDomain for the int field fashionId of
 * EquipExtraData, so interpreted code can read and write it without reflection. Register hands
 * over four delegates for the one field. The getter and setter work on boxed objects. The
 * CopyToStack and AssignFromStack pair work directly on interpreter stack slots.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.Runtime;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    unsafe class PelnoTra_RoleSkin_Binding_EquipExtraData_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // NonPublic, Instance and Static are all included so GetField finds fashionId whatever
            // its access level or whether it is static.
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::PelnoTra.RoleSkin.EquipExtraData);

            field = type.GetField("fashionId", flag);
            app.RegisterCLRFieldGetter(field, get_fashionId_0);
            app.RegisterCLRFieldSetter(field, set_fashionId_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_fashionId_0, AssignFromStack_fashionId_0);


        }



        static object get_fashionId_0(ref object o)
        {
            return ((global::PelnoTra.RoleSkin.EquipExtraData)o).fashionId;
        }
        static StackObject* CopyToStack_fashionId_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelnoTra.RoleSkin.EquipExtraData)o).fashionId;
            // An int fits in the slot itself, so it is tagged Integer and stored in Value, and
            // nothing goes into the managed object list.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            // Returning the slot after the one written tells the interpreter exactly one value was
            // pushed.
            return __ret + 1;
        }

        /// <summary>
        /// The unboxing cast needs a boxed Int32; a boxed long or a null throws instead of
        /// converting.
        /// </summary>
        static void set_fashionId_0(ref object o, object v)
        {
            ((global::PelnoTra.RoleSkin.EquipExtraData)o).fashionId = (System.Int32)v;
        }
        static StackObject* AssignFromStack_fashionId_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The slot's Value is read as the int directly, with no type check on the slot's tag.
            System.Int32 @fashionId = ptr_of_this_method->Value;
            ((global::PelnoTra.RoleSkin.EquipExtraData)o).fashionId = fashionId;
            // Returning the same pointer means nothing is popped here; the caller owns the slot.
            return ptr_of_this_method;
        }



    }
}
