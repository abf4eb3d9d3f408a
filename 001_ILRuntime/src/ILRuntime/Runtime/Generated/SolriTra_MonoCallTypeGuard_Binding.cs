/*
 * Lets interpreted code construct MonoCallTypeGuard objects, either with no arguments through a
 * registered default-instance factory or with one MonoCallType argument through a constructor
 * redirection. The redirection supports two call forms. In a normal object creation it pushes the
 * new object onto the stack. When the constructor runs on an existing storage location, it writes
 * the new object back to that location through WriteBackInstance.
 */
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ILRuntime.Runtime.Generated
{
    unsafe class SolriTra_MonoCallTypeGuard_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::SolriTra.MonoCallTypeGuard);
            // The factory lets the runtime create an instance without going through the
            // constructor redirection.
            app.RegisterCLRCreateDefaultInstance(type, () => new global::SolriTra.MonoCallTypeGuard());
            args = new Type[]{typeof(global::CalraBex.MonoCallType)};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);


        }

        /// <summary>
        /// Follows a reference slot to its target and stores the new instance there. The target can
        /// be a stack object, an instance field (interpreted or CLR), a static field, or an array
        /// element. Any other object type matches no case, so nothing is written.
        /// </summary>
        static void WriteBackInstance(ILRuntime.Runtime.Enviorment.AppDomain __domain, StackObject* ptr_of_this_method, IList<object> __mStack, ref global::SolriTra.MonoCallTypeGuard instance_of_this_method)
        {
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            switch(ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.Object:
                    {
                        __mStack[ptr_of_this_method->Value] = instance_of_this_method;
                    }
                    break;
                // Value indexes the owning object in __mStack, and ValueLow is the field index on
                // that object.
                case ObjectTypes.FieldReference:
                    {
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = instance_of_this_method;
                        }
                        else
                        {
                            var t = __domain.GetType(___obj.GetType()) as CLRType;
                            t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, instance_of_this_method);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // For a static field, Value identifies the declaring type, so the domain
                        // can look it up.
                        var t = __domain.GetType(ptr_of_this_method->Value);
                        if(t is ILType)
                        {
                            ((ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = instance_of_this_method;
                        }
                        else
                        {
                            ((CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, instance_of_this_method);
                        }
                    }
                    break;
                 case ObjectTypes.ArrayReference:
                    {
                        // Value indexes the array in __mStack, and ValueLow is the element index.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as global::SolriTra.MonoCallTypeGuard[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = instance_of_this_method;
                    }
                    break;
            }
        }


        static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The enum flags let CheckCLRTypes convert the integer held on the stack into the
            // MonoCallType enum before the cast.
            global::CalraBex.MonoCallType @type = (global::CalraBex.MonoCallType)typeof(global::CalraBex.MonoCallType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = new global::SolriTra.MonoCallTypeGuard(@type);
            // When the constructor is not called as newobj, the target reference lies one slot
            // below the argument. For example, with esp = E, the argument is at E-1 and the
            // reference is at E-2. __ret is moved to E-2, the object is written back, and E-2 is
            // returned, which pops both slots.
            if(!isNewObj)
            {
                __ret--;
                WriteBackInstance(__domain, __ret, __mStack, ref result_of_this_method);
                return __ret;
            }

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
