/*
 * Lets ILRuntime's interpreter read and write the fields of the CLR class ModelInfoData directly
 * instead of through reflection on every access. Register looks up each field once by name and
 * gives the AppDomain a boxed getter and setter, plus a CopyToStack/AssignFromStack pair that
 * moves the value straight between the field and an interpreter StackObject slot. Reference-typed
 * and enum values go onto the stack through PushObject and come back through StackObject.ToObject
 * with the managed object list __mStack. Bool and int values are written into the slot's Value.
 * Every accessor except the InitHook ones casts o to ModelInfoData, so it must receive such an
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Utils;
namespace ILRuntime.Runtime.Generated
{
    unsafe partial class ModelInfoData_Binding
    {
        /// <summary>
        /// Each field block makes the same three calls on app: getter, setter, then the stack
        /// binding pair. The field variable is reused, so a new field needs its own GetField line
        /// before its three registrations.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits the lookup to fields declared on ModelInfoData itself, so an
            // inherited field would not be found. Static is included because InitHook is a static
            // member, read below as ModelInfoData.InitHook.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            FieldInfo field;
            // Every lookup below goes against this single Type. Without BindingFlags.IgnoreCase,
            // each name passed to GetField must match the declared field name exactly, including
            // case.
            Type type = typeof(ModelInfoData);

            // GetField returns null when no field matches both the name and the flags. The
            // accessor methods for each field share a numeric suffix (_0 here, up to _15) that
            // follows the order of registration.
            field = type.GetField("m_mainRenderers", flag);
            // The getter and setter exchange the value as object, so a value-type field is boxed
            // when read and unboxed when written.
            app.RegisterCLRFieldGetter(field, get_m_mainRenderers_0);
            app.RegisterCLRFieldSetter(field, set_m_mainRenderers_0);
            // The binding pair moves the value directly between the field and a StackObject slot,
            // skipping the object round trip that the getter and setter use.
            app.RegisterCLRFieldBinding(field, CopyToStack_m_mainRenderers_0, AssignFromStack_m_mainRenderers_0);
            field = type.GetField("m_otherRenderers", flag);
            app.RegisterCLRFieldGetter(field, get_m_otherRenderers_1);
            app.RegisterCLRFieldSetter(field, set_m_otherRenderers_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_otherRenderers_1, AssignFromStack_m_otherRenderers_1);
            // m_isPlaceholder is a bool, so its stack pair writes and reads an integer in the slot
            // instead of calling PushObject.
            field = type.GetField("m_isPlaceholder", flag);
            app.RegisterCLRFieldGetter(field, get_m_isPlaceholder_2);
            app.RegisterCLRFieldSetter(field, set_m_isPlaceholder_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_isPlaceholder_2, AssignFromStack_m_isPlaceholder_2);
            // m_defaultVFXLOD is an int and, like the bool above, is stored directly in the slot's
            // Value.
            field = type.GetField("m_defaultVFXLOD", flag);
            app.RegisterCLRFieldGetter(field, get_m_defaultVFXLOD_3);
            app.RegisterCLRFieldSetter(field, set_m_defaultVFXLOD_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_defaultVFXLOD_3, AssignFromStack_m_defaultVFXLOD_3);
            field = type.GetField("m_skinnedMeshInfos", flag);
            app.RegisterCLRFieldGetter(field, get_m_skinnedMeshInfos_4);
            app.RegisterCLRFieldSetter(field, set_m_skinnedMeshInfos_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_skinnedMeshInfos_4, AssignFromStack_m_skinnedMeshInfos_4);
            field = type.GetField("m_subSlots", flag);
            app.RegisterCLRFieldGetter(field, get_m_subSlots_5);
            app.RegisterCLRFieldSetter(field, set_m_subSlots_5);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_subSlots_5, AssignFromStack_m_subSlots_5);
            field = type.GetField("m_collider", flag);
            app.RegisterCLRFieldGetter(field, get_m_collider_6);
            app.RegisterCLRFieldSetter(field, set_m_collider_6);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_collider_6, AssignFromStack_m_collider_6);
            field = type.GetField("m_animation", flag);
            app.RegisterCLRFieldGetter(field, get_m_animation_7);
            app.RegisterCLRFieldSetter(field, set_m_animation_7);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_animation_7, AssignFromStack_m_animation_7);
            // m_modelHeight is a float. Its getter and setter below box and unbox a System.Single.
            field = type.GetField("m_modelHeight", flag);
            app.RegisterCLRFieldGetter(field, get_m_modelHeight_8);
            app.RegisterCLRFieldSetter(field, set_m_modelHeight_8);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_modelHeight_8, AssignFromStack_m_modelHeight_8);
            field = type.GetField("m_particleSystems", flag);
            app.RegisterCLRFieldGetter(field, get_m_particleSystems_9);
            app.RegisterCLRFieldSetter(field, set_m_particleSystems_9);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_particleSystems_9, AssignFromStack_m_particleSystems_9);
            field = type.GetField("m_particleSystemsInfo", flag);
            app.RegisterCLRFieldGetter(field, get_m_particleSystemsInfo_10);
            app.RegisterCLRFieldSetter(field, set_m_particleSystemsInfo_10);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_particleSystemsInfo_10, AssignFromStack_m_particleSystemsInfo_10);
            field = type.GetField("m_trailRenderers", flag);
            app.RegisterCLRFieldGetter(field, get_m_trailRenderers_11);
            app.RegisterCLRFieldSetter(field, set_m_trailRenderers_11);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_trailRenderers_11, AssignFromStack_m_trailRenderers_11);
            field = type.GetField("m_trailRenderersInfo", flag);
            app.RegisterCLRFieldGetter(field, get_m_trailRenderersInfo_12);
            app.RegisterCLRFieldSetter(field, set_m_trailRenderersInfo_12);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_trailRenderersInfo_12, AssignFromStack_m_trailRenderersInfo_12);
            field = type.GetField("m_transform", flag);
            app.RegisterCLRFieldGetter(field, get_m_transform_13);
            app.RegisterCLRFieldSetter(field, set_m_transform_13);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_transform_13, AssignFromStack_m_transform_13);
            // m_rotateMask is an enum, so its AssignFromStack passes enum and value-type flags to
            // CheckCLRTypes.
            field = type.GetField("m_rotateMask", flag);
            app.RegisterCLRFieldGetter(field, get_m_rotateMask_14);
            app.RegisterCLRFieldSetter(field, set_m_rotateMask_14);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_rotateMask_14, AssignFromStack_m_rotateMask_14);
            // InitHook is static, so its four accessors ignore o and all ModelInfoData instances
            // share the one value.
            field = type.GetField("InitHook", flag);
            app.RegisterCLRFieldGetter(field, get_InitHook_15);
            app.RegisterCLRFieldSetter(field, set_InitHook_15);
            app.RegisterCLRFieldBinding(field, CopyToStack_InitHook_15, AssignFromStack_InitHook_15);
        }

        /// <summary>
        /// Casting a null o to ModelInfoData gives null, and reading the field then throws
        /// NullReferenceException. An o of another type throws InvalidCastException.
        /// </summary>
        static object get_m_mainRenderers_0(ref object o)
        {
            return ((ModelInfoData)o).m_mainRenderers;
        }

        /// <summary>
        /// Reads the array reference and pushes it through PushObject, which records the object in
        /// __mStack and fills the slot at __ret. The returned pointer is whatever PushObject gives
        /// back as the new stack top.
        /// </summary>
        static StackObject* CopyToStack_m_mainRenderers_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((ModelInfoData)o).m_mainRenderers;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// The cast accepts null, which clears the field, and any Renderer[]. Any other type throws
        /// InvalidCastException before the field changes.
        /// </summary>
        static void set_m_mainRenderers_0(ref object o, object v)
        {
            ((ModelInfoData)o).m_mainRenderers = (UnityEngine.Renderer[])v;
        }

        /// <summary>
        /// Reads the value in the slot at ptr_of_this_method, resolving an object reference through
        /// __mStack. CheckCLRTypes converts it to its CLR form before the cast. The pointer comes
        /// back unchanged, so this method does not move the stack.
        /// </summary>
        static StackObject* AssignFromStack_m_mainRenderers_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // If the converted value is not a Renderer[], the cast throws and m_mainRenderers
            // keeps its old value.
            var @m_mainRenderers = (UnityEngine.Renderer[])typeof(UnityEngine.Renderer[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((ModelInfoData)o).m_mainRenderers = @m_mainRenderers;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Same pattern as m_mainRenderers, applied to the second Renderer[] field.
        /// </summary>
        static object get_m_otherRenderers_1(ref object o)
        {
            return ((ModelInfoData)o).m_otherRenderers;
        }

        /// <summary>
        /// The array is pushed as one reference. Its elements are neither copied nor inspected.
        /// </summary>
        static StackObject* CopyToStack_m_otherRenderers_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((ModelInfoData)o).m_otherRenderers;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_otherRenderers_1(ref object o, object v)
        {
            ((ModelInfoData)o).m_otherRenderers = (UnityEngine.Renderer[])v;
        }

        /// <summary>
        /// A null on the stack passes through the cast and sets m_otherRenderers to null.
        /// </summary>
        static StackObject* AssignFromStack_m_otherRenderers_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var @m_otherRenderers = (UnityEngine.Renderer[])typeof(UnityEngine.Renderer[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((ModelInfoData)o).m_otherRenderers = @m_otherRenderers;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Returns the bool boxed as object.
        /// </summary>
        static object get_m_isPlaceholder_2(ref object o)
        {
            return ((ModelInfoData)o).m_isPlaceholder;
        }

        /// <summary>
        /// A bool uses one slot and no __mStack entry: true is stored as Integer 1 and false as 0.
        /// The method returns __ret + 1, the next free slot.
        /// </summary>
        static StackObject* CopyToStack_m_isPlaceholder_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((ModelInfoData)o).m_isPlaceholder;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        static void set_m_isPlaceholder_2(ref object o, object v)
        {
            ((ModelInfoData)o).m_isPlaceholder = (System.Boolean)v;
        }

        /// <summary>
        /// The slot's ObjectType is not read; only Value is compared.
        /// </summary>
        static StackObject* AssignFromStack_m_isPlaceholder_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Only exactly 1 reads as true. For example, a slot holding Value 2 yields false and
            // clears m_isPlaceholder.
            var @m_isPlaceholder = ptr_of_this_method->Value == 1;
            ((ModelInfoData)o).m_isPlaceholder = @m_isPlaceholder;
            return ptr_of_this_method;
        }

        static object get_m_defaultVFXLOD_3(ref object o)
        {
            return ((ModelInfoData)o).m_defaultVFXLOD;
        }

        /// <summary>
        /// Stores the int unchanged in Value. For example, a field value of 3 becomes Integer 3,
        /// and the method returns the slot after __ret.
        /// </summary>
        static StackObject* CopyToStack_m_defaultVFXLOD_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((ModelInfoData)o).m_defaultVFXLOD;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Unboxing needs a boxed Int32 exactly. A boxed long or short throws InvalidCastException
        /// even when the number would fit.
        /// </summary>
        static void set_m_defaultVFXLOD_3(ref object o, object v)
        {
            ((ModelInfoData)o).m_defaultVFXLOD = (System.Int32)v;
        }

        /// <summary>
        /// Copies Value into the field as is, with no range check and no check of the slot's
        /// ObjectType.
        /// </summary>
        static StackObject* AssignFromStack_m_defaultVFXLOD_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var @m_defaultVFXLOD = ptr_of_this_method->Value;
            ((ModelInfoData)o).m_defaultVFXLOD = @m_defaultVFXLOD;
            return ptr_of_this_method;
        }

        /// <summary>
        /// The array of SkinnedMeshInfo is handed out by reference, so changes to its elements are
        /// seen by the ModelInfoData instance.
        /// </summary>
        static object get_m_skinnedMeshInfos_4(ref object o)
        {
            return ((ModelInfoData)o).m_skinnedMeshInfos;
        }

        /// <summary>
        /// Pushes the array reference the same way as the Renderer[] fields.
        /// </summary>
        static StackObject* CopyToStack_m_skinnedMeshInfos_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((ModelInfoData)o).m_skinnedMeshInfos;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_skinnedMeshInfos_4(ref object o, object v)
        {
            ((ModelInfoData)o).m_skinnedMeshInfos = (Common.Graphics.SkinnedMeshInfo[])v;
        }

        /// <summary>
        /// CheckCLRTypes runs before the cast, so the value the stack holds is converted first. A
        /// mismatched type still fails at the cast.
        /// </summary>
        static StackObject* AssignFromStack_m_skinnedMeshInfos_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var @m_skinnedMeshInfos = (Common.Graphics.SkinnedMeshInfo[])typeof(Common.Graphics.SkinnedMeshInfo[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((ModelInfoData)o).m_skinnedMeshInfos = @m_skinnedMeshInfos;
            return ptr_of_this_method;
        }

        /// <summary>
        /// m_subSlots holds Transform references and follows the same array pattern.
        /// </summary>
        static object get_m_subSlots_5(ref object o)
        {
            return ((ModelInfoData)o).m_subSlots;
        }

        static StackObject* CopyToStack_m_subSlots_5(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((ModelInfoData)o).m_subSlots;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Replaces the whole array reference. Elements of the old array are not touched.
        /// </summary>
        static void set_m_subSlots_5(ref object o, object v)
        {
            ((ModelInfoData)o).m_subSlots = (UnityEngine.Transform[])v;
        }

        static StackObject* AssignFromStack_m_subSlots_5(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var @m_subSlots = (UnityEngine.Transform[])typeof(UnityEngine.Transform[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((ModelInfoData)o).m_subSlots = @m_subSlots;
            return ptr_of_this_method;
        }

        /// <summary>
        /// A single Collider reference rather than an array. A null field is pushed like any other
        /// object value.
        /// </summary>
        static object get_m_collider_6(ref object o)
        {
            return ((ModelInfoData)o).m_collider;
        }

        static StackObject* CopyToStack_m_collider_6(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((ModelInfoData)o).m_collider;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_collider_6(ref object o, object v)
        {
            ((ModelInfoData)o).m_collider = (UnityEngine.Collider)v;
        }

        /// <summary>
        /// The Collider read from the stack replaces the field, and null clears it.
        /// </summary>
        static StackObject* AssignFromStack_m_collider_6(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var @m_collider = (UnityEngine.Collider)typeof(UnityEngine.Collider).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((ModelInfoData)o).m_collider = @m_collider;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Returns the Animation reference without copying it.
        /// </summary>
        static object get_m_animation_7(ref object o)
        {
            return ((ModelInfoData)o).m_animation;
        }

        static StackObject* CopyToStack_m_animation_7(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((ModelInfoData)o).m_animation;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_animation_7(ref object o, object v)
        {
            ((ModelInfoData)o).m_animation = (UnityEngine.Animation)v;
        }

        /// <summary>
        /// Same conversion and cast sequence as the Collider accessor, with UnityEngine.Animation
        /// as the target type.
        /// </summary>
        static StackObject* AssignFromStack_m_animation_7(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var @m_animation = (UnityEngine.Animation)typeof(UnityEngine.Animation).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((ModelInfoData)o).m_animation = @m_animation;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Boxes the float. Register also names CopyToStack_m_modelHeight_8 and
        /// AssignFromStack_m_modelHeight_8 for this field.
        /// </summary>
        static object get_m_modelHeight_8(ref object o)
        {
            return ((ModelInfoData)o).m_modelHeight;
        }

        /// <summary>
        /// Unboxing needs a boxed Single exactly. For example, a boxed double 1.5 throws
        /// InvalidCastException instead of being narrowed.
        /// </summary>
        static void set_m_modelHeight_8(ref object o, object v)
        {
            ((ModelInfoData)o).m_modelHeight = (System.Single)v;
        }

        /// <summary>
        /// ParticleSystem[] follows the reference-array pattern used by the renderer fields.
        /// </summary>
        static object get_m_particleSystems_9(ref object o)
        {
            return ((ModelInfoData)o).m_particleSystems;
        }

        static StackObject* CopyToStack_m_particleSystems_9(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((ModelInfoData)o).m_particleSystems;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// A null v is accepted and clears m_particleSystems.
        /// </summary>
        static void set_m_particleSystems_9(ref object o, object v)
        {
            ((ModelInfoData)o).m_particleSystems = (UnityEngine.ParticleSystem[])v;
        }

        static StackObject* AssignFromStack_m_particleSystems_9(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var @m_particleSystems = (UnityEngine.ParticleSystem[])typeof(UnityEngine.ParticleSystem[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((ModelInfoData)o).m_particleSystems = @m_particleSystems;
            return ptr_of_this_method;
        }

        /// <summary>
        /// m_particleSystemsInfo holds VFXInfo_PS entries alongside m_particleSystems. Nothing here
        /// checks that the two arrays have matching lengths.
        /// </summary>
        static object get_m_particleSystemsInfo_10(ref object o)
        {
            return ((ModelInfoData)o).m_particleSystemsInfo;
        }

        static StackObject* CopyToStack_m_particleSystemsInfo_10(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((ModelInfoData)o).m_particleSystemsInfo;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_particleSystemsInfo_10(ref object o, object v)
        {
            ((ModelInfoData)o).m_particleSystemsInfo = (Common.Graphics.VFXInfo_PS[])v;
        }

        /// <summary>
        /// Assigning one of these two arrays from the stack leaves the other unchanged.
        /// </summary>
        static StackObject* AssignFromStack_m_particleSystemsInfo_10(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var @m_particleSystemsInfo = (Common.Graphics.VFXInfo_PS[])typeof(Common.Graphics.VFXInfo_PS[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((ModelInfoData)o).m_particleSystemsInfo = @m_particleSystemsInfo;
            return ptr_of_this_method;
        }

        /// <summary>
        /// TrailRenderer[] is handled like the other reference arrays.
        /// </summary>
        static object get_m_trailRenderers_11(ref object o)
        {
            return ((ModelInfoData)o).m_trailRenderers;
        }

        static StackObject* CopyToStack_m_trailRenderers_11(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((ModelInfoData)o).m_trailRenderers;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_trailRenderers_11(ref object o, object v)
        {
            ((ModelInfoData)o).m_trailRenderers = (UnityEngine.TrailRenderer[])v;
        }

        /// <summary>
        /// The same conversion happens in StackObject.ToObject, CheckCLRTypes and the cast, in that
        /// order.
        /// </summary>
        static StackObject* AssignFromStack_m_trailRenderers_11(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var @m_trailRenderers = (UnityEngine.TrailRenderer[])typeof(UnityEngine.TrailRenderer[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((ModelInfoData)o).m_trailRenderers = @m_trailRenderers;
            return ptr_of_this_method;
        }

        /// <summary>
        /// m_trailRenderersInfo pairs with m_trailRenderers in the same way the particle-system
        /// fields pair, again with no length check here.
        /// </summary>
        static object get_m_trailRenderersInfo_12(ref object o)
        {
            return ((ModelInfoData)o).m_trailRenderersInfo;
        }

        static StackObject* CopyToStack_m_trailRenderersInfo_12(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((ModelInfoData)o).m_trailRenderersInfo;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_trailRenderersInfo_12(ref object o, object v)
        {
            ((ModelInfoData)o).m_trailRenderersInfo = (Common.Graphics.VFXInfo_TR[])v;
        }

        /// <summary>
        /// Replaces only this array, not m_trailRenderers.
        /// </summary>
        static StackObject* AssignFromStack_m_trailRenderersInfo_12(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var @m_trailRenderersInfo = (Common.Graphics.VFXInfo_TR[])typeof(Common.Graphics.VFXInfo_TR[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((ModelInfoData)o).m_trailRenderersInfo = @m_trailRenderersInfo;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Returns the Transform reference stored on the instance.
        /// </summary>
        static object get_m_transform_13(ref object o)
        {
            return ((ModelInfoData)o).m_transform;
        }

        static StackObject* CopyToStack_m_transform_13(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((ModelInfoData)o).m_transform;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_m_transform_13(ref object o, object v)
        {
            ((ModelInfoData)o).m_transform = (UnityEngine.Transform)v;
        }

        /// <summary>
        /// Writes a Transform taken from the stack, or null, into m_transform.
        /// </summary>
        static StackObject* AssignFromStack_m_transform_13(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var @m_transform = (UnityEngine.Transform)typeof(UnityEngine.Transform).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((ModelInfoData)o).m_transform = @m_transform;
            return ptr_of_this_method;
        }

        /// <summary>
        /// The enum is returned boxed as object.
        /// </summary>
        static object get_m_rotateMask_14(ref object o)
        {
            return ((ModelInfoData)o).m_rotateMask;
        }

        /// <summary>
        /// The enum is a value type, so passing it to PushObject boxes it before it is recorded.
        /// </summary>
        static StackObject* CopyToStack_m_rotateMask_14(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((ModelInfoData)o).m_rotateMask;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// The unboxing cast must match the boxed enum; a value of an unrelated type throws
        /// InvalidCastException.
        /// </summary>
        static void set_m_rotateMask_14(ref object o, object v)
        {
            ((ModelInfoData)o).m_rotateMask = (CalraBex.AxisMask)v;
        }

        static StackObject* AssignFromStack_m_rotateMask_14(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The IsEnum and IsValueType flags mark CalraBex.AxisMask as an enum value type for
            // CheckCLRTypes, so the stack value is converted to that enum before the cast.
            var @m_rotateMask = (CalraBex.AxisMask)typeof(CalraBex.AxisMask).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            ((ModelInfoData)o).m_rotateMask = @m_rotateMask;
            return ptr_of_this_method;
        }

        /// <summary>
        /// o is never read here, so any argument, including null, works.
        /// </summary>
        static object get_InitHook_15(ref object o)
        {
            return ModelInfoData.InitHook;
        }

        /// <summary>
        /// Pushes the shared static delegate. A null InitHook is pushed as null.
        /// </summary>
        static StackObject* CopyToStack_InitHook_15(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ModelInfoData.InitHook;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Assigning here replaces the hook for every ModelInfoData, because the field is static.
        /// Instances are not involved.
        /// </summary>
        static void set_InitHook_15(ref object o, object v)
        {
            ModelInfoData.InitHook = (System.Func<global::BaseMonoBehaviourBinder, UnityEngine.MonoBehaviour>)v;
        }

        static StackObject* AssignFromStack_InitHook_15(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The IsDelegate flag marks the target as a delegate type, so CheckCLRTypes converts
            // the stack value to a Func<BaseMonoBehaviourBinder, MonoBehaviour> before the cast.
            var @InitHook = (System.Func<global::BaseMonoBehaviourBinder, UnityEngine.MonoBehaviour>)typeof(System.Func<global::BaseMonoBehaviourBinder, UnityEngine.MonoBehaviour>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            ModelInfoData.InitHook = @InitHook;
            // Like the other assign methods, it returns the same slot pointer it received.
            return ptr_of_this_method;
        }
    }
}
