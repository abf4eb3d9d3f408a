// Stand-in for ILRuntime.Runtime.Enviorment.DelegateManager: keeps the delegate shapes scripts use
// (as the delegate types Action<...>, Func<...> or the project's SystemEX ones) and the convertors
// that turn a delegate of such a shape into a host delegate type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ILRuntime.Other;

namespace ILRuntime.Runtime.Enviorment
{
    public class DelegateManager
    {
        /// <summary>Shapes without a result, as delegate types (Action&lt;...&gt;, SystemEX.Action&lt;...&gt;), in registration order.</summary>
        public List<Type> MethodDelegates { get; } = new List<Type>();
        /// <summary>Shapes with a result, as delegate types (Func&lt;...&gt;, SystemEX.Func&lt;...&gt;), in registration order.</summary>
        public List<Type> FunctionDelegates { get; } = new List<Type>();
        /// <summary>Convertors by the host delegate type they make.</summary>
        public Dictionary<Type, Func<Delegate, Delegate>> Convertors { get; } = new Dictionary<Type, Func<Delegate, Delegate>>();

        public void RegisterMethodDelegate<T1>() { MethodDelegates.Add(typeof(Action<T1>)); }
        public void RegisterMethodDelegate<T1, T2>() { MethodDelegates.Add(typeof(Action<T1, T2>)); }
        public void RegisterMethodDelegate<T1, T2, T3>() { MethodDelegates.Add(typeof(Action<T1, T2, T3>)); }
        public void RegisterMethodDelegate<T1, T2, T3, T4>() { MethodDelegates.Add(typeof(Action<T1, T2, T3, T4>)); }

        /// <summary>A five-argument shape of the project's SystemEX.Action.</summary>
        public void RegisterMethodDelegate_SystemEX<T1, T2, T3, T4, T5>()
        {
            MethodDelegates.Add(SystemEX("SystemEX.Action`5", typeof(T1), typeof(T2), typeof(T3), typeof(T4), typeof(T5)));
        }

        public void RegisterFunctionDelegate<TResult>() { FunctionDelegates.Add(typeof(Func<TResult>)); }
        public void RegisterFunctionDelegate<T1, TResult>() { FunctionDelegates.Add(typeof(Func<T1, TResult>)); }
        public void RegisterFunctionDelegate<T1, T2, TResult>() { FunctionDelegates.Add(typeof(Func<T1, T2, TResult>)); }
        public void RegisterFunctionDelegate<T1, T2, T3, TResult>() { FunctionDelegates.Add(typeof(Func<T1, T2, T3, TResult>)); }
        public void RegisterFunctionDelegate<T1, T2, T3, T4, TResult>() { FunctionDelegates.Add(typeof(Func<T1, T2, T3, T4, TResult>)); }

        /// <summary>A five-argument shape with a result, of the project's SystemEX.Func.</summary>
        public void RegisterFunctionDelegate_SystemEX<T1, T2, T3, T4, T5, TResult>()
        {
            FunctionDelegates.Add(SystemEX("SystemEX.Func`6", typeof(T1), typeof(T2), typeof(T3), typeof(T4), typeof(T5), typeof(TResult)));
        }

        public void RegisterDelegateConvertor<T>(Func<Delegate, Delegate> action)
        {
            Convertors[typeof(T)] = action;
        }

        /// <summary>The project's SystemEX generic delegate (named by the callers), made with args.</summary>
        static Type SystemEX(string name, params Type[] args)
        {
            Type t = HostTypes.Find(name);
            if (t != null)
                return t.MakeGenericType(args);
            throw new TypeLoadException(name + " is not loaded");
        }
    }
}
