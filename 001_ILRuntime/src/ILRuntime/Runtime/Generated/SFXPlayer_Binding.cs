/*
 * Routes interpreted calls to the instance method SFXPlayer.Play(string, bool) straight to native
 * code instead of through reflection. Register looks up that exact overload and hands Play_0 to
 * the AppDomain. Play_0 reads both arguments and the instance off the interpreter stack, calls
 * Play, and writes its bool back as an integer.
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
    /// 音效控制类绑定
    /// </summary>
    internal unsafe class SFXPlayer_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(SFXPlayer);
            args = new Type[] { typeof(string), typeof(bool) };
            // The argument types select the (string, bool) overload, and the redirection is bound
            // to that MethodBase only.
            method = type.GetMethod("Play", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Play_0);
        }

        private static StackObject* Play_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // An instance method with two parameters uses three slots: this at esp-3, filePath at
            // esp-2 and playDirectly at esp-1. The result is written back into the lowest of them.
            StackObject* ret = ILIntepreter.Minus(__esp, 3);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // Booleans travel as integers, so only a stored 1 reads as true.
            bool playDirectly = ptr->Value == 1;

            ptr = ILIntepreter.Minus(__esp, 2);
            string filePath = (string)ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 3);
            SFXPlayer instance = (SFXPlayer)ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(typeof(SFXPlayer), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);

            bool result = instance.Play(filePath, playDirectly);

            ret->ObjectType = ObjectTypes.Integer;
            ret->Value = result ? 1 : 0;
            // Returning ret + 1 leaves exactly one slot, the result as 1 or 0, above the caller's
            // part of the stack.
            return ret + 1;
        }
    }
}
