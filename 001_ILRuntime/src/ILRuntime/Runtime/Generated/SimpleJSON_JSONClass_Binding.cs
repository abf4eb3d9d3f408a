/*
 * Redirects the parameterless JSONClass constructor so interpreted code that creates a
 * SimpleJSON.JSONClass gets a native instance. Ctor_0 takes no arguments and pushes the new object
 * where the call's result belongs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    /// <summary>
    /// 节点类绑定
    /// </summary>
    internal unsafe class SimpleJSON_JSONClass_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(SimpleJSON.JSONClass);
            args = new Type[0];
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }

        private static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            // With zero arguments nothing is taken from the stack, and the result goes at the
            // current top, esp itself.
            StackObject* ret = ILIntepreter.Minus(__esp, 0);

            SimpleJSON.JSONClass result = new SimpleJSON.JSONClass();
            // The returned pointer, one past the new object, is the stack top the interpreter
            // continues from.
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }
    }
}
