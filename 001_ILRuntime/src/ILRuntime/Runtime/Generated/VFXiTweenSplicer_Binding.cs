/*
 * Exposes the host type VFXiTweenSplicer to interpreted script code. It redirects three static
 * methods and binds four static delegate fields so scripts reach them without reflection. Register
 * must run first; it wires each method overload to a handler and each field to two access paths.
 * One path is an object-based getter and setter. The other is a stack path, CopyToStack and
 * AssignFromStack, which moves the value straight between the field and an interpreter stack slot.
 * The method handlers pop their arguments last-first, free reference-type slots, call the static
 * method and return the lowered stack pointer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class VFXiTweenSplicer_Binding
    {
        /// <summary>
        /// Call once per AppDomain. Handlers and field bindings take effect only after
        /// registration.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(VFXiTweenSplicer);
            // GetMethod picks the overload whose parameters match this array exactly. A mismatch
            // yields null for that entry.
            args = new Type[]{typeof(UnityEngine.Vector3), typeof(System.Int32), typeof(System.Action), typeof(System.String)};
            method = type.GetMethod("PlayFlyToPlayerEffect", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, PlayFlyToPlayerEffect_0);
            args = new Type[]{typeof(PelroTo.Entity), typeof(System.Int32), typeof(System.Action), typeof(System.String)};
            method = type.GetMethod("PlayEntityDropEffect", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, PlayEntityDropEffect_1);
            // Picks the UIToWorldPos overload taking a Vector3 and a float.
            args = new Type[]{typeof(UnityEngine.Vector3), typeof(System.Single)};
            method = type.GetMethod("UIToWorldPos", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, UIToWorldPos_2);

            // Each field gets four registrations: getter, setter, and the stack copy/assign pair.
            // All four fields are static, so the object argument each accessor receives is never
            // used.
            field = type.GetField("getLPCameraDis", flag);
            app.RegisterCLRFieldGetter(field, get_getLPCameraDis_0);
            app.RegisterCLRFieldSetter(field, set_getLPCameraDis_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_getLPCameraDis_0, AssignFromStack_getLPCameraDis_0);
            field = type.GetField("get_caculatedDir", flag);
            app.RegisterCLRFieldGetter(field, get_get_caculatedDir_1);
            app.RegisterCLRFieldSetter(field, set_get_caculatedDir_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_get_caculatedDir_1, AssignFromStack_get_caculatedDir_1);
            field = type.GetField("getModelBodyPos", flag);
            app.RegisterCLRFieldGetter(field, get_getModelBodyPos_2);
            app.RegisterCLRFieldSetter(field, set_getModelBodyPos_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_getModelBodyPos_2, AssignFromStack_getModelBodyPos_2);
            field = type.GetField("get_tagBodyPos", flag);
            app.RegisterCLRFieldGetter(field, get_get_tagBodyPos_3);
            app.RegisterCLRFieldSetter(field, set_get_tagBodyPos_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_get_tagBodyPos_3, AssignFromStack_get_tagBodyPos_3);


        }

        /// <summary>
        /// Static void method, so only the four arguments are on the stack, with no instance. The
        /// last parameter, prefix, is at esp-1 and screenPos is at esp-4.
        /// </summary>
        static StackObject* PlayFlyToPlayerEffect_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // 4 arguments and 0 instance slots, so the caller's stack returns to esp-4 and nothing
            // is pushed.
            StackObject* __ret = ILIntepreter.Minus(__esp, 4);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.String prefix = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            System.Action buildCompleteAct = (System.Action)typeof(System.Action).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // The int is read inline from the slot and needs no Free.
            System.Int32 id = ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            // Starts from a zero vector and fills it from the stack slot. Two paths exist because
            // a registered value-type binder can read Vector3 fields without boxing.
            UnityEngine.Vector3 screenPos = new UnityEngine.Vector3();
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null)
            {
                // The trailing true asks the binder to release the slot itself, which matches the
                // explicit Free in the fallback branch.
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref screenPos, __intp, ptr_of_this_method, __mStack, true);
            }
            else
            {
                // Without a binder, the slot is converted to a boxed Vector3 through the managed
                // object list, then freed by hand.
                screenPos = (UnityEngine.Vector3)typeof(UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
                __intp.Free(ptr_of_this_method);
            }

            VFXiTweenSplicer.PlayFlyToPlayerEffect(screenPos, id, buildCompleteAct, prefix);

            return __ret;
        }

        /// <summary>
        /// Same four-slot static layout as the handler above, but the first parameter is a
        /// PelroTo.Entity reference instead of a Vector3.
        /// </summary>
        static StackObject* PlayEntityDropEffect_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 4);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.String prefix = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            System.Action buildCompleteAct = (System.Action)typeof(System.Action).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            System.Int32 id = ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            // The entity reference is converted and its slot freed like the other reference
            // arguments.
            PelroTo.Entity sp = (PelroTo.Entity)typeof(PelroTo.Entity).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            VFXiTweenSplicer.PlayEntityDropEffect(sp, id, buildCompleteAct, prefix);

            return __ret;
        }





        /// <summary>
        /// Object-based read used when the interpreter goes through the field getter. It returns
        /// the Func&lt;float&gt; delegate stored in the static field.
        /// </summary>
        static object get_getLPCameraDis_0(ref object o)
        {
            return VFXiTweenSplicer.getLPCameraDis;
        }

        /// <summary>
        /// Stack-based read: pushes the current delegate into the managed object list at __ret. It
        /// returns the slot after the one it filled.
        /// </summary>
        static StackObject* CopyToStack_getLPCameraDis_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            System.Func<System.Single> result_of_this_method = VFXiTweenSplicer.getLPCameraDis;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Object-based write: the cast throws if v is not a Func&lt;float&gt;, while a null v
        /// simply clears the field.
        /// </summary>
        static void set_getLPCameraDis_0(ref object o, object v)
        {
            VFXiTweenSplicer.getLPCameraDis = (System.Func<System.Single>)v;
        }

        /// <summary>
        /// Stack-based write: converts the slot's value with the delegate flag and stores it. It
        /// returns the same pointer, leaving stack cleanup to the caller.
        /// </summary>
        static StackObject* AssignFromStack_getLPCameraDis_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            VFXiTweenSplicer.getLPCameraDis = (System.Func<System.Single>)typeof(System.Func<System.Single>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        /// <summary>
        /// Same four-accessor pattern for a delegate that takes two Vector2 values and a Vector3
        /// and returns a Vector3.
        /// </summary>
        static object get_get_caculatedDir_1(ref object o)
        {
            return VFXiTweenSplicer.get_caculatedDir;
        }

        static StackObject* CopyToStack_get_caculatedDir_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            System.Func<UnityEngine.Vector2, UnityEngine.Vector2, UnityEngine.Vector3, UnityEngine.Vector3> result_of_this_method = VFXiTweenSplicer.get_caculatedDir;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_get_caculatedDir_1(ref object o, object v)
        {
            VFXiTweenSplicer.get_caculatedDir = (System.Func<UnityEngine.Vector2, UnityEngine.Vector2, UnityEngine.Vector3, UnityEngine.Vector3>)v;
        }

        static StackObject* AssignFromStack_get_caculatedDir_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The IsDelegate flag allows a script-side function to be assigned and called from
            // host code as this three-argument Func.
            VFXiTweenSplicer.get_caculatedDir = (System.Func<UnityEngine.Vector2, UnityEngine.Vector2, UnityEngine.Vector3, UnityEngine.Vector3>)typeof(System.Func<UnityEngine.Vector2, UnityEngine.Vector2, UnityEngine.Vector3, UnityEngine.Vector3>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        /// <summary>
        /// Same pattern for a Func&lt;Vector3&gt; field.
        /// </summary>
        static object get_getModelBodyPos_2(ref object o)
        {
            return VFXiTweenSplicer.getModelBodyPos;
        }

        static StackObject* CopyToStack_getModelBodyPos_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            System.Func<UnityEngine.Vector3> result_of_this_method = VFXiTweenSplicer.getModelBodyPos;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_getModelBodyPos_2(ref object o, object v)
        {
            VFXiTweenSplicer.getModelBodyPos = (System.Func<UnityEngine.Vector3>)v;
        }

        static StackObject* AssignFromStack_getModelBodyPos_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The value is converted with the delegate flag so a script function can fill this
            // host-side field.
            VFXiTweenSplicer.getModelBodyPos = (System.Func<UnityEngine.Vector3>)typeof(System.Func<UnityEngine.Vector3>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        /// <summary>
        /// Same pattern for the last bound field, also a Func&lt;Vector3&gt;.
        /// </summary>
        static object get_get_tagBodyPos_3(ref object o)
        {
            return VFXiTweenSplicer.get_tagBodyPos;
        }

        static StackObject* CopyToStack_get_tagBodyPos_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            System.Func<UnityEngine.Vector3> result_of_this_method = VFXiTweenSplicer.get_tagBodyPos;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_get_tagBodyPos_3(ref object o, object v)
        {
            VFXiTweenSplicer.get_tagBodyPos = (System.Func<UnityEngine.Vector3>)v;
        }

        static StackObject* AssignFromStack_get_tagBodyPos_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Like the other AssignFromStack handlers, it leaves the slot unfreed and returns the
            // incoming pointer unchanged.
            VFXiTweenSplicer.get_tagBodyPos = (System.Func<UnityEngine.Vector3>)typeof(System.Func<UnityEngine.Vector3>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }


    }
}
