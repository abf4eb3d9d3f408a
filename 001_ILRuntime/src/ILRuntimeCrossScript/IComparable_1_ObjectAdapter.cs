/*
 * Lets a script object run by the ILRuntime interpreter be used wherever compiled code expects
 * IComparable<object>. CreateCLRInstance wraps each script object in an Adapter. The adapter's
 * CompareTo forwards its argument to the script's CompareTo and returns the int that method
 * yields.
 */
using System;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntimeCrossScript
{
    public class IComparable_1_ObjectAdapter : CrossBindingAdaptor
    {
        public override Type BaseCLRType
        {
            get
            {
                return typeof(IComparable<object>);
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

        public class Adapter : IComparable<object>, CrossBindingAdaptorType
        {
            bool isInvokingToString;
            ILTypeInstance instance;
            AppDomain appdomain;

            CrossBindingFunctionInfo<object, int> mCompareTo_0 = new CrossBindingFunctionInfo<object, int>("CompareTo");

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
            /// An interface member has no base implementation, so there is no base check: every
            /// call goes straight to the script method. other is passed as given, null included.
            /// </summary>
            public int CompareTo(object other)
            {
                return mCompareTo_0.Invoke(instance, other);
            }

            /// <summary>
            /// Returns the script's own text when its ToString is a script method or none is found;
            /// isInvokingToString guards against re-entry. Otherwise it returns the script type's
            /// full name.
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
