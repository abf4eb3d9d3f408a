/*
 * Registers ILRuntime accessors for Passenger's field visual, whose type is VisualEquip. Register
 * hooks up a boxed getter and setter and a stack copy/assign pair. The stack path reads the slot
 * through StackObject.ToObject. It passes the IsValueType flag to CheckCLRTypes, so the value is
 * converted as a value type before it is written to the field.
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
    unsafe class PelnoTra_RoleSkin_Binding_Passenger_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // The flags cover every visibility and both instance and static, so the lookup for
            // visual succeeds whatever its modifiers.
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::PelnoTra.RoleSkin.Passenger);

            field = type.GetField("visual", flag);
            app.RegisterCLRFieldGetter(field, get_visual_0);
            app.RegisterCLRFieldSetter(field, set_visual_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_visual_0, AssignFromStack_visual_0);


        }



        static object get_visual_0(ref object o)
        {
            // The field's value is returned boxed as object.
            return ((global::PelnoTra.RoleSkin.Passenger)o).visual;
        }
        static StackObject* CopyToStack_visual_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelnoTra.RoleSkin.Passenger)o).visual;
            // PushObject stores the value into the slot at __ret and returns the next slot
            // position.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// This unboxing cast requires v to hold a VisualEquip; any other boxed type throws.
        /// </summary>
        static void set_visual_0(ref object o, object v)
        {
            ((global::PelnoTra.RoleSkin.Passenger)o).visual = (global::PelnoTra.VisualEquip)v;
        }
        static StackObject* AssignFromStack_visual_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The IsValueType flag tells CheckCLRTypes to handle the object from ToObject as a
            // value type when converting it.
            global::PelnoTra.VisualEquip @visual = (global::PelnoTra.VisualEquip)typeof(global::PelnoTra.VisualEquip).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            ((global::PelnoTra.RoleSkin.Passenger)o).visual = visual;
            // Returns the same slot pointer; the interpreter, not this handler, releases the slot.
            return ptr_of_this_method;
        }



    }
}
