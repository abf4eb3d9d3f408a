/*
 * Gives interpreted code direct read and write access to the m_id, m_pos and m_direction fields of
 * a host SceneElement.NpcStubData object. Register resolves each field by name. For each one it
 * registers an object-based getter and setter with the AppDomain, plus a pair that copies the
 * value onto an interpreter stack slot or takes it from one. The int field moves as a raw Integer
 * slot. The Vector3 field goes through the CLRBindings Vector3 binder when it is present and
 * through a boxed object otherwise.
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
    unsafe partial class SceneElement_NpcStubData_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Only fields declared directly on NpcStubData match these flags; a field that comes
            // from a base class is not found.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            Type type = typeof(global::SceneElement.NpcStubData);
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
            return ((global::SceneElement.NpcStubData)o).m_id;
        }

        /// <summary>
        /// Fills one slot: its tag becomes Integer and Value holds the id, so an id of 42 leaves
        /// the slot as Integer/42. The returned __ret + 1 marks the next free slot.
        /// </summary>
        static StackObject* CopyToStack_m_id_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::SceneElement.NpcStubData)o).m_id;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Unboxing requires exactly a boxed Int32; passing a boxed long of 42 throws
        /// InvalidCastException.
        /// </summary>
        static void set_m_id_0(ref object o, object v)
        {
            ((global::SceneElement.NpcStubData)o).m_id = (System.Int32)v;
        }

        static StackObject* AssignFromStack_m_id_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The int is taken from Value without checking the slot's type tag.
            System.Int32 @m_id = ptr_of_this_method->Value;
            ((global::SceneElement.NpcStubData)o).m_id = @m_id;
            return ptr_of_this_method;
        }

        static object get_m_pos_1(ref object o)
        {
            return ((global::SceneElement.NpcStubData)o).m_pos;
        }

        static StackObject* CopyToStack_m_pos_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::SceneElement.NpcStubData)o).m_pos;
            // When the binder is set, it writes the Vector3 into the slot itself and the method
            // advances one slot. Without it, PushObject keeps a boxed copy in __mStack.
            if(CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.PushValue(ref result_of_this_method, __intp, __ret, __mStack);
                return __ret + 1;
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_pos_1(ref object o, object v)
        {
            ((global::SceneElement.NpcStubData)o).m_pos = (UnityEngine.Vector3)v;
        }

        static StackObject* AssignFromStack_m_pos_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Starts from the zero vector, which ParseValue then overwrites in place through ref.
            UnityEngine.Vector3 @m_pos = default (UnityEngine.Vector3);
            if(CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null)
            {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref @m_pos, __intp, ptr_of_this_method, __mStack, true);
            }
            else
            {
                // Without a binder, the slot's object goes through CheckCLRTypes as a value type
                // and is then unboxed to Vector3.
                @m_pos = (UnityEngine.Vector3)typeof(UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }
            ((global::SceneElement.NpcStubData)o).m_pos = @m_pos;
            return ptr_of_this_method;
        }

        static object get_m_direction_2(ref object o)
        {
            return ((global::SceneElement.NpcStubData)o).m_direction;
        }

        /// <summary>
        /// The cast needs a boxed Single: a boxed double such as 0.5 throws InvalidCastException
        /// instead of narrowing.
        /// </summary>
        static void set_m_direction_2(ref object o, object v)
        {
            ((global::SceneElement.NpcStubData)o).m_direction = (System.Single)v;
        }
    }
}
