/*
 * Lets interpreted code call the static FogManager.OpenFog(bool) directly. Register ties it to
 * OpenFog_0, which reads the flag from the top stack slot and invokes the method.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class FogManager_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::FogManager);
            args = new Type[]{typeof(System.Boolean)};
            method = type.GetMethod("OpenFog", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, OpenFog_0);


        }


        static StackObject* OpenFog_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // With one argument, no instance and no result, __ret is the argument's own slot, and
            // returning it pops that argument.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Booleans sit on the stack as an integer Value. Only exactly 1 reads as true; 0 or
            // any other value reads as false.
            System.Boolean @isOpenFog = ptr_of_this_method->Value == 1;

            global::FogManager.OpenFog(@isOpenFog);

            return __ret;
        }



    }
}
