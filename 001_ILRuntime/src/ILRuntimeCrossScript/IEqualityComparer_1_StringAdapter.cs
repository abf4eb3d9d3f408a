/*
 * Lets an interpreted script object serve as an IEqualityComparer<string>, so compiled code can,
 * for instance, hand it to a dictionary keyed by strings. Both members forward to the script
 * method of the same name and return its answer unchanged.
 */
using System;
using System.Collections.Generic;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntimeCrossScript
{
    public class IEqualityComparer_1_StringAdapter : CrossBindingAdaptor
    {
        public override Type BaseCLRType
        {
            get
            {
                return typeof(IEqualityComparer<string>);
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

        public class Adapter : IEqualityComparer<string>, CrossBindingAdaptorType
        {
            bool isInvokingToString;
            ILTypeInstance instance;
            AppDomain appdomain;

            /// <summary>
            /// Equals is bound with two string parameters and a bool result; GetHashCode is bound
            /// with one string parameter and an int result.
            /// </summary>
            CrossBindingFunctionInfo<string, string, bool> mEquals_0 = new CrossBindingFunctionInfo<string, string, bool>("Equals");
            CrossBindingFunctionInfo<string, int> mGetHashCode_1 = new CrossBindingFunctionInfo<string, int>("GetHashCode");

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
            /// Both strings pass to the script unchanged, null included, so the script decides how
            /// nulls compare.
            /// </summary>
            public bool Equals(string x, string y)
            {
                return mEquals_0.Invoke(instance, x, y);
            }

            /// <summary>
            /// The script must return equal hashes for strings its Equals treats as equal. With a
            /// case-insensitive Equals, for example, "Ab" and "aB" would need the same hash.
            /// </summary>
            public int GetHashCode(string obj)
            {
                return mGetHashCode_1.Invoke(instance, obj);
            }

            /// <summary>
            /// Returns the type's full name when the script has no ToString of its own or when
            /// called re-entrantly; otherwise it returns the script's text.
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
