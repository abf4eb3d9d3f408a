/*
 * Lets an interpreted script type derive from the class Common.GameManager.IGameScene, so compiled
 * code holding an IGameScene can drive a scripted scene through the same calls. Every scene hook
 * and state operation is overridden to check its binding. It then either runs the IGameScene
 * implementation or forwards the same arguments to the script method. ToString reports the
 * script's text or the type name.
 */
using System;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntimeCrossScript
{
    public class IGameSceneAdapter : CrossBindingAdaptor
    {
        public override Type BaseCLRType
        {
            get
            {
                return typeof(Common.GameManager.IGameScene);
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

        public class Adapter : Common.GameManager.IGameScene, CrossBindingAdaptorType
        {
            bool isInvokingToString;
            ILTypeInstance instance;
            AppDomain appdomain;

            /// <summary>
            /// The bindings mirror the overrides below. OnProcessTransition returns bool, and
            /// OnUpdate takes the float delta time. PushState takes a uint, an object and a
            /// ReservedAction and returns bool, and DeleteState takes an IGameState.
            /// </summary>
            CrossBindingFunctionInfo<bool> mOnProcessTransition_0 = new CrossBindingFunctionInfo<bool>("OnProcessTransition");
            CrossBindingMethodInfo mOnEnterScene_1 = new CrossBindingMethodInfo("OnEnterScene");
            CrossBindingMethodInfo mOnExitScene_2 = new CrossBindingMethodInfo("OnExitScene");
            CrossBindingMethodInfo mOnBeginRender_3 = new CrossBindingMethodInfo("OnBeginRender");
            CrossBindingMethodInfo mOnEndRender_4 = new CrossBindingMethodInfo("OnEndRender");
            CrossBindingMethodInfo<float> mOnUpdate_5 = new CrossBindingMethodInfo<float>("OnUpdate");
            CrossBindingFunctionInfo<uint, object, Common.GameManager.ReservedAction, bool> mPushState_6 = new CrossBindingFunctionInfo<uint, object, Common.GameManager.ReservedAction, bool>("PushState");
            CrossBindingMethodInfo<Common.GameManager.IGameState> mDeleteState_7 = new CrossBindingMethodInfo<Common.GameManager.IGameState>("DeleteState");

            /// <summary>
            /// Chains to the IGameScene constructor with -1. On this path instance and appdomain
            /// stay null.
            /// </summary>
            public Adapter()
                : base(-1)
            {
            }

            /// <summary>
            /// Both constructors pass the same -1 to IGameScene, so the base part is built
            /// identically whichever one runs.
            /// </summary>
            public Adapter(AppDomain appdomain, ILTypeInstance instance)
                : base(-1)
            {
                this.appdomain = appdomain;
                this.instance = instance;
            }

            public ILTypeInstance ILInstance { get { return instance; } }

            /// <summary>
            /// If the script does not take over this member, the IGameScene version decides the
            /// result. Otherwise the script's bool is returned unchanged.
            /// </summary>
            public override bool OnProcessTransition()
            {
                if (mOnProcessTransition_0.CheckShouldInvokeBase(instance))
                    return base.OnProcessTransition();
                return mOnProcessTransition_0.Invoke(instance);
            }

            /// <summary>
            /// Void hooks use if/else, so each call runs exactly one of the base body or the script
            /// body, never both.
            /// </summary>
            public override void OnEnterScene()
            {
                if (mOnEnterScene_1.CheckShouldInvokeBase(instance))
                    base.OnEnterScene();
                else
                    mOnEnterScene_1.Invoke(instance);
            }

            public override void OnExitScene()
            {
                if (mOnExitScene_2.CheckShouldInvokeBase(instance))
                    base.OnExitScene();
                else
                    mOnExitScene_2.Invoke(instance);
            }

            public override void OnBeginRender()
            {
                if (mOnBeginRender_3.CheckShouldInvokeBase(instance))
                    base.OnBeginRender();
                else
                    mOnBeginRender_3.Invoke(instance);
            }

            public override void OnEndRender()
            {
                if (mOnEndRender_4.CheckShouldInvokeBase(instance))
                    base.OnEndRender();
                else
                    mOnEndRender_4.Invoke(instance);
            }

            /// <summary>
            /// deltaTime is passed unchanged to whichever implementation runs.
            /// </summary>
            public override void OnUpdate(float deltaTime)
            {
                if (mOnUpdate_5.CheckShouldInvokeBase(instance))
                    base.OnUpdate(deltaTime);
                else
                    mOnUpdate_5.Invoke(instance, deltaTime);
            }

            /// <summary>
            /// Protected, so it is reached from IGameScene's own code or from code deriving from
            /// it. All three arguments are forwarded unchanged, and arg may be any object.
            /// </summary>
            protected override bool PushState(uint SceneTypeID, object arg, Common.GameManager.ReservedAction InReserved)
            {
                if (mPushState_6.CheckShouldInvokeBase(instance))
                    return base.PushState(SceneTypeID, arg, InReserved);
                return mPushState_6.Invoke(instance, SceneTypeID, arg, InReserved);
            }

            /// <summary>
            /// The state to delete goes to the base or script method exactly as given.
            /// </summary>
            public override void DeleteState(Common.GameManager.IGameState state)
            {
                if (mDeleteState_7.CheckShouldInvokeBase(instance))
                    base.DeleteState(state);
                else
                    mDeleteState_7.Invoke(instance, state);
            }

            /// <summary>
            /// Reports the script's own text only when its ToString is a script method or none is
            /// found. On re-entry, or when a CLR override is found, it returns the full type name.
            /// </summary>
            public override string ToString()
            {
                IMethod m = appdomain.ObjectType.GetMethod("ToString", 0, false);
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
                    return instance.Type.FullName;
                }
                return instance.Type.FullName;
            }
        }
    }
}
