/*
 * Lets interpreted script classes derive from the native Common.BinSerializer. Adapter forwards no
 * BinSerializer methods to the script: it only carries the script instance and overrides ToString.
 * Any BinSerializer member called on a script subclass therefore runs the native code.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using UnityEngine;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntimeCrossScript
{
    /// <summary>
    /// Pairs Common.BinSerializer with Adapter and creates one Adapter for each script object.
    /// </summary>
    public class BinSerializerAdapter : CrossBindingAdaptor
    {
        public override Type BaseCLRType
        {
            get
            {
                return typeof(Common.BinSerializer);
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

        public class Adapter : Common.BinSerializer, CrossBindingAdaptorType
        {
            /// <summary>
            /// Prevents ToString from re-entering the script while a call is already in progress.
            /// </summary>
            bool isInvokingToString;
            ILTypeInstance instance;
            ILRuntime.Runtime.Enviorment.AppDomain appdomain;
            
            /// <summary>
            /// Calls the script's ToString when the script type overrides it in script or nothing
            /// resolves. It returns the script type's full name when a native method resolves or a
            /// call is already under way.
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
                    else
                        return instance.Type.FullName;
                }
                else
                    return instance.Type.FullName;
            }

            public ILTypeInstance ILInstance { get { return instance; } }

            public Adapter()
            {

            }

            /// <summary>
            /// Binds this Adapter to its domain and script instance.
            /// </summary>
            public Adapter(AppDomain appdomain, ILTypeInstance instance)
            {
                this.appdomain = appdomain;
                this.instance = instance;
            }

        }
    }
}
