/*
 * Gives interpreted code a native path to SimpleJSON.JSON.Parse(string). Parse_0 reads the JSON
 * text from the top slot, frees that slot, parses, and pushes the resulting JSONNode into the slot
 * the text held.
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
    /// JSON解析接口绑定
    /// </summary>
    internal unsafe class SimpleJSON_JSON_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(SimpleJSON.JSON);
            args = new Type[] { typeof(string) };
            method = type.GetMethod("Parse", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Parse_0);
        }

        private static StackObject* Parse_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // Default flags mean the value is converted as a plain string, with no delegate or
            // value-type handling.
            string json = (string)ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);

            // Any exception Parse throws on bad input passes out of this handler uncaught.
            SimpleJSON.JSONNode result = SimpleJSON.JSON.Parse(json);
            // The node is pushed as an object reference, and the pointer one past it is the new
            // stack top.
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }
    }
}
