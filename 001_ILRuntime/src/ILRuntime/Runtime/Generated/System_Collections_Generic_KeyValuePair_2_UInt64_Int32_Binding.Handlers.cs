// The handlers that System_Collections_Generic_KeyValuePair_2_UInt64_Int32_Binding.Register names and System_Collections_Generic_KeyValuePair_2_UInt64_Int32_Binding.cs does not hold,
// written as the binding generator writes its handlers.
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class System_Collections_Generic_KeyValuePair_2_UInt64_Int32_Binding
    {
        /// <summary>
        /// Key getter for KeyValuePair&lt;ulong, int&gt;. The key is still a ulong and is pushed as
        /// a Long, while the int value of the pair is not touched.
        /// </summary>
        static StackObject* get_Key_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The single receiver slot is reused for the result, so __ret and the receiver share
            // an address.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // A receiver passed by reference is resolved to its target slot so that the struct can
            // be read.
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            global::System.Collections.Generic.KeyValuePair<global::System.UInt64, global::System.Int32> instance_of_this_method = (global::System.Collections.Generic.KeyValuePair<global::System.UInt64, global::System.Int32>)typeof(global::System.Collections.Generic.KeyValuePair<global::System.UInt64, global::System.Int32>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);

            var result_of_this_method = instance_of_this_method.Key;

            // The unresolved slot is examined again to find where the receiver lives, so that the
            // pair is copied back to that location.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.StackObjectReference:
                    {
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        object ___obj = instance_of_this_method;
                        // Destinations at or above Object hold a __mStack index in Value. Below
                        // that, the slot stores the primitive form, filled by UnboxObject.
                        if (___dst->ObjectType >= ObjectTypes.Object)
                        {
                            if (___obj is CrossBindingAdaptorType)
                                ___obj = ((CrossBindingAdaptorType)___obj).ILInstance;
                            __mStack[___dst->Value] = ___obj;
                        }
                        else
                        {
                            ILIntepreter.UnboxObject(___dst, ___obj, __mStack, __domain);
                        }
                    }
                    break;
                // The owning object is taken from __mStack[Value], and the field is chosen by
                // ValueLow. Script objects and host objects use separate setters.
                case ObjectTypes.FieldReference:
                    {
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = instance_of_this_method;
                        }
                        else
                        {
                            var ___type = __domain.GetType(___obj.GetType()) as CLRType;
                            ___type.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, instance_of_this_method);
                        }
                    }
                    break;
                // Value holds a type id, resolved through the AppDomain.
                case ObjectTypes.StaticFieldReference:
                    {
                        var ___type = __domain.GetType(ptr_of_this_method->Value);
                        if(___type is ILType)
                        {
                            ((ILType)___type).StaticInstance[ptr_of_this_method->ValueLow] = instance_of_this_method;
                        }
                        else
                        {
                            ((CLRType)___type).SetStaticFieldValue(ptr_of_this_method->ValueLow, instance_of_this_method);
                        }
                    }
                    break;
                // The element at index ValueLow of the array at __mStack[Value] is overwritten
                // with the copy.
                case ObjectTypes.ArrayReference:
                    {
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as global::System.Collections.Generic.KeyValuePair<global::System.UInt64, global::System.Int32>[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = instance_of_this_method;
                    }
                    break;
            }
            // The receiver's slot is freed before it is overwritten with the Long.
            __intp.Free(ptr_of_this_method);

            // The 64-bit store at Value carries the full key. A key of 4294967296 (2^32) would be
            // lost if only the int-sized Value were written.
            __ret->ObjectType = ObjectTypes.Long;
            *(ulong*)&__ret->Value = result_of_this_method;
            // The returned pointer is one past the key, which makes the key the top of the stack.
            return __ret + 1;
        }
    }
}
