/*
 * Wraps script classes that inherit EntityInitInfo so compiled code can call GetResourcePath and
 * MakeName on them and receive the script's strings. CreateCLRInstance pairs each script object
 * with an Adapter. Unlike the state adapters, both overrides go straight to the script with no
 * base fallback, so on an interpreter-created Adapter these values always come from the script
 * class.
 */
using System;
using System.Runtime.CompilerServices;
using PelroTo;

namespace ILRuntimeCrossScript
{
    /// <summary>
    /// Lets script classes derive from PelroTo.EntityInitInfo and supply GetResourcePath and
    /// MakeName.
    /// </summary>
    public class EntityInitInfoAdapter : ILRuntime.Runtime.Enviorment.CrossBindingAdaptor
    {
        public override Type BaseCLRType => typeof(PelroTo.EntityInitInfo);

        public override Type AdaptorType => typeof(Adapter);

        public override object CreateCLRInstance(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILRuntime.Runtime.Intepreter.ILTypeInstance instance)
        {
            return new Adapter(appdomain, instance);
        }

        public class Adapter : PelroTo.EntityInitInfo, ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType
        {
            bool isInvokingToString;
            ILRuntime.Runtime.Intepreter.ILTypeInstance instance;
            ILRuntime.Runtime.Enviorment.AppDomain appdomain;
            /// <summary>
            /// Sets no script object or domain, so the script-dispatching overrides have no target
            /// on an Adapter built this way.
            /// </summary>
            public Adapter()
                : base()
            {
            }
            /// <summary>
            /// Used by CreateCLRInstance; stores the domain and script object the overrides
            /// dispatch to.
            /// </summary>
            public Adapter(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILRuntime.Runtime.Intepreter.ILTypeInstance instance)
                : base()
            {
                this.appdomain = appdomain;
                this.instance = instance;
            }

            public ILRuntime.Runtime.Intepreter.ILTypeInstance ILInstance { get { return instance; } }

            /// <summary>
            /// The single type argument is the string result; no CheckShouldInvokeBase check is
            /// made before invoking the script.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.String> mGetResourcePath_0 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.String>("GetResourcePath");
            public override System.String GetResourcePath()
            {
                return mGetResourcePath_0.Invoke(this.instance);
            }
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.String> mMakeName_1 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.String>("MakeName");
            public override System.String MakeName()
            {
                return mMakeName_1.Invoke(this.instance);
            }
            /// <summary>
            /// Runs a script-defined ToString under a re-entrancy guard, and otherwise returns the
            /// script type's full name.
            /// </summary>
            public override string ToString()
            {
                var m = appdomain.ObjectType.GetMethod("ToString", 0);
                m = instance.Type.GetVirtualMethod(m);
                if (m == null || m is ILRuntime.CLR.Method.ILMethod)
                {
                    if (!isInvokingToString)
                    {
                        isInvokingToString = true;
                        var res = instance.ToString();
                        isInvokingToString = false;
                        return res;
                    }
                    else
                        return instance.Type.FullName;
                }
                else
                    return instance.Type.FullName;
            }
        }
    }
}
