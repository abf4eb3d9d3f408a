/*
 * Binds the static bool field OctTreeViewer.Enabled for interpreted code. A boxed getter and
 * setter pair serves reflection-style access, and a stack-based pair reads and writes the
 * interpreter's slots without boxing. The object argument o is ignored throughout because the
 * field is static.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class OctTreeViewer_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            FieldInfo field;
            Type type = typeof(OctTreeViewer);

            field = type.GetField("Enabled", flag);
            app.RegisterCLRFieldGetter(field, get_Enabled_0);
            app.RegisterCLRFieldSetter(field, set_Enabled_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_Enabled_0, AssignFromStack_Enabled_0);



        }



        static object get_Enabled_0(ref object o)
        {
            return OctTreeViewer.Enabled;
        }

        static unsafe StackObject* CopyToStack_Enabled_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = OctTreeViewer.Enabled;
            __ret->ObjectType = ObjectTypes.Integer;
            // A bool is stored as an Integer slot, with true becoming 1 and false 0. Returning
            // __ret + 1 marks one slot as pushed.
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        static void set_Enabled_0(ref object o, object v)
        {
            OctTreeViewer.Enabled = (System.Boolean)v;
        }

        static unsafe StackObject* AssignFromStack_Enabled_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Only a stored value of exactly 1 reads as true; any other value, such as 2, yields
            // false.
            OctTreeViewer.Enabled = ptr_of_this_method->Value == 1;
            return ptr_of_this_method;
        }


    }
}
