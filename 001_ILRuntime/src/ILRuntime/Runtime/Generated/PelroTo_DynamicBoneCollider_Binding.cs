/*
 * Lets code run by the ILRuntime interpreter call the static, parameterless
 * PelroTo.DynamicBoneCollider.GetInitFromTableFunc natively: Register finds it by reflection and
 * maps it to GetInitFromTableFunc_0, which the interpreter runs instead of the call.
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
    class PelroTo_DynamicBoneCollider_Binding
    {
        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::PelroTo.DynamicBoneCollider);
            args = new Type[]{};
            method = type.GetMethod("GetInitFromTableFunc", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetInitFromTableFunc_0);


        }


        private static unsafe StackObject* GetInitFromTableFunc_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The call takes no arguments, so subtracting zero pops nothing and the result goes
            // into the slot at the current stack top.
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);


            var result_of_this_method = global::PelroTo.DynamicBoneCollider.GetInitFromTableFunc();

            // PushObject stores the result at __ret and returns the new stack top.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
