/*
 * Exposes nine fields of IxriNix.Gfx.RadialMotionBlur to ILRuntime-interpreted code so that
 * scripts can read and write them on the CLR object. Register looks up each field by name and
 * gives the AppDomain up to four delegates for it. Two are a boxed getter and setter that pass the
 * value as object. The other two are a CopyToStack/AssignFromStack pair that moves the value
 * between the field and an interpreter StackObject slot. Int and bool values are written straight
 * into the slot's Value, while strings and the Transform go through PushObject and the managed
 * object list __mStack.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class IxriNix_Gfx_RadialMotionBlur_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits lookups to fields declared on RadialMotionBlur itself, and the
            // public, non-public, instance and static flags let GetField find a field whatever its
            // access or storage.
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            Type type = typeof(IxriNix.Gfx.RadialMotionBlur);
            // Every field below gets the same three registrations, and the numeric suffix on each
            // delegate name follows the order of registration.
            FieldInfo field = type.GetField("m_blurAmount", flag);
            app.RegisterCLRFieldGetter(field, get_m_blurAmount_0);
            app.RegisterCLRFieldSetter(field, set_m_blurAmount_0);
            // The binding pair is the stack path: CopyToStack writes the field's value into an
            // evaluation-stack slot, and AssignFromStack stores a slot's value into the field.
            app.RegisterCLRFieldBinding(field, CopyToStack_m_blurAmount_0, AssignFromStack_m_blurAmount_0);
            field = type.GetField("m_downsample", flag);
            app.RegisterCLRFieldGetter(field, get_m_downsample_1);
            app.RegisterCLRFieldSetter(field, set_m_downsample_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_downsample_1, AssignFromStack_m_downsample_1);
            field = type.GetField("m_focusRadius", flag);
            app.RegisterCLRFieldGetter(field, get_m_focusRadius_2);
            app.RegisterCLRFieldSetter(field, set_m_focusRadius_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_focusRadius_2, AssignFromStack_m_focusRadius_2);
            field = type.GetField("m_focusX", flag);
            app.RegisterCLRFieldGetter(field, get_m_focusX_3);
            app.RegisterCLRFieldSetter(field, set_m_focusX_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_focusX_3, AssignFromStack_m_focusX_3);
            field = type.GetField("m_focusY", flag);
            app.RegisterCLRFieldGetter(field, get_m_focusY_4);
            app.RegisterCLRFieldSetter(field, set_m_focusY_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_focusY_4, AssignFromStack_m_focusY_4);
            field = type.GetField("m_cameraSearchPattern", flag);
            app.RegisterCLRFieldGetter(field, get_m_cameraSearchPattern_5);
            app.RegisterCLRFieldSetter(field, set_m_cameraSearchPattern_5);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_cameraSearchPattern_5, AssignFromStack_m_cameraSearchPattern_5);
            field = type.GetField("m_cameraExcludePattern", flag);
            app.RegisterCLRFieldGetter(field, get_m_cameraExcludePattern_6);
            app.RegisterCLRFieldSetter(field, set_m_cameraExcludePattern_6);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_cameraExcludePattern_6, AssignFromStack_m_cameraExcludePattern_6);
            field = type.GetField("m_autoSearchCamera", flag);
            app.RegisterCLRFieldGetter(field, get_m_autoSearchCamera_7);
            app.RegisterCLRFieldSetter(field, set_m_autoSearchCamera_7);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_autoSearchCamera_7, AssignFromStack_m_autoSearchCamera_7);
            field = type.GetField("m_target", flag);
            app.RegisterCLRFieldGetter(field, get_m_target_8);
            app.RegisterCLRFieldSetter(field, set_m_target_8);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_target_8, AssignFromStack_m_target_8);


        }



        /// <summary>
        /// The boxed getter returns the float as object, so each call boxes a fresh copy of the
        /// current value.
        /// </summary>
        static object get_m_blurAmount_0(ref object o)
        {
            return ((IxriNix.Gfx.RadialMotionBlur)o).m_blurAmount;
        }
        /// <summary>
        /// The unboxing cast needs v to be a boxed float exactly; a boxed double or int would throw
        /// InvalidCastException.
        /// </summary>
        static void set_m_blurAmount_0(ref object o, object v)
        {
            ((IxriNix.Gfx.RadialMotionBlur)o).m_blurAmount = (System.Single)v;
        }
        static object get_m_downsample_1(ref object o)
        {
            return ((IxriNix.Gfx.RadialMotionBlur)o).m_downsample;
        }
        /// <summary>
        /// Writes the int directly into the return slot, tagged Integer, and returns __ret + 1, the
        /// next free slot after the one value written.
        /// </summary>
        static StackObject* CopyToStack_m_downsample_1(ref object o, ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((IxriNix.Gfx.RadialMotionBlur)o).m_downsample;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }
        /// <summary>
        /// As with the float setters, v must box an Int32 exactly for this unboxing cast to
        /// succeed.
        /// </summary>
        static void set_m_downsample_1(ref object o, object v)
        {
            ((IxriNix.Gfx.RadialMotionBlur)o).m_downsample = (System.Int32)v;
        }
        /// <summary>
        /// Reads the int from the slot's Value without checking its ObjectType tag, and returns the
        /// argument pointer unchanged rather than advancing it.
        /// </summary>
        static StackObject* AssignFromStack_m_downsample_1(ref object o, ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Int32 @m_downsample = ptr_of_this_method->Value;
            ((IxriNix.Gfx.RadialMotionBlur)o).m_downsample = @m_downsample;
            return ptr_of_this_method;
        }

        static object get_m_focusRadius_2(ref object o)
        {
            return ((IxriNix.Gfx.RadialMotionBlur)o).m_focusRadius;
        }
        static void set_m_focusRadius_2(ref object o, object v)
        {
            ((IxriNix.Gfx.RadialMotionBlur)o).m_focusRadius = (System.Single)v;
        }
        static object get_m_focusX_3(ref object o)
        {
            return ((IxriNix.Gfx.RadialMotionBlur)o).m_focusX;
        }
        static void set_m_focusX_3(ref object o, object v)
        {
            ((IxriNix.Gfx.RadialMotionBlur)o).m_focusX = (System.Single)v;
        }
        static object get_m_focusY_4(ref object o)
        {
            return ((IxriNix.Gfx.RadialMotionBlur)o).m_focusY;
        }
        static void set_m_focusY_4(ref object o, object v)
        {
            ((IxriNix.Gfx.RadialMotionBlur)o).m_focusY = (System.Single)v;
        }
        static object get_m_cameraSearchPattern_5(ref object o)
        {
            return ((IxriNix.Gfx.RadialMotionBlur)o).m_cameraSearchPattern;
        }
        /// <summary>
        /// A string is a reference type, so instead of going into Value it is handed to PushObject,
        /// which records it through __mStack and returns the slot past it; a null field is passed
        /// to PushObject as is.
        /// </summary>
        static StackObject* CopyToStack_m_cameraSearchPattern_5(ref object o, ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((IxriNix.Gfx.RadialMotionBlur)o).m_cameraSearchPattern;

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        static void set_m_cameraSearchPattern_5(ref object o, object v)
        {
            ((IxriNix.Gfx.RadialMotionBlur)o).m_cameraSearchPattern = (System.String)v;
        }
        static StackObject* AssignFromStack_m_cameraSearchPattern_5(ref object o, ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // ToObject turns the slot back into a managed object using the domain and __mStack,
            // and CheckCLRTypes is applied for the string type before the cast.
            System.String @m_cameraSearchPattern = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((IxriNix.Gfx.RadialMotionBlur)o).m_cameraSearchPattern = @m_cameraSearchPattern;
            return ptr_of_this_method;
        }

        static object get_m_cameraExcludePattern_6(ref object o)
        {
            return ((IxriNix.Gfx.RadialMotionBlur)o).m_cameraExcludePattern;
        }
        static StackObject* CopyToStack_m_cameraExcludePattern_6(ref object o, ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((IxriNix.Gfx.RadialMotionBlur)o).m_cameraExcludePattern;

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        static void set_m_cameraExcludePattern_6(ref object o, object v)
        {
            ((IxriNix.Gfx.RadialMotionBlur)o).m_cameraExcludePattern = (System.String)v;
        }
        static StackObject* AssignFromStack_m_cameraExcludePattern_6(ref object o, ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Uses the same conversion as the search pattern, so a slot holding an object that is
            // not a string would fail at the cast.
            System.String @m_cameraExcludePattern = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((IxriNix.Gfx.RadialMotionBlur)o).m_cameraExcludePattern = @m_cameraExcludePattern;
            return ptr_of_this_method;
        }

        static object get_m_autoSearchCamera_7(ref object o)
        {
            return ((IxriNix.Gfx.RadialMotionBlur)o).m_autoSearchCamera;
        }
        /// <summary>
        /// Booleans travel as Integer slots with no separate bool tag.
        /// </summary>
        static StackObject* CopyToStack_m_autoSearchCamera_7(ref object o, ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((IxriNix.Gfx.RadialMotionBlur)o).m_autoSearchCamera;
            __ret->ObjectType = ObjectTypes.Integer;
            // A true field is written as 1 and a false field as 0.
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }
        static void set_m_autoSearchCamera_7(ref object o, object v)
        {
            ((IxriNix.Gfx.RadialMotionBlur)o).m_autoSearchCamera = (System.Boolean)v;
        }
        static StackObject* AssignFromStack_m_autoSearchCamera_7(ref object o, ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Only a Value of exactly 1 reads as true, which matches the 0/1 encoding above; any
            // other value, 2 for example, sets the field to false.
            System.Boolean @m_autoSearchCamera = ptr_of_this_method->Value == 1;
            ((IxriNix.Gfx.RadialMotionBlur)o).m_autoSearchCamera = @m_autoSearchCamera;
            return ptr_of_this_method;
        }




        static object get_m_target_8(ref object o)
        {
            return ((IxriNix.Gfx.RadialMotionBlur)o).m_target;
        }
        /// <summary>
        /// The Transform reference is pushed as an object, the same way as the strings.
        /// </summary>
        static StackObject* CopyToStack_m_target_8(ref object o, ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((IxriNix.Gfx.RadialMotionBlur)o).m_target;

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        /// <summary>
        /// This is a reference cast: a null v sets the target to null, and any object that is not a
        /// Transform throws.
        /// </summary>
        static void set_m_target_8(ref object o, object v)
        {
            ((IxriNix.Gfx.RadialMotionBlur)o).m_target = (UnityEngine.Transform)v;
        }

        static StackObject* AssignFromStack_m_target_8(ref object o, ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // CheckCLRTypes is given typeof(Transform) so that the object resolved from the slot
            // is adapted for that type before the cast.
            UnityEngine.Transform @m_target = (UnityEngine.Transform)typeof(UnityEngine.Transform).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((IxriNix.Gfx.RadialMotionBlur)o).m_target = @m_target;
            return ptr_of_this_method;
        }



    }
}
