/*
 * Binds the public entity field of the nested WarningField.EntityWarningField type so interpreted
 * code can read and write it without reflection. Register installs boxed getter and setter
 * delegates for general access, plus a stack-level pair. CopyToStack pushes the field's value onto
 * the interpreter stack, and AssignFromStack reads a stack slot, converts it to Entity and stores
 * it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using PelroTo;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    internal class WarningField_EntityWarningField_Binding
    {
        public static unsafe void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            FieldInfo field = typeof(WarningField.EntityWarningField).GetField("entity", flag);
            app.RegisterCLRFieldGetter(field, get_entity_0);
            app.RegisterCLRFieldSetter(field, set_entity_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_entity_0, AssignFromStack_entity_0);
        }

        private static object get_entity_0(ref object o)
        {
            return ((WarningField.EntityWarningField)o).entity;
        }

        private static unsafe StackObject* CopyToStack_entity_0(ref object o, ILIntepreter intp, StackObject* ret, IList<object> mStack)
        {
            Entity entity = ((WarningField.EntityWarningField)o).entity;
            object value = entity;
            // When the Entity is a cross-binding adaptor, its wrapped interpreted instance is
            // pushed instead, so script code receives its own object rather than the adaptor.
            if (value is CrossBindingAdaptorType)
            {
                return ILIntepreter.PushObject(ret, mStack, ((CrossBindingAdaptorType)value).ILInstance, false);
            }
            return ILIntepreter.PushObject(ret, mStack, entity, false);
        }

        private static void set_entity_0(ref object o, object v)
        {
            ((WarningField.EntityWarningField)o).entity = (Entity)v;
        }

        private static unsafe StackObject* AssignFromStack_entity_0(ref object o, ILIntepreter intp, StackObject* ptr, IList<object> mStack)
        {
            AppDomain appdomain = intp.AppDomain;
            // CheckCLRTypes converts the stack value to an Entity before the cast.
            Entity entity = (Entity)typeof(Entity).CheckCLRTypes(StackObject.ToObject(ptr, appdomain, mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            ((WarningField.EntityWarningField)o).entity = entity;
            // The slot is returned unchanged, since this handler only reads from it.
            return ptr;
        }
    }
}
