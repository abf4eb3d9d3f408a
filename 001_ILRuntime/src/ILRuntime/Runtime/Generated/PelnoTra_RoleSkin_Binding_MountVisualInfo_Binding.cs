/*
 * Registers ILRuntime field accessors for MountVisualInfo's three string fields, idleAnim,
 * moveAnim and slotName, and for its float field scale. Each field gets a getter and setter for
 * boxed access and a CopyToStack/AssignFromStack pair for direct stack access, all wired up in
 * Register. The string fields are references, so pushing them goes through ILIntepreter.PushObject
 * and the managed object list __mStack rather than a slot's inline Value. Reading them back goes
 * through StackObject.ToObject, then CheckCLRTypes. The class is partial, so its other parts can
 * add members.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using ILRuntime.Runtime;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class PelnoTra_RoleSkin_Binding_MountVisualInfo_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // The broad flag set lets GetField find each field by name regardless of visibility or
            // static-ness.
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::PelnoTra.RoleSkin.MountVisualInfo);

            // Each field is looked up once by its exact name and then registered three ways, in
            // the same order for every field.
            field = type.GetField("idleAnim", flag);
            app.RegisterCLRFieldGetter(field, get_idleAnim_0);
            app.RegisterCLRFieldSetter(field, set_idleAnim_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_idleAnim_0, AssignFromStack_idleAnim_0);
            field = type.GetField("moveAnim", flag);
            app.RegisterCLRFieldGetter(field, get_moveAnim_1);
            app.RegisterCLRFieldSetter(field, set_moveAnim_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_moveAnim_1, AssignFromStack_moveAnim_1);
            field = type.GetField("slotName", flag);
            app.RegisterCLRFieldGetter(field, get_slotName_2);
            app.RegisterCLRFieldSetter(field, set_slotName_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_slotName_2, AssignFromStack_slotName_2);
            // scale is registered the same way as the string fields, naming its stack-copy and
            // stack-assign handlers.
            field = type.GetField("scale", flag);
            app.RegisterCLRFieldGetter(field, get_scale_3);
            app.RegisterCLRFieldSetter(field, set_scale_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_scale_3, AssignFromStack_scale_3);


        }



        /// <summary>
        /// Returns the field's current reference as a plain object; a null field yields null.
        /// </summary>
        static object get_idleAnim_0(ref object o)
        {
            return ((global::PelnoTra.RoleSkin.MountVisualInfo)o).idleAnim;
        }
        static StackObject* CopyToStack_idleAnim_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelnoTra.RoleSkin.MountVisualInfo)o).idleAnim;
            // PushObject writes the string into the slot at __ret and returns the pointer just
            // past it, which is one value pushed.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// A direct reference cast: a null v stores null, and any non-string v throws
        /// InvalidCastException.
        /// </summary>
        static void set_idleAnim_0(ref object o, object v)
        {
            ((global::PelnoTra.RoleSkin.MountVisualInfo)o).idleAnim = (System.String)v;
        }
        static StackObject* AssignFromStack_idleAnim_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // ToObject turns the slot back into an object using the domain and __mStack.
            // CheckCLRTypes then converts it to a CLR string before the cast.
            System.String @idleAnim = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::PelnoTra.RoleSkin.MountVisualInfo)o).idleAnim = idleAnim;
            // The same pointer is returned because no slot is consumed here.
            return ptr_of_this_method;
        }

        /// <summary>
        /// Same pattern as idleAnim, applied to moveAnim.
        /// </summary>
        static object get_moveAnim_1(ref object o)
        {
            return ((global::PelnoTra.RoleSkin.MountVisualInfo)o).moveAnim;
        }
        static StackObject* CopyToStack_moveAnim_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelnoTra.RoleSkin.MountVisualInfo)o).moveAnim;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_moveAnim_1(ref object o, object v)
        {
            ((global::PelnoTra.RoleSkin.MountVisualInfo)o).moveAnim = (System.String)v;
        }
        /// <summary>
        /// Same stack-to-field path as AssignFromStack_idleAnim_0, writing moveAnim.
        /// </summary>
        static StackObject* AssignFromStack_moveAnim_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.String @moveAnim = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::PelnoTra.RoleSkin.MountVisualInfo)o).moveAnim = moveAnim;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Same pattern again, for slotName.
        /// </summary>
        static object get_slotName_2(ref object o)
        {
            return ((global::PelnoTra.RoleSkin.MountVisualInfo)o).slotName;
        }
        static StackObject* CopyToStack_slotName_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelnoTra.RoleSkin.MountVisualInfo)o).slotName;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_slotName_2(ref object o, object v)
        {
            ((global::PelnoTra.RoleSkin.MountVisualInfo)o).slotName = (System.String)v;
        }
        /// <summary>
        /// Same stack-to-field path as the other string fields, writing slotName.
        /// </summary>
        static StackObject* AssignFromStack_slotName_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.String @slotName = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::PelnoTra.RoleSkin.MountVisualInfo)o).slotName = slotName;
            return ptr_of_this_method;
        }

        /// <summary>
        /// The float is returned boxed as System.Single.
        /// </summary>
        static object get_scale_3(ref object o)
        {
            return ((global::PelnoTra.RoleSkin.MountVisualInfo)o).scale;
        }


        /// <summary>
        /// Unboxing needs an exact boxed Single: a boxed double such as 1.0 throws, even though it
        /// would fit.
        /// </summary>
        static void set_scale_3(ref object o, object v)
        {
            ((global::PelnoTra.RoleSkin.MountVisualInfo)o).scale = (System.Single)v;
        }


    }
}
