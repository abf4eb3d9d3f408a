/*
 * Binds the KeyValuePair<ulong, GameObject> struct for the interpreter. Register routes the
 * struct's get_Key and get_Value getters to static handlers and adds a factory for default
 * instances. get_Value_1 takes the struct copy that is the call's only argument, reads its Value
 * and writes the copy back through WriteBackInstance to where it was loaded from. It then frees
 * the argument slot and pushes the result into that same slot.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class System_Collections_Generic_KeyValuePair_2_UInt64_GameObject_Binding
    {
        /// <summary>
        /// Has to run on the AppDomain before interpreted code calls these getters, so that calls
        /// resolved to them reach the static handlers below.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits the lookup to members that KeyValuePair itself declares. The
            // empty args array picks the parameterless overload, which is the shape of a property
            // getter.
            BindingFlags flag = System.Reflection.BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Collections.Generic.KeyValuePair<System.UInt64, UnityEngine.GameObject>);
            args = new Type[]{};
            method = type.GetMethod("get_Key", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Key_0);

            args = new Type[]{};
            method = type.GetMethod("get_Value", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Value_1);

            // The factory returns default(KeyValuePair), with Key 0 and Value null, whenever the
            // runtime needs a fresh instance of this struct.
            app.RegisterCLRCreateDefaultInstance(type, () => new System.Collections.Generic.KeyValuePair<System.UInt64, UnityEngine.GameObject>());
        }

        /// <summary>
        /// A KeyValuePair taken off the stack is a copy, so this stores the copy back into the
        /// storage the this argument came from. Location kinds not matched by the switch are left
        /// untouched.
        /// </summary>
        static void WriteBackInstance(ILRuntime.Runtime.Enviorment.AppDomain __domain, ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method, IList<object> __mStack, ref System.Collections.Generic.KeyValuePair<System.UInt64, UnityEngine.GameObject> instance_of_this_method)
        {
            // Follows a reference slot to its target, so that ObjectType names the real storage
            // kind.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            switch(ptr_of_this_method->ObjectType)
            {
                // The boxed struct sits directly in the managed stack and Value is its index, so
                // that entry is replaced.
                case ILRuntime.Runtime.Stack.ObjectTypes.Object:
                    {
                        __mStack[ptr_of_this_method->Value] = instance_of_this_method;
                    }
                    break;
                // Value indexes the owner object and ValueLow the field. Interpreted owners take
                // the field by index, while CLR owners go through their CLRType, with the owner
                // passed by ref so the setter can replace it.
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
                // Here Value is a type id rather than a stack index. The struct goes into the
                // interpreted type's static-field storage or through the CLR type's static setter.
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
                // Value indexes the array object in the managed stack and ValueLow is the element
                // index.
                case ILRuntime.Runtime.Stack.ObjectTypes.ArrayReference:
                    {
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as System.Collections.Generic.KeyValuePair<System.UInt64, UnityEngine.GameObject>[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = instance_of_this_method;
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles get_Value. __esp points just past the arguments, so Minus(__esp, 1) is the
        /// single this argument, and __ret reuses that slot for the result.
        /// </summary>
        static StackObject* get_Value_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            StackObject* ptr_of_this_method;

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            // ToObject yields the boxed struct from the resolved slot, and CheckCLRTypes with
            // IsValueType converts it to this KeyValuePair type before the unboxing cast.
            System.Collections.Generic.KeyValuePair<System.UInt64, UnityEngine.GameObject> instance_of_this_method = (System.Collections.Generic.KeyValuePair<System.UInt64, UnityEngine.GameObject>)typeof(System.Collections.Generic.KeyValuePair<System.UInt64, UnityEngine.GameObject>).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);

            var result_of_this_method = instance_of_this_method.Value;

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            // The pointer is taken again from __esp because the previous one was overwritten by
            // the resolved target, and WriteBackInstance does its own resolving. For this
            // read-only getter the copy written back equals the one read.
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);


            // Frees the this slot before the result is pushed, since __ret points at that same
            // slot.
            __intp.Free(ptr_of_this_method);

            // Pushes the GameObject, which may be null, as an object reference. The returned
            // pointer is the new stack top.
            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
