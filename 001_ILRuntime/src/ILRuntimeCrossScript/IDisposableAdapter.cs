/*
 * Wraps an interpreted script object so compiled code can hold it as an IDisposable. Calls to
 * Dispose are forwarded to the script's Dispose method; ToString reports either the script's own
 * text or the type name.
 */
using System;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntimeCrossScript
{
    public class IDisposableAdapter : CrossBindingAdaptor
    {
        public override Type BaseCLRType
        {
            get
            {
                return typeof(IDisposable);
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

        public class Adapter : IDisposable, CrossBindingAdaptorType
        {
            bool isInvokingToString;
            ILTypeInstance instance;
            AppDomain appdomain;

            /// <summary>
            /// This binding has no type arguments, so it looks up a script method named Dispose
            /// that takes nothing and returns nothing.
            /// </summary>
            CrossBindingMethodInfo mDispose_0 = new CrossBindingMethodInfo("Dispose");

            public Adapter()
            {
            }

            public Adapter(AppDomain appdomain, ILTypeInstance instance)
            {
                this.appdomain = appdomain;
                this.instance = instance;
            }

            public ILTypeInstance ILInstance { get { return instance; } }

            /// <summary>
            /// There is no base implementation to fall back on, so each call runs the script's
            /// Dispose. Repeated calls run it again each time, because the adapter keeps no
            /// disposed state.
            /// </summary>
            public void Dispose()
            {
                mDispose_0.Invoke(instance);
            }

            /// <summary>
            /// Uses the script's text when the script supplies ToString as a script method.
            /// Otherwise, or on re-entry, it uses the type's full name.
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
}
