/*
 * Lets a script type run by the ILRuntime interpreter derive from PelroTo.EntitySkin and be passed
 * to compiled code as a real EntitySkin. The outer adaptor reports the CLR base type and the
 * wrapper type, and CreateCLRInstance builds one Adapter around each script object. Each override
 * except ToString asks its binding object whether the EntitySkin implementation should run. If
 * not, it forwards the arguments to the script method of the same name and hands back that
 * method's result. Play has its own binding class, Play_6Info, which pushes its seven arguments
 * onto the interpreter stack by hand.
 */
using System;
using System.Collections.Generic;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using UnityEngine;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntimeCrossScript
{
    public class EntitySkinAdapter : CrossBindingAdaptor
    {
        public override Type BaseCLRType
        {
            get
            {
                return typeof(PelroTo.EntitySkin);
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
        /// Receives the interpreter's domain and the script object. The returned Adapter keeps
        /// both, and compiled code sees it in place of the script object.
        /// </summary>
        public override object CreateCLRInstance(AppDomain appdomain, ILTypeInstance instance)
        {
            return new Adapter(appdomain, instance);
        }

        /// <summary>
        /// Stands in for one script object. Each adapter holds its own binding objects, one per
        /// overridable member, each named after the script method it looks up.
        /// </summary>
        public class Adapter : PelroTo.EntitySkin, CrossBindingAdaptorType
        {
            /// <summary>
            /// Set while ToString asks the script object for its text, so a nested ToString call
            /// returns the type name instead of recursing.
            /// </summary>
            bool isInvokingToString;
            /// <summary>
            /// The script object that every forwarded call targets. It stays null when the
            /// parameterless constructor is used.
            /// </summary>
            ILTypeInstance instance;
            AppDomain appdomain;

            /// <summary>
            /// Bindings are keyed by the script method name, and property getters are keyed by
            /// their accessor name, such as get_root. The type arguments list the parameter types
            /// and then the return type: Reflush takes an EquipInfo and returns bool, and Freeze
            /// takes a bool and returns bool.
            /// </summary>
            CrossBindingFunctionInfo<Transform> mget_root_0 = new CrossBindingFunctionInfo<Transform>("get_root");
            CrossBindingFunctionInfo<int> mGetMaxEquipCount_1 = new CrossBindingFunctionInfo<int>("GetMaxEquipCount");
            CrossBindingFunctionInfo<PelroTo.EntitySkin.EquipInfo, bool> mReflush_2 = new CrossBindingFunctionInfo<PelroTo.EntitySkin.EquipInfo, bool>("Reflush");
            CrossBindingFunctionInfo<bool> mOnInitialize_3 = new CrossBindingFunctionInfo<bool>("OnInitialize");
            CrossBindingFunctionInfo<bool> mOnDestroy_4 = new CrossBindingFunctionInfo<bool>("OnDestroy");
            CrossBindingFunctionInfo<PelroTo.ModelLODLevel> mGetModelLODLevel_5 = new CrossBindingFunctionInfo<PelroTo.ModelLODLevel>("GetModelLODLevel");
            /// <summary>
            /// Play is bound through the hand-written Play_6Info, which declares its seven
            /// parameters itself.
            /// </summary>
            Play_6Info mPlay_6 = new Play_6Info();
            /// <summary>
            /// Members without a return value use CrossBindingMethodInfo, whose type arguments list
            /// only parameters; for example, PreResetComponent takes a Transform.
            /// </summary>
            CrossBindingMethodInfo mSampleAnimation_7 = new CrossBindingMethodInfo("SampleAnimation");
            CrossBindingFunctionInfo<bool, bool> mFreeze_8 = new CrossBindingFunctionInfo<bool, bool>("Freeze");
            CrossBindingFunctionInfo<PelroTo.EntitySkin.EquipInfoData, Transform, bool> mDoModelSwitch_9 = new CrossBindingFunctionInfo<PelroTo.EntitySkin.EquipInfoData, Transform, bool>("DoModelSwitch");
            CrossBindingMethodInfo mSetupComponents_10 = new CrossBindingMethodInfo("SetupComponents");
            CrossBindingMethodInfo mPostResetComponent_11 = new CrossBindingMethodInfo("PostResetComponent");
            CrossBindingMethodInfo mRefleshEquipVisuals_12 = new CrossBindingMethodInfo("RefleshEquipVisuals");
            CrossBindingMethodInfo<Transform> mPreResetComponent_13 = new CrossBindingMethodInfo<Transform>("PreResetComponent");
            CrossBindingFunctionInfo<PelroTo.ModelInfoCache> mGetRootModelInfoCache_14 = new CrossBindingFunctionInfo<PelroTo.ModelInfoCache>("GetRootModelInfoCache");
            CrossBindingFunctionInfo<List<PelroTo.BaseMaterialsCache>> mGetMaterialsCache_15 = new CrossBindingFunctionInfo<List<PelroTo.BaseMaterialsCache>>("GetMaterialsCache");
            CrossBindingMethodInfo mOnInitializeMaterialFSM_16 = new CrossBindingMethodInfo("OnInitializeMaterialFSM");

            /// <summary>
            /// Leaves instance and appdomain null. Only the two-argument constructor connects the
            /// adapter to a script object.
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
            /// Every override below follows the same pattern. If the binding reports that the
            /// EntitySkin implementation should run, base is called; otherwise the script method
            /// runs on instance and its result is returned unchanged.
            /// </summary>
            public override int GetMaxEquipCount()
            {
                if (mGetMaxEquipCount_1.CheckShouldInvokeBase(instance))
                    return base.GetMaxEquipCount();
                return mGetMaxEquipCount_1.Invoke(instance);
            }

            protected override bool Reflush(PelroTo.EntitySkin.EquipInfo e)
            {
                if (mReflush_2.CheckShouldInvokeBase(instance))
                    return base.Reflush(e);
                return mReflush_2.Invoke(instance, e);
            }

            protected override bool OnInitialize()
            {
                if (mOnInitialize_3.CheckShouldInvokeBase(instance))
                    return base.OnInitialize();
                return mOnInitialize_3.Invoke(instance);
            }

            protected override bool OnDestroy()
            {
                if (mOnDestroy_4.CheckShouldInvokeBase(instance))
                    return base.OnDestroy();
                return mOnDestroy_4.Invoke(instance);
            }

            public override PelroTo.ModelLODLevel GetModelLODLevel()
            {
                if (mGetModelLODLevel_5.CheckShouldInvokeBase(instance))
                    return base.GetModelLODLevel();
                return mGetModelLODLevel_5.Invoke(instance);
            }

            /// <summary>
            /// Same base-or-script choice, but the script path goes through Play_6Info.Invoke,
            /// which returns false when no script method is found.
            /// </summary>
            public override bool Play(string anim, WrapMode wrapMode, float crossFadeTime, float speed, bool fixedSpeed, float normalizedTime, int tags)
            {
                if (mPlay_6.CheckShouldInvokeBase(instance))
                    return base.Play(anim, wrapMode, crossFadeTime, speed, fixedSpeed, normalizedTime, tags);
                return mPlay_6.Invoke(instance, anim, wrapMode, crossFadeTime, speed, fixedSpeed, normalizedTime, tags);
            }

            /// <summary>
            /// Void members use if/else, so each call runs exactly one of the base body or the
            /// script body.
            /// </summary>
            public override void SampleAnimation()
            {
                if (mSampleAnimation_7.CheckShouldInvokeBase(instance))
                    base.SampleAnimation();
                else
                    mSampleAnimation_7.Invoke(instance);
            }

            public override bool Freeze(bool enable)
            {
                if (mFreeze_8.CheckShouldInvokeBase(instance))
                    return base.Freeze(enable);
                return mFreeze_8.Invoke(instance, enable);
            }

            protected override bool DoModelSwitch(PelroTo.EntitySkin.EquipInfoData info, Transform newModel)
            {
                if (mDoModelSwitch_9.CheckShouldInvokeBase(instance))
                    return base.DoModelSwitch(info, newModel);
                return mDoModelSwitch_9.Invoke(instance, info, newModel);
            }

            protected override void SetupComponents()
            {
                if (mSetupComponents_10.CheckShouldInvokeBase(instance))
                    base.SetupComponents();
                else
                    mSetupComponents_10.Invoke(instance);
            }

            protected override void PostResetComponent()
            {
                if (mPostResetComponent_11.CheckShouldInvokeBase(instance))
                    base.PostResetComponent();
                else
                    mPostResetComponent_11.Invoke(instance);
            }

            protected override void RefleshEquipVisuals()
            {
                if (mRefleshEquipVisuals_12.CheckShouldInvokeBase(instance))
                    base.RefleshEquipVisuals();
                else
                    mRefleshEquipVisuals_12.Invoke(instance);
            }

            protected override void PreResetComponent(Transform newModel)
            {
                if (mPreResetComponent_13.CheckShouldInvokeBase(instance))
                    base.PreResetComponent(newModel);
                else
                    mPreResetComponent_13.Invoke(instance, newModel);
            }

            public override PelroTo.ModelInfoCache GetRootModelInfoCache()
            {
                if (mGetRootModelInfoCache_14.CheckShouldInvokeBase(instance))
                    return base.GetRootModelInfoCache();
                return mGetRootModelInfoCache_14.Invoke(instance);
            }

            public override List<PelroTo.BaseMaterialsCache> GetMaterialsCache()
            {
                if (mGetMaterialsCache_15.CheckShouldInvokeBase(instance))
                    return base.GetMaterialsCache();
                return mGetMaterialsCache_15.Invoke(instance);
            }

            protected override void OnInitializeMaterialFSM()
            {
                if (mOnInitializeMaterialFSM_16.CheckShouldInvokeBase(instance))
                    base.OnInitializeMaterialFSM();
                else
                    mOnInitializeMaterialFSM_16.Invoke(instance);
            }

            /// <summary>
            /// The property is overridden like a method: its getter is bound through get_root and
            /// falls back to base.root.
            /// </summary>
            public override Transform root
            {
                get
                {
                    if (mget_root_0.CheckShouldInvokeBase(instance))
                        return base.root;
                    return mget_root_0.Invoke(instance);
                }
            }

            /// <summary>
            /// Looks up which method the script type uses for Object.ToString. If that is a script
            /// method, or none is found, it asks the script object for its text; if it is a CLR
            /// method, it returns the type's full name.
            /// </summary>
            public override string ToString()
            {
                IMethod m = appdomain.ObjectType.GetMethod("ToString", 0, false);
                m = instance.Type.GetVirtualMethod(m);
                if (m == null || m is ILMethod)
                {
                    // If producing the script's text leads back here, the inner call finds the
                    // flag set and returns the full name, while the outer call still returns the
                    // script's text.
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

            /// <summary>
            /// Binding for Play(string, WrapMode, float, float, bool, float, int), which returns
            /// bool. ReturnType and Parameters describe that signature, and the typed Invoke
            /// replaces the parameterless one.
            /// </summary>
            class Play_6Info : CrossBindingMethodInfo
            {
                /// <summary>
                /// Shared by all instances. The order must match both the Play signature and the
                /// push order in Invoke.
                /// </summary>
                static Type[] pTypes = new Type[] { typeof(string), typeof(WrapMode), typeof(float), typeof(float), typeof(bool), typeof(float), typeof(int) };

                public Play_6Info()
                    : base("Play")
                {
                }

                protected override Type ReturnType { get { return typeof(bool); } }

                protected override Type[] Parameters { get { return pTypes; } }

                public bool Invoke(ILTypeInstance instance, string anim, WrapMode wrapMode, float crossFadeTime, float speed, bool fixedSpeed, float normalizedTime, int tags)
                {
                    // Resolves the script method for this instance. If there is no match, the call
                    // returns false without entering the interpreter.
                    EnsureMethod(instance);
                    if (method == null)
                        return false;

                    // invoking stays true for the whole script call and is cleared in finally, so
                    // a script exception does not leave it set.
                    invoking = true;
                    bool result = false;
                    try
                    {
                        using (var ctx = domain.BeginInvoke(method))
                        {
                            // The script object goes first as the receiver, then each argument in
                            // declaration order. The floats, bool and int use typed pushes; the
                            // string and the WrapMode enum go in as objects.
                            ctx.PushObject(instance, true);
                            ctx.PushObject(anim, true);
                            ctx.PushObject(wrapMode, true);
                            ctx.PushFloat(crossFadeTime);
                            ctx.PushFloat(speed);
                            ctx.PushBool(fixedSpeed);
                            ctx.PushFloat(normalizedTime);
                            ctx.PushInteger(tags);
                            ctx.Invoke();
                            result = ctx.ReadBool();
                        }
                    }
                    finally
                    {
                        invoking = false;
                    }
                    return result;
                }

                /// <summary>
                /// The parameterless form cannot supply Play's arguments, so callers must use the
                /// typed Invoke above.
                /// </summary>
                public override void Invoke(ILTypeInstance instance)
                {
                    throw new NotSupportedException();
                }
            }
        }
    }
}
