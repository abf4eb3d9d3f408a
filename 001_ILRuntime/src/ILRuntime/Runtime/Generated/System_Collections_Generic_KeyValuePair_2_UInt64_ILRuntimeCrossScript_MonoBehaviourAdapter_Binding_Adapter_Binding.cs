/*
 * Binds KeyValuePair<ulong, MonoBehaviourAdapter.Adapter> for the interpreter, with only the
 * get_Value getter redirected and a default-instance factory. The handler unboxes the struct
 * argument, reads Value and writes the copy back to its origin through WriteBackInstance. It then
 * frees the argument slot and pushes the result into it. When the Value is a cross-binding
 * adaptor, the interpreted instance inside it is pushed in its place.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    /// <summary>
    /// Unlike the neighbouring bindings, this class is not partial, and only get_Value gets a
    /// handler.
    /// </summary>
    unsafe class System_Collections_Generic_KeyValuePair_2_UInt64_ILRuntimeCrossScript_MonoBehaviourAdapter_Binding_Adapter_Binding
    {
        /// <summary>
        /// Registers against the given AppDomain so that get_Value calls on this struct type run
        /// get_Value_0.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Searching declared public members with an empty parameter list finds the
            // parameterless get_Value method.
            BindingFlags flag = System.Reflection.BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Collections.Generic.KeyValuePair<System.UInt64, global::ILRuntimeCrossScript.MonoBehaviourAdapter.Adapter>);
            args = new Type[]{};
            method = type.GetMethod("get_Value", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Value_0);

            // Supplies default(KeyValuePair): Key 0 and a null Adapter.
            app.RegisterCLRCreateDefaultInstance(type, () => new System.Collections.Generic.KeyValuePair<System.UInt64, global::ILRuntimeCrossScript.MonoBehaviourAdapter.Adapter>());
        }

        /// <summary>
        /// Copies the struct back to the place the this argument was read from. The getter operated
        /// on an unboxed copy, and this keeps the stored value matched to it.
        /// </summary>
        static void WriteBackInstance(ILRuntime.Runtime.Enviorment.AppDomain __domain, ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method, IList<object> __mStack, ref System.Collections.Generic.KeyValuePair<System.UInt64, global::ILRuntimeCrossScript.MonoBehaviourAdapter.Adapter> instance_of_this_method)
        {
            // Follows reference slots so the switch sees the storage kind of the target.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            switch(ptr_of_this_method->ObjectType)
            {
                // Direct box in the managed stack at index Value; the entry is replaced.
                case ILRuntime.Runtime.Stack.ObjectTypes.Object:
                    {
                        __mStack[ptr_of_this_method->Value] = instance_of_this_method;
                    }
                    break;
                // The field's owner is __mStack[Value] and ValueLow is the field index. An
                // interpreted owner is written through its indexer, a CLR owner through its
                // CLRType with the owner by ref.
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
                // The slot stores a type id in Value. Interpreted types keep statics in
                // StaticInstance, and CLR types use SetStaticFieldValue.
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
                // Element ValueLow of the array held at managed-stack index Value is overwritten.
                case ILRuntime.Runtime.Stack.ObjectTypes.ArrayReference:
                    {
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as System.Collections.Generic.KeyValuePair<System.UInt64, global::ILRuntimeCrossScript.MonoBehaviourAdapter.Adapter>[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = instance_of_this_method;
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles get_Value. The sole argument, the struct, is at Minus(__esp, 1), and the result
        /// is returned through that same position.
        /// </summary>
        static StackObject* get_Value_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // __ret is where the result will be pushed, overwriting the consumed this argument.
            StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            StackObject* ptr_of_this_method;

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            // The boxed struct from ToObject is passed through CheckCLRTypes with IsValueType,
            // then cast to the KeyValuePair type.
            System.Collections.Generic.KeyValuePair<System.UInt64, global::ILRuntimeCrossScript.MonoBehaviourAdapter.Adapter> instance_of_this_method = (System.Collections.Generic.KeyValuePair<System.UInt64, global::ILRuntimeCrossScript.MonoBehaviourAdapter.Adapter>)typeof(System.Collections.Generic.KeyValuePair<System.UInt64, global::ILRuntimeCrossScript.MonoBehaviourAdapter.Adapter>).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);

            var result_of_this_method = instance_of_this_method.Value;

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            // Recomputes the unresolved pointer from __esp, because ptr_of_this_method was
            // replaced by the resolved target above.
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);


            // Frees the argument slot, which shares its position with __ret.
            __intp.Free(ptr_of_this_method);

            object obj_result_of_this_method = result_of_this_method;
            // A CrossBindingAdaptorType result stands for an object defined in script code.
            if (obj_result_of_this_method is ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)
            {    
                // The wrapped ILInstance is pushed instead of the adaptor. A null Value skips this
                // branch and is pushed as null below.
                return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, ((ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)obj_result_of_this_method).ILInstance);
            }
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
