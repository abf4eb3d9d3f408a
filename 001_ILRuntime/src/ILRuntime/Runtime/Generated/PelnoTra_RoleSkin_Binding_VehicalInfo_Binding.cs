/*
 * Redirects calls to VehicalInfo's int indexer getter so the interpreter runs this handler in
 * place of reflective invocation. The handler pops the index and the instance from the interpreter
 * stack. It calls the real indexer and pushes the result into the slot the instance occupied.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.Runtime;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    unsafe class PelnoTra_RoleSkin_Binding_VehicalInfo_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::PelnoTra.RoleSkin.VehicalInfo);
            args = new Type[] { typeof(System.Int32) };
            // get_Item is the CLR name of an indexer getter; the args array picks the overload
            // taking a single Int32.
            method = type.GetMethod("get_Item", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_Item_0);
        }


        static StackObject* get_Item_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Two arguments are on the stack, the instance at esp-2 and the index at esp-1. The
            // result goes back at esp-2, so the net effect is two popped and one pushed.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The index is an int stored inline in the top slot's Value.
            System.Int32 @index = ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.RoleSkin.VehicalInfo instance_of_this_method = (global::PelnoTra.RoleSkin.VehicalInfo)typeof(global::PelnoTra.RoleSkin.VehicalInfo).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // The instance slot is freed before its position is reused for the return value.
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method[index];

            // PushObject writes the indexer's result at __ret and returns the new stack top.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }


    }
}
