/*
 * Lets interpreted ILRuntime scripts subclass Common.GameManager.IGameSceneManager. The outer
 * adaptor names the CLR base type and builds one Adapter per script object, and host code holds
 * that Adapter. Each overridden member runs the CLR base body when the script supplies no version
 * of its own, and otherwise forwards the call to the script instance.
 */
namespace ILRuntimeCrossScript
{
    using System;
    using ILRuntime.CLR.Method;
    using ILRuntime.Runtime.Enviorment;
    using ILRuntime.Runtime.Intepreter;
    using ILRuntime.Runtime.Stack;

    public class IGameSceneManagerAdapter : CrossBindingAdaptor
    {
        /// <summary>
        /// The CLR type that script classes derive from; the runtime matches script types to this
        /// adaptor through it.
        /// </summary>
        public override System.Type BaseCLRType
        {
            get
            {
                return typeof(Common.GameManager.IGameSceneManager);
            }
        }

        public override System.Type AdaptorType
        {
            get
            {
                return typeof(Adapter);
            }
        }

        /// <summary>
        /// Called when a script object deriving from the base type is created; the Adapter pairs it
        /// with its domain.
        /// </summary>
        public override object CreateCLRInstance(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILTypeInstance instance)
        {
            return new Adapter(appdomain, instance);
        }

        public class Adapter : Common.GameManager.IGameSceneManager, CrossBindingAdaptorType
        {
            bool isInvokingToString;
            ILTypeInstance instance;
            ILRuntime.Runtime.Enviorment.AppDomain appdomain;
            /// <summary>
            /// Leaves instance and appdomain unset, so forwarding and ToString rely on the
            /// two-argument constructor.
            /// </summary>
            public Adapter()
            {

            }

            public Adapter(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILTypeInstance instance)
            {
                this.appdomain = appdomain;
                this.instance = instance;
            }

            public ILTypeInstance ILInstance { get { return instance; } }

            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mInitialize_0 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("Initialize");
            public override void Initialize()
            {
                // True when the script type does not override Initialize, so the CLR base runs;
                // Uninitialize and Render use the same pattern.
                if (mInitialize_0.CheckShouldInvokeBase(this.instance))
                    base.Initialize();
                else
                    mInitialize_0.Invoke(this.instance);
            }

            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mUninitialize_1 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("Uninitialize");
            public override void Uninitialize()
            {
                if (mUninitialize_1.CheckShouldInvokeBase(this.instance))
                    base.Uninitialize();
                else
                    mUninitialize_1.Invoke(this.instance);
            }

            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mRender_2 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("Render");
            public override void Render()
            {
                if (mRender_2.CheckShouldInvokeBase(this.instance))
                    base.Render();
                else
                    mRender_2.Invoke(this.instance);
            }

            /// <summary>
            /// The float is the parameter type and the trailing bool the return type; the script's
            /// result goes straight back to the caller.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Single,System.Boolean> mUpdate_3 = new CrossBindingFunctionInfo<System.Single, System.Boolean>("Update");
            public override System.Boolean Update(System.Single deltaTime)
            {
                if (mUpdate_3.CheckShouldInvokeBase(this.instance))
                    return base.Update(deltaTime);
                else
                    return mUpdate_3.Invoke(this.instance, deltaTime);
            }

            public override string ToString()
            {
                // Finds object.ToString and resolves it to the override the script type selects;
                // null means none was found.
                IMethod m = appdomain.ObjectType.GetMethod("ToString", 0,false);
                m = instance.Type.GetVirtualMethod(m);
                if (m == null || m is ILMethod)
                {
                    // A script ToString can lead back into this method; the flag makes that nested
                    // call return the full type name instead of recursing.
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
        }
    }
}
