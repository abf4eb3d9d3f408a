/*
 * Lets interpreted scripts call Common.RingBuffer's Count getter and Read(byte[], int) through
 * direct handlers that Register attaches to the AppDomain. Each handler reads its arguments from
 * the top of the interpreter stack, where the last argument sits, down to the instance. It frees
 * the object slots it read, calls the real member and writes the int result into the lowest slot
 * it consumed.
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
using TypeFlags = ILRuntime.CLR.Utils.Extensions.TypeFlags;

namespace ILRuntime.Runtime.Generated {
    internal class Common_RingBuffer_Binding {
        public static unsafe void Register(AppDomain app) {
            BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(Common.RingBuffer);

            args = new Type[0];
            // The Type array must match the declared parameters exactly, since GetMethod picks the
            // overload by this signature; an empty array selects the parameterless getter.
            method = type.GetMethod("get_Count", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Count_0);

            args = new Type[] { typeof(byte[]), typeof(int) };
            method = type.GetMethod("Read", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, Read_1);
        }

        private static unsafe StackObject* get_Count_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            // With the instance as the only argument, ret and ptr are the same slot, so the
            // instance reference is overwritten by the count.
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            Common.RingBuffer instance = (Common.RingBuffer)typeof(Common.RingBuffer).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);

            int count = instance.Count;
            ret->ObjectType = ObjectTypes.Integer;
            ret->Value = count;
            // Returning one past the result makes the result the new top of stack.
            return ret + 1;
        }

        private static unsafe StackObject* Read_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            // Three slots are consumed: instance at esp-3, data at esp-2 and len at esp-1; the
            // result lands in the instance slot.
            StackObject* ret = ILIntepreter.Minus(__esp, 3);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // len is a primitive held inline in Value, so it is read directly and its slot is not
            // freed.
            int len = ptr->Value;

            ptr = ILIntepreter.Minus(__esp, 2);
            byte[] data = (byte[])typeof(byte[]).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 3);
            Common.RingBuffer instance = (Common.RingBuffer)typeof(Common.RingBuffer).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);

            int result = instance.Read(data, len);
            ret->ObjectType = ObjectTypes.Integer;
            ret->Value = result;
            return ret + 1;
        }
    }
}
