/*
 * Lets interpreted code read Key and Value from, construct, and make defaults and arrays of
 * KeyValuePair<int, ILTypeInstance> by calling static stubs. Register looks each member up once by
 * reflection and hands the AppDomain a stub for it. The interpreter calls a stub with its
 * evaluation stack pointer and a managed object list; stack slots refer to objects in that list by
 * index. Each stub reads its arguments from the slots below __esp and unboxes a local copy of the
 * struct. It stores that copy back through WriteBackInstance and leaves its result where the
 * consumed arguments were.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class System_Collections_Generic_KeyValuePair_2_Int32_ILTypeInstance_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly with both Public and NonPublic and both Static and Instance lets the
            // lookups below find the getters and constructor declared on this closed generic
            // struct; reflection returns null when nothing matches.
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Collections.Generic.KeyValuePair<System.Int32, ILRuntime.Runtime.Intepreter.ILTypeInstance>);

            // An empty Type array selects the parameterless overload, which is the only form a
            // property getter has.
            args = new Type[]{};
            method = type.GetMethod("get_Value", flag, null, args, null);
            // From here on, an interpreted call to this getter is dispatched to get_Value_0.
            app.RegisterCLRMethodRedirection(method, get_Value_0);
            args = new Type[]{};
            method = type.GetMethod("get_Key", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Key_1);

            // Factory for a zeroed pair: Key is 0 and Value is null.
            app.RegisterCLRCreateDefaultInstance(type, () => default(System.Collections.Generic.KeyValuePair<System.Int32, ILRuntime.Runtime.Intepreter.ILTypeInstance>));
            // Array factory where s is the requested length; for example, s = 4 yields an array of
            // four default pairs.
            app.RegisterCLRCreateArrayInstance(type, s => new System.Collections.Generic.KeyValuePair<System.Int32, ILRuntime.Runtime.Intepreter.ILTypeInstance>[s]);

            // The constructor is matched on its exact (int, ILTypeInstance) parameter list.
            args = new Type[]{typeof(System.Int32), typeof(ILRuntime.Runtime.Intepreter.ILTypeInstance)};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);

        }
        /// <summary>
        /// Stubs work on an unboxed copy of the struct, so this stores that copy back into whatever
        /// location the receiver slot designates. After references are resolved, Value indexes the
        /// owner in __mStack, or holds a type id for statics, and ValueLow indexes the field or the
        /// array element. A receiver of any other ObjectTypes is left unchanged.
        /// </summary>
        private static unsafe void WriteBackInstance(ILRuntime.Runtime.Enviorment.AppDomain __domain, ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method, IList<object> __mStack, ref System.Collections.Generic.KeyValuePair<System.Int32, ILRuntime.Runtime.Intepreter.ILTypeInstance> instance_of_this_method)
        {
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            switch(ptr_of_this_method->ObjectType)
            {
                case ILRuntime.Runtime.Stack.ObjectTypes.Object:
                    {
                        __mStack[ptr_of_this_method->Value] = instance_of_this_method;
                    }
                    break;
                // Instance field of an owner object: an interpreted owner takes the value through
                // its field indexer, and a CLR owner through its CLRType setter, which receives
                // the owner by ref.
                case ILRuntime.Runtime.Stack.ObjectTypes.FieldReference:
                    {
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILRuntime.Runtime.Intepreter.ILTypeInstance)
                        {
                            ((ILRuntime.Runtime.Intepreter.ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = instance_of_this_method;
                        }
                        else
                        {
                            var t = __domain.GetType(___obj.GetType()) as ILRuntime.CLR.TypeSystem.CLRType;
                            t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, instance_of_this_method);
                        }
                    }
                    break;
                // Static field: the domain resolves Value as a type id, and ValueLow is the static
                // field index in either an interpreted or a CLR type.
                case ILRuntime.Runtime.Stack.ObjectTypes.StaticFieldReference:
                    {
                        var t = __domain.GetType(ptr_of_this_method->Value);
                        if(t is ILRuntime.CLR.TypeSystem.ILType)
                        {
                            ((ILRuntime.CLR.TypeSystem.ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = instance_of_this_method;
                        }
                        else
                        {
                            ((ILRuntime.CLR.TypeSystem.CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, instance_of_this_method);
                        }
                    }
                    break;
                // Array element: ValueLow is the index within the pair array held in __mStack.
                case ILRuntime.Runtime.Stack.ObjectTypes.ArrayReference:
                    {
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as System.Collections.Generic.KeyValuePair<System.Int32, ILRuntime.Runtime.Intepreter.ILTypeInstance>[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = instance_of_this_method;
                    }
                    break;
            }
        }


        /// <summary>
        /// The receiver occupies the one slot below __esp, and the result replaces it, so the stack
        /// height is unchanged after the call.
        /// </summary>
        static StackObject* get_Value_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The receiver slot may hold a reference to where the struct lives; resolving it
            // reaches the slot that describes the value itself.
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            // ToObject boxes the value the slot describes, CheckCLRTypes with IsValueType adjusts
            // it to this struct type, and the cast unboxes a local copy.
            System.Collections.Generic.KeyValuePair<System.Int32, ILRuntime.Runtime.Intepreter.ILTypeInstance> instance_of_this_method = (System.Collections.Generic.KeyValuePair<System.Int32, ILRuntime.Runtime.Intepreter.ILTypeInstance>)typeof(System.Collections.Generic.KeyValuePair<System.Int32, ILRuntime.Runtime.Intepreter.ILTypeInstance>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            

            var result_of_this_method = instance_of_this_method.Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The copy is written back while the receiver slot still describes where the struct
            // lives, which is before that slot is freed.
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);

            __intp.Free(ptr_of_this_method);
            // Value is an object reference, so PushObject stores it via __mStack into the slot the
            // receiver occupied.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Uses the same layout as get_Value_0, but the int key is stored inline in the slot
        /// instead of going through __mStack.
        /// </summary>
        static StackObject* get_Key_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            System.Collections.Generic.KeyValuePair<System.Int32, ILRuntime.Runtime.Intepreter.ILTypeInstance> instance_of_this_method = (System.Collections.Generic.KeyValuePair<System.Int32, ILRuntime.Runtime.Intepreter.ILTypeInstance>)typeof(System.Collections.Generic.KeyValuePair<System.Int32, ILRuntime.Runtime.Intepreter.ILTypeInstance>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            

            var result_of_this_method = instance_of_this_method.Key;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);

            __intp.Free(ptr_of_this_method);

            // For example, a key of 7 leaves a slot typed Integer with Value 7, and returning
            // __ret + 1 puts the stack top back where __esp was.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// The key is at __esp - 2 and the value at __esp - 1, and __ret starts at the key slot,
        /// which is the lowest argument.
        /// </summary>
        static StackObject* Ctor_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The ILTypeInstance argument is an object read through ToObject, and its slot is
            // freed; the int key is read straight from its slot's Value field.
            ILRuntime.Runtime.Intepreter.ILTypeInstance @value = (ILRuntime.Runtime.Intepreter.ILTypeInstance)typeof(ILRuntime.Runtime.Intepreter.ILTypeInstance).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            System.Int32 @key = ptr_of_this_method->Value;

            var result_of_this_method = new System.Collections.Generic.KeyValuePair<System.Int32, ILRuntime.Runtime.Intepreter.ILTypeInstance>(@key, @value);

            // When this is not a newobj, the slot below the two arguments designates existing
            // storage for the pair. The new pair is written there, and returning that lower slot
            // consumes all three slots.
            if (!isNewObj)
            {
                __ret--;
                WriteBackInstance(__domain, __ret, __mStack, ref result_of_this_method);
                
                return __ret;
            }

            // For newobj, the new pair replaces the two arguments, starting at the key slot.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
