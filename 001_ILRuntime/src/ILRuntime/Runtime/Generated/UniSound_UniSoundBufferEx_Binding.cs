/*
 * Lets interpreted code call the static UniSoundBufferEx.SetGCEnabled(bool) directly rather than
 * through reflection. Register finds the overload taking exactly one Boolean and binds it to
 * SetGCEnabled_0, which reads that argument off the interpreter stack and calls the CLR method.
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
    unsafe class UniSound_UniSoundBufferEx_Binding
    {
        
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(UniSound.UniSoundBufferEx);
            args = new Type[]{typeof(System.Boolean)};
            method = type.GetMethod("SetGCEnabled", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetGCEnabled_0);

        }

        static StackObject* SetGCEnabled_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The single argument sits in the top slot, esp - 1. The method returns void, so that
            // slot becomes the new top: returning it pops the argument and pushes nothing.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Booleans travel as an integer Value, and only 1 counts as true.
            System.Boolean @will_time_enabled = ptr_of_this_method->Value == 1;

            UniSound.UniSoundBufferEx.SetGCEnabled(@will_time_enabled);
            return __ret;
        }

    }
}
