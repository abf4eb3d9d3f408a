/*
 * Lets interpreted script code call five static methods of UniLuax.LuaTasker directly. Register
 * looks up each method by reflection and gives the AppDomain a handler that runs in place of the
 * interpreted call. Each handler reads its arguments off the interpreter's evaluation stack, where
 * the last argument sits just below __esp and the first sits lowest. It converts them to CLR
 * types, calls the real method, frees the argument slots and writes the return value where the
 * first argument was. RunFile and RunString also copy their ref int back to whatever location the
 * script passed by reference.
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
    /// <summary>
    /// Each handler takes the interpreter, the current stack top and the managed object list that
    /// holds stack references. It returns the new stack top, which points just past the result it
    /// pushed.
    /// </summary>
    unsafe class UniLuax_LuaTasker_Binding
    {
        /// <summary>
        /// Each method is found by name plus an exact Type array, so a lookup matches only if the
        /// array lists the declared parameter types in order.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly keeps inherited members out of the search, so the method must be
            // declared on LuaTasker itself.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(UniLuax.LuaTasker);

            args = new Type[] { };
            method = type.GetMethod("GetCurrentRunningScript", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetCurrentRunningScript_0);

            // num_results is a ref parameter, so its entry must be typeof(int).MakeByRefType(); a
            // plain typeof(int) would not match the signature.
            args = new Type[] { typeof(System.String), typeof(System.Int32).MakeByRefType(), typeof(System.String), typeof(UniLuax.LuaTasker.LuaThread), typeof(UniLuax.LuaTasker.LuaThreadBank), typeof(UniLuax.EnvType), typeof(System.Func<UniLua.ILuaState, object, int>), typeof(System.Object), typeof(UniLua.CSharpFunctionDelegate), typeof(UniLua.CSharpFunctionDelegate) };
            method = type.GetMethod("RunFile", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, RunFile_1);

            // Same ten-parameter shape as RunFile, with the Lua source string taking the place of
            // the file name.
            args = new Type[] { typeof(System.String), typeof(System.Int32).MakeByRefType(), typeof(System.String), typeof(UniLuax.LuaTasker.LuaThread), typeof(UniLuax.LuaTasker.LuaThreadBank), typeof(UniLuax.EnvType), typeof(System.Func<UniLua.ILuaState, object, int>), typeof(System.Object), typeof(UniLua.CSharpFunctionDelegate), typeof(UniLua.CSharpFunctionDelegate) };
            method = type.GetMethod("RunString", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, RunString_2);

            args = new Type[] { };
            method = type.GetMethod("GetLuaMainThread", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetLuaMainThread_3);

            args = new Type[] { typeof(System.String), typeof(UniLuax.EnvType), typeof(System.Int32), typeof(UniLua.CSharpFunctionDelegate), typeof(UniLua.CSharpFunctionDelegate) };
            method = type.GetMethod("RunFileOnMainThread", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, RunFileOnMainThread_4);
        }

        /// <summary>
        /// There are no arguments to pop, so the result is pushed at __esp itself and the stack
        /// grows by one slot.
        /// </summary>
        static StackObject* GetCurrentRunningScript_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;

            var result_of_this_method = UniLuax.LuaTasker.GetCurrentRunningScript();

            return ILIntepreter.PushObject(__esp, __mStack, result_of_this_method);
        }

        static StackObject* RunFile_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The return value overwrites the first argument's slot, so after returning, the
            // caller's stack holds one value where the ten arguments were.
            StackObject* __ret = ILIntepreter.Minus(__esp, 10);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Delegate parameters are converted with IsDelegate, the enum with IsEnum plus
            // IsValueType, and everything else with Default.
            UniLua.CSharpFunctionDelegate @finally = (UniLua.CSharpFunctionDelegate)typeof(UniLua.CSharpFunctionDelegate).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsDelegate);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            UniLua.CSharpFunctionDelegate catch_handler = (UniLua.CSharpFunctionDelegate)typeof(UniLua.CSharpFunctionDelegate).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsDelegate);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            System.Object arg_return_handler_extraArg = (System.Object)typeof(System.Object).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.Default);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            System.Func<UniLua.ILuaState, System.Object, System.Int32> arg_return_handler = (System.Func<UniLua.ILuaState, System.Object, System.Int32>)typeof(System.Func<UniLua.ILuaState, System.Object, System.Int32>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsDelegate);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 5);
            UniLuax.EnvType envType = (UniLuax.EnvType)typeof(UniLuax.EnvType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsEnum | CLR.Utils.Extensions.TypeFlags.IsValueType);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 6);
            UniLuax.LuaTasker.LuaThreadBank threadBank = (UniLuax.LuaTasker.LuaThreadBank)typeof(UniLuax.LuaTasker.LuaThreadBank).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.Default);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 7);
            UniLuax.LuaTasker.LuaThread parentThread = (UniLuax.LuaTasker.LuaThread)typeof(UniLuax.LuaTasker.LuaThread).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.Default);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 8);
            System.String chunkname = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.Default);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 9);
            // Slot 9 holds the script's ref argument, so this reads the count it currently refers
            // to, giving RunFile the caller's value as input.
            Int32 num_results = __intp.RetriveInt32(ptr_of_this_method, __mStack);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 10);
            System.String filename = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.Default);

            // RunFile may change num_results through ref; the new value is copied back to the
            // script below.
            var result_of_this_method = UniLuax.LuaTasker.RunFile(filename, ref num_results, chunkname, parentThread, threadBank, envType, arg_return_handler, arg_return_handler_extraArg, catch_handler, @finally);

            // Argument slots are released only after the call. Slot 9 is kept until num_results
            // has been written back through the reference it holds.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 5);
            // The enum slot also goes through FreeStackValueType before Free, the only argument
            // slot here released that way.
            __intp.FreeStackValueType(ptr_of_this_method);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 6);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 7);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 8);
            __intp.Free(ptr_of_this_method);

            // Copies the updated count to the location the script passed by reference. Slot kinds
            // other than these four match no case, so nothing is written back for them.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 9);
            switch (ptr_of_this_method->ObjectType)
            {
                // The reference points at another stack slot, which is overwritten with an Integer
                // tag and the new count.
                case ObjectTypes.StackObjectReference:
                    {
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        ___dst->ObjectType = ObjectTypes.Integer;
                        ___dst->Value = num_results;
                    }
                    break;
                // Value indexes the owning object in __mStack and ValueLow gives the field index.
                // Script objects are set through the ILTypeInstance indexer, and CLR objects
                // through their CLRType.
                case ObjectTypes.FieldReference:
                    {
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if (___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = num_results;
                        }
                        else
                        {
                            // ___obj is passed by ref so SetFieldValue can store the updated
                            // object back when the field belongs to a value type.
                            var t = __domain.GetType(___obj.GetType()) as CLRType;
                            t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, num_results);
                        }
                    }
                    break;
                // Here Value identifies the declaring type instead of an object. Script types keep
                // statics in StaticInstance, and CLR types set them through SetStaticFieldValue.
                case ObjectTypes.StaticFieldReference:
                    {
                        var t = __domain.GetType(ptr_of_this_method->Value);
                        if (t is ILType)
                        {
                            ((ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = num_results;
                        }
                        else
                        {
                            ((CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, num_results);
                        }
                    }
                    break;
                // The array is taken from __mStack as an int[] and the count is stored at index
                // ValueLow.
                case ObjectTypes.ArrayReference:
                    {
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as int[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = num_results;
                    }
                    break;
            }

            // Slot 9 is released only now, because the writeback above still needed the reference
            // it held.
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 10);
            __intp.Free(ptr_of_this_method);

            // PushObject stores the result at __ret (old slot 10) and returns the new top just
            // past it.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Identical stack handling to RunFile_1, except that the first argument at __esp-10 is the
        /// Lua source text passed to RunString.
        /// </summary>
        static StackObject* RunString_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 10);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UniLua.CSharpFunctionDelegate @finally = (UniLua.CSharpFunctionDelegate)typeof(UniLua.CSharpFunctionDelegate).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsDelegate);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            UniLua.CSharpFunctionDelegate catch_handler = (UniLua.CSharpFunctionDelegate)typeof(UniLua.CSharpFunctionDelegate).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsDelegate);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            System.Object arg_return_handler_extraArg = (System.Object)typeof(System.Object).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.Default);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            System.Func<UniLua.ILuaState, System.Object, System.Int32> arg_return_handler = (System.Func<UniLua.ILuaState, System.Object, System.Int32>)typeof(System.Func<UniLua.ILuaState, System.Object, System.Int32>).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsDelegate);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 5);
            UniLuax.EnvType envType = (UniLuax.EnvType)typeof(UniLuax.EnvType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsEnum | CLR.Utils.Extensions.TypeFlags.IsValueType);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 6);
            UniLuax.LuaTasker.LuaThreadBank threadBank = (UniLuax.LuaTasker.LuaThreadBank)typeof(UniLuax.LuaTasker.LuaThreadBank).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.Default);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 7);
            UniLuax.LuaTasker.LuaThread parentThread = (UniLuax.LuaTasker.LuaThread)typeof(UniLuax.LuaTasker.LuaThread).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.Default);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 8);
            System.String chunkname = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.Default);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 9);
            Int32 num_results = __intp.RetriveInt32(ptr_of_this_method, __mStack);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 10);
            System.String str = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.Default);

            var result_of_this_method = UniLuax.LuaTasker.RunString(str, ref num_results, chunkname, parentThread, threadBank, envType, arg_return_handler, arg_return_handler_extraArg, catch_handler, @finally);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 5);
            __intp.FreeStackValueType(ptr_of_this_method);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 6);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 7);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 8);
            __intp.Free(ptr_of_this_method);

            // The updated num_results goes back through the script's reference, using the same
            // four slot kinds as in RunFile_1.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 9);
            switch (ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.StackObjectReference:
                    {
                        var ___dst = ILIntepreter.ResolveReference(ptr_of_this_method);
                        ___dst->ObjectType = ObjectTypes.Integer;
                        ___dst->Value = num_results;
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if (___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = num_results;
                        }
                        else
                        {
                            var t = __domain.GetType(___obj.GetType()) as CLRType;
                            t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, num_results);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        var t = __domain.GetType(ptr_of_this_method->Value);
                        if (t is ILType)
                        {
                            ((ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = num_results;
                        }
                        else
                        {
                            ((CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, num_results);
                        }
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as int[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = num_results;
                    }
                    break;
            }

            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 10);
            __intp.Free(ptr_of_this_method);

            // The result lands in the old str slot at __esp-10.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// No arguments are consumed, so the main-thread object is pushed on top of the current
        /// stack.
        /// </summary>
        static StackObject* GetLuaMainThread_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;

            var result_of_this_method = UniLuax.LuaTasker.GetLuaMainThread();

            return ILIntepreter.PushObject(__esp, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Five arguments: filename at __esp-5, envType, num_results, finallyp, then catch_handler
        /// at __esp-1. Each slot is released right after it is read, since nothing is written back.
        /// The result then replaces filename at __esp-5.
        /// </summary>
        static StackObject* RunFileOnMainThread_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 5);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // catch_handler is the last parameter, so it sits on top, above finallyp. The call
            // below therefore passes finallyp before catch_handler.
            UniLua.CSharpFunctionDelegate catch_handler = (UniLua.CSharpFunctionDelegate)typeof(UniLua.CSharpFunctionDelegate).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsDelegate);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            UniLua.CSharpFunctionDelegate finallyp = (UniLua.CSharpFunctionDelegate)typeof(UniLua.CSharpFunctionDelegate).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsDelegate);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // An int argument is stored inline in the slot, so its Value is read directly and the
            // slot is not freed.
            Int32 num_results = ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            UniLuax.EnvType envType = (UniLuax.EnvType)typeof(UniLuax.EnvType).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.IsEnum | CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);
            ptr_of_this_method = ILIntepreter.Minus(__esp, 5);
            System.String filename = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            // The five arguments are passed in declared order, reversing the order in which they
            // were read off the stack.
            var result_of_this_method = UniLuax.LuaTasker.RunFileOnMainThread(filename, envType, num_results, finallyp, catch_handler);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
