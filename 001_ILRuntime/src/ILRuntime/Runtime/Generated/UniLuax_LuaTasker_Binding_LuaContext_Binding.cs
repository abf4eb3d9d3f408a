/*
 * Lets interpreted script code call the instance method PostRunFile on a
 * UniLuax.LuaTasker.LuaContext. Register binds it by reflection to a handler that pops three
 * arguments and the instance from the interpreter stack and converts them to CLR types. The
 * handler then calls the method and stores the int result in the slot the instance occupied.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class UniLuax_LuaTasker_Binding_LuaContext_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(UniLuax.LuaTasker.LuaContext);

            args = new Type[] { typeof(string), typeof(UniLuax.LuaTasker.LuaThreadBank), typeof(UniLuax.EnvType) };
            method = type.GetMethod("PostRunFile", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, PostRunFile_0);
        }

        static StackObject* PostRunFile_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The instance counts as an extra argument, so four slots are consumed and the result
            // replaces the instance at __esp-4.
            StackObject* __ret = ILIntepreter.Minus(__esp, 4);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UniLuax.EnvType envType = (UniLuax.EnvType)typeof(UniLuax.EnvType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsEnum | CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            UniLuax.LuaTasker.LuaThreadBank threadBank = (UniLuax.LuaTasker.LuaThreadBank)typeof(UniLuax.LuaTasker.LuaThreadBank).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            System.String chunkname = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            // The instance is pushed before the arguments, so it is the lowest of the four slots.
            UniLuax.LuaTasker.LuaContext instance_of_this_method = (UniLuax.LuaTasker.LuaContext)typeof(UniLuax.LuaTasker.LuaContext).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.PostRunFile(chunkname, threadBank, envType);

            // ptr_of_this_method still points at __esp-4 (__ret), so the int is written there
            // inline. Returning __ret + 1 leaves the stack top just past it.
            ptr_of_this_method->ObjectType = ObjectTypes.Integer;
            ptr_of_this_method->Value = result_of_this_method;
            return __ret + 1;
        }

    }
}
