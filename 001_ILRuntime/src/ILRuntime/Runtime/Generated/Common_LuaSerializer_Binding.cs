/*
 * Registers native handlers with an ILRuntime AppDomain so that interpreted calls to particular
 * LuaSerializer methods run the C# wrappers below instead. The wrappers cover fixed generic
 * instantiations of ReadTableValue, ReadTableValueList and RegisterUserDataDeserializer, plus the
 * non-generic TableToStack. Each wrapper reads its arguments off the interpreter stack, starting
 * from the top slot, which holds the last argument, and working down to the first. It then calls
 * the real LuaSerializer method and writes the result into the slot that held the first argument.
 * For Vector3 and Quaternion, the wrappers use the value-type binders stored in static fields of
 * CLRBindings when those fields are set, and otherwise fall back to boxing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Common;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using UnityEngine;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;
using ClrExtensions = ILRuntime.CLR.Utils.Extensions;
using TypeFlags = ILRuntime.CLR.Utils.Extensions.TypeFlags;
using Table = UniLuax.LuaTinker.Table;

namespace ILRuntime.Runtime.Generated {
    internal partial class Common_LuaSerializer_Binding {
        /// <summary>
        /// Register must run before interpreted code calls these methods, because each redirection
        /// is keyed on the exact closed MethodBase built here. Any instantiation whose generic
        /// definition cannot be found is skipped without an error.
        /// </summary>
        public static unsafe void Register(AppDomain app) {
            // These flags are used only for the non-generic TableToStack lookup. DeclaredOnly
            // limits that lookup to members declared on LuaSerializer itself, not ones it
            // inherits.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(LuaSerializer);
            // Maps each method name to every generic method definition with that name. Overloads
            // that share a name, such as the two-parameter and three-parameter ReadTableValue
            // forms matched below, end up in one list and are told apart later by their parameter
            // types.
            Dictionary<string, List<MethodInfo>> genericMethods = new Dictionary<string, List<MethodInfo>>();
            List<MethodInfo> list = null;
            // GetMethods() with no flags returns the public instance and static methods.
            // Non-generic methods and already-closed generic methods fail the
            // IsGenericMethodDefinition test and are ignored.
            foreach (MethodInfo info in type.GetMethods()) {
                if (info.IsGenericMethodDefinition) {
                    // On the first definition seen for a name, TryGetValue leaves list null, so a
                    // fresh list is created and stored before the Add below.
                    if (!genericMethods.TryGetValue(info.Name, out list)) {
                        list = new List<MethodInfo>();
                        genericMethods[info.Name] = list;
                    }
                    list.Add(info);
                }
            }

            // The args array holds the generic arguments to close over. It is rebuilt for each
            // instantiation, because MakeGenericMethod and the matcher both read it.
            args = new Type[] { typeof(Gender) };
            // When no generic definition named ReadTableValue exists, this whole instantiation is
            // skipped and no redirection is registered for it.
            if (genericMethods.TryGetValue("ReadTableValue", out list)) {
                foreach (MethodInfo candidate in list) {
                    // A candidate is accepted only when MatchGenericParameters agrees that it fits
                    // these generic arguments, the Gender return type and the three parameter
                    // types (Table, string, Gender). This is the step that picks the overload
                    // taking a default value over the two-parameter one.
                    if (Extensions.MatchGenericParameters(candidate, args, typeof(Gender), new Type[] { typeof(Table), typeof(string), typeof(Gender) })) {
                        // MakeGenericMethod turns the open definition into ReadTableValue<Gender>.
                        // That closed method is the key the interpreter uses to find the
                        // redirection.
                        method = candidate.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, ReadTableValue_0);
                        // The first matching candidate wins. Stopping here keeps a second
                        // candidate from re-registering the same closed method.
                        break;
                    }
                }
            }

            // TableToStack is looked up directly by name and exact parameter list, (LuaTable),
            // since it has no generic definition to match.
            args = new Type[] { typeof(UniLuax.LuaTable) };
            method = type.GetMethod("TableToStack", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, TableToStack_1);

            // This is the Vector3 overload with a default value. Its wrapper, ReadTableValue_2,
            // may go through a value-type binder rather than boxing.
            args = new Type[] { typeof(Vector3) };
            if (genericMethods.TryGetValue("ReadTableValue", out list)) {
                foreach (MethodInfo candidate in list) {
                    if (Extensions.MatchGenericParameters(candidate, args, typeof(Vector3), new Type[] { typeof(Table), typeof(string), typeof(Vector3) })) {
                        method = candidate.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, ReadTableValue_2);
                        break;
                    }
                }
            }

            args = new Type[] { typeof(Quaternion) };
            if (genericMethods.TryGetValue("ReadTableValue", out list)) {
                foreach (MethodInfo candidate in list) {
                    if (Extensions.MatchGenericParameters(candidate, args, typeof(Quaternion), new Type[] { typeof(Table), typeof(string), typeof(Quaternion) })) {
                        method = candidate.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, ReadTableValue_3);
                        break;
                    }
                }
            }

            // The generic argument is ILTypeInstance, so this binding targets the
            // ReadTableValueList instantiation over the interpreter's own object type. The matcher
            // expects a List<ILTypeInstance> return and a (Table, string, int) parameter list.
            args = new Type[] { typeof(ILTypeInstance) };
            if (genericMethods.TryGetValue("ReadTableValueList", out list)) {
                foreach (MethodInfo candidate in list) {
                    if (Extensions.MatchGenericParameters(candidate, args, typeof(List<ILTypeInstance>), new Type[] { typeof(Table), typeof(string), typeof(int) })) {
                        method = candidate.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, ReadTableValueList_4);
                        break;
                    }
                }
            }

            // This reuses the ReadTableValueList definitions, this time closed over string. The
            // generic argument alone separates it from the ILTypeInstance case above.
            args = new Type[] { typeof(string) };
            if (genericMethods.TryGetValue("ReadTableValueList", out list)) {
                foreach (MethodInfo candidate in list) {
                    if (Extensions.MatchGenericParameters(candidate, args, typeof(List<string>), new Type[] { typeof(Table), typeof(string), typeof(int) })) {
                        method = candidate.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, ReadTableValueList_5);
                        break;
                    }
                }
            }

            // From here on several matches pass only (Table, string). These select the
            // ReadTableValue overload without a default value, as distinct from the
            // three-parameter form used for Gender, Vector3 and Quaternion.
            args = new Type[] { typeof(CameraClearFlags) };
            if (genericMethods.TryGetValue("ReadTableValue", out list)) {
                foreach (MethodInfo candidate in list) {
                    if (Extensions.MatchGenericParameters(candidate, args, typeof(CameraClearFlags), new Type[] { typeof(Table), typeof(string) })) {
                        method = candidate.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, ReadTableValue_6);
                        break;
                    }
                }
            }

            args = new Type[] { typeof(Color) };
            if (genericMethods.TryGetValue("ReadTableValue", out list)) {
                foreach (MethodInfo candidate in list) {
                    if (Extensions.MatchGenericParameters(candidate, args, typeof(Color), new Type[] { typeof(Table), typeof(string) })) {
                        method = candidate.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, ReadTableValue_7);
                        break;
                    }
                }
            }

            // The float instantiation is registered twice: here with the two-parameter overload,
            // and again below with a float default. The differing parameter lists make them
            // separate closed methods with separate handlers.
            args = new Type[] { typeof(float) };
            if (genericMethods.TryGetValue("ReadTableValue", out list)) {
                foreach (MethodInfo candidate in list) {
                    if (Extensions.MatchGenericParameters(candidate, args, typeof(float), new Type[] { typeof(Table), typeof(string) })) {
                        method = candidate.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, ReadTableValue_8);
                        break;
                    }
                }
            }

            args = new Type[] { typeof(AnimationCurve) };
            if (genericMethods.TryGetValue("ReadTableValue", out list)) {
                foreach (MethodInfo candidate in list) {
                    if (Extensions.MatchGenericParameters(candidate, args, typeof(AnimationCurve), new Type[] { typeof(Table), typeof(string) })) {
                        method = candidate.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, ReadTableValue_9);
                        break;
                    }
                }
            }

            // This is the string instantiation of ReadTableValue, where both the key and the
            // default are strings. It is distinct from the ReadTableValueList<string> binding
            // above, which uses a different method name.
            args = new Type[] { typeof(string) };
            if (genericMethods.TryGetValue("ReadTableValue", out list)) {
                foreach (MethodInfo candidate in list) {
                    if (Extensions.MatchGenericParameters(candidate, args, typeof(string), new Type[] { typeof(Table), typeof(string), typeof(string) })) {
                        method = candidate.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, ReadTableValue_10);
                        break;
                    }
                }
            }

            args = new Type[] { typeof(bool) };
            if (genericMethods.TryGetValue("ReadTableValue", out list)) {
                foreach (MethodInfo candidate in list) {
                    if (Extensions.MatchGenericParameters(candidate, args, typeof(bool), new Type[] { typeof(Table), typeof(string), typeof(bool) })) {
                        method = candidate.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, ReadTableValue_11);
                        break;
                    }
                }
            }

            // TransformInfo is a type nested in LuaSerializer. It is read with the two-parameter
            // overload, so no default is passed.
            args = new Type[] { typeof(LuaSerializer.TransformInfo) };
            if (genericMethods.TryGetValue("ReadTableValue", out list)) {
                foreach (MethodInfo candidate in list) {
                    if (Extensions.MatchGenericParameters(candidate, args, typeof(LuaSerializer.TransformInfo), new Type[] { typeof(Table), typeof(string) })) {
                        method = candidate.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, ReadTableValue_12);
                        break;
                    }
                }
            }

            args = new Type[] { typeof(float) };
            if (genericMethods.TryGetValue("ReadTableValue", out list)) {
                foreach (MethodInfo candidate in list) {
                    if (Extensions.MatchGenericParameters(candidate, args, typeof(float), new Type[] { typeof(Table), typeof(string), typeof(float) })) {
                        method = candidate.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, ReadTableValue_13);
                        break;
                    }
                }
            }

            // The int instantiation, like float, appears in both overload forms. This one carries
            // an int default and is handled by ReadTableValue_14, while the two-parameter form is
            // handled by ReadTableValue_16.
            args = new Type[] { typeof(int) };
            if (genericMethods.TryGetValue("ReadTableValue", out list)) {
                foreach (MethodInfo candidate in list) {
                    if (Extensions.MatchGenericParameters(candidate, args, typeof(int), new Type[] { typeof(Table), typeof(string), typeof(int) })) {
                        method = candidate.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, ReadTableValue_14);
                        break;
                    }
                }
            }

            // RegisterUserDataDeserializer is closed over ILTypeInstance. Its expected return type
            // is void, and its single parameter is a Func<Table, object>.
            args = new Type[] { typeof(ILTypeInstance) };
            if (genericMethods.TryGetValue("RegisterUserDataDeserializer", out list)) {
                foreach (MethodInfo candidate in list) {
                    if (Extensions.MatchGenericParameters(candidate, args, typeof(void), new Type[] { typeof(Func<Table, object>) })) {
                        method = candidate.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, RegisterUserDataDeserializer_15);
                        break;
                    }
                }
            }

            args = new Type[] { typeof(int) };
            if (genericMethods.TryGetValue("ReadTableValue", out list)) {
                foreach (MethodInfo candidate in list) {
                    if (Extensions.MatchGenericParameters(candidate, args, typeof(int), new Type[] { typeof(Table), typeof(string) })) {
                        method = candidate.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, ReadTableValue_16);
                        break;
                    }
                }
            }

            args = new Type[] { typeof(Career) };
            if (genericMethods.TryGetValue("ReadTableValue", out list)) {
                foreach (MethodInfo candidate in list) {
                    if (Extensions.MatchGenericParameters(candidate, args, typeof(Career), new Type[] { typeof(Table), typeof(string) })) {
                        method = candidate.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, ReadTableValue_17);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Handles ReadTableValue&lt;Gender&gt;(Table, string, Gender). The three arguments sit in
        /// the three slots below __esp, with the first argument deepest.
        /// </summary>
        private static unsafe StackObject* ReadTableValue_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            // The result goes into the first argument's slot at __esp - 3. After the wrapper
            // returns, the three argument slots are replaced by one result slot.
            StackObject* ret = ILIntepreter.Minus(__esp, 3);
            // The top slot, __esp - 1, holds the last argument, the default value. For example, a
            // call with (tb, "k", def) has def at __esp - 1, "k" at __esp - 2 and tb at __esp - 3.
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // Gender is converted with the IsEnum and IsValueType flags, so CheckCLRTypes treats
            // the stack object as an enum value.
            Gender defaultValue = (Gender)ClrExtensions.CheckCLRTypes(typeof(Gender), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsEnum | TypeFlags.IsValueType);
            // Free is called on each slot once its value has been extracted, before the slot is
            // reused.
            __intp.Free(ptr);
            ptr = ILIntepreter.Minus(__esp, 2);
            string key = (string)ClrExtensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);
            ptr = ILIntepreter.Minus(__esp, 3);
            // Table is passed to CheckCLRTypes with the IsValueType flag and then cast straight to
            // Table.
            Table tb = (Table)ClrExtensions.CheckCLRTypes(typeof(Table), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
            __intp.Free(ptr);
            Gender result = LuaSerializer.ReadTableValue<Gender>(tb, key, defaultValue);
            // PushObject writes the boxed Gender result into ret and returns the new stack top for
            // the interpreter to continue from.
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        /// <summary>
        /// Handles TableToStack(LuaTable). With a single argument, ret and ptr are the same slot,
        /// so the returned Table overwrites the LuaTable argument that was just freed.
        /// </summary>
        private static unsafe StackObject* TableToStack_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 1);
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            UniLuax.LuaTable tbl = (UniLuax.LuaTable)ClrExtensions.CheckCLRTypes(typeof(UniLuax.LuaTable), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);
            Table result = LuaSerializer.TableToStack(tbl);
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        /// <summary>
        /// Handles ReadTableValue&lt;Vector3&gt;(Table, string, Vector3). The stack layout matches
        /// the Gender case, but the Vector3 default may be read through a binder.
        /// </summary>
        private static unsafe StackObject* ReadTableValue_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            StackObject* ptr;
            StackObject* ret = ILIntepreter.Minus(__esp, 3);
            ptr = ILIntepreter.Minus(__esp, 1);
            Vector3 defaultValue = default(Vector3);
            // When CLRBindings holds a Vector3 binder, ParseValue fills defaultValue straight from
            // the stack slot. No other path in this wrapper frees that slot, so this call is the
            // only thing that handles it.
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref defaultValue, __intp, ptr, __mStack, true);
            } else {
                // Without a binder, the default is boxed through ToObject and CheckCLRTypes, then
                // the slot is freed explicitly, as with the other arguments.
                defaultValue = (Vector3)ClrExtensions.CheckCLRTypes(typeof(Vector3), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
                __intp.Free(ptr);
            }
            // The key and Table are read the same way whichever path was taken for the Vector3
            // default.
            ptr = ILIntepreter.Minus(__esp, 2);
            string key = (string)ClrExtensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);
            ptr = ILIntepreter.Minus(__esp, 3);
            Table tb = (Table)ClrExtensions.CheckCLRTypes(typeof(Table), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
            __intp.Free(ptr);
            Vector3 result = LuaSerializer.ReadTableValue<Vector3>(tb, key, defaultValue);
            // The same binder check repeats for the result. With a binder, PushValue writes the
            // Vector3 into ret, and the new top is ret + 1, one slot above it.
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.PushValue(ref result, __intp, ret, __mStack);
                return ret + 1;
            }
            // Without a binder, the Vector3 is boxed and pushed as an object instead.
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        /// <summary>
        /// Handles ReadTableValue&lt;Quaternion&gt; with a default. It mirrors the Vector3 wrapper
        /// exactly, using the Quaternion binder field of CLRBindings.
        /// </summary>
        private static unsafe StackObject* ReadTableValue_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            StackObject* ptr;
            StackObject* ret = ILIntepreter.Minus(__esp, 3);
            ptr = ILIntepreter.Minus(__esp, 1);
            Quaternion defaultValue = default(Quaternion);
            if (CLRBindings.s_UnityEngine_Quaternion_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Quaternion_Binding_Binder.ParseValue(ref defaultValue, __intp, ptr, __mStack, true);
            } else {
                defaultValue = (Quaternion)ClrExtensions.CheckCLRTypes(typeof(Quaternion), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
                __intp.Free(ptr);
            }
            ptr = ILIntepreter.Minus(__esp, 2);
            string key = (string)ClrExtensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);
            ptr = ILIntepreter.Minus(__esp, 3);
            Table tb = (Table)ClrExtensions.CheckCLRTypes(typeof(Table), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
            __intp.Free(ptr);
            Quaternion result = LuaSerializer.ReadTableValue<Quaternion>(tb, key, defaultValue);
            if (CLRBindings.s_UnityEngine_Quaternion_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Quaternion_Binding_Binder.PushValue(ref result, __intp, ret, __mStack);
                return ret + 1;
            }
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        /// <summary>
        /// Handles ReadTableValueList&lt;ILTypeInstance&gt;(Table, string, int) and returns the
        /// list boxed into the first argument's slot.
        /// </summary>
        private static unsafe StackObject* ReadTableValueList_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 3);
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // The int argument is read straight from the slot's Value field, with no ToObject
            // conversion and no Free call, which is different from the string and Table arguments.
            int defaultValue = ptr->Value;
            ptr = ILIntepreter.Minus(__esp, 2);
            string key = (string)ClrExtensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);
            ptr = ILIntepreter.Minus(__esp, 3);
            Table tb = (Table)ClrExtensions.CheckCLRTypes(typeof(Table), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
            __intp.Free(ptr);
            // The int read above is passed as the third argument to ReadTableValueList, and the
            // List<ILTypeInstance> it returns is pushed as an object.
            List<ILTypeInstance> result = LuaSerializer.ReadTableValueList<ILTypeInstance>(tb, key, defaultValue);
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        /// <summary>
        /// Handles ReadTableValueList&lt;string&gt;(Table, string, int). It follows the same steps
        /// as the ILTypeInstance list wrapper and differs only in the generic argument and the
        /// element type of the result.
        /// </summary>
        private static unsafe StackObject* ReadTableValueList_5(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 3);
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            int defaultValue = ptr->Value;
            ptr = ILIntepreter.Minus(__esp, 2);
            string key = (string)ClrExtensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);
            ptr = ILIntepreter.Minus(__esp, 3);
            Table tb = (Table)ClrExtensions.CheckCLRTypes(typeof(Table), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
            __intp.Free(ptr);
            List<string> result = LuaSerializer.ReadTableValueList<string>(tb, key, defaultValue);
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        /// <summary>
        /// Handles the two-parameter ReadTableValue&lt;CameraClearFlags&gt;(Table, string). With
        /// two arguments, the result replaces the Table slot at __esp - 2.
        /// </summary>
        private static unsafe StackObject* ReadTableValue_6(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            // With two arguments, ret is __esp - 2. The key is at __esp - 1 and the Table at __esp
            // - 2.
            StackObject* ret = ILIntepreter.Minus(__esp, 2);
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            string key = (string)ClrExtensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);
            ptr = ILIntepreter.Minus(__esp, 2);
            Table tb = (Table)ClrExtensions.CheckCLRTypes(typeof(Table), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
            __intp.Free(ptr);
            // No default is passed, so this uses the two-parameter ReadTableValue overload. The
            // enum result is boxed by PushObject.
            CameraClearFlags result = LuaSerializer.ReadTableValue<CameraClearFlags>(tb, key);
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        /// <summary>
        /// Handles ReadTableValue&lt;Color&gt;(Table, string). Color is pushed boxed, with no
        /// binder check like the Vector3 and Quaternion wrappers have.
        /// </summary>
        private static unsafe StackObject* ReadTableValue_7(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 2);
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            string key = (string)ClrExtensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);
            ptr = ILIntepreter.Minus(__esp, 2);
            Table tb = (Table)ClrExtensions.CheckCLRTypes(typeof(Table), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
            __intp.Free(ptr);
            Color result = LuaSerializer.ReadTableValue<Color>(tb, key);
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        /// <summary>
        /// Handles ReadTableValue&lt;AnimationCurve&gt;(Table, string). It uses the same two-slot
        /// layout, and the returned AnimationCurve reference is pushed as an object.
        /// </summary>
        private static unsafe StackObject* ReadTableValue_9(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 2);
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            string key = (string)ClrExtensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);
            ptr = ILIntepreter.Minus(__esp, 2);
            Table tb = (Table)ClrExtensions.CheckCLRTypes(typeof(Table), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
            __intp.Free(ptr);
            AnimationCurve result = LuaSerializer.ReadTableValue<AnimationCurve>(tb, key);
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        /// <summary>
        /// Handles ReadTableValue&lt;string&gt;(Table, string, string), where the default is also a
        /// string. All three arguments go through ToObject and are freed.
        /// </summary>
        private static unsafe StackObject* ReadTableValue_10(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 3);
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // The top slot here is the default string, not the key. The key comes from the next
            // slot down.
            string defaultValue = (string)ClrExtensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);
            ptr = ILIntepreter.Minus(__esp, 2);
            string key = (string)ClrExtensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);
            ptr = ILIntepreter.Minus(__esp, 3);
            Table tb = (Table)ClrExtensions.CheckCLRTypes(typeof(Table), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
            __intp.Free(ptr);
            string result = LuaSerializer.ReadTableValue<string>(tb, key, defaultValue);
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        /// <summary>
        /// Handles ReadTableValue&lt;bool&gt;(Table, string, bool). The bool arrives in the top
        /// slot as a raw integer.
        /// </summary>
        private static unsafe StackObject* ReadTableValue_11(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 3);
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // Only a stored value of exactly 1 becomes true. Any other integer in the slot, 0 or 2
            // for example, gives false.
            bool defaultValue = ptr->Value == 1;
            ptr = ILIntepreter.Minus(__esp, 2);
            string key = (string)ClrExtensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);
            ptr = ILIntepreter.Minus(__esp, 3);
            Table tb = (Table)ClrExtensions.CheckCLRTypes(typeof(Table), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
            __intp.Free(ptr);
            bool result = LuaSerializer.ReadTableValue<bool>(tb, key, defaultValue);
            // The bool result is not boxed. It is written in place as an Integer slot holding 1 or
            // 0, the same encoding the default argument was read with.
            ret->ObjectType = ObjectTypes.Integer;
            ret->Value = result ? 1 : 0;
            // Returning ret + 1 leaves exactly one slot, the result, where the three arguments
            // were.
            return ret + 1;
        }

        /// <summary>
        /// Handles ReadTableValue&lt;TransformInfo&gt;(Table, string). The nested struct result is
        /// boxed through PushObject.
        /// </summary>
        private static unsafe StackObject* ReadTableValue_12(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 2);
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            string key = (string)ClrExtensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);
            ptr = ILIntepreter.Minus(__esp, 2);
            Table tb = (Table)ClrExtensions.CheckCLRTypes(typeof(Table), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
            __intp.Free(ptr);
            LuaSerializer.TransformInfo result = LuaSerializer.ReadTableValue<LuaSerializer.TransformInfo>(tb, key);
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        /// <summary>
        /// Handles ReadTableValue&lt;int&gt;(Table, string, int). Both the int default and the int
        /// result use the raw Value field of their slots.
        /// </summary>
        private static unsafe StackObject* ReadTableValue_14(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 3);
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // The default is taken directly from the slot as an int, with no ToObject conversion
            // and no Free call on this slot.
            int defaultValue = ptr->Value;
            ptr = ILIntepreter.Minus(__esp, 2);
            string key = (string)ClrExtensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);
            ptr = ILIntepreter.Minus(__esp, 3);
            Table tb = (Table)ClrExtensions.CheckCLRTypes(typeof(Table), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
            __intp.Free(ptr);
            int result = LuaSerializer.ReadTableValue<int>(tb, key, defaultValue);
            // The result is stored inline as an Integer slot. For example, a result of 42 leaves
            // ObjectType set to Integer and Value set to 42 at ret.
            ret->ObjectType = ObjectTypes.Integer;
            ret->Value = result;
            return ret + 1;
        }

        /// <summary>
        /// Handles RegisterUserDataDeserializer&lt;ILTypeInstance&gt;(Func&lt;Table, object&gt;).
        /// This is the only wrapper shown whose target returns void.
        /// </summary>
        private static unsafe StackObject* RegisterUserDataDeserializer_15(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            // With one argument and no return value, ret points at that argument's slot. Returning
            // ret itself pops the argument and pushes nothing.
            StackObject* ret = ILIntepreter.Minus(__esp, 1);
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // The delegate is converted with the IsDelegate flag before being cast to Func<Table,
            // object>.
            Func<Table, object> deserializer = (Func<Table, object>)ClrExtensions.CheckCLRTypes(typeof(Func<Table, object>), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsDelegate);
            __intp.Free(ptr);
            // The generic argument is fixed to ILTypeInstance, so every interpreted call routed
            // here registers its deserializer under that same instantiation.
            LuaSerializer.RegisterUserDataDeserializer<ILTypeInstance>(deserializer);
            return ret;
        }

        /// <summary>
        /// Handles the two-parameter ReadTableValue&lt;int&gt;(Table, string). The int result is
        /// written straight into the Table argument's slot.
        /// </summary>
        private static unsafe StackObject* ReadTableValue_16(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 2);
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            string key = (string)ClrExtensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);
            ptr = ILIntepreter.Minus(__esp, 2);
            Table tb = (Table)ClrExtensions.CheckCLRTypes(typeof(Table), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
            __intp.Free(ptr);
            // Without a default argument, the value returned on a missing key is whatever this
            // overload of ReadTableValue produces.
            int result = LuaSerializer.ReadTableValue<int>(tb, key);
            ret->ObjectType = ObjectTypes.Integer;
            ret->Value = result;
            return ret + 1;
        }

        /// <summary>
        /// Handles ReadTableValue&lt;Career&gt;(Table, string). It uses the same two-slot pattern
        /// as the CameraClearFlags wrapper, and the Career result is pushed boxed.
        /// </summary>
        private static unsafe StackObject* ReadTableValue_17(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 2);
            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            string key = (string)ClrExtensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);
            ptr = ILIntepreter.Minus(__esp, 2);
            Table tb = (Table)ClrExtensions.CheckCLRTypes(typeof(Table), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsValueType);
            __intp.Free(ptr);
            Career result = LuaSerializer.ReadTableValue<Career>(tb, key);
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }
    }
}
