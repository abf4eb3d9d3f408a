/*
 * Lets interpreted scripts call the host methods EndEvent and StopEvent of JaltaVan.USEventBase
 * through direct stack handlers instead of reflection. Register must run against the AppDomain
 * before any script calls them. It looks up each method by name with an empty argument list and
 * maps it to a handler. Each handler takes the target object from the top stack slot, releases
 * that slot, makes the call, and returns that slot's position, so the caller's stack shrinks by
 * one.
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
    unsafe class JaltaVan_USEventBase_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // These flags cover public and non-public, instance and static members, so the lookup
            // does not depend on the methods' visibility.
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::JaltaVan.USEventBase);
            args = new Type[]{};
            method = type.GetMethod("EndEvent", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, EndEvent_0);
            args = new Type[]{};
            method = type.GetMethod("StopEvent", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, StopEvent_1);


        }


        static StackObject* EndEvent_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Only the instance is on the stack, so the result pointer is one slot below the top.
            // Returning it with nothing pushed pops the instance, as a void call needs.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::JaltaVan.USEventBase instance_of_this_method = (global::JaltaVan.USEventBase)typeof(global::JaltaVan.USEventBase).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.EndEvent();

            return __ret;
        }

        static StackObject* StopEvent_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::JaltaVan.USEventBase instance_of_this_method = (global::JaltaVan.USEventBase)typeof(global::JaltaVan.USEventBase).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.StopEvent();

            return __ret;
        }



    }
}
