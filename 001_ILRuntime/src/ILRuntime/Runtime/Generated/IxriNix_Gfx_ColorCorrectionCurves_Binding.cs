/*
 * Exposes members of the ColorCorrectionCurves component to the interpreter, so interpreted
 * scripts can call its UpdateParameters method and read and write its contrast, saturation and
 * three channel-curve fields. Register looks each member up by reflection and hands the runtime a
 * redirection or a set of field hooks. Each field gets two kinds of access: getter and setter
 * delegates that move boxed values through object, and CopyToStack and AssignFromStack functions
 * that move values directly between the field and an interpreter stack slot. Every hook casts its
 * target to ColorCorrectionCurves, so it must be given an instance of that component.
 */
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class IxriNix_Gfx_ColorCorrectionCurves_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits the lookups to members declared on ColorCorrectionCurves itself,
            // so a member the component only inherits is not found here.
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::IxriNix.Gfx.ColorCorrectionCurves);
            args = new Type[]{};
            // The empty argument-type array selects the overload of UpdateParameters that takes no
            // parameters.
            method = type.GetMethod("UpdateParameters", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, UpdateParameters_0);

            // Each field gets four hooks: the getter and setter serve boxed object access, and the
            // stack pair lets the interpreter copy the value to or from a stack slot without
            // boxing it as a return value.
            field = type.GetField("contrast", flag);
            app.RegisterCLRFieldGetter(field, get_contrast_0);
            app.RegisterCLRFieldSetter(field, set_contrast_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_contrast_0, AssignFromStack_contrast_0);
            field = type.GetField("saturation", flag);
            app.RegisterCLRFieldGetter(field, get_saturation_1);
            app.RegisterCLRFieldSetter(field, set_saturation_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_saturation_1, AssignFromStack_saturation_1);
            field = type.GetField("redChannel", flag);
            app.RegisterCLRFieldGetter(field, get_redChannel_2);
            app.RegisterCLRFieldSetter(field, set_redChannel_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_redChannel_2, AssignFromStack_redChannel_2);
            field = type.GetField("greenChannel", flag);
            app.RegisterCLRFieldGetter(field, get_greenChannel_3);
            app.RegisterCLRFieldSetter(field, set_greenChannel_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_greenChannel_3, AssignFromStack_greenChannel_3);
            field = type.GetField("blueChannel", flag);
            app.RegisterCLRFieldGetter(field, get_blueChannel_4);
            app.RegisterCLRFieldSetter(field, set_blueChannel_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_blueChannel_4, AssignFromStack_blueChannel_4);


        }



        /// <summary>
        /// The only stack slot this call uses is the instance at esp-1. __ret is also esp-1, so
        /// returning it pops the instance, and the void method pushes nothing back.
        /// </summary>
        static StackObject* UpdateParameters_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // CheckCLRTypes turns the raw stack object into the CLR type before the cast.
            var instance_of_this_method = (global::IxriNix.Gfx.ColorCorrectionCurves)typeof(global::IxriNix.Gfx.ColorCorrectionCurves).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // The slot is freed before the call; the local reference keeps the instance available
            // for the call below.
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.UpdateParameters();

            return __ret;
        }


        /// <summary>
        /// The float value is returned boxed; set_contrast_0 unboxes with a cast to System.Single,
        /// so a boxed value of another numeric type, such as a double, throws InvalidCastException
        /// there.
        /// </summary>
        static object get_contrast_0(ref object o)
        {
            return ((global::IxriNix.Gfx.ColorCorrectionCurves)o).contrast;
        }

        static void set_contrast_0(ref object o, object v)
        {
            ((global::IxriNix.Gfx.ColorCorrectionCurves)o).contrast = (System.Single)v;
        }

        static object get_saturation_1(ref object o)
        {
            return ((global::IxriNix.Gfx.ColorCorrectionCurves)o).saturation;
        }

        static void set_saturation_1(ref object o, object v)
        {
            ((global::IxriNix.Gfx.ColorCorrectionCurves)o).saturation = (System.Single)v;
        }

        static object get_redChannel_2(ref object o)
        {
            return ((global::IxriNix.Gfx.ColorCorrectionCurves)o).redChannel;
        }

        /// <summary>
        /// The curve is a reference, so it is pushed as an object slot; PushObject returns the slot
        /// after the one it wrote, which becomes the new stack top.
        /// </summary>
        static StackObject* CopyToStack_redChannel_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::IxriNix.Gfx.ColorCorrectionCurves)o).redChannel;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_redChannel_2(ref object o, object v)
        {
            ((global::IxriNix.Gfx.ColorCorrectionCurves)o).redChannel = (UnityEngine.AnimationCurve)v;
        }

        /// <summary>
        /// The value is read from the slot at ptr_of_this_method and stored on the instance. The
        /// same pointer is returned, so this hook does not move the stack itself.
        /// </summary>
        static StackObject* AssignFromStack_redChannel_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            UnityEngine.AnimationCurve @redChannel = (UnityEngine.AnimationCurve)typeof(UnityEngine.AnimationCurve).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::IxriNix.Gfx.ColorCorrectionCurves)o).redChannel = @redChannel;
            return ptr_of_this_method;
        }

        static object get_greenChannel_3(ref object o)
        {
            return ((global::IxriNix.Gfx.ColorCorrectionCurves)o).greenChannel;
        }

        static StackObject* CopyToStack_greenChannel_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::IxriNix.Gfx.ColorCorrectionCurves)o).greenChannel;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_greenChannel_3(ref object o, object v)
        {
            ((global::IxriNix.Gfx.ColorCorrectionCurves)o).greenChannel = (UnityEngine.AnimationCurve)v;
        }

        static StackObject* AssignFromStack_greenChannel_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            UnityEngine.AnimationCurve @greenChannel = (UnityEngine.AnimationCurve)typeof(UnityEngine.AnimationCurve).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::IxriNix.Gfx.ColorCorrectionCurves)o).greenChannel = @greenChannel;
            return ptr_of_this_method;
        }

        static object get_blueChannel_4(ref object o)
        {
            return ((global::IxriNix.Gfx.ColorCorrectionCurves)o).blueChannel;
        }

        static StackObject* CopyToStack_blueChannel_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::IxriNix.Gfx.ColorCorrectionCurves)o).blueChannel;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_blueChannel_4(ref object o, object v)
        {
            ((global::IxriNix.Gfx.ColorCorrectionCurves)o).blueChannel = (UnityEngine.AnimationCurve)v;
        }

        static StackObject* AssignFromStack_blueChannel_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            UnityEngine.AnimationCurve @blueChannel = (UnityEngine.AnimationCurve)typeof(UnityEngine.AnimationCurve).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::IxriNix.Gfx.ColorCorrectionCurves)o).blueChannel = @blueChannel;
            return ptr_of_this_method;
        }



    }
}
