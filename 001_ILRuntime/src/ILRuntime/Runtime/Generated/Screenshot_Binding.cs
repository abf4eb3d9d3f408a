/*
 * Lets interpreted code call the static Screenshot.Capture(Rect, string, Action<string,
 * Texture2D>) through a direct redirection. Capture_0 takes the callback, path and rectangle from
 * the interpreter stack in reverse order, converts each to its CLR type, then invokes Capture.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using UnityEngine;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;
using TypeFlags = ILRuntime.CLR.Utils.Extensions.TypeFlags;

namespace ILRuntime.Runtime.Generated
{
    /// <summary>
    /// 截图接口绑定
    /// </summary>
    internal unsafe class Screenshot_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(Screenshot);
            args = new Type[] { typeof(Rect), typeof(string), typeof(Action<string, Texture2D>) };
            method = type.GetMethod("Capture", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Capture_0);
        }

        private static StackObject* Capture_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // The three static parameters occupy esp-3 to esp-1. Because Capture returns nothing,
            // this address becomes the new stack top.
            StackObject* ret = ILIntepreter.Minus(__esp, 3);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // IsDelegate tells CheckCLRTypes to treat the value as a delegate and produce an
            // Action the native method can invoke.
            Action<string, Texture2D> action = (Action<string, Texture2D>)ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(typeof(Action<string, Texture2D>), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsDelegate);
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 2);
            string path = (string)ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 3);
            // Rect is a value type, so the IsValueType flag is passed for its conversion.
            Rect rect = (Rect)ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(typeof(Rect), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
            __intp.Free(ptr);

            Screenshot.Capture(rect, path, action);
            // Returning ret rather than ret + 1 pushes no result, which matches the void return.
            return ret;
        }
    }
}
