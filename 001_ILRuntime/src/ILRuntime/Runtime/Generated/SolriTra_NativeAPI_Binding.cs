/*
 * Redirects the parameterless static NativeAPI.Setup so interpreted calls invoke the CLR method
 * directly.
 */
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ILRuntime.Runtime.Generated
{
    unsafe class SolriTra_NativeAPI_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::SolriTra.NativeAPI);
            args = new Type[]{};
            method = type.GetMethod("Setup", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Setup_0);


        }



        /// <summary>
        /// Minus(__esp, 0) leaves the stack unchanged, because a static method with no arguments
        /// and no return value consumes and produces no slots.
        /// </summary>
        static StackObject* Setup_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);


            global::SolriTra.NativeAPI.Setup();

            return __ret;
        }



    }
}
