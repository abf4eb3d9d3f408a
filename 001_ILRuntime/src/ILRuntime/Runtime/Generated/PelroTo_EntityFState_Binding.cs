/*
 * Routes interpreted calls to EntityFState.IsTransAble(uint) to a stub that calls the CLR method
 * directly. The stub pops the uint code and the instance from the interpreter stack. It writes the
 * boolean answer as Integer 1 or 0 over the instance slot.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using PelroTo;
using UnityEngine;
using ILRuntime.Runtime.Generated;
namespace ILRuntime.Runtime.Generated
{
    internal unsafe class PelroTo_EntityFState_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            System.Type[] args;
            Type type = typeof(PelroTo.EntityFState);
            args = new System.Type[]{typeof(System.UInt32)};
            method = type.GetMethod("IsTransAble", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, IsTransAble_0);

        }


        static StackObject* IsTransAble_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Example: with __esp at slot 6, the instance is at 4 and the code at 5; the result
            // goes into 4 and the new top is 5.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The code is held inline as a number, so its slot is read and not freed.
            System.UInt32 @code = (uint)ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            PelroTo.EntityFState instance_of_this_method = (PelroTo.EntityFState)typeof(PelroTo.EntityFState).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.IsTransAble(@code);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }



    }
}
