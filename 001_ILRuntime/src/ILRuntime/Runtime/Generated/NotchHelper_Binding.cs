/*
 * Lets interpreted script code call NotchHelper.FitNotchUIRoot(UIRoot) through a native stub
 * instead of reflection. Register finds the method by its exact signature and maps it to
 * FitNotchUIRoot_0, which reads the single argument off the interpreter stack and invokes the
 * method directly.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class NotchHelper_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            MethodBase method;
            Type[] args;
            Type type = typeof(NotchHelper);
            args = new Type[] { typeof(UIRoot) };
            method = type.GetMethod("FitNotchUIRoot", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, FitNotchUIRoot_0);
        }

        /// <summary>
        /// The one argument sits in the top slot, so __ret and the argument pointer are both esp-1.
        /// Since the call returns nothing, returning __ret drops that slot from the stack without
        /// pushing a result.
        /// </summary>
        static unsafe StackObject* FitNotchUIRoot_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UIRoot uIRoot = (UIRoot)typeof(UIRoot).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            NotchHelper.FitNotchUIRoot(uIRoot);
            return __ret;
        }


    }
}
