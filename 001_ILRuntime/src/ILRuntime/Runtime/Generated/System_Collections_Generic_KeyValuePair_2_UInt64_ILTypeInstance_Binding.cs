/*
 * Binds KeyValuePair<ulong, ILTypeInstance> for the interpreter. Its Value is an object created by
 * script code. Register maps get_Value and get_Key to static handlers and adds a default-instance
 * factory. get_Value_0 unboxes the struct from the this slot, reads Value and writes the copy back
 * through WriteBackInstance. It then frees the slot and pushes the ILTypeInstance into it as is,
 * with no adaptor check.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class System_Collections_Generic_KeyValuePair_2_UInt64_ILTypeInstance_Binding
    {
        /// <summary>
        /// Must be applied to the AppDomain before these getters are called from script code, so
        /// the calls reach the handlers.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly with an empty args array selects the parameterless getter that
            // KeyValuePair declares.
            BindingFlags flag = System.Reflection.BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Collections.Generic.KeyValuePair<System.UInt64, ILRuntime.Runtime.Intepreter.ILTypeInstance>);
            args = new Type[]{};
            method = type.GetMethod("get_Value", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Value_0);

            args = new Type[]{};
            method = type.GetMethod("get_Key", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Key_1);

            // The default pair has Key 0 and a null ILTypeInstance.
            app.RegisterCLRCreateDefaultInstance(type, () => new System.Collections.Generic.KeyValuePair<System.UInt64, ILRuntime.Runtime.Intepreter.ILTypeInstance>());
        }

        /// <summary>
        /// Saves the unboxed copy back to its source: a managed-stack box, an instance field, a
        /// static field or an array element. Other ObjectType values cause no write.
        /// </summary>
        static void WriteBackInstance(ILRuntime.Runtime.Enviorment.AppDomain __domain, ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method, IList<object> __mStack, ref System.Collections.Generic.KeyValuePair<System.UInt64, ILRuntime.Runtime.Intepreter.ILTypeInstance> instance_of_this_method)
        {
            // Resolves references first so ObjectType describes where the struct is really stored.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            switch(ptr_of_this_method->ObjectType)
            {
                // Value is the managed-stack index of the box, and that entry is replaced.
                case ILRuntime.Runtime.Stack.ObjectTypes.Object:
                    {
                        __mStack[ptr_of_this_method->Value] = instance_of_this_method;
                    }
                    break;
                // Value locates the owner and ValueLow the field. ILTypeInstance owners are
                // indexed directly, and CLR owners go through CLRType.SetFieldValue with a by-ref
                // owner.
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
                // For statics, Value holds a type id. ILType writes go to StaticInstance and
                // CLRType writes use SetStaticFieldValue.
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
                // The array is found at managed-stack index Value and ValueLow is the element
                // position.
                case ILRuntime.Runtime.Stack.ObjectTypes.ArrayReference:
                    {
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as System.Collections.Generic.KeyValuePair<System.UInt64, ILRuntime.Runtime.Intepreter.ILTypeInstance>[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = instance_of_this_method;
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles get_Value. The struct argument occupies Minus(__esp, 1), which also serves as
        /// __ret.
        /// </summary>
        static StackObject* get_Value_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            StackObject* ptr_of_this_method;

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            // The object from ToObject is adapted by CheckCLRTypes with IsValueType and then
            // unboxed into the KeyValuePair type.
            System.Collections.Generic.KeyValuePair<System.UInt64, ILRuntime.Runtime.Intepreter.ILTypeInstance> instance_of_this_method = (System.Collections.Generic.KeyValuePair<System.UInt64, ILRuntime.Runtime.Intepreter.ILTypeInstance>)typeof(System.Collections.Generic.KeyValuePair<System.UInt64, ILRuntime.Runtime.Intepreter.ILTypeInstance>).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);

            var result_of_this_method = instance_of_this_method.Value;

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            // Passes the unresolved slot again because the variable was overwritten with the
            // resolved target. WriteBackInstance does its own resolution.
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);


            // Releases the this slot before __ret, the same position, receives the result.
            __intp.Free(ptr_of_this_method);

            // The ILTypeInstance, or null, is pushed directly as an object reference, and the new
            // stack top is returned.
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
