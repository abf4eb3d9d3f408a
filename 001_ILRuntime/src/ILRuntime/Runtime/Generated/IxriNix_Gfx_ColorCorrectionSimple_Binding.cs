/*
 * Lets interpreted scripts read and write eight public fields of the host ColorCorrectionSimple
 * component through direct field access. Register looks up each field by name and gives the
 * AppDomain four delegates for it. Two of them are a boxed getter and setter that pass values as
 * plain objects. The other two, CopyToStack and AssignFromStack, move the value straight between
 * the field and an interpreter stack slot. Every accessor first casts the incoming instance to
 * ColorCorrectionSimple, so any other object type throws InvalidCastException. Reference-typed
 * fields travel through the managed object list, while the boolean field is written inline into
 * the slot as an integer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class IxriNix_Gfx_ColorCorrectionSimple_Binding
    {
        /// <summary>
        /// Each block reuses the single field variable. It looks the field up by its exact name and
        /// keys that same FieldInfo to the getter, the setter and the stack binding. If a name
        /// stops matching a public field, GetField returns null, and null is then handed to all
        /// three registration calls. Renaming a field in the host class must therefore be mirrored
        /// in these strings.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly skips inherited members, so every field listed below must be declared
            // on ColorCorrectionSimple itself. Public leaves out non-public fields.
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            FieldInfo field;
            Type type = typeof(global::IxriNix.Gfx.ColorCorrectionSimple);

            field = type.GetField("m_redChannel", flag);
            app.RegisterCLRFieldGetter(field, get_m_redChannel_0);
            app.RegisterCLRFieldSetter(field, set_m_redChannel_0);
            // The numeric suffix, from _0 to _7, ties together the delegates of one field; a new
            // field needs its own unused suffix across all four names.
            app.RegisterCLRFieldBinding(field, CopyToStack_m_redChannel_0, AssignFromStack_m_redChannel_0);

            field = type.GetField("m_greenChannel", flag);
            app.RegisterCLRFieldGetter(field, get_m_greenChannel_1);
            app.RegisterCLRFieldSetter(field, set_m_greenChannel_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_greenChannel_1, AssignFromStack_m_greenChannel_1);

            field = type.GetField("m_blueChannel", flag);
            app.RegisterCLRFieldGetter(field, get_m_blueChannel_2);
            app.RegisterCLRFieldSetter(field, set_m_blueChannel_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_blueChannel_2, AssignFromStack_m_blueChannel_2);

            field = type.GetField("m_saturation", flag);
            app.RegisterCLRFieldGetter(field, get_m_saturation_3);
            app.RegisterCLRFieldSetter(field, set_m_saturation_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_saturation_3, AssignFromStack_m_saturation_3);

            field = type.GetField("m_cameraSearchPattern", flag);
            app.RegisterCLRFieldGetter(field, get_m_cameraSearchPattern_4);
            app.RegisterCLRFieldSetter(field, set_m_cameraSearchPattern_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_cameraSearchPattern_4, AssignFromStack_m_cameraSearchPattern_4);

            field = type.GetField("m_cameraExcludePattern", flag);
            app.RegisterCLRFieldGetter(field, get_m_cameraExcludePattern_5);
            app.RegisterCLRFieldSetter(field, set_m_cameraExcludePattern_5);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_cameraExcludePattern_5, AssignFromStack_m_cameraExcludePattern_5);

            field = type.GetField("m_autoSearchCamera", flag);
            app.RegisterCLRFieldGetter(field, get_m_autoSearchCamera_6);
            app.RegisterCLRFieldSetter(field, set_m_autoSearchCamera_6);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_autoSearchCamera_6, AssignFromStack_m_autoSearchCamera_6);

            field = type.GetField("m_target", flag);
            app.RegisterCLRFieldGetter(field, get_m_target_7);
            app.RegisterCLRFieldSetter(field, set_m_target_7);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_target_7, AssignFromStack_m_target_7);


        }



        /// <summary>
        /// Boxed getter: casts the instance and returns the curve reference as object.
        /// </summary>
        static object get_m_redChannel_0(ref object o)
        {
            return ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_redChannel;
        }

        /// <summary>
        /// Reads the field and hands it to PushObject at __ret together with __mStack. The pointer
        /// PushObject returns is passed back as the new stack position.
        /// </summary>
        static StackObject* CopyToStack_m_redChannel_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_redChannel;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// A null v passes the reference cast and clears the curve. A v of any other type throws
        /// InvalidCastException before the field is touched.
        /// </summary>
        static void set_m_redChannel_0(ref object o, object v)
        {
            ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_redChannel = (global::UnityEngine.AnimationCurve)v;
        }

        /// <summary>
        /// Turns the slot at ptr_of_this_method into an object with ToObject, lets CheckCLRTypes
        /// adapt it to AnimationCurve, then casts and stores it. The pointer is returned as given,
        /// not advanced.
        /// </summary>
        static StackObject* AssignFromStack_m_redChannel_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::UnityEngine.AnimationCurve @m_redChannel = (global::UnityEngine.AnimationCurve)typeof(global::UnityEngine.AnimationCurve).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_redChannel = @m_redChannel;
            return ptr_of_this_method;
        }

        /// <summary>
        /// The green channel accessors follow the red ones step for step and differ only in the
        /// field they read or write.
        /// </summary>
        static object get_m_greenChannel_1(ref object o)
        {
            return ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_greenChannel;
        }

        static StackObject* CopyToStack_m_greenChannel_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_greenChannel;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_greenChannel_1(ref object o, object v)
        {
            ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_greenChannel = (global::UnityEngine.AnimationCurve)v;
        }

        static StackObject* AssignFromStack_m_greenChannel_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::UnityEngine.AnimationCurve @m_greenChannel = (global::UnityEngine.AnimationCurve)typeof(global::UnityEngine.AnimationCurve).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_greenChannel = @m_greenChannel;
            return ptr_of_this_method;
        }

        /// <summary>
        /// The blue channel accessors follow the same pattern as red and green.
        /// </summary>
        static object get_m_blueChannel_2(ref object o)
        {
            return ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_blueChannel;
        }

        static StackObject* CopyToStack_m_blueChannel_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_blueChannel;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_blueChannel_2(ref object o, object v)
        {
            ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_blueChannel = (global::UnityEngine.AnimationCurve)v;
        }

        static StackObject* AssignFromStack_m_blueChannel_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            global::UnityEngine.AnimationCurve @m_blueChannel = (global::UnityEngine.AnimationCurve)typeof(global::UnityEngine.AnimationCurve).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_blueChannel = @m_blueChannel;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Returns the float boxed as System.Single.
        /// </summary>
        static object get_m_saturation_3(ref object o)
        {
            return ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_saturation;
        }

        /// <summary>
        /// Unboxing to System.Single needs v to be a boxed float exactly. A boxed int 1 or a boxed
        /// double 1.0 throws InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        static void set_m_saturation_3(ref object o, object v)
        {
            ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_saturation = (System.Single)v;
        }

        static object get_m_cameraSearchPattern_4(ref object o)
        {
            return ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_cameraSearchPattern;
        }

        /// <summary>
        /// The string reference, which may be null, goes onto the stack through PushObject like the
        /// curves.
        /// </summary>
        static StackObject* CopyToStack_m_cameraSearchPattern_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_cameraSearchPattern;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// null is accepted and stored as is.
        /// </summary>
        static void set_m_cameraSearchPattern_4(ref object o, object v)
        {
            ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_cameraSearchPattern = (System.String)v;
        }

        /// <summary>
        /// The slot object runs through CheckCLRTypes for System.String before the cast, the same
        /// path the curve fields take.
        /// </summary>
        static StackObject* AssignFromStack_m_cameraSearchPattern_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.String @m_cameraSearchPattern = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_cameraSearchPattern = @m_cameraSearchPattern;
            return ptr_of_this_method;
        }

        /// <summary>
        /// The exclude pattern uses the same string handling as the search pattern above.
        /// </summary>
        static object get_m_cameraExcludePattern_5(ref object o)
        {
            return ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_cameraExcludePattern;
        }

        static StackObject* CopyToStack_m_cameraExcludePattern_5(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_cameraExcludePattern;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_cameraExcludePattern_5(ref object o, object v)
        {
            ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_cameraExcludePattern = (System.String)v;
        }

        static StackObject* AssignFromStack_m_cameraExcludePattern_5(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.String @m_cameraExcludePattern = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_cameraExcludePattern = @m_cameraExcludePattern;
            return ptr_of_this_method;
        }

        static object get_m_autoSearchCamera_6(ref object o)
        {
            return ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_autoSearchCamera;
        }

        /// <summary>
        /// Booleans bypass PushObject and __mStack. The slot is marked Integer and holds 1 for true
        /// and 0 for false. Returning __ret + 1 steps past exactly that one slot.
        /// </summary>
        static StackObject* CopyToStack_m_autoSearchCamera_6(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_autoSearchCamera;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// Unboxing requires a boxed bool; a boxed int 1 throws InvalidCastException.
        /// </summary>
        static void set_m_autoSearchCamera_6(ref object o, object v)
        {
            ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_autoSearchCamera = (System.Boolean)v;
        }

        static StackObject* AssignFromStack_m_autoSearchCamera_6(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Only a stored value of exactly 1 reads as true, and 0 or any other integer, such as
            // 2 or -1, gives false. This matches the 1/0 encoding used by
            // CopyToStack_m_autoSearchCamera_6.
            System.Boolean @m_autoSearchCamera = ptr_of_this_method->Value == 1;
            ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_autoSearchCamera = @m_autoSearchCamera;
            return ptr_of_this_method;
        }

        static object get_m_target_7(ref object o)
        {
            return ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_target;
        }

        /// <summary>
        /// The Transform reference is pushed through PushObject, and a null field pushes null.
        /// </summary>
        static StackObject* CopyToStack_m_target_7(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_target;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// A null v clears the target, and a non-Transform v throws InvalidCastException.
        /// </summary>
        static void set_m_target_7(ref object o, object v)
        {
            ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_target = (global::UnityEngine.Transform)v;
        }

        static StackObject* AssignFromStack_m_target_7(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The stack object is adapted to Transform by CheckCLRTypes before the cast. As with
            // the other fields, the original pointer is returned unchanged.
            global::UnityEngine.Transform @m_target = (global::UnityEngine.Transform)typeof(global::UnityEngine.Transform).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::IxriNix.Gfx.ColorCorrectionSimple)o).m_target = @m_target;
            return ptr_of_this_method;
        }


    }
}
