/*
 * Lets interpreted scripts construct MonsterActorModel from an int without reflection. Register
 * redirects that single constructor to Ctor_0, which reads the int straight from the stack top and
 * pushes the new object back.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Utils;
namespace ILRuntime.Runtime.Generated
{
    unsafe class PelnoTra_MonsterActorModel_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            MethodBase method;
            Type[] args;
            Type type = typeof(PelnoTra.MonsterActorModel);
            // Matches only the constructor that takes a single Int32.
            args = new Type[]{typeof(System.Int32)};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }

        static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The new object overwrites the argument's slot, so the stack depth is unchanged: one
            // int goes in and one object comes out.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // An int is stored inline in the slot's Value, so it is read directly, with no
            // ToObject call and no Free.
            System.Int32 monsterID = (int)ptr_of_this_method->Value;

            var result_of_this_method = new PelnoTra.MonsterActorModel(monsterID);
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
