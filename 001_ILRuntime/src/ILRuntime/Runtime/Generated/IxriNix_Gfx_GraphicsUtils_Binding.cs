/*
 * Exposes the host's parameterless GraphicsUtils.ShowSystemInfo to interpreted code. Register
 * finds the method by name with an empty argument list and redirects calls to ShowSystemInfo_0,
 * which invokes it directly.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class IxriNix_Gfx_GraphicsUtils_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::IxriNix.Gfx.GraphicsUtils);
            args = new Type[]{};
            method = type.GetMethod("ShowSystemInfo", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ShowSystemInfo_0);
        }


        static unsafe StackObject* ShowSystemInfo_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The call has no arguments and no instance to pop, so the return position equals
            // __esp. Because the method returns void, nothing is written and that position is
            // returned unchanged.
            StackObject* __ret = __esp - 0;


            global::IxriNix.Gfx.GraphicsUtils.ShowSystemInfo();
            return __ret;
        }


    }
}
