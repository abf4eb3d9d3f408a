/*
 * Bridges interpreted script classes to the compiled EntityFState base, so the engine holds a real
 * EntityFState while its hooks run script code. When a script class inherits EntityFState, the
 * interpreter matches it to this adaptor through BaseCLRType and AdaptorType. It then calls
 * CreateCLRInstance to wrap each script object in an Adapter. Every override in Adapter asks its
 * cached binding info whether the script type supplies that method: if not, the compiled base
 * runs; otherwise the call goes into the interpreter with the same arguments, and the script's
 * result is returned. The static id set by Adapter(uint) is shared by all Adapters and is what the
 * script-facing constructor hands to the base.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using PelroTo;

namespace ILRuntimeCrossScript
{
    /// <summary>
    /// Lets hot-update script classes derive from PelroTo.EntityFState. The engine holds an
    /// Adapter instance and each overridable hook is routed to the script or to the base class.
    /// </summary>
    public class EntityFStateAdapter : ILRuntime.Runtime.Enviorment.CrossBindingAdaptor
    {
        /// <summary>
        /// Names the compiled class that script types may inherit through this adaptor; a script
        /// class deriving from EntityFState is matched to this entry.
        /// </summary>
        public override Type BaseCLRType => typeof(PelroTo.EntityFState);

        /// <summary>
        /// The compiled wrapper type the runtime uses for such scripts; its overrides are what
        /// compiled code actually calls.
        /// </summary>
        public override Type AdaptorType => typeof(Adapter);

        /// <summary>
        /// Called by the interpreter for each script object that needs a compiled counterpart; the
        /// domain and script object are stored so later hook calls can reach the script.
        /// </summary>
        public override object CreateCLRInstance(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILRuntime.Runtime.Intepreter.ILTypeInstance instance)
        {
            return new Adapter(appdomain, instance);
        }

        /// <summary>
        /// Every virtual hook of EntityFState that scripts may replace is overridden here with the
        /// same two-way routing, each backed by its own binding-info field.
        /// </summary>
        public class Adapter : PelroTo.EntityFState, ILRuntime.Runtime.Enviorment.CrossBindingAdaptorType
        {
            /// <summary>
            /// True only while the script's own ToString is running, so a re-entrant call returns
            /// the type name instead of recursing.
            /// </summary>
            bool isInvokingToString;
            /// <summary>
            /// The script object every hook dispatches to; the id-only constructor leaves it unset.
            /// </summary>
            ILRuntime.Runtime.Intepreter.ILTypeInstance instance;
            ILRuntime.Runtime.Enviorment.AppDomain appdomain;
            /// <summary>
            /// Static, so one value is shared by every Adapter: the last id passed to
            /// Adapter(uint), or 0 if no such call has run yet.
            /// </summary>
            static uint m_id;
            /// <summary>
            /// Passes id to the base and also records it for later interpreter-created adapters,
            /// e.g. after new Adapter(7), each Adapter built by CreateCLRInstance starts with base
            /// id 7 until another id is given.
            /// </summary>
            public Adapter(uint id)
                : base(id)
            {
                m_id = id;
            }
            /// <summary>
            /// Used by CreateCLRInstance; the interpreter supplies no id, so the base receives
            /// whatever the shared static id holds at that moment.
            /// </summary>
            public Adapter(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILRuntime.Runtime.Intepreter.ILTypeInstance instance)
                : base(m_id)
            {
                this.appdomain = appdomain;
                this.instance = instance;
            }

            /// <summary>
            /// Required by CrossBindingAdaptorType so the runtime can unwrap this compiled wrapper
            /// back to its script object.
            /// </summary>
            public ILRuntime.Runtime.Intepreter.ILTypeInstance ILInstance { get { return instance; } }

            /// <summary>
            /// Binding info is found by method name, so this string must match the script method's
            /// name exactly; the single type argument is the bool result.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Boolean> mOnEnter_0 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Boolean>("OnEnter");
            protected override System.Boolean OnEnter()
            {
                // True when the script type does not override OnEnter, so the compiled base logic
                // runs; otherwise the script's OnEnter runs and its bool is returned unchanged.
                if (mOnEnter_0.CheckShouldInvokeBase(this.instance))
                    return base.OnEnter();
                else
                    return mOnEnter_0.Invoke(this.instance);

            }

            /// <summary>
            /// Void hooks use CrossBindingMethodInfo, which carries no result type.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnExit_1 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnExit");
            protected override void OnExit()
            {
                if (mOnExit_1.CheckShouldInvokeBase(this.instance))
                    base.OnExit();
                else
                    mOnExit_1.Invoke(this.instance);

            }

            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Boolean> mOnEnable_2 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Boolean>("OnEnable");
            protected override System.Boolean OnEnable()
            {
                if (mOnEnable_2.CheckShouldInvokeBase(this.instance))
                    return base.OnEnable();
                else
                    return mOnEnable_2.Invoke(this.instance);

            }

            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnDisable_3 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnDisable");
            protected override void OnDisable()
            {
                if (mOnDisable_3.CheckShouldInvokeBase(this.instance))
                    base.OnDisable();
                else
                    mOnDisable_3.Invoke(this.instance);

            }

            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnRefresh_4 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnRefresh");
            protected override void OnRefresh()
            {
                if (mOnRefresh_4.CheckShouldInvokeBase(this.instance))
                    base.OnRefresh();
                else
                    mOnRefresh_4.Invoke(this.instance);
            }

            /// <summary>
            /// Type arguments are the parameter types followed by the result: object in, bool out;
            /// param is handed to the script as given.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Object, System.Boolean> mOnInit_5 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Object, System.Boolean>("OnInit");
            protected override System.Boolean OnInit(System.Object param)
            {
                if (mOnInit_5.CheckShouldInvokeBase(this.instance))
                    return base.OnInit(param);
                else
                    return mOnInit_5.Invoke(this.instance, param);
            }
            /// <summary>
            /// Public, so callers outside the state can ask whether it may move to dest; the uint
            /// is forwarded to whichever side handles the call.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.UInt32, System.Boolean> mIsTransAble_6 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.UInt32, System.Boolean>("IsTransAble");
            public override System.Boolean IsTransAble(System.UInt32 dest)
            {
                if (mIsTransAble_6.CheckShouldInvokeBase(this.instance))
                    return base.IsTransAble(dest);
                else
                    return mIsTransAble_6.Invoke(this.instance, dest);
            }
            /// <summary>
            /// The anim-event hooks that follow are public and each is routed on its own, so a
            /// script may override some of them and leave the rest to the base.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnAnimEvent_ActionBegin_7 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnAnimEvent_ActionBegin");
            public override void OnAnimEvent_ActionBegin()
            {
                if (mOnAnimEvent_ActionBegin_7.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_ActionBegin();
                else
                    mOnAnimEvent_ActionBegin_7.Invoke(this.instance);

            }

            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnAnimEvent_ActionEnd_8 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnAnimEvent_ActionEnd");
            public override void OnAnimEvent_ActionEnd()
            {
                if (mOnAnimEvent_ActionEnd_8.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_ActionEnd();
                else
                    mOnAnimEvent_ActionEnd_8.Invoke(this.instance);

            }

            /// <summary>
            /// With no result, the generic argument is only the int parameter, which reaches the
            /// script unchanged.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32> mOnAnimEvent_Hit_9 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32>("OnAnimEvent_Hit");
            public override void OnAnimEvent_Hit(System.Int32 index)
            {
                if (mOnAnimEvent_Hit_9.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_Hit(index);
                else
                    mOnAnimEvent_Hit_9.Invoke(this.instance, index);
            }
            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32> mOnAnimEvent_Missile_10 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32>("OnAnimEvent_Missile");
            public override void OnAnimEvent_Missile(System.Int32 index)
            {
                if (mOnAnimEvent_Missile_10.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_Missile(index);
                else
                    mOnAnimEvent_Missile_10.Invoke(this.instance, index);
            }
            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnAnimEvent_BladeBegin_11 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnAnimEvent_BladeBegin");
            public override void OnAnimEvent_BladeBegin()
            {
                if (mOnAnimEvent_BladeBegin_11.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_BladeBegin();
                else
                    mOnAnimEvent_BladeBegin_11.Invoke(this.instance);

            }

            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnAnimEvent_BladeEnd_12 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnAnimEvent_BladeEnd");
            public override void OnAnimEvent_BladeEnd()
            {
                if (mOnAnimEvent_BladeEnd_12.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_BladeEnd();
                else
                    mOnAnimEvent_BladeEnd_12.Invoke(this.instance);

            }

            /// <summary>
            /// The string is forwarded exactly as received, null included, to base or script.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.String> mOnAnimEvent_PlaySFX_13 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.String>("OnAnimEvent_PlaySFX");
            public override void OnAnimEvent_PlaySFX(System.String name)
            {
                if (mOnAnimEvent_PlaySFX_13.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_PlaySFX(name);
                else
                    mOnAnimEvent_PlaySFX_13.Invoke(this.instance, name);
            }
            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnAnimEvent_FootStep_14 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnAnimEvent_FootStep");
            public override void OnAnimEvent_FootStep()
            {
                if (mOnAnimEvent_FootStep_14.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_FootStep();
                else
                    mOnAnimEvent_FootStep_14.Invoke(this.instance);

            }

            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.String> mOnAnimEvent_Command_15 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.String>("OnAnimEvent_Command");
            /// <summary>
            /// Same routing as PlaySFX; cmd is passed through untouched.
            /// </summary>
            public override void OnAnimEvent_Command(System.String cmd)
            {
                if (mOnAnimEvent_Command_15.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_Command(cmd);
                else
                    mOnAnimEvent_Command_15.Invoke(this.instance, cmd);
            }
            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32> mOnAnimEvent_CameraShake_16 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32>("OnAnimEvent_CameraShake");
            /// <summary>
            /// shakeId is forwarded as given, with no range check at this layer.
            /// </summary>
            public override void OnAnimEvent_CameraShake(System.Int32 shakeId)
            {
                if (mOnAnimEvent_CameraShake_16.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_CameraShake(shakeId);
                else
                    mOnAnimEvent_CameraShake_16.Invoke(this.instance, shakeId);
            }
            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32> mOnAnimEvent_CameraZoom_17 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32>("OnAnimEvent_CameraZoom");
            public override void OnAnimEvent_CameraZoom(System.Int32 zoomId)
            {
                if (mOnAnimEvent_CameraZoom_17.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_CameraZoom(zoomId);
                else
                    mOnAnimEvent_CameraZoom_17.Invoke(this.instance, zoomId);
            }
            /// <summary>
            /// Checked separately from the individual anim-event hooks, so overriding this one does
            /// not change how those are routed.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mHandleAnimEvent_18 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("HandleAnimEvent");
            public override void HandleAnimEvent()
            {
                if (mHandleAnimEvent_18.CheckShouldInvokeBase(this.instance))
                    base.HandleAnimEvent();
                else
                    mHandleAnimEvent_18.Invoke(this.instance);

            }

            /// <summary>
            /// Takes the frame delta as a float and returns bool; whichever side handles it, its
            /// result goes back to the caller as is.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Single, System.Boolean> mOnUpdate_19 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Single, System.Boolean>("OnUpdate");
            protected override System.Boolean OnUpdate(System.Single _dt)
            {
                if (mOnUpdate_19.CheckShouldInvokeBase(this.instance))
                    return base.OnUpdate(_dt);
                else
                    return mOnUpdate_19.Invoke(this.instance, _dt);
            }

            ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnDestroy_20 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnDestroy");
            protected override void OnDestroy()
            {
                if (mOnDestroy_20.CheckShouldInvokeBase(this.instance))
                    base.OnDestroy();
                else
                    mOnDestroy_20.Invoke(this.instance);

            }

            /// <summary>
            /// Float delta in, uint out; the script's value is returned with no range check, so any
            /// uint it yields reaches the caller.
            /// </summary>
            ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Single, System.UInt32> mCheckTransImp_21 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Single, System.UInt32>("CheckTransImp");
            protected override System.UInt32 CheckTransImp(System.Single _dt)
            {
                if (mCheckTransImp_21.CheckShouldInvokeBase(this.instance))
                    return base.CheckTransImp(_dt);
                else
                    return mCheckTransImp_21.Invoke(this.instance, _dt);
            }

            /// <summary>
            /// Routes ToString to the script when the script type defines its own, and otherwise
            /// reports the script type's full name.
            /// </summary>
            public override string ToString()
            {
                // Looks up object.ToString with zero parameters in the interpreter's type system.
                var m = appdomain.ObjectType.GetMethod("ToString", 0);
                // Resolves that method against the script type, giving the override that applies
                // to this object.
                m = instance.Type.GetVirtualMethod(m);
                // A null or interpreted result sends the call into the script object; any other
                // resolved method makes this return the script type's full name.
                if (m == null || m is ILRuntime.CLR.Method.ILMethod)
                {
                    // Guards against the script's ToString coming back into this method for the
                    // same object.
                    if (!isInvokingToString)
                    {
                        isInvokingToString = true;
                        var res = instance.ToString();
                        // Reset only when the script's ToString returns; if it throws, the flag
                        // stays set and later calls get the type name.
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
