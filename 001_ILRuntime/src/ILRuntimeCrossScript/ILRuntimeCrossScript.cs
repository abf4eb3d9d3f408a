/*
 * Lets scripts running in the ILRuntime interpreter inherit from four host types (Unity's
 * PlayableBehaviour, BehaviorTree.NodeTerminal, PelroTo.ResourceCache and
 * PelroTo.TransitionState). Each host type gets a CrossBindingAdaptor that names it as the base
 * type and supplies a nested Adapter subclass. When a script object of such a type is created,
 * CreateCLRInstance wraps its ILTypeInstance in an Adapter, so native code sees an ordinary
 * subclass of the host type. Every overridden virtual in an Adapter asks its own
 * CrossBindingMethodInfo or CrossBindingFunctionInfo whether the host base implementation should
 * run, and otherwise forwards the arguments and any return value to the script. All four Adapters
 * share one ToString routine that uses a per-instance flag to stop re-entrant calls.
 */
using System;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Other;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;


using System.Linq;
using UnityEngine;
namespace ILRuntimeCrossScript
{
    /// <summary>
    /// Play able behaviour adapter.
    /// CrossBindingAdapter
    ///</summary>
    public class PlayableBehaviourAdapter : CrossBindingAdaptor
    {
        /// <summary>
        /// The host class that script classes may derive from; ILRuntime uses it to recognise
        /// scripts that inherit from PlayableBehaviour and route them to this adaptor.
        /// </summary>
        public override Type BaseCLRType
        {
            get
            {
                return typeof(UnityEngine.Playables.PlayableBehaviour);
            }
        }

        /// <summary>
        /// The native type that stands in for the script object; it has to be the nested Adapter,
        /// since that is what CreateCLRInstance builds.
        /// </summary>
        public override Type AdaptorType
        {
            get
            {
                return typeof(Adapter);
            }
        }

        /// <summary>
        /// Runs when a script type derived from PlayableBehaviour is instantiated. The returned
        /// Adapter keeps both the domain and the script instance, which every forwarding method and
        /// ToString read later.
        /// </summary>
        public override object CreateCLRInstance(AppDomain appdomain, ILTypeInstance instance)
        {
            return new Adapter(appdomain, instance);
        }

        /// <summary>
        /// Adapter类，DISCLAIMER: THIS CLASS IS CREATED AUTOMATICALLY BY TOOL AND PLEASE DO NOT MODIFY THIS CLASS MANULLY, OR THE CODE WILL NOT COMPLIE WHEN XCODE8 USE ARMV7 OR ARMV7s CPUTYPE, OTHERWISE, YOU CAN EDIT IT MANULLY.
        /// </summary>
        public class Adapter : UnityEngine.Playables.PlayableBehaviour, CrossBindingAdaptorType
        {
            /// <summary>
            /// Re-entrancy guard for ToString. It is true only while the script's own ToString is
            /// running.
            /// </summary>
            bool isInvokingToString;
            ILTypeInstance instance;
            AppDomain appdomain;
            /// <summary>
            /// Leaves instance and appdomain unset, so an object built this way is tied to no
            /// script object.
            /// </summary>
            public Adapter()
            {

            }

            public Adapter(AppDomain appdomain, ILTypeInstance instance)
            {
                this.appdomain = appdomain;
                this.instance = instance;
            }

            /// <summary>
            /// Lets callers get from the native adapter back to the script object it wraps.
            /// </summary>
            public ILTypeInstance ILInstance { get { return instance; } }

            /// <summary>
            /// Each adapter holds one of these per overridable method. It is built from the method
            /// name string and generic arguments that match the parameter types, so both must
            /// follow any change to the host method's signature.
            /// </summary>
            CrossBindingMethodInfo<UnityEngine.Playables.Playable> mOnGraphStart_0 = new CrossBindingMethodInfo<UnityEngine.Playables.Playable>("OnGraphStart");
            public override void OnGraphStart(UnityEngine.Playables.Playable playable)
            {
                // Dispatch pattern shared by every override in this document.
                // CheckShouldInvokeBase, asked about the wrapped instance, decides whether the
                // host base method runs; otherwise the same arguments go to the script's method of
                // that name. For example, a script that defines only OnGraphStart takes this call,
                // while OnGraphStop below still falls through to the base.
                if(mOnGraphStart_0.CheckShouldInvokeBase(this.instance))
                    base.OnGraphStart(playable);
                else
                    mOnGraphStart_0.Invoke(this.instance, playable);

            }

            CrossBindingMethodInfo<UnityEngine.Playables.Playable> mOnGraphStop_1 = new CrossBindingMethodInfo<UnityEngine.Playables.Playable>("OnGraphStop");
            public override void OnGraphStop(UnityEngine.Playables.Playable playable)
            {
                if(mOnGraphStop_1.CheckShouldInvokeBase(this.instance))
                    base.OnGraphStop(playable);
                else
                    mOnGraphStop_1.Invoke(this.instance, playable);

            }

            CrossBindingMethodInfo<UnityEngine.Playables.Playable> mOnPlayableCreate_2 = new CrossBindingMethodInfo<UnityEngine.Playables.Playable>("OnPlayableCreate");
            public override void OnPlayableCreate(UnityEngine.Playables.Playable playable)
            {
                if(mOnPlayableCreate_2.CheckShouldInvokeBase(this.instance))
                    base.OnPlayableCreate(playable);
                else
                    mOnPlayableCreate_2.Invoke(this.instance, playable);

            }

            CrossBindingMethodInfo<UnityEngine.Playables.Playable> mOnPlayableDestroy_3 = new CrossBindingMethodInfo<UnityEngine.Playables.Playable>("OnPlayableDestroy");
            public override void OnPlayableDestroy(UnityEngine.Playables.Playable playable)
            {
                if(mOnPlayableDestroy_3.CheckShouldInvokeBase(this.instance))
                    base.OnPlayableDestroy(playable);
                else
                    mOnPlayableDestroy_3.Invoke(this.instance, playable);

            }

            /// <summary>
            /// For hooks that take FrameData, the two generic arguments list the parameter types in
            /// order, so both the playable and the frame info reach the script unchanged.
            /// </summary>
            CrossBindingMethodInfo<UnityEngine.Playables.Playable, UnityEngine.Playables.FrameData> mOnBehaviourDelay_4 = new CrossBindingMethodInfo<UnityEngine.Playables.Playable, UnityEngine.Playables.FrameData>("OnBehaviourDelay");
            public override void OnBehaviourDelay(UnityEngine.Playables.Playable playable, UnityEngine.Playables.FrameData info)
            {
                if(mOnBehaviourDelay_4.CheckShouldInvokeBase(this.instance))
                    base.OnBehaviourDelay(playable, info);
                else
                    mOnBehaviourDelay_4.Invoke(this.instance, playable, info);

            }

            /// <summary>
            /// Same two-argument dispatch as OnBehaviourDelay; only the method name string differs.
            /// </summary>
            CrossBindingMethodInfo<UnityEngine.Playables.Playable, UnityEngine.Playables.FrameData> mOnBehaviourPlay_5 = new CrossBindingMethodInfo<UnityEngine.Playables.Playable, UnityEngine.Playables.FrameData>("OnBehaviourPlay");
            public override void OnBehaviourPlay(UnityEngine.Playables.Playable playable, UnityEngine.Playables.FrameData info)
            {
                if(mOnBehaviourPlay_5.CheckShouldInvokeBase(this.instance))
                    base.OnBehaviourPlay(playable, info);
                else
                    mOnBehaviourPlay_5.Invoke(this.instance, playable, info);

            }

            CrossBindingMethodInfo<UnityEngine.Playables.Playable, UnityEngine.Playables.FrameData> mOnBehaviourPause_6 = new CrossBindingMethodInfo<UnityEngine.Playables.Playable, UnityEngine.Playables.FrameData>("OnBehaviourPause");
            public override void OnBehaviourPause(UnityEngine.Playables.Playable playable, UnityEngine.Playables.FrameData info)
            {
                if(mOnBehaviourPause_6.CheckShouldInvokeBase(this.instance))
                    base.OnBehaviourPause(playable, info);
                else
                    mOnBehaviourPause_6.Invoke(this.instance, playable, info);

            }

            /// <summary>
            /// PrepareData and PrepareFrame below follow the same two-argument pattern; keep each
            /// name string matching its override.
            /// </summary>
            CrossBindingMethodInfo<UnityEngine.Playables.Playable, UnityEngine.Playables.FrameData> mPrepareData_7 = new CrossBindingMethodInfo<UnityEngine.Playables.Playable, UnityEngine.Playables.FrameData>("PrepareData");
            public override void PrepareData(UnityEngine.Playables.Playable playable, UnityEngine.Playables.FrameData info)
            {
                if(mPrepareData_7.CheckShouldInvokeBase(this.instance))
                    base.PrepareData(playable, info);
                else
                    mPrepareData_7.Invoke(this.instance, playable, info);

            }

            CrossBindingMethodInfo<UnityEngine.Playables.Playable, UnityEngine.Playables.FrameData> mPrepareFrame_8 = new CrossBindingMethodInfo<UnityEngine.Playables.Playable, UnityEngine.Playables.FrameData>("PrepareFrame");
            public override void PrepareFrame(UnityEngine.Playables.Playable playable, UnityEngine.Playables.FrameData info)
            {
                if(mPrepareFrame_8.CheckShouldInvokeBase(this.instance))
                    base.PrepareFrame(playable, info);
                else
                    mPrepareFrame_8.Invoke(this.instance, playable, info);

            }

            /// <summary>
            /// ProcessFrame is the only Playable hook here with three parameters. Its playerData is
            /// typed object, so whatever the host passes is handed on without conversion.
            /// </summary>
            CrossBindingMethodInfo<UnityEngine.Playables.Playable, UnityEngine.Playables.FrameData, System.Object> mProcessFrame_9 = new CrossBindingMethodInfo<UnityEngine.Playables.Playable, UnityEngine.Playables.FrameData, System.Object>("ProcessFrame");
            public override void ProcessFrame(UnityEngine.Playables.Playable playable, UnityEngine.Playables.FrameData info, object playerData)
            {
                if(mProcessFrame_9.CheckShouldInvokeBase(this.instance))
                    base.ProcessFrame(playable, info, playerData);
                else
                    mProcessFrame_9.Invoke(this.instance, playable, info, playerData);

            }

            /// <summary>
            /// A function info lists its return type as the last generic argument. With only one
            /// argument here, Clone takes no parameters and returns the script's result as object.
            /// </summary>
            CrossBindingFunctionInfo<System.Object> mClone_10 = new CrossBindingFunctionInfo<System.Object>("Clone");
            public override System.Object Clone()
            {
                // The base result or the script result is returned directly; no copy or cast
                // happens in the adapter.
                if(mClone_10.CheckShouldInvokeBase(this.instance))
                    return base.Clone();
                else
                    return mClone_10.Invoke(this.instance);

            }


            /// <summary>
            /// Looks up the parameterless object.ToString in the domain, then asks the script type
            /// which method its virtual table maps that to.
            /// </summary>
            public override string ToString()
            {
                IMethod m = appdomain.ObjectType.GetMethod("ToString", 0);
                m = instance.Type.GetVirtualMethod(m);
                // A null or script-defined (ILMethod) result leads to the script object's own
                // ToString. A CLR method means the script does not override ToString, so the
                // script type's full name is returned instead.
                if (m == null || m is ILMethod)
                {
                    // If the call made through instance.ToString comes back into this method, the
                    // nested call finds the flag set and returns FullName. That stops recursion
                    // after one level.
                    if (!isInvokingToString)
                    {
                        isInvokingToString = true;
                        string res = instance.ToString();
                        // The flag is cleared only after a normal return. If the script's ToString
                        // throws, this line is skipped and every later call on this adapter
                        // returns FullName.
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

    /// <summary>
    /// Node terminal adapter.
    /// CrossBindingAdapter``
    ///</summary>
    public class NodeTerminalAdapter : CrossBindingAdaptor
    {
        /// <summary>
        /// Script classes derived from BehaviorTree.NodeTerminal are routed through this adaptor.
        /// </summary>
        public override Type BaseCLRType
        {
            get
            {
                return typeof(BehaviorTree.NodeTerminal);
            }
        }

        public override Type AdaptorType
        {
            get
            {
                return typeof(Adapter);
            }
        }

        /// <summary>
        /// Wraps a new script NodeTerminal in an Adapter, in the same way as the Playable adaptor.
        /// </summary>
        public override object CreateCLRInstance(AppDomain appdomain, ILTypeInstance instance)
        {
            return new Adapter(appdomain, instance);
        }

        /// <summary>
        /// Adapter类，DISCLAIMER: THIS CLASS IS CREATED AUTOMATICALLY BY TOOL AND PLEASE DO NOT MODIFY THIS CLASS MANULLY, OR THE CODE WILL NOT COMPLIE WHEN XCODE8 USE ARMV7 OR ARMV7s CPUTYPE, OTHERWISE, YOU CAN EDIT IT MANULLY.
        /// </summary>
        public class Adapter : BehaviorTree.NodeTerminal, CrossBindingAdaptorType
        {
            /// <summary>
            /// Same ToString re-entrancy flag as in the Playable adapter.
            /// </summary>
            bool isInvokingToString;
            ILTypeInstance instance;
            AppDomain appdomain;
            /// <summary>
            /// The host base constructor takes a Precondition and a string. Both constructors pass
            /// default values: default(string) is null, and the adapter sets neither value anywhere
            /// else.
            /// </summary>
            public Adapter() : base(default(BehaviorTree.Precondition), default(string))
            {

            }

            /// <summary>
            /// This is the constructor CreateCLRInstance uses. The base is built with the same
            /// default arguments before the script instance is stored.
            /// </summary>
            public Adapter(AppDomain appdomain, ILTypeInstance instance) : base(default(BehaviorTree.Precondition), default(string))
            {
                this.appdomain = appdomain;
                this.instance = instance;
            }

            public ILTypeInstance ILInstance { get { return instance; } }

            /// <summary>
            /// DoTransition takes one object argument and returns nothing, so it uses a
            /// one-argument method info.
            /// </summary>
            CrossBindingMethodInfo<System.Object> mDoTransition_0 = new CrossBindingMethodInfo<System.Object>("DoTransition");
            public override void DoTransition(object input)
            {
                if(mDoTransition_0.CheckShouldInvokeBase(this.instance))
                    base.DoTransition(input);
                else
                    mDoTransition_0.Invoke(this.instance, input);

            }

            /// <summary>
            /// The generic list is the parameters followed by the return type: two objects in, a
            /// RunningStatus out.
            /// </summary>
            CrossBindingFunctionInfo<System.Object, System.Object, BehaviorTree.RunningStatus> mDoTick_1 = new CrossBindingFunctionInfo<System.Object, System.Object, BehaviorTree.RunningStatus>("DoTick");
            public override BehaviorTree.RunningStatus DoTick(object input, object output)
            {
                // Whichever side runs, its RunningStatus is returned unchanged to the caller.
                if(mDoTick_1.CheckShouldInvokeBase(this.instance))
                    return base.DoTick(input, output);
                else
                    return mDoTick_1.Invoke(this.instance, input, output);

            }

            /// <summary>
            /// DoEnter uses the same one-argument void dispatch as DoTransition.
            /// </summary>
            CrossBindingMethodInfo<System.Object> mDoEnter_2 = new CrossBindingMethodInfo<System.Object>("DoEnter");
            public override void DoEnter(object input)
            {
                if(mDoEnter_2.CheckShouldInvokeBase(this.instance))
                    base.DoEnter(input);
                else
                    mDoEnter_2.Invoke(this.instance, input);

            }

            /// <summary>
            /// DoExecute has the same shape as DoTick: two objects in, a RunningStatus out.
            /// </summary>
            CrossBindingFunctionInfo<System.Object, System.Object, BehaviorTree.RunningStatus> mDoExecute_3 = new CrossBindingFunctionInfo<System.Object, System.Object, BehaviorTree.RunningStatus>("DoExecute");
            public override BehaviorTree.RunningStatus DoExecute(object input, object output)
            {
                if(mDoExecute_3.CheckShouldInvokeBase(this.instance))
                    return base.DoExecute(input, output);
                else
                    return mDoExecute_3.Invoke(this.instance, input, output);

            }

            /// <summary>
            /// Here RunningStatus is the second parameter, not a return value. DoExit returns void,
            /// so a method info is used rather than a function info.
            /// </summary>
            CrossBindingMethodInfo<System.Object, BehaviorTree.RunningStatus> mDoExit_4 = new CrossBindingMethodInfo<System.Object, BehaviorTree.RunningStatus>("DoExit");
            public override void DoExit(object input, BehaviorTree.RunningStatus exitId)
            {
                if(mDoExit_4.CheckShouldInvokeBase(this.instance))
                    base.DoExit(input, exitId);
                else
                    mDoExit_4.Invoke(this.instance, input, exitId);

            }

            /// <summary>
            /// DoEvaluate returns the bool from either the base or the script.
            /// </summary>
            CrossBindingFunctionInfo<System.Object, System.Boolean> mDoEvaluate_5 = new CrossBindingFunctionInfo<System.Object, System.Boolean>("DoEvaluate");
            public override System.Boolean DoEvaluate(object input)
            {
                if(mDoEvaluate_5.CheckShouldInvokeBase(this.instance))
                    return base.DoEvaluate(input);
                else
                    return mDoEvaluate_5.Invoke(this.instance, input);

            }


            /// <summary>
            /// Identical to the Playable adapter's ToString, including the FullName fallback when
            /// the script does not override ToString or the call re-enters.
            /// </summary>
            public override string ToString()
            {
                IMethod m = appdomain.ObjectType.GetMethod("ToString", 0);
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
        }
    }

    /// <summary>
    /// Resource cache adapter.
    /// CrossBindingAdapter`
    ///</summary>
    public class ResourceCacheAdapter : CrossBindingAdaptor
    {
        /// <summary>
        /// Script classes derived from PelroTo.ResourceCache are routed through this adaptor.
        /// </summary>
        public override Type BaseCLRType
        {
            get
            {
                return typeof(PelroTo.ResourceCache);
            }
        }

        public override Type AdaptorType
        {
            get
            {
                return typeof(Adapter);
            }
        }

        /// <summary>
        /// Builds the Adapter for a new script ResourceCache instance.
        /// </summary>
        public override object CreateCLRInstance(AppDomain appdomain, ILTypeInstance instance)
        {
            return new Adapter(appdomain, instance);
        }

        /// <summary>
        /// Adapter类，DISCLAIMER: THIS CLASS IS CREATED AUTOMATICALLY BY TOOL AND PLEASE DO NOT MODIFY THIS CLASS MANULLY, OR THE CODE WILL NOT COMPLIE WHEN XCODE8 USE ARMV7 OR ARMV7s CPUTYPE, OTHERWISE, YOU CAN EDIT IT MANULLY.
        /// </summary>
        public class Adapter : PelroTo.ResourceCache, CrossBindingAdaptorType
        {
            /// <summary>
            /// Same re-entrancy flag used by this adapter's ToString.
            /// </summary>
            bool isInvokingToString;
            ILTypeInstance instance;
            AppDomain appdomain;
            /// <summary>
            /// Like the Playable adapter, this constructor leaves instance and appdomain unset.
            /// </summary>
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
            /// The non-generic CrossBindingMethodInfo covers methods with no parameters and no
            /// return value.
            /// </summary>
            CrossBindingMethodInfo mOnInitialize_0 = new CrossBindingMethodInfo("OnInitialize");
            /// <summary>
            /// These protected hooks are reachable only from ResourceCache and its subclasses, but
            /// they still dispatch to the script like the public ones.
            /// </summary>
            protected override void OnInitialize()
            {
                if(mOnInitialize_0.CheckShouldInvokeBase(this.instance))
                    base.OnInitialize();
                else
                    mOnInitialize_0.Invoke(this.instance);

            }

            /// <summary>
            /// OnUninitialize uses the same no-argument dispatch as OnInitialize.
            /// </summary>
            CrossBindingMethodInfo mOnUninitialize_1 = new CrossBindingMethodInfo("OnUninitialize");
            protected override void OnUninitialize()
            {
                if(mOnUninitialize_1.CheckShouldInvokeBase(this.instance))
                    base.OnUninitialize();
                else
                    mOnUninitialize_1.Invoke(this.instance);

            }

            /// <summary>
            /// The Entity owner is passed by reference to either the base or the script; the
            /// adapter keeps no copy.
            /// </summary>
            CrossBindingMethodInfo<PelroTo.Entity> mSetOwner_2 = new CrossBindingMethodInfo<PelroTo.Entity>("SetOwner");
            public override void SetOwner(PelroTo.Entity owner)
            {
                if(mSetOwner_2.CheckShouldInvokeBase(this.instance))
                    base.SetOwner(owner);
                else
                    mSetOwner_2.Invoke(this.instance, owner);

            }


            /// <summary>
            /// Same ToString routine as the other adapters.
            /// </summary>
            public override string ToString()
            {
                IMethod m = appdomain.ObjectType.GetMethod("ToString", 0);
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
        }
    }

    /// <summary>
    /// Transition state adapter.
    /// CrossBindingAdapter`
    ///</summary>
    public class TransitionStateAdapter : CrossBindingAdaptor
    {
        /// <summary>
        /// Script classes derived from PelroTo.TransitionState are routed through this adaptor.
        /// </summary>
        public override Type BaseCLRType
        {
            get
            {
                return typeof(PelroTo.TransitionState);
            }
        }

        public override Type AdaptorType
        {
            get
            {
                return typeof(Adapter);
            }
        }

        /// <summary>
        /// Uses the domain constructor, which builds the base from the static id and dest values
        /// described below.
        /// </summary>
        public override object CreateCLRInstance(AppDomain appdomain, ILTypeInstance instance)
        {
            return new Adapter(appdomain, instance);
        }

        /// <summary>
        /// Adapter类，DISCLAIMER: THIS CLASS IS CREATED AUTOMATICALLY BY TOOL AND PLEASE DO NOT MODIFY THIS CLASS MANULLY, OR THE CODE WILL NOT COMPLIE WHEN XCODE8 USE ARMV7 OR ARMV7s CPUTYPE, OTHERWISE, YOU CAN EDIT IT MANULLY.
        /// </summary>
        public class Adapter : PelroTo.TransitionState, CrossBindingAdaptorType
        {
            /// <summary>
            /// Same ToString re-entrancy flag as the other adapters.
            /// </summary>
            bool isInvokingToString;
            ILTypeInstance instance;
            AppDomain appdomain;

            /// <summary>
            /// These are static, so every TransitionState adapter shares them. They hold the id and
            /// dest from the most recent two-argument construction.
            /// </summary>
            static PelroTo.EntityState m_id;
            static PelroTo.EntityState m_dest;

            /// <summary>
            /// This is the only place the statics are written. Constructing with explicit states
            /// records them for later domain-built adapters.
            /// </summary>
            public Adapter(PelroTo.EntityState id, PelroTo.EntityState dest) : base(id, dest)
            {
                m_id = id;
                m_dest = dest;
            }

            /// <summary>
            /// The base constructor gets whatever the statics hold at this moment: the last
            /// recorded id and dest, or default EntityState values if none were recorded yet. For
            /// example, after new Adapter(a, b), the next script instance starts with base(a, b).
            /// The order of construction therefore decides the states a script transition starts
            /// with.
            /// </summary>
            public Adapter(AppDomain appdomain, ILTypeInstance instance) : base(m_id, m_dest)
            {
                this.appdomain = appdomain;
                this.instance = instance;
            }

            /// <summary>
            /// An adapter made with the two-state constructor has no script instance behind it, so
            /// this returns null for it.
            /// </summary>
            public ILTypeInstance ILInstance { get { return instance; } }

            /// <summary>
            /// Takes no parameters and returns a float, which is the single generic argument.
            /// </summary>
            CrossBindingFunctionInfo<System.Single> mGetTransitionTime_0 = new CrossBindingFunctionInfo<System.Single>("GetTransitionTime");
            protected override System.Single GetTransitionTime()
            {
                if(mGetTransitionTime_0.CheckShouldInvokeBase(this.instance))
                    return base.GetTransitionTime();
                else
                    return mGetTransitionTime_0.Invoke(this.instance);

            }

            /// <summary>
            /// OnEnter returns a bool from whichever side handles it.
            /// </summary>
            CrossBindingFunctionInfo<System.Boolean> mOnEnter_1 = new CrossBindingFunctionInfo<System.Boolean>("OnEnter");
            protected override System.Boolean OnEnter()
            {
                if(mOnEnter_1.CheckShouldInvokeBase(this.instance))
                    return base.OnEnter();
                else
                    return mOnEnter_1.Invoke(this.instance);

            }

            /// <summary>
            /// OnExit uses the same no-argument void dispatch as the other lifecycle hooks.
            /// </summary>
            CrossBindingMethodInfo mOnExit_2 = new CrossBindingMethodInfo("OnExit");
            protected override void OnExit()
            {
                if(mOnExit_2.CheckShouldInvokeBase(this.instance))
                    base.OnExit();
                else
                    mOnExit_2.Invoke(this.instance);

            }

            /// <summary>
            /// FinishTransition is public, unlike the protected lifecycle hooks, but it dispatches
            /// the same way.
            /// </summary>
            CrossBindingMethodInfo mFinishTransition_3 = new CrossBindingMethodInfo("FinishTransition");
            public override void FinishTransition()
            {
                if(mFinishTransition_3.CheckShouldInvokeBase(this.instance))
                    base.FinishTransition();
                else
                    mFinishTransition_3.Invoke(this.instance);

            }

            /// <summary>
            /// Float delta in, UInt32 out. The return type comes last in the generic list.
            /// </summary>
            CrossBindingFunctionInfo<System.Single, System.UInt32> mCheckTransImp_4 = new CrossBindingFunctionInfo<System.Single, System.UInt32>("CheckTransImp");
            protected override System.UInt32 CheckTransImp(System.Single _dt)
            {
                if(mCheckTransImp_4.CheckShouldInvokeBase(this.instance))
                    return base.CheckTransImp(_dt);
                else
                    return mCheckTransImp_4.Invoke(this.instance, _dt);

            }

            /// <summary>
            /// OnEnable returns bool; OnDisable below is its void counterpart.
            /// </summary>
            CrossBindingFunctionInfo<System.Boolean> mOnEnable_5 = new CrossBindingFunctionInfo<System.Boolean>("OnEnable");
            protected override System.Boolean OnEnable()
            {
                if(mOnEnable_5.CheckShouldInvokeBase(this.instance))
                    return base.OnEnable();
                else
                    return mOnEnable_5.Invoke(this.instance);

            }

            CrossBindingMethodInfo mOnDisable_6 = new CrossBindingMethodInfo("OnDisable");
            protected override void OnDisable()
            {
                if(mOnDisable_6.CheckShouldInvokeBase(this.instance))
                    base.OnDisable();
                else
                    mOnDisable_6.Invoke(this.instance);

            }

            /// <summary>
            /// OnRefresh takes nothing and returns nothing.
            /// </summary>
            CrossBindingMethodInfo mOnRefresh_7 = new CrossBindingMethodInfo("OnRefresh");
            protected override void OnRefresh()
            {
                if(mOnRefresh_7.CheckShouldInvokeBase(this.instance))
                    base.OnRefresh();
                else
                    mOnRefresh_7.Invoke(this.instance);

            }

            /// <summary>
            /// OnInit passes its object parameter through unchanged and returns the bool result.
            /// </summary>
            CrossBindingFunctionInfo<System.Object, System.Boolean> mOnInit_8 = new CrossBindingFunctionInfo<System.Object, System.Boolean>("OnInit");
            protected override System.Boolean OnInit(System.Object param)
            {
                if(mOnInit_8.CheckShouldInvokeBase(this.instance))
                    return base.OnInit(param);
                else
                    return mOnInit_8.Invoke(this.instance, param);

            }

            /// <summary>
            /// The UInt32 destination goes to the script, which decides whether the transition is
            /// allowed.
            /// </summary>
            CrossBindingFunctionInfo<System.UInt32, System.Boolean> mIsTransAble_9 = new CrossBindingFunctionInfo<System.UInt32, System.Boolean>("IsTransAble");
            public override System.Boolean IsTransAble(System.UInt32 dest)
            {
                if(mIsTransAble_9.CheckShouldInvokeBase(this.instance))
                    return base.IsTransAble(dest);
                else
                    return mIsTransAble_9.Invoke(this.instance, dest);

            }

            /// <summary>
            /// Anim-event hooks with no arguments use the plain method info. The Int32 and String
            /// variants below pass the value straight through.
            /// </summary>
            CrossBindingMethodInfo mOnAnimEvent_ActionBegin_10 = new CrossBindingMethodInfo("OnAnimEvent_ActionBegin");
            public override void OnAnimEvent_ActionBegin()
            {
                if(mOnAnimEvent_ActionBegin_10.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_ActionBegin();
                else
                    mOnAnimEvent_ActionBegin_10.Invoke(this.instance);

            }

            /// <summary>
            /// ActionEnd pairs with ActionBegin; each dispatches on its own.
            /// </summary>
            CrossBindingMethodInfo mOnAnimEvent_ActionEnd_11 = new CrossBindingMethodInfo("OnAnimEvent_ActionEnd");
            public override void OnAnimEvent_ActionEnd()
            {
                if(mOnAnimEvent_ActionEnd_11.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_ActionEnd();
                else
                    mOnAnimEvent_ActionEnd_11.Invoke(this.instance);

            }

            /// <summary>
            /// The hit index is passed to the script unchanged; the adapter does no range check.
            /// </summary>
            CrossBindingMethodInfo<System.Int32> mOnAnimEvent_Hit_12 = new CrossBindingMethodInfo<System.Int32>("OnAnimEvent_Hit");
            public override void OnAnimEvent_Hit(System.Int32 index)
            {
                if(mOnAnimEvent_Hit_12.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_Hit(index);
                else
                    mOnAnimEvent_Hit_12.Invoke(this.instance, index);

            }

            /// <summary>
            /// The missile index is forwarded in the same way as the hit index.
            /// </summary>
            CrossBindingMethodInfo<System.Int32> mOnAnimEvent_Missile_13 = new CrossBindingMethodInfo<System.Int32>("OnAnimEvent_Missile");
            public override void OnAnimEvent_Missile(System.Int32 index)
            {
                if(mOnAnimEvent_Missile_13.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_Missile(index);
                else
                    mOnAnimEvent_Missile_13.Invoke(this.instance, index);

            }

            /// <summary>
            /// BladeBegin and BladeEnd below are separate hooks with no arguments.
            /// </summary>
            CrossBindingMethodInfo mOnAnimEvent_BladeBegin_14 = new CrossBindingMethodInfo("OnAnimEvent_BladeBegin");
            public override void OnAnimEvent_BladeBegin()
            {
                if(mOnAnimEvent_BladeBegin_14.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_BladeBegin();
                else
                    mOnAnimEvent_BladeBegin_14.Invoke(this.instance);

            }

            CrossBindingMethodInfo mOnAnimEvent_BladeEnd_15 = new CrossBindingMethodInfo("OnAnimEvent_BladeEnd");
            public override void OnAnimEvent_BladeEnd()
            {
                if(mOnAnimEvent_BladeEnd_15.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_BladeEnd();
                else
                    mOnAnimEvent_BladeEnd_15.Invoke(this.instance);

            }

            /// <summary>
            /// The sound name string is forwarded as is, including an empty string.
            /// </summary>
            CrossBindingMethodInfo<System.String> mOnAnimEvent_PlaySFX_16 = new CrossBindingMethodInfo<System.String>("OnAnimEvent_PlaySFX");
            public override void OnAnimEvent_PlaySFX(System.String name)
            {
                if(mOnAnimEvent_PlaySFX_16.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_PlaySFX(name);
                else
                    mOnAnimEvent_PlaySFX_16.Invoke(this.instance, name);

            }

            /// <summary>
            /// FootStep carries no data; the script is only notified.
            /// </summary>
            CrossBindingMethodInfo mOnAnimEvent_FootStep_17 = new CrossBindingMethodInfo("OnAnimEvent_FootStep");
            public override void OnAnimEvent_FootStep()
            {
                if(mOnAnimEvent_FootStep_17.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_FootStep();
                else
                    mOnAnimEvent_FootStep_17.Invoke(this.instance);

            }

            /// <summary>
            /// The command string is forwarded unchanged; the adapter does not parse it.
            /// </summary>
            CrossBindingMethodInfo<System.String> mOnAnimEvent_Command_18 = new CrossBindingMethodInfo<System.String>("OnAnimEvent_Command");
            public override void OnAnimEvent_Command(System.String cmd)
            {
                if(mOnAnimEvent_Command_18.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_Command(cmd);
                else
                    mOnAnimEvent_Command_18.Invoke(this.instance, cmd);

            }

            /// <summary>
            /// The shake id is passed straight to the base or the script.
            /// </summary>
            CrossBindingMethodInfo<System.Int32> mOnAnimEvent_CameraShake_19 = new CrossBindingMethodInfo<System.Int32>("OnAnimEvent_CameraShake");
            public override void OnAnimEvent_CameraShake(System.Int32 shakeId)
            {
                if(mOnAnimEvent_CameraShake_19.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_CameraShake(shakeId);
                else
                    mOnAnimEvent_CameraShake_19.Invoke(this.instance, shakeId);

            }

            /// <summary>
            /// The zoom id is forwarded in the same way as the shake id.
            /// </summary>
            CrossBindingMethodInfo<System.Int32> mOnAnimEvent_CameraZoom_20 = new CrossBindingMethodInfo<System.Int32>("OnAnimEvent_CameraZoom");
            public override void OnAnimEvent_CameraZoom(System.Int32 zoomId)
            {
                if(mOnAnimEvent_CameraZoom_20.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_CameraZoom(zoomId);
                else
                    mOnAnimEvent_CameraZoom_20.Invoke(this.instance, zoomId);

            }

            /// <summary>
            /// HandleAnimEvent is a no-argument hook, separate from the specific event callbacks
            /// above.
            /// </summary>
            CrossBindingMethodInfo mHandleAnimEvent_21 = new CrossBindingMethodInfo("HandleAnimEvent");
            public override void HandleAnimEvent()
            {
                if(mHandleAnimEvent_21.CheckShouldInvokeBase(this.instance))
                    base.HandleAnimEvent();
                else
                    mHandleAnimEvent_21.Invoke(this.instance);

            }

            /// <summary>
            /// Takes the frame delta as a float and returns the script's or the base's bool.
            /// </summary>
            CrossBindingFunctionInfo<System.Single, System.Boolean> mOnUpdate_22 = new CrossBindingFunctionInfo<System.Single, System.Boolean>("OnUpdate");
            protected override System.Boolean OnUpdate(System.Single _dt)
            {
                if(mOnUpdate_22.CheckShouldInvokeBase(this.instance))
                    return base.OnUpdate(_dt);
                else
                    return mOnUpdate_22.Invoke(this.instance, _dt);

            }

            /// <summary>
            /// OnDestroy is the last lifecycle hook and follows the same no-argument pattern.
            /// </summary>
            CrossBindingMethodInfo mOnDestroy_23 = new CrossBindingMethodInfo("OnDestroy");
            protected override void OnDestroy()
            {
                if(mOnDestroy_23.CheckShouldInvokeBase(this.instance))
                    base.OnDestroy();
                else
                    mOnDestroy_23.Invoke(this.instance);

            }


            /// <summary>
            /// Same ToString routine as the other adapters, with the full-name fallback.
            /// </summary>
            public override string ToString()
            {
                IMethod m = appdomain.ObjectType.GetMethod("ToString", 0);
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
        }
    }
}
