/*
 * Lets interpreted code walk the dictionary's enumerator struct. It redirects the Current getter
 * and MoveNext to native handlers and supplies a default instance of the type. Because the
 * enumerator is a value type, each handler resolves the argument slot to where the struct actually
 * lives, unboxes a copy, calls the method on that copy and writes the copy back through
 * WriteBackInstance. Without that write-back, MoveNext would advance only a temporary copy, and
 * the stored enumerator would stay where it was.
 */
namespace ILRuntime.Runtime.Generated
{
    using System.Collections.Generic;
    using System.Reflection;
    using ILRuntime.CLR.Method;
    using ILRuntime.CLR.TypeSystem;
    using ILRuntime.Runtime.Enviorment;
    using ILRuntime.Runtime.Intepreter;
    using ILRuntime.Runtime.Stack;
    using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;
    using CLRUtils = ILRuntime.CLR.Utils.Extensions;
    using CLRTypeFlags = ILRuntime.CLR.Utils.Extensions.TypeFlags;
    using UseableObjDataEntry = System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<SceneElement.UseableObjData>>;
    using UseableObjDataEnumerator = System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<SceneElement.UseableObjData>>.Enumerator;

    internal class System_Collections_Generic_Dictionary_2_Int32_List_1_UseableObjData_Binding_Enumerator_Binding
    {
        public static unsafe void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            System.Type type = typeof(UseableObjDataEnumerator);

            System.Type[] args = new System.Type[0];
            MethodBase method = type.GetMethod("get_Current", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, new CLRRedirectionDelegate(get_Current_0));

            args = new System.Type[0];
            method = type.GetMethod("MoveNext", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, new CLRRedirectionDelegate(MoveNext_1));

            // Registers a factory that returns a boxed default enumerator whenever the interpreter
            // asks for a blank instance of this struct type.
            app.RegisterCLRCreateDefaultInstance(type, () => (object)default(UseableObjDataEnumerator));
        }

        /// <summary>
        /// Stores the updated struct back to the place the this-slot refers to: an object slot on
        /// the managed stack, a field of an interpreted or CLR object, a static field, or an array
        /// element. Value locates the owner and ValueLow selects the field or index.
        /// </summary>
        private static unsafe void WriteBackInstance(AppDomain __domain, StackObject* ptr_of_this_method, IList<object> __mStack, ref UseableObjDataEnumerator instance_of_this_method)
        {
            // The slot may hold a reference to another slot; this follows it to the real storage
            // before its kind is examined.
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.Object:
                    __mStack[ptr_of_this_method->Value] = instance_of_this_method;
                    break;
                case ObjectTypes.FieldReference:
                    {
                        object owner = __mStack[ptr_of_this_method->Value];
                        // Interpreted instances are indexed by field number directly. CLR objects
                        // go through their CLRType, and owner is passed by ref so that a boxed
                        // value-type owner also receives the change.
                        if (owner is ILTypeInstance)
                        {
                            ((ILTypeInstance)owner)[ptr_of_this_method->ValueLow] = instance_of_this_method;
                        }
                        else
                        {
                            CLRType ownerType = __domain.GetType(owner.GetType()) as CLRType;
                            ownerType.SetFieldValue(ptr_of_this_method->ValueLow, ref owner, instance_of_this_method, false);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // For static fields Value holds a type index rather than a managed-stack
                        // index.
                        IType ownerType = __domain.GetType(ptr_of_this_method->Value);
                        if (ownerType is ILType)
                        {
                            ((ILType)ownerType).StaticInstance[ptr_of_this_method->ValueLow] = instance_of_this_method;
                        }
                        else
                        {
                            ((CLRType)ownerType).SetStaticFieldValue(ptr_of_this_method->ValueLow, instance_of_this_method);
                        }
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // The array sits on the managed stack at Value, and ValueLow is the
                        // element index.
                        UseableObjDataEnumerator[] array = __mStack[ptr_of_this_method->Value] as UseableObjDataEnumerator[];
                        array[ptr_of_this_method->ValueLow] = instance_of_this_method;
                    }
                    break;
            }
        }

        private static unsafe StackObject* get_Current_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain __domain = __intp.AppDomain;
            // The result replaces the receiver, the only argument, one slot below the top.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            // IsValueType makes the check treat the object as this struct; the cast unboxes, so
            // the call below acts on a local copy.
            UseableObjDataEnumerator instance_of_this_method = (UseableObjDataEnumerator)CLRUtils.CheckCLRTypes(typeof(UseableObjDataEnumerator), StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLRTypeFlags.IsValueType);

            UseableObjDataEntry result_of_this_method = instance_of_this_method.Current;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Reading Current leaves the enumerator's position unchanged, but the copy is written
            // back here all the same.
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);

            __intp.Free(ptr_of_this_method);
            return ILIntepreter.PushObject(__ret, __mStack, (object)result_of_this_method, false);
        }

        private static unsafe StackObject* MoveNext_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            UseableObjDataEnumerator instance_of_this_method = (UseableObjDataEnumerator)CLRUtils.CheckCLRTypes(typeof(UseableObjDataEnumerator), StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLRTypeFlags.IsValueType);

            // Advances only the local copy; the write-back below makes the new position visible to
            // the next Current or MoveNext call.
            bool result_of_this_method = instance_of_this_method.MoveNext();

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);

            __intp.Free(ptr_of_this_method);
            // The bool is returned as an Integer slot, 1 for true and 0 for false, and the new top
            // is one past it.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }
    }
}
