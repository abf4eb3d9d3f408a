/*
 * Binds the CameraController CLR type into the ILRuntime interpreter, so interpreted script code
 * can call its members through direct delegates instead of reflection. Register looks up each
 * method and field by name and exact parameter types and passes the AppDomain a redirection
 * delegate for each method, plus getter, setter and stack-copy delegates for each field. A method
 * redirection reads its arguments off the interpreter's evaluation stack from the top down: the
 * last argument first, then the instance. It converts each one to a CLR object, frees its slot,
 * calls the real member, and writes any result into the slot the instance held. Field delegates do
 * the same for reads and writes on a boxed instance object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using System.Runtime.CompilerServices;

namespace ILRuntime.Runtime.Generated
{
    internal unsafe partial class PelroTo_CameraController_Binding
    {
        /// <summary>
        /// Must be run against the AppDomain for these bindings to be in place. Each args array
        /// must match the member's parameter types exactly for GetMethod to find it. Changing a
        /// signature therefore means updating both the array here and the stack reads in the
        /// matching redirection.
        /// </summary>
        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits every lookup to members declared on CameraController itself, so
            // members it inherits from a base class are not matched by these calls. Public, Static
            // and Instance together let one flag value serve both instance and static members.
            BindingFlags flag = System.Reflection.BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::PelroTo.CameraController);
            // Property getters compile to methods named get_ plus the property name and take no
            // parameters, so an empty type array selects them.
            args = new Type[]{};
            method = type.GetMethod("get_is3DCamera", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_is3DCamera_0);

            args = new Type[]{};
            method = type.GetMethod("get_newCamera", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_newCamera_1);

            args = new Type[]{};
            method = type.GetMethod("get_CameraManagerInstance", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_CameraManagerInstance_2);

            // The three SetDest methods share this two-float signature, which is why the same args
            // shape repeats for SetDestYaw and SetDestPitch below.
            args = new Type[]{typeof(System.Single), typeof(System.Single)};
            method = type.GetMethod("SetDestDistance", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetDestDistance_3);

            args = new Type[]{typeof(System.Single), typeof(System.Single)};
            method = type.GetMethod("SetDestYaw", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetDestYaw_4);

            args = new Type[]{typeof(System.Single), typeof(System.Single)};
            method = type.GetMethod("SetDestPitch", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetDestPitch_5);

            args = new Type[]{};
            method = type.GetMethod("StopRoteCamera", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, StopRoteCamera_6);

            args = new Type[]{};
            method = type.GetMethod("ResetCamera", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ResetCamera_7);

            // Four parameters: a config object followed by three floats, in declaration order; the
            // array order must follow the declared parameter order.
            args = new Type[]{typeof(Common.ConfigFile), typeof(System.Single), typeof(System.Single), typeof(System.Single)};
            method = type.GetMethod("InitialFromConfig", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, InitialFromConfig_8);

            args = new Type[]{typeof(System.Boolean), typeof(System.Single)};
            method = type.GetMethod("SetISOMode", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetISOMode_9);

            args = new Type[]{typeof(System.Action)};
            method = type.GetMethod("SetDepthOfFiledCallBack", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetDepthOfFiledCallBack_10);

            args = new Type[]{typeof(System.Action)};
            method = type.GetMethod("ResetDepthOfFiledCallBack", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ResetDepthOfFiledCallBack_11);

            args = new Type[]{};
            method = type.GetMethod("ResetRayCheckModel", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ResetRayCheckModel_12);

            // A property setter compiles to set_ plus the property name, with one parameter of the
            // property's type, here a Camera.
            args = new Type[]{typeof(UnityEngine.Camera)};
            method = type.GetMethod("set_newCamera", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_newCamera_13);

            args = new Type[]{typeof(System.Boolean)};
            method = type.GetMethod("Set3DCamera", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Set3DCamera_14);

            args = new Type[]{typeof(global::PelroTo.CameraConfig)};
            method = type.GetMethod("SetConfig", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetConfig_15);

            args = new Type[]{};
            method = type.GetMethod("get_KDefaultTargetOffsetY", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_KDefaultTargetOffsetY_16);

            args = new Type[]{typeof(System.Single), typeof(System.Single)};
            method = type.GetMethod("SetTargetOffsetY", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetTargetOffsetY_17);


            // Each field gets two kinds of access. The getter and setter work on a boxed instance
            // with boxed values. The field binding pair moves the value straight between an
            // evaluation stack slot and the field.
            field = type.GetField("m_orbitDistance", flag);
            app.RegisterCLRFieldGetter(field, get_m_orbitDistance_0);
            app.RegisterCLRFieldSetter(field, set_m_orbitDistance_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_orbitDistance_0, AssignFromStack_m_orbitDistance_0);
            field = type.GetField("m_yaw", flag);
            app.RegisterCLRFieldGetter(field, get_m_yaw_1);
            app.RegisterCLRFieldSetter(field, set_m_yaw_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_yaw_1, AssignFromStack_m_yaw_1);
            field = type.GetField("m_pitch", flag);
            app.RegisterCLRFieldGetter(field, get_m_pitch_2);
            app.RegisterCLRFieldSetter(field, set_m_pitch_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_pitch_2, AssignFromStack_m_pitch_2);
            field = type.GetField("m_target", flag);
            app.RegisterCLRFieldGetter(field, get_m_target_3);
            app.RegisterCLRFieldSetter(field, set_m_target_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_target_3, AssignFromStack_m_target_3);
            field = type.GetField("m_minOrbitDistance", flag);
            app.RegisterCLRFieldGetter(field, get_m_minOrbitDistance_4);
            app.RegisterCLRFieldSetter(field, set_m_minOrbitDistance_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_minOrbitDistance_4, AssignFromStack_m_minOrbitDistance_4);
            field = type.GetField("m_maxOrbitDistance", flag);
            app.RegisterCLRFieldGetter(field, get_m_maxOrbitDistance_5);
            app.RegisterCLRFieldSetter(field, set_m_maxOrbitDistance_5);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_maxOrbitDistance_5, AssignFromStack_m_maxOrbitDistance_5);
            field = type.GetField("m_minPitch", flag);
            app.RegisterCLRFieldGetter(field, get_m_minPitch_6);
            app.RegisterCLRFieldSetter(field, set_m_minPitch_6);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_minPitch_6, AssignFromStack_m_minPitch_6);
            // This field holds an Action<float> delegate, so its stack-side delegates below
            // convert between interpreter delegates and CLR delegates.
            field = type.GetField("OnOrbitDistance", flag);
            app.RegisterCLRFieldGetter(field, get_OnOrbitDistance_7);
            app.RegisterCLRFieldSetter(field, set_OnOrbitDistance_7);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnOrbitDistance_7, AssignFromStack_OnOrbitDistance_7);
        }


        /// <summary>
        /// Getter with no arguments: the only stack entry is the instance at __esp - 1, so __ret
        /// and the instance pointer name the same slot, and the result overwrites it.
        /// </summary>
        static StackObject* get_is3DCamera_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            var ptr_of_this_method = ILIntepreter.Minus(__esp, 1);

            // CheckCLRTypes turns the object stored in the slot into a value usable as a CLR
            // CameraController before the cast.
            global::PelroTo.CameraController instance_of_this_method = (global::PelroTo.CameraController)typeof(global::PelroTo.CameraController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // The slot is freed before it is reused, so the reference it held no longer stays in
            // __mStack once the result is written there.
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.is3DCamera;


            // A bool travels on the stack as an Integer slot holding 1 or 0. Returning __ret + 1
            // makes that slot the new top, so the net stack height is unchanged: one instance in,
            // one result out.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;

            return __ret + 1;
        }

        /// <summary>
        /// A reference result is pushed with PushObject, which stores the object in __mStack,
        /// points the slot at it and returns the next free slot.
        /// </summary>
        static StackObject* get_newCamera_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            var ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelroTo.CameraController instance_of_this_method = (global::PelroTo.CameraController)typeof(global::PelroTo.CameraController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.newCamera;

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Same shape as the newCamera getter, plus one check on what is pushed.
        /// </summary>
        static StackObject* get_CameraManagerInstance_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            var ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelroTo.CameraController instance_of_this_method = (global::PelroTo.CameraController)typeof(global::PelroTo.CameraController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.CameraManagerInstance;


            object obj_result_of_this_method = result_of_this_method;
            // When the returned object is a CLR adaptor wrapping a script-defined instance, its
            // ILInstance is pushed instead, so script code gets back its own object rather than
            // the adaptor.
            if(obj_result_of_this_method is CrossBindingAdaptorType)
            {    
                return ILIntepreter.PushObject(__ret, __mStack, ((CrossBindingAdaptorType)obj_result_of_this_method).ILInstance);
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Void method with no arguments: returning __ret, which is __esp - 1, without writing to
        /// it pops the instance and leaves nothing in its place.
        /// </summary>
        static StackObject* StopRoteCamera_6(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            var ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelroTo.CameraController instance_of_this_method = (global::PelroTo.CameraController)typeof(global::PelroTo.CameraController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.StopRoteCamera();

            return __ret;
        }

        /// <summary>
        /// Same pop-and-call shape as StopRoteCamera; the stack drops by one slot and no result is
        /// written.
        /// </summary>
        static StackObject* ResetCamera_7(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            var ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelroTo.CameraController instance_of_this_method = (global::PelroTo.CameraController)typeof(global::PelroTo.CameraController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.ResetCamera();

            return __ret;
        }

        /// <summary>
        /// Two stack entries: the instance at __esp - 2 and the Action argument at __esp - 1. __ret
        /// points at the lower one, so returning it pops both.
        /// </summary>
        static StackObject* SetDepthOfFiledCallBack_10(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);
            var ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The IsDelegate flag lets CheckCLRTypes convert a delegate created in script code
            // into a CLR System.Action that CameraController can store or call.
            System.Action action = (System.Action)typeof(System.Action).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            __intp.Free(ptr_of_this_method);

            // The instance is read only after the argument, walking down the stack from the top.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.CameraController instance_of_this_method = (global::PelroTo.CameraController)typeof(global::PelroTo.CameraController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.SetDepthOfFiledCallBack(action);

            return __ret;
        }

        /// <summary>
        /// Mirrors SetDepthOfFiledCallBack: the delegate at the top is converted with IsDelegate,
        /// the instance is read beneath it, and both slots are popped.
        /// </summary>
        static StackObject* ResetDepthOfFiledCallBack_11(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);
            var ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Action action = (System.Action)typeof(System.Action).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.CameraController instance_of_this_method = (global::PelroTo.CameraController)typeof(global::PelroTo.CameraController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.ResetDepthOfFiledCallBack(action);

            return __ret;
        }

        /// <summary>
        /// Void call with only the instance on the stack, handled like StopRoteCamera.
        /// </summary>
        static StackObject* ResetRayCheckModel_12(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            var ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelroTo.CameraController instance_of_this_method = (global::PelroTo.CameraController)typeof(global::PelroTo.CameraController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.ResetRayCheckModel();

            return __ret;
        }

        /// <summary>
        /// Setter redirection: the new Camera value sits on top with the instance beneath it, and
        /// both are popped because a setter returns nothing.
        /// </summary>
        static StackObject* set_newCamera_13(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);
            var ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UnityEngine.Camera @value = (UnityEngine.Camera)typeof(UnityEngine.Camera).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.CameraController instance_of_this_method = (global::PelroTo.CameraController)typeof(global::PelroTo.CameraController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.newCamera = value;

            return __ret;
        }

        /// <summary>
        /// The bool argument is read directly from the slot's Value, where 1 means true and any
        /// other value means false. That slot is not passed to Free, unlike the object slots.
        /// Returning __ret pops both entries.
        /// </summary>
        static StackObject* Set3DCamera_14(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);
            var ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Boolean @enable = ptr_of_this_method->Value == 1;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.CameraController instance_of_this_method = (global::PelroTo.CameraController)typeof(global::PelroTo.CameraController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.Set3DCamera(@enable);

            return __ret;
        }

        /// <summary>
        /// A single object argument handled like set_newCamera: the config is read from the top
        /// slot and the instance from the slot below, then both are popped.
        /// </summary>
        static StackObject* SetConfig_15(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);
            var ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelroTo.CameraConfig _config = (global::PelroTo.CameraConfig)typeof(global::PelroTo.CameraConfig).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.CameraController instance_of_this_method = (global::PelroTo.CameraController)typeof(global::PelroTo.CameraController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.SetConfig(_config);

            return __ret;
        }


        /// <summary>
        /// Boxed-access getter: o is the instance as an object, and the float result comes back
        /// boxed.
        /// </summary>
        static object get_m_orbitDistance_0(ref object o)
        {
            return ((global::PelroTo.CameraController)o).m_orbitDistance;
        }

        /// <summary>
        /// The unboxing cast requires v to be a boxed float exactly. A boxed double or int throws
        /// InvalidCastException instead of being converted.
        /// </summary>
        static void set_m_orbitDistance_0(ref object o, object v)
        {
            ((global::PelroTo.CameraController)o).m_orbitDistance = (System.Single)v;
        }

        /// <summary>
        /// Same boxed float read as the orbit distance getter, for the yaw field.
        /// </summary>
        static object get_m_yaw_1(ref object o)
        {
            return ((global::PelroTo.CameraController)o).m_yaw;
        }

        /// <summary>
        /// Unboxes v as a float, with the same exact-type rule as the orbit distance setter.
        /// </summary>
        static void set_m_yaw_1(ref object o, object v)
        {
            ((global::PelroTo.CameraController)o).m_yaw = (System.Single)v;
        }

        /// <summary>
        /// Boxed float read of the pitch field.
        /// </summary>
        static object get_m_pitch_2(ref object o)
        {
            return ((global::PelroTo.CameraController)o).m_pitch;
        }

        /// <summary>
        /// Unboxes v as a float before storing it into the pitch field.
        /// </summary>
        static void set_m_pitch_2(ref object o, object v)
        {
            ((global::PelroTo.CameraController)o).m_pitch = (System.Single)v;
        }

        /// <summary>
        /// Returns the Transform reference as an object; reference types need no boxing.
        /// </summary>
        static object get_m_target_3(ref object o)
        {
            return ((global::PelroTo.CameraController)o).m_target;
        }

        /// <summary>
        /// Writes the field's current Transform into the slot at __ret through PushObject and
        /// returns the slot after it, so the caller's stack grows by one.
        /// </summary>
        static StackObject* CopyToStack_m_target_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.CameraController)o).m_target;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// A plain reference cast: null passes through, and an object of another type throws
        /// InvalidCastException.
        /// </summary>
        static void set_m_target_3(ref object o, object v)
        {
            ((global::PelroTo.CameraController)o).m_target = (UnityEngine.Transform)v;
        }

        /// <summary>
        /// Reads the value from the given slot, converts it with CheckCLRTypes and stores it in the
        /// field. It returns the same pointer it was given and does not call Free on that slot.
        /// </summary>
        static StackObject* AssignFromStack_m_target_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            UnityEngine.Transform @m_target = (UnityEngine.Transform)typeof(UnityEngine.Transform).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));

            ((global::PelroTo.CameraController)o).m_target = @m_target;
            return ptr_of_this_method;
        }

        /// <summary>
        /// Boxed float read of the minimum orbit distance field.
        /// </summary>
        static object get_m_minOrbitDistance_4(ref object o)
        {
            return ((global::PelroTo.CameraController)o).m_minOrbitDistance;
        }

        /// <summary>
        /// Unboxes v as a float into the minimum orbit distance field.
        /// </summary>
        static void set_m_minOrbitDistance_4(ref object o, object v)
        {
            ((global::PelroTo.CameraController)o).m_minOrbitDistance = (System.Single)v;
        }

        /// <summary>
        /// Boxed float read of the maximum orbit distance field.
        /// </summary>
        static object get_m_maxOrbitDistance_5(ref object o)
        {
            return ((global::PelroTo.CameraController)o).m_maxOrbitDistance;
        }

        /// <summary>
        /// Unboxes v as a float into the maximum orbit distance field.
        /// </summary>
        static void set_m_maxOrbitDistance_5(ref object o, object v)
        {
            ((global::PelroTo.CameraController)o).m_maxOrbitDistance = (System.Single)v;
        }

        /// <summary>
        /// Boxed float read of the minimum pitch field.
        /// </summary>
        static object get_m_minPitch_6(ref object o)
        {
            return ((global::PelroTo.CameraController)o).m_minPitch;
        }

        /// <summary>
        /// Unboxes v as a float into the minimum pitch field.
        /// </summary>
        static void set_m_minPitch_6(ref object o, object v)
        {
            ((global::PelroTo.CameraController)o).m_minPitch = (System.Single)v;
        }

        /// <summary>
        /// Returns the Action&lt;float&gt; delegate currently held in the field, or null if none is
        /// set.
        /// </summary>
        static object get_OnOrbitDistance_7(ref object o)
        {
            return ((global::PelroTo.CameraController)o).OnOrbitDistance;
        }

        /// <summary>
        /// Pushes the delegate reference held in the field onto the stack at __ret and returns the
        /// next slot.
        /// </summary>
        static StackObject* CopyToStack_OnOrbitDistance_7(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::PelroTo.CameraController)o).OnOrbitDistance;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Cast to Action&lt;float&gt;; this expects a CLR delegate of that exact type, not an
        /// interpreter-side one.
        /// </summary>
        static void set_OnOrbitDistance_7(ref object o, object v)
        {
            ((global::PelroTo.CameraController)o).OnOrbitDistance = (System.Action<System.Single>)v;
        }

        /// <summary>
        /// Unlike the setter above, the stack path converts with the IsDelegate flag, so a delegate
        /// created in script code can be turned into an Action&lt;float&gt; and stored in the
        /// field.
        /// </summary>
        static StackObject* AssignFromStack_OnOrbitDistance_7(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Action<System.Single> @OnOrbitDistance = (System.Action<System.Single>)typeof(System.Action<System.Single>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);

            ((global::PelroTo.CameraController)o).OnOrbitDistance = @OnOrbitDistance;
            return ptr_of_this_method;
        }


    }
}
