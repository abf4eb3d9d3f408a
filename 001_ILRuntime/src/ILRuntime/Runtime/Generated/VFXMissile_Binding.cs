/*
 * Lets interpreted script code call methods on the host-side VFXMissile type directly instead of
 * going through reflection. Register looks up each overload by its exact parameter list and maps
 * it to a handler. Each handler reads its arguments off the interpreter's evaluation stack,
 * starting with the last argument and ending with the instance. It releases the reference-type
 * slots it has read, calls the real method, and returns the stack pointer where the caller's
 * evaluation resumes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class VFXMissile_Binding
    {
        /// <summary>
        /// Call once per AppDomain before scripts run. Until it runs, script calls to these methods
        /// fall back to the interpreter's reflection path.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly skips inherited members, and both Static and Instance are set so one
            // flag set finds either kind of method.
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
            MethodBase method;
            Type[] args;
            Type type = typeof(VFXMissile);
            // The type array must match the declared parameters exactly in order and type.
            // Otherwise GetMethod returns null for that overload.
            args = new Type[]{typeof(System.String), typeof(System.String), typeof(System.Int32), typeof(System.Int32), typeof(UnityEngine.Transform), typeof(UnityEngine.Transform)};
            method = type.GetMethod("SetVFXMissileInfo", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetVFXMissileInfo_0);
            args = new Type[]{};
            method = type.GetMethod("FinishMissile", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, FinishMissile_1);
            args = new Type[]{typeof(System.Int32), typeof(System.Action<System.Single>)};
            method = type.GetMethod("SetInsertFunc", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetInsertFunc_2);
            // Same method name, different parameter list, so this finds a separate overload with
            // its own redirection.
            args = new Type[]{typeof(System.String), typeof(System.Int32), typeof(System.Int32), typeof(System.Single), typeof(UnityEngine.Transform), typeof(UnityEngine.Vector2)};
            method = type.GetMethod("SetVFXMissileInfo", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetVFXMissileInfo_3);
        }
        /// <summary>
        /// Pops six arguments plus the instance and pushes the bool result. The last parameter,
        /// parentTrans, sits at esp-1, and the instance sits deepest at esp-7.
        /// </summary>
        static StackObject* SetVFXMissileInfo_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The result slot overwrites the instance slot: 6 arguments + 1 instance = 7 slots
            // below esp.
            StackObject* __ret = ILIntepreter.Minus(__esp, 7);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Reference arguments live in the managed object list, so each slot is freed once read
            // to release that entry.
            UnityEngine.Transform parentTrans = (UnityEngine.Transform)typeof(UnityEngine.Transform).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            UnityEngine.Transform targetTrans = (UnityEngine.Transform)typeof(UnityEngine.Transform).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // Int32 values are stored inline in the slot, so they are read directly and need no
            // Free.
            System.Int32 missile_speed = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            System.Int32 missile_start_round = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 5);
            System.String emitter_path = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 6);
            System.String targetEffectKey = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 7);
            VFXMissile instance_of_this_method = (VFXMissile)typeof(VFXMissile).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.SetVFXMissileInfo(targetEffectKey, emitter_path, missile_start_round, missile_speed, targetTrans, parentTrans);

            // A bool result is pushed as an Integer slot holding 1 or 0. Returning __ret + 1
            // leaves exactly that one slot on the stack.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// Void instance method with no arguments: only the instance occupies the stack, at esp-1.
        /// </summary>
        static StackObject* FinishMissile_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            VFXMissile instance_of_this_method = (VFXMissile)typeof(VFXMissile).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.FinishMissile();

            // Returning the instance's slot pops it and pushes nothing, as a void call requires.
            return __ret;
        }

        /// <summary>
        /// Pops the instance, an int and an Action&lt;float&gt;. Three slots, with the delegate on
        /// top at esp-1.
        /// </summary>
        static StackObject* SetInsertFunc_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The IsDelegate flag lets CheckCLRTypes turn a script-side delegate into a real
            // Action<float> the host method can invoke.
            System.Action<System.Single> act = (System.Action<System.Single>)typeof(System.Action<System.Single>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            System.Int32 insert_time_ms = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            VFXMissile instance_of_this_method = (VFXMissile)typeof(VFXMissile).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.SetInsertFunc(insert_time_ms, act);

            return __ret;
        }


    }
}
