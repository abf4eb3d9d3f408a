/*
 * Lets interpreted scripts running in ILRuntime read and write six public array fields of VFXffect
 * directly, without going through reflection. Register looks up each field once and gives the
 * AppDomain two pairs of delegates for it: an object-based getter and setter, and a pair that
 * works directly on the interpreter's evaluation stack. The stack pair turns field values into
 * stack slots and back, keeping managed references in the side list __mStack. The static methods
 * share no state and depend only on the instance and stack pointers passed in, so Register only
 * has to run before scripts touch these fields.
 */
namespace ILRuntime.Runtime.Generated
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using ILRuntime.CLR.Utils;
    using ILRuntime.Runtime.Intepreter;
    using ILRuntime.Runtime.Stack;

    /// <summary>
    /// Holds one group of four accessors per field; the numeric suffix _0 to _5 follows the order
    /// in which Register handles the fields.
    /// </summary>
    internal class VFXffect_Binding
    {
        /// <summary>
        /// Each field needs three registration calls that share the same FieldInfo, so the lookup
        /// is done once and reused for all three.
        /// </summary>
        public static unsafe void Register(global::ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly together with Public means GetField only finds public fields declared
            // on VFXffect itself, not ones inherited from a base type. Static is included as well,
            // but every field bound here is read through a VFXffect instance.
            BindingFlags flag = (BindingFlags)(BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static);
            System.Type type = typeof(VFXffect);
            FieldInfo field;
            // GetField returns null when no public field with this exact name matches the flags,
            // so a renamed field would give the registration calls null.
            field = type.GetField("m_animators", flag);
            // The getter and setter pass values as object, while the binding pair reads and writes
            // interpreter stack slots without an object argument.
            app.RegisterCLRFieldGetter(field, get_m_animators_0);
            app.RegisterCLRFieldSetter(field, set_m_animators_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_animators_0, AssignFromStack_m_animators_0);
            field = type.GetField("m_animations", flag);
            app.RegisterCLRFieldGetter(field, get_m_animations_1);
            app.RegisterCLRFieldSetter(field, set_m_animations_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_animations_1, AssignFromStack_m_animations_1);
            field = type.GetField("m_particleSystems", flag);
            app.RegisterCLRFieldGetter(field, get_m_particleSystems_2);
            app.RegisterCLRFieldSetter(field, set_m_particleSystems_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_particleSystems_2, AssignFromStack_m_particleSystems_2);
            field = type.GetField("m_trailRenderers", flag);
            app.RegisterCLRFieldGetter(field, get_m_trailRenderers_3);
            app.RegisterCLRFieldSetter(field, set_m_trailRenderers_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_trailRenderers_3, AssignFromStack_m_trailRenderers_3);
            field = type.GetField("m_particleSystemsInfo", flag);
            app.RegisterCLRFieldGetter(field, get_m_particleSystemsInfo_4);
            app.RegisterCLRFieldSetter(field, set_m_particleSystemsInfo_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_particleSystemsInfo_4, AssignFromStack_m_particleSystemsInfo_4);
            field = type.GetField("m_trailRenderersInfo", flag);
            app.RegisterCLRFieldGetter(field, get_m_trailRenderersInfo_5);
            app.RegisterCLRFieldSetter(field, set_m_trailRenderersInfo_5);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_trailRenderersInfo_5, AssignFromStack_m_trailRenderersInfo_5);
        }

        /// <summary>
        /// Casting o to VFXffect throws InvalidCastException for any other type, and reading the
        /// field throws NullReferenceException when o is null. The same holds for every accessor in
        /// this class.
        /// </summary>
        static object get_m_animators_0(ref object o)
        {
            return ((VFXffect)o).m_animators;
        }

        /// <summary>
        /// Reads the field and writes it into the return slot __ret. The array is a reference type,
        /// so PushObject keeps it in __mStack. The method returns whatever stack position
        /// PushObject gives back.
        /// </summary>
        static unsafe StackObject* CopyToStack_m_animators_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((VFXffect)o).m_animators;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// A null v passes the cast and clears the field. A value that is not an Animator array
        /// throws InvalidCastException.
        /// </summary>
        static void set_m_animators_0(ref object o, object v)
        {
            ((VFXffect)o).m_animators = (UnityEngine.Animator[])v;
        }

        /// <summary>
        /// Reverses CopyToStack by taking the value in the slot at ptr_of_this_method and storing
        /// it in the field.
        /// </summary>
        static unsafe StackObject* AssignFromStack_m_animators_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            // ToObject needs the domain to turn the stack slot back into a managed object.
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // StackObject.ToObject resolves the slot, using __mStack for reference values.
            // CheckCLRTypes then checks or converts the result against Animator[] before the
            // explicit cast.
            UnityEngine.Animator[] @m_animators = (UnityEngine.Animator[])typeof(UnityEngine.Animator[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((VFXffect)o).m_animators = @m_animators;
            // Returns the pointer it was given unchanged. This method does not pop or free the
            // slot.
            return ptr_of_this_method;
        }

        static object get_m_animations_1(ref object o)
        {
            return ((VFXffect)o).m_animations;
        }

        static unsafe StackObject* CopyToStack_m_animations_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((VFXffect)o).m_animations;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_animations_1(ref object o, object v)
        {
            ((VFXffect)o).m_animations = (UnityEngine.Animation[])v;
        }

        static unsafe StackObject* AssignFromStack_m_animations_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            UnityEngine.Animation[] @m_animations = (UnityEngine.Animation[])typeof(UnityEngine.Animation[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((VFXffect)o).m_animations = @m_animations;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Same pattern as the accessors above, applied to the ParticleSystem array.
        /// </summary>
        static object get_m_particleSystems_2(ref object o)
        {
            return ((VFXffect)o).m_particleSystems;
        }

        static unsafe StackObject* CopyToStack_m_particleSystems_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((VFXffect)o).m_particleSystems;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_particleSystems_2(ref object o, object v)
        {
            ((VFXffect)o).m_particleSystems = (UnityEngine.ParticleSystem[])v;
        }

        static unsafe StackObject* AssignFromStack_m_particleSystems_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Any failure in the cast or the type check throws before the field is written, so the
            // old array stays in place.
            UnityEngine.ParticleSystem[] @m_particleSystems = (UnityEngine.ParticleSystem[])typeof(UnityEngine.ParticleSystem[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((VFXffect)o).m_particleSystems = @m_particleSystems;
            return ptr_of_this_method;
        }

        static object get_m_trailRenderers_3(ref object o)
        {
            return ((VFXffect)o).m_trailRenderers;
        }

        static unsafe StackObject* CopyToStack_m_trailRenderers_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((VFXffect)o).m_trailRenderers;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_trailRenderers_3(ref object o, object v)
        {
            ((VFXffect)o).m_trailRenderers = (UnityEngine.TrailRenderer[])v;
        }

        static unsafe StackObject* AssignFromStack_m_trailRenderers_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            UnityEngine.TrailRenderer[] @m_trailRenderers = (UnityEngine.TrailRenderer[])typeof(UnityEngine.TrailRenderer[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((VFXffect)o).m_trailRenderers = @m_trailRenderers;
            return ptr_of_this_method;
        }

        /// <summary>
        /// VFXInfo_PS is a project type from Common.Graphics rather than a Unity type, but it goes
        /// through the same object-based path.
        /// </summary>
        static object get_m_particleSystemsInfo_4(ref object o)
        {
            return ((VFXffect)o).m_particleSystemsInfo;
        }

        static unsafe StackObject* CopyToStack_m_particleSystemsInfo_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((VFXffect)o).m_particleSystemsInfo;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Assigns the array reference itself, so later changes to its elements through v also show
        /// through the field.
        /// </summary>
        static void set_m_particleSystemsInfo_4(ref object o, object v)
        {
            ((VFXffect)o).m_particleSystemsInfo = (Common.Graphics.VFXInfo_PS[])v;
        }

        /// <summary>
        /// Same as the other AssignFromStack methods, with VFXInfo_PS[] as the target type for
        /// CheckCLRTypes.
        /// </summary>
        static unsafe StackObject* AssignFromStack_m_particleSystemsInfo_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            Common.Graphics.VFXInfo_PS[] @m_particleSystemsInfo = (Common.Graphics.VFXInfo_PS[])typeof(Common.Graphics.VFXInfo_PS[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((VFXffect)o).m_particleSystemsInfo = @m_particleSystemsInfo;
            return ptr_of_this_method;
        }

        static object get_m_trailRenderersInfo_5(ref object o)
        {
            return ((VFXffect)o).m_trailRenderersInfo;
        }

        /// <summary>
        /// Last field in the registration order. Its CopyToStack method works like the earlier
        /// ones.
        /// </summary>
        static unsafe StackObject* CopyToStack_m_trailRenderersInfo_5(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((VFXffect)o).m_trailRenderersInfo;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_trailRenderersInfo_5(ref object o, object v)
        {
            ((VFXffect)o).m_trailRenderersInfo = (Common.Graphics.VFXInfo_TR[])v;
        }

        /// <summary>
        /// Final stack setter. The array type named in CheckCLRTypes must match the field's
        /// declared type, or the cast on the result fails.
        /// </summary>
        static unsafe StackObject* AssignFromStack_m_trailRenderersInfo_5(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            Common.Graphics.VFXInfo_TR[] @m_trailRenderersInfo = (Common.Graphics.VFXInfo_TR[])typeof(Common.Graphics.VFXInfo_TR[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((VFXffect)o).m_trailRenderersInfo = @m_trailRenderersInfo;
            // Returning the incoming pointer keeps this method consistent with the other five
            // AssignFromStack methods.
            return ptr_of_this_method;
        }
    }
}
