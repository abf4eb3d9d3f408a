// The handlers that MathLib_Binding.Register names and MathLib_Binding.cs does not hold,
// written as the binding generator writes its handlers.
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class MathLib_Binding
    {
        /// <summary>
        /// Handler the interpreter calls in place of MathLib.GetDistanceSq when both arguments are
        /// Vector2 passed by reference. It reads the two vectors from the interpreter stack and
        /// calls the native method with local copies. It then copies both locals back to whatever
        /// location each reference points at, and finally replaces the two argument slots with a
        /// single float result.
        /// </summary>
        static StackObject* GetDistanceSq_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            // The domain is used by the boxing fallback when reading arguments. The write-back
            // steps also use it to resolve an owner type from a runtime type or from a type id.
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The result reuses the slot of the first argument. Example: with __esp at slot 10,
            // start sits in slot 8 and end in slot 9, so __ret is slot 8. The handler returns slot
            // 9, so two argument slots become one result slot.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // Arguments are read last-to-first: the last parameter, end, sits in the slot directly
            // below __esp.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The argument slot holds a reference rather than the vector itself. Resolving it
            // yields the location it designates, and the vector is read from there.
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            global::UnityEngine.Vector2 @end = new global::UnityEngine.Vector2();
            // With a Vector2 value-type binder registered, the fields are read straight from the
            // stack without boxing. The false flag keeps the argument slot alive, because the same
            // slot is needed again for the write-back after the call.
            if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector2_Binding_Binder.ParseValue(ref @end, __intp, ptr_of_this_method, __mStack, false);
            } else {
                // Fallback path: ToObject boxes what the resolved slot holds and CheckCLRTypes
                // turns it into a Vector2. A value that cannot be converted throws here, before
                // the native method runs.
                @end = (global::UnityEngine.Vector2)typeof(global::UnityEngine.Vector2).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }

            // start is the first parameter, two slots below __esp. It goes through the same
            // resolve-then-parse sequence as end.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            global::UnityEngine.Vector2 @start = new global::UnityEngine.Vector2();
            if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector2_Binding_Binder.ParseValue(ref @start, __intp, ptr_of_this_method, __mStack, false);
            } else {
                @start = (global::UnityEngine.Vector2)typeof(global::UnityEngine.Vector2).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }

            // Both locals go in by ref, so any change the native method makes lands in these
            // copies. The two switches below carry those changes back to the script's own
            // variables.
            var result_of_this_method = global::MathLib.GetDistanceSq(ref @start, ref @end);

            // Write-back for end starts from the original, unresolved slot, because its ObjectType
            // tells what kind of location the reference targets. An ObjectType not listed in the
            // switch leaves the target unchanged.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            switch (ptr_of_this_method->ObjectType)
            {
                // Reference to another interpreter stack slot, such as a local variable or
                // argument of the calling script method.
                case ObjectTypes.StackObjectReference:
                    {
                        // ___dst is the slot the reference points at, which is the real storage
                        // for the variable.
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                            // The binder writes the vector's fields into the target location
                            // without going through an object.
                            CLRBindings.s_UnityEngine_Vector2_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref @end);
                        } else {
                            object ___obj = @end;
                            // A target type at or above Object means the slot stores an index into
                            // __mStack, so the boxed vector replaces that managed-stack entry.
                            // Lower types keep their value inline, and UnboxObject writes into the
                            // slot itself.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                // An adaptor object is replaced by its ILInstance before it is
                                // stored, so the managed stack holds the script-side instance
                                // rather than the wrapper.
                                if (___obj is CrossBindingAdaptorType)
                                    ___obj = ((CrossBindingAdaptorType)___obj).ILInstance;
                                __mStack[___dst->Value] = ___obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, ___obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                // Reference to an instance field: Value indexes the owning object in __mStack and
                // ValueLow is the field's index within that owner.
                case ObjectTypes.FieldReference:
                    {
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        // An owner defined in script code takes the new value through its
                        // index-based field indexer.
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = @end;
                        }
                        else
                        {
                            // For an owner of a native type, the domain maps its runtime type to a
                            // CLRType, and that CLRType sets the field by the same index.
                            var ___type = __domain.GetType(___obj.GetType()) as CLRType;
                            ___type.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, @end);
                        }
                    }
                    break;
                // Reference to a static field: Value is a type id the domain can look up, and
                // ValueLow is the field index.
                case ObjectTypes.StaticFieldReference:
                    {
                        var ___type = __domain.GetType(ptr_of_this_method->Value);
                        // Static fields of script types live in StaticInstance. Static fields of
                        // native types are set through SetStaticFieldValue.
                        if(___type is ILType)
                        {
                            ((ILType)___type).StaticInstance[ptr_of_this_method->ValueLow] = @end;
                        }
                        else
                        {
                            ((CLRType)___type).SetStaticFieldValue(ptr_of_this_method->ValueLow, @end);
                        }
                    }
                    break;
                // Reference to an array element: Value indexes the array in __mStack and ValueLow
                // is the element index. Example: a script call passing ref points[3] arrives with
                // ValueLow 3, so element 3 receives the updated end.
                case ObjectTypes.ArrayReference:
                    {
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as global::UnityEngine.Vector2[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = @end;
                    }
                    break;
            }
            // Releases the argument slot once end has been written back. It comes after the switch
            // because the switch still reads the slot's ObjectType, Value and ValueLow.
            __intp.Free(ptr_of_this_method);

            // Same write-back for start, working from its unresolved slot two below __esp.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            switch (ptr_of_this_method->ObjectType)
            {
                // start came from another stack slot, so the slot the reference designates is
                // updated.
                case ObjectTypes.StackObjectReference:
                    {
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                            // Binder path for start, mirroring the one used for end.
                            CLRBindings.s_UnityEngine_Vector2_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref @start);
                        } else {
                            object ___obj = @start;
                            // Managed-stack entry versus inline slot, decided by the target's type
                            // exactly as for end.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if (___obj is CrossBindingAdaptorType)
                                    ___obj = ((CrossBindingAdaptorType)___obj).ILInstance;
                                __mStack[___dst->Value] = ___obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, ___obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                // start was a field of an object held in __mStack at Value. The field index comes
                // from ValueLow.
                case ObjectTypes.FieldReference:
                    {
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = @start;
                        }
                        else
                        {
                            // A native-type owner is updated through its CLRType. Script instances
                            // above are updated through the indexer instead.
                            var ___type = __domain.GetType(___obj.GetType()) as CLRType;
                            ___type.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, @start);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // Static-field target for start: the type comes from the id in Value and
                        // the field from ValueLow.
                        var ___type = __domain.GetType(ptr_of_this_method->Value);
                        if(___type is ILType)
                        {
                            ((ILType)___type).StaticInstance[ptr_of_this_method->ValueLow] = @start;
                        }
                        else
                        {
                            ((CLRType)___type).SetStaticFieldValue(ptr_of_this_method->ValueLow, @start);
                        }
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // Array-element target for start: the array sits at __mStack[Value] and
                        // the element index is ValueLow.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as global::UnityEngine.Vector2[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = @start;
                    }
                    break;
            }
            // The start slot is released only after its write-back, for the same reason as the end
            // slot.
            __intp.Free(ptr_of_this_method);

            // The Float tag tells the interpreter how to read the slot. The float's bits are
            // stored into the int Value field through a pointer cast rather than a numeric
            // conversion, so the result keeps its exact value.
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            // Returning one past __ret makes the float result the new top of the stack.
            return __ret + 1;
        }

        /// <summary>
        /// Handler for MathLib.VectorDot with two Vector2 arguments by reference. It follows the
        /// same sequence as the Vector2 distance handler: read b and then a from the stack, call
        /// the native method, write both back through their references, then leave one float in
        /// place of the two arguments.
        /// </summary>
        static StackObject* VectorDot_6(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // As for every two-argument handler here, the result overwrites the slot of a, the
            // first argument. Example: __esp at slot 20 puts a in 18, b in 19, and the result in
            // 18, and the handler returns 19.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // b, the second parameter, is directly below __esp and is read first.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Dereferences the ref argument to reach the slot or object that holds the actual
            // vector.
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            global::UnityEngine.Vector2 @b = new global::UnityEngine.Vector2();
            if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                // Passing false leaves the slot in place so the reference it carries can be
                // followed again for the write-back.
                CLRBindings.s_UnityEngine_Vector2_Binding_Binder.ParseValue(ref @b, __intp, ptr_of_this_method, __mStack, false);
            } else {
                // Without a binder the vector is boxed and then checked and unboxed. An argument
                // of the wrong type throws here, before the native method is called.
                @b = (global::UnityEngine.Vector2)typeof(global::UnityEngine.Vector2).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }

            // a is the first parameter, two slots below __esp.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            global::UnityEngine.Vector2 @a = new global::UnityEngine.Vector2();
            if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector2_Binding_Binder.ParseValue(ref @a, __intp, ptr_of_this_method, __mStack, false);
            } else {
                @a = (global::UnityEngine.Vector2)typeof(global::UnityEngine.Vector2).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }

            // The ref locals receive any change the native method makes. The switches that follow
            // push those changes back to the caller's storage.
            var result_of_this_method = global::MathLib.VectorDot(ref @a, ref @b);

            // Write-back for b: its unresolved slot still records what kind of location the
            // reference names.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.StackObjectReference:
                    {
                        // Target stack slot of the reference.
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                            CLRBindings.s_UnityEngine_Vector2_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref @b);
                        } else {
                            object ___obj = @b;
                            // A slot typed as an object stores an index into __mStack, so the
                            // entry there is replaced. Otherwise UnboxObject stores the value in
                            // the slot itself.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if (___obj is CrossBindingAdaptorType)
                                    ___obj = ((CrossBindingAdaptorType)___obj).ILInstance;
                                __mStack[___dst->Value] = ___obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, ___obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        // The owner object is looked up from __mStack at Value, and ValueLow
                        // selects the field.
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = @b;
                        }
                        else
                        {
                            // A native-type owner is written through the CLRType the domain
                            // registers for its runtime type.
                            var ___type = __domain.GetType(___obj.GetType()) as CLRType;
                            ___type.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, @b);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // The static field's declaring type is resolved from the id in Value.
                        var ___type = __domain.GetType(ptr_of_this_method->Value);
                        if(___type is ILType)
                        {
                            ((ILType)___type).StaticInstance[ptr_of_this_method->ValueLow] = @b;
                        }
                        else
                        {
                            ((CLRType)___type).SetStaticFieldValue(ptr_of_this_method->ValueLow, @b);
                        }
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // The array comes from __mStack at Value, and b is written into element
                        // ValueLow.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as global::UnityEngine.Vector2[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = @b;
                    }
                    break;
            }
            // The b slot is released after the write-back, which still reads its fields.
            __intp.Free(ptr_of_this_method);

            // Write-back for a, the slot two below __esp.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.StackObjectReference:
                    {
                        // Resolves a's reference to the stack slot it names before that slot is
                        // written.
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                            CLRBindings.s_UnityEngine_Vector2_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref @a);
                        } else {
                            object ___obj = @a;
                            // The target's ObjectType decides between replacing a managed-stack
                            // entry and writing the value inline.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if (___obj is CrossBindingAdaptorType)
                                    ___obj = ((CrossBindingAdaptorType)___obj).ILInstance;
                                __mStack[___dst->Value] = ___obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, ___obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        // Field target: the owner is __mStack[Value] and the field is ValueLow.
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = @a;
                        }
                        else
                        {
                            var ___type = __domain.GetType(___obj.GetType()) as CLRType;
                            ___type.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, @a);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // Static target: Value is the type id and ValueLow the field index.
                        var ___type = __domain.GetType(ptr_of_this_method->Value);
                        if(___type is ILType)
                        {
                            ((ILType)___type).StaticInstance[ptr_of_this_method->ValueLow] = @a;
                        }
                        else
                        {
                            ((CLRType)___type).SetStaticFieldValue(ptr_of_this_method->ValueLow, @a);
                        }
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // Array target: the array is __mStack[Value] and the element index is
                        // ValueLow.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as global::UnityEngine.Vector2[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = @a;
                    }
                    break;
            }
            // a's slot is released last, just before the result slot is filled.
            __intp.Free(ptr_of_this_method);

            // The result is tagged Float and its bits are copied into Value with a pointer cast.
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            // The stack now ends just after the single result.
            return __ret + 1;
        }

        /// <summary>
        /// Handler for MathLib.GetDistance on two Vector2 arguments passed by reference. It reads
        /// end and start from the stack and calls the native method with local copies. It then
        /// writes both copies back to the referenced locations and replaces the two argument slots
        /// with the float result.
        /// </summary>
        static StackObject* GetDistance_8(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Two arguments in, one value out, so the result takes the lower of the two argument
            // slots.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // end, the second parameter, is the top argument.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The argument is a reference, so it is resolved first to reach the stored vector.
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            global::UnityEngine.Vector2 @end = new global::UnityEngine.Vector2();
            if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                // false keeps the argument slot so the reference can still be followed during
                // write-back.
                CLRBindings.s_UnityEngine_Vector2_Binding_Binder.ParseValue(ref @end, __intp, ptr_of_this_method, __mStack, false);
            } else {
                // Boxed fallback used when no Vector2 binder is registered. A value that cannot
                // become a Vector2 throws before any call is made.
                @end = (global::UnityEngine.Vector2)typeof(global::UnityEngine.Vector2).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }

            // start, the first parameter, lies two slots below __esp.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            global::UnityEngine.Vector2 @start = new global::UnityEngine.Vector2();
            if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector2_Binding_Binder.ParseValue(ref @start, __intp, ptr_of_this_method, __mStack, false);
            } else {
                @start = (global::UnityEngine.Vector2)typeof(global::UnityEngine.Vector2).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }

            // The ref locals let the native method's changes to either point reach the write-back
            // below.
            var result_of_this_method = global::MathLib.GetDistance(ref @start, ref @end);

            // Write-back for end from its unresolved slot. ObjectTypes other than the four handled
            // here write nothing.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.StackObjectReference:
                    {
                        // The referenced stack slot receives the updated end.
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                            CLRBindings.s_UnityEngine_Vector2_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref @end);
                        } else {
                            object ___obj = @end;
                            // A slot typed as an object stores an index into __mStack. Other slot
                            // types hold the value inline and are filled by UnboxObject.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if (___obj is CrossBindingAdaptorType)
                                    ___obj = ((CrossBindingAdaptorType)___obj).ILInstance;
                                __mStack[___dst->Value] = ___obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, ___obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        // Field of a heap object: __mStack[Value] is the owner and ValueLow the
                        // field index.
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = @end;
                        }
                        else
                        {
                            // A native owner's field is set through the CLRType for the owner's
                            // runtime type.
                            var ___type = __domain.GetType(___obj.GetType()) as CLRType;
                            ___type.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, @end);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // Static field: the declaring type is looked up by the id in Value.
                        var ___type = __domain.GetType(ptr_of_this_method->Value);
                        if(___type is ILType)
                        {
                            ((ILType)___type).StaticInstance[ptr_of_this_method->ValueLow] = @end;
                        }
                        else
                        {
                            ((CLRType)___type).SetStaticFieldValue(ptr_of_this_method->ValueLow, @end);
                        }
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // Array element: the array is __mStack[Value] and the element index is
                        // ValueLow.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as global::UnityEngine.Vector2[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = @end;
                    }
                    break;
            }
            // The end slot is released after its contents were used for write-back.
            __intp.Free(ptr_of_this_method);

            // Write-back for start, whose slot is two below __esp.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.StackObjectReference:
                    {
                        // start's reference names another stack slot, which is updated here.
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                            CLRBindings.s_UnityEngine_Vector2_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref @start);
                        } else {
                            object ___obj = @start;
                            // Chooses between a managed-stack entry and an inline value, by the
                            // target slot's type.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if (___obj is CrossBindingAdaptorType)
                                    ___obj = ((CrossBindingAdaptorType)___obj).ILInstance;
                                __mStack[___dst->Value] = ___obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, ___obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        // Owner object is __mStack[Value] and field index is ValueLow.
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = @start;
                        }
                        else
                        {
                            var ___type = __domain.GetType(___obj.GetType()) as CLRType;
                            ___type.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, @start);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // Static-field write for start, keyed by type id and field index.
                        var ___type = __domain.GetType(ptr_of_this_method->Value);
                        if(___type is ILType)
                        {
                            ((ILType)___type).StaticInstance[ptr_of_this_method->ValueLow] = @start;
                        }
                        else
                        {
                            ((CLRType)___type).SetStaticFieldValue(ptr_of_this_method->ValueLow, @start);
                        }
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // Array element write for start at index ValueLow.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as global::UnityEngine.Vector2[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = @start;
                    }
                    break;
            }
            // The start slot is released before the result overwrites that same slot, which is the
            // lower of the two.
            __intp.Free(ptr_of_this_method);

            // The float result is stored bit for bit into Value and tagged Float.
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            // The new stack top is one above the result.
            return __ret + 1;
        }

        /// <summary>
        /// Handler for MathLib.Abs on a single float passed by value. The argument is read straight
        /// from its slot, with no reference to resolve and nothing to write back, and the result
        /// replaces it.
        /// </summary>
        static StackObject* Abs_9(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // One argument in and one value out: the result overwrites the argument slot, so the
            // stack height is the same after the call as before it. Example: __esp at slot 10
            // reads f from slot 9, writes the result to slot 9 and returns 10.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // A float argument is kept inline in the slot. Its bits are read back out of the int
            // Value field through a pointer cast rather than converted.
            global::System.Single @f = *(float*)&ptr_of_this_method->Value;

            var result_of_this_method = global::MathLib.Abs(@f);

            // The float result replaces the argument in the same slot and is tagged Float.
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Handler for MathLib.NormalizeRadian on one float passed by value. It reads the float
        /// inline from the top slot, calls the native method, and puts the float result back into
        /// that same slot.
        /// </summary>
        static StackObject* NormalizeRadian_10(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The result takes the single argument's slot, leaving the stack height unchanged.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The argument's bits are reinterpreted as a float from the slot's Value field.
            global::System.Single @radian = *(float*)&ptr_of_this_method->Value;

            var result_of_this_method = global::MathLib.NormalizeRadian(@radian);

            // The result is tagged Float and written into the slot the argument occupied.
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Handler for the MathLib.GetDistanceSq overload that takes two Vector3 arguments by
        /// reference. It works like the Vector2 handlers but uses the Vector3 binder, Vector3
        /// locals and Vector3 arrays. It reads both vectors, calls the native method, writes both
        /// back through their references, and leaves one float.
        /// </summary>
        static StackObject* GetDistanceSq_11(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The result reuses the first argument's slot. Example: __esp at slot 6 puts start in
            // 4 and end in 5, writes the result to 4 and returns 5.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // end, the second parameter, is read first from the slot just below __esp.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Follows the ref argument to the location holding the Vector3.
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            global::UnityEngine.Vector3 @end = new global::UnityEngine.Vector3();
            // The Vector3 binder reads the fields directly. false leaves the slot for the later
            // write-back.
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref @end, __intp, ptr_of_this_method, __mStack, false);
            } else {
                // Without a Vector3 binder the value is boxed, then checked and cast to Vector3. A
                // value of the wrong type throws before the call.
                @end = (global::UnityEngine.Vector3)typeof(global::UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }

            // start is the first parameter, two slots below __esp.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            global::UnityEngine.Vector3 @start = new global::UnityEngine.Vector3();
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref @start, __intp, ptr_of_this_method, __mStack, false);
            } else {
                @start = (global::UnityEngine.Vector3)typeof(global::UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }

            // Both Vector3 locals go by ref, so changes made by the native method are captured for
            // write-back.
            var result_of_this_method = global::MathLib.GetDistanceSq(ref @start, ref @end);

            // Write-back for end, driven by the kind of location its unresolved slot records.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.StackObjectReference:
                    {
                        // The reference targets another stack slot, which receives the updated
                        // vector.
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                            CLRBindings.s_UnityEngine_Vector3_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref @end);
                        } else {
                            object ___obj = @end;
                            // Object-typed slots hold an index into __mStack, so that entry is
                            // replaced. Any other slot type is filled inline by UnboxObject.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if (___obj is CrossBindingAdaptorType)
                                    ___obj = ((CrossBindingAdaptorType)___obj).ILInstance;
                                __mStack[___dst->Value] = ___obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, ___obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        // The field's owner is __mStack[Value] and the field index is ValueLow.
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = @end;
                        }
                        else
                        {
                            // Native owners are updated through the CLRType the domain maps their
                            // runtime type to.
                            var ___type = __domain.GetType(___obj.GetType()) as CLRType;
                            ___type.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, @end);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // The static field's type comes from the id in Value and the field from
                        // ValueLow.
                        var ___type = __domain.GetType(ptr_of_this_method->Value);
                        if(___type is ILType)
                        {
                            ((ILType)___type).StaticInstance[ptr_of_this_method->ValueLow] = @end;
                        }
                        else
                        {
                            ((CLRType)___type).SetStaticFieldValue(ptr_of_this_method->ValueLow, @end);
                        }
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // The element array is taken as a Vector3 array here, unlike the Vector2
                        // handlers, and end is stored at index ValueLow.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as global::UnityEngine.Vector3[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = @end;
                    }
                    break;
            }
            // The end slot is released after the switch has finished reading it.
            __intp.Free(ptr_of_this_method);

            // Write-back for start at the slot two below __esp.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.StackObjectReference:
                    {
                        // start's reference points at another stack slot, which is overwritten
                        // with the updated vector.
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                            CLRBindings.s_UnityEngine_Vector3_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref @start);
                        } else {
                            object ___obj = @start;
                            // The target slot's type decides between replacing a managed-stack
                            // entry and writing inline.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if (___obj is CrossBindingAdaptorType)
                                    ___obj = ((CrossBindingAdaptorType)___obj).ILInstance;
                                __mStack[___dst->Value] = ___obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, ___obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        // Instance-field target: the owner is __mStack[Value] and the field index
                        // is ValueLow.
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = @start;
                        }
                        else
                        {
                            var ___type = __domain.GetType(___obj.GetType()) as CLRType;
                            ___type.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, @start);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // Static-field target, resolved by type id and field index.
                        var ___type = __domain.GetType(ptr_of_this_method->Value);
                        if(___type is ILType)
                        {
                            ((ILType)___type).StaticInstance[ptr_of_this_method->ValueLow] = @start;
                        }
                        else
                        {
                            ((CLRType)___type).SetStaticFieldValue(ptr_of_this_method->ValueLow, @start);
                        }
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // Array-element target in a Vector3 array, at index ValueLow.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as global::UnityEngine.Vector3[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = @start;
                    }
                    break;
            }
            // The start slot is released before the result is written into it.
            __intp.Free(ptr_of_this_method);

            // Stores the float result's bits into Value and tags the slot Float.
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            // The stack top ends just above the result.
            return __ret + 1;
        }

        /// <summary>
        /// Handler for MathLib.CalculateYaw on one Vector3 passed by value. Because the native
        /// method gets a copy, the handler needs no reference resolution and no write-back. It
        /// parses the vector, releases the argument slot, calls the method, and puts the float
        /// result where the argument was.
        /// </summary>
        static StackObject* CalculateYaw_12(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // A single argument, so the result takes its slot and the stack height does not
            // change.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            // No GetObjectAndResolveReference call here: a by-value Vector3 is read from the
            // argument slot itself.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::UnityEngine.Vector3 @dir = new global::UnityEngine.Vector3();
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                // The true flag lets the binder release the argument slot once the vector is read,
                // since nothing is written back to it afterwards.
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref @dir, __intp, ptr_of_this_method, __mStack, true);
            } else {
                // Fallback path: the value is boxed, then checked and cast to a Vector3. A
                // mismatched value throws here.
                @dir = (global::UnityEngine.Vector3)typeof(global::UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
                // The fallback has to release the slot itself, matching what the binder does when
                // asked with true.
                __intp.Free(ptr_of_this_method);
            }

            // @dir is passed by value, so nothing the method does to it reaches the script's own
            // vector.
            var result_of_this_method = global::MathLib.CalculateYaw(@dir);

            // The float result is tagged Float and written into the former argument slot.
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Handler for the MathLib.VectorDot overload on two Vector3 arguments by reference. It
        /// parses b and then a, calls the native method with ref locals, and writes both back
        /// through the kind of location each reference names. It then collapses the two argument
        /// slots into one float.
        /// </summary>
        static StackObject* VectorDot_13(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The result goes into a's slot, the lower of the two, and the handler returns the
            // slot just above it.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // b is the last parameter, so it sits on top.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The reference in b's slot is resolved to find where the Vector3 is actually stored.
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            global::UnityEngine.Vector3 @b = new global::UnityEngine.Vector3();
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                // false keeps b's slot for the write-back that follows the call.
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref @b, __intp, ptr_of_this_method, __mStack, false);
            } else {
                // Boxed fallback when no Vector3 binder is registered. A mismatched value throws
                // before the call.
                @b = (global::UnityEngine.Vector3)typeof(global::UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }

            // a, the first parameter, is two slots below __esp.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            global::UnityEngine.Vector3 @a = new global::UnityEngine.Vector3();
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref @a, __intp, ptr_of_this_method, __mStack, false);
            } else {
                @a = (global::UnityEngine.Vector3)typeof(global::UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }

            // The locals are passed by ref, so the native method can change them and the change is
            // then copied back.
            var result_of_this_method = global::MathLib.VectorDot(ref @a, ref @b);

            // Write-back for b, based on the kind of location its unresolved slot records.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.StackObjectReference:
                    {
                        // Stack-slot target: the referenced slot receives the updated b.
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                            CLRBindings.s_UnityEngine_Vector3_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref @b);
                        } else {
                            object ___obj = @b;
                            // Object-typed slots store an index into __mStack. Other slot types
                            // take the value inline through UnboxObject.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if (___obj is CrossBindingAdaptorType)
                                    ___obj = ((CrossBindingAdaptorType)___obj).ILInstance;
                                __mStack[___dst->Value] = ___obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, ___obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        // The field owner is __mStack[Value] and the field index is ValueLow.
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = @b;
                        }
                        else
                        {
                            // Native owners go through the CLRType for their runtime type.
                            var ___type = __domain.GetType(___obj.GetType()) as CLRType;
                            ___type.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, @b);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // Static-field target, looked up by the type id in Value.
                        var ___type = __domain.GetType(ptr_of_this_method->Value);
                        if(___type is ILType)
                        {
                            ((ILType)___type).StaticInstance[ptr_of_this_method->ValueLow] = @b;
                        }
                        else
                        {
                            ((CLRType)___type).SetStaticFieldValue(ptr_of_this_method->ValueLow, @b);
                        }
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // The array at __mStack[Value] is taken as a Vector3 array, and b is
                        // stored at index ValueLow.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as global::UnityEngine.Vector3[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = @b;
                    }
                    break;
            }
            // b's slot is released after the write-back has used its Value and ValueLow.
            __intp.Free(ptr_of_this_method);

            // Write-back for a, two slots below __esp.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.StackObjectReference:
                    {
                        // The stack slot named by a's reference receives the updated a.
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                            CLRBindings.s_UnityEngine_Vector3_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref @a);
                        } else {
                            object ___obj = @a;
                            // Decides between replacing a managed-stack entry and writing inline,
                            // by the target slot's type.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if (___obj is CrossBindingAdaptorType)
                                    ___obj = ((CrossBindingAdaptorType)___obj).ILInstance;
                                __mStack[___dst->Value] = ___obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, ___obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        // Instance-field target: the owner is __mStack[Value] and the field index
                        // is ValueLow.
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = @a;
                        }
                        else
                        {
                            var ___type = __domain.GetType(___obj.GetType()) as CLRType;
                            ___type.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, @a);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // Static-field target, resolved through the domain by type id.
                        var ___type = __domain.GetType(ptr_of_this_method->Value);
                        if(___type is ILType)
                        {
                            ((ILType)___type).StaticInstance[ptr_of_this_method->ValueLow] = @a;
                        }
                        else
                        {
                            ((CLRType)___type).SetStaticFieldValue(ptr_of_this_method->ValueLow, @a);
                        }
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // Array-element target at index ValueLow of a Vector3 array.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as global::UnityEngine.Vector3[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = @a;
                    }
                    break;
            }
            // a's slot is released before it is reused for the result.
            __intp.Free(ptr_of_this_method);

            // The float result is stored bit for bit and tagged Float.
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            // Returns the new stack top, one past the result.
            return __ret + 1;
        }

        /// <summary>
        /// Handler for MathLib.FastSqrt2 on one float passed by value. It reads the float inline,
        /// calls the native method, and overwrites the same slot with the float result.
        /// </summary>
        static StackObject* FastSqrt2_14(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // One argument in and one value out, so the result reuses the argument slot.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The float argument is recovered from the bits of the int Value field.
            global::System.Single @fval = *(float*)&ptr_of_this_method->Value;

            var result_of_this_method = global::MathLib.FastSqrt2(@fval);

            // Tags the slot Float and stores the result's bits in place of the argument.
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// Handler for MathLib.GetDistanceSq_XOZ on two Vector3 arguments by reference. It has the
        /// same shape as the Vector3 GetDistanceSq handler: parse end then start, call the native
        /// method with ref locals, write both back through their references, and leave one float in
        /// place of the two arguments.
        /// </summary>
        static StackObject* GetDistanceSq_XOZ_15(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The two argument slots shrink to one result slot. Example: __esp at slot 12 uses
            // slots 10 and 11, writes the result to 10 and returns 11.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // end, the second parameter, is on top of the stack.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Resolves end's reference to the slot or object that stores the vector.
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            global::UnityEngine.Vector3 @end = new global::UnityEngine.Vector3();
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                // false keeps the slot alive so the reference can be followed again after the
                // call.
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref @end, __intp, ptr_of_this_method, __mStack, false);
            } else {
                // Boxed fallback without a Vector3 binder. A value that cannot become a Vector3
                // throws before the call.
                @end = (global::UnityEngine.Vector3)typeof(global::UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }

            // start, the first parameter, is two below __esp.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            global::UnityEngine.Vector3 @start = new global::UnityEngine.Vector3();
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref @start, __intp, ptr_of_this_method, __mStack, false);
            } else {
                @start = (global::UnityEngine.Vector3)typeof(global::UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }

            // The ref locals capture any change the native method makes, and the write-back below
            // returns those changes to the caller's storage.
            var result_of_this_method = global::MathLib.GetDistanceSq_XOZ(ref @start, ref @end);

            // Write-back for end, chosen by the kind of location recorded in its unresolved slot.
            // Unlisted ObjectTypes write nothing.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.StackObjectReference:
                    {
                        // The stack slot named by the reference is updated.
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                            CLRBindings.s_UnityEngine_Vector3_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref @end);
                        } else {
                            object ___obj = @end;
                            // An object-typed target holds an index into __mStack. Other target
                            // types are written inline.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if (___obj is CrossBindingAdaptorType)
                                    ___obj = ((CrossBindingAdaptorType)___obj).ILInstance;
                                __mStack[___dst->Value] = ___obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, ___obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        // Instance-field target: the owner is __mStack[Value] and the field index
                        // is ValueLow.
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = @end;
                        }
                        else
                        {
                            // A native owner is set through its CLRType.
                            var ___type = __domain.GetType(___obj.GetType()) as CLRType;
                            ___type.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, @end);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // Static-field target, resolved by type id.
                        var ___type = __domain.GetType(ptr_of_this_method->Value);
                        if(___type is ILType)
                        {
                            ((ILType)___type).StaticInstance[ptr_of_this_method->ValueLow] = @end;
                        }
                        else
                        {
                            ((CLRType)___type).SetStaticFieldValue(ptr_of_this_method->ValueLow, @end);
                        }
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // Array-element target: a Vector3 array at __mStack[Value], at index
                        // ValueLow.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as global::UnityEngine.Vector3[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = @end;
                    }
                    break;
            }
            // The end slot is released once its write-back is done.
            __intp.Free(ptr_of_this_method);

            // Write-back for start, two slots below __esp.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.StackObjectReference:
                    {
                        // The referenced stack slot receives the updated start.
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                            CLRBindings.s_UnityEngine_Vector3_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref @start);
                        } else {
                            object ___obj = @start;
                            // The target slot's type decides between a managed-stack entry and an
                            // inline write.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if (___obj is CrossBindingAdaptorType)
                                    ___obj = ((CrossBindingAdaptorType)___obj).ILInstance;
                                __mStack[___dst->Value] = ___obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, ___obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        // Owner object from __mStack[Value], with the field index in ValueLow.
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = @start;
                        }
                        else
                        {
                            var ___type = __domain.GetType(___obj.GetType()) as CLRType;
                            ___type.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, @start);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // Static-field write, keyed by type id and field index.
                        var ___type = __domain.GetType(ptr_of_this_method->Value);
                        if(___type is ILType)
                        {
                            ((ILType)___type).StaticInstance[ptr_of_this_method->ValueLow] = @start;
                        }
                        else
                        {
                            ((CLRType)___type).SetStaticFieldValue(ptr_of_this_method->ValueLow, @start);
                        }
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // Array element at ValueLow in the Vector3 array.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as global::UnityEngine.Vector3[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = @start;
                    }
                    break;
            }
            // start's slot is released before the result is written over it.
            __intp.Free(ptr_of_this_method);

            // The float result's bits go into Value and the slot is tagged Float.
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            // The stack top is one above the result.
            return __ret + 1;
        }

        /// <summary>
        /// Handler for MathLib.ClampAB on three floats passed by value. It reads the three floats
        /// inline from the top three slots, calls the native method in declared parameter order,
        /// and leaves one float where the three arguments were.
        /// </summary>
        static StackObject* ClampAB_17(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Three arguments in and one value out, so the result takes the lowest argument slot.
            // Example: __esp at slot 10 holds fval in 7, A in 8 and B in 9, writes the result to 7
            // and returns 8.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            // B is the last parameter, so it is read from the top slot.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.Single @B = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // A is the middle parameter, read from the bits of the second slot down.
            global::System.Single @A = *(float*)&ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // fval is the first parameter. It lies deepest, in the same slot the result will
            // occupy.
            global::System.Single @fval = *(float*)&ptr_of_this_method->Value;

            // The values are passed in declared order, fval, A, B, even though they were read from
            // the stack in reverse.
            var result_of_this_method = global::MathLib.ClampAB(@fval, @A, @B);

            // The result is tagged Float and overwrites fval's slot.
            __ret->ObjectType = ObjectTypes.Float;
            *(float*)&__ret->Value = result_of_this_method;
            // Returning one past __ret drops the two upper argument slots from the stack.
            return __ret + 1;
        }
    }
}
