/*
 * Lets interpreted code read Key and Value from KeyValuePair<int, int> through static stubs, and
 * registers a factory for its default value. Register resolves the two getters once by reflection
 * and binds them to get_Key_0 and get_Value_1. Each stub unboxes a copy of the receiver from the
 * evaluation stack and reads one int. It stores the copy back through WriteBackInstance and then
 * overwrites the receiver slot with the int inline, so no result passes through the managed object
 * list. No array factory or constructor is registered for this pair.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class System_Collections_Generic_KeyValuePair_2_Int32_Int32_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Public, NonPublic, Static, Instance and DeclaredOnly together match members declared
            // on the closed struct itself, whatever their visibility.
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Collections.Generic.KeyValuePair<System.Int32, System.Int32>);

            // An empty Type array selects the parameterless getter.
            args = new Type[]{};
            method = type.GetMethod("get_Key", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Key_0);
            args = new Type[]{};
            method = type.GetMethod("get_Value", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Value_1);

            // Default factory: both Key and Value are 0.
            app.RegisterCLRCreateDefaultInstance(type, () => default(System.Collections.Generic.KeyValuePair<System.Int32, System.Int32>));


        }
        /// <summary>
        /// Writes the stub's local copy back into the location the receiver slot designates. Value
        /// indexes the owner in __mStack, or holds a type id for statics, and ValueLow indexes the
        /// field or array element. Any other ObjectTypes are ignored.
        /// </summary>
        private static unsafe void WriteBackInstance(ILRuntime.Runtime.Enviorment.AppDomain __domain, ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method, IList<object> __mStack, ref System.Collections.Generic.KeyValuePair<System.Int32, System.Int32> instance_of_this_method)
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
                // Static field: Value is the type id the domain resolves, and ValueLow is the
                // static field index.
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
                // Array element at index ValueLow of the pair array stored in __mStack.
                case ILRuntime.Runtime.Stack.ObjectTypes.ArrayReference:
                    {
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as System.Collections.Generic.KeyValuePair<System.Int32, System.Int32>[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = instance_of_this_method;
                    }
                    break;
            }
        }


        /// <summary>
        /// One slot is consumed (the receiver at __esp - 1) and one is produced in the same place,
        /// so the stack height stays the same.
        /// </summary>
        static StackObject* get_Key_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The receiver may be a reference to the struct's real location, so it is resolved
            // before the value is read.
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            // ToObject boxes the struct, CheckCLRTypes with IsValueType adjusts it to this type,
            // and the cast unboxes a local copy.
            System.Collections.Generic.KeyValuePair<System.Int32, System.Int32> instance_of_this_method = (System.Collections.Generic.KeyValuePair<System.Int32, System.Int32>)typeof(System.Collections.Generic.KeyValuePair<System.Int32, System.Int32>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            

            var result_of_this_method = instance_of_this_method.Key;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The write-back uses the unresolved receiver slot, because WriteBackInstance resolves
            // it again itself.
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);

            __intp.Free(ptr_of_this_method);

            // The int result is written inline; for example, Key 3 gives a slot of type Integer
            // with Value 3, and __ret + 1 becomes the new stack top.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Mirrors get_Key_0 but reads Value, which is also an int, so the result is written inline
        /// the same way.
        /// </summary>
        static StackObject* get_Value_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            System.Collections.Generic.KeyValuePair<System.Int32, System.Int32> instance_of_this_method = (System.Collections.Generic.KeyValuePair<System.Int32, System.Int32>)typeof(System.Collections.Generic.KeyValuePair<System.Int32, System.Int32>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            

            var result_of_this_method = instance_of_this_method.Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);

            __intp.Free(ptr_of_this_method);

            // The Integer slot type tells the interpreter to read the result from Value rather
            // than from __mStack.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }



    }
}
