/*
 * Lets interpreted scripts read and write four fields of SceneElement.TriggerData on the real CLR
 * object. Register looks each field up once by name and gives the AppDomain three delegates for
 * it: a boxed getter, a boxed setter, and a stack pair that moves the value between the
 * interpreter's evaluation stack and the field. The CopyToStack methods write the value at __ret
 * and return the slot after it. The AssignFromStack methods read the slot at ptr_of_this_method,
 * convert the value to the field's type, store it, and return the same pointer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Stack;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Enviorment;
using System.Reflection.Emit;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class SceneElement_TriggerData_Binding
    {
        public static void Register(AppDomain app)
        {
            // With DeclaredOnly plus Instance, Static, Public and NonPublic, GetField finds a
            // field of any access level, but only one declared on TriggerData itself and not one
            // it inherits; GetField returns null when no field matches.
            BindingFlags flag = BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            Type type = typeof(SceneElement.TriggerData);

            FieldInfo field;
            field = type.GetField("m_inMessageId", flag);
            app.RegisterCLRFieldGetter(field, get_m_inMessageId_0);
            app.RegisterCLRFieldSetter(field, set_m_inMessageId_0);
            // The stack pair is registered next to the getter and setter, not instead of them, so
            // the interpreter can move the value straight between its stack and the field.
            app.RegisterCLRFieldBinding(field, CopyToStack_m_inMessageId_0, AssignFromStack_m_inMessageId_0);
            field = type.GetField("m_inArgs", flag);
            app.RegisterCLRFieldGetter(field, get_m_inArgs_1);
            app.RegisterCLRFieldSetter(field, set_m_inArgs_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_inArgs_1, AssignFromStack_m_inArgs_1);
            field = type.GetField("m_pos", flag);
            app.RegisterCLRFieldGetter(field, get_m_pos_2);
            app.RegisterCLRFieldSetter(field, set_m_pos_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_pos_2, AssignFromStack_m_pos_2);
            field = type.GetField("m_direction", flag);
            app.RegisterCLRFieldGetter(field, get_m_direction_3);
            app.RegisterCLRFieldSetter(field, set_m_direction_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_direction_3, AssignFromStack_m_direction_3);
        }

        /// <summary>
        /// o holds the boxed target; the cast throws InvalidCastException if it holds any other
        /// type.
        /// </summary>
        static object get_m_inMessageId_0(ref object o)
        {
            return ((SceneElement.TriggerData)o).m_inMessageId;
        }
        /// <summary>
        /// The enum value goes to PushObject, which picks how to store it from its runtime type and
        /// returns the next free slot.
        /// </summary>
        static StackObject* CopyToStack_m_inMessageId_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((SceneElement.TriggerData)o).m_inMessageId;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        /// <summary>
        /// v is unboxed straight to the enum, so a null v throws NullReferenceException; only
        /// AssignFromStack runs the value through CheckCLRTypes first.
        /// </summary>
        static void set_m_inMessageId_0(ref object o, object v)
        {
            ((SceneElement.TriggerData)o).m_inMessageId = (PelroTo.MessageId)v;
        }
        /// <summary>
        /// ToObject turns the slot into an object, and CheckCLRTypes, told the target is an enum
        /// value type, adapts it to MessageId before the cast.
        /// </summary>
        static StackObject* AssignFromStack_m_inMessageId_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            AppDomain __domain = __intp.AppDomain;
            var result_of_this_method = (PelroTo.MessageId)typeof(PelroTo.MessageId).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);

            ((SceneElement.TriggerData)o).m_inMessageId = result_of_this_method;
            // The pointer comes back unchanged, so popping or freeing the slot is left to the
            // caller.
            return ptr_of_this_method;
        }
        static object get_m_inArgs_1(ref object o)
        {
            return ((SceneElement.TriggerData)o).m_inArgs;
        }
        static StackObject* CopyToStack_m_inArgs_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((SceneElement.TriggerData)o).m_inArgs;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        /// <summary>
        /// A null v simply stores null, because List&lt;string&gt; is a reference type.
        /// </summary>
        static void set_m_inArgs_1(ref object o, object v)
        {
            ((SceneElement.TriggerData)o).m_inArgs = (System.Collections.Generic.List<System.String>)v;
        }
        static StackObject* AssignFromStack_m_inArgs_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            AppDomain __domain = __intp.AppDomain;
            // TypeFlags.Default is used because the list is a reference type, so no enum or
            // value-type handling applies.
            var result_of_this_method = (System.Collections.Generic.List<System.String>)typeof(System.Collections.Generic.List<System.String>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);

            ((SceneElement.TriggerData)o).m_inArgs = result_of_this_method;
            return ptr_of_this_method;
        }
        static object get_m_pos_2(ref object o)
        {
            return ((SceneElement.TriggerData)o).m_pos;
        }
        static StackObject* CopyToStack_m_pos_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // Vector3 is a struct. When CLRBindings holds a Vector3 binder, PushValue writes the
            // vector into the slot at __ret itself, and the result takes exactly one slot, hence
            // __ret + 1. Without a binder the vector is boxed and pushed like any other object.
            var result_of_this_method = ((SceneElement.TriggerData)o).m_pos;
            if(CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.PushValue(ref result_of_this_method, __intp, __ret, __mStack);
                return __ret + 1;
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        static void set_m_pos_2(ref object o, object v)
        {
            ((SceneElement.TriggerData)o).m_pos = (UnityEngine.Vector3)v;
        }
        static StackObject* AssignFromStack_m_pos_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            AppDomain __domain = __intp.AppDomain;
            
            // This zero vector is only a starting value; ParseValue overwrites it through the ref.
            UnityEngine.Vector3 result_of_this_method = default(UnityEngine.Vector3);
            if(CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref result_of_this_method, __intp, ptr_of_this_method, __mStack, true);
            } else {
                // This is the fallback when no Vector3 binder is registered: the slot is read back
                // as an object and unboxed as a Vector3.
                result_of_this_method = (UnityEngine.Vector3)typeof(UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);

            }
            ((SceneElement.TriggerData)o).m_pos = result_of_this_method;
            return ptr_of_this_method;
        }
        /// <summary>
        /// The getter returns a boxed copy of the float.
        /// </summary>
        static object get_m_direction_3(ref object o)
        {
            return ((SceneElement.TriggerData)o).m_direction;
        }
        /// <summary>
        /// Unboxing needs v to hold a boxed Single exactly; a boxed double or int throws
        /// InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        static void set_m_direction_3(ref object o, object v)
        {
            ((SceneElement.TriggerData)o).m_direction = (System.Single)v;
        }
    }
}
