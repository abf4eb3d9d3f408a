/*
 * Routes interpreted calls on CameraManager to native code. Register maps the CurCamera getter,
 * Initialize, Uninitialize, the two layer methods and ChangeCamera to stub handlers. Each shown
 * stub pops the instance with PopInstance and calls the method. The stub then returns a stack
 * pointer at the instance's old slot, and only the getter pushes a value there.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    internal unsafe partial class CameraManager_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            Type type = typeof(CameraManager);
            // One empty type array serves every parameterless lookup, so only the zero-argument
            // overloads match.
            Type[] noArgs = new Type[0];
            MethodBase method;

            // The CurCamera property is redirected through its compiled getter name,
            // get_CurCamera.
            method = type.GetMethod("get_CurCamera", flag, null, noArgs, null);
            app.RegisterCLRMethodRedirection(method, get_CurCamera_0);

            method = type.GetMethod("Uninitialize", flag, null, noArgs, null);
            app.RegisterCLRMethodRedirection(method, Uninitialize_1);

            method = type.GetMethod("Initialize", flag, null, noArgs, null);
            app.RegisterCLRMethodRedirection(method, Initialize_2);

            method = type.GetMethod("SetCameraLayer", flag, null, noArgs, null);
            app.RegisterCLRMethodRedirection(method, SetCameraLayer_3);

            method = type.GetMethod("ReSetCameraLayer", flag, null, noArgs, null);
            app.RegisterCLRMethodRedirection(method, ReSetCameraLayer_4);

            // Eight types in ChangeCamera's parameter order: field of view, y rotation, three
            // ints, tag, flag and move time.
            Type[] changeArgs = new Type[] { typeof(float), typeof(float), typeof(int), typeof(int), typeof(int), typeof(string), typeof(bool), typeof(float) };
            method = type.GetMethod("ChangeCamera", flag, null, changeArgs, null);
            app.RegisterCLRMethodRedirection(method, ChangeCamera_5);
        }

        /// <summary>
        /// In each parameterless stub the instance is the only stack entry, so it sits one slot
        /// below the top. The slot is freed once the instance has been converted.
        /// </summary>
        private static CameraManager PopInstance(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack)
        {
            StackObject* instancePtr = ILIntepreter.Minus(__esp, 1);
            CameraManager instance = (CameraManager)typeof(CameraManager).CheckCLRTypes(StackObject.ToObject(instancePtr, __intp.AppDomain, __mStack), Extensions.TypeFlags.Default);
            __intp.Free(instancePtr);
            return instance;
        }

        private static StackObject* get_CurCamera_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            // __ret is taken at the instance slot before the pop, so the Camera overwrites the
            // instance on the stack.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            UnityEngine.Camera camera = PopInstance(__intp, __esp, __mStack).CurCamera;
            return ILIntepreter.PushObject(__ret, __mStack, camera, false);
        }

        private static StackObject* Uninitialize_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            PopInstance(__intp, __esp, __mStack).Uninitialize();
            // A void method pushes nothing, so returning __ret leaves the stack with the instance
            // consumed.
            return __ret;
        }

        private static StackObject* Initialize_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            PopInstance(__intp, __esp, __mStack).Initialize();
            return __ret;
        }

        private static StackObject* SetCameraLayer_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            PopInstance(__intp, __esp, __mStack).SetCameraLayer();
            return __ret;
        }

        private static StackObject* ReSetCameraLayer_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            PopInstance(__intp, __esp, __mStack).ReSetCameraLayer();
            return __ret;
        }
    }
}
