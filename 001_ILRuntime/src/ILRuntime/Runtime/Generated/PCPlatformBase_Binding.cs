/*
 * Gives interpreted code native access to three PCPlatformBase instance methods and to its
 * OnSdkCallBack delegate field. Register looks each method up by its exact parameter types and
 * maps it to a stub. Each stub reads its arguments from the top of the interpreter stack downward,
 * then the instance below them, frees each slot, and makes the call directly. The field gets both
 * a boxed getter and setter and stack-based copy and assign handlers, all of which cast the target
 * object o to PCPlatformBase.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class PCPlatformBase_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly means members inherited from a base class are not found on this type.
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(PCPlatformBase);
            args = new Type[] { typeof(System.String) };
            method = type.GetMethod("GetCommandLineArgs", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetCommandLineArgs_0);
            args = new Type[] { typeof(PlatformInterface.StatisticalType), typeof(System.String[]) };
            method = type.GetMethod("StatisticalData", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, StatisticalData_1);
            args = new Type[] { typeof(System.String) };
            method = type.GetMethod("Custom_Msg", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Custom_Msg_2);

            field = type.GetField("OnSdkCallBack", flag);
            app.RegisterCLRFieldGetter(field, get_OnSdkCallBack_0);
            app.RegisterCLRFieldSetter(field, set_OnSdkCallBack_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_OnSdkCallBack_0, AssignFromStack_OnSdkCallBack_0);


        }

        /// <summary>
        /// For an instance call the receiver is pushed before its arguments. With one string
        /// argument, argName is at esp-1 and the instance is at esp-2. Both slots are replaced by
        /// the returned value, which PushObject writes at esp-2.
        /// </summary>
        static unsafe StackObject* GetCommandLineArgs_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.String @argName = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            PCPlatformBase instance_of_this_method = (PCPlatformBase)typeof(PCPlatformBase).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.GetCommandLineArgs(@argName);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Three slots are used: the instance at esp-3, type at esp-2 and strs at esp-1. The method
        /// returns nothing, so the stub returns esp-3, which removes all three slots without
        /// pushing a result.
        /// </summary>
        static unsafe StackObject* StatisticalData_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.String[] @strs = (System.String[])typeof(System.String[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // The IsEnum and IsValueType flags tell CheckCLRTypes that the expected type is an
            // enum value type.
            PlatformInterface.StatisticalType @type = (PlatformInterface.StatisticalType)typeof(PlatformInterface.StatisticalType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            PCPlatformBase instance_of_this_method = (PCPlatformBase)typeof(PCPlatformBase).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.StatisticalData(@type, @strs);

            return __ret;
        }

        /// <summary>
        /// Uses the same layout as GetCommandLineArgs, with the message at esp-1 and the instance
        /// at esp-2. As a void call, it returns esp-2 with no value pushed.
        /// </summary>
        static unsafe StackObject* Custom_Msg_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.String @strMessage = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            PCPlatformBase instance_of_this_method = (PCPlatformBase)typeof(PCPlatformBase).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.Custom_Msg(@strMessage);

            return __ret;
        }


        /// <summary>
        /// Reads the delegate field from the boxed target o. The caller must pass a PCPlatformBase,
        /// or the cast throws InvalidCastException.
        /// </summary>
        static object get_OnSdkCallBack_0(ref object o)
        {
            return ((PCPlatformBase)o).OnSdkCallBack;
        }

        /// <summary>
        /// A delegate is a reference value, so the field is pushed as an object through PushObject
        /// rather than written into Value.
        /// </summary>
        static unsafe StackObject* CopyToStack_OnSdkCallBack_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PCPlatformBase)o).OnSdkCallBack;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_OnSdkCallBack_0(ref object o, object v)
        {
            ((PCPlatformBase)o).OnSdkCallBack = (System.Action<System.String>)v;
        }

        /// <summary>
        /// The IsDelegate flag tells CheckCLRTypes that the expected type is a delegate before the
        /// cast to Action&lt;string&gt;. The slot pointer passed in is returned unchanged.
        /// </summary>
        static unsafe StackObject* AssignFromStack_OnSdkCallBack_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Action<System.String> @OnSdkCallBack = (System.Action<System.String>)typeof(System.Action<System.String>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            ((PCPlatformBase)o).OnSdkCallBack = @OnSdkCallBack;
            return ptr_of_this_method;
        }


    }
}
