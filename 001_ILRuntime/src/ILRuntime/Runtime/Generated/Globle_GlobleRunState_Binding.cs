/*
 * Redirects the interpreter's calls to Globle.GlobleRunState.InitState so that they call the
 * static method directly. Register finds the public parameterless overload and ties it to
 * InitState_0.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    unsafe class Globle_GlobleRunState_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::Globle.GlobleRunState);
            args = new Type[]{};
            method = type.GetMethod("InitState", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, InitState_0);
        }


        static StackObject* InitState_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // InitState takes no arguments, so nothing is popped and the returned pointer equals
            // __esp. Because it returns void, nothing is pushed either.
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);


            global::Globle.GlobleRunState.InitState();
            return __ret;
        }
    }
}
