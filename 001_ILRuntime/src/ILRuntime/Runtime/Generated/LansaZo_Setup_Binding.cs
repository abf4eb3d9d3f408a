/*
 * Redirects interpreted calls to the two static, parameterless methods LansaZo.Setup.GetVersion
 * and LansaZo.Setup.Initialize onto wrappers that call them directly. Each wrapper computes its
 * return slot from the stack pointer, invokes the method, and returns the resulting stack top.
 * GetVersion's result is pushed as an object, while Initialize pushes nothing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class LansaZo_Setup_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            MethodBase method;
            Type[] args;
            Type type = typeof(LansaZo.Setup);

            // An empty argument array makes GetMethod pick the overload that takes no parameters.
            args = new Type[] { };
            method = type.GetMethod("GetVersion", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetVersion_0);
            args = new Type[] { };
            method = type.GetMethod("Initialize", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Initialize_1);


        }


        static unsafe StackObject* GetVersion_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // With zero arguments, Minus(__esp, 0) is __esp itself, so no argument slots are
            // popped and any result lands at the current top.
            StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 0);

            var result_of_this_method = LansaZo.Setup.GetVersion();

            // PushObject stores the result as an object slot whatever its type and returns the
            // pointer just past it.
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static unsafe StackObject* Initialize_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 0);

            LansaZo.Setup.Initialize();

            // Returning __ret unchanged leaves nothing on the stack, so any return value of
            // Initialize is discarded.
            return __ret;
        }


    }
}
