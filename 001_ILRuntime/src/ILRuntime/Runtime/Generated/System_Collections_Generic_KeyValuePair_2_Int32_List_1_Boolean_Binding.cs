/*
 * Lets interpreted code read Key and Value from KeyValuePair<int, List<bool>> through static
 * stubs, and registers a factory for its default value. Register resolves both getters by
 * reflection and binds them to get_Key_0 and get_Value_1. Each stub unboxes a copy of the receiver
 * from the evaluation stack, reads one member, and stores the copy back through WriteBackInstance.
 * It then replaces the receiver slot with the result: the int key inline, and the list through the
 * managed object list. No array factory or constructor is registered for this pair.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class System_Collections_Generic_KeyValuePair_2_Int32_List_1_Boolean_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // These flags let the lookups find getters declared on this closed struct regardless
            // of visibility.
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Collections.Generic.KeyValuePair<System.Int32, System.Collections.Generic.List<System.Boolean>>);

            // An empty Type array selects each parameterless getter.
            args = new Type[]{};
            method = type.GetMethod("get_Key", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Key_0);
            args = new Type[]{};
            method = type.GetMethod("get_Value", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Value_1);

            // Default factory: Key is 0 and Value is a null list.
            app.RegisterCLRCreateDefaultInstance(type, () => default(System.Collections.Generic.KeyValuePair<System.Int32, System.Collections.Generic.List<System.Boolean>>));


        }
        /// <summary>
        /// Stores the stub's local struct copy back into the location the receiver slot designates.
        /// Value indexes the owner object in __mStack, or holds a type id for statics, and ValueLow
        /// is the field or array index. Receivers of other ObjectTypes are not written.
        /// </summary>
        private static unsafe void WriteBackInstance(ILRuntime.Runtime.Enviorment.AppDomain __domain, ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method, IList<object> __mStack, ref System.Collections.Generic.KeyValuePair<System.Int32, System.Collections.Generic.List<System.Boolean>> instance_of_this_method)
        {
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            switch(ptr_of_this_method->ObjectType)
            {
                case ILRuntime.Runtime.Stack.ObjectTypes.Object:
                    {
                        __mStack[ptr_of_this_method->Value] = instance_of_this_method;
                    }
                    break;
                // Instance field: an interpreted owner takes the value through its field indexer,
                // and a CLR owner through CLRType.SetFieldValue with the owner passed by ref.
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
                // Static field: the type comes from the domain by the id in Value, and ValueLow
                // selects the static field.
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
                // Array element: the pair array lives in __mStack at Value, and ValueLow is the
                // element index.
                case ILRuntime.Runtime.Stack.ObjectTypes.ArrayReference:
                    {
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as System.Collections.Generic.KeyValuePair<System.Int32, System.Collections.Generic.List<System.Boolean>>[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = instance_of_this_method;
                    }
                    break;
            }
        }


        /// <summary>
        /// The receiver is the single slot below __esp, and the int key replaces it in that same
        /// slot.
        /// </summary>
        static StackObject* get_Key_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The receiver may refer to where the struct lives; resolving it reaches the slot
            // holding the value.
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            // ToObject boxes the value, CheckCLRTypes with IsValueType adjusts it, and the cast
            // unboxes a local copy.
            System.Collections.Generic.KeyValuePair<System.Int32, System.Collections.Generic.List<System.Boolean>> instance_of_this_method = (System.Collections.Generic.KeyValuePair<System.Int32, System.Collections.Generic.List<System.Boolean>>)typeof(System.Collections.Generic.KeyValuePair<System.Int32, System.Collections.Generic.List<System.Boolean>>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            

            var result_of_this_method = instance_of_this_method.Key;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The copy is written back through the unresolved receiver slot before that slot is
            // freed.
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);

            __intp.Free(ptr_of_this_method);

            // The key is stored inline; for example, 12 gives an Integer slot with Value 12, and
            // __ret + 1 is the new stack top.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Same layout as get_Key_0, but the result is a reference type and so goes through
        /// __mStack.
        /// </summary>
        static StackObject* get_Value_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            System.Collections.Generic.KeyValuePair<System.Int32, System.Collections.Generic.List<System.Boolean>> instance_of_this_method = (System.Collections.Generic.KeyValuePair<System.Int32, System.Collections.Generic.List<System.Boolean>>)typeof(System.Collections.Generic.KeyValuePair<System.Int32, System.Collections.Generic.List<System.Boolean>>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            

            // Only the reference is read; the list itself is shared, so changes made to it through
            // the result are visible through the pair as well.
            var result_of_this_method = instance_of_this_method.Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);

            __intp.Free(ptr_of_this_method);
            // PushObject stores the list reference via __mStack into the slot the receiver
            // occupied, and a null Value is pushed as null.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
