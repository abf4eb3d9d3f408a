/*
 * Lets classes that run inside the ILRuntime interpreter inherit from the CLR class USEventBase.
 * The outer adaptor tells the runtime which CLR base type and which proxy type to use, and it
 * builds one proxy for each script instance. The nested Adapter is that proxy. Engine code that
 * holds a USEventBase reference calls its virtual members, and each override either runs the base
 * class code or forwards the call into the script object. The proxy must be built through
 * CreateCLRInstance, so that it holds the appdomain and the script instance that its overrides
 * dispatch into.
 */
using System;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using JaltaVan;
using UnityEngine;
using System.Reflection;
using ILRuntime.CLR.TypeSystem;


namespace ILRuntimeCrossScript
{
    public class USEventBaseAdapter : CrossBindingAdaptor
    {
        /// <summary>
        /// The CLR class that script classes may inherit from through this adaptor.
        /// </summary>
        public override Type BaseCLRType
        {
            get
            {
                return typeof(JaltaVan.USEventBase);
            }
        }

        /// <summary>
        /// The proxy type the runtime creates in place of the CLR base when a script class derives
        /// from USEventBase.
        /// </summary>
        public override Type AdaptorType
        {
            get
            {
                return typeof(Adapter);
            }
        }

        /// <summary>
        /// Called by the runtime for each new script object whose type inherits USEventBase. The
        /// returned Adapter keeps both arguments so that its overrides can dispatch into the
        /// script.
        /// </summary>
        public override object CreateCLRInstance(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILRuntime.Runtime.Intepreter.ILTypeInstance instance)
        {
            return new Adapter(appdomain, instance);
        }

        /// <summary>
        /// CLR-side object that engine code sees as a USEventBase. It wraps exactly one script
        /// instance.
        /// </summary>
        public class Adapter : JaltaVan.USEventBase, CrossBindingAdaptorType
        {
            /// <summary>
            /// Re-entry flag for ToString. It is true only while instance.ToString() is running.
            /// </summary>
            bool isInvokingToString;
            ILTypeInstance instance;
            ILRuntime.Runtime.Enviorment.AppDomain appdomain;
            /// <summary>
            /// One binding per overridable member, named after the USEventBase method it mirrors,
            /// because the script override is looked up by that name. The generic argument is the
            /// parameter or return type. For example, Tick takes a float and GetAdditionalObjects
            /// returns a Transform array.
            /// </summary>
            CrossBindingMethodInfo mEndEvent_0 = new CrossBindingMethodInfo("EndEvent");
            CrossBindingMethodInfo mFireEvent_1 = new CrossBindingMethodInfo("FireEvent");
            CrossBindingFunctionInfo<UnityEngine.Transform[]> mGetAdditionalObjects_2 = new CrossBindingFunctionInfo<UnityEngine.Transform[]>("GetAdditionalObjects");
            CrossBindingFunctionInfo<System.Boolean> mHasValidAdditionalObjects_3 = new CrossBindingFunctionInfo<System.Boolean>("HasValidAdditionalObjects");
            CrossBindingMethodInfo<System.Single> mManuallySetTime_4 = new CrossBindingMethodInfo<System.Single>("ManuallySetTime");
            CrossBindingMethodInfo mPauseEvent_5 = new CrossBindingMethodInfo("PauseEvent");
            CrossBindingMethodInfo<System.Single> mProcessEvent_6 = new CrossBindingMethodInfo<System.Single>("ProcessEvent");
            CrossBindingMethodInfo mResumeEvent_7 = new CrossBindingMethodInfo("ResumeEvent");
            CrossBindingMethodInfo<System.Single> mTick_8 = new CrossBindingMethodInfo<System.Single>("Tick");
            CrossBindingMethodInfo<UnityEngine.Transform[]> mSetAdditionalObjects_9 = new CrossBindingMethodInfo<UnityEngine.Transform[]>("SetAdditionalObjects");
            CrossBindingMethodInfo mStopEvent_10 = new CrossBindingMethodInfo("StopEvent");
            CrossBindingMethodInfo mUndoEvent_11 = new CrossBindingMethodInfo("UndoEvent");
            /// <summary>
            /// Leaves appdomain and instance unset. The overrides and ToString below depend on the
            /// two-argument constructor having supplied them.
            /// </summary>
            public Adapter()
            {
            }
            public Adapter(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILRuntime.Runtime.Intepreter.ILTypeInstance instance)
            {
                this.appdomain = appdomain;
                this.instance = instance;
            }

            /// <summary>
            /// Exposes the wrapped script object so that the runtime can map this proxy back to it.
            /// </summary>
            public ILTypeInstance ILInstance { get { return instance; } }
            /// <summary>
            /// Pattern shared by the overrides below: CheckShouldInvokeBase is true when the script
            /// class does not override the method, and then the base class code runs. Otherwise the
            /// call goes to the script method with the same arguments.
            /// </summary>
            public override void EndEvent()
            {
                if (mEndEvent_0.CheckShouldInvokeBase(this.instance))
                    base.EndEvent();
                else
                    mEndEvent_0.Invoke(this.instance);
            }

            /// <summary>
            /// This method has no base fallback, so the call always goes to the script's FireEvent.
            /// </summary>
            public override void FireEvent()
            {
                mFireEvent_1.Invoke(this.instance);
            }

            /// <summary>
            /// The result comes from whichever side runs: the base implementation or the array
            /// returned by the script override.
            /// </summary>
            public override UnityEngine.Transform[] GetAdditionalObjects()
            {
                if (mGetAdditionalObjects_2.CheckShouldInvokeBase(this.instance))
                    return base.GetAdditionalObjects();
                else
                    return mGetAdditionalObjects_2.Invoke(this.instance);
            }

            public override System.Boolean HasValidAdditionalObjects()
            {
                if (mHasValidAdditionalObjects_3.CheckShouldInvokeBase(this.instance))
                    return base.HasValidAdditionalObjects();
                else
                    return mHasValidAdditionalObjects_3.Invoke(this.instance);
            }

            public override void ManuallySetTime(System.Single deltaTime)
            {
                if (mManuallySetTime_4.CheckShouldInvokeBase(this.instance))
                    base.ManuallySetTime(deltaTime);
                else
                    mManuallySetTime_4.Invoke(this.instance, deltaTime);
            }

            public override void PauseEvent()
            {
                if (mPauseEvent_5.CheckShouldInvokeBase(this.instance))
                    base.PauseEvent();
                else
                    mPauseEvent_5.Invoke(this.instance);
            }

            /// <summary>
            /// Like FireEvent, this is always dispatched to the script, with runningTime passed
            /// through unchanged.
            /// </summary>
            public override void ProcessEvent(System.Single runningTime)
            {
                mProcessEvent_6.Invoke(this.instance, runningTime);
            }

            public override void ResumeEvent()
            {
                if (mResumeEvent_7.CheckShouldInvokeBase(this.instance))
                    base.ResumeEvent();
                else
                    mResumeEvent_7.Invoke(this.instance);
            }

            /// <summary>
            /// Tick and ProcessEvent both take runningTime, but only Tick can fall back to the base
            /// class.
            /// </summary>
            public override void Tick(System.Single runningTime)
            {
                if (mTick_8.CheckShouldInvokeBase(this.instance))
                    base.Tick(runningTime);
                else
                    mTick_8.Invoke(this.instance, runningTime);
            }

            public override void SetAdditionalObjects(UnityEngine.Transform[] additionalObjects)
            {
                if (mSetAdditionalObjects_9.CheckShouldInvokeBase(this.instance))
                    base.SetAdditionalObjects(additionalObjects);
                else
                    mSetAdditionalObjects_9.Invoke(this.instance, additionalObjects);
            }

            public override void StopEvent()
            {
                if (mStopEvent_10.CheckShouldInvokeBase(this.instance))
                    base.StopEvent();
                else
                    mStopEvent_10.Invoke(this.instance);
            }

            public override void UndoEvent()
            {
                if (mUndoEvent_11.CheckShouldInvokeBase(this.instance))
                    base.UndoEvent();
                else
                    mUndoEvent_11.Invoke(this.instance);
            }

            /// <summary>
            /// Resolves the override of object.ToString on the script type. If it resolves to a
            /// script method (ILMethod), or to nothing, the script object's own ToString is used.
            /// If it resolves to a CLR method, the type's full name is returned.
            /// </summary>
            public override string ToString()
            {
                IMethod m = appdomain.ObjectType.GetMethod("ToString", 0);
                m = instance.Type.GetVirtualMethod(m);
                if (m == null || m is ILMethod)
                {
                    // If this method is reached again while an outer call is still inside
                    // instance.ToString(), the nested call returns the type name instead of
                    // recursing without end.
                    if (!isInvokingToString)
                    {
                        isInvokingToString = true;
                        string r = instance.ToString();
                        isInvokingToString = false;
                        return r;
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
