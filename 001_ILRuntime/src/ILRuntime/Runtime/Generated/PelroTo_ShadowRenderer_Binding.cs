/*
 * Lets scripts running in the ILRuntime interpreter call the compiled PelroTo.ShadowRenderer class
 * through registered handlers instead of general reflection calls. Register looks up each method
 * and field once and gives the AppDomain a static handler for it. Each method handler reads its
 * arguments downward from __esp, with the last argument on top and the receiver below them for
 * instance methods. It then calls the real member and returns the new stack top. Each field gets
 * boxed get/set delegates for object-based access, plus copy/assign delegates that move the value
 * between the field and a stack slot.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class PelroTo_ShadowRenderer_Binding
    {
        /// <summary>
        /// Must run against the AppDomain before scripts use these members. Each registration pairs
        /// a member found by exact name and parameter types with the static handler that replaces
        /// its invocation.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits lookups to members declared on ShadowRenderer itself, so an
            // inherited member would not be found with this flag. Static and Instance together
            // cover the static CurCamera setter and the instance methods. NonPublic lets private
            // members match.
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::PelroTo.ShadowRenderer);
            // Property accessors are looked up by their accessor names, such as set_CurCamera. The
            // args array must match the parameter list exactly for GetMethod to select that
            // signature.
            args = new Type[]{typeof(UnityEngine.Camera)};
            method = type.GetMethod("set_CurCamera", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_CurCamera_0);
            // An empty type array selects the parameterless overload.
            args = new Type[]{};
            method = type.GetMethod("ResetCullingDistance", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ResetCullingDistance_1);
            args = new Type[]{typeof(System.Boolean), typeof(System.Boolean)};
            method = type.GetMethod("DisableLocalLayer", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, DisableLocalLayer_2);
            args = new Type[]{};
            method = type.GetMethod("ResetToDefaultDirection", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ResetToDefaultDirection_3);
            args = new Type[]{};
            method = type.GetMethod("ResetShaderKeyword", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ResetShaderKeyword_4);
            args = new Type[]{typeof(System.Boolean)};
            method = type.GetMethod("EnableInstancedShadowReceivers", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, EnableInstancedShadowReceivers_5);
            args = new Type[]{typeof(System.Single)};
            method = type.GetMethod("set_maxShadowCasterDistanceSq", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_maxShadowCasterDistanceSq_6);
            args = new Type[]{};
            method = type.GetMethod("GetPlayModeLayerMask", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetPlayModeLayerMask_7);
            // The parameter type here is the struct UnityEngine.LayerMask, not int, so the lookup
            // matches that overload only.
            args = new Type[]{typeof(UnityEngine.LayerMask)};
            method = type.GetMethod("SetLayerMask", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetLayerMask_8);
            args = new Type[]{};
            method = type.GetMethod("get_isSupported", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_isSupported_9);
            args = new Type[]{typeof(System.Boolean)};
            method = type.GetMethod("SetDebugMode", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetDebugMode_10);
            args = new Type[]{typeof(System.Boolean)};
            method = type.GetMethod("set_globalReceiverEnabled", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_globalReceiverEnabled_11);
            args = new Type[]{};
            method = type.GetMethod("GetCutsceneModeLayerMask", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetCutsceneModeLayerMask_12);
            args = new Type[]{};
            method = type.GetMethod("GetShadowResolution", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetShadowResolution_13);
            args = new Type[]{typeof(System.Int32)};
            method = type.GetMethod("SetShadowResolution", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetShadowResolution_14);

            // The field is found with the same flags, so it may be private or public.
            field = type.GetField("m_blur", flag);
            app.RegisterCLRFieldGetter(field, get_m_blur_0);
            app.RegisterCLRFieldSetter(field, set_m_blur_0);
            // The binding pair serves stack-level loads and stores, while the getter and setter
            // above serve boxed access. All four delegates target the same field and must agree on
            // its type.
            app.RegisterCLRFieldBinding(field, CopyToStack_m_blur_0, AssignFromStack_m_blur_0);
            field = type.GetField("m_layerMask", flag);
            app.RegisterCLRFieldGetter(field, get_m_layerMask_1);
            app.RegisterCLRFieldSetter(field, set_m_layerMask_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_layerMask_1, AssignFromStack_m_layerMask_1);


        }


        /// <summary>
        /// Static setter with one argument and no receiver: the value sits at __esp - 1, and __ret
        /// is that same slot. Returning __ret pops the argument and pushes nothing, as a void call
        /// requires.
        /// </summary>
        static StackObject* set_CurCamera_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // ToObject reads the slot as an object, and CheckCLRTypes converts it to the Camera
            // type the compiled property expects before the cast.
            UnityEngine.Camera @value = (UnityEngine.Camera)typeof(UnityEngine.Camera).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // The argument slot is freed once its value has been taken, because that slot becomes
            // the return position.
            __intp.Free(ptr_of_this_method);

            // CurCamera is assigned on the type rather than on an instance, which is why no
            // receiver slot is read.
            PelroTo.ShadowRenderer.CurCamera = value;

            return __ret;
        }

        /// <summary>
        /// Instance call with no arguments: the receiver is the only slot, at __esp - 1. The method
        /// returns nothing, so returning __ret shrinks the stack by one.
        /// </summary>
        static StackObject* ResetCullingDistance_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelroTo.ShadowRenderer instance_of_this_method = (global::PelroTo.ShadowRenderer)typeof(global::PelroTo.ShadowRenderer).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.ResetCullingDistance();

            return __ret;
        }

        /// <summary>
        /// Uses three slots: the receiver at __esp - 3, needReverse at __esp - 2 and localLight at
        /// __esp - 1. Arguments are pushed left to right, so the last one ends up on top.
        /// </summary>
        static StackObject* DisableLocalLayer_2(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The interpreter keeps booleans as integers in Value, and only a stored value of
            // exactly 1 reads as true.
            System.Boolean @localLight = ptr_of_this_method->Value == 1;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            System.Boolean @needReverse = ptr_of_this_method->Value == 1;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // Only the receiver slot is passed to Free; the two boolean slots were read directly
            // from Value.
            global::PelroTo.ShadowRenderer instance_of_this_method = (global::PelroTo.ShadowRenderer)typeof(global::PelroTo.ShadowRenderer).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // Arguments are passed in declaration order, needReverse then localLight, which is the
            // reverse of the order they were read.
            var result_of_this_method = instance_of_this_method.DisableLocalLayer(needReverse, localLight);
            // The bool result is written as Integer 1 or 0 into the lowest used slot. For example,
            // __esp = 10 gives __ret = 7, and returning __ret + 1 makes 8 the new top: three slots
            // are popped and one is pushed.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// Uses the same one-slot void layout as ResetCullingDistance_1: the receiver is read,
        /// freed and the method called.
        /// </summary>
        static StackObject* ResetToDefaultDirection_3(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelroTo.ShadowRenderer instance_of_this_method = (global::PelroTo.ShadowRenderer)typeof(global::PelroTo.ShadowRenderer).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.ResetToDefaultDirection();

            return __ret;
        }

        /// <summary>
        /// Same one-slot void layout: the receiver at __esp - 1 is consumed, and no value is pushed
        /// back.
        /// </summary>
        static StackObject* ResetShaderKeyword_4(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelroTo.ShadowRenderer instance_of_this_method = (global::PelroTo.ShadowRenderer)typeof(global::PelroTo.ShadowRenderer).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.ResetShaderKeyword();

            return __ret;
        }

        /// <summary>
        /// Uses two slots, the receiver at __esp - 2 and the flag at __esp - 1. __ret points at the
        /// receiver, so returning it pops both.
        /// </summary>
        static StackObject* EnableInstancedShadowReceivers_5(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Boolean value = ptr_of_this_method->Value == 1;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.ShadowRenderer instance_of_this_method = (global::PelroTo.ShadowRenderer)typeof(global::PelroTo.ShadowRenderer).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.EnableInstancedShadowReceivers(value);

            return __ret;
        }

        /// <summary>
        /// Static call with no arguments, so nothing is popped. __ret equals __esp, the first free
        /// slot, and returning __ret + 1 pushes the mask as an Integer.
        /// </summary>
        static StackObject* GetPlayModeLayerMask_7(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);

            var result_of_this_method = global::PelroTo.ShadowRenderer.GetPlayModeLayerMask();
            __ret->ObjectType = ObjectTypes.Integer;
            // The result is stored directly as the slot's integer Value, with no conversion in
            // this handler.
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// LayerMask is a value type, so its slot at __esp - 1 holds an object that CheckCLRTypes
        /// unboxes with the IsValueType flag. Each slot is freed as soon as its value is read,
        /// argument first and receiver second.
        /// </summary>
        static StackObject* SetLayerMask_8(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UnityEngine.LayerMask value = (UnityEngine.LayerMask)typeof(UnityEngine.LayerMask).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.ShadowRenderer instance_of_this_method = (global::PelroTo.ShadowRenderer)typeof(global::PelroTo.ShadowRenderer).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.SetLayerMask(value);

            return __ret;
        }

        /// <summary>
        /// A property getter is called as a parameterless instance member. The receiver slot is
        /// overwritten with the 1 or 0 result, so stack depth stays the same.
        /// </summary>
        static StackObject* get_isSupported_9(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelroTo.ShadowRenderer instance_of_this_method = (global::PelroTo.ShadowRenderer)typeof(global::PelroTo.ShadowRenderer).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.isSupported;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// Uses the same two-slot layout as EnableInstancedShadowReceivers_5: the flag is on top
        /// and the receiver below it. Nothing is pushed back.
        /// </summary>
        static StackObject* SetDebugMode_10(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Boolean on = ptr_of_this_method->Value == 1;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.ShadowRenderer instance_of_this_method = (global::PelroTo.ShadowRenderer)typeof(global::PelroTo.ShadowRenderer).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.SetDebugMode(on);

            return __ret;
        }

        /// <summary>
        /// Instance property setter with the same two-slot layout as SetDebugMode_10, but it
        /// assigns the property instead of calling a method.
        /// </summary>
        static StackObject* set_globalReceiverEnabled_11(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Boolean value = ptr_of_this_method->Value == 1;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.ShadowRenderer instance_of_this_method = (global::PelroTo.ShadowRenderer)typeof(global::PelroTo.ShadowRenderer).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.globalReceiverEnabled = value;

            return __ret;
        }

        /// <summary>
        /// Uses the same zero-argument static layout as GetPlayModeLayerMask_7: it writes into the
        /// first free slot and pushes one Integer.
        /// </summary>
        static StackObject* GetCutsceneModeLayerMask_12(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);

            var result_of_this_method = global::PelroTo.ShadowRenderer.GetCutsceneModeLayerMask();
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// The receiver slot at __esp - 1 is replaced by the integer resolution, so the net stack
        /// depth is unchanged.
        /// </summary>
        static StackObject* GetShadowResolution_13(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelroTo.ShadowRenderer instance_of_this_method = (global::PelroTo.ShadowRenderer)typeof(global::PelroTo.ShadowRenderer).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.GetShadowResolution();
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// The int argument is read directly from Value with no range check. The receiver beneath
        /// it is the only slot freed.
        /// </summary>
        static StackObject* SetShadowResolution_14(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Int32 value = ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.ShadowRenderer instance_of_this_method = (global::PelroTo.ShadowRenderer)typeof(global::PelroTo.ShadowRenderer).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.SetShadowResolution(value);

            return __ret;
        }


        /// <summary>
        /// Boxed getter that casts o to ShadowRenderer, so an object of another type throws
        /// InvalidCastException. The bool comes back boxed.
        /// </summary>
        static object get_m_blur_0(ref object o)
        {
            return ((global::PelroTo.ShadowRenderer)o).m_blur;
        }

        /// <summary>
        /// Stack copy for a field load: it writes the bool as Integer 1 or 0 at __ret and returns
        /// the next free slot. This is the same encoding the method handlers use for bool results.
        /// </summary>
        static StackObject* CopyToStack_m_blur_0(ref object o, ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.ShadowRenderer)o).m_blur;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// Unboxes v to bool, so a null or non-bool v throws instead of storing a default.
        /// </summary>
        static void set_m_blur_0(ref object o, object v)
        {
            ((global::PelroTo.ShadowRenderer)o).m_blur = (System.Boolean)v;
        }

        /// <summary>
        /// Reads the slot under the same rule as the handlers, where only exactly 1 is true. It
        /// returns ptr_of_this_method unchanged and does not free the slot here.
        /// </summary>
        static StackObject* AssignFromStack_m_blur_0(ref object o, ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Boolean @m_blur = ptr_of_this_method->Value == 1;
            ((global::PelroTo.ShadowRenderer)o).m_blur = @m_blur;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Returns the LayerMask struct boxed as an object.
        /// </summary>
        static object get_m_layerMask_1(ref object o)
        {
            return ((global::PelroTo.ShadowRenderer)o).m_layerMask;
        }

        /// <summary>
        /// LayerMask is not stored as a plain integer, so it is pushed as an object through
        /// PushObject rather than written into Value. The returned pointer is the new stack top.
        /// </summary>
        static StackObject* CopyToStack_m_layerMask_1(ref object o, ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            UnityEngine.LayerMask result_of_this_method = ((global::PelroTo.ShadowRenderer)o).m_layerMask;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method, false);
        }

        /// <summary>
        /// Unboxing cast: v must be a boxed LayerMask, or the cast throws.
        /// </summary>
        static void set_m_layerMask_1(ref object o, object v)
        {
            ((global::PelroTo.ShadowRenderer)o).m_layerMask = (UnityEngine.LayerMask)v;
        }

        /// <summary>
        /// Converts the slot the same way SetLayerMask_8 does for its argument, unboxing with
        /// IsValueType before storing into the field. It then returns the slot pointer unchanged.
        /// </summary>
        static StackObject* AssignFromStack_m_layerMask_1(ref object o, ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            UnityEngine.LayerMask @m_layerMask = (UnityEngine.LayerMask)typeof(UnityEngine.LayerMask).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), Extensions.TypeFlags.IsValueType);
            ((global::PelroTo.ShadowRenderer)o).m_layerMask = @m_layerMask;
            return ptr_of_this_method;
        }

    }
}
