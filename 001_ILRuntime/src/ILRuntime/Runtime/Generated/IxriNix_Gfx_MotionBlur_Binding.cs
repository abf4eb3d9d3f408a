/*
 * Exposes IxriNix.Gfx.MotionBlur to interpreted ILRuntime code: Register redirects the
 * OneShot(Camera, float, float) method and wires five fields into the AppDomain. Each field gets
 * two access paths. A getter and setter pass values as boxed objects, and a
 * CopyToStack/AssignFromStack pair moves the value directly between the field and an interpreter
 * stack slot. Reference-type fields go through PushObject and ToObject, while the bool field is
 * kept in the slot itself as Integer 1 or 0.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    internal partial class IxriNix_Gfx_MotionBlur_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Fields are found with the same flags, so only fields MotionBlur declares itself can
            // match; an inherited field would not be found.
            BindingFlags flag = (BindingFlags)(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(IxriNix.Gfx.MotionBlur);

            args = new Type[]{typeof(UnityEngine.Camera), typeof(System.Single), typeof(System.Single)};
            method = type.GetMethod("OneShot", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, OneShot_0);

            // Each field is registered three times under one FieldInfo: as a getter, as a setter
            // and as the stack binding pair.
            field = type.GetField("m_blurAmount", flag);
            app.RegisterCLRFieldGetter(field, get_m_blurAmount_0);
            app.RegisterCLRFieldSetter(field, set_m_blurAmount_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_blurAmount_0, AssignFromStack_m_blurAmount_0);
            field = type.GetField("m_cameraSearchPattern", flag);
            app.RegisterCLRFieldGetter(field, get_m_cameraSearchPattern_1);
            app.RegisterCLRFieldSetter(field, set_m_cameraSearchPattern_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_cameraSearchPattern_1, AssignFromStack_m_cameraSearchPattern_1);
            field = type.GetField("m_cameraExcludePattern", flag);
            app.RegisterCLRFieldGetter(field, get_m_cameraExcludePattern_2);
            app.RegisterCLRFieldSetter(field, set_m_cameraExcludePattern_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_cameraExcludePattern_2, AssignFromStack_m_cameraExcludePattern_2);
            field = type.GetField("m_autoSearchCamera", flag);
            app.RegisterCLRFieldGetter(field, get_m_autoSearchCamera_3);
            app.RegisterCLRFieldSetter(field, set_m_autoSearchCamera_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_autoSearchCamera_3, AssignFromStack_m_autoSearchCamera_3);
            field = type.GetField("m_target", flag);
            app.RegisterCLRFieldGetter(field, get_m_target_4);
            app.RegisterCLRFieldSetter(field, set_m_target_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_target_4, AssignFromStack_m_target_4);


        }



        /// <summary>
        /// Returns the float boxed as object.
        /// </summary>
        static object get_m_blurAmount_0(ref object o)
        {
            return ((IxriNix.Gfx.MotionBlur)o).m_blurAmount;
        }

        /// <summary>
        /// Unboxes v as float, so v has to be a boxed float. A boxed double or int throws
        /// InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        static void set_m_blurAmount_0(ref object o, object v)
        {
            ((IxriNix.Gfx.MotionBlur)o).m_blurAmount = (System.Single)v;
        }

        static object get_m_cameraSearchPattern_1(ref object o)
        {
            return ((IxriNix.Gfx.MotionBlur)o).m_cameraSearchPattern;
        }

        /// <summary>
        /// PushObject writes the string reference into __ret and returns the pointer past the
        /// pushed value.
        /// </summary>
        static unsafe StackObject* CopyToStack_m_cameraSearchPattern_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((IxriNix.Gfx.MotionBlur)o).m_cameraSearchPattern;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// A null v casts to a null string; any value that is not a string throws
        /// InvalidCastException.
        /// </summary>
        static void set_m_cameraSearchPattern_1(ref object o, object v)
        {
            ((IxriNix.Gfx.MotionBlur)o).m_cameraSearchPattern = (System.String)v;
        }

        /// <summary>
        /// Reads the slot's object through ToObject, checks it as a string and stores it. The
        /// pointer is returned unchanged and the slot is not freed here.
        /// </summary>
        static unsafe StackObject* AssignFromStack_m_cameraSearchPattern_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var result_of_this_method = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((IxriNix.Gfx.MotionBlur)o).m_cameraSearchPattern = result_of_this_method;
            return ptr_of_this_method;
        }

        static object get_m_cameraExcludePattern_2(ref object o)
        {
            return ((IxriNix.Gfx.MotionBlur)o).m_cameraExcludePattern;
        }

        static unsafe StackObject* CopyToStack_m_cameraExcludePattern_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((IxriNix.Gfx.MotionBlur)o).m_cameraExcludePattern;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_cameraExcludePattern_2(ref object o, object v)
        {
            ((IxriNix.Gfx.MotionBlur)o).m_cameraExcludePattern = (System.String)v;
        }

        static unsafe StackObject* AssignFromStack_m_cameraExcludePattern_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var result_of_this_method = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((IxriNix.Gfx.MotionBlur)o).m_cameraExcludePattern = result_of_this_method;
            return ptr_of_this_method;
        }

        static object get_m_autoSearchCamera_3(ref object o)
        {
            return ((IxriNix.Gfx.MotionBlur)o).m_autoSearchCamera;
        }

        /// <summary>
        /// The bool becomes an Integer slot holding 1 for true and 0 for false, and __ret + 1 marks
        /// the one slot used.
        /// </summary>
        static unsafe StackObject* CopyToStack_m_autoSearchCamera_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((IxriNix.Gfx.MotionBlur)o).m_autoSearchCamera;
            __ret->ObjectType = ObjectTypes.Integer;
#pragma warning disable 219
            __ret->Value = result_of_this_method ? 1 : 0;
#pragma warning restore 219
            return __ret + 1;
        }

        /// <summary>
        /// Unboxes v, so v has to be a boxed bool; a null v throws NullReferenceException.
        /// </summary>
        static void set_m_autoSearchCamera_3(ref object o, object v)
        {
            ((IxriNix.Gfx.MotionBlur)o).m_autoSearchCamera = (System.Boolean)v;
        }

        /// <summary>
        /// Only a stored 1 reads as true; 0, or any other integer such as 2, reads as false. The
        /// slot is read in place, with no ToObject call.
        /// </summary>
        static unsafe StackObject* AssignFromStack_m_autoSearchCamera_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
#pragma warning disable 219
            var result_of_this_method = ptr_of_this_method->Value == 1;
            ((IxriNix.Gfx.MotionBlur)o).m_autoSearchCamera = result_of_this_method;
            return ptr_of_this_method;
        }

        static object get_m_target_4(ref object o)
        {
            return ((IxriNix.Gfx.MotionBlur)o).m_target;
        }

        /// <summary>
        /// Pushes the Transform reference the same way as the string fields.
        /// </summary>
        static unsafe StackObject* CopyToStack_m_target_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((IxriNix.Gfx.MotionBlur)o).m_target;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Accepts null, a Transform or a Transform subclass; any other type throws
        /// InvalidCastException.
        /// </summary>
        static void set_m_target_4(ref object o, object v)
        {
            ((IxriNix.Gfx.MotionBlur)o).m_target = (UnityEngine.Transform)v;
        }

        static unsafe StackObject* AssignFromStack_m_target_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // CheckCLRTypes with default flags converts the slot's object to Transform before it
            // is assigned.
            var result_of_this_method = (UnityEngine.Transform)typeof(UnityEngine.Transform).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((IxriNix.Gfx.MotionBlur)o).m_target = result_of_this_method;
            return ptr_of_this_method;
        }


    }
}
