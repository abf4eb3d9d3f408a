// Stand-in for ILRuntime's cross-binding types: CrossBindingAdaptor (lets a script type derive
// from a host type through an adapter class) and CrossBindingMethodInfo/CrossBindingFunctionInfo,
// with which an adapter forwards a host override to the script method of the same name and
// parameter types, found on the ILTypeInstance's type and called by reflection.
using System;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;

namespace ILRuntime.Runtime.Enviorment
{
    public abstract class CrossBindingAdaptor
    {
        /// <summary>The host type script types derive from or implement.</summary>
        public abstract Type BaseCLRType { get; }
        /// <summary>The adapter class that stands for such a script object on the host side.</summary>
        public abstract Type AdaptorType { get; }
        public abstract object CreateCLRInstance(AppDomain appdomain, ILTypeInstance instance);
    }

    public class CrossBindingMethodInfo
    {
        protected string name;
        protected AppDomain domain;
        /// <summary>The script method; null when the script type does not declare it.</summary>
        protected IMethod method;
        /// <summary>Set while the script method runs, so a base call from it reaches the host method.</summary>
        protected bool invoking;
        ILType lookedUp;

        public CrossBindingMethodInfo(string name)
        {
            this.name = name;
        }

        protected virtual Type ReturnType { get { return typeof(void); } }
        protected virtual Type[] Parameters { get { return Type.EmptyTypes; } }

        /// <summary>Looks the method up on the instance's script type (once per type).</summary>
        protected void EnsureMethod(ILTypeInstance ins)
        {
            if (lookedUp != ins.Type)
            {
                lookedUp = ins.Type;
                domain = ins.Type.AppDomain;
                method = ins.Type.GetMethod(name, Parameters);
            }
        }

        /// <summary>True when the host method should run: the script has no such method, or is running it now.</summary>
        public bool CheckShouldInvokeBase(ILTypeInstance ins)
        {
            if (invoking)
                return true;
            EnsureMethod(ins);
            return method == null;
        }

        public virtual void Invoke(ILTypeInstance ins)
        {
            EnsureMethod(ins);
            if (method != null)
                Call(ins);
        }

        /// <summary>Runs the script method with invoking set.</summary>
        protected object Call(ILTypeInstance ins, params object[] args)
        {
            invoking = true;
            try
            {
                return domain.Invoke(method, ins, args);
            }
            finally
            {
                invoking = false;
            }
        }

        protected static TResult Result<TResult>(object res)
        {
            return res == null ? default(TResult) : (TResult)typeof(TResult).CheckCLRTypes(res);
        }
    }

    public class CrossBindingMethodInfo<T1> : CrossBindingMethodInfo
    {
        static readonly Type[] pTypes = { typeof(T1) };
        public CrossBindingMethodInfo(string name) : base(name) { }
        protected override Type[] Parameters { get { return pTypes; } }

        public void Invoke(ILTypeInstance ins, T1 p1)
        {
            EnsureMethod(ins);
            if (method != null)
                Call(ins, p1);
        }
    }

    public class CrossBindingMethodInfo<T1, T2> : CrossBindingMethodInfo
    {
        static readonly Type[] pTypes = { typeof(T1), typeof(T2) };
        public CrossBindingMethodInfo(string name) : base(name) { }
        protected override Type[] Parameters { get { return pTypes; } }

        public void Invoke(ILTypeInstance ins, T1 p1, T2 p2)
        {
            EnsureMethod(ins);
            if (method != null)
                Call(ins, p1, p2);
        }
    }

    public class CrossBindingMethodInfo<T1, T2, T3> : CrossBindingMethodInfo
    {
        static readonly Type[] pTypes = { typeof(T1), typeof(T2), typeof(T3) };
        public CrossBindingMethodInfo(string name) : base(name) { }
        protected override Type[] Parameters { get { return pTypes; } }

        public void Invoke(ILTypeInstance ins, T1 p1, T2 p2, T3 p3)
        {
            EnsureMethod(ins);
            if (method != null)
                Call(ins, p1, p2, p3);
        }
    }

    public class CrossBindingFunctionInfo<TResult> : CrossBindingMethodInfo
    {
        public CrossBindingFunctionInfo(string name) : base(name) { }
        protected override Type ReturnType { get { return typeof(TResult); } }

        public new TResult Invoke(ILTypeInstance ins)
        {
            EnsureMethod(ins);
            return method == null ? default(TResult) : Result<TResult>(Call(ins));
        }
    }

    public class CrossBindingFunctionInfo<T1, TResult> : CrossBindingMethodInfo
    {
        static readonly Type[] pTypes = { typeof(T1) };
        public CrossBindingFunctionInfo(string name) : base(name) { }
        protected override Type ReturnType { get { return typeof(TResult); } }
        protected override Type[] Parameters { get { return pTypes; } }

        public TResult Invoke(ILTypeInstance ins, T1 p1)
        {
            EnsureMethod(ins);
            return method == null ? default(TResult) : Result<TResult>(Call(ins, p1));
        }
    }

    public class CrossBindingFunctionInfo<T1, T2, TResult> : CrossBindingMethodInfo
    {
        static readonly Type[] pTypes = { typeof(T1), typeof(T2) };
        public CrossBindingFunctionInfo(string name) : base(name) { }
        protected override Type ReturnType { get { return typeof(TResult); } }
        protected override Type[] Parameters { get { return pTypes; } }

        public TResult Invoke(ILTypeInstance ins, T1 p1, T2 p2)
        {
            EnsureMethod(ins);
            return method == null ? default(TResult) : Result<TResult>(Call(ins, p1, p2));
        }
    }

    public class CrossBindingFunctionInfo<T1, T2, T3, TResult> : CrossBindingMethodInfo
    {
        static readonly Type[] pTypes = { typeof(T1), typeof(T2), typeof(T3) };
        public CrossBindingFunctionInfo(string name) : base(name) { }
        protected override Type ReturnType { get { return typeof(TResult); } }
        protected override Type[] Parameters { get { return pTypes; } }

        public TResult Invoke(ILTypeInstance ins, T1 p1, T2 p2, T3 p3)
        {
            EnsureMethod(ins);
            return method == null ? default(TResult) : Result<TResult>(Call(ins, p1, p2, p3));
        }
    }
}
