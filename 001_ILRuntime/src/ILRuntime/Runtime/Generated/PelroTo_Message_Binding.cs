/*
 * Lets interpreted scripts use the native PelroTo.Message class: reading and writing its msgId
 * property and calling its parameterless constructor. Register finds the two accessors and the
 * constructor by reflection and redirects each to a stack handler. The handlers turn stack slots
 * into managed objects, release those slots with Free, and push object results back with
 * PushObject.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    unsafe class PelroTo_Message_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::PelroTo.Message);

            args = new Type[]{};
            // The property is bound through its accessor methods, get_msgId and set_msgId, looked
            // up by name like ordinary methods.
            method = type.GetMethod("get_msgId", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_msgId_0);
            args = new Type[]{typeof(global::PelroTo.MessageId)};
            method = type.GetMethod("set_msgId", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_msgId_1);
            args = new Type[]{};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);

        }


        static StackObject* get_msgId_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The instance on top of the stack is converted and cast to Message. Its slot is then
            // freed before the property is read.
            global::PelroTo.Message instance_of_this_method = (global::PelroTo.Message)typeof(global::PelroTo.Message).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.msgId;

            // PushObject writes the MessageId result into the slot the instance occupied.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static StackObject* set_msgId_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The stack holds the instance, then the value. Both slots are consumed and nothing is
            // pushed back.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The IsEnum and IsValueType flags tell CheckCLRTypes how to turn the stored value
            // into a MessageId.
            global::PelroTo.MessageId @value = (global::PelroTo.MessageId)typeof(global::PelroTo.MessageId).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.Message instance_of_this_method = (global::PelroTo.Message)typeof(global::PelroTo.Message).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.msgId = value;

            // __ret is __esp - 2, so returning it drops both slots.
            return __ret;
        }

        static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // With no arguments, the new Message is pushed at __esp itself.
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);


            var result_of_this_method = new global::PelroTo.Message();

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }


    }

}
