/*
 * Redirects TryGetValue, Add and the parameterless constructor of a dictionary from int to
 * UnityEngine.Material for interpreted code. Add and the constructor read their arguments from the
 * top of the stack downward and write any result into the receiver's slot. TryGetValue takes more
 * work because its out parameter arrives as a reference slot. After the native call, the handler
 * stores the found Material, or null on a miss, wherever that reference points: a stack slot, an
 * object field, a static field or an array element. It then frees all three argument slots and
 * pushes the bool.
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
    using Material = UnityEngine.Material;
    using MaterialMap = System.Collections.Generic.Dictionary<int, UnityEngine.Material>;

    internal class System_Collections_Generic_Dictionary_2_Int32_Material_Binding
    {
        public static unsafe void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            System.Type type = typeof(MaterialMap);

            // MakeByRefType matches the out Material parameter; a plain Material type would match
            // no overload here.
            System.Type[] args = new System.Type[] { typeof(int), typeof(Material).MakeByRefType() };
            MethodBase method = type.GetMethod("TryGetValue", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, new CLRRedirectionDelegate(TryGetValue_0));

            args = new System.Type[] { typeof(int), typeof(Material) };
            method = type.GetMethod("Add", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, new CLRRedirectionDelegate(Add_1));

            args = new System.Type[0];
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, new CLRRedirectionDelegate(Ctor_0));
        }

        private static unsafe StackObject* TryGetValue_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain __domain = __intp.AppDomain;
            // Three entries are consumed: the dictionary, the key and the out reference.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            StackObject* ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // RetriveObject reads the value currently behind the out reference; TryGetValue
            // replaces it, because the method always assigns its out parameter.
            Material value = (Material)CLRUtils.CheckCLRTypes(typeof(Material), __intp.RetriveObject(ptr_of_this_method, __mStack), CLRTypeFlags.Default);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            int key = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            MaterialMap instance_of_this_method = (MaterialMap)CLRUtils.CheckCLRTypes(typeof(MaterialMap), StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLRTypeFlags.Default);

            // On a miss, value becomes null, the default for a class type, and the result is
            // false.
            bool result_of_this_method = instance_of_this_method.TryGetValue(key, out value);

            // Returns to the out argument's slot, which still holds the reference rather than its
            // target.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.StackObjectReference:
                    {
                        // The reference points at another interpreter stack slot; this resolves it
                        // to that slot.
                        StackObject* destination = ILIntepreter.ResolveReference(ptr_of_this_method);
                        object boxed = value;
                        // Slot kinds from Object upward keep their value in the managed stack list
                        // at destination->Value. Lower kinds are primitive slots, which
                        // UnboxObject fills.
                        if (destination->ObjectType >= ObjectTypes.Object)
                        {
                            // An adaptor wrapping an interpreted instance is unwrapped, so the
                            // slot receives the interpreted object itself.
                            if (boxed is CrossBindingAdaptorType)
                            {
                                boxed = ((CrossBindingAdaptorType)boxed).ILInstance;
                            }
                            __mStack[destination->Value] = boxed;
                        }
                        else
                        {
                            ILIntepreter.UnboxObject(destination, boxed, __mStack, __domain);
                        }
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        // Value indexes the owning object on the managed stack, and ValueLow is
                        // the field index.
                        object owner = __mStack[ptr_of_this_method->Value];
                        if (owner is ILTypeInstance)
                        {
                            ((ILTypeInstance)owner)[ptr_of_this_method->ValueLow] = value;
                        }
                        else
                        {
                            CLRType ownerType = __domain.GetType(owner.GetType()) as CLRType;
                            ownerType.SetFieldValue(ptr_of_this_method->ValueLow, ref owner, value, false);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // For static fields Value is a type index, and ValueLow selects the field.
                        IType ownerType = __domain.GetType(ptr_of_this_method->Value);
                        if (ownerType is ILType)
                        {
                            ((ILType)ownerType).StaticInstance[ptr_of_this_method->ValueLow] = value;
                        }
                        else
                        {
                            ((CLRType)ownerType).SetStaticFieldValue(ptr_of_this_method->ValueLow, value);
                        }
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // The array is on the managed stack at Value, and ValueLow is the element
                        // index.
                        Material[] array = __mStack[ptr_of_this_method->Value] as Material[];
                        array[ptr_of_this_method->ValueLow] = value;
                    }
                    break;
            }

            // The argument slots are freed only now, because the out slot had to stay readable for
            // the write-back above.
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            __intp.Free(ptr_of_this_method);

            // For example, a hit writes Integer 1 into the dictionary's old slot, three below the
            // top, and returns the slot after it as the new top.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        private static unsafe StackObject* Add_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            StackObject* ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The Material is pushed last, so it is read first and its slot freed.
            Material value = (Material)CLRUtils.CheckCLRTypes(typeof(Material), StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLRTypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            int key = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            MaterialMap instance_of_this_method = (MaterialMap)CLRUtils.CheckCLRTypes(typeof(MaterialMap), StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLRTypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            // Dictionary.Add throws ArgumentException for a key already present, so interpreted
            // code can check with TryGetValue_0 first.
            instance_of_this_method.Add(key, value);
            return __ret;
        }

        private static unsafe StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            // With no arguments and no receiver, the new dictionary is pushed at the current top.
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);

            MaterialMap result_of_this_method = new MaterialMap();
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method, false);
        }
    }
}
