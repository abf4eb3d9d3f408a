/*
 * Lets interpreted code read and write the m_id, m_pos and m_direction fields of a host
 * SceneElement.MonsterStubData object without reflection. Register looks up each field and gives
 * the AppDomain up to four delegates for it. Two are a getter and setter that work on boxed object
 * values. The other two are a CopyToStack/AssignFromStack pair that work directly on interpreter
 * StackObject slots. For the Vector3 field, the stack paths use the shared CLRBindings Vector3
 * binder when one is set and fall back to a boxed object otherwise.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Runtime.Enviorment;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class SceneElement_MonsterStubData_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits the lookup to fields declared on MonsterStubData itself, so a
            // field inherited from a base class is not found by these names.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            Type type = typeof(global::SceneElement.MonsterStubData);
            FieldInfo field;
            field = type.GetField("m_id", flag);
            app.RegisterCLRFieldGetter(field, get_m_id_0);
            app.RegisterCLRFieldSetter(field, set_m_id_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_id_0, AssignFromStack_m_id_0);
            field = type.GetField("m_pos", flag);
            app.RegisterCLRFieldGetter(field, get_m_pos_1);
            app.RegisterCLRFieldSetter(field, set_m_pos_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_pos_1, AssignFromStack_m_pos_1);
            field = type.GetField("m_direction", flag);
            app.RegisterCLRFieldGetter(field, get_m_direction_2);
            app.RegisterCLRFieldSetter(field, set_m_direction_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_direction_2, AssignFromStack_m_direction_2);
        }

        static object get_m_id_0(ref object o)
        {
            return ((global::SceneElement.MonsterStubData)o).m_id;
        }

        /// <summary>
        /// Writes the int straight into the slot at __ret with an Integer tag. It returns __ret +
        /// 1, so the caller sees exactly one value pushed.
        /// </summary>
        static StackObject* CopyToStack_m_id_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::SceneElement.MonsterStubData)o).m_id;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// The unboxing cast needs exactly a boxed Int32: a boxed long of 7, for example, throws
        /// InvalidCastException instead of converting.
        /// </summary>
        static void set_m_id_0(ref object o, object v)
        {
            ((global::SceneElement.MonsterStubData)o).m_id = (System.Int32)v;
        }

        static StackObject* AssignFromStack_m_id_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The id is read from Value as it is; this method does not check the slot's type tag.
            System.Int32 @m_id = ptr_of_this_method->Value;
            ((global::SceneElement.MonsterStubData)o).m_id = @m_id;
            // Returns the input pointer unchanged rather than moving past the slot it read.
            return ptr_of_this_method;
        }

        static object get_m_pos_1(ref object o)
        {
            return ((global::SceneElement.MonsterStubData)o).m_pos;
        }

        static StackObject* CopyToStack_m_pos_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::SceneElement.MonsterStubData)o).m_pos;
            // With a Vector3 binder registered, the binder writes the vector into the slot itself,
            // and the method then advances by one slot. Without one, PushObject stores a boxed
            // copy in __mStack.
            if(CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.PushValue(ref result_of_this_method, __intp, __ret, __mStack);
                return __ret + 1;
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_pos_1(ref object o, object v)
        {
            ((global::SceneElement.MonsterStubData)o).m_pos = (UnityEngine.Vector3)v;
        }

        static StackObject* AssignFromStack_m_pos_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            UnityEngine.Vector3 @m_pos = default (UnityEngine.Vector3);
            if(CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null)
            {
                // ParseValue fills the default vector in place through ref.
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref @m_pos, __intp, ptr_of_this_method, __mStack, true);
            }
            else
            {
                // Fallback path: the slot is turned into an object and passed through
                // CheckCLRTypes with the IsValueType flag before being unboxed to Vector3.
                @m_pos = (UnityEngine.Vector3)typeof(UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }
            ((global::SceneElement.MonsterStubData)o).m_pos = @m_pos;
            return ptr_of_this_method;
        }

        static object get_m_direction_2(ref object o)
        {
            return ((global::SceneElement.MonsterStubData)o).m_direction;
        }

        static void set_m_direction_2(ref object o, object v)
        {
            ((global::SceneElement.MonsterStubData)o).m_direction = (System.Single)v;
        }
    }
}
