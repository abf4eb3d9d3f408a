/*
 * Gives interpreted code direct access to the shared pools Common.SimplePool<T> for three element
 * types, and to the static Common.SimplePoolSetting.Setting(ConfigFile). Each closed generic type
 * gets its own binding class, because redirection is keyed by MethodBase and each closed type has
 * its own. The pool handlers cover the sharedInstance getter, Allocate and, for ActionCmd, Free.
 * Free takes its argument by ref, so its handler reads the current value through the reference in
 * the argument slot and calls the pool. It then writes the possibly changed value back to wherever
 * that reference points before freeing the slots.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;
using TypeFlags = ILRuntime.CLR.Utils.Extensions.TypeFlags;

namespace ILRuntime.Runtime.Generated {
    /// <summary>
    /// Binding for the pool closed over PelroTo.ActionCmd, covering its sharedInstance getter and
    /// Free.
    /// </summary>
    internal class Common_SimplePool_1_ActionCmd_Binding {
        public static unsafe void Register(AppDomain app) {
            BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(Common.SimplePool<PelroTo.ActionCmd>);

            args = new Type[0];
            method = type.GetMethod("get_sharedInstance", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_sharedInstance_0);

            // Free takes a ref ActionCmd, so the signature needs the by-ref type; the plain type
            // would not match.
            args = new Type[] { typeof(PelroTo.ActionCmd).MakeByRefType() };
            method = type.GetMethod("Free", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, Free_1);
        }

        private static unsafe StackObject* get_sharedInstance_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            // sharedInstance is a static getter with no arguments, so its result goes at the
            // current top.
            StackObject* ret = ILIntepreter.Minus(__esp, 0);
            Common.SimplePool<PelroTo.ActionCmd> pool = Common.SimplePool<PelroTo.ActionCmd>.sharedInstance;
            return ILIntepreter.PushObject(ret, __mStack, pool, false);
        }

        private static unsafe StackObject* Free_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            // Free returns void: the instance slot at esp-2 becomes the new top and nothing is
            // pushed.
            StackObject* ret = ILIntepreter.Minus(__esp, 2);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // The argument slot holds a reference, not a value. RetriveObject follows it to the
            // current ActionCmd, and the slot stays intact because the write-back below needs it
            // again.
            PelroTo.ActionCmd cmd = (PelroTo.ActionCmd)typeof(PelroTo.ActionCmd).CheckCLRTypes(__intp.RetriveObject(ptr, __mStack), TypeFlags.Default);

            ptr = ILIntepreter.Minus(__esp, 2);
            Common.SimplePool<PelroTo.ActionCmd> instance = (Common.SimplePool<PelroTo.ActionCmd>)typeof(Common.SimplePool<PelroTo.ActionCmd>).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            // Free may assign a new value to cmd through ref; the switch below copies that value
            // back to the caller's variable.
            instance.Free(ref cmd);

            ptr = ILIntepreter.Minus(__esp, 1);
            switch (ptr->ObjectType) {
            // Reference to a local or argument slot on the stack: ResolveReference yields the
            // target slot.
            case ObjectTypes.StackObjectReference: {
                    StackObject* dst = ILIntepreter.ResolveReference(ptr);
                    object value = cmd;
                    // An object-typed target keeps its value in the managed list at index Value,
                    // with adaptors unwrapped to their interpreted instance; any other target is a
                    // primitive slot that UnboxObject fills.
                    if (dst->ObjectType >= ObjectTypes.Object) {
                        if (value is CrossBindingAdaptorType) {
                            value = ((CrossBindingAdaptorType)value).ILInstance;
                        }
                        __mStack[dst->Value] = value;
                    } else {
                        ILIntepreter.UnboxObject(dst, value, __mStack, domain);
                    }
                }
                break;
            // Reference to an instance field: Value indexes the owning object in the managed list
            // and ValueLow is the field index.
            case ObjectTypes.FieldReference: {
                    object owner = __mStack[ptr->Value];
                    if (owner is ILTypeInstance) {
                        ((ILTypeInstance)owner)[ptr->ValueLow] = cmd;
                    } else {
                        // Any other owner is set through the CLRType that the domain maps from its
                        // runtime type, by field index.
                        CLRType ownerType = domain.GetType(owner.GetType()) as CLRType;
                        ownerType.SetFieldValue(ptr->ValueLow, ref owner, cmd, false);
                    }
                }
                break;
            // Reference to a static field: Value identifies the declaring type in the domain and
            // ValueLow the field. Interpreted types store the value in StaticInstance, CLR types
            // through SetStaticFieldValue.
            case ObjectTypes.StaticFieldReference: {
                    IType staticType = domain.GetType(ptr->Value);
                    if (staticType is ILType) {
                        ((ILType)staticType).StaticInstance[ptr->ValueLow] = cmd;
                    } else {
                        ((CLRType)staticType).SetStaticFieldValue(ptr->ValueLow, cmd);
                    }
                }
                break;
            // Reference to an array element: Value indexes the array in the managed list and
            // ValueLow is the element index.
            case ObjectTypes.ArrayReference: {
                    PelroTo.ActionCmd[] array = __mStack[ptr->Value] as PelroTo.ActionCmd[];
                    array[ptr->ValueLow] = cmd;
                }
                break;
            }
            // Both slots are freed only after the write-back, because the argument slot's
            // reference is used up to this point.
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 2);
            __intp.Free(ptr);
            return ret;
        }
    }

    /// <summary>
    /// Binding for the pool over PelroTo.CtrCmd: its sharedInstance getter and Allocate.
    /// </summary>
    internal class Common_SimplePool_1_CtrCmd_Binding {
        public static unsafe void Register(AppDomain app) {
            BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(Common.SimplePool<PelroTo.CtrCmd>);

            args = new Type[0];
            method = type.GetMethod("get_sharedInstance", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_sharedInstance_0);

            args = new Type[0];
            method = type.GetMethod("Allocate", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, Allocate_1);
        }

        private static unsafe StackObject* get_sharedInstance_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            StackObject* ret = ILIntepreter.Minus(__esp, 0);
            Common.SimplePool<PelroTo.CtrCmd> pool = Common.SimplePool<PelroTo.CtrCmd>.sharedInstance;
            return ILIntepreter.PushObject(ret, __mStack, pool, false);
        }

        private static unsafe StackObject* Allocate_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            // Allocate's only argument is the instance at esp-1, and the allocated CtrCmd is
            // pushed into that same slot.
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            Common.SimplePool<PelroTo.CtrCmd> instance = (Common.SimplePool<PelroTo.CtrCmd>)typeof(Common.SimplePool<PelroTo.CtrCmd>).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);

            PelroTo.CtrCmd cmd = instance.Allocate();
            return ILIntepreter.PushObject(ret, __mStack, cmd, false);
        }
    }

    /// <summary>
    /// Same pattern as the CtrCmd binding, for the pool over PelroTo.Shaker.ShakeTask.
    /// </summary>
    internal class Common_SimplePool_1_PelroTo_Shaker_Binding_ShakeTask_Binding {
        public static unsafe void Register(AppDomain app) {
            BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(Common.SimplePool<PelroTo.Shaker.ShakeTask>);

            args = new Type[0];
            method = type.GetMethod("get_sharedInstance", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_sharedInstance_0);

            args = new Type[0];
            method = type.GetMethod("Allocate", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, Allocate_1);
        }

        private static unsafe StackObject* get_sharedInstance_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            StackObject* ret = ILIntepreter.Minus(__esp, 0);
            Common.SimplePool<PelroTo.Shaker.ShakeTask> pool = Common.SimplePool<PelroTo.Shaker.ShakeTask>.sharedInstance;
            return ILIntepreter.PushObject(ret, __mStack, pool, false);
        }

        private static unsafe StackObject* Allocate_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            Common.SimplePool<PelroTo.Shaker.ShakeTask> instance = (Common.SimplePool<PelroTo.Shaker.ShakeTask>)typeof(Common.SimplePool<PelroTo.Shaker.ShakeTask>).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);

            PelroTo.Shaker.ShakeTask task = instance.Allocate();
            // The allocated ShakeTask replaces the instance slot at esp-1.
            return ILIntepreter.PushObject(ret, __mStack, task, false);
        }
    }

    internal class Common_SimplePoolSetting_Binding {
        public static unsafe void Register(AppDomain app) {
            BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(Common.SimplePoolSetting);

            args = new Type[] { typeof(Common.ConfigFile) };
            method = type.GetMethod("Setting", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, Setting_0);
        }

        private static unsafe StackObject* Setting_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            // Setting is static and void, so the ConfigFile argument at esp-1 is the only slot;
            // returning ret pops it and pushes no result.
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            Common.ConfigFile file = (Common.ConfigFile)typeof(Common.ConfigFile).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);

            Common.SimplePoolSetting.Setting(file);
            return ret;
        }
    }
}
