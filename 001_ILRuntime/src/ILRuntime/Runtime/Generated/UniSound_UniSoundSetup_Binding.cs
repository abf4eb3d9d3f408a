/*
 * Makes three static members of UniSound.UniSoundSetup callable from interpreted code through CLR
 * method redirection: Ensure(), Close() and the system property getter. Register resolves each by
 * name with an empty parameter list, so only parameterless overloads bind. The property is found
 * through its accessor name, get_system. None of the handlers takes an argument, so each return
 * slot is __esp itself: the two void calls leave the stack unchanged, and get_system_1 pushes one
 * result.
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
    unsafe class UniSound_UniSoundSetup_Binding
    {
        
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(UniSound.UniSoundSetup);
            // An empty Type array matches only the parameterless overload of each name.
            args = new Type[]{};
            method = type.GetMethod("Ensure", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ensure_0);
            args = new Type[]{};
            method = type.GetMethod("get_system", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_system_1);
            args = new Type[]{};
            method = type.GetMethod("Close", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Close_2);

        }


        static StackObject* Ensure_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Minus(__esp, 0) is __esp, because there is no argument or instance to pop before the
            // call.
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);


            UniSound.UniSoundSetup.Ensure();
            return __ret;
        }

        static StackObject* get_system_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);

            // The static property getter runs here, so system is read fresh on every interpreted
            // access.
            var result_of_this_method = UniSound.UniSoundSetup.system;

            object obj_result_of_this_method = result_of_this_method;
            // When the value is an adaptor that wraps a script-defined object, its ILInstance is
            // pushed instead, so interpreted code gets its own instance back rather than the CLR
            // wrapper. Any other value, including null, is pushed as it is.
            if(obj_result_of_this_method is CrossBindingAdaptorType)
            {    
                return ILIntepreter.PushObject(__ret, __mStack, ((CrossBindingAdaptorType)obj_result_of_this_method).ILInstance);
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static StackObject* Close_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Returning __esp unchanged records that Close takes no argument and leaves no result.
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);


            UniSound.UniSoundSetup.Close();
            return __ret;
        }

    }
}
