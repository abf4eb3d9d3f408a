/*
 * Lets ILRuntime-interpreted code call the parameterless static ActionCmd.New and reach five
 * ActionCmd fields (onStart, m_period, m_overTime, m_id, onDestory) through direct delegates
 * instead of per-access reflection. Register resolves each member once by reflection and hands the
 * AppDomain a getter and setter that work on boxed objects, plus a pair of helpers that work on
 * the interpreter's evaluation stack. Reference-typed values travel through the managed object
 * list (__mStack) via PushObject and ToObject, while the int m_id is read from and written to the
 * stack slot's Value directly.
 */
namespace ILRuntime.Runtime.Generated
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Reflection;

    using global::ILRuntime.CLR.Method;
    using global::ILRuntime.Runtime.Enviorment;
    using global::ILRuntime.Runtime.Intepreter;
    using global::ILRuntime.Runtime.Stack;
    using global::ILRuntime.Reflection;
    using global::ILRuntime.CLR.Utils;

    using global::PelroTo;

    internal partial class PelroTo_ActionCmd_Binding
    {
        /// <summary>
        /// Must run on the AppDomain before interpreted code touches ActionCmd, so that the calls
        /// and field accesses go to the methods below; each field is looked up once and its
        /// FieldInfo is the key for all three of its registrations.
        /// </summary>
        public unsafe static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // This one flag set is passed unchanged to every GetMethod and GetField lookup below.
            BindingFlags flag = (BindingFlags)30;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::PelroTo.ActionCmd);
            args = new Type[]{};
            // The empty args array selects the overload of New that takes no parameters.
            method = type.GetMethod("New", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, New_0);
            field = type.GetField("onStart", flag);
            app.RegisterCLRFieldGetter(field, get_onStart_0);
            app.RegisterCLRFieldSetter(field, set_onStart_0);
            // The stack-based pair is separate from the getter and setter above: it moves the
            // value straight between the field and an interpreter stack slot, with no object in
            // between.
            app.RegisterCLRFieldBinding(field, CopyToStack_onStart_0, AssignFromStack_onStart_0);
            field = type.GetField("m_period", flag);
            app.RegisterCLRFieldGetter(field, get_m_period_1);
            app.RegisterCLRFieldSetter(field, set_m_period_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_period_1, AssignFromStack_m_period_1);
            field = type.GetField("m_overTime", flag);
            app.RegisterCLRFieldGetter(field, get_m_overTime_2);
            app.RegisterCLRFieldSetter(field, set_m_overTime_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_overTime_2, AssignFromStack_m_overTime_2);
            field = type.GetField("m_id", flag);
            app.RegisterCLRFieldGetter(field, get_m_id_3);
            app.RegisterCLRFieldSetter(field, set_m_id_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_id_3, AssignFromStack_m_id_3);
            field = type.GetField("onDestory", flag);
            app.RegisterCLRFieldGetter(field, get_onDestory_4);
            app.RegisterCLRFieldSetter(field, set_onDestory_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_onDestory_4, AssignFromStack_onDestory_4);


        }


        /// <summary>
        /// Redirection target for ActionCmd.New, which takes no arguments, so nothing is popped off
        /// the interpreter stack before the call.
        /// </summary>
        static unsafe StackObject* New_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Subtracting zero slots leaves the return slot at the current stack top, because
            // there were no arguments to overwrite.
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);
            var result_of_this_method = global::PelroTo.ActionCmd.New();
            // The new instance goes into __mStack and is referenced from the return slot; the
            // pointer returned is the slot after it, the new stack top.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }


        /// <summary>
        /// Boxed-object access path, used where the interpreter holds the instance and value as
        /// plain objects.
        /// </summary>
        static object get_onStart_0(ref object o)
        {
            return ((global::PelroTo.ActionCmd)o).onStart;
        }

        /// <summary>
        /// Pushes the delegate as an object reference, so a null field value is pushed as a null
        /// reference.
        /// </summary>
        static unsafe StackObject* CopyToStack_onStart_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var result_of_this_method = ((global::PelroTo.ActionCmd)o).onStart;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_onStart_0(ref object o, object v)
        {
            ((global::PelroTo.ActionCmd)o).onStart = (System.Action<global::PelroTo.ActionCmdInstance>)v;
        }

        /// <summary>
        /// Returns ptr_of_this_method unchanged, so stack adjustment after the assignment is left
        /// to the caller.
        /// </summary>
        static unsafe StackObject* AssignFromStack_onStart_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The stack value is first turned into an object and then passed through CheckCLRTypes
            // with the delegate flag before the cast to Action<ActionCmdInstance>.
            global::System.Action<global::PelroTo.ActionCmdInstance> @onStart = (System.Action<global::PelroTo.ActionCmdInstance>)typeof(System.Action<global::PelroTo.ActionCmdInstance>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), global::ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            ((global::PelroTo.ActionCmd)o).onStart = @onStart;
            return ptr_of_this_method;
        }


        static object get_m_period_1(ref object o)
        {
            return ((global::PelroTo.ActionCmd)o).m_period;
        }

        /// <summary>
        /// Unboxing must match exactly: a boxed 1.5f is stored, but a boxed int such as 2 throws
        /// InvalidCastException here.
        /// </summary>
        static void set_m_period_1(ref object o, object v)
        {
            ((global::PelroTo.ActionCmd)o).m_period = (System.Single)v;
        }


        static object get_m_overTime_2(ref object o)
        {
            return ((global::PelroTo.ActionCmd)o).m_overTime;
        }

        static void set_m_overTime_2(ref object o, object v)
        {
            ((global::PelroTo.ActionCmd)o).m_overTime = (System.Single)v;
        }


        static object get_m_id_3(ref object o)
        {
            return ((global::PelroTo.ActionCmd)o).m_id;
        }

        static unsafe StackObject* CopyToStack_m_id_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var result_of_this_method = ((global::PelroTo.ActionCmd)o).m_id;
            // An int needs no entry in __mStack; tagging the slot as Integer and storing the value
            // inline is enough.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            // One slot was written, so the next free slot is __ret + 1.
            return __ret + 1;
        }

        static void set_m_id_3(ref object o, object v)
        {
            ((global::PelroTo.ActionCmd)o).m_id = (System.Int32)v;
        }

        static unsafe StackObject* AssignFromStack_m_id_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Reads the inline Value without checking ObjectType, so the slot is expected to
            // already hold an integer.
            System.Int32 @m_id = ptr_of_this_method->Value;
            ((global::PelroTo.ActionCmd)o).m_id = @m_id;
            return ptr_of_this_method;
        }


        static object get_onDestory_4(ref object o)
        {
            return ((global::PelroTo.ActionCmd)o).onDestory;
        }

        static unsafe StackObject* CopyToStack_onDestory_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            var result_of_this_method = ((global::PelroTo.ActionCmd)o).onDestory;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// The delegate type here takes an ActionCmd, not the ActionCmdInstance taken by onStart,
        /// so a delegate written for one field cannot be cast to the other.
        /// </summary>
        static void set_onDestory_4(ref object o, object v)
        {
            ((global::PelroTo.ActionCmd)o).onDestory = (System.Action<global::PelroTo.ActionCmd>)v;
        }

        static unsafe StackObject* AssignFromStack_onDestory_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Same conversion as onStart, but the target type is Action<ActionCmd>.
            global::System.Action<global::PelroTo.ActionCmd> @onDestory = (System.Action<global::PelroTo.ActionCmd>)typeof(System.Action<global::PelroTo.ActionCmd>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), global::ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            ((global::PelroTo.ActionCmd)o).onDestory = @onDestory;
            return ptr_of_this_method;
        }


    }
}
