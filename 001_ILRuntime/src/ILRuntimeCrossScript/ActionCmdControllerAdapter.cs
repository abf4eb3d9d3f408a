/*
 * Lets interpreted script classes derive from the native ActionCmdController. The runtime reads
 * BaseCLRType and AdaptorType to pair that base class with Adapter, then calls CreateCLRInstance
 * to build one Adapter per script object. Each Adapter holds the script instance and its
 * AppDomain. Every action and lifecycle override first asks its per-instance binding field whether
 * the script defines that method. If it does not, the native base version runs; if it does, the
 * arguments are forwarded to the script and its result is returned. ToString is handled separately
 * so that printing an adapter cannot recurse forever.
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
    /// Registers PelroTo.ActionCmdController as a class that interpreted scripts may subclass;
    /// CreateCLRInstance wraps each script instance in an Adapter.
    /// </summary>
    public class ActionCmdControllerAdapter : CrossBindingAdaptor
    {
        public override Type BaseCLRType
        {
            get
            {
                return typeof(PelroTo.ActionCmdController);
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

        public class Adapter : PelroTo.ActionCmdController, CrossBindingAdaptorType
        {
            /// <summary>
            /// Re-entry guard for ToString. It is set while instance.ToString() runs, so a nested
            /// ToString on the same Adapter returns the type name instead of calling the script
            /// again.
            /// </summary>
            bool isInvokingToString;
            /// <summary>
            /// The script object this Adapter stands for. Every override passes it to its binding,
            /// and the parameterless constructor leaves it and appdomain unset.
            /// </summary>
            ILTypeInstance instance;
            ILRuntime.Runtime.Enviorment.AppDomain appdomain;
            
            /// <summary>
            /// A binding built from the method name alone. Methods with no return value use
            /// CrossBindingMethodInfo; methods that return a value use CrossBindingFunctionInfo,
            /// with the return type last (QueueAction(act) → bool is &lt;ActionCmd, Boolean&gt;).
            /// </summary>
            CrossBindingMethodInfo mInitialize_0 = new CrossBindingMethodInfo("Initialize");
            public override void Initialize()
            {
                // When the script has no Initialize of its own, the native base runs. Otherwise
                // only the script's version runs, and the adapter does not call base.Initialize as
                // well.
                if (mInitialize_0.CheckShouldInvokeBase(this.instance))
                    base.Initialize();
                else
                    mInitialize_0.Invoke(this.instance);
            }

            CrossBindingMethodInfo mUninitialize_1 = new CrossBindingMethodInfo("Uninitialize");
            public override void Uninitialize()
            {
                if (mUninitialize_1.CheckShouldInvokeBase(this.instance))
                    base.Uninitialize();
                else
                    mUninitialize_1.Invoke(this.instance);
            }

            CrossBindingFunctionInfo<PelroTo.ActionCmd, System.Boolean> mQueueAction_2 = new CrossBindingFunctionInfo<PelroTo.ActionCmd, System.Boolean>("QueueAction");
            /// <summary>
            /// The act argument and the bool result pass between native callers and the script
            /// unchanged. The other forwarding overrides follow the same pattern.
            /// </summary>
            public override System.Boolean QueueAction(PelroTo.ActionCmd act)
            {
                if (mQueueAction_2.CheckShouldInvokeBase(this.instance))
                    return base.QueueAction(act);
                else
                    return mQueueAction_2.Invoke(this.instance, act);
            }

            CrossBindingFunctionInfo<PelroTo.ActionCmd, System.Boolean> mQueuePassiveAction_3 = new CrossBindingFunctionInfo<PelroTo.ActionCmd, System.Boolean>("QueuePassiveAction");
            public override System.Boolean QueuePassiveAction(PelroTo.ActionCmd act)
            {
                if (mQueuePassiveAction_3.CheckShouldInvokeBase(this.instance))
                    return base.QueuePassiveAction(act);
                else
                    return mQueuePassiveAction_3.Invoke(this.instance, act);
            }

            CrossBindingFunctionInfo<System.Boolean> mStopAction_4 = new CrossBindingFunctionInfo<System.Boolean>("StopAction");
            public override System.Boolean StopAction()
            {
                if (mStopAction_4.CheckShouldInvokeBase(this.instance))
                    return base.StopAction();
                else
                    return mStopAction_4.Invoke(this.instance);
            }

            CrossBindingFunctionInfo<System.Boolean> mIsActionExecuting_5 = new CrossBindingFunctionInfo<System.Boolean>("IsActionExecuting");
            public override System.Boolean IsActionExecuting()
            {
                if (mIsActionExecuting_5.CheckShouldInvokeBase(this.instance))
                    return base.IsActionExecuting();
                else
                    return mIsActionExecuting_5.Invoke(this.instance);
            }

            CrossBindingFunctionInfo<int> mGetActionNum_6 = new CrossBindingFunctionInfo<int>("GetActionNum");
            public override int GetActionNum()
            {
                if (mGetActionNum_6.CheckShouldInvokeBase(this.instance))
                    return base.GetActionNum();
                else
                    return mGetActionNum_6.Invoke(this.instance);
            }

            CrossBindingFunctionInfo<System.Single, System.Boolean> mUpdate_7 = new CrossBindingFunctionInfo<System.Single, System.Boolean>("Update");
            /// <summary>
            /// This is the per-frame hook with a return value: deltaTime goes to the script as a
            /// float, and the script's bool is returned to the native caller.
            /// </summary>
            public override System.Boolean Update(System.Single deltaTime)
            {
                if (mUpdate_7.CheckShouldInvokeBase(this.instance))
                    return base.Update(deltaTime);
                else
                    return mUpdate_7.Invoke(this.instance, deltaTime);
            }

            /// <summary>
            /// Resolves object.ToString against the script type. If the script type overrides
            /// ToString in script (an ILMethod), or nothing resolves, the script instance's
            /// ToString is used. If it resolves to a native method, the script type's full name is
            /// returned instead.
            /// </summary>
            public override string ToString()
            {
                IMethod m = appdomain.ObjectType.GetMethod("ToString", 0, false);
                m = instance.Type.GetVirtualMethod(m);
                if (m == null || m is ILMethod)
                {
                    // A second call arriving while the first is still running falls through to the
                    // type name.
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

            /// <summary>
            /// Gives the runtime access to the wrapped script object through
            /// CrossBindingAdaptorType.
            /// </summary>
            public ILTypeInstance ILInstance { get { return instance; } }

            public Adapter()
            {

            }

            /// <summary>
            /// Stores the domain and the script instance that every override and ToString rely on.
            /// </summary>
            public Adapter(AppDomain appdomain, ILTypeInstance instance)
            {
                this.appdomain = appdomain;
                this.instance = instance;
            }

        }
    }
}
