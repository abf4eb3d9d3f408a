/*
 * Registers an ILRuntime redirection so that interpreted code constructing a PrioritySelector runs
 * a native stub instead of a reflective call. Register finds the public constructor taking
 * (Precondition, string, Node[]) and maps it to Ctor_0. Ctor_0 pops the three arguments off the
 * interpreter stack, builds the object natively and pushes it back as the result.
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
    internal unsafe class BehaviorTree_PrioritySelector_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            Type type = typeof(BehaviorTree.PrioritySelector);

            Type[] args = new Type[] { typeof(BehaviorTree.Precondition), typeof(string), typeof(BehaviorTree.Node[]) };
            // If the type list did not match the constructor exactly, GetConstructor would find
            // nothing to register.
            MethodBase method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }

        private static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // The result slot is where the first argument sat, three slots below the top, so the
            // new object replaces all three arguments on the stack.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            // Arguments are read last-first: the top slot holds nodes, the next holds name, and
            // the lowest holds precondition. Each slot is freed once its value has been converted.
            StackObject* argPtr = ILIntepreter.Minus(__esp, 1);
            BehaviorTree.Node[] nodes = (BehaviorTree.Node[])typeof(BehaviorTree.Node[]).CheckCLRTypes(StackObject.ToObject(argPtr, domain, __mStack), Extensions.TypeFlags.Default);
            __intp.Free(argPtr);

            argPtr = ILIntepreter.Minus(__esp, 2);
            string name = (string)typeof(string).CheckCLRTypes(StackObject.ToObject(argPtr, domain, __mStack), Extensions.TypeFlags.Default);
            __intp.Free(argPtr);

            argPtr = ILIntepreter.Minus(__esp, 3);
            BehaviorTree.Precondition precondition = (BehaviorTree.Precondition)typeof(BehaviorTree.Precondition).CheckCLRTypes(StackObject.ToObject(argPtr, domain, __mStack), Extensions.TypeFlags.Default);
            __intp.Free(argPtr);

            BehaviorTree.PrioritySelector result = new BehaviorTree.PrioritySelector(precondition, name, nodes);
            return ILIntepreter.PushObject(__ret, __mStack, result, false);
        }
    }
}
