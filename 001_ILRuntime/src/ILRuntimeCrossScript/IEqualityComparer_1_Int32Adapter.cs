/*
 * Lets an interpreted script object serve as an IEqualityComparer<int> in compiled code, for
 * example as the comparer of a hashed collection keyed by ints. Equals and GetHashCode each
 * forward their int arguments to the script method of the same name and return its result
 * unchanged.
 */
using System;
using System.Collections.Generic;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntimeCrossScript
{
    public class IEqualityComparer_1_Int32Adapter : CrossBindingAdaptor
    {
        public override Type BaseCLRType
        {
            get
            {
                return typeof(IEqualityComparer<int>);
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

        public class Adapter : IEqualityComparer<int>, CrossBindingAdaptorType
        {
            bool isInvokingToString;
            ILTypeInstance instance;
            AppDomain appdomain;

            /// <summary>
            /// Type arguments list the parameters and then the return type: Equals takes two ints
            /// and returns bool, and GetHashCode takes one int and returns int.
            /// </summary>
            CrossBindingFunctionInfo<int, int, bool> mEquals_0 = new CrossBindingFunctionInfo<int, int, bool>("Equals");
            CrossBindingFunctionInfo<int, int> mGetHashCode_1 = new CrossBindingFunctionInfo<int, int>("GetHashCode");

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
            /// A hashed collection using this comparer relies on the script keeping the usual rule:
            /// values that Equals reports equal must get the same GetHashCode. For example, if
            /// Equals(3, 7) is true, then GetHashCode(3) and GetHashCode(7) must match.
            /// </summary>
            public bool Equals(int x, int y)
            {
                return mEquals_0.Invoke(instance, x, y);
            }

            public int GetHashCode(int obj)
            {
                return mGetHashCode_1.Invoke(instance, obj);
            }

            /// <summary>
            /// Falls back to the type's full name when the script has no ToString of its own or
            /// when called re-entrantly.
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
