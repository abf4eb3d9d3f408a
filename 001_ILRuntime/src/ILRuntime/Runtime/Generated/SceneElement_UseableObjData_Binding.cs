/*
 * Binds the integer field m_id of SceneElement.UseableObjData for the interpreter. Register gives
 * the AppDomain a boxed getter and setter plus a stack pair for the field, and the stack pair
 * moves the number through the slot's own Value word without using the managed object list
 * __mStack.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Stack;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Enviorment;
using System.Reflection.Emit;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    unsafe class SceneElement_UseableObjData_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            Type type = typeof(SceneElement.UseableObjData);

            FieldInfo field;
            field = type.GetField("m_id", flag);
            app.RegisterCLRFieldGetter(field, get_m_id_0);
            app.RegisterCLRFieldSetter(field, set_m_id_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_id_0, AssignFromStack_m_id_0);
        }

        static object get_m_id_0(ref object o)
        {
            return ((SceneElement.UseableObjData)o).m_id;
        }
        /// <summary>
        /// An int fits in the slot itself. Tagging the slot as Integer and storing the number in
        /// Value fills one slot, so __ret + 1 is the next free one.
        /// </summary>
        static StackObject* CopyToStack_m_id_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((SceneElement.UseableObjData)o).m_id;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }
        /// <summary>
        /// The unboxing cast requires a boxed Int32; a null v throws NullReferenceException.
        /// </summary>
        static void set_m_id_0(ref object o, object v)
        {
            ((SceneElement.UseableObjData)o).m_id = (System.Int32)v;
        }
        /// <summary>
        /// This method reads the int straight from the slot's Value word with no type conversion
        /// and returns the same pointer so the caller can pop it.
        /// </summary>
        static StackObject* AssignFromStack_m_id_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            AppDomain __domain = __intp.AppDomain;

            var result_of_this_method = ptr_of_this_method->Value;

            ((SceneElement.UseableObjData)o).m_id = result_of_this_method;
            return ptr_of_this_method;
        }
    }
}
