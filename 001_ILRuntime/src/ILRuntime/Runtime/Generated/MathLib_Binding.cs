/*
 * Lets interpreted script code call MathLib's static helpers directly instead of through
 * reflection. Register looks up each helper by name and exact parameter list and attaches a
 * handler delegate. The interpreter then calls that handler with a pointer just past the call's
 * arguments on its evaluation stack. Each handler reads its arguments from those slots, turning
 * them into real Unity structs through a registered value-type binder or by boxing, and calls
 * MathLib. It then copies each ref or out argument back to wherever the script's reference points,
 * frees the argument slots and writes the return value into the first argument's slot, so the
 * result replaces the arguments.
 */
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
        /// Attaches one handler per MathLib overload to the AppDomain. It must run before the
        /// script calls these methods, because a call made before registration is not routed to
        /// these handlers. Overloads are matched by exact parameter types, so two overloads with
        /// the same name get separate handlers.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits the search to members declared on MathLib itself, so inherited
            // methods are not found. Public excludes non-public helpers. Instance is included, but
            // every lookup below targets a static method.
            BindingFlags flag = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly;
            // Reused for every lookup below; each GetMethod result is registered right away,
            // before the variable is overwritten.
            MethodBase method;
            // Rebuilt before each lookup with the exact parameter list of the overload wanted, so
            // GetMethod picks that single overload.
            Type[] args;
            // Every lookup in this method runs against this one type.
            Type type = typeof(MathLib);
            // MakeByRefType stands for a ref parameter, so this matches MultiplyPoint(ref
            // Matrix4x4, ref Vector3). A plain Vector3 entry would not match a ref parameter, and
            // GetMethod would return null instead of a nearby overload.
            args = new Type[]{typeof(UnityEngine.Matrix4x4).MakeByRefType(), typeof(UnityEngine.Vector3).MakeByRefType()};
            // With a null binder and null modifiers, reflection uses the default binder, which
            // needs the argument types to match the declared parameters.
            method = type.GetMethod("MultiplyPoint", flag, null, args, null);
            // From here on the interpreter routes MultiplyPoint calls to MultiplyPoint_0 instead
            // of invoking the method itself.
            app.RegisterCLRMethodRedirection(method, MultiplyPoint_0);
            // Same parameter list as MultiplyPoint: a ref matrix followed by a ref vector.
            args = new Type[]{typeof(UnityEngine.Matrix4x4).MakeByRefType(), typeof(UnityEngine.Vector3).MakeByRefType()};
            method = type.GetMethod("MultiplyVector", flag, null, args, null);
            // MultiplyVector_1 below reads the arguments in the same layout as MultiplyPoint_0.
            app.RegisterCLRMethodRedirection(method, MultiplyVector_1);
            // This GetDistanceSq overload takes two Vector2 by ref. A second overload with Vector3
            // parameters is registered further down with its own handler.
            args = new Type[]{typeof(UnityEngine.Vector2).MakeByRefType(), typeof(UnityEngine.Vector2).MakeByRefType()};
            method = type.GetMethod("GetDistanceSq", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetDistanceSq_2);
            args = new Type[]{typeof(UnityEngine.Vector3).MakeByRefType()};
            // A single ref Vector3 parameter. Its handler replaces the lone argument slot with a
            // Vector2 result.
            method = type.GetMethod("ToVector2_XOZ", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ToVector2_XOZ_3);
            args = new Type[]{typeof(UnityEngine.Vector2).MakeByRefType()};
            // The mirror of ToVector2_XOZ: it takes a ref Vector2, and its handler pushes a
            // Vector3.
            method = type.GetMethod("ToVector3_XOZ", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ToVector3_XOZ_4);
            // Sub takes two ref Vector2. Its handler passes the deeper stack slot as the first
            // argument.
            args = new Type[]{typeof(UnityEngine.Vector2).MakeByRefType(), typeof(UnityEngine.Vector2).MakeByRefType()};
            method = type.GetMethod("Sub", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Sub_5);
            args = new Type[]{typeof(UnityEngine.Vector2).MakeByRefType(), typeof(UnityEngine.Vector2).MakeByRefType()};
            // The Vector2 overload of VectorDot. The Vector3 overload is registered later and
            // mapped to a different handler.
            method = type.GetMethod("VectorDot", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, VectorDot_6);
            args = new Type[]{typeof(UnityEngine.Vector2).MakeByRefType(), typeof(UnityEngine.Vector2).MakeByRefType()};
            // GetDirection takes two ref Vector2. GetDirection_7 writes both back after the call.
            method = type.GetMethod("GetDirection", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetDirection_7);
            args = new Type[]{typeof(UnityEngine.Vector2).MakeByRefType(), typeof(UnityEngine.Vector2).MakeByRefType()};
            method = type.GetMethod("GetDistance", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetDistance_8);
            // A by-value float, so no MakeByRefType here, unlike the vector helpers.
            args = new Type[]{typeof(Single)};
            method = type.GetMethod("Abs", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Abs_9);
            args = new Type[]{typeof(Single)};
            // Also a single by-value float.
            method = type.GetMethod("NormalizeRadian", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, NormalizeRadian_10);
            // The Vector3 overload of GetDistanceSq. The parameter types, not the name, tell it
            // apart from the Vector2 overload registered earlier.
            args = new Type[]{typeof(UnityEngine.Vector3).MakeByRefType(), typeof(UnityEngine.Vector3).MakeByRefType()};
            method = type.GetMethod("GetDistanceSq", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetDistanceSq_11);
            // CalculateYaw takes its Vector3 by value, so the type is not made by-ref.
            args = new Type[]{typeof(UnityEngine.Vector3)};
            method = type.GetMethod("CalculateYaw", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, CalculateYaw_12);
            // The Vector3 overload of VectorDot, separate from the Vector2 one above.
            args = new Type[]{typeof(UnityEngine.Vector3).MakeByRefType(), typeof(UnityEngine.Vector3).MakeByRefType()};
            method = type.GetMethod("VectorDot", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, VectorDot_13);
            args = new Type[]{typeof(Single)};
            // One by-value float parameter.
            method = type.GetMethod("FastSqrt2", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, FastSqrt2_14);
            // Two ref Vector3 parameters, matched exactly.
            args = new Type[]{typeof(UnityEngine.Vector3).MakeByRefType(), typeof(UnityEngine.Vector3).MakeByRefType()};
            method = type.GetMethod("GetDistanceSq_XOZ", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetDistanceSq_XOZ_15);
            // In reflection an out parameter has the same by-ref type as a ref parameter, so
            // Boolean& matches the out bool. The camera is passed by value.
            args = new Type[]{typeof(System.Boolean).MakeByRefType(), typeof(UnityEngine.Camera)};
            method = type.GetMethod("GetCameraFustrumPlanes", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetCameraFustrumPlanes_16);
            // Three by-value floats.
            args = new Type[]{typeof(Single), typeof(Single), typeof(Single)};
            method = type.GetMethod("ClampAB", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ClampAB_17);
            // Two ref Vector3. GetDirection_XOZ_Fast_18 handles the call.
            args = new Type[]{typeof(UnityEngine.Vector3).MakeByRefType(), typeof(UnityEngine.Vector3).MakeByRefType()};
            method = type.GetMethod("GetDirection_XOZ_Fast", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetDirection_XOZ_Fast_18);
        }


        /// <summary>
        /// Redirection for MultiplyPoint(ref matrix, ref point). The first parameter sits at __esp
        /// - 2 and the second at __esp - 1. For example, if __esp points at slot N, the matrix is
        /// in N-2, the point in N-1, and after the call the result sits in N-2 and N-1 is returned
        /// as the new top.
        /// </summary>
        static StackObject* MultiplyPoint_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            // Used for type lookups and for boxing and unboxing values that live in the managed
            // object list __mStack.
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The deepest argument slot. The result is written here at the end, which pops both
            // arguments in one step.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // The last parameter is the topmost argument slot.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Starts as a zero vector, then is filled in by one of the two paths below.
            UnityEngine.Vector3 point = new UnityEngine.Vector3();
            // When a Vector3 value-type binder is registered, ParseValue reads the components
            // straight from the stack slot, following any reference, without boxing.
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref point, __intp, ptr_of_this_method, __mStack, false);
            } else {
                // Without a binder, the slot is resolved to the storage it refers to. The value is
                // then read as a boxed object and cast to Vector3.
                ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
                point = (UnityEngine.Vector3)typeof(UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }
            // Moves down to the first parameter's slot.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // Matrix4x4 has no binder check in this handler, so it is always read as an object
            // through RetriveObject and converted, which boxes it.
            UnityEngine.Matrix4x4 matrix = (UnityEngine.Matrix4x4)typeof(UnityEngine.Matrix4x4).CheckCLRTypes(__intp.RetriveObject(ptr_of_this_method, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            // Both arguments go in as local copies passed by ref. Any change MathLib makes reaches
            // only these copies, which is why the switches below copy them back.
            UnityEngine.Vector3 result_of_this_method = MathLib.MultiplyPoint(ref matrix, ref point);

            // Fetched again because the fallback path above may have replaced ptr_of_this_method
            // with the resolved target instead of the argument slot.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The argument slot holds a reference, and its type tells where the script's variable
            // actually lives. Kinds not listed here are left unchanged.
            switch (ptr_of_this_method->ObjectType)
            {
                // The script passed a local or argument that lives on the interpreter stack.
                case ObjectTypes.StackObjectReference:
                    {
                        // Follows the reference to the stack slot that holds the variable.
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        // The binder writes the components back in place, without boxing.
                        if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                            CLRBindings.s_UnityEngine_Vector3_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref point);
                        } else {
                            // Boxed so it can be stored in __mStack or unboxed into the slot.
                            object __obj = point;
                            // Types at or above Object keep their value in __mStack, indexed by
                            // the slot's Value, so the boxed struct replaces that entry.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                // An adaptor object is replaced by its script instance before it
                                // is stored.
                                if(__obj is ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)
                                {
                                    __obj = ((ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)__obj).ILInstance;
                                }
                                __mStack[___dst->Value] = __obj;
                            }
                            else
                            {
                                // Types below Object hold their data inline in the slot, so
                                // UnboxObject writes the value there.
                                ILIntepreter.UnboxObject(___dst, __obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                // The script passed a field of an object. Value indexes the owner in __mStack, and
                // ValueLow is the field index.
                case ObjectTypes.FieldReference:
                    {
                        // Gets the object that owns the field.
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        // A script-defined object stores its fields by index, so the value is
                        // assigned through the indexer.
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = point;
                        }
                        else
                        {
                            // A native object sets the field through its CLRType. ___obj is passed
                            // by ref so that a boxed value-type owner is updated too.
                            var t = __domain.GetType(___obj.GetType()) as ILRuntime.CLR.TypeSystem.CLRType;
                            t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, point);
                        }
                    }
                    break;
                // The script passed a static field. Value identifies the declaring type, and
                // ValueLow the field.
                case ObjectTypes.StaticFieldReference:
                    {
                        // Looks up the type so the static field can be set according to what kind
                        // of type it is.
                        var t = __domain.GetType(ptr_of_this_method->Value);
                        // Script types keep their statics in StaticInstance, indexed by field.
                        if(t is ILRuntime.CLR.TypeSystem.ILType)
                        {
                            ((ILRuntime.CLR.TypeSystem.ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = point;
                        }
                        else
                            ((ILRuntime.CLR.TypeSystem.CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, point);
                    }
                    // Leaves the static-field case.
                    break;
                // The script passed an array element. Value indexes the array in __mStack, and
                // ValueLow is the element index.
                case ObjectTypes.ArrayReference:
                    {
                        // The array is taken from __mStack as a Vector3 array.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as UnityEngine.Vector3[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = point;
                    }
                    break;
            }

            // Releases the second argument slot after its value has been copied out.
            __intp.Free(ptr_of_this_method);

			// Now the first argument, the matrix, gets the same write-back.
			ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
			// Same reference kinds as before. Because Matrix4x4 has no binder here, each case uses
			// the boxed value.
			switch (ptr_of_this_method->ObjectType)
			{
                case ObjectTypes.StackObjectReference:
                    {
                        // Finds the stack slot the matrix reference points to.
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        // The modified matrix is boxed once and used by both branches below.
                        object __obj = matrix;
                        // Object-type storage is replaced in __mStack, and anything else is
                        // unboxed into the slot.
                        if (___dst->ObjectType >= ObjectTypes.Object)
                        {
                            if(__obj is ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)
                            {
                                __obj = ((ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)__obj).ILInstance;
                            }
                            __mStack[___dst->Value] = __obj;
                        }
                        else
                        {
                            // Writes the matrix back into the inline slot.
                            ILIntepreter.UnboxObject(___dst, __obj, __mStack, __domain);
                        }
                    }
                    break;
				case ObjectTypes.FieldReference:
					{
					    // Gets the owner of the matrix field.
					    var ___obj = __mStack[ptr_of_this_method->Value];
					    if(___obj is ILTypeInstance)
					    {
						    ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = matrix;
					    }
					    else
					    {
						    // A native owner sets the field through its CLRType by index.
						    var t = __domain.GetType(___obj.GetType()) as ILRuntime.CLR.TypeSystem.CLRType;
						    t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, matrix);
					    }
					}
					break;
				case ObjectTypes.StaticFieldReference:
					{
					    // Looks up the declaring type of the static matrix field.
					    var t = __domain.GetType(ptr_of_this_method->Value);
					    if(t is ILRuntime.CLR.TypeSystem.ILType)
					    {
						    ((ILRuntime.CLR.TypeSystem.ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = matrix;
					    }
					    else
						    ((ILRuntime.CLR.TypeSystem.CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, matrix);
					}
					break;
                case ObjectTypes.ArrayReference:
                    {
                        // The array is taken from __mStack as a Matrix4x4 array.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as UnityEngine.Matrix4x4[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = matrix;
                    }
                    break;
			}

			// This is the same slot as __ret, so it is freed only after the write-back and before
			// the result overwrites it.
			__intp.Free(ptr_of_this_method);
            // With the binder, the result is written straight into __ret, and __ret + 1 is
            // returned as the new stack top.
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.PushValue(ref result_of_this_method, __intp, __ret, __mStack);
                return __ret + 1;
            }
            // Without it, PushObject stores the result at __ret and returns the pointer just above
            // it.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method, false);
        }

        /// <summary>
        /// Redirection for MultiplyVector(ref matrix, ref vector). It follows the same steps as
        /// MultiplyPoint_0: read the vector at __esp - 1 and the matrix at __esp - 2, call, write
        /// both back, then push a Vector3 over the matrix slot.
        /// </summary>
        static StackObject* MultiplyVector_1(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Two arguments are popped, so the Vector3 result lands where the matrix was.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UnityEngine.Vector3 vector = new UnityEngine.Vector3();
            // Binder path for the vector. Without a binder, it falls back to boxing through the
            // resolved reference.
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref vector, __intp, ptr_of_this_method, __mStack, false);
            } else {
                // ptr_of_this_method now points at the target storage, so it is reset before the
                // write-back.
                ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
                vector = (UnityEngine.Vector3)typeof(UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // The matrix is read as an object. No value-type binder is used for it.
            UnityEngine.Matrix4x4 matrix = (UnityEngine.Matrix4x4)typeof(UnityEngine.Matrix4x4).CheckCLRTypes(__intp.RetriveObject(ptr_of_this_method, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            // The locals are passed by ref, so any change MathLib makes has to be copied back to
            // the script's storage below.
            UnityEngine.Vector3 result_of_this_method = MathLib.MultiplyVector(ref matrix, ref vector);

            // Back to the vector argument's own slot to find out what kind of reference the script
            // passed.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            switch (ptr_of_this_method->ObjectType)
            {
                // A reference to an interpreter stack slot.
                case ObjectTypes.StackObjectReference:
                    {
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                            // The binder copies the components back into the referenced slot.
                            CLRBindings.s_UnityEngine_Vector3_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref vector);
                        } else {
                            object __obj = vector;
                            // Object-type slots point into __mStack, and the others hold the value
                            // inline.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if(__obj is ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)
                                {
                                    __obj = ((ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)__obj).ILInstance;
                                }
                                __mStack[___dst->Value] = __obj;
                            }
                            else
                            {
                                // The inline storage gets the unboxed Vector3.
                                ILIntepreter.UnboxObject(___dst, __obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                // Instance field: the owner comes from __mStack[Value], and the field index from
                // ValueLow.
                case ObjectTypes.FieldReference:
                    {
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = vector;
                        }
                        else
                        {
                            // A native owner is updated through its CLRType.
                            var t = __domain.GetType(___obj.GetType()) as ILRuntime.CLR.TypeSystem.CLRType;
                            t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, vector);
                        }
                    }
                    break;
                // Static field: the type id is in Value and the field index in ValueLow.
                case ObjectTypes.StaticFieldReference:
                    {
                        var t = __domain.GetType(ptr_of_this_method->Value);
                        if(t is ILRuntime.CLR.TypeSystem.ILType)
                        {
                            ((ILRuntime.CLR.TypeSystem.ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = vector;
                        }
                        else
                            ((ILRuntime.CLR.TypeSystem.CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, vector);
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // An element of a Vector3 array stored in __mStack.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as UnityEngine.Vector3[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = vector;
                    }
                    break;
            }

            // The vector slot is released before the matrix is handled.
            __intp.Free(ptr_of_this_method);

			// Write-back of the matrix, the first parameter.
			ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
			switch (ptr_of_this_method->ObjectType)
			{
                case ObjectTypes.StackObjectReference:
                    {
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        // Boxed once for either kind of storage.
                        object __obj = matrix;
                        if (___dst->ObjectType >= ObjectTypes.Object)
                        {
                            if(__obj is ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)
                            {
                                __obj = ((ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)__obj).ILInstance;
                            }
                            __mStack[___dst->Value] = __obj;
                        }
                        else
                        {
                            // A matrix held inline in the stack slot is overwritten by unboxing.
                            ILIntepreter.UnboxObject(___dst, __obj, __mStack, __domain);
                        }
                    }
                    break;
				case ObjectTypes.FieldReference:
					{
					    var ___obj = __mStack[ptr_of_this_method->Value];
					    if(___obj is ILTypeInstance)
					    {
						    ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = matrix;
					    }
					    else
					    {
						    // A native object that owns a matrix field.
						    var t = __domain.GetType(___obj.GetType()) as ILRuntime.CLR.TypeSystem.CLRType;
						    t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, matrix);
					    }
					}
					break;
				case ObjectTypes.StaticFieldReference:
					{
					    // A static matrix field on a script type or a native type.
					    var t = __domain.GetType(ptr_of_this_method->Value);
					    if(t is ILRuntime.CLR.TypeSystem.ILType)
					    {
						    ((ILRuntime.CLR.TypeSystem.ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = matrix;
					    }
					    else
						    ((ILRuntime.CLR.TypeSystem.CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, matrix);
					}
					break;
                case ObjectTypes.ArrayReference:
                    {
                        // An element of a Matrix4x4 array.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as UnityEngine.Matrix4x4[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = matrix;
                    }
                    break;
			}

			// Freed last because the result is about to occupy this slot.
			__intp.Free(ptr_of_this_method);
            // The result is pushed through the Vector3 binder when one is registered, otherwise
            // through PushObject.
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.PushValue(ref result_of_this_method, __intp, __ret, __mStack);
                return __ret + 1;
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method, false);
        }

        /// <summary>
        /// Redirection for ToVector2_XOZ(ref v3). With only one argument, __ret and the argument
        /// are the same slot. If __esp is N, the Vector3 is read from N-1, the Vector2 result is
        /// written to N-1, and N is returned.
        /// </summary>
        static StackObject* ToVector2_XOZ_3(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // One argument, so the result replaces it directly.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UnityEngine.Vector3 v3 = new UnityEngine.Vector3();
            // The input is a Vector3, so the Vector3 binder reads it. The result uses the Vector2
            // binder instead.
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref v3, __intp, ptr_of_this_method, __mStack, false);
            } else {
                ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
                // Boxed fallback when no Vector3 binder is set.
                v3 = (UnityEngine.Vector3)typeof(UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }

            // v3 is passed by ref, so it is copied back in case MathLib changed it.
            UnityEngine.Vector2 result_of_this_method = MathLib.ToVector2_XOZ(ref v3);

            // The slot is fetched again because the fallback path may have redirected the pointer
            // to the resolved target.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.StackObjectReference:
                    {
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                            // The binder writes the Vector3 back into the referenced stack slot.
                            CLRBindings.s_UnityEngine_Vector3_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref v3);
                        } else {
                            object __obj = v3;
                            // The slot's type decides between replacing an entry in __mStack and
                            // unboxing in place.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if(__obj is ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)
                                {
                                    __obj = ((ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)__obj).ILInstance;
                                }
                                __mStack[___dst->Value] = __obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, __obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        // Finds the object whose Vector3 field was passed by ref.
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = v3;
                        }
                        else
                        {
                            // A native owner's field is set through its CLRType, with ___obj
                            // passed by ref.
                            var t = __domain.GetType(___obj.GetType()) as ILRuntime.CLR.TypeSystem.CLRType;
                            t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, v3);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // A static Vector3 field, resolved from the type id in Value.
                        var t = __domain.GetType(ptr_of_this_method->Value);
                        if(t is ILRuntime.CLR.TypeSystem.ILType)
                        {
                            ((ILRuntime.CLR.TypeSystem.ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = v3;
                        }
                        else
                            ((ILRuntime.CLR.TypeSystem.CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, v3);
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // A Vector3 array element passed by ref.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as UnityEngine.Vector3[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = v3;
                    }
                    break;
            }

            // Frees the only argument slot before the Vector2 result is written into it.
            __intp.Free(ptr_of_this_method);
            // The Vector2 binder writes the result into __ret when present, and __ret + 1 becomes
            // the new top.
            if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector2_Binding_Binder.PushValue(ref result_of_this_method, __intp, __ret, __mStack);
                return __ret + 1;
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method, false);
        }

        /// <summary>
        /// Redirection for ToVector3_XOZ(ref v2). It is the reverse of ToVector2_XOZ_3: it reads a
        /// Vector2 from the single argument slot and writes a Vector3 result back into that same
        /// slot.
        /// </summary>
        static StackObject* ToVector3_XOZ_4(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The single argument slot also receives the result.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UnityEngine.Vector2 v2 = new UnityEngine.Vector2();
            // The Vector2 binder reads the input. The Vector3 binder is used only for the result.
            if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector2_Binding_Binder.ParseValue(ref v2, __intp, ptr_of_this_method, __mStack, false);
            } else {
                ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
                // Without a Vector2 binder, the value is boxed and converted.
                v2 = (UnityEngine.Vector2)typeof(UnityEngine.Vector2).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }

            // v2 is a local copy, and the write-back below copies any change to it back.
            UnityEngine.Vector3 result_of_this_method = MathLib.ToVector3_XOZ(ref v2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The reference kind decides where the Vector2 is copied back to.
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.StackObjectReference:
                    {
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                            // Copies the components back into the referenced stack slot through
                            // the binder.
                            CLRBindings.s_UnityEngine_Vector2_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref v2);
                        } else {
                            object __obj = v2;
                            // Object-type storage lives in __mStack, and other types are inline.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if(__obj is ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)
                                {
                                    __obj = ((ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)__obj).ILInstance;
                                }
                                __mStack[___dst->Value] = __obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, __obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        // Gets the owner of the referenced Vector2 field.
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = v2;
                        }
                        else
                        {
                            // A native owner is updated by field index through its CLRType.
                            var t = __domain.GetType(___obj.GetType()) as ILRuntime.CLR.TypeSystem.CLRType;
                            t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, v2);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // Looks up the declaring type of a static Vector2 field.
                        var t = __domain.GetType(ptr_of_this_method->Value);
                        if(t is ILRuntime.CLR.TypeSystem.ILType)
                        {
                            ((ILRuntime.CLR.TypeSystem.ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = v2;
                        }
                        else
                            ((ILRuntime.CLR.TypeSystem.CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, v2);
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // A Vector2 array element.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as UnityEngine.Vector2[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = v2;
                    }
                    break;
            }

            // Released before the result overwrites the slot.
            __intp.Free(ptr_of_this_method);
            // The result is a Vector3, so the Vector3 binder is checked here, not the Vector2 one.
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.PushValue(ref result_of_this_method, __intp, __ret, __mStack);
                return __ret + 1;
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method, false);
        }

        /// <summary>
        /// Redirection for Sub(ref a, ref b) on Vector2. The local v2_1 comes from __esp - 1, which
        /// is the second parameter, and v2_2 comes from __esp - 2, which is the first. The call
        /// passes v2_2 first so the order matches the script's call.
        /// </summary>
        static StackObject* Sub_5(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Both arguments are popped, and the Vector2 result occupies the first one's slot.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The second parameter, from the top slot.
            UnityEngine.Vector2 v2_1 = new UnityEngine.Vector2();
            if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                // Binder path for reading a Vector2. The else branch boxes through the resolved
                // reference.
                CLRBindings.s_UnityEngine_Vector2_Binding_Binder.ParseValue(ref v2_1, __intp, ptr_of_this_method, __mStack, false);
            } else {
                ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
                v2_1 = (UnityEngine.Vector2)typeof(UnityEngine.Vector2).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }
            // The first parameter, one slot deeper.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            UnityEngine.Vector2 v2_2 = new UnityEngine.Vector2();
            if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                // Parsed separately because each argument may be a different kind of reference.
                CLRBindings.s_UnityEngine_Vector2_Binding_Binder.ParseValue(ref v2_2, __intp, ptr_of_this_method, __mStack, false);
            } else {
                ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
                v2_2 = (UnityEngine.Vector2)typeof(UnityEngine.Vector2).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }

            // v2_2 comes first because it came from the deeper slot, the first parameter. Swapping
            // these would reverse the operands.
            UnityEngine.Vector2 result_of_this_method = MathLib.Sub(ref v2_2, ref v2_1);

            // Write-back of v2_1 to its own reference target, since both parameters are ref.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.StackObjectReference:
                    {
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                            // The binder writes v2_1 back into the referenced stack slot.
                            CLRBindings.s_UnityEngine_Vector2_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref v2_1);
                        } else {
                            object __obj = v2_1;
                            // Replaces the entry in __mStack for object-type slots, and otherwise
                            // unboxes inline.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if(__obj is ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)
                                {
                                    __obj = ((ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)__obj).ILInstance;
                                }
                                __mStack[___dst->Value] = __obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, __obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        // The owner of a referenced Vector2 field.
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = v2_1;
                        }
                        else
                        {
                            // A native owner's field is set through its CLRType.
                            var t = __domain.GetType(___obj.GetType()) as ILRuntime.CLR.TypeSystem.CLRType;
                            t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, v2_1);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // A static field, looked up from the type id in Value.
                        var t = __domain.GetType(ptr_of_this_method->Value);
                        if(t is ILRuntime.CLR.TypeSystem.ILType)
                        {
                            ((ILRuntime.CLR.TypeSystem.ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = v2_1;
                        }
                        else
                            ((ILRuntime.CLR.TypeSystem.CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, v2_1);
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // A Vector2 array element referenced by the second argument.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as UnityEngine.Vector2[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = v2_1;
                    }
                    break;
            }

            // The second slot is freed before the first one is handled.
            __intp.Free(ptr_of_this_method);

			// Write-back of v2_2, the first parameter, which still uses the slot that will hold
			// the result.
			ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
			switch (ptr_of_this_method->ObjectType)
			{
                case ObjectTypes.StackObjectReference:
                    {
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                            // The binder copies v2_2 back when it is available.
                            CLRBindings.s_UnityEngine_Vector2_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref v2_2);
                        } else {
                            object __obj = v2_2;
                            // The same choice between __mStack and inline storage as above.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if(__obj is ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)
                                {
                                    __obj = ((ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)__obj).ILInstance;
                                }
                                __mStack[___dst->Value] = __obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, __obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
				case ObjectTypes.FieldReference:
					{
					    // Gets the object whose field the first argument referred to.
					    var ___obj = __mStack[ptr_of_this_method->Value];
					    if(___obj is ILTypeInstance)
					    {
						    ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = v2_2;
					    }
					    else
					    {
						    // Updates a native object's field by index.
						    var t = __domain.GetType(___obj.GetType()) as ILRuntime.CLR.TypeSystem.CLRType;
						    t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, v2_2);
					    }
					}
					break;
				case ObjectTypes.StaticFieldReference:
					{
					    // A static field target for the first argument.
					    var t = __domain.GetType(ptr_of_this_method->Value);
					    if(t is ILRuntime.CLR.TypeSystem.ILType)
					    {
						    ((ILRuntime.CLR.TypeSystem.ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = v2_2;
					    }
					    else
						    ((ILRuntime.CLR.TypeSystem.CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, v2_2);
					}
					break;
                case ObjectTypes.ArrayReference:
                    {
                        // An array element target for the first argument.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as UnityEngine.Vector2[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = v2_2;
                    }
                    break;
			}

			// Freed only after the write-back, because __ret is this same slot.
			__intp.Free(ptr_of_this_method);
            // Writes the Vector2 difference into __ret, either through the binder or through
            // PushObject.
            if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector2_Binding_Binder.PushValue(ref result_of_this_method, __intp, __ret, __mStack);
                return __ret + 1;
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method, false);
        }

        /// <summary>
        /// Redirection for GetDirection(ref, ref) on Vector2. The local named from is read from the
        /// top slot, the second parameter. The local named to is read from __esp - 2, the first
        /// parameter, and is passed first.
        /// </summary>
        static StackObject* GetDirection_7(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The result replaces the two arguments, starting at the deeper slot.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // @ lets the contextual keyword from be used as a local name.
            UnityEngine.Vector2 @from = new UnityEngine.Vector2();
            // Reads the second parameter through the Vector2 binder when one is registered.
            if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector2_Binding_Binder.ParseValue(ref @from, __intp, ptr_of_this_method, __mStack, false);
            } else {
                ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
                // Boxed fallback: follows the reference and converts to Vector2.
                @from = (UnityEngine.Vector2)typeof(UnityEngine.Vector2).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }
            // Moves to the first parameter's slot.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            UnityEngine.Vector2 to = new UnityEngine.Vector2();
            if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector2_Binding_Binder.ParseValue(ref to, __intp, ptr_of_this_method, __mStack, false);
            } else {
                ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
                to = (UnityEngine.Vector2)typeof(UnityEngine.Vector2).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }

            // to comes from the first parameter's slot and from from the second, so the order
            // matches the call the script made.
            UnityEngine.Vector2 result_of_this_method = MathLib.GetDirection(ref to, ref @from);

            // Starts the write-back with the top slot, the local named from.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.StackObjectReference:
                    {
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                            // The binder writes the components into the referenced stack slot.
                            CLRBindings.s_UnityEngine_Vector2_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref @from);
                        } else {
                            object __obj = @from;
                            // Object-type slots are replaced in __mStack, and other slots are
                            // unboxed in place.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if(__obj is ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)
                                {
                                    __obj = ((ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)__obj).ILInstance;
                                }
                                __mStack[___dst->Value] = __obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, __obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        // The owner of a referenced instance field.
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = @from;
                        }
                        else
                        {
                            // A native owner is updated through its CLRType.
                            var t = __domain.GetType(___obj.GetType()) as ILRuntime.CLR.TypeSystem.CLRType;
                            t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, @from);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // A static field whose type id is in Value.
                        var t = __domain.GetType(ptr_of_this_method->Value);
                        if(t is ILRuntime.CLR.TypeSystem.ILType)
                        {
                            ((ILRuntime.CLR.TypeSystem.ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = @from;
                        }
                        else
                            ((ILRuntime.CLR.TypeSystem.CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, @from);
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // A Vector2 array element.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as UnityEngine.Vector2[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = @from;
                    }
                    break;
            }

            // Releases the top argument slot.
            __intp.Free(ptr_of_this_method);

			// Write-back of the first parameter, the local named to.
			ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
			switch (ptr_of_this_method->ObjectType)
			{
                case ObjectTypes.StackObjectReference:
                    {
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                            // Copies to back through the binder when it is available.
                            CLRBindings.s_UnityEngine_Vector2_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref to);
                        } else {
                            object __obj = to;
                            // Chooses between __mStack storage and inline storage.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if(__obj is ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)
                                {
                                    __obj = ((ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)__obj).ILInstance;
                                }
                                __mStack[___dst->Value] = __obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, __obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
				case ObjectTypes.FieldReference:
					{
					    // The owner object of the referenced field.
					    var ___obj = __mStack[ptr_of_this_method->Value];
					    if(___obj is ILTypeInstance)
					    {
						    ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = to;
					    }
					    else
					    {
						    // A native owner's field is set by index.
						    var t = __domain.GetType(___obj.GetType()) as ILRuntime.CLR.TypeSystem.CLRType;
						    t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, to);
					    }
					}
					break;
				case ObjectTypes.StaticFieldReference:
					{
					    // Static field target.
					    var t = __domain.GetType(ptr_of_this_method->Value);
					    if(t is ILRuntime.CLR.TypeSystem.ILType)
					    {
						    ((ILRuntime.CLR.TypeSystem.ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = to;
					    }
					    else
						    ((ILRuntime.CLR.TypeSystem.CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, to);
					}
					break;
                case ObjectTypes.ArrayReference:
                    {
                        // Array element target.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as UnityEngine.Vector2[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = to;
                    }
                    break;
			}

			// Freed after the write-back and before the result fills this slot.
			__intp.Free(ptr_of_this_method);
            // Pushes the Vector2 direction into __ret.
            if (CLRBindings.s_UnityEngine_Vector2_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector2_Binding_Binder.PushValue(ref result_of_this_method, __intp, __ret, __mStack);
                return __ret + 1;
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method, false);
        }

        /// <summary>
        /// Redirection for GetCameraFustrumPlanes(out bool, Camera). The camera is the top slot and
        /// is passed by value. The out bool is in the deeper slot, which is then written back and
        /// replaced by the returned GPlane array.
        /// </summary>
        static StackObject* GetCameraFustrumPlanes_16(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Two arguments are popped, and the array reference takes their place at the deeper
            // slot.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The camera is a reference type, so it is converted without the IsValueType flag.
            UnityEngine.Camera camera = (UnityEngine.Camera)typeof(UnityEngine.Camera).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // A bool is stored on the interpreter stack as an integer, so it counts as true only
            // when the value is 1. Because the parameter is out, MathLib must assign it before
            // returning, so the value read here is overwritten.
            System.Boolean isScene = __intp.RetriveInt32(ptr_of_this_method, __mStack) == 1;
            // The call passes isScene as out, matching the by-ref Boolean lookup in Register.
            MathLib.GPlane[] result_of_this_method = MathLib.GetCameraFustrumPlanes(out isScene, camera);

            // The camera slot is freed without a write-back because the camera is not passed by
            // reference.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);

            __intp.Free(ptr_of_this_method);

			// Only the out bool needs to be written back.
			ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
			switch (ptr_of_this_method->ObjectType)
			{
                // A stack-slot target receives the bool as an Integer, 1 for true and 0 for false,
                // the same encoding that the read above expects.
                case ObjectTypes.StackObjectReference:
                    {
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        // The type is set explicitly so the slot is treated as a primitive integer
                        // from now on.
                        ___dst->ObjectType = ObjectTypes.Integer;
                        ___dst->Value = isScene ? 1 : 0;
                    }
                    break;
				case ObjectTypes.FieldReference:
					{
					    // The owner of a referenced bool field.
					    var ___obj = __mStack[ptr_of_this_method->Value];
					    if(___obj is ILTypeInstance)
					    {
						    ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = isScene;
					    }
					    else
					    {
						    // A native owner's bool field is set through its CLRType.
						    var t = __domain.GetType(___obj.GetType()) as ILRuntime.CLR.TypeSystem.CLRType;
						    t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, isScene);
					    }
					}
					break;
				case ObjectTypes.StaticFieldReference:
					{
					    // A static bool field target.
					    var t = __domain.GetType(ptr_of_this_method->Value);
					    if(t is ILRuntime.CLR.TypeSystem.ILType)
					    {
						    ((ILRuntime.CLR.TypeSystem.ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = isScene;
					    }
					    else
						    ((ILRuntime.CLR.TypeSystem.CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, isScene);
					}
					break;
                case ObjectTypes.ArrayReference:
                    {
                        // An element of a bool array stored in __mStack.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as System.Boolean[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = isScene;
                    }
                    break;
			}

			// Freed before the array result is written into the same slot.
			__intp.Free(ptr_of_this_method);
            // The result is an array, a reference type, so PushObject stores it at __ret and
            // returns the new top. No value-type binder is involved.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Redirection for GetDirection_XOZ_Fast(ref, ref) on Vector3. The local named from is the
        /// top slot, the second parameter. The local named to is the deeper slot, the first
        /// parameter, and is passed first.
        /// </summary>
        static StackObject* GetDirection_XOZ_Fast_18(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Two Vector3 arguments are popped, and the Vector3 result takes the first one's slot.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Without the @ prefix used in GetDirection_7, this still compiles because from is
            // only a contextual keyword.
            UnityEngine.Vector3 from = new UnityEngine.Vector3();
            // Binder read of the second parameter.
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref from, __intp, ptr_of_this_method, __mStack, false);
            } else {
                ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
                // Boxed fallback through the resolved reference.
                from = (UnityEngine.Vector3)typeof(UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }
            // The first parameter, one slot deeper.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            UnityEngine.Vector3 to = new UnityEngine.Vector3();
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                // Binder read of the first parameter.
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref to, __intp, ptr_of_this_method, __mStack, false);
            } else {
                ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
                to = (UnityEngine.Vector3)typeof(UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            }

            // The argument order mirrors the stack: the deeper slot goes first.
            UnityEngine.Vector3 result_of_this_method = MathLib.GetDirection_XOZ_Fast(ref to, ref from);

            // Write-back starts with the top slot, the local named from.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.StackObjectReference:
                    {
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                            // The binder copies the vector back into the referenced stack slot.
                            CLRBindings.s_UnityEngine_Vector3_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref from);
                        } else {
                            object __obj = from;
                            // Object-type storage is replaced in __mStack, and other storage is
                            // unboxed inline.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if(__obj is ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)
                                {
                                    __obj = ((ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)__obj).ILInstance;
                                }
                                __mStack[___dst->Value] = __obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, __obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        // The owner of the referenced Vector3 field.
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = from;
                        }
                        else
                        {
                            // A native owner's field is updated through its CLRType.
                            var t = __domain.GetType(___obj.GetType()) as ILRuntime.CLR.TypeSystem.CLRType;
                            t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, from);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // A static Vector3 field target.
                        var t = __domain.GetType(ptr_of_this_method->Value);
                        if(t is ILRuntime.CLR.TypeSystem.ILType)
                        {
                            ((ILRuntime.CLR.TypeSystem.ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = from;
                        }
                        else
                            ((ILRuntime.CLR.TypeSystem.CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, from);
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // A Vector3 array element target.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as UnityEngine.Vector3[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = from;
                    }
                    break;
            }

            // Releases the top argument slot.
            __intp.Free(ptr_of_this_method);

			// Write-back of the local named to, the first parameter.
			ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
			switch (ptr_of_this_method->ObjectType)
			{
                case ObjectTypes.StackObjectReference:
                    {
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                            // The binder copies to back when it is registered.
                            CLRBindings.s_UnityEngine_Vector3_Binding_Binder.WriteBackValue(__domain, ptr_of_this_method, __mStack, ref to);
                        } else {
                            object __obj = to;
                            // The same choice between __mStack and inline storage.
                            if (___dst->ObjectType >= ObjectTypes.Object)
                            {
                                if(__obj is ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)
                                {
                                    __obj = ((ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType)__obj).ILInstance;
                                }
                                __mStack[___dst->Value] = __obj;
                            }
                            else
                            {
                                ILIntepreter.UnboxObject(___dst, __obj, __mStack, __domain);
                            }
                        }
                    }
                    break;
				case ObjectTypes.FieldReference:
					{
					    // Gets the owner of the field the first argument referred to.
					    var ___obj = __mStack[ptr_of_this_method->Value];
					    if(___obj is ILTypeInstance)
					    {
						    ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = to;
					    }
					    else
					    {
						    // A native owner is updated by field index.
						    var t = __domain.GetType(___obj.GetType()) as ILRuntime.CLR.TypeSystem.CLRType;
						    t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, to);
					    }
					}
					break;
				case ObjectTypes.StaticFieldReference:
					{
					    // A static field target for the first argument.
					    var t = __domain.GetType(ptr_of_this_method->Value);
					    if(t is ILRuntime.CLR.TypeSystem.ILType)
					    {
						    ((ILRuntime.CLR.TypeSystem.ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = to;
					    }
					    else
						    ((ILRuntime.CLR.TypeSystem.CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, to);
					}
					break;
                case ObjectTypes.ArrayReference:
                    {
                        // An array element target for the first argument.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as UnityEngine.Vector3[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = to;
                    }
                    break;
			}

			// Freed after its write-back, since the result is written into this same slot next.
			__intp.Free(ptr_of_this_method);
            // The Vector3 binder writes the result into __ret and returns __ret + 1. Without the
            // binder, PushObject does the same through boxing.
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.PushValue(ref result_of_this_method, __intp, __ret, __mStack);
                return __ret + 1;
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method, false);
        }



    }
}
