/*
 * Maps the PetFPrecondition(Func<object, bool>, string) constructor to a native stub, so
 * interpreted code can create one without reflection. The stub takes the description and the
 * condition delegate from the interpreter stack, constructs the object and pushes it as the
 * result.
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
    unsafe class PetFPrecondition_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            MethodBase method;
            Type[] args;
            Type type = typeof(PetFPrecondition);
            args = new Type[] { typeof(System.Func<System.Object, System.Boolean>), typeof(System.String) };
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);


        }

        /// <summary>
        /// The description, as the last argument, sits at esp-1 and the condition sits at esp-2.
        /// Both are freed once read, and the new instance is written at esp-2, so two argument
        /// slots become one result slot.
        /// </summary>
        static unsafe StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.String @des = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // The IsDelegate flag tells CheckCLRTypes that the expected type is a delegate before
            // the cast to Func<object, bool>.
            System.Func<System.Object, System.Boolean> @condition = (System.Func<System.Object, System.Boolean>)typeof(System.Func<System.Object, System.Boolean>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = new PetFPrecondition(@condition, @des);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }


    }
}
