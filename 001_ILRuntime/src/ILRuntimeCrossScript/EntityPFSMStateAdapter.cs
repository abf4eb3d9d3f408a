/*
 * Bridges script classes inheriting EntityPFSMState into compiled code: the adaptor names the base
 * and wrapper types, and CreateCLRInstance wraps each script object in an Adapter. Each overridden
 * hook checks whether the script type overrides it, running the compiled base version if not and
 * the script version otherwise, with the same arguments and the script's value returned. Besides
 * lifecycle calls, the hooks cover comparisons, per-parameter flags and display triggers. A static
 * id recorded by Adapter(uint) is shared by every Adapter and fed to the base by the
 * interpreter-created constructor, so it stays 0 until that constructor has run once.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using PelroTo;

namespace ILRuntimeCrossScript
{
    /// <summary>
    /// Lets script classes derive from PelroTo.EntityPFSMState. Each hook runs the base behaviour
    /// unless the script overrides it.
    /// </summary>
    public class EntityPFSMStateAdapter : ILRuntime.Runtime.Enviorment.CrossBindingAdaptor
    {
        public override Type BaseCLRType => typeof(PelroTo.EntityPFSMState);

        public override Type AdaptorType => typeof(Adapter);

        /// <summary>
        /// Called for each script object needing a compiled counterpart; the Adapter keeps the
        /// domain and object for later dispatch.
        /// </summary>
        public override object CreateCLRInstance(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILRuntime.Runtime.Intepreter.ILTypeInstance instance)
        {
            return new Adapter(appdomain, instance);
        }

        public class Adapter : PelroTo.EntityPFSMState, ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType
        {
            bool isInvokingToString;
            ILRuntime.Runtime.Intepreter.ILTypeInstance instance;
            ILRuntime.Runtime.Enviorment.AppDomain appdomain;
            /// <summary>
            /// One value for all Adapters, overwritten by each Adapter(uint) call.
            /// </summary>
            static uint m_id;
            /// <summary>
            /// Besides the base id, stores id for later script-created adapters, e.g. new
            /// Adapter(3) means later CreateCLRInstance calls build bases with id 3.
            /// </summary>
            public Adapter(uint id)
                : base(id)
            {
                m_id = id;
            }
            /// <summary>
            /// The interpreter gives no id, so the base gets the current shared value.
            /// </summary>
            public Adapter(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILRuntime.Runtime.Intepreter.ILTypeInstance instance)
                : base(m_id)
            {
                this.appdomain = appdomain;
                this.instance = instance;
            }

            /// <summary>
            /// Lets the runtime unwrap this wrapper back to its script object.
            /// </summary>
            public ILRuntime.Runtime.Intepreter.ILTypeInstance ILInstance { get { return instance; } }

            /// <summary>
            /// The name string must equal the script method's name; the type argument is the bool
            /// result.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Boolean> mOnEnter_0 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Boolean>("OnEnter");
            protected override System.Boolean OnEnter()
            {
                if (mOnEnter_0.CheckShouldInvokeBase(this.instance))
                    return base.OnEnter();
                else
                    return mOnEnter_0.Invoke(this.instance);

            }

            /// <summary>
            /// OnExit takes a bool here, so the method info carries System.Boolean as its parameter
            /// type and isForce is forwarded to either side.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Boolean> mOnExit_1 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Boolean>("OnExit");
            protected override void OnExit(System.Boolean isForce)
            {
                if (mOnExit_1.CheckShouldInvokeBase(this.instance))
                    base.OnExit(isForce);
                else
                    mOnExit_1.Invoke(this.instance, isForce);

            }

            /// <summary>
            /// object parameter then bool result; param reaches base or script unchanged.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Object, System.Boolean> mOnInit_2 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Object, System.Boolean>("OnInit");
            protected override System.Boolean OnInit(System.Object param)
            {
                if (mOnInit_2.CheckShouldInvokeBase(this.instance))
                    return base.OnInit(param);
                else
                    return mOnInit_2.Invoke(this.instance, param);


            }

            /// <summary>
            /// Public and returning bool, unlike the void OnRefresh of EntityFState, so its binding
            /// info is a function info with an object parameter.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Object, System.Boolean> mOnRefresh_3 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Object, System.Boolean>("OnRefresh");
            public override System.Boolean OnRefresh(System.Object param)
            {
                if (mOnRefresh_3.CheckShouldInvokeBase(this.instance))
                    return base.OnRefresh(param);
                else
                    return mOnRefresh_3.Invoke(this.instance, param);
            }
            /// <summary>
            /// Parameter types come first and the result last: int stateValue in, int out. The
            /// returned int is passed back unchanged.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Int32, System.Int32> mCompare_4 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Int32, System.Int32>("Compare");
            public override System.Int32 Compare(System.Int32 stateValue)
            {
                if (mCompare_4.CheckShouldInvokeBase(this.instance))
                    return base.Compare(stateValue);
                else
                    return mCompare_4.Invoke(this.instance, stateValue);


            }

            /// <summary>
            /// Differs from Compare only in taking a float; the same order rule gives float in, int
            /// out.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Single, System.Int32> mCompareTimeOrder_5 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Single, System.Int32>("CompareTimeOrder");
            public override System.Int32 CompareTimeOrder(System.Single stateValue)
            {
                if (mCompareTimeOrder_5.CheckShouldInvokeBase(this.instance))
                    return base.CompareTimeOrder(stateValue);
                else
                    return mCompareTimeOrder_5.Invoke(this.instance, stateValue);


            }

            /// <summary>
            /// Reads a flag by int key; the bool comes from the base unless the script overrides
            /// this method.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Int32, System.Boolean> mGetParamState_6 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Int32, System.Boolean>("GetParamState");
            public override System.Boolean GetParamState(System.Int32 param)
            {
                if (mGetParamState_6.CheckShouldInvokeBase(this.instance))
                    return base.GetParamState(param);
                else
                    return mGetParamState_6.Invoke(this.instance, param);


            }

            /// <summary>
            /// Routed separately from GetParamState, so a script overriding only one of the pair
            /// leaves the other to the base.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32, System.Boolean> mSetParamState_7 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32, System.Boolean>("SetParamState");
            public override void SetParamState(System.Int32 param, System.Boolean value)
            {
                if (mSetParamState_7.CheckShouldInvokeBase(this.instance))
                    base.SetParamState(param, value);
                else
                    mSetParamState_7.Invoke(this.instance, param, value);
            }
            /// <summary>
            /// object parameter, bool result, forwarded as given.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Object, System.Boolean> mOnTriggerDisplay_8 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Object, System.Boolean>("OnTriggerDisplay");
            public override System.Boolean OnTriggerDisplay(System.Object param)
            {
                if (mOnTriggerDisplay_8.CheckShouldInvokeBase(this.instance))
                    return base.OnTriggerDisplay(param);
                else
                    return mOnTriggerDisplay_8.Invoke(this.instance, param);
            }
            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnPosExecuteChange_9 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnPosExecuteChange");
            /// <summary>
            /// Protected hooks are still routed, so script overrides of them run when the base
            /// class calls them.
            /// </summary>
            protected override void OnPosExecuteChange()
            {
                if (mOnPosExecuteChange_9.CheckShouldInvokeBase(this.instance))
                    base.OnPosExecuteChange();
                else
                    mOnPosExecuteChange_9.Invoke(this.instance);

            }

            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnAnimExecuteChange_10 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnAnimExecuteChange");
            protected override void OnAnimExecuteChange()
            {
                if (mOnAnimExecuteChange_10.CheckShouldInvokeBase(this.instance))
                    base.OnAnimExecuteChange();
                else
                    mOnAnimExecuteChange_10.Invoke(this.instance);

            }

            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnDestroy_11 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnDestroy");
            protected override void OnDestroy()
            {
                if (mOnDestroy_11.CheckShouldInvokeBase(this.instance))
                    base.OnDestroy();
                else
                    mOnDestroy_11.Invoke(this.instance);

            }

            /// <summary>
            /// Frame delta in as float, bool out, returned without change.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Single, System.Boolean> mOnUpdate_12 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Single, System.Boolean>("OnUpdate");
            protected override System.Boolean OnUpdate(System.Single _dt)
            {
                if (mOnUpdate_12.CheckShouldInvokeBase(this.instance))
                    return base.OnUpdate(_dt);
                else
                    return mOnUpdate_12.Invoke(this.instance, _dt);


            }

            /// <summary>
            /// Takes no argument; only the bool result type is given.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Boolean> mOnTransAble_13 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Boolean>("OnTransAble");
            protected override System.Boolean OnTransAble()
            {
                if (mOnTransAble_13.CheckShouldInvokeBase(this.instance))
                    return base.OnTransAble();
                else
                    return mOnTransAble_13.Invoke(this.instance);
            }

            /// <summary>
            /// Float delta in, uint out; the script's uint reaches the caller with no range check.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Single, System.UInt32> mCheckTransImp_14 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Single, System.UInt32>("CheckTransImp");
            protected override System.UInt32 CheckTransImp(System.Single _dt)
            {
                if (mCheckTransImp_14.CheckShouldInvokeBase(this.instance))
                    return base.CheckTransImp(_dt);
                else
                    return mCheckTransImp_14.Invoke(this.instance, _dt);
            }

            /// <summary>
            /// Runs a script-defined ToString under a re-entrancy guard; otherwise returns the
            /// script type's full name.
            /// </summary>
            public override string ToString()
            {
                // Finds the zero-parameter object.ToString, then the override the script type
                // resolves it to.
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
