/*
 * Lets interpreted code call four IxberaPlatformTool methods directly instead of through
 * reflection. Register finds each method by its exact parameter types and attaches a handler. Each
 * handler reads its arguments back from esp, where offset 1 is the last parameter and offset n the
 * first. It then frees the reference slots, calls the real method and returns the new stack top:
 * the first argument's slot for a void method, or one past the pushed return value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    internal unsafe class IxberaPlatformTool_Binding
    {
        public static void Register(AppDomain domain)
        {
            BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            Type type = typeof(IxberaPlatformTool);
            Type[] parameters;
            MethodBase method;

            parameters = new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) };
            method = type.GetMethod("LogUpdateEvent", flags, null, parameters, null);
            domain.RegisterCLRMethodRedirection(method, LogUpdateEvent_0);

            parameters = new Type[] { typeof(string) };
            method = type.GetMethod("EncryptSHA1", flags, null, parameters, null);
            domain.RegisterCLRMethodRedirection(method, EncryptSHA1_1);

            parameters = new Type[] { typeof(string), typeof(string), typeof(bool), typeof(Action<string>) };
            method = type.GetMethod("Request", flags, null, parameters, null);
            domain.RegisterCLRMethodRedirection(method, Request_2);

            parameters = new Type[0];
            method = type.GetMethod("GetTimestampsInSeconds", flags, null, parameters, null);
            domain.RegisterCLRMethodRedirection(method, GetTimestampsInSeconds_3);
        }

        /// <summary>
        /// Reads the argument at esp minus offset, converts it to a CLR object checked against
        /// string, then frees the slot so the interpreter can reuse it.
        /// </summary>
        static string PopString(ILIntepreter interpreter, StackObject* esp, int offset, IList<object> managedStack)
        {
            StackObject* slot = ILIntepreter.Minus(esp, offset);
            string value = (string)Extensions.CheckCLRTypes(typeof(string), StackObject.ToObject(slot, interpreter.AppDomain, managedStack), Extensions.TypeFlags.Default);
            interpreter.Free(slot);
            return value;
        }

        static StackObject* LogUpdateEvent_0(ILIntepreter interpreter, StackObject* esp, IList<object> managedStack, CLRMethod clrMethod, bool isNewObj)
        {
            // With eight arguments, esp - 8 is the first argument's slot, and it becomes the new
            // top because nothing is returned.
            StackObject* result = ILIntepreter.Minus(esp, 8);

            // Offsets count back from the top, so offset 1 is arch (the last parameter) and offset
            // 8 is root (the first); the call below puts them back in declaration order.
            string arch     = PopString(interpreter, esp, 1, managedStack);
            string os       = PopString(interpreter, esp, 2, managedStack);
            string device   = PopString(interpreter, esp, 3, managedStack);
            string deviceid = PopString(interpreter, esp, 4, managedStack);
            string channel  = PopString(interpreter, esp, 5, managedStack);
            string version  = PopString(interpreter, esp, 6, managedStack);
            string platform = PopString(interpreter, esp, 7, managedStack);
            string root     = PopString(interpreter, esp, 8, managedStack);

            IxberaPlatformTool.LogUpdateEvent(root, platform, version, channel, deviceid, device, os, arch);
            return result;
        }

        static StackObject* EncryptSHA1_1(ILIntepreter interpreter, StackObject* esp, IList<object> managedStack, CLRMethod clrMethod, bool isNewObj)
        {
            // The slot of the single argument is reused to hold the returned hash.
            StackObject* result = ILIntepreter.Minus(esp, 1);

            string input = PopString(interpreter, esp, 1, managedStack);

            string hash = IxberaPlatformTool.EncryptSHA1(input);
            // PushObject stores the hash string in the result slot through managedStack and
            // returns the pointer to the next slot.
            return ILIntepreter.PushObject(result, managedStack, hash, false);
        }

        static StackObject* Request_2(ILIntepreter interpreter, StackObject* esp, IList<object> managedStack, CLRMethod clrMethod, bool isNewObj)
        {
            StackObject* result = ILIntepreter.Minus(esp, 4);

            StackObject* slot = ILIntepreter.Minus(esp, 1);
            // The callback is the last parameter, so it is at esp - 1; the IsDelegate flag tells
            // CheckCLRTypes the value is a delegate to be converted to Action<string>.
            Action<string> callback = (Action<string>)Extensions.CheckCLRTypes(typeof(Action<string>), StackObject.ToObject(slot, interpreter.AppDomain, managedStack), Extensions.TypeFlags.IsDelegate);
            interpreter.Free(slot);

            slot = ILIntepreter.Minus(esp, 2);
            // A bool is carried as an integer in Value, so only 1 reads as true; this primitive
            // slot holds no reference and is not freed.
            bool isJson = slot->Value == 1;

            string method = PopString(interpreter, esp, 3, managedStack);
            string url    = PopString(interpreter, esp, 4, managedStack);

            IxberaPlatformTool.Request(url, method, isJson, callback);
            return result;
        }

        static StackObject* GetTimestampsInSeconds_3(ILIntepreter interpreter, StackObject* esp, IList<object> managedStack, CLRMethod clrMethod, bool isNewObj)
        {
            // With no arguments, the result goes into the slot at esp itself.
            StackObject* result = ILIntepreter.Minus(esp, 0);

            int timestamp = IxberaPlatformTool.GetTimestampsInSeconds();

            // The int is written inline with an Integer tag, and returning result + 1 leaves it on
            // the stack as the return value.
            result->ObjectType = ObjectTypes.Integer;
            result->Value      = timestamp;
            return result + 1;
        }
    }
}
