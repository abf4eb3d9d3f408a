/*
 * Lets interpreted scripts implement Common.IGcGenerationStrategy so that CLR code can call them
 * through the interface. The adaptor names the interface as the base type and wraps each script
 * object in an Adapter. Because an interface has no body to fall back on, every Adapter member
 * forwards straight to the script instance without checking for an override.
 */
namespace ILRuntimeCrossScript
{
    using System;
    using ILRuntime.CLR.Method;
    using ILRuntime.Runtime.Enviorment;
    using ILRuntime.Runtime.Intepreter;
    using ILRuntime.Runtime.Stack;

    public class IGcGenerationStrategyAdapter : CrossBindingAdaptor
    {
        public override System.Type BaseCLRType
        {
            get
            {
                // The interface script classes implement; the runtime matches script types to this
                // adaptor through it.
                return typeof(Common.IGcGenerationStrategy);
            }
        }

        public override System.Type AdaptorType
        {
            get
            {
                return typeof(Adapter);
            }
        }

        public override object CreateCLRInstance(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILTypeInstance instance)
        {
            return new Adapter(appdomain, instance);
        }

        /// <summary>
        /// Implements the interface directly, so its methods are plain implementations rather than
        /// overrides.
        /// </summary>
        public class Adapter : Common.IGcGenerationStrategy, CrossBindingAdaptorType
        {
            bool isInvokingToString;
            ILTypeInstance instance;
            ILRuntime.Runtime.Enviorment.AppDomain appdomain;
            public Adapter()
            {

            }

            public Adapter(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILTypeInstance instance)
            {
                this.appdomain = appdomain;
                this.instance = instance;
            }

            public ILTypeInstance ILInstance { get { return instance; } }

            /// <summary>
            /// Takes no parameters and returns an int, which is the only generic argument.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Int32> mGetMaxGenerationCount_0 = new CrossBindingFunctionInfo<System.Int32>("GetMaxGenerationCount");
            public   Int32 GetMaxGenerationCount()
            {
                // Forwards unconditionally; the script type must define GetMaxGenerationCount,
                // since no base body exists here.
                return mGetMaxGenerationCount_0.Invoke(this.instance);
            }

            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Int32> mGetGenerationLifeTime_1 = new CrossBindingFunctionInfo<System.Int32>("GetGenerationLifeTime");
            public   Int32 GetGenerationLifeTime()
            {
                return mGetGenerationLifeTime_1.Invoke(this.instance);
            }

            /// <summary>
            /// Two int parameters followed by the bool return type, in call order.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Int32,System.Int32,System.Boolean> mNextGeneration_2 = new CrossBindingFunctionInfo<System.Int32, System.Int32, System.Boolean>("NextGeneration");
            public   Boolean NextGeneration(Int32 gen,Int32 lived)
            {
                // gen and lived are passed in the same order as declared, so the script method's
                // parameter order must match.
                return mNextGeneration_2.Invoke(this.instance, gen,lived);
            }

            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Int32,System.Int32,System.Boolean> mCollectable_3 = new CrossBindingFunctionInfo<System.Int32, System.Int32, System.Boolean>("Collectable");
            public   Boolean Collectable(Int32 gen,Int32 last)
            {
                // Same two-int forwarding as NextGeneration; the script's bool is returned
                // unchanged.
                return mCollectable_3.Invoke(this.instance, gen,last);
            }

            public override string ToString()
            {
                IMethod m = appdomain.ObjectType.GetMethod("ToString", 0,false);
                m = instance.Type.GetVirtualMethod(m);
                // A script-side or missing override uses the guarded call; otherwise the full type
                // name is returned.
                if (m == null || m is ILMethod)
                {
                    if (!isInvokingToString)
                    {
                        // Guards against the script's ToString re-entering this method.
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
        }
    }
}
