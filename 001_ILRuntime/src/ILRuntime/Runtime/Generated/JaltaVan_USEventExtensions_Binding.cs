/*
 * Routes interpreted calls to RegisterDeserializerByName and USEventBase_FromTable on
 * JaltaVan.USEventExtensions to stack handlers. Register resolves each method by its exact
 * parameter types, so these two-argument signatures must match the host declarations. Each handler
 * pops its two arguments in reverse order, because the last argument sits on top of the stack. It
 * converts each slot to a host object, frees the slot after reading it, and then makes the static
 * call. Neither call returns a value, so each handler returns the slot where the first argument
 * was, which drops both arguments.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Stack;
using CLRBindings = ILRuntime.Runtime.Generated.CLRBindings;


namespace ILRuntime.Runtime.Generated
{
    unsafe class JaltaVan_USEventExtensions_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::JaltaVan.USEventExtensions);
            args = new Type[]{typeof(System.String), typeof(global::System.Action<global::UniLuax.LuaTinker.Table, global::JaltaVan.USEventBase>)};
            method = type.GetMethod("RegisterDeserializerByName", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, RegisterDeserializerByName_0);
            args = new Type[]{typeof(global::UniLuax.LuaTinker.Table), typeof(global::JaltaVan.USEventBase)};
            method = type.GetMethod("USEventBase_FromTable", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, USEventBase_FromTable_1);

        }


        static StackObject* RegisterDeserializerByName_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // There are two arguments and no instance. If the stack top is slot n, the result
            // pointer is n-2, which is the first argument's slot.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The IsDelegate flag tells CheckCLRTypes to turn a delegate created in script into
            // the Action type the host method expects.
            global::System.Action<global::UniLuax.LuaTinker.Table, global::JaltaVan.USEventBase> @deserializer = (global::System.Action<global::UniLuax.LuaTinker.Table, global::JaltaVan.USEventBase>)typeof(global::System.Action<global::UniLuax.LuaTinker.Table, global::JaltaVan.USEventBase>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            System.String @typeName = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            global::JaltaVan.USEventExtensions.RegisterDeserializerByName(@typeName, @deserializer);

            return __ret;
        }

        static StackObject* USEventBase_FromTable_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::JaltaVan.USEventBase @eventBase = (global::JaltaVan.USEventBase)typeof(global::JaltaVan.USEventBase).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::UniLuax.LuaTinker.Table @self = (global::UniLuax.LuaTinker.Table)typeof(global::UniLuax.LuaTinker.Table).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            // The first parameter is the receiver, so @self, read from the deeper slot, is passed
            // first and @eventBase, read from the top slot, is passed second.
            global::JaltaVan.USEventExtensions.USEventBase_FromTable(@self, @eventBase);

            return __ret;
        }



    }
}
