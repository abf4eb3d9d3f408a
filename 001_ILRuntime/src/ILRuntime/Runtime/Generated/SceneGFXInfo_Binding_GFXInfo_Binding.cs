/*
 * Binds the fields type and obj of SceneGFXInfo.GFXInfo for the interpreter. For each field,
 * Register gives the AppDomain a boxed getter and setter and a stack pair. Reads push the field
 * through PushObject. Writes read the slot with ToObject, adapt the value with CheckCLRTypes using
 * flags that match the field's kind, store it, and return the stack pointer to the caller.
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
    unsafe class SceneGFXInfo_Binding_GFXInfo_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            Type type = typeof(SceneGFXInfo.GFXInfo);

            FieldInfo field;
            // Fields are found by exact name, private ones included, but only fields declared on
            // GFXInfo itself.
            field = type.GetField("type", flag);
            app.RegisterCLRFieldGetter(field, get_type_0);
            app.RegisterCLRFieldSetter(field, set_type_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_type_0, AssignFromStack_type_0);
            field = type.GetField("obj", flag);
            app.RegisterCLRFieldGetter(field, get_obj_1);
            app.RegisterCLRFieldSetter(field, set_obj_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_obj_1, AssignFromStack_obj_1);
        }

        static object get_type_0(ref object o)
        {
            return ((SceneGFXInfo.GFXInfo)o).type;
        }
        /// <summary>
        /// The enum value goes to PushObject at __ret, which returns the next free slot.
        /// </summary>
        static StackObject* CopyToStack_type_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((SceneGFXInfo.GFXInfo)o).type;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        /// <summary>
        /// The cast unboxes v to GFXType, so a null v throws NullReferenceException.
        /// </summary>
        static void set_type_0(ref object o, object v)
        {
            ((SceneGFXInfo.GFXInfo)o).type = (SceneGFXInfo.GFXType)v;
        }
        static StackObject* AssignFromStack_type_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            AppDomain __domain = __intp.AppDomain;
            // IsEnum together with IsValueType tells CheckCLRTypes to turn the stored value into
            // GFXType before the cast.
            var result_of_this_method = (SceneGFXInfo.GFXType)typeof(SceneGFXInfo.GFXType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);

            ((SceneGFXInfo.GFXInfo)o).type = result_of_this_method;
            return ptr_of_this_method;
        }
        static object get_obj_1(ref object o)
        {
            return ((SceneGFXInfo.GFXInfo)o).obj;
        }
        static StackObject* CopyToStack_obj_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((SceneGFXInfo.GFXInfo)o).obj;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        /// <summary>
        /// obj accepts null or any UnityEngine.Object instance; any other type throws
        /// InvalidCastException.
        /// </summary>
        static void set_obj_1(ref object o, object v)
        {
            ((SceneGFXInfo.GFXInfo)o).obj = (UnityEngine.Object)v;
        }
        static StackObject* AssignFromStack_obj_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            AppDomain __domain = __intp.AppDomain;
            // Default flags are used because obj is a reference type, so no enum or value-type
            // handling applies.
            var result_of_this_method = (UnityEngine.Object)typeof(UnityEngine.Object).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);

            ((SceneGFXInfo.GFXInfo)o).obj = result_of_this_method;
            // The pointer is returned unchanged, and the caller pops the slot.
            return ptr_of_this_method;
        }
    }
}
