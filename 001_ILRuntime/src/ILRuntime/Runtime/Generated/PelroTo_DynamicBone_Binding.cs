/*
 * Gives interpreted code a direct path to the static, argument-free
 * PelroTo.DynamicBone.GetInitFromTableFunc: Register looks the method up and registers
 * GetInitFromTableFunc_0 as its redirection, which calls it and pushes the returned value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    class PelroTo_DynamicBone_Binding
    {
        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::PelroTo.DynamicBone);
            args = new Type[]{};
            // The empty args array selects the overload with no parameters, and DeclaredOnly
            // leaves out inherited methods.
            method = type.GetMethod("GetInitFromTableFunc", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetInitFromTableFunc_0);


        }


        private static unsafe StackObject* GetInitFromTableFunc_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // With no arguments to pop, the return slot is the current stack top.
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);


            var result_of_this_method = global::PelroTo.DynamicBone.GetInitFromTableFunc();

            // The pointer returned here tells the interpreter where the stack now ends.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
