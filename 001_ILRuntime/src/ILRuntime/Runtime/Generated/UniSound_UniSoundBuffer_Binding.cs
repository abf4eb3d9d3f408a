/*
 * Redirects interpreted calls to the static UniSoundBuffer.Sweep(bool) onto the CLR method.
 * Register binds only the overload whose sole parameter is Boolean, and Sweep_0 takes that
 * argument from the stack and forwards it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class UniSound_UniSoundBuffer_Binding
    {
        
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(UniSound.UniSoundBuffer);
            args = new Type[]{typeof(System.Boolean)};
            method = type.GetMethod("Sweep", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Sweep_0);

        }

        static StackObject* Sweep_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // With one argument and a void result, the stack ends one slot lower. If esp points
            // past slot n, then n is both the argument and the new top.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Any Value other than 1, for example 0 or 2, becomes false.
            System.Boolean @will_time_enabled = ptr_of_this_method->Value == 1;

            UniSound.UniSoundBuffer.Sweep(@will_time_enabled);
            return __ret;
        }

    }
}
