/*
 * Lets ILRuntime-interpreted code read and write the fields of VFXffectData through direct
 * delegates. Register finds each field once by reflection and gives the AppDomain four delegates
 * per field: a getter and setter that work on boxed objects, and a pair that copies the value
 * between the field and the interpreter's StackObject slots. Every instance accessor casts its
 * incoming object to VFXffectData and touches one field. Reference-typed fields go through the
 * interpreter's managed object list, while the bool field is stored inline in a stack slot as an
 * integer. The static InitHook field uses the same four shapes but ignores the instance argument.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class VFXffectData_Binding
    {
		/// <summary>
		/// Called with the AppDomain that will run the interpreted code. For each of the eleven
		/// fields it stores the FieldInfo in the shared local `field`, then passes that same
		/// FieldInfo to all three register calls, so each field's delegates are keyed by its own
		/// FieldInfo.
		/// </summary>
		public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
			// DeclaredOnly limits the search to fields declared on VFXffectData itself, so an
			// inherited field would not be found. Public and NonPublic together let private fields
			// be bound as well. Instance and Static together let the static InitHook be found with
			// the same flags.
			BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
			FieldInfo field;
			// Each lookup goes by the exact field name as a string. Type.GetField returns null
			// when no declared field has that name.
			Type type = typeof(VFXffectData);
			field = type.GetField("m_animators", flag);
            app.RegisterCLRFieldGetter(field, get_m_animators_0);
            app.RegisterCLRFieldSetter(field, set_m_animators_0);
            // The CopyToStack/AssignFromStack pair lets the interpreter move the value straight
            // between the field and its evaluation stack. The getter and setter above it work on
            // boxed objects.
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
			field = type.GetField("m_transform", flag);
            app.RegisterCLRFieldGetter(field, get_m_transform_6);
            app.RegisterCLRFieldSetter(field, set_m_transform_6);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_transform_6, AssignFromStack_m_transform_6);
			// Registration for m_duration names stack delegates in the same way as the other
			// fields. Its boxed getter and setter appear further down.
			field = type.GetField("m_duration", flag);
            app.RegisterCLRFieldGetter(field, get_m_duration_7);
            app.RegisterCLRFieldSetter(field, set_m_duration_7);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_duration_7, AssignFromStack_m_duration_7);
			field = type.GetField("m_isPlaceholder", flag);
            app.RegisterCLRFieldGetter(field, get_m_isPlaceholder_8);
            app.RegisterCLRFieldSetter(field, set_m_isPlaceholder_8);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_isPlaceholder_8, AssignFromStack_m_isPlaceholder_8);
			field = type.GetField("m_rotateMask", flag);
            app.RegisterCLRFieldGetter(field, get_m_rotateMask_9);
            app.RegisterCLRFieldSetter(field, set_m_rotateMask_9);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_rotateMask_9, AssignFromStack_m_rotateMask_9);
			// InitHook is static, so its delegates are registered the same way but read and write
			// VFXffectData.InitHook, whatever object is passed in.
			field = type.GetField("InitHook", flag);
            app.RegisterCLRFieldGetter(field, get_InitHook_10);
            app.RegisterCLRFieldSetter(field, set_InitHook_10);
            app.RegisterCLRFieldBinding(field, CopyToStack_InitHook_10, AssignFromStack_InitHook_10);


        }


        /// <summary>
        /// Boxed read of the instance field. The cast throws InvalidCastException if `o` is not a
        /// VFXffectData.
        /// </summary>
        static object get_m_animators_0(ref object o)
        {
            return ((VFXffectData)o).m_animators;
        }

        /// <summary>
        /// Reads the array reference and hands it to PushObject, which writes it into the slot at
        /// `__ret`. The returned pointer is where the interpreter goes on writing.
        /// </summary>
        static StackObject* CopyToStack_m_animators_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((VFXffectData)o).m_animators;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Boxed write. A null `v` clears the field. A non-null value of any other type makes the
        /// array cast throw.
        /// </summary>
        static void set_m_animators_0(ref object o, object v)
        {
            ((VFXffectData)o).m_animators = (UnityEngine.Animator[])v;
        }

        /// <summary>
        /// Reads the value already on the interpreter stack at `ptr_of_this_method` and stores it
        /// into the field.
        /// </summary>
        static StackObject* AssignFromStack_m_animators_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // StackObject.ToObject turns the stack slot into a CLR object, using the domain and
            // the managed object list `__mStack`. CheckCLRTypes then converts it toward Animator[]
            // before the cast.
            var result_of_this_method = (UnityEngine.Animator[])typeof(UnityEngine.Animator[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((VFXffectData)o).m_animators = result_of_this_method;
            // Returns the same pointer it was given, so this method does not move the stack
            // position.
            return ptr_of_this_method;
        }

        static object get_m_animations_1(ref object o)
        {
            return ((VFXffectData)o).m_animations;
        }

        static StackObject* CopyToStack_m_animations_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((VFXffectData)o).m_animations;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_animations_1(ref object o, object v)
        {
            ((VFXffectData)o).m_animations = (UnityEngine.Animation[])v;
        }

        static StackObject* AssignFromStack_m_animations_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var result_of_this_method = (UnityEngine.Animation[])typeof(UnityEngine.Animation[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((VFXffectData)o).m_animations = result_of_this_method;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Same four-accessor pattern as m_animators, applied to the ParticleSystem[] field.
        /// </summary>
        static object get_m_particleSystems_2(ref object o)
        {
            return ((VFXffectData)o).m_particleSystems;
        }

        static StackObject* CopyToStack_m_particleSystems_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((VFXffectData)o).m_particleSystems;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_particleSystems_2(ref object o, object v)
        {
            ((VFXffectData)o).m_particleSystems = (UnityEngine.ParticleSystem[])v;
        }

        static StackObject* AssignFromStack_m_particleSystems_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var result_of_this_method = (UnityEngine.ParticleSystem[])typeof(UnityEngine.ParticleSystem[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((VFXffectData)o).m_particleSystems = result_of_this_method;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Same pattern for the TrailRenderer[] field.
        /// </summary>
        static object get_m_trailRenderers_3(ref object o)
        {
            return ((VFXffectData)o).m_trailRenderers;
        }

        static StackObject* CopyToStack_m_trailRenderers_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((VFXffectData)o).m_trailRenderers;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_trailRenderers_3(ref object o, object v)
        {
            ((VFXffectData)o).m_trailRenderers = (UnityEngine.TrailRenderer[])v;
        }

        static StackObject* AssignFromStack_m_trailRenderers_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var result_of_this_method = (UnityEngine.TrailRenderer[])typeof(UnityEngine.TrailRenderer[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((VFXffectData)o).m_trailRenderers = result_of_this_method;
            return ptr_of_this_method;
        }

        static object get_m_particleSystemsInfo_4(ref object o)
        {
            return ((VFXffectData)o).m_particleSystemsInfo;
        }

        static StackObject* CopyToStack_m_particleSystemsInfo_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((VFXffectData)o).m_particleSystemsInfo;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// The element type comes from the Common.Graphics namespace rather than UnityEngine, but
        /// the array is still handled as a plain object reference.
        /// </summary>
        static void set_m_particleSystemsInfo_4(ref object o, object v)
        {
            ((VFXffectData)o).m_particleSystemsInfo = (Common.Graphics.VFXInfo_PS[])v;
        }

        static StackObject* AssignFromStack_m_particleSystemsInfo_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The conversion goes through CheckCLRTypes just as for the UnityEngine arrays. No
            // type flags are passed because an array is a reference type.
            var result_of_this_method = (Common.Graphics.VFXInfo_PS[])typeof(Common.Graphics.VFXInfo_PS[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((VFXffectData)o).m_particleSystemsInfo = result_of_this_method;
            return ptr_of_this_method;
        }

        static object get_m_trailRenderersInfo_5(ref object o)
        {
            return ((VFXffectData)o).m_trailRenderersInfo;
        }

        static StackObject* CopyToStack_m_trailRenderersInfo_5(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((VFXffectData)o).m_trailRenderersInfo;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_trailRenderersInfo_5(ref object o, object v)
        {
            ((VFXffectData)o).m_trailRenderersInfo = (Common.Graphics.VFXInfo_TR[])v;
        }

        static StackObject* AssignFromStack_m_trailRenderersInfo_5(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var result_of_this_method = (Common.Graphics.VFXInfo_TR[])typeof(Common.Graphics.VFXInfo_TR[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((VFXffectData)o).m_trailRenderersInfo = result_of_this_method;
            return ptr_of_this_method;
        }

        static object get_m_transform_6(ref object o)
        {
            return ((VFXffectData)o).m_transform;
        }

        static StackObject* CopyToStack_m_transform_6(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((VFXffectData)o).m_transform;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Setting this to null clears the reference. Any other non-Transform object makes the cast
        /// throw.
        /// </summary>
        static void set_m_transform_6(ref object o, object v)
        {
            ((VFXffectData)o).m_transform = (UnityEngine.Transform)v;
        }

        static StackObject* AssignFromStack_m_transform_6(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var result_of_this_method = (UnityEngine.Transform)typeof(UnityEngine.Transform).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((VFXffectData)o).m_transform = result_of_this_method;
            return ptr_of_this_method;
        }

        /// <summary>
        /// The float is boxed on return, so each read through this getter allocates.
        /// </summary>
        static object get_m_duration_7(ref object o)
        {
            return ((VFXffectData)o).m_duration;
        }

        /// <summary>
        /// Unboxing with (System.Single) needs a boxed float exactly. A boxed double or int here
        /// throws InvalidCastException instead of being converted.
        /// </summary>
        static void set_m_duration_7(ref object o, object v)
        {
            ((VFXffectData)o).m_duration = (System.Single)v;
        }

        static object get_m_isPlaceholder_8(ref object o)
        {
            return ((VFXffectData)o).m_isPlaceholder;
        }

        /// <summary>
        /// Unlike the reference-typed fields, the bool is not pushed through PushObject. It is
        /// written inline into the stack slot as an integer.
        /// </summary>
        static StackObject* CopyToStack_m_isPlaceholder_8(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((VFXffectData)o).m_isPlaceholder;
            __ret->ObjectType = ObjectTypes.Integer;
            // Encodes true as 1 and false as 0. The AssignFromStack delegate below reads it back
            // in the same form.
            __ret->Value = result_of_this_method ? 1 : 0;
            // Only one slot is filled, so the pointer moves forward by exactly one StackObject.
            return __ret + 1;
        }

        /// <summary>
        /// The unbox needs a boxed bool. A boxed integer 1 would throw InvalidCastException rather
        /// than become true.
        /// </summary>
        static void set_m_isPlaceholder_8(ref object o, object v)
        {
            ((VFXffectData)o).m_isPlaceholder = (System.Boolean)v;
        }

        static StackObject* AssignFromStack_m_isPlaceholder_8(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Only the exact value 1 counts as true. For example, a slot written by CopyToStack
            // above with true holds 1 and reads back true, while a slot holding 2 reads back
            // false.
            var result_of_this_method = ptr_of_this_method->Value == 1;
            ((VFXffectData)o).m_isPlaceholder = result_of_this_method;
            return ptr_of_this_method;
        }

        static object get_m_rotateMask_9(ref object o)
        {
            return ((VFXffectData)o).m_rotateMask;
        }

        static StackObject* CopyToStack_m_rotateMask_9(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((VFXffectData)o).m_rotateMask;
            // The enum value is pushed through PushObject like the reference-typed fields, rather
            // than being written inline as the bool is.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Unboxes straight to AxisMask. The boxed value must be of that enum type or of a type the
        /// runtime accepts for unboxing to it.
        /// </summary>
        static void set_m_rotateMask_9(ref object o, object v)
        {
            ((VFXffectData)o).m_rotateMask = (CalraBex.AxisMask)v;
        }

        static StackObject* AssignFromStack_m_rotateMask_9(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The IsEnum and IsValueType flags tell CheckCLRTypes that the target is an enum value
            // type, so the stack value is converted to an AxisMask before the cast.
            var result_of_this_method = (CalraBex.AxisMask)typeof(CalraBex.AxisMask).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            ((VFXffectData)o).m_rotateMask = result_of_this_method;
            return ptr_of_this_method;
        }

        /// <summary>
        /// `o` is not used. The static field is read directly whatever instance the interpreter
        /// supplies.
        /// </summary>
        static object get_InitHook_10(ref object o)
        {
            return VFXffectData.InitHook;
        }

        static StackObject* CopyToStack_InitHook_10(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // Pushes the current delegate, or null if none is set, as an object reference.
            var result_of_this_method = VFXffectData.InitHook;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Replaces the static delegate for all VFXffectData users at once, because the field is
        /// not per instance.
        /// </summary>
        static void set_InitHook_10(ref object o, object v)
        {
            // A null `v` clears the hook. A delegate of any other signature makes the cast throw.
            VFXffectData.InitHook = (System.Func<BaseMonoBehaviourBinder, UnityEngine.MonoBehaviour>)v;
        }

        static StackObject* AssignFromStack_InitHook_10(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The IsDelegate flag tells CheckCLRTypes that the target is a delegate type, so a
            // stack value holding a delegate can be turned into a Func<BaseMonoBehaviourBinder,
            // MonoBehaviour> before the cast.
            var result_of_this_method = (System.Func<BaseMonoBehaviourBinder, UnityEngine.MonoBehaviour>)typeof(System.Func<BaseMonoBehaviourBinder, UnityEngine.MonoBehaviour>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            VFXffectData.InitHook = result_of_this_method;
            // As with the instance fields, the stack pointer is returned unchanged after the
            // static assignment.
            return ptr_of_this_method;
        }



    }
}
