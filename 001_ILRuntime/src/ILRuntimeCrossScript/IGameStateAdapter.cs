/*
 * Bridges Common.GameManager.IGameState to interpreted scripts so that script classes can act as
 * game states while host code calls them as ordinary CLR objects. Each state callback, from
 * loading and entering through updating, rendering and transitions to leaving and release, checks
 * whether the script overrides it. If the script does not, the CLR base body runs; if it does, the
 * call and its arguments go to the script instance and any bool result is returned unchanged. The
 * shared instance and appdomain fields are set once in the two-argument constructor and read by
 * every forwarded call.
 */
namespace ILRuntimeCrossScript
{
    using System;
    using ILRuntime.CLR.Method;
    using ILRuntime.Runtime.Enviorment;
    using ILRuntime.Runtime.Intepreter;
    using ILRuntime.Runtime.Stack;

    public class IGameStateAdapter : CrossBindingAdaptor
    {
        public override System.Type BaseCLRType
        {
            get
            {
                // Script classes must inherit from this CLR type for the runtime to select this
                // adaptor.
                return typeof(Common.GameManager.IGameState);
            }
        }

        public override System.Type AdaptorType
        {
            get
            {
                // Tells the runtime which class wraps script instances of the base type.
                return typeof(Adapter);
            }
        }

        /// <summary>
        /// Produces the CLR-side object for a new script instance; one Adapter exists per script
        /// object.
        /// </summary>
        public override object CreateCLRInstance(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILTypeInstance instance)
        {
            return new Adapter(appdomain, instance);
        }

        /// <summary>
        /// Holds the script instance and forwards IGameState overrides to it; host code sees only
        /// the CLR type.
        /// </summary>
        public class Adapter : Common.GameManager.IGameState, CrossBindingAdaptorType
        {
            /// <summary>
            /// Per-Adapter recursion guard for ToString, true only while the script's ToString is
            /// running.
            /// </summary>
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
            /// Bound by name, so renaming the script's OnLoad would leave the script method
            /// undiscovered.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnLoad_0 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnLoad");
            public override void OnLoad()
            {
                // The CLR base body runs when the script leaves OnLoad out; otherwise only the
                // script version runs.
                if (mOnLoad_0.CheckShouldInvokeBase(this.instance))
                    base.OnLoad();
                else
                    mOnLoad_0.Invoke(this.instance);
            }

            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnRelease_1 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnRelease");
            public override void OnRelease()
            {
                if (mOnRelease_1.CheckShouldInvokeBase(this.instance))
                    base.OnRelease();
                else
                    mOnRelease_1.Invoke(this.instance);
            }

            /// <summary>
            /// The generic argument is the parameter type, so the StateCue passed to OnEnter
            /// reaches the script method unchanged.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<Common.GameManager.StateCue> mOnEnter_2 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<Common.GameManager.StateCue>("OnEnter");
            public override void OnEnter(Common.GameManager.StateCue cue)
            {
                // OnEnter, OnSuspend, OnResume and OnLeave all follow this check-then-forward
                // shape with the same cue argument.
                if (mOnEnter_2.CheckShouldInvokeBase(this.instance))
                    base.OnEnter(cue);
                else
                    mOnEnter_2.Invoke(this.instance, cue);
            }

            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<Common.GameManager.StateCue> mOnSuspend_3 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<Common.GameManager.StateCue>("OnSuspend");
            public override void OnSuspend(Common.GameManager.StateCue cue)
            {
                if (mOnSuspend_3.CheckShouldInvokeBase(this.instance))
                    base.OnSuspend(cue);
                else
                    mOnSuspend_3.Invoke(this.instance, cue);
            }

            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<Common.GameManager.StateCue> mOnResume_4 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<Common.GameManager.StateCue>("OnResume");
            public override void OnResume(Common.GameManager.StateCue cue)
            {
                if (mOnResume_4.CheckShouldInvokeBase(this.instance))
                    base.OnResume(cue);
                else
                    mOnResume_4.Invoke(this.instance, cue);
            }

            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<Common.GameManager.StateCue> mOnLeave_5 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<Common.GameManager.StateCue>("OnLeave");
            public override void OnLeave(Common.GameManager.StateCue cue)
            {
                if (mOnLeave_5.CheckShouldInvokeBase(this.instance))
                    base.OnLeave(cue);
                else
                    mOnLeave_5.Invoke(this.instance, cue);
            }

            /// <summary>
            /// Takes one float and returns a bool, the last generic argument being the return type.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Single,System.Boolean> mOnUpdate_6 = new CrossBindingFunctionInfo<System.Single, System.Boolean>("OnUpdate");
            public override System.Boolean OnUpdate(System.Single deltaTime)
            {
                // With no script override, the base result is returned; otherwise the script's
                // bool is passed back as is.
                if (mOnUpdate_6.CheckShouldInvokeBase(this.instance))
                    return base.OnUpdate(deltaTime);
                else
                    return mOnUpdate_6.Invoke(this.instance, deltaTime);
            }

            /// <summary>
            /// No parameters, so the only generic argument is the bool return type.
            /// </summary>
            CrossBindingFunctionInfo<System.Boolean> mOnRender_7 = new CrossBindingFunctionInfo<System.Boolean>("OnRender");
            public override System.Boolean OnRender()
            {
                if (mOnRender_7.CheckShouldInvokeBase(this.instance))
                    return base.OnRender();
                else
                    return mOnRender_7.Invoke(this.instance);
            }

            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Single,System.Boolean> mOnTransitionIn_8 = new CrossBindingFunctionInfo<System.Single, System.Boolean>("OnTransitionIn");
            /// <summary>
            /// Transition callbacks receive dt and return the bool from whichever body handled the
            /// call.
            /// </summary>
            public override System.Boolean OnTransitionIn(System.Single dt)
            {
                if (mOnTransitionIn_8.CheckShouldInvokeBase(this.instance))
                    return base.OnTransitionIn(dt);
                else
                    return mOnTransitionIn_8.Invoke(this.instance, dt);
            }

            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Single,System.Boolean> mOnTransitionOut_9 = new CrossBindingFunctionInfo<System.Single, System.Boolean>("OnTransitionOut");
            public override System.Boolean OnTransitionOut(System.Single dt)
            {
                if (mOnTransitionOut_9.CheckShouldInvokeBase(this.instance))
                    return base.OnTransitionOut(dt);
                else
                    return mOnTransitionOut_9.Invoke(this.instance, dt);
            }

            public override string ToString()
            {
                // Starts from object.ToString so the lookup finds whichever override the script
                // type declares.
                IMethod m = appdomain.ObjectType.GetMethod("ToString", 0,false);
                m = instance.Type.GetVirtualMethod(m);
                // A null result or a script-defined override goes through the guarded call; any
                // other result returns the type's full name.
                if (m == null || m is ILMethod)
                {
                    if (!isInvokingToString)
                    {
                        // Set before calling into the script so that a re-entrant call takes the
                        // else branch and returns the full name.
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
