/*
 * Lets classes written in interpreted script code inherit from PelroTo.Entity. EntityAdapter tells
 * the ILRuntime runtime which native base type is bridged and builds one Adapter for each script
 * object. The Adapter is the real Entity that native code holds, and it keeps the script object
 * and its app domain. Each overridden virtual member asks its binding-info field whether to run
 * the native base version or to forward the call, with its arguments, into the script's own
 * override. Play and QueryTransAble use nested info classes that push their arguments onto the
 * interpreter stack by hand, and QueryTransAble also copies a by-ref value back to the caller.
 */
using System;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using UnityEngine;
using PelroTo;

namespace ILRuntimeCrossScript
{
    /// <summary>
    /// Registers PelroTo.Entity as a base class that interpreted script types can inherit from,
    /// with Adapter standing in for them on the native side.
    /// </summary>
    public class EntityAdapter : CrossBindingAdaptor
    {
        /// <summary>
        /// The native type that script classes may name as their base class; ILRuntime matches
        /// script base types against this value to pick this adaptor.
        /// </summary>
        public override Type BaseCLRType
        {
            get
            {
                return typeof(PelroTo.Entity);
            }
        }

        /// <summary>
        /// The concrete native type that is instantiated for such script objects; it must derive
        /// from BaseCLRType and implement CrossBindingAdaptorType, which Adapter does.
        /// </summary>
        public override Type AdaptorType
        {
            get
            {
                return typeof(Adapter);
            }
        }

        /// <summary>
        /// Called by the runtime when it creates a script object whose base is Entity. It pairs
        /// that object with a fresh Adapter, so there is one adapter per script instance and none
        /// are shared.
        /// </summary>
        public override object CreateCLRInstance(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILTypeInstance instance)
        {
            return new Adapter(appdomain, instance);
        }

        public class Adapter : PelroTo.Entity, CrossBindingAdaptorType
        {
            /// <summary>
            /// Re-entry guard used only by ToString: it is true while the script's ToString is
            /// running, so a nested call on the same adapter returns the type name instead of
            /// recursing.
            /// </summary>
            bool isInvokingToString;
            /// <summary>
            /// The script object this adapter forwards to; every binding-info check and invoke
            /// receives it so the script method is looked up on that object's own type.
            /// </summary>
            ILTypeInstance instance;
            /// <summary>
            /// App domain that owns the script object; ToString uses it to find System.Object's
            /// ToString in the runtime's type system.
            /// </summary>
            ILRuntime.Runtime.Enviorment.AppDomain appdomain;
            
            /// <summary>
            /// Binding info for one virtual member: the string is the script method name to look
            /// up, the leading type arguments are parameter types and the last one is the return
            /// type, so here it stands for three arguments and a bool result. The fields are
            /// instance fields, so each adapter resolves and caches its own lookup.
            /// </summary>
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<PelroTo.BaseScene, float, float, bool> mInitializeOfScene_0 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<PelroTo.BaseScene, float, float, bool>("InitializeOfScene");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<bool> mUninitializeOfScene_1 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<bool>("UninitializeOfScene");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<PelroTo.EntityInitInfo, PelroTo.EntitySkin> mLoadSkin_2 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<PelroTo.EntityInitInfo, PelroTo.EntitySkin>("LoadSkin");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<bool> mInitializeComponent_3 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<bool>("InitializeComponent");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<bool> mIsEntityPropertySetNull_4 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<bool>("IsEntityPropertySetNull");
            /// <summary>
            /// CrossBindingMethodInfo without type arguments describes a method with no parameters
            /// and no return value; the generic form below lists only parameter types because
            /// nothing is returned.
            /// </summary>
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mSetEntityPropertySet_5 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("SetEntityPropertySet");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32> mSetId_6 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32>("SetId");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<bool> mReInitializeCustom_7 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<bool>("ReInitializeCustom");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<PelroTo.EntityInitInfo, bool> mInitializeCustom_8 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<PelroTo.EntityInitInfo, bool>("InitializeCustom");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<bool> mSetupFSM_9 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<bool>("SetupFSM");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<bool> mSetupPFSM_10 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<bool>("SetupPFSM");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<PelroTo.EntitySkin.EquipInfoData> mOnEquipVisualChanged_11 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<PelroTo.EntitySkin.EquipInfoData>("OnEquipVisualChanged");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<PelroTo.EntitySkin.EquipInfoData> mOnEquipChanged_12 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<PelroTo.EntitySkin.EquipInfoData>("OnEquipChanged");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnEquipVisualChangeJustDone_13 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnEquipVisualChangeJustDone");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnBodyScaleChanged_14 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnBodyScaleChanged");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32, System.Int32> mOnPropertyChanged_15 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32, System.Int32>("OnPropertyChanged");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<PelroTo.EntitySkin.EquipInfoData, System.String> mGetEquipResourcePath_16 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<PelroTo.EntitySkin.EquipInfoData, System.String>("GetEquipResourcePath");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mUninitializeCustom_17 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("UninitializeCustom");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Single> mUpdate_18 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Single>("Update");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Int32, PelroTo.ModelLODLevel> mGetVFXModelLOD_19 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Int32, PelroTo.ModelLODLevel>("GetVFXModelLOD");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<bool> mIsLocal_20 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<bool>("IsLocal");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<bool> mIsLocalPlayer_21 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<bool>("IsLocalPlayer");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<bool> mSelfLODUpdateEnabled_22 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<bool>("SelfLODUpdateEnabled");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<PelroTo.Message, bool> mHandleGameMessage_23 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<PelroTo.Message, bool>("HandleGameMessage");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mReflushSelfLODLevel_24 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("ReflushSelfLODLevel");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<int> mGetEntityType_25 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<int>("GetEntityType");
            /// <summary>
            /// Play has no generic info field; the nested Play_26Info class supplies an Invoke that
            /// takes all seven arguments.
            /// </summary>
            private Play_26Info mPlay_26 = new Play_26Info();
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnSelect_27 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnSelect");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnDeselect_28 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnDeselect");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.String, bool> mRunASMCmd_29 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.String, bool>("RunASMCmd");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<PelroTo.ActionCmd, PelroTo.ActionCmdState> mActionCmd_StateChange_30 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<PelroTo.ActionCmd, PelroTo.ActionCmdState>("ActionCmd_StateChange");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<PelroTo.ActionCmd, PelroTo.CtrCmd, System.Boolean> mActionCmd_Translate_31 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<PelroTo.ActionCmd, PelroTo.CtrCmd, System.Boolean>("ActionCmd_Translate");
            /// <summary>
            /// QueryTransAble has a by-ref bool parameter, so it uses the nested
            /// QueryTransAble_32Info, which copies the updated value back after the call.
            /// </summary>
            private QueryTransAble_32Info mQueryTransAble_32 = new QueryTransAble_32Info();
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<PelroTo.EntityState, System.Boolean> mIsXState_33 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<PelroTo.EntityState, System.Boolean>("IsXState");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnAnimEvent_ActionBegin_34 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnAnimEvent_ActionBegin");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnAnimEvent_ActionEnd_35 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnAnimEvent_ActionEnd");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32> mOnAnimEvent_Hit_36 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32>("OnAnimEvent_Hit");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32> mOnAnimEvent_Missile_37 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32>("OnAnimEvent_Missile");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnAnimEvent_BladeBegin_38 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnAnimEvent_BladeBegin");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnAnimEvent_BladeEnd_39 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnAnimEvent_BladeEnd");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.String> mOnAnimEvent_PlaySFX_40 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.String>("OnAnimEvent_PlaySFX");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo mOnAnimEvent_FootStep_41 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo("OnAnimEvent_FootStep");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.String> mOnAnimEvent_Command_42 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.String>("OnAnimEvent_Command");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32> mOnAnimEvent_CameraShake_43 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32>("OnAnimEvent_CameraShake");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32> mOnAnimEvent_CameraZoom_44 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Int32>("OnAnimEvent_CameraZoom");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.UInt32, PelroTo.EntityPFSMState> mPFSM_Create_45 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.UInt32, PelroTo.EntityPFSMState>("PFSM_Create");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.UInt32, System.UInt32, System.Boolean> mPFSM_IsTransAble_46 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.UInt32, System.UInt32, System.Boolean>("PFSM_IsTransAble");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.UInt32, System.UInt32, System.Boolean> mPFSM_IsMutex_47 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.UInt32, System.UInt32, System.Boolean>("PFSM_IsMutex");
            /// <summary>
            /// Property accessors compile to methods named get_ and set_ plus the property name, so
            /// a script override of cameraOffY or onGroundOffset is found under these names.
            /// </summary>
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Single> mget_cameraOffY_48 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Single>("get_cameraOffY");
            private ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Single> mget_onGroundOffset_49 = new ILRuntime.Runtime.Enviorment.CrossBindingFunctionInfo<System.Single>("get_onGroundOffset");
            private ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Single> mset_onGroundOffset_50 = new ILRuntime.Runtime.Enviorment.CrossBindingMethodInfo<System.Single>("set_onGroundOffset");

            /// <summary>
            /// Leaves appdomain and instance null; only the two-argument constructor links the
            /// adapter to a script object.
            /// </summary>
            public Adapter()
            {
            }

            /// <summary>
            /// Used by CreateCLRInstance. Both references are stored before any override can run,
            /// because every forwarded call and ToString read them.
            /// </summary>
            public Adapter(ILRuntime.Runtime.Enviorment.AppDomain appdomain, ILTypeInstance instance)
            {
                this.appdomain = appdomain;
                this.instance = instance;
            }

            /// <summary>
            /// Part of CrossBindingAdaptorType: lets the runtime recover the script object when
            /// this adapter is handed back into script code.
            /// </summary>
            public ILTypeInstance ILInstance { get { return instance; } }

            /// <summary>
            /// CheckShouldInvokeBase decides, for this script object, whether the base version
            /// runs. It does when the script type has no override of that name, or when the info is
            /// already invoking, which is the case when the script override itself calls base.
            /// Otherwise the scene and both coordinates are passed to the script and its bool
            /// result is returned unchanged.
            /// </summary>
            public override bool InitializeOfScene(BaseScene scene, System.Single x, System.Single z)
            {
                if (mInitializeOfScene_0.CheckShouldInvokeBase(this.instance))
                    return base.InitializeOfScene(scene, x, z);
                else
                    return mInitializeOfScene_0.Invoke(this.instance, scene, x, z);
            }

            /// <summary>
            /// Same routing with no arguments; the bool returned by either side reaches the native
            /// caller as is.
            /// </summary>
            public override bool UninitializeOfScene()
            {
                if (mUninitializeOfScene_1.CheckShouldInvokeBase(this.instance))
                    return base.UninitializeOfScene();
                else
                    return mUninitializeOfScene_1.Invoke(this.instance);
            }

            /// <summary>
            /// Protected members are forwarded too, so a script can replace protected steps of
            /// Entity. The EntitySkin returned here comes either from Entity's own loader or from
            /// the script override.
            /// </summary>
            protected override PelroTo.EntitySkin LoadSkin(PelroTo.EntityInitInfo baseInfo)
            {
                if (mLoadSkin_2.CheckShouldInvokeBase(this.instance))
                    return base.LoadSkin(baseInfo);
                else
                    return mLoadSkin_2.Invoke(this.instance, baseInfo);
            }

            /// <summary>
            /// No-argument bool step routed the same way. Only one of the two implementations runs
            /// per call, unless the script override calls base itself.
            /// </summary>
            protected override bool InitializeComponent()
            {
                if (mInitializeComponent_3.CheckShouldInvokeBase(this.instance))
                    return base.InitializeComponent();
                else
                    return mInitializeComponent_3.Invoke(this.instance);
            }

            /// <summary>
            /// The bool answer comes from the script when it overrides this member, otherwise from
            /// Entity.
            /// </summary>
            protected override bool IsEntityPropertySetNull()
            {
                if (mIsEntityPropertySetNull_4.CheckShouldInvokeBase(this.instance))
                    return base.IsEntityPropertySetNull();
                else
                    return mIsEntityPropertySetNull_4.Invoke(this.instance);
            }

            /// <summary>
            /// A void member, so only side effects matter. When the script overrides it, Entity's
            /// version runs only if the script calls base.
            /// </summary>
            protected override void SetEntityPropertySet()
            {
                if (mSetEntityPropertySet_5.CheckShouldInvokeBase(this.instance))
                    base.SetEntityPropertySet();
                else
                    mSetEntityPropertySet_5.Invoke(this.instance);
            }

            /// <summary>
            /// The int id is handed on unchanged to whichever implementation is chosen.
            /// </summary>
            protected override void SetId(System.Int32 id)
            {
                if (mSetId_6.CheckShouldInvokeBase(this.instance))
                    base.SetId(id);
                else
                    mSetId_6.Invoke(this.instance, id);
            }

            /// <summary>
            /// Bool result from the base or the script override, chosen per call on this adapter's
            /// script object.
            /// </summary>
            protected override bool ReInitializeCustom()
            {
                if (mReInitializeCustom_7.CheckShouldInvokeBase(this.instance))
                    return base.ReInitializeCustom();
                else
                    return mReInitializeCustom_7.Invoke(this.instance);
            }

            /// <summary>
            /// The EntityInitInfo reference is passed as is to the script, so both sides see the
            /// same object.
            /// </summary>
            protected override bool InitializeCustom(PelroTo.EntityInitInfo baseInfo)
            {
                if (mInitializeCustom_8.CheckShouldInvokeBase(this.instance))
                    return base.InitializeCustom(baseInfo);
                else
                    return mInitializeCustom_8.Invoke(this.instance, baseInfo);
            }

            /// <summary>
            /// Routed like every other member here; the bool reaches the native caller unchanged.
            /// </summary>
            protected override bool SetupFSM()
            {
                if (mSetupFSM_9.CheckShouldInvokeBase(this.instance))
                    return base.SetupFSM();
                else
                    return mSetupFSM_9.Invoke(this.instance);
            }

            /// <summary>
            /// Same shape as SetupFSM, with its own binding info, so a script may override one and
            /// not the other.
            /// </summary>
            protected override bool SetupPFSM()
            {
                if (mSetupPFSM_10.CheckShouldInvokeBase(this.instance))
                    return base.SetupPFSM();
                else
                    return mSetupPFSM_10.Invoke(this.instance);
            }

            /// <summary>
            /// Public void hook taking an equip record; the script override receives the same
            /// EquipInfoData value.
            /// </summary>
            public override void OnEquipVisualChanged(PelroTo.EntitySkin.EquipInfoData e)
            {
                if (mOnEquipVisualChanged_11.CheckShouldInvokeBase(this.instance))
                    base.OnEquipVisualChanged(e);
                else
                    mOnEquipVisualChanged_11.Invoke(this.instance, e);
            }

            /// <summary>
            /// Separate from OnEquipVisualChanged: each has its own info field, so overriding one
            /// in script does not redirect the other.
            /// </summary>
            public override void OnEquipChanged(PelroTo.EntitySkin.EquipInfoData e)
            {
                if (mOnEquipChanged_12.CheckShouldInvokeBase(this.instance))
                    base.OnEquipChanged(e);
                else
                    mOnEquipChanged_12.Invoke(this.instance, e);
            }

            /// <summary>
            /// No-argument notification; runs the base version unless the script type defines a
            /// method of this name.
            /// </summary>
            public override void OnEquipVisualChangeJustDone()
            {
                if (mOnEquipVisualChangeJustDone_13.CheckShouldInvokeBase(this.instance))
                    base.OnEquipVisualChangeJustDone();
                else
                    mOnEquipVisualChangeJustDone_13.Invoke(this.instance);
            }

            /// <summary>
            /// Protected no-argument hook, routed the same way.
            /// </summary>
            protected override void OnBodyScaleChanged()
            {
                if (mOnBodyScaleChanged_14.CheckShouldInvokeBase(this.instance))
                    base.OnBodyScaleChanged();
                else
                    mOnBodyScaleChanged_14.Invoke(this.instance);
            }

            /// <summary>
            /// Both ints are forwarded in the order propId then group, matching the order given to
            /// the binding info.
            /// </summary>
            public override void OnPropertyChanged(System.Int32 propId, System.Int32 group)
            {
                if (mOnPropertyChanged_15.CheckShouldInvokeBase(this.instance))
                    base.OnPropertyChanged(propId, group);
                else
                    mOnPropertyChanged_15.Invoke(this.instance, propId, group);
            }

            /// <summary>
            /// The returned string is the script's result when it overrides this member; the
            /// library converts the interpreter's return value to string.
            /// </summary>
            public override System.String GetEquipResourcePath(PelroTo.EntitySkin.EquipInfoData e)
            {
                if (mGetEquipResourcePath_16.CheckShouldInvokeBase(this.instance))
                    return base.GetEquipResourcePath(e);
                else
                    return mGetEquipResourcePath_16.Invoke(this.instance, e);
            }

            /// <summary>
            /// Void cleanup hook, forwarded like the others.
            /// </summary>
            protected override void UninitializeCustom()
            {
                if (mUninitializeCustom_17.CheckShouldInvokeBase(this.instance))
                    base.UninitializeCustom();
                else
                    mUninitializeCustom_17.Invoke(this.instance);
            }

            /// <summary>
            /// The float elapsed time is passed through unchanged. Because every call runs the
            /// routing check first, the first call pays for the method lookup and later calls reuse
            /// it.
            /// </summary>
            public override void Update(System.Single elapsedTime)
            {
                if (mUpdate_18.CheckShouldInvokeBase(this.instance))
                    base.Update(elapsedTime);
                else
                    mUpdate_18.Invoke(this.instance, elapsedTime);
            }

            /// <summary>
            /// Maps the int tag to a ModelLODLevel from whichever implementation is chosen.
            /// </summary>
            public override PelroTo.ModelLODLevel GetVFXModelLOD(System.Int32 vfxTag)
            {
                if (mGetVFXModelLOD_19.CheckShouldInvokeBase(this.instance))
                    return base.GetVFXModelLOD(vfxTag);
                else
                    return mGetVFXModelLOD_19.Invoke(this.instance, vfxTag);
            }

            /// <summary>
            /// Bool query that a script type can answer in place of Entity.
            /// </summary>
            public override bool IsLocal()
            {
                if (mIsLocal_20.CheckShouldInvokeBase(this.instance))
                    return base.IsLocal();
                else
                    return mIsLocal_20.Invoke(this.instance);
            }

            /// <summary>
            /// Kept separate from IsLocal, so each can be overridden on its own.
            /// </summary>
            public override bool IsLocalPlayer()
            {
                if (mIsLocalPlayer_21.CheckShouldInvokeBase(this.instance))
                    return base.IsLocalPlayer();
                else
                    return mIsLocalPlayer_21.Invoke(this.instance);
            }

            /// <summary>
            /// Bool query routed through its own binding info.
            /// </summary>
            public override bool SelfLODUpdateEnabled()
            {
                if (mSelfLODUpdateEnabled_22.CheckShouldInvokeBase(this.instance))
                    return base.SelfLODUpdateEnabled();
                else
                    return mSelfLODUpdateEnabled_22.Invoke(this.instance);
            }

            /// <summary>
            /// The Message object is passed by reference to the script; the bool comes from
            /// whichever side handled it.
            /// </summary>
            public override bool HandleGameMessage(PelroTo.Message msg)
            {
                if (mHandleGameMessage_23.CheckShouldInvokeBase(this.instance))
                    return base.HandleGameMessage(msg);
                else
                    return mHandleGameMessage_23.Invoke(this.instance, msg);
            }

            /// <summary>
            /// Void, no arguments, routed like the others.
            /// </summary>
            public override void ReflushSelfLODLevel()
            {
                if (mReflushSelfLODLevel_24.CheckShouldInvokeBase(this.instance))
                    base.ReflushSelfLODLevel();
                else
                    mReflushSelfLODLevel_24.Invoke(this.instance);
            }

            /// <summary>
            /// The int result lets a script type report its own entity type when it overrides this
            /// member.
            /// </summary>
            public override System.Int32 GetEntityType()
            {
                if (mGetEntityType_25.CheckShouldInvokeBase(this.instance))
                    return base.GetEntityType();
                else
                    return mGetEntityType_25.Invoke(this.instance);
            }

            /// <summary>
            /// All seven arguments go to Play_26Info.Invoke in declaration order. If the script
            /// defines no matching method, that Invoke returns false, although the check above
            /// already sends such cases to base.
            /// </summary>
            public override System.Boolean Play(System.String name, UnityEngine.WrapMode wrapMode, System.Single crossFadeTime, System.Single speed, System.Boolean fixedSpeed, System.Single normalizedTime, System.Int32 tags)
            {
                if (mPlay_26.CheckShouldInvokeBase(this.instance))
                    return base.Play(name, wrapMode, crossFadeTime, speed, fixedSpeed, normalizedTime, tags);
                else
                    return mPlay_26.Invoke(this.instance, name, wrapMode, crossFadeTime, speed, fixedSpeed, normalizedTime, tags);
            }

            /// <summary>
            /// Protected selection hook forwarded into script.
            /// </summary>
            protected override void OnSelect()
            {
                if (mOnSelect_27.CheckShouldInvokeBase(this.instance))
                    base.OnSelect();
                else
                    mOnSelect_27.Invoke(this.instance);
            }

            /// <summary>
            /// Counterpart of OnSelect, with its own binding info.
            /// </summary>
            protected override void OnDeselect()
            {
                if (mOnDeselect_28.CheckShouldInvokeBase(this.instance))
                    base.OnDeselect();
                else
                    mOnDeselect_28.Invoke(this.instance);
            }

            /// <summary>
            /// The source string is passed to the script unchanged; its bool result is returned.
            /// </summary>
            public override System.Boolean RunASMCmd(System.String source)
            {
                if (mRunASMCmd_29.CheckShouldInvokeBase(this.instance))
                    return base.RunASMCmd(source);
                else
                    return mRunASMCmd_29.Invoke(this.instance, source);
            }

            /// <summary>
            /// Both arguments are handed on in order, action then state.
            /// </summary>
            public override void ActionCmd_StateChange(PelroTo.ActionCmd action, PelroTo.ActionCmdState state)
            {
                if (mActionCmd_StateChange_30.CheckShouldInvokeBase(this.instance))
                    base.ActionCmd_StateChange(action, state);
                else
                    mActionCmd_StateChange_30.Invoke(this.instance, action, state);
            }

            /// <summary>
            /// The bool result comes from the script override when it exists, otherwise from
            /// Entity.
            /// </summary>
            public override System.Boolean ActionCmd_Translate(PelroTo.ActionCmd action, PelroTo.CtrCmd cmd)
            {
                if (mActionCmd_Translate_31.CheckShouldInvokeBase(this.instance))
                    return base.ActionCmd_Translate(action, cmd);
                else
                    return mActionCmd_Translate_31.Invoke(this.instance, action, cmd);
            }

            /// <summary>
            /// value is passed by reference on both paths: base writes it directly, and the custom
            /// Invoke copies the script's final value back into it before returning.
            /// </summary>
            protected override System.Boolean QueryTransAble(System.UInt32 src, System.UInt32 dest, ref System.Boolean value)
            {
                if (mQueryTransAble_32.CheckShouldInvokeBase(this.instance))
                    return base.QueryTransAble(src, dest, ref value);
                else
                    return mQueryTransAble_32.Invoke(this.instance, src, dest, ref value);
            }

            /// <summary>
            /// EntityState in, bool out, routed like the others.
            /// </summary>
            public override System.Boolean IsXState(PelroTo.EntityState state)
            {
                if (mIsXState_33.CheckShouldInvokeBase(this.instance))
                    return base.IsXState(state);
                else
                    return mIsXState_33.Invoke(this.instance, state);
            }

            /// <summary>
            /// Animation-event hooks from here on take no argument, or one int or string, and each
            /// has its own binding info.
            /// </summary>
            public override void OnAnimEvent_ActionBegin()
            {
                if (mOnAnimEvent_ActionBegin_34.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_ActionBegin();
                else
                    mOnAnimEvent_ActionBegin_34.Invoke(this.instance);
            }

            public override void OnAnimEvent_ActionEnd()
            {
                if (mOnAnimEvent_ActionEnd_35.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_ActionEnd();
                else
                    mOnAnimEvent_ActionEnd_35.Invoke(this.instance);
            }

            /// <summary>
            /// The int index is forwarded unchanged.
            /// </summary>
            public override void OnAnimEvent_Hit(System.Int32 index)
            {
                if (mOnAnimEvent_Hit_36.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_Hit(index);
                else
                    mOnAnimEvent_Hit_36.Invoke(this.instance, index);
            }

            /// <summary>
            /// Same pattern as OnAnimEvent_Hit, with its own binding info.
            /// </summary>
            public override void OnAnimEvent_Missile(System.Int32 index)
            {
                if (mOnAnimEvent_Missile_37.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_Missile(index);
                else
                    mOnAnimEvent_Missile_37.Invoke(this.instance, index);
            }

            /// <summary>
            /// Begin and end events are bound separately, so a script may handle either one alone.
            /// </summary>
            public override void OnAnimEvent_BladeBegin()
            {
                if (mOnAnimEvent_BladeBegin_38.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_BladeBegin();
                else
                    mOnAnimEvent_BladeBegin_38.Invoke(this.instance);
            }

            public override void OnAnimEvent_BladeEnd()
            {
                if (mOnAnimEvent_BladeEnd_39.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_BladeEnd();
                else
                    mOnAnimEvent_BladeEnd_39.Invoke(this.instance);
            }

            /// <summary>
            /// The string name is forwarded unchanged.
            /// </summary>
            public override void OnAnimEvent_PlaySFX(System.String name)
            {
                if (mOnAnimEvent_PlaySFX_40.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_PlaySFX(name);
                else
                    mOnAnimEvent_PlaySFX_40.Invoke(this.instance, name);
            }

            /// <summary>
            /// No-argument event, routed the same way.
            /// </summary>
            public override void OnAnimEvent_FootStep()
            {
                if (mOnAnimEvent_FootStep_41.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_FootStep();
                else
                    mOnAnimEvent_FootStep_41.Invoke(this.instance);
            }

            /// <summary>
            /// String argument handed to the script as is.
            /// </summary>
            public override void OnAnimEvent_Command(System.String cmd)
            {
                if (mOnAnimEvent_Command_42.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_Command(cmd);
                else
                    mOnAnimEvent_Command_42.Invoke(this.instance, cmd);
            }

            /// <summary>
            /// The int shake id is forwarded unchanged.
            /// </summary>
            public override void OnAnimEvent_CameraShake(System.Int32 shakeId)
            {
                if (mOnAnimEvent_CameraShake_43.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_CameraShake(shakeId);
                else
                    mOnAnimEvent_CameraShake_43.Invoke(this.instance, shakeId);
            }

            /// <summary>
            /// The int zoom id is forwarded unchanged.
            /// </summary>
            public override void OnAnimEvent_CameraZoom(System.Int32 zoomId)
            {
                if (mOnAnimEvent_CameraZoom_44.CheckShouldInvokeBase(this.instance))
                    base.OnAnimEvent_CameraZoom(zoomId);
                else
                    mOnAnimEvent_CameraZoom_44.Invoke(this.instance, zoomId);
            }

            /// <summary>
            /// The uint id goes to whichever implementation is chosen, and the returned
            /// EntityPFSMState comes back from it.
            /// </summary>
            public override PelroTo.EntityPFSMState PFSM_Create(System.UInt32 id)
            {
                if (mPFSM_Create_45.CheckShouldInvokeBase(this.instance))
                    return base.PFSM_Create(id);
                else
                    return mPFSM_Create_45.Invoke(this.instance, id);
            }

            /// <summary>
            /// Two uint ids in, bool out; source first, then destination.
            /// </summary>
            public override System.Boolean PFSM_IsTransAble(System.UInt32 src, System.UInt32 dst)
            {
                if (mPFSM_IsTransAble_46.CheckShouldInvokeBase(this.instance))
                    return base.PFSM_IsTransAble(src, dst);
                else
                    return mPFSM_IsTransAble_46.Invoke(this.instance, src, dst);
            }

            /// <summary>
            /// Same parameter shape as PFSM_IsTransAble but bound separately.
            /// </summary>
            public override System.Boolean PFSM_IsMutex(System.UInt32 src, System.UInt32 dst)
            {
                if (mPFSM_IsMutex_47.CheckShouldInvokeBase(this.instance))
                    return base.PFSM_IsMutex(src, dst);
                else
                    return mPFSM_IsMutex_47.Invoke(this.instance, src, dst);
            }

            /// <summary>
            /// Getter-only override, forwarded through the get_cameraOffY binding.
            /// </summary>
            public override System.Single cameraOffY
            {
                get
                {
                    if (mget_cameraOffY_48.CheckShouldInvokeBase(this.instance))
                        return base.cameraOffY;
                    else
                        return mget_cameraOffY_48.Invoke(this.instance);
                }
            }

            /// <summary>
            /// Getter and setter each use their own binding info, so a script overriding only one
            /// accessor leaves the other on Entity's implementation.
            /// </summary>
            public override System.Single onGroundOffset
            {
                get
                {
                    // Reads either Entity's stored offset or the value returned by the script
                    // getter.
                    if (mget_onGroundOffset_49.CheckShouldInvokeBase(this.instance))
                        return base.onGroundOffset;
                    else
                        return mget_onGroundOffset_49.Invoke(this.instance);
                }

                set
                {
                    // value is the assigned float; it goes to Entity's setter or to the script's
                    // set_onGroundOffset.
                    if (mset_onGroundOffset_50.CheckShouldInvokeBase(this.instance))
                        base.onGroundOffset = value;
                    else
                        mset_onGroundOffset_50.Invoke(this.instance, value);
                }
            }

            /// <summary>
            /// Gives a script object a readable string without endless recursion. It resolves the
            /// script type's override of System.Object.ToString. If there is none, or it is
            /// interpreted, the script object's own ToString runs once; a nested call that reaches
            /// this method again meanwhile gets the type's full name. If the override resolves to a
            /// native method, the full name is returned directly.
            /// </summary>
            public override string ToString()
            {
                // Looks up Object.ToString with zero parameters in the runtime's type system; this
                // is the key that GetVirtualMethod resolves below.
                IMethod m = appdomain.ObjectType.GetMethod("ToString", 0);
                // Replaces m with the most derived override visible from the script type, which
                // may be an interpreted ILMethod, a native method, or null.
                m = instance.Type.GetVirtualMethod(m);
                if (m == null || m is ILMethod)
                {
                    if (!isInvokingToString)
                    {
                        // The flag is set before the call so that, if the script's ToString leads
                        // back here, the else branch returns the name instead of calling again.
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
            /// Hand-written binding for Play. It reports Play's parameter types and bool return so
            /// the base class can find the matching script method, then pushes each argument with
            /// the push call that fits its type.
            /// </summary>
            class Play_26Info : CrossBindingMethodInfo
            {
                /// <summary>
                /// Static and built once for all adapters: string, WrapMode, three floats around a
                /// bool, and an int, in the same order as Play's parameters.
                /// </summary>
                static Type[] pTypes = new Type[] { typeof(System.String), typeof(UnityEngine.WrapMode), typeof(System.Single), typeof(System.Single), typeof(System.Boolean), typeof(System.Single), typeof(System.Int32) };
                public Play_26Info() : base("Play") { }
                protected override Type ReturnType { get { return typeof(System.Boolean); } }
                protected override Type[] Parameters { get { return pTypes; } }

                public bool Invoke(ILTypeInstance instance, System.String name, UnityEngine.WrapMode wrapMode, System.Single crossFadeTime, System.Single speed, System.Boolean fixedSpeed, System.Single normalizedTime, System.Int32 tags)
                {
                    // Resolves and caches the script method for this instance's type; method stays
                    // null when the script type does not define Play with these parameter types.
                    EnsureMethod(instance);
                    if (method != null)
                    {
                        // Marks the info as busy for the length of the call, so a base.Play call
                        // from inside the script override is sent to Entity rather than back into
                        // the script. The finally block clears it even if the script throws.
                        invoking = true;

                        try
                        {
                            using (InvocationContext ctx = domain.BeginInvoke(method))
                            {
                                // The script object goes first as the this argument, then the
                                // parameters in declaration order. Reference and enum values use
                                // PushObject, while floats, bool and int use their typed pushes.
                                ctx.PushObject(instance, true);
                                ctx.PushObject(name, true);
                                ctx.PushObject(wrapMode, true);
                                ctx.PushFloat(crossFadeTime);
                                ctx.PushFloat(speed);
                                ctx.PushBool(fixedSpeed);
                                ctx.PushFloat(normalizedTime);
                                ctx.PushInteger(tags);
                                ctx.Invoke();
                                // Reads the script's return value as a bool after the call has
                                // run.
                                return ctx.ReadBool();
                            }
                        }
                        finally
                        {
                            invoking = false;
                        }
                    }

                    // Reached only when no script method was found; the caller then gets false.
                    return false;
                }

                /// <summary>
                /// The base class declares this argument-less Invoke, but Play cannot run without
                /// its arguments, so this overload refuses.
                /// </summary>
                public override void Invoke(ILTypeInstance instance)
                {
                    throw new NotSupportedException();
                }
            }

            /// <summary>
            /// Hand-written binding for QueryTransAble. The by-ref bool needs its own stack slot so
            /// the script's write to it can be read back.
            /// </summary>
            class QueryTransAble_32Info : CrossBindingMethodInfo
            {
                /// <summary>
                /// MakeByRefType makes the third parameter ref bool, so only a script method with a
                /// by-ref bool in that position matches.
                /// </summary>
                static Type[] pTypes = new Type[] { typeof(System.UInt32), typeof(System.UInt32), typeof(System.Boolean).MakeByRefType() };
                public QueryTransAble_32Info() : base("QueryTransAble") { }
                protected override Type ReturnType { get { return typeof(System.Boolean); } }
                protected override Type[] Parameters { get { return pTypes; } }

                public bool Invoke(ILTypeInstance instance, System.UInt32 src, System.UInt32 dest, ref System.Boolean value)
                {
                    EnsureMethod(instance);
                    if (method != null)
                    {
                        invoking = true;

                        try
                        {
                            using (InvocationContext ctx = domain.BeginInvoke(method))
                            {
                                // This push comes before the this argument on purpose: it creates
                                // the local slot that PushReference(0) points at, and the slot
                                // carries value's current content into the call.
                                ctx.PushBool(value);
                                ctx.PushObject(instance, true);
                                // The uint ids are cast to int to fit the int push; the same 32
                                // bits are kept, so 4294967295 is pushed as -1 and the script
                                // reads it back as the same uint.
                                ctx.PushInteger((int)src);
                                ctx.PushInteger((int)dest);
                                // Passes a reference to slot 0, the bool pushed first, as the ref
                                // argument; writes the script makes to its ref parameter land in
                                // that slot.
                                ctx.PushReference(0);
                                ctx.Invoke();
                                // The return value is read first, then the possibly updated slot
                                // is copied back into the caller's value.
                                bool res = ctx.ReadBool();
                                value = ctx.ReadBool(0);
                                return res;
                            }
                        }
                        finally
                        {
                            invoking = false;
                        }
                    }

                    // Used when the script type has no matching QueryTransAble; value is left as
                    // it was.
                    return false;
                }

                /// <summary>
                /// Refused for the same reason as in Play_26Info: this member needs its three
                /// arguments.
                /// </summary>
                public override void Invoke(ILTypeInstance instance)
                {
                    throw new NotSupportedException();
                }
            }
        }
    }
}
