/*
 * Lets interpreted code read Value from KeyValuePair<int, List<SceneElement.CollectionData>>
 * through a static stub, and registers a factory for the pair's default value. Register resolves
 * the getter once by reflection and binds it to get_Value_0. The stub unboxes a copy of the
 * receiver from the evaluation stack and reads the list reference. It stores the copy back through
 * WriteBackInstance, then puts the reference into the receiver's slot through the managed object
 * list. Key, constructors and arrays get no redirection or factory here.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class System_Collections_Generic_KeyValuePair_2_Int32_List_1_CollectionData_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // These flags match members declared on this closed struct regardless of visibility or
            // static-ness.
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Collections.Generic.KeyValuePair<System.Int32, System.Collections.Generic.List<SceneElement.CollectionData>>);

            // Only the parameterless Value getter is redirected.
            args = new Type[]{};
            method = type.GetMethod("get_Value", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Value_0);

            // Default factory: Key is 0 and Value is a null list.
            app.RegisterCLRCreateDefaultInstance(type, () => default(System.Collections.Generic.KeyValuePair<System.Int32, System.Collections.Generic.List<SceneElement.CollectionData>>));


        }
        /// <summary>
        /// Writes the stub's local copy of the struct back to where the receiver slot points. Value
        /// indexes the owner in __mStack, or holds a type id for statics, and ValueLow indexes the
        /// field or array element. Any other ObjectTypes leave storage unchanged.
        /// </summary>
        private static unsafe void WriteBackInstance(ILRuntime.Runtime.Enviorment.AppDomain __domain, ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method, IList<object> __mStack, ref System.Collections.Generic.KeyValuePair<System.Int32, System.Collections.Generic.List<SceneElement.CollectionData>> instance_of_this_method)
        {
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            switch(ptr_of_this_method->ObjectType)
            {
                case ILRuntime.Runtime.Stack.ObjectTypes.Object:
                    {
                        __mStack[ptr_of_this_method->Value] = instance_of_this_method;
                    }
                    break;
                // Instance field: an interpreted owner uses its field indexer, and a CLR owner
                // uses CLRType.SetFieldValue, which receives the owner by ref.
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
                // Static field: the domain resolves the type from the id in Value, and ValueLow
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
                // Array element: ValueLow indexes the pair array stored in __mStack at Value.
                case ILRuntime.Runtime.Stack.ObjectTypes.ArrayReference:
                    {
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as System.Collections.Generic.KeyValuePair<System.Int32, System.Collections.Generic.List<SceneElement.CollectionData>>[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = instance_of_this_method;
                    }
                    break;
            }
        }


        /// <summary>
        /// The receiver is the one slot below __esp, and the list reference takes its place, so the
        /// stack height is unchanged.
        /// </summary>
        static StackObject* get_Value_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The receiver may be a reference to the struct's storage; resolving it reaches the
            // slot that describes the actual value.
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            // ToObject boxes the value, CheckCLRTypes with IsValueType adjusts it to this pair
            // type, and the cast unboxes a local copy.
            System.Collections.Generic.KeyValuePair<System.Int32, System.Collections.Generic.List<SceneElement.CollectionData>> instance_of_this_method = (System.Collections.Generic.KeyValuePair<System.Int32, System.Collections.Generic.List<SceneElement.CollectionData>>)typeof(System.Collections.Generic.KeyValuePair<System.Int32, System.Collections.Generic.List<SceneElement.CollectionData>>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            

            var result_of_this_method = instance_of_this_method.Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The copy is written back through the unresolved receiver slot while it still
            // describes the struct's location, which is before Free.
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);

            __intp.Free(ptr_of_this_method);
            // The list is a reference type, so PushObject stores it via __mStack into the freed
            // receiver slot; the list itself is shared with the pair, not copied.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
