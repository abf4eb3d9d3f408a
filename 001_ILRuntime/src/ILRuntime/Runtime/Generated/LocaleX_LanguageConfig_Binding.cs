/*
 * Lets interpreted scripts call the static LanguageConfig.GetSupportDefaultLan through a native
 * redirection instead of reflection. Register finds the overload that takes a DistributionRegion
 * and maps it to GetSupportDefaultLan_0, which reads the region from the interpreter stack, calls
 * the real method and pushes its result back.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.Runtime;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using LocaleX;

namespace ILRuntime.Runtime.Generated
{
    unsafe class LocaleX_LanguageConfig_Binding
    {

        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly skips inherited members, and the exact argument-type array picks just
            // the overload whose single parameter is DistributionRegion.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(LocaleX.LanguageConfig);
            args = new Type[]{typeof(LocaleX.DistributionRegion)};
            method = type.GetMethod("GetSupportDefaultLan", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetSupportDefaultLan_0);
        }


        static StackObject* GetSupportDefaultLan_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // With one argument, esp minus one is that argument's slot, so the return value reuses
            // it.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // CheckCLRTypes converts the stack value into the enum type.
            LocaleX.DistributionRegion @region = (LocaleX.DistributionRegion)typeof(LocaleX.DistributionRegion).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            // The argument slot is freed before the result is pushed into it.
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = LocaleX.LanguageConfig.GetSupportDefaultLan(@region);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
