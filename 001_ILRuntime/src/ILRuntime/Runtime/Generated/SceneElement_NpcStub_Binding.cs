/*
 * Exposes parts of the host SceneElement.NpcStub class to interpreted code. The get and set
 * accessors of the instance property are replaced by redirection methods that work straight on the
 * interpreter's evaluation stack, and five fields get getter, setter and stack-copy delegates. A
 * redirection reads its arguments from __esp downward and frees each slot once its value is taken.
 * It then does the real CLR access and returns the new stack top. Reference values, such as the
 * string field and the two Action<NpcStub> hooks, travel as objects kept in the managed stack list
 * __mStack.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Runtime.Enviorment;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class SceneElement_NpcStub_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // Both accessors and fields are looked up with these flags, and DeclaredOnly means
            // members that NpcStub only inherits are not found.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::SceneElement.NpcStub);
            // An empty argument array selects the parameterless get_instance accessor.
            args = new Type[]{};
            method = type.GetMethod("get_instance", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_instance_0);
            // The setter is matched by its single PelroTo.Entity parameter. A different parameter
            // type would not be found.
            args = new Type[]{typeof(global::PelroTo.Entity)};
            method = type.GetMethod("set_instance", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_instance_1);
            field = type.GetField("m_patrolPointName", flag);
            app.RegisterCLRFieldGetter(field, get_m_patrolPointName_0);
            app.RegisterCLRFieldSetter(field, set_m_patrolPointName_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_patrolPointName_0, AssignFromStack_m_patrolPointName_0);
            field = type.GetField("m_patrolMoveSpeed", flag);
            app.RegisterCLRFieldGetter(field, get_m_patrolMoveSpeed_1);
            app.RegisterCLRFieldSetter(field, set_m_patrolMoveSpeed_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_patrolMoveSpeed_1, AssignFromStack_m_patrolMoveSpeed_1);
            field = type.GetField("m_moveAnimBaseSpeed", flag);
            app.RegisterCLRFieldGetter(field, get_m_moveAnimBaseSpeed_2);
            app.RegisterCLRFieldSetter(field, set_m_moveAnimBaseSpeed_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_moveAnimBaseSpeed_2, AssignFromStack_m_moveAnimBaseSpeed_2);
            field = type.GetField("OnUninitializeHook", flag);
            app.RegisterCLRFieldGetter(field, get_OnUninitializeHook_3);
            app.RegisterCLRFieldSetter(field, set_OnUninitializeHook_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnUninitializeHook_3, AssignFromStack_OnUninitializeHook_3);
            field = type.GetField("OnUpdateHook", flag);
            app.RegisterCLRFieldGetter(field, get_OnUpdateHook_4);
            app.RegisterCLRFieldSetter(field, set_OnUpdateHook_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnUpdateHook_4, AssignFromStack_OnUpdateHook_4);
        }

        /// <summary>
        /// Redirection for the instance getter. Its only argument is the receiver at __esp - 1, and
        /// the result goes into that same slot. The call therefore takes one value and leaves one,
        /// so the stack depth stays the same.
        /// </summary>
        static StackObject* get_instance_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The slot's object passes through CheckCLRTypes before the cast; a receiver that is
            // not an NpcStub fails the cast.
            global::SceneElement.NpcStub instance_of_this_method = (global::SceneElement.NpcStub)typeof(global::SceneElement.NpcStub).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // The slot is freed before PushObject reuses it for the return value.
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.instance;
            object resultOfThisMethod = result_of_this_method;
            // When the value is a cross-binding adaptor, its wrapped ILInstance is pushed instead
            // of the adaptor. Interpreted code therefore gets back its own object rather than the
            // host-side wrapper.
            if(resultOfThisMethod is CrossBindingAdaptorType)
            {    
                return ILIntepreter.PushObject(__ret, __mStack, ((CrossBindingAdaptorType)resultOfThisMethod).ILInstance);
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Redirection for the instance setter, which takes two stack values: the receiver at __esp
        /// - 2 and the new value above it at __esp - 1. With __esp at slot 10, the value is read
        /// from slot 9 and the receiver from slot 8. Slot 8 is returned as the new top because
        /// nothing is pushed.
        /// </summary>
        static StackObject* set_instance_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // Arguments are read from the top down: the value first, then the receiver. Each slot
            // is freed as soon as its object is taken.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelroTo.Entity @value = (global::PelroTo.Entity)typeof(global::PelroTo.Entity).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::SceneElement.NpcStub instance_of_this_method = (global::SceneElement.NpcStub)typeof(global::SceneElement.NpcStub).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // The assignment runs through NpcStub's own property setter, so any code in that
            // setter runs exactly as it would in a host-side call.
            instance_of_this_method.instance = @value;

            return __ret;
        }

        static object get_m_patrolPointName_0(ref object o)
        {
            return ((global::SceneElement.NpcStub)o).m_patrolPointName;
        }

        /// <summary>
        /// The string is pushed as an object reference kept in __mStack.
        /// </summary>
        static StackObject* CopyToStack_m_patrolPointName_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::SceneElement.NpcStub)o).m_patrolPointName;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// A null value passes the cast and clears the field; any object that is not a string
        /// throws InvalidCastException.
        /// </summary>
        static void set_m_patrolPointName_0(ref object o, object v)
        {
            ((global::SceneElement.NpcStub)o).m_patrolPointName = (System.String)v;
        }

        static StackObject* AssignFromStack_m_patrolPointName_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // ToObject turns the slot into an object, and CheckCLRTypes matches it to String
            // before the cast.
            System.String @m_patrolPointName = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            ((global::SceneElement.NpcStub)o).m_patrolPointName = @m_patrolPointName;
            return ptr_of_this_method;
        }

        static object get_m_patrolMoveSpeed_1(ref object o)
        {
            return ((global::SceneElement.NpcStub)o).m_patrolMoveSpeed;
        }

        /// <summary>
        /// Needs a boxed Single exactly: a boxed double such as 1.5 throws InvalidCastException
        /// instead of narrowing to float.
        /// </summary>
        static void set_m_patrolMoveSpeed_1(ref object o, object v)
        {
            ((global::SceneElement.NpcStub)o).m_patrolMoveSpeed = (System.Single)v;
        }

        static object get_m_moveAnimBaseSpeed_2(ref object o)
        {
            return ((global::SceneElement.NpcStub)o).m_moveAnimBaseSpeed;
        }

        static void set_m_moveAnimBaseSpeed_2(ref object o, object v)
        {
            ((global::SceneElement.NpcStub)o).m_moveAnimBaseSpeed = (System.Single)v;
        }

        static object get_OnUninitializeHook_3(ref object o)
        {
            return ((global::SceneElement.NpcStub)o).OnUninitializeHook;
        }

        /// <summary>
        /// The hook is pushed as an object reference; it is not invoked here.
        /// </summary>
        static StackObject* CopyToStack_OnUninitializeHook_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::SceneElement.NpcStub)o).OnUninitializeHook;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// A null value passes the cast and leaves the hook empty; a delegate of another type, such
        /// as a plain Action, throws InvalidCastException.
        /// </summary>
        static void set_OnUninitializeHook_3(ref object o, object v)
        {
            ((global::SceneElement.NpcStub)o).OnUninitializeHook = (System.Action<global::SceneElement.NpcStub>)v;
        }

        static StackObject* AssignFromStack_OnUninitializeHook_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The IsDelegate flag tells CheckCLRTypes that the target is a delegate type before
            // the result is cast to Action<NpcStub>.
            System.Action<global::SceneElement.NpcStub> @OnUninitializeHook = (System.Action<global::SceneElement.NpcStub>)typeof(System.Action<global::SceneElement.NpcStub>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            ((global::SceneElement.NpcStub)o).OnUninitializeHook = @OnUninitializeHook;
            return ptr_of_this_method;
        }

        static object get_OnUpdateHook_4(ref object o)
        {
            return ((global::SceneElement.NpcStub)o).OnUpdateHook;
        }

        static StackObject* CopyToStack_OnUpdateHook_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::SceneElement.NpcStub)o).OnUpdateHook;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_OnUpdateHook_4(ref object o, object v)
        {
            ((global::SceneElement.NpcStub)o).OnUpdateHook = (System.Action<global::SceneElement.NpcStub>)v;
        }

        static StackObject* AssignFromStack_OnUpdateHook_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Same conversion as for OnUninitializeHook. The two hooks are separate fields, so
            // assigning one leaves the other untouched.
            System.Action<global::SceneElement.NpcStub> @OnUpdateHook = (System.Action<global::SceneElement.NpcStub>)typeof(System.Action<global::SceneElement.NpcStub>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            ((global::SceneElement.NpcStub)o).OnUpdateHook = @OnUpdateHook;
            return ptr_of_this_method;
        }
    }
}
