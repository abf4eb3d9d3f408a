/*
 * Lets interpreted code call a few members of four Dictionary-related CLR types through fast
 * handlers instead of reflection. Each Register method looks up a method or constructor by its
 * exact signature and asks the AppDomain to route calls to it to one of the static handlers beside
 * it. Every handler follows one stack protocol: arguments sit in consecutive StackObject slots
 * below __esp with the instance deepest, the handler reads them into locals, calls the real
 * member, frees the slots, and writes any result starting at the first argument's slot.
 * Reference-type results go into the managed object list __mStack through PushObject, while
 * booleans are stored inline as Integer 1 or 0. Where the callee changes something the caller can
 * see, such as a mutated struct enumerator or an out parameter, the handler copies it back through
 * the reference in the slot. These handlers only take effect on an AppDomain after its Register
 * method has run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;

namespace ILRuntime.Runtime.Generated
{
    /// <summary>
    /// Redirects the Current getter and MoveNext of the struct Enumerator of Dictionary&lt;string,
    /// List&lt;PlayableBinding&gt;&gt;, and registers a default-instance factory for that struct.
    /// </summary>
    unsafe class System_Collections_Generic_Dictionary_2_String_List_1_PlayableBinding_Binding_Enumerator_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits the lookup to members declared on the enumerator type itself,
            // and Instance means static members are not matched.
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<UnityEngine.Playables.PlayableBinding>>.Enumerator);

            // get_Current is the compiled name of the Current property getter; the empty argument
            // array selects the parameterless overload.
            args = new Type[]{};
            method = type.GetMethod("get_Current", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Current_0);

            args = new Type[]{};
            method = type.GetMethod("MoveNext", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, MoveNext_1);


            // Registers a factory that yields a default Enumerator value, which the domain can use
            // when it must produce a value of this type without a constructor call.
            app.RegisterCLRCreateDefaultInstance(type, () => new System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<UnityEngine.Playables.PlayableBinding>>.Enumerator());
        }


        /// <summary>
        /// Stores a modified copy of the enumerator back into whatever location the this slot
        /// refers to. The handlers work on a local copy of the struct, so without this step
        /// MoveNext would advance only the copy and the interpreted variable would never move past
        /// its starting position. The destination kind is taken from ObjectType after following any
        /// reference chain; slot kinds other than the four handled here are left as they were.
        /// </summary>
        static unsafe void WriteBackInstance(ILRuntime.Runtime.Enviorment.AppDomain __domain, ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method, IList<object> __mStack, ref System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<UnityEngine.Playables.PlayableBinding>>.Enumerator instance_of_this_method)
        {
            // Follows the slot to the final location it designates, so a by-reference this is
            // written where the value actually lives.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            switch(ptr_of_this_method->ObjectType)
            {
                // Object: the boxed struct sits in __mStack at index Value, so that entry is
                // replaced with the new copy.
                case ILRuntime.Runtime.Stack.ObjectTypes.Object:
                    {
                        __mStack[ptr_of_this_method->Value] = instance_of_this_method;
                    }
                    break;
                // FieldReference: Value indexes the owning object in __mStack and ValueLow is the
                // field index within that owner.
                case ILRuntime.Runtime.Stack.ObjectTypes.FieldReference:
                    {
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        // Interpreted objects keep their fields in an indexable ILTypeInstance;
                        // native CLR objects go through the CLRType field setter, which takes the
                        // owner by ref.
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
                // StaticFieldReference: Value is a type id resolved through the domain and
                // ValueLow is the static field index, stored either in an interpreted type's
                // StaticInstance or through the CLR type's static setter.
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
                 // ArrayReference: Value indexes the array object in __mStack and ValueLow is the
                 // element index.
                 case ILRuntime.Runtime.Stack.ObjectTypes.ArrayReference:
                    {
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<UnityEngine.Playables.PlayableBinding>>.Enumerator[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = instance_of_this_method;
                    }
                    break;
            }
        }


        /// <summary>
        /// Handles the Current getter. Its only argument is the enumerator, so the result replaces
        /// that slot at __esp - 1. The struct is read into a local, Current is read, the local is
        /// written back and the slot freed, and then the KeyValuePair result is pushed as an object
        /// at __ret, leaving the caller's stack height unchanged.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* get_Current_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // __ret and the this slot coincide here, because the getter takes no parameters beyond
            // the instance.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            // The IsValueType flag is passed because Enumerator is a struct.
            System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<UnityEngine.Playables.PlayableBinding>>.Enumerator instance_of_this_method = (System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<UnityEngine.Playables.PlayableBinding>>.Enumerator)typeof(System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<UnityEngine.Playables.PlayableBinding>>.Enumerator).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            var result_of_this_method = instance_of_this_method.Current;

            // The pointer is reset from __esp because it was replaced by the resolved location
            // above, and WriteBackInstance resolves the reference again itself from the original
            // slot.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);
            // The this slot is freed before PushObject reuses the same position for the result.
            __intp.Free(ptr_of_this_method);

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Handles MoveNext, the member that actually mutates the enumerator; the write-back is
        /// what carries the advanced position back to the interpreted variable. Example: with the
        /// this slot at __esp - 1, the bool result is written into that same slot, and __ret + 1
        /// equals __esp, so one slot goes in and one comes out.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* MoveNext_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<UnityEngine.Playables.PlayableBinding>>.Enumerator instance_of_this_method = (System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<UnityEngine.Playables.PlayableBinding>>.Enumerator)typeof(System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<UnityEngine.Playables.PlayableBinding>>.Enumerator).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            var result_of_this_method = instance_of_this_method.MoveNext();

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            WriteBackInstance(__domain, ptr_of_this_method, __mStack, ref instance_of_this_method);
            __intp.Free(ptr_of_this_method);

            // Booleans travel on the interpreter stack as Integer 1 or 0 held inline in Value,
            // with no __mStack entry.
            __ret->ObjectType = ILRuntime.Runtime.Stack.ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }




    }

    /// <summary>
    /// Redirects TryGetValue, Add and the parameterless constructor of Dictionary&lt;string,
    /// List&lt;string&gt;&gt;.
    /// </summary>
    unsafe class System_Collections_Generic_Dictionary_2_String_List_1_String_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<System.String>>);
            // MakeByRefType makes the second parameter match the out List<string> of TryGetValue;
            // a plain List<string> type would not match that overload.
            args = new Type[]{typeof(System.String), typeof(System.Collections.Generic.List<System.String>).MakeByRefType()};
            method = type.GetMethod("TryGetValue", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, TryGetValue_0);

            args = new Type[]{typeof(System.String), typeof(System.Collections.Generic.List<System.String>)};
            method = type.GetMethod("Add", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Add_1);

            args = new Type[]{};
            // The constructor goes through the same redirection call as the methods; its handler
            // receives no arguments.
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);

        }


        /// <summary>
        /// Handles TryGetValue with three slots: instance at __esp - 3, key at __esp - 2, and at
        /// __esp - 1 a reference for the out parameter. Unlike Add, no slot is freed until after
        /// the call, because the out value must first be stored through the reference in the last
        /// slot. The bool result then takes the instance slot: __ret = __esp - 3 and the return is
        /// __ret + 1 = __esp - 2, so three slots in give one slot out.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* TryGetValue_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 3);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            // RetriveObject reads what the out reference currently points at; TryGetValue assigns
            // the local whatever it held.
            System.Collections.Generic.List<System.String> @value = (System.Collections.Generic.List<System.String>)typeof(System.Collections.Generic.List<System.String>).CheckCLRTypes(__intp.RetriveObject(ptr_of_this_method, __mStack));
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            System.String @key = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 3);
            System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<System.String>> instance_of_this_method = (System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<System.String>>)typeof(System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<System.String>>).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));

            // On a missing key TryGetValue returns false and sets value to null, which is still
            // written back below; a null key makes the dictionary throw ArgumentNullException
            // before anything is written or freed.
            var result_of_this_method = instance_of_this_method.TryGetValue(@key, out @value);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            // The out value is stored according to the kind of reference the caller passed:
            // another stack slot, an instance field, a static field or an array element.
            switch (ptr_of_this_method->ObjectType)
            {
                // StackObjectReference: the caller passed the address of another stack slot,
                // resolved here to the actual destination.
                case ILRuntime.Runtime.Stack.ObjectTypes.StackObjectReference:
                    {
                        var ___dst = ILRuntime.Runtime.Intepreter.ILIntepreter.ResolveReference(ptr_of_this_method);
                        object ___obj = @value;
                        // Slots of kind Object or above keep their value in __mStack; lower kinds
                        // hold primitives inline, so the value is unboxed into the slot instead.
                        if(___dst->ObjectType >= ILRuntime.Runtime.Stack.ObjectTypes.Object)
                        {
                            // Adaptor wrappers are unwrapped so the interpreted side receives its
                            // own ILInstance rather than the CLR-side adaptor.
                            if(___obj is CrossBindingAdaptorType)
                                ___obj = ((CrossBindingAdaptorType)___obj).ILInstance;
                            __mStack[___dst->Value] = ___obj;
                        }
                        else
                        {
                            ILRuntime.Runtime.Intepreter.ILIntepreter.UnboxObject(___dst, ___obj, __mStack, __domain);
                        }
                    }
                    break;
                case ILRuntime.Runtime.Stack.ObjectTypes.FieldReference:
                    {
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILRuntime.Runtime.Intepreter.ILTypeInstance)
                        {
                            ((ILRuntime.Runtime.Intepreter.ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = @value;
                        }
                        else
                        {
                            // A native owner is looked up as a CLRType so its field can be set by
                            // index.
                            var t = __domain.GetType(___obj.GetType()) as ILRuntime.CLR.TypeSystem.CLRType;
                            t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, @value);
                        }
                    }
                    break;
                case ILRuntime.Runtime.Stack.ObjectTypes.StaticFieldReference:
                    {
                        var t = __domain.GetType(ptr_of_this_method->Value);
                        if(t is ILRuntime.CLR.TypeSystem.ILType)
                        {
                            ((ILRuntime.CLR.TypeSystem.ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = @value;
                        }
                        else
                        {
                            ((ILRuntime.CLR.TypeSystem.CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, @value);
                        }
                    }
                    break;
                 case ILRuntime.Runtime.Stack.ObjectTypes.ArrayReference:
                    {
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as System.Collections.Generic.List<System.String>[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = @value;
                    }
                    break;
            }

            // The out reference slot is freed only now, after its target has been written.
            __intp.Free(ptr_of_this_method);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 3);
            __intp.Free(ptr_of_this_method);

            __ret->ObjectType = ILRuntime.Runtime.Stack.ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// Handles Add: each argument is read into a local and its slot freed at once, since
        /// nothing is written back. Add returns void, so the handler returns __ret = __esp - 3 and
        /// the three argument slots are simply popped. A key already present makes Dictionary.Add
        /// throw ArgumentException, and a null key throws ArgumentNullException, after all three
        /// slots have already been freed.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* Add_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 3);


            // Arguments are read from the top down, value first, because the last argument pushed
            // sits nearest __esp.
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.Collections.Generic.List<System.String> @value = (System.Collections.Generic.List<System.String>)typeof(System.Collections.Generic.List<System.String>).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            System.String @key = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 3);
            System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<System.String>> instance_of_this_method = (System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<System.String>>)typeof(System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<System.String>>).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            instance_of_this_method.Add(@key, @value);

            return __ret;
        }


        /// <summary>
        /// Handles new Dictionary&lt;string, List&lt;string&gt;&gt;(): with no arguments the result
        /// goes at __esp itself, so PushObject stores the new dictionary in __mStack and the stack
        /// grows by one slot.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* Ctor_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 0);
            var result_of_this_method = new System.Collections.Generic.Dictionary<System.String, System.Collections.Generic.List<System.String>>();

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(ptr_of_this_method, __mStack, result_of_this_method);
        }

    }

    /// <summary>
    /// Redirects only the parameterless constructor of Dictionary&lt;string, Material&gt;; no other
    /// member of that type is redirected by this class.
    /// </summary>
    unsafe class System_Collections_Generic_Dictionary_2_String_Material_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Collections.Generic.Dictionary<System.String, UnityEngine.Material>);

            args = new Type[]{};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);

        }




        /// <summary>
        /// Minus(__esp, 0) is __esp itself, so the new empty dictionary lands in the next free slot
        /// and the stack grows by one.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* Ctor_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 0);
            var result_of_this_method = new System.Collections.Generic.Dictionary<System.String, UnityEngine.Material>();

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(ptr_of_this_method, __mStack, result_of_this_method);
        }

    }

    /// <summary>
    /// Redirects ContainsKey, Add, TryGetValue and the parameterless constructor of
    /// Dictionary&lt;string, string[]&gt;; the handlers follow the same slot layouts as those of
    /// the List&lt;string&gt; dictionary, with string[] values.
    /// </summary>
    unsafe class System_Collections_Generic_Dictionary_2_String_String_Array_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(System.Collections.Generic.Dictionary<System.String, System.String[]>);
            args = new Type[]{typeof(System.String)};
            method = type.GetMethod("ContainsKey", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ContainsKey_0);

            args = new Type[]{typeof(System.String), typeof(System.String[])};
            method = type.GetMethod("Add", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Add_1);

            // The by-ref string[] type matches the out parameter of TryGetValue.
            args = new Type[]{typeof(System.String), typeof(System.String[]).MakeByRefType()};
            method = type.GetMethod("TryGetValue", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, TryGetValue_2);

            args = new Type[]{};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);

        }


        /// <summary>
        /// Handles ContainsKey with two slots, instance at __esp - 2 and key at __esp - 1. Both are
        /// freed right after reading, and the bool replaces the instance slot: __ret + 1 = __esp -
        /// 1, so two slots in give one slot out. A null key makes the dictionary throw
        /// ArgumentNullException.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* ContainsKey_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.String @key = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            System.Collections.Generic.Dictionary<System.String, System.String[]> instance_of_this_method = (System.Collections.Generic.Dictionary<System.String, System.String[]>)typeof(System.Collections.Generic.Dictionary<System.String, System.String[]>).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.ContainsKey(@key);

            __ret->ObjectType = ILRuntime.Runtime.Stack.ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// Same three-slot layout, top-down reading and immediate freeing as the other Add handler,
        /// with a string[] value; a duplicate or null key throws after the slots are freed, and
        /// nothing is pushed since Add returns void.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* Add_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 3);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            System.String[] @value = (System.String[])typeof(System.String[]).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            System.String @key = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 3);
            System.Collections.Generic.Dictionary<System.String, System.String[]> instance_of_this_method = (System.Collections.Generic.Dictionary<System.String, System.String[]>)typeof(System.Collections.Generic.Dictionary<System.String, System.String[]>).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            instance_of_this_method.Add(@key, @value);

            return __ret;
        }

        static unsafe ILRuntime.Runtime.Stack.StackObject* TryGetValue_2(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 3);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            // The out slot's current content is read only to produce a typed local; TryGetValue
            // replaces it with the looked-up array or null.
            System.String[] @value = (System.String[])typeof(System.String[]).CheckCLRTypes(__intp.RetriveObject(ptr_of_this_method, __mStack));
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            System.String @key = (System.String)typeof(System.String).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 3);
            System.Collections.Generic.Dictionary<System.String, System.String[]> instance_of_this_method = (System.Collections.Generic.Dictionary<System.String, System.String[]>)typeof(System.Collections.Generic.Dictionary<System.String, System.String[]>).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));

            var result_of_this_method = instance_of_this_method.TryGetValue(@key, out @value);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            // Same write-back as the List<string> variant; for an ArrayReference the destination
            // is a string[][] whose element receives the looked-up array.
            switch (ptr_of_this_method->ObjectType)
            {
                case ILRuntime.Runtime.Stack.ObjectTypes.StackObjectReference:
                    {
                        var ___dst = ILRuntime.Runtime.Intepreter.ILIntepreter.ResolveReference(ptr_of_this_method);
                        object ___obj = @value;
                        if(___dst->ObjectType >= ILRuntime.Runtime.Stack.ObjectTypes.Object)
                        {
                            if(___obj is CrossBindingAdaptorType)
                                ___obj = ((CrossBindingAdaptorType)___obj).ILInstance;
                            __mStack[___dst->Value] = ___obj;
                        }
                        else
                        {
                            ILRuntime.Runtime.Intepreter.ILIntepreter.UnboxObject(___dst, ___obj, __mStack, __domain);
                        }
                    }
                    break;
                case ILRuntime.Runtime.Stack.ObjectTypes.FieldReference:
                    {
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILRuntime.Runtime.Intepreter.ILTypeInstance)
                        {
                            ((ILRuntime.Runtime.Intepreter.ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = @value;
                        }
                        else
                        {
                            var t = __domain.GetType(___obj.GetType()) as ILRuntime.CLR.TypeSystem.CLRType;
                            t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, @value);
                        }
                    }
                    break;
                case ILRuntime.Runtime.Stack.ObjectTypes.StaticFieldReference:
                    {
                        var t = __domain.GetType(ptr_of_this_method->Value);
                        if(t is ILRuntime.CLR.TypeSystem.ILType)
                        {
                            ((ILRuntime.CLR.TypeSystem.ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = @value;
                        }
                        else
                        {
                            ((ILRuntime.CLR.TypeSystem.CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, @value);
                        }
                    }
                    break;
                 case ILRuntime.Runtime.Stack.ObjectTypes.ArrayReference:
                    {
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as System.String[][];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = @value;
                    }
                    break;
            }

            // Freed only after the write-back, because the reference in this slot was needed to
            // find the destination.
            __intp.Free(ptr_of_this_method);


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 3);
            __intp.Free(ptr_of_this_method);

            __ret->ObjectType = ILRuntime.Runtime.Stack.ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// Pushes a new empty Dictionary&lt;string, string[]&gt; into the slot at __esp, growing
        /// the stack by one.
        /// </summary>
        static unsafe ILRuntime.Runtime.Stack.StackObject* Ctor_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;


            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 0);
            var result_of_this_method = new System.Collections.Generic.Dictionary<System.String, System.String[]>();

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(ptr_of_this_method, __mStack, result_of_this_method);
        }

    }
}
