// The handlers that Common_LuaSerializer_Binding.Register names and Common_LuaSerializer_Binding.cs
// does not hold (the float reads), written as the binding generator writes its handlers.
using System;
using System.Collections.Generic;
using Common;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;
using ClrExtensions = ILRuntime.CLR.Utils.Extensions;
using TypeFlags = ILRuntime.CLR.Utils.Extensions.TypeFlags;
using Table = UniLuax.LuaTinker.Table;

namespace ILRuntime.Runtime.Generated {
    internal partial class Common_LuaSerializer_Binding {
        /// <summary>ReadTableValue&lt;float&gt;(tb, key): the float is written into the first argument's slot.</summary>
        private static unsafe StackObject* ReadTableValue_8(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            // There are two argument slots: the table at __esp - 2 and the key at __esp - 1. The
            // result goes into the table's slot, so ret points there.
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 2);
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // The key string is fetched from the managed stack, and its slot is freed before the
            // table is read.
            string key = (string)ClrExtensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);
            ptr = ILIntepreter.Minus(__esp, 2);
            // The Table is converted with the IsValueType flag. Its slot is freed like the key's
            // once the value has been fetched.
            Table tb = (Table)ClrExtensions.CheckCLRTypes(typeof(Table), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
            __intp.Free(ptr);
            float result = LuaSerializer.ReadTableValue<float>(tb, key);
            // The float result is tagged Float in the table's former slot. Returning ret + 1
            // leaves one value where two arguments were.
            ret->ObjectType = ObjectTypes.Float;
            *(float*)&ret->Value = result;
            return ret + 1;
        }

        /// <summary>ReadTableValue&lt;float&gt;(tb, key, defaultValue): the default sits inline in the last slot.</summary>
        private static unsafe StackObject* ReadTableValue_13(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            // With three arguments the result lands at __esp - 3, the table's slot. For tb, key,
            // 1.5f the slots hold tb at __esp - 3, the key at __esp - 2 and 1.5f at __esp - 1.
            StackObject* ret = ILIntepreter.Minus(__esp, 3);
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // The default float is inline, so it is read straight from the bits and its slot needs
            // no Free.
            float defaultValue = *(float*)&ptr->Value;
            ptr = ILIntepreter.Minus(__esp, 2);
            string key = (string)ClrExtensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);
            // The table is the deepest slot and is read last, after both the default and the key.
            ptr = ILIntepreter.Minus(__esp, 3);
            Table tb = (Table)ClrExtensions.CheckCLRTypes(typeof(Table), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
            __intp.Free(ptr);
            float result = LuaSerializer.ReadTableValue<float>(tb, key, defaultValue);
            ret->ObjectType = ObjectTypes.Float;
            *(float*)&ret->Value = result;
            return ret + 1;
        }
    }
}
