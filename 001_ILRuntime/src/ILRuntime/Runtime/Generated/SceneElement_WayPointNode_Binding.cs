/*
 * Binds the two Vector3 fields of SceneElement.WayPointNode, pos and forward, so interpreted code
 * can get and set them. Register looks up each field and gives the AppDomain a boxed getter and
 * setter and a stack pair for it. Both stack pairs follow one pattern. When CLRBindings holds a
 * Vector3 binder, the vector is written to or parsed from the interpreter stack in place.
 * Otherwise it is boxed through PushObject, or read back with ToObject and CheckCLRTypes. The
 * static binder field is read on every call, so its value at call time decides which path runs.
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
    unsafe class SceneElement_WayPointNode_Binding
    {
        public static void Register(AppDomain app)
        {
            // These flags find public or private fields declared on WayPointNode itself; a name
            // with no match gives null.
            BindingFlags flag = BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            Type type = typeof(SceneElement.WayPointNode);

            FieldInfo field;
            field = type.GetField("pos", flag);
            app.RegisterCLRFieldGetter(field, get_pos_0);
            app.RegisterCLRFieldSetter(field, set_pos_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_pos_0, AssignFromStack_pos_0);
            field = type.GetField("forward", flag);
            app.RegisterCLRFieldGetter(field, get_forward_1);
            app.RegisterCLRFieldSetter(field, set_forward_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_forward_1, AssignFromStack_forward_1);
        }

        /// <summary>
        /// Returning the struct as object boxes a copy, so changing that copy does not change the
        /// node.
        /// </summary>
        static object get_pos_0(ref object o)
        {
            return ((SceneElement.WayPointNode)o).pos;
        }
        /// <summary>
        /// With a binder, PushValue fills the slot at __ret in place and the vector uses one slot,
        /// so __ret + 1 becomes the new top.
        /// </summary>
        static StackObject* CopyToStack_pos_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((SceneElement.WayPointNode)o).pos;
            if(CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.PushValue(ref result_of_this_method, __intp, __ret, __mStack);
                return __ret + 1;
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        /// <summary>
        /// The unboxing cast needs v to be a boxed Vector3; a null v throws NullReferenceException.
        /// </summary>
        static void set_pos_0(ref object o, object v)
        {
            ((SceneElement.WayPointNode)o).pos = (UnityEngine.Vector3)v;
        }
        static StackObject* AssignFromStack_pos_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            AppDomain __domain = __intp.AppDomain;
            
            // This zero vector is a starting value that ParseValue overwrites through the ref.
            UnityEngine.Vector3 result_of_this_method = default(UnityEngine.Vector3);
            if(CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref result_of_this_method, __intp, ptr_of_this_method, __mStack, true);
            } else {
                // Without a binder, the slot is turned into an object, adapted as a value type,
                // and unboxed.
                result_of_this_method = (UnityEngine.Vector3)typeof(UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);

            }
            ((SceneElement.WayPointNode)o).pos = result_of_this_method;
            // The pointer comes back unchanged, so the caller decides how far to pop.
            return ptr_of_this_method;
        }
        static object get_forward_1(ref object o)
        {
            return ((SceneElement.WayPointNode)o).forward;
        }
        /// <summary>
        /// This follows the same binder-or-PushObject path as CopyToStack_pos_0, applied to
        /// forward.
        /// </summary>
        static StackObject* CopyToStack_forward_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((SceneElement.WayPointNode)o).forward;
            if(CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.PushValue(ref result_of_this_method, __intp, __ret, __mStack);
                return __ret + 1;
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        static void set_forward_1(ref object o, object v)
        {
            ((SceneElement.WayPointNode)o).forward = (UnityEngine.Vector3)v;
        }
        /// <summary>
        /// This mirrors AssignFromStack_pos_0 but writes only forward, so setting one field never
        /// touches the other.
        /// </summary>
        static StackObject* AssignFromStack_forward_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            AppDomain __domain = __intp.AppDomain;
            
            UnityEngine.Vector3 result_of_this_method = default(UnityEngine.Vector3);
            if(CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref result_of_this_method, __intp, ptr_of_this_method, __mStack, true);
            } else {
                result_of_this_method = (UnityEngine.Vector3)typeof(UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);

            }
            ((SceneElement.WayPointNode)o).forward = result_of_this_method;
            return ptr_of_this_method;
        }
    }
}
