/*
 * Redirects three JSONData constructors, taking a string, a bool and an int, to native calls.
 * Register looks each one up by its single parameter type and binds it to Ctor_0, Ctor_1 or
 * Ctor_2. Each handler reads its one argument from esp-1, builds the JSONData, and pushes it into
 * that same slot, so the argument is replaced by the new object.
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
    /// 数据节点绑定
    /// </summary>
    internal unsafe class SimpleJSON_JSONData_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(SimpleJSON.JSONData);

            args = new Type[] { typeof(string) };
            method = type.GetConstructor(flag, null, args, null);
            // Each overload gets its own args array, because the lookup chooses the constructor by
            // exact parameter type.
            app.RegisterCLRMethodRedirection(method, Ctor_0);

            args = new Type[] { typeof(bool) };
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_1);

            args = new Type[] { typeof(int) };
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_2);
        }

        private static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // Only the string overload uses CheckCLRTypes and Free, since bool and int values are
            // read inline from the slot.
            string data = (string)ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);

            SimpleJSON.JSONData result = new SimpleJSON.JSONData(data);
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        private static StackObject* Ctor_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // The bool arrives as an integer. 1 gives true and any other value gives false.
            bool data = ptr->Value == 1;

            SimpleJSON.JSONData result = new SimpleJSON.JSONData(data);
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        private static StackObject* Ctor_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // The int is read straight from the slot's Value field, with no conversion.
            int data = ptr->Value;

            SimpleJSON.JSONData result = new SimpleJSON.JSONData(data);
            // As in the other constructors, the new object overwrites the argument slot, and the
            // next slot becomes the top.
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }
    }
}
