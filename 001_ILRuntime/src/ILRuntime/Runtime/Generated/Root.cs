/*
 * Binds members of Common.Root and Common.RootCoroutine so interpreted code reaches them through
 * stack-based handlers. The Root getters take no arguments and push their result at the current
 * stack top. The RootCoroutine handlers pop arguments from the top down, with the instance
 * deepest, and free each slot once it is read. They then call the real method and leave the result
 * where the instance was. A returned object that is a CrossBindingAdaptorType is replaced by the
 * interpreted instance it wraps, so scripts get back their own object rather than the adaptor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;
using TypeFlags = ILRuntime.CLR.Utils.Extensions.TypeFlags;

namespace ILRuntime.Runtime.Generated {
    internal class Common_Root_Binding {
        public static unsafe void Register(AppDomain app) {
            BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(Common.Root);

            // Properties are looked up by their accessor names, so get_node with an empty argument
            // list is the getter of node.
            args = new Type[0];
            method = type.GetMethod("get_node", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_node_0);

            args = new Type[0];
            method = type.GetMethod("get_coro", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_coro_1);

            args = new Type[0];
            method = type.GetMethod("get_root", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_root_2);
        }

        private static unsafe StackObject* get_node_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            // A static getter has no arguments on the stack, so the result is written at the
            // current top with no offset.
            StackObject* ret = ILIntepreter.Minus(__esp, 0);
            UnityEngine.GameObject node = Common.Root.node;
            // PushObject stores the reference in the managed object list and returns the slot
            // after it as the new top.
            return ILIntepreter.PushObject(ret, __mStack, node, false);
        }

        private static unsafe StackObject* get_coro_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            StackObject* ret = ILIntepreter.Minus(__esp, 0);
            Common.RootCoroutine coro = Common.Root.coro;
            object value = coro;
            // When the coroutine object is an adaptor for an interpreted type, the wrapped
            // interpreted instance is pushed instead, so scripts see it as their own type.
            if (value is CrossBindingAdaptorType) {
                return ILIntepreter.PushObject(ret, __mStack, ((CrossBindingAdaptorType)value).ILInstance, false);
            }
            return ILIntepreter.PushObject(ret, __mStack, coro, false);
        }

        private static unsafe StackObject* get_root_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            StackObject* ret = ILIntepreter.Minus(__esp, 0);
            UnityEngine.Transform root = Common.Root.root;
            return ILIntepreter.PushObject(ret, __mStack, root, false);
        }
    }

    internal class Common_RootCoroutine_Binding {
        public static unsafe void Register(AppDomain app) {
            BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(Common.RootCoroutine);

            // IEnumerator<float> and MEC.Segment must match RunCoroutine's parameters in order, or
            // GetMethod will not find the overload.
            args = new Type[] { typeof(IEnumerator<float>), typeof(MEC.Segment) };
            method = type.GetMethod("RunCoroutine", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, RunCoroutine_0);

            args = new Type[] { typeof(IEnumerator<float>) };
            method = type.GetMethod("KillCoroutine", flags, null, args, null);
            app.RegisterCLRMethodRedirection(method, KillCoroutine_1);
        }

        private static unsafe StackObject* RunCoroutine_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            // Three slots: instance at esp-3, coroutine at esp-2 and segment at esp-1; the
            // returned enumerator replaces the instance.
            StackObject* ret = ILIntepreter.Minus(__esp, 3);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            // Segment is an enum, so the IsEnum and IsValueType flags let CheckCLRTypes turn the
            // stacked value into the enum type.
            MEC.Segment segment = (MEC.Segment)typeof(MEC.Segment).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack), TypeFlags.IsEnum | TypeFlags.IsValueType);
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 2);
            IEnumerator<float> coroutine = (IEnumerator<float>)typeof(IEnumerator<float>).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 3);
            Common.RootCoroutine instance = (Common.RootCoroutine)typeof(Common.RootCoroutine).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);

            IEnumerator<float> result = instance.RunCoroutine(coroutine, segment);
            object value = result;
            // Same adaptor unwrapping as in get_coro, applied to the returned enumerator.
            if (value is CrossBindingAdaptorType) {
                return ILIntepreter.PushObject(ret, __mStack, ((CrossBindingAdaptorType)value).ILInstance, false);
            }
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        private static unsafe StackObject* KillCoroutine_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj) {
            AppDomain domain = __intp.AppDomain;
            // Two slots are consumed, and the bool result is written into the instance slot at
            // esp-2.
            StackObject* ret = ILIntepreter.Minus(__esp, 2);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            IEnumerator<float> coroutine = (IEnumerator<float>)typeof(IEnumerator<float>).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);

            ptr = ILIntepreter.Minus(__esp, 2);
            Common.RootCoroutine instance = (Common.RootCoroutine)typeof(Common.RootCoroutine).CheckCLRTypes(StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);

            bool killed = instance.KillCoroutine(coroutine);
            ret->ObjectType = ObjectTypes.Integer;
            // The stack has no bool type, so the result is stored as an Integer, 1 or 0.
            ret->Value = killed ? 1 : 0;
            return ret + 1;
        }
    }
}
