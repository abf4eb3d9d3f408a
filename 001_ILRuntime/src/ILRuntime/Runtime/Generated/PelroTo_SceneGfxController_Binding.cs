/*
 * Lets interpreted script code call two SceneGfxController methods through direct stack handlers
 * instead of reflection. Register looks up each method by name and exact parameter list and maps
 * it to its handler. At call time a handler reads the bool argument and the target instance from
 * the interpreter's evaluation stack, frees the instance slot, invokes the method and returns the
 * new stack top.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    unsafe class PelroTo_SceneGfxController_Binding
    {
        /// <summary>
        /// Must run on the AppDomain before script code calls these methods; the flag set lets
        /// GetMethod find public or non-public, static or instance methods, and the single-bool
        /// argument array selects the exact overload.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::PelroTo.SceneGfxController);
            args = new Type[]{typeof(System.Boolean)};
            method = type.GetMethod("EnableGrayScreen", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, EnableGrayScreen_0);
            args = new Type[]{typeof(System.Boolean)};
            method = type.GetMethod("EnableBloodEffect", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, EnableBloodEffect_1);
        }


        static StackObject* EnableGrayScreen_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Arguments sit above the instance on the stack, so with one parameter plus this the
            // caller's frame starts two slots below the top; returning this pointer pops both and,
            // since the method is void, pushes nothing.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // A bool travels as an integer slot and only the value 1 counts as true.
            System.Boolean @enable = ptr_of_this_method->Value == 1;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.SceneGfxController instance_of_this_method = (global::PelroTo.SceneGfxController)typeof(global::PelroTo.SceneGfxController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.EnableGrayScreen(@enable);

            return __ret;
        }

        /// <summary>
        /// Same stack layout and steps as EnableGrayScreen_0; only the invoked method differs.
        /// </summary>
        static StackObject* EnableBloodEffect_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Boolean @enable = ptr_of_this_method->Value == 1;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.SceneGfxController instance_of_this_method = (global::PelroTo.SceneGfxController)typeof(global::PelroTo.SceneGfxController).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.EnableBloodEffect(@enable);

            return __ret;
        }



    }
}
