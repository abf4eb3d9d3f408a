/*
 * Lets interpreted script classes derive from the native BaseScene. Adapter overrides its public
 * Update and SetCameraTarget as well as the protected scene hooks: message handling, creation,
 * re-creation, destruction and scene data loading. This lets a script subclass replace any of
 * these methods. For each call, the matching binding field checks whether the script type defines
 * that method; if not, the BaseScene implementation runs, and if so, the script's version runs
 * alone. CreateCLRInstance ties each script object to its own Adapter, and the Adapter's bindings
 * are created together with it.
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
    /// Registers PelroTo.BaseScene as a class that interpreted scripts may subclass; each script
    /// scene runs inside an Adapter.
    /// </summary>
    public class BaseSceneAdapter : CrossBindingAdaptor
    {
        public override Type BaseCLRType
        {
            get
            {
                return typeof(PelroTo.BaseScene);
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

        public class Adapter : PelroTo.BaseScene, CrossBindingAdaptorType
        {
            /// <summary>
            /// Set only while instance.ToString() is running, so a recursive ToString returns the
            /// type name.
            /// </summary>
            bool isInvokingToString;
            /// <summary>
            /// The wrapped script scene that every binding call is made on.
            /// </summary>
            ILTypeInstance instance;
            ILRuntime.Runtime.Enviorment.AppDomain appdomain;
            
            /// <summary>
            /// Update returns nothing here, so it uses a method binding typed by its single float
            /// argument. A script override receives the same deltaTime value.
            /// </summary>
            CrossBindingMethodInfo<System.Single> mUpdate_0 = new CrossBindingMethodInfo<System.Single>("Update");
            public override void Update(System.Single deltaTime)
            {
                if (mUpdate_0.CheckShouldInvokeBase(this.instance))
                    base.Update(deltaTime);
                else
                    mUpdate_0.Invoke(this.instance, deltaTime);
            }

            CrossBindingFunctionInfo<PelroTo.Message, System.Boolean> mOnSceneMessage_1 = new CrossBindingFunctionInfo<PelroTo.Message, System.Boolean>("OnSceneMessage");
            /// <summary>
            /// A protected hook. A script subclass can override it even though native callers reach
            /// it only through BaseScene, and the script's bool is returned to BaseScene.
            /// </summary>
            protected override System.Boolean OnSceneMessage(PelroTo.Message msg)
            {
                if (mOnSceneMessage_1.CheckShouldInvokeBase(this.instance))
                    return base.OnSceneMessage(msg);
                else
                    return mOnSceneMessage_1.Invoke(this.instance, msg);
            }

            CrossBindingFunctionInfo<System.Boolean> mOnCreate_2 = new CrossBindingFunctionInfo<System.Boolean>("OnCreate");
            /// <summary>
            /// If the script defines OnCreate, its result replaces the base result entirely.
            /// BaseScene's own OnCreate is not run by the adapter.
            /// </summary>
            protected override System.Boolean OnCreate()
            {
                if (mOnCreate_2.CheckShouldInvokeBase(this.instance))
                    return base.OnCreate();
                else
                    return mOnCreate_2.Invoke(this.instance);
            }

            CrossBindingFunctionInfo<System.Boolean> mOnReCreate_3 = new CrossBindingFunctionInfo<System.Boolean>("OnReCreate");
            protected override System.Boolean OnReCreate()
            {
                if (mOnReCreate_3.CheckShouldInvokeBase(this.instance))
                    return base.OnReCreate();
                else
                    return mOnReCreate_3.Invoke(this.instance);
            }

            CrossBindingMethodInfo mOnDestroy_4 = new CrossBindingMethodInfo("OnDestroy");
            /// <summary>
            /// This destruction hook takes no arguments and returns nothing, so it uses the plain
            /// CrossBindingMethodInfo.
            /// </summary>
            protected override void OnDestroy()
            {
                if (mOnDestroy_4.CheckShouldInvokeBase(this.instance))
                    base.OnDestroy();
                else
                    mOnDestroy_4.Invoke(this.instance);
            }

            CrossBindingMethodInfo<System.Int32> mLoadSceneDataCache_5 = new CrossBindingMethodInfo<System.Int32>("LoadSceneDataCache");
            /// <summary>
            /// The int scene id is passed through to the script unchanged.
            /// </summary>
            protected override void LoadSceneDataCache(System.Int32 id)
            {
                if (mLoadSceneDataCache_5.CheckShouldInvokeBase(this.instance))
                    base.LoadSceneDataCache(id);
                else
                    mLoadSceneDataCache_5.Invoke(this.instance, id);
            }

            /// <summary>
            /// Function binding with three argument types (Transform, float, float) followed by the
            /// bool return type, in the same order as SetCameraTarget's parameters.
            /// </summary>
            CrossBindingFunctionInfo<UnityEngine.Transform, System.Single, System.Single, System.Boolean> mSetCameraTarget_6 = new CrossBindingFunctionInfo<UnityEngine.Transform, System.Single, System.Single, System.Boolean>("SetCameraTarget");
            public override System.Boolean SetCameraTarget(UnityEngine.Transform target, System.Single cameraOffY, System.Single smoothTime)
            {
                if (mSetCameraTarget_6.CheckShouldInvokeBase(this.instance))
                    return base.SetCameraTarget(target, cameraOffY, smoothTime);
                else
                    return mSetCameraTarget_6.Invoke(this.instance, target, cameraOffY, smoothTime);
            }

            /// <summary>
            /// Uses the script's ToString only when the script type overrides it in script or
            /// nothing resolves. A native override yields the script type's full name.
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
                    else
                        return instance.Type.FullName;
                }
                else
                    return instance.Type.FullName;
            }

            public ILTypeInstance ILInstance { get { return instance; } }

            /// <summary>
            /// Leaves instance and appdomain unset; the two-argument constructor is the one
            /// CreateCLRInstance uses.
            /// </summary>
            public Adapter()
            {

            }

            public Adapter(AppDomain appdomain, ILTypeInstance instance)
            {
                this.appdomain = appdomain;
                this.instance = instance;
            }

        }
    }
}
