using System;
using System.Collections;
using System.Collections.Generic;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

/// <summary>
/// Lets script iterators (the classes the compiler makes for script methods returning IEnumerator)
/// run as host coroutines: StartCoroutine receives the Adapter and drives the script's MoveNext and
/// Current. IEnumerator&lt;object&gt; brings IEnumerator and IDisposable with it.
/// </summary>
public class CoroutineAdapter : CrossBindingAdaptor
{
    public override Type BaseCLRType
    {
        get
        {
            return typeof(IEnumerator<object>);
        }
    }

    public override Type AdaptorType
    {
        get
        {
            return typeof(Adapter);
        }
    }

    public override object CreateCLRInstance(AppDomain appdomain, ILTypeInstance instance)
    {
        return new Adapter(appdomain, instance);
    }

    /// <summary>
    /// Every member forwards to the script iterator. The compiler implements Current, Reset and
    /// Dispose explicitly (named after their interface), so each is looked up under its plain name
    /// first and under the interface-qualified name when the script has no plain one.
    /// </summary>
    public class Adapter : IEnumerator<object>, IEnumerator, IDisposable, CrossBindingAdaptorType
    {
        bool isInvokingToString;
        ILTypeInstance instance;
        AppDomain appdomain;

        CrossBindingFunctionInfo<object> mget_Current_0 = new CrossBindingFunctionInfo<object>("get_Current");
        CrossBindingFunctionInfo<object> mget_Current_1 = new CrossBindingFunctionInfo<object>("System.Collections.Generic.IEnumerator<System.Object>.get_Current");
        CrossBindingFunctionInfo<bool> mMoveNext_2 = new CrossBindingFunctionInfo<bool>("MoveNext");
        CrossBindingMethodInfo mReset_3 = new CrossBindingMethodInfo("Reset");
        CrossBindingMethodInfo mReset_4 = new CrossBindingMethodInfo("System.Collections.IEnumerator.Reset");
        CrossBindingMethodInfo mDispose_5 = new CrossBindingMethodInfo("Dispose");
        CrossBindingMethodInfo mDispose_6 = new CrossBindingMethodInfo("System.IDisposable.Dispose");

        public Adapter()
        {
        }

        public Adapter(AppDomain appdomain, ILTypeInstance instance)
        {
            this.appdomain = appdomain;
            this.instance = instance;
        }

        public ILTypeInstance ILInstance { get { return instance; } }

        public object Current
        {
            get
            {
                if (!mget_Current_0.CheckShouldInvokeBase(instance))
                    return mget_Current_0.Invoke(instance);
                return mget_Current_1.Invoke(instance);
            }
        }

        public bool MoveNext()
        {
            return mMoveNext_2.Invoke(instance);
        }

        public void Reset()
        {
            if (!mReset_3.CheckShouldInvokeBase(instance))
                mReset_3.Invoke(instance);
            else
                mReset_4.Invoke(instance);
        }

        public void Dispose()
        {
            if (!mDispose_5.CheckShouldInvokeBase(instance))
                mDispose_5.Invoke(instance);
            else
                mDispose_6.Invoke(instance);
        }

        /// <summary>
        /// Guarded ToString: a nested call while the script ToString runs returns the full type
        /// name.
        /// </summary>
        public override string ToString()
        {
            IMethod m = appdomain.ObjectType.GetMethod("ToString", 0, false);
            m = instance.Type.GetVirtualMethod(m);
            if (m == null || m is ILMethod)
            {
                if (!isInvokingToString)
                {
                    isInvokingToString = true;
                    string res = instance.ToString();
                    isInvokingToString = false;
                    return res;
                }
                return instance.Type.FullName;
            }
            return instance.Type.FullName;
        }
    }
}
