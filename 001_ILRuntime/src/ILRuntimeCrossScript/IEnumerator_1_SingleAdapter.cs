/*
 * Presents a script-side enumerator of floats to compiled code as both IEnumerator<float> and the
 * non-generic IEnumerator. Each member forwards to the script method of the same name on the
 * wrapped instance. MoveNext advances and reports whether an element is available, Current reads
 * that element, and Reset and Dispose are passed through. Callers use MoveNext before reading
 * Current, as the IEnumerator contract requires. The adapter keeps no position of its own; all
 * state lives in the script object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntimeCrossScript
{
    public class IEnumerator_1_SingleAdapter : CrossBindingAdaptor
    {
        public override Type BaseCLRType
        {
            get
            {
                return typeof(IEnumerator<float>);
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

        public class Adapter : IEnumerator<float>, IEnumerator, IDisposable, CrossBindingAdaptorType
        {
            bool isInvokingToString;
            ILTypeInstance instance;
            AppDomain appdomain;

            /// <summary>
            /// Current is bound through its accessor name, get_Current, and both Current properties
            /// share this one binding.
            /// </summary>
            CrossBindingFunctionInfo<float> mget_Current_0 = new CrossBindingFunctionInfo<float>("get_Current");
            CrossBindingFunctionInfo<bool> mMoveNext_1 = new CrossBindingFunctionInfo<bool>("MoveNext");
            CrossBindingMethodInfo mReset_2 = new CrossBindingMethodInfo("Reset");
            CrossBindingMethodInfo mDispose_3 = new CrossBindingMethodInfo("Dispose");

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
            /// With no interface implementation to fall back on, there is no base check. The result
            /// is whatever the script's MoveNext returns.
            /// </summary>
            public bool MoveNext()
            {
                return mMoveNext_1.Invoke(instance);
            }

            public void Reset()
            {
                mReset_2.Invoke(instance);
            }

            public void Dispose()
            {
                mDispose_3.Invoke(instance);
            }

            public float Current
            {
                get
                {
                    return mget_Current_0.Invoke(instance);
                }
            }

            /// <summary>
            /// The non-generic view calls the same script getter and boxes the float into an
            /// object. Each read therefore makes a fresh script call and produces a new boxed
            /// value.
            /// </summary>
            object IEnumerator.Current
            {
                get
                {
                    return mget_Current_0.Invoke(instance);
                }
            }

            /// <summary>
            /// Returns the script's text when the script supplies ToString itself. Otherwise, or on
            /// a nested call, it returns the type's full name.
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
