/*
 * Routes interpreted calls to FloorJump.Reset(Action) into a direct CLR call. Register ties that
 * method to Reset_0, which takes the instance and the callback off the interpreter stack and
 * invokes it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    unsafe class FloorJump_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::FloorJump);
            args = new Type[]{typeof(global::System.Action)};
            // Passing the single Action parameter type picks exactly this overload of Reset.
            method = type.GetMethod("Reset", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Reset_0);
        }


        static StackObject* Reset_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Two slots are consumed: the instance below and the argument on top. Reset returns
            // nothing, so __ret points at the instance slot, and returning it pops both.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::System.Action @onFinish = (global::System.Action)typeof(global::System.Action).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            // Each slot is freed once its value has been read.
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // A null instance makes the Reset call below throw NullReferenceException.
            global::FloorJump instance_of_this_method = (global::FloorJump)typeof(global::FloorJump).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.Reset(@onFinish);

            return __ret;
        }



    }
}
