/*
 * Redirects calls from interpreted code to the static ScriptingDefineSymbols.IsDefined(string) so
 * they run natively. Register binds the one-string overload to IsDefined_0. That handler takes the
 * symbol from the top stack slot and answers with 1 or 0.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;
using TypeFlags = ILRuntime.CLR.Utils.Extensions.TypeFlags;

namespace ILRuntime.Runtime.Generated
{
    /// <summary>
    /// 宏定义查询接口绑定
    /// </summary>
    internal unsafe class ScriptingDefineSymbols_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(ScriptingDefineSymbols);
            args = new Type[] { typeof(string) };
            method = type.GetMethod("IsDefined", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, IsDefined_0);
        }

        private static StackObject* IsDefined_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // With a single static argument, the result goes into the same slot the symbol
            // occupied, at esp-1.
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            string symbol = (string)ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            // The argument slot is freed before the result is written into that same position.
            __intp.Free(ptr);

            bool result = ScriptingDefineSymbols.IsDefined(symbol);

            ret->ObjectType = ObjectTypes.Integer;
            // The bool comes back as integer 1 or 0, and ret + 1 marks one value left on the
            // stack.
            ret->Value = result ? 1 : 0;
            return ret + 1;
        }
    }
}
