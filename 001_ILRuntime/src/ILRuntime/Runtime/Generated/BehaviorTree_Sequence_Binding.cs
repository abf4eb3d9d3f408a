/*
 * Registers an ILRuntime redirection for the Sequence constructor, with the same shape as the
 * PrioritySelector binding. The public (Precondition, string, Node[]) constructor is matched by
 * exact parameter types and mapped to Ctor_0. That stub converts each stack argument back to its
 * CLR type, constructs the Sequence natively and pushes it to the interpreter.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    internal unsafe class BehaviorTree_Sequence_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            Type type = typeof(BehaviorTree.Sequence);

            Type[] args = new Type[] { typeof(BehaviorTree.Precondition), typeof(string), typeof(BehaviorTree.Node[]) };
            MethodBase method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }

        private static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // Three argument slots are consumed, so the return value lands in the lowest of them,
            // where precondition was.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            // Popping starts at the top slot with the params array, because the arguments were
            // pushed in declaration order.
            StackObject* argPtr = ILIntepreter.Minus(__esp, 1);
            BehaviorTree.Node[] nodes = (BehaviorTree.Node[])typeof(BehaviorTree.Node[]).CheckCLRTypes(StackObject.ToObject(argPtr, domain, __mStack), Extensions.TypeFlags.Default);
            __intp.Free(argPtr);

            argPtr = ILIntepreter.Minus(__esp, 2);
            string name = (string)typeof(string).CheckCLRTypes(StackObject.ToObject(argPtr, domain, __mStack), Extensions.TypeFlags.Default);
            __intp.Free(argPtr);

            argPtr = ILIntepreter.Minus(__esp, 3);
            BehaviorTree.Precondition precondition = (BehaviorTree.Precondition)typeof(BehaviorTree.Precondition).CheckCLRTypes(StackObject.ToObject(argPtr, domain, __mStack), Extensions.TypeFlags.Default);
            __intp.Free(argPtr);

            // The params array is passed as one Node[] value, so an interpreted call with several
            // nodes arrives here already packed into one array.
            BehaviorTree.Sequence result = new BehaviorTree.Sequence(precondition, name, nodes);
            return ILIntepreter.PushObject(__ret, __mStack, result, false);
        }
    }
}
