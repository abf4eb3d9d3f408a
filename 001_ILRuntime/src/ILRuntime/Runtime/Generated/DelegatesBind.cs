/*
 * Registers with one ILRuntime AppDomain the delegate signatures that interpreted script code
 * passes to compiled game code, so the interpreter can build real CLR delegates around script
 * methods. A plain registration names either an Action signature through RegisterMethodDelegate,
 * with a void return, or a Func signature through RegisterFunctionDelegate, with the return type
 * last. A RegisterDelegateConvertor call then tells the DelegateManager how to turn such an Action
 * or Func into a named delegate type, by wrapping it in a lambda that forwards each argument in
 * order. The cast inside each convertor names a signature registered elsewhere in the same method.
 * Initialize has to run on a domain before script code creates any of these delegates there.
 */
using System;
using Network;
using System.Collections.Generic;
using SolriTra;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    /// <summary>
    /// Holds no state of its own; its one static method writes everything into the DelegateManager
    /// of the AppDomain it is given, so each domain that needs these registrations has to be passed
    /// in separately.
    /// </summary>
    public class DelegatesBind
    {
        /// <summary>
        /// Makes one independent call per signature or convertor and returns nothing; a null
        /// appdomain fails on the first statement. Several convertors cast to a signature that is
        /// registered further down rather than next to them, so keep each pair in sync when
        /// editing, not by position. If the two sides of a pair drift apart, the cast inside the
        /// convertor's lambda throws InvalidCastException each time the converted delegate is
        /// invoked, not when it is converted.
        /// </summary>
        public static void Initialize(ILRuntime.Runtime.Enviorment.AppDomain appdomain)
        {
            // Describes Func<ModelInfoCache, bool>: one ModelInfoCache argument and a bool result,
            // because RegisterFunctionDelegate always treats its last type argument as the return
            // type.
            appdomain.DelegateManager.RegisterFunctionDelegate<PelroTo.ModelInfoCache, bool>();
            // Func<BinaryReader, ILTypeInstance>; ILTypeInstance is how ILRuntime represents an
            // object of a script-defined class on the CLR side, so this takes a BinaryReader and
            // returns a script object.
            appdomain.DelegateManager.RegisterFunctionDelegate<System.IO.BinaryReader, ILRuntime.Runtime.Intepreter.ILTypeInstance>();
            // Action<SocketClient.Status>, the exact type the NetStatusChanged convertor right
            // after it casts to.
            appdomain.DelegateManager.RegisterMethodDelegate<Network.SocketClient.Status>();

            // The convertor receives act as the Action<Status> the interpreter built and returns a
            // NetStatusChanged whose body forwards status to it; the cast is done on every
            // invocation, not once at conversion.
            appdomain.DelegateManager.RegisterDelegateConvertor<Network.SocketClient.NetStatusChanged>((act) =>
            {
                return new Network.SocketClient.NetStatusChanged((status) =>
                {
                    ((System.Action<Network.SocketClient.Status>)act)(status);
                });
            });

            // Func<string, bool, string>: two arguments, a string then a bool, returning a string.
            appdomain.DelegateManager.RegisterFunctionDelegate<string, bool, string>();
            // Action<int, Vector2>, shared by the FingerDownEventHandler and
            // FingerMoveEventHandler convertors; one registration serves every convertor of the
            // same shape.
            appdomain.DelegateManager.RegisterMethodDelegate<int, UnityEngine.Vector2>();
            // Five arguments plus a result go through the _SystemEX variant, and the ModelLoader
            // convertor below casts to SystemEX.Func rather than System.Func, so both sides of
            // this pair use the SystemEX family.
            appdomain.DelegateManager.RegisterFunctionDelegate_SystemEX<string, bool, PelroTo.ModelLODLevel, System.Action<PelroTo.ResHolder>, int, PelroTo.ResHolder>();

            // ModelLoader returns a value, so the wrapper hands back the ResHolder the script
            // function returns, unchanged; names such as enablePlacehoder and userLod only label
            // positions, and all five arguments keep their order.
            appdomain.DelegateManager.RegisterDelegateConvertor<PelroTo.EntitySkin.ModelLoader>((act) =>
            {
                return new PelroTo.EntitySkin.ModelLoader((path, enablePlacehoder, userLod, asyncCallback, assetUsageScopeMask) =>
                {
                    return ((SystemEX.Func<string, bool, PelroTo.ModelLODLevel, System.Action<PelroTo.ResHolder>, int, PelroTo.ResHolder>)act)(path, enablePlacehoder, userLod, asyncCallback, assetUsageScopeMask);
                });
            });

            // Action<ResHolder> is the type of ModelLoader's fourth parameter, so this lets a
            // script method also be passed as that asyncCallback.
            appdomain.DelegateManager.RegisterMethodDelegate<PelroTo.ResHolder>();
            // Func<LoadingTask.State, LoadingTask.State>: takes one State and returns a State.
            appdomain.DelegateManager.RegisterFunctionDelegate<Common.LoadingTask.State, Common.LoadingTask.State>();
            // Func<string, bool, ModelLODLevel, string>, the type the GetLoadModelRealPath
            // convertor next casts to; it has ModelLoader's first three arguments but returns a
            // string.
            appdomain.DelegateManager.RegisterFunctionDelegate<string, bool, PelroTo.ModelLODLevel, string>();

            // Returns the script's string as is, including null if the script returns null.
            appdomain.DelegateManager.RegisterDelegateConvertor<PelroTo.EntitySkin.GetLoadModelRealPath>((act) =>
            {
                return new PelroTo.EntitySkin.GetLoadModelRealPath((path, enablePlacehoder, userLod) =>
                {
                    return ((System.Func<string, bool, PelroTo.ModelLODLevel, string>)act)(path, enablePlacehoder, userLod);
                });
            });

            // Func<bool, string, Action<Material>, object>: the third argument is itself a
            // delegate, and the result is typed object, so any CLR value or script object can come
            // back.
            appdomain.DelegateManager.RegisterFunctionDelegate<bool, string, System.Action<UnityEngine.Material>, object>();
            appdomain.DelegateManager.RegisterFunctionDelegate<BaseMonoBehaviourBinder, UnityEngine.MonoBehaviour>();
            appdomain.DelegateManager.RegisterFunctionDelegate<int, string, string, UIAtlas>();
            // Func<string, string>, cast to by the GetFallbackResourcePathHook convertor below.
            appdomain.DelegateManager.RegisterFunctionDelegate<string, string>();
            // nint is C#'s native-sized integer, so the first argument of this Action<nint, long,
            // string> is 4 or 8 bytes wide depending on the process.
            appdomain.DelegateManager.RegisterMethodDelegate<nint, long, string>();

            // Maps one path string to another; the wrapper returns whatever string the script
            // returns.
            appdomain.DelegateManager.RegisterDelegateConvertor<SolriTra.AssetLoader.GetFallbackResourcePathHook>((act) =>
            {
                return new SolriTra.AssetLoader.GetFallbackResourcePathHook((path) =>
                {
                    return ((System.Func<string, string>)act)(path);
                });
            });

            // FingerDownEventHandler and the FingerMoveEventHandler further down both wrap the
            // Action<int, Vector2> registered above, with fingerIndex first and fingerPos second.
            appdomain.DelegateManager.RegisterDelegateConvertor<FingerGestures.FingerDownEventHandler>((act) =>
            {
                return new FingerGestures.FingerDownEventHandler((fingerIndex, fingerPos) =>
                {
                    ((System.Action<int, UnityEngine.Vector2>)act)(fingerIndex, fingerPos);
                });
            });

            appdomain.DelegateManager.RegisterFunctionDelegate<UniLuax.LuaTinker.Table, object>();
            appdomain.DelegateManager.RegisterMethodDelegate<UniLua.ILuaState, object, string>();
            appdomain.DelegateManager.RegisterMethodDelegate<UniLua.ILuaState, int>();
            appdomain.DelegateManager.RegisterMethodDelegate<SpawnPool, string>();
            appdomain.DelegateManager.RegisterMethodDelegate<uint, SolriTra.AssetObject>();
            appdomain.DelegateManager.RegisterMethodDelegate<string, System.Action, bool>();

            // Its Action<GameObject> is registered further down in this method, not before this
            // convertor.
            appdomain.DelegateManager.RegisterDelegateConvertor<UIEventListener.VoidDelegate>((act) =>
            {
                return new UIEventListener.VoidDelegate((go) =>
                {
                    ((System.Action<UnityEngine.GameObject>)act)(go);
                });
            });

            // Starts a run of Func signatures; for example Func<nint, string, string, int, int>
            // takes four arguments (nint, string, string, int) and returns int, four being the
            // most any plain RegisterFunctionDelegate call in this method takes, since the
            // five-argument shapes use the _SystemEX variant.
            appdomain.DelegateManager.RegisterFunctionDelegate<string, nint>();
            appdomain.DelegateManager.RegisterFunctionDelegate<nint, int>();
            appdomain.DelegateManager.RegisterFunctionDelegate<nint, string, int>();
            appdomain.DelegateManager.RegisterFunctionDelegate<nint, string, string, int, int>();
            appdomain.DelegateManager.RegisterFunctionDelegate<string, long>();
            // Func<string> takes no arguments: a lone type argument to RegisterFunctionDelegate is
            // the return type, unlike RegisterMethodDelegate<string>, which is Action<string>
            // taking one string.
            appdomain.DelegateManager.RegisterFunctionDelegate<string>();
            appdomain.DelegateManager.RegisterFunctionDelegate<string, bool>();
            appdomain.DelegateManager.RegisterFunctionDelegate<string, string, bool>();
            appdomain.DelegateManager.RegisterFunctionDelegate<string, int>();
            // Func<string, byte[], int, int>: three arguments, returning int.
            appdomain.DelegateManager.RegisterFunctionDelegate<string, byte[], int, int>();
            // Func<XPL, XPL.Status>, the shape the XPLFunction convertor right after it casts to.
            appdomain.DelegateManager.RegisterFunctionDelegate<Common.XPL, Common.XPL.Status>();

            // Passes ctx through and returns the script's XPL.Status unchanged.
            appdomain.DelegateManager.RegisterDelegateConvertor<Common.XPL.XPLFunction>((act) =>
            {
                return new Common.XPL.XPLFunction((ctx) =>
                {
                    return ((System.Func<Common.XPL, Common.XPL.Status>)act)(ctx);
                });
            });

            appdomain.DelegateManager.RegisterMethodDelegate<Common.DataTable.Value>();
            // Action<IAsyncResult>, consumed by the AsyncCallback convertor next.
            appdomain.DelegateManager.RegisterMethodDelegate<System.IAsyncResult>();

            // AsyncCallback is the completion callback of the Begin/End asynchronous pattern, so
            // the wrapped script method is called with the IAsyncResult on whichever thread
            // completes the operation.
            appdomain.DelegateManager.RegisterDelegateConvertor<System.AsyncCallback>((act) =>
            {
                return new System.AsyncCallback((ar) =>
                {
                    ((System.Action<System.IAsyncResult>)act)(ar);
                });
            });

            // Action<GameObject, Vector2>, used by the VectorDelegate convertor next.
            appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.GameObject, UnityEngine.Vector2>();

            // go is forwarded first and delta second.
            appdomain.DelegateManager.RegisterDelegateConvertor<UIEventListener.VectorDelegate>((act) =>
            {
                return new UIEventListener.VectorDelegate((go, delta) =>
                {
                    ((System.Action<UnityEngine.GameObject, UnityEngine.Vector2>)act)(go, delta);
                });
            });

            // Casts to plain System.Action, for which no parameterless registration appears in
            // this method; the same no-argument cast is reused by the OnDragNotification,
            // OnDragFinished, ThreadStart, TweenCallback, OnReposition and LowMemoryCallback
            // convertors.
            appdomain.DelegateManager.RegisterDelegateConvertor<EventDelegate.Callback>((act) =>
            {
                return new EventDelegate.Callback(() =>
{
                    ((System.Action)act)();
                });
            });

            // Func<Vector2, Vector2, Vector3, Vector3>: three arguments, the last of them a
            // Vector3, returning a Vector3.
            appdomain.DelegateManager.RegisterFunctionDelegate<UnityEngine.Vector2, UnityEngine.Vector2, UnityEngine.Vector3, UnityEngine.Vector3>();

            // Func<Vector3> takes nothing and returns a Vector3, while Func<Vector3, Vector3> on
            // the next line takes one Vector3.
            appdomain.DelegateManager.RegisterFunctionDelegate<UnityEngine.Vector3>();
            appdomain.DelegateManager.RegisterFunctionDelegate<UnityEngine.Vector3, UnityEngine.Vector3>();
            // Func<ILTypeInstance>: no arguments, returns a script object.
            appdomain.DelegateManager.RegisterFunctionDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance>();
            appdomain.DelegateManager.RegisterMethodDelegate<PelroTo.Message, ulong, PelroTo.Entity>();
            // Action taking an ILRuntime cross-binding adapter instance; such adapter types appear
            // in these signatures where a script object is passed as its CLR base type rather than
            // as ILTypeInstance.
            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntimeCrossScript.IGameStateAdapter.Adapter>();
            // Action<VFXQualityLevel, VFXQualityLevel>, cast to by the
            // NotifyVFXQualityLevelChanged convertor further down.
            appdomain.DelegateManager.RegisterMethodDelegate<PelroTo.VFXQualityLevel, PelroTo.VFXQualityLevel>();

            // Same Action<int, Vector2> shape as FingerDownEventHandler.
            appdomain.DelegateManager.RegisterDelegateConvertor<FingerGestures.FingerMoveEventHandler>((act) =>
            {
                return new FingerGestures.FingerMoveEventHandler((fingerIndex, fingerPos) =>
                {
                    ((System.Action<int, UnityEngine.Vector2>)act)(fingerIndex, fingerPos);
                });
            });

            // The Action<int, Vector2, float> this casts to is registered after the VFX convertor
            // below, not before this one; timeHeldDown arrives as the float.
            appdomain.DelegateManager.RegisterDelegateConvertor<FingerGestures.FingerUpEventHandler>((act) =>
            {
                return new FingerGestures.FingerUpEventHandler((fingerIndex, fingerPos, timeHeldDown) =>
{
                    ((System.Action<int, UnityEngine.Vector2, float>)act)(fingerIndex, fingerPos, timeHeldDown);
                });
            });

            // oldVal stays first and newVal second, so a script handler gets the previous level
            // before the new one.
            appdomain.DelegateManager.RegisterDelegateConvertor<PelroTo.VFXManager.NotifyVFXQualityLevelChanged>((act) =>
            {
                return new PelroTo.VFXManager.NotifyVFXQualityLevelChanged((oldVal, newVal) =>
                {
                    ((System.Action<PelroTo.VFXQualityLevel, PelroTo.VFXQualityLevel>)act)(oldVal, newVal);
                });
            });

            // Action<int, Vector2, float>, needed by the FingerUpEventHandler convertor above.
            appdomain.DelegateManager.RegisterMethodDelegate<int, UnityEngine.Vector2, float>();

            // Carries only a position; its Action<Vector2> is registered further down in this
            // method.
            appdomain.DelegateManager.RegisterDelegateConvertor<FingerGestures.LongPressEventHandler>((act) =>
            {
                return new FingerGestures.LongPressEventHandler((fingerPos) =>
                {
                    ((System.Action<UnityEngine.Vector2>)act)(fingerPos);
                });
            });

            appdomain.DelegateManager.RegisterMethodDelegate<SceneElement.NpcStub>();
            // Five arguments again call for the _SystemEX variant; the FingerSwipeEventHandler
            // convertor next casts to SystemEX.Action with the same five types in the same order.
            appdomain.DelegateManager.RegisterMethodDelegate_SystemEX<int, UnityEngine.Vector2, UnityEngine.Vector2, FingerGestures.SwipeDirection, float>();

            // SwipeDirection is the fourth argument and the float velocity the fifth.
            appdomain.DelegateManager.RegisterDelegateConvertor<FingerGestures.FingerSwipeEventHandler>((act) =>
            {
                return new FingerGestures.FingerSwipeEventHandler((fingerIndex, startPos, endPos, direction, velocity) =>
                {
                    ((SystemEX.Action<int, UnityEngine.Vector2, UnityEngine.Vector2, FingerGestures.SwipeDirection, float>)act)(fingerIndex, startPos, endPos, direction, velocity);
                });
            });

            // Action<Vector2, Vector2>, shared by the PinchEventHandler and
            // RotationBeginEventHandler convertors.
            appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.Vector2, UnityEngine.Vector2>();

            // The two finger positions keep their order.
            appdomain.DelegateManager.RegisterDelegateConvertor<FingerGestures.PinchEventHandler>((act) =>
            {
                return new FingerGestures.PinchEventHandler((fingerPos1, fingerPos2) =>
                {
                    ((System.Action<UnityEngine.Vector2, UnityEngine.Vector2>)act)(fingerPos1, fingerPos2);
                });
            });

            // Action<Vector2, Vector2, float>, shared by the PinchMove, RotationMove and
            // RotationEnd convertors, whose float parameter is named differently in each but has
            // the same type and position.
            appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.Vector2, UnityEngine.Vector2, float>();

            appdomain.DelegateManager.RegisterDelegateConvertor<FingerGestures.PinchMoveEventHandler>((act) =>
            {
                // @single and single name the same parameter, the @ prefix only marking a verbatim
                // identifier, so the third argument is forwarded unchanged.
                return new FingerGestures.PinchMoveEventHandler((fingerPos1, fingerPos2, @single) =>
                {
                    ((System.Action<UnityEngine.Vector2, UnityEngine.Vector2, float>)act)(fingerPos1, fingerPos2, single);
                });
            });

            // Reuses the Action<Vector2, Vector2> shape of PinchEventHandler.
            appdomain.DelegateManager.RegisterDelegateConvertor<FingerGestures.RotationBeginEventHandler>((act) =>
            {
                return new FingerGestures.RotationBeginEventHandler((fingerPos1, fingerPos2) =>
                {
                    ((System.Action<UnityEngine.Vector2, UnityEngine.Vector2>)act)(fingerPos1, fingerPos2);
                });
            });

            // rotationAngleDelta goes to the float argument.
            appdomain.DelegateManager.RegisterDelegateConvertor<FingerGestures.RotationMoveEventHandler>((act) =>
            {
                return new FingerGestures.RotationMoveEventHandler((fingerPos1, fingerPos2, rotationAngleDelta) =>
                {
                    ((System.Action<UnityEngine.Vector2, UnityEngine.Vector2, float>)act)(fingerPos1, fingerPos2, rotationAngleDelta);
                });
            });

            // totalRotationAngle goes to the float argument of the same Action shape.
            appdomain.DelegateManager.RegisterDelegateConvertor<FingerGestures.RotationEndEventHandler>((act) =>
            {
                return new FingerGestures.RotationEndEventHandler((fingerPos1, fingerPos2, totalRotationAngle) =>
                {
                    ((System.Action<UnityEngine.Vector2, UnityEngine.Vector2, float>)act)(fingerPos1, fingerPos2, totalRotationAngle);
                });
            });

            // Wraps a script Action<object>, registered further down; the script method then runs
            // on the thread that Thread.Start launches, receiving the object passed to Start.
            appdomain.DelegateManager.RegisterDelegateConvertor<System.Threading.ParameterizedThreadStart>((act) =>
            {
                return new System.Threading.ParameterizedThreadStart((obj) =>
                {
                    ((System.Action<object>)act)(obj);
                });
            });

            // No-argument wrapper over plain Action.
            appdomain.DelegateManager.RegisterDelegateConvertor<UIScrollView.OnDragNotification>((act) =>
            {
                return new UIScrollView.OnDragNotification(() =>
                {
                    ((System.Action)act)();
                });
            });

            // Action<GameObject, bool>, for the BoolDelegate convertor next.
            appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.GameObject, bool>();

            // state is forwarded as the bool.
            appdomain.DelegateManager.RegisterDelegateConvertor<UIEventListener.BoolDelegate>((act) =>
            {
                return new UIEventListener.BoolDelegate((go, state) =>
                {
                    ((System.Action<UnityEngine.GameObject, bool>)act)(go, state);
                });
            });

            // Action with three arguments: the STuple, a ulong and an Entity; a constructed
            // generic such as List<ulong> inside the STuple still counts as part of a single
            // argument.
            appdomain.DelegateManager.RegisterMethodDelegate<System.STuple<ILRuntime.Runtime.Intepreter.ILTypeInstance, System.Collections.Generic.List<ulong>, UnityEngine.Vector2>, ulong, PelroTo.Entity>();
            // Func<Entity, Entity, int>, the comparer shape the Comparison<Entity> convertor next
            // casts to.
            appdomain.DelegateManager.RegisterFunctionDelegate<PelroTo.Entity, PelroTo.Entity, int>();

            // Comparison<T> is the form List<T>.Sort and Array.Sort accept, so a script can order
            // Entity values; the script returns negative, zero or positive, so -1 puts x before y.
            appdomain.DelegateManager.RegisterDelegateConvertor<System.Comparison<PelroTo.Entity>>((act) =>
            {
                return new System.Comparison<PelroTo.Entity>((x, y) =>
                {
                    return ((System.Func<PelroTo.Entity, PelroTo.Entity, int>)act)(x, y);
                });
            });

            appdomain.DelegateManager.RegisterMethodDelegate<PelroTo.ActionCmdInstance>();
            appdomain.DelegateManager.RegisterMethodDelegate<PelroTo.ActionCmd>();
            appdomain.DelegateManager.RegisterFunctionDelegate<int, int, bool, bool>();
            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, ulong, int>();
            // Func<int, int, int>, cast to by the Comparison<int> convertor next.
            appdomain.DelegateManager.RegisterFunctionDelegate<int, int, int>();

            appdomain.DelegateManager.RegisterDelegateConvertor<System.Comparison<int>>((act) =>
            {
                return new System.Comparison<int>((x, y) =>
                {
                    return ((System.Func<int, int, int>)act)(x, y);
                });
            });

            // Another five-argument Func, so the _SystemEX variant; no convertor in this method
            // casts to it.
            appdomain.DelegateManager.RegisterFunctionDelegate_SystemEX<string, System.Action<UnityEngine.Transform>, PelroTo.ModelLODLevel, SolriTra.AssetLoadOption, UserAssetUsageScopeMask, PelroTo.ResHolder>();
            appdomain.DelegateManager.RegisterFunctionDelegate<int, string>();
            appdomain.DelegateManager.RegisterFunctionDelegate<int, int, string>();
            appdomain.DelegateManager.RegisterFunctionDelegate<int, int, int, string>();
            // Four arguments (string, PostLoadModelInit, ModelLODLevel, UserAssetUsageScopeMask)
            // returning ResHolder, so unlike the five-argument shape above it fits the plain call.
            appdomain.DelegateManager.RegisterFunctionDelegate<string, PelroTo.PrefabLoader.PostLoadModelInit, PelroTo.ModelLODLevel, UserAssetUsageScopeMask, PelroTo.ResHolder>();
            appdomain.DelegateManager.RegisterFunctionDelegate<int, int>();
            appdomain.DelegateManager.RegisterFunctionDelegate<PelnoTra.RoleSkin.MountVisualInfo, int, PelnoTra.RoleSkin.MountVisualInfo>();
            appdomain.DelegateManager.RegisterFunctionDelegate<ulong>();
            appdomain.DelegateManager.RegisterFunctionDelegate<int, bool>();
            appdomain.DelegateManager.RegisterFunctionDelegate<PelnoTra.RoleSkin.EquipType, int, int>();
            appdomain.DelegateManager.RegisterFunctionDelegate<int, Race>();
            appdomain.DelegateManager.RegisterFunctionDelegate<PelroTo.EntitySkin.EquipInfoData, string>();
            // Func<ILTypeInstance, ILTypeInstance, bool>: two script objects in, a bool out.
            appdomain.DelegateManager.RegisterFunctionDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, ILRuntime.Runtime.Intepreter.ILTypeInstance, bool>();
            appdomain.DelegateManager.RegisterMethodDelegate<PelroTo.EntitySkin.EquipInfoData>();
            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntimeCrossScript.EntityAdapter.Adapter>();
            appdomain.DelegateManager.RegisterFunctionDelegate<UIRoot>();
            appdomain.DelegateManager.RegisterFunctionDelegate<PelroTo.ActionCmdId, bool>();
            appdomain.DelegateManager.RegisterFunctionDelegate<object, bool>();
            // Func over an STuple, a ulong and an Entity, returning bool.
            appdomain.DelegateManager.RegisterFunctionDelegate<System.STuple<int, ILRuntimeCrossScript.EntityAdapter.Adapter>, ulong, PelroTo.Entity, bool>();
            // The KeyValuePair<int, ActionCmdControllerAdapter.Adapter> is a single second
            // argument; the result is bool.
            appdomain.DelegateManager.RegisterFunctionDelegate<ILRuntimeCrossScript.EntityAdapter.Adapter, System.Collections.Generic.KeyValuePair<int, ILRuntimeCrossScript.ActionCmdControllerAdapter.Adapter>, bool>();
            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntimeCrossScript.BaseSceneAdapter.Adapter>();
            appdomain.DelegateManager.RegisterFunctionDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, ILRuntime.Runtime.Intepreter.ILTypeInstance, int, bool>();
            // Action over a GameObject, two Transforms and a script object: four arguments, the
            // most any plain RegisterMethodDelegate call in this method takes.
            appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.GameObject, UnityEngine.Transform, UnityEngine.Transform, ILRuntime.Runtime.Intepreter.ILTypeInstance>();
            appdomain.DelegateManager.RegisterMethodDelegate<bool, ulong, PelroTo.Entity>();
            appdomain.DelegateManager.RegisterMethodDelegate<VFXffect>();
            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntimeCrossScript.MonoBehaviourAdapter.Adapter, ILRuntimeCrossScript.EntityAdapter.Adapter, ILRuntimeCrossScript.EntityAdapter.Adapter, CalraBex.Vector4i>();
            appdomain.DelegateManager.RegisterFunctionDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, ILRuntime.Runtime.Intepreter.ILTypeInstance, ILRuntimeCrossScript.EntityAdapter.Adapter, ILRuntimeCrossScript.EntityAdapter.Adapter, bool>();

            // Same GameObject shape as UIEventListener.VoidDelegate, so it casts to the same
            // Action<GameObject>.
            appdomain.DelegateManager.RegisterDelegateConvertor<UIEventListenerEx.VoidDelegate>((act) =>
            {
                return new UIEventListenerEx.VoidDelegate((go) =>
                {
                    ((System.Action<UnityEngine.GameObject>)act)(go);
                });
            });

            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntimeCrossScript.MonoBehaviourAdapter.Adapter>();
            appdomain.DelegateManager.RegisterFunctionDelegate<int>();
            appdomain.DelegateManager.RegisterMethodDelegate<uint, ILRuntimeCrossScript.EntityAdapter.Adapter>();
            // Action<List<ILTypeInstance>, int, ILTypeInstance>: a list, an int and a script
            // object.
            appdomain.DelegateManager.RegisterMethodDelegate<System.Collections.Generic.List<ILRuntime.Runtime.Intepreter.ILTypeInstance>, int, ILRuntime.Runtime.Intepreter.ILTypeInstance>();
            appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.Playables.PlayableDirector>();
            appdomain.DelegateManager.RegisterFunctionDelegate<System.Collections.Generic.KeyValuePair<string, ILRuntime.Runtime.Intepreter.ILTypeInstance>, System.Collections.Generic.KeyValuePair<string, ILRuntime.Runtime.Intepreter.ILTypeInstance>, int>();

            // Lets a script comparer sort a List of KeyValuePair<string, ILTypeInstance>, using
            // the Func registered just before it.
            appdomain.DelegateManager.RegisterDelegateConvertor<System.Comparison<System.Collections.Generic.KeyValuePair<string, ILRuntime.Runtime.Intepreter.ILTypeInstance>>>((act) =>
            {
                return new System.Comparison<System.Collections.Generic.KeyValuePair<string, ILRuntime.Runtime.Intepreter.ILTypeInstance>>((x, y) =>
{
                    return ((System.Func<System.Collections.Generic.KeyValuePair<string, ILRuntime.Runtime.Intepreter.ILTypeInstance>, System.Collections.Generic.KeyValuePair<string, ILRuntime.Runtime.Intepreter.ILTypeInstance>, int>)act)(x, y);
                });
            });

            appdomain.DelegateManager.RegisterMethodDelegate<SpringPanel>();
            appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.Vector3, UnityEngine.GameObject, UnityEngine.Transform>();
            appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.GameObject, UnityEngine.GameObject, UnityEngine.Transform>();
            appdomain.DelegateManager.RegisterMethodDelegate<PelroTo.EntitySkin, PelroTo.EntitySkin.EquipInfo>();
            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntimeCrossScript.EntityAdapter.Adapter, uint>();
            appdomain.DelegateManager.RegisterFunctionDelegate<ulong, ulong, int>();

            // Comparison<ulong> over the Func<ulong, ulong, int> registered just before it.
            appdomain.DelegateManager.RegisterDelegateConvertor<System.Comparison<ulong>>((act) =>
            {
                return new System.Comparison<ulong>((x, y) =>
                {
                    return ((System.Func<ulong, ulong, int>)act)(x, y);
                });
            });

            // No-argument wrapper over plain Action.
            appdomain.DelegateManager.RegisterDelegateConvertor<UIProgressBar.OnDragFinished>((act) =>
            {
                return new UIProgressBar.OnDragFinished(() =>
                {
                    ((System.Action)act)();
                });
            });

            appdomain.DelegateManager.RegisterMethodDelegate<SolriTra.AssetObject>();
            appdomain.DelegateManager.RegisterMethodDelegate<UIScrollView, UITable>();
            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntimeCrossScript.MonoBehaviourAdapter.Adapter, ILRuntimeCrossScript.EntityAdapter.Adapter, ILRuntimeCrossScript.EntityAdapter.Adapter, long>();
            appdomain.DelegateManager.RegisterMethodDelegate<VFXiTweenSplicer, string>();
            appdomain.DelegateManager.RegisterMethodDelegate<VFXiTweenSplicer, UnityEngine.Vector3>();
            appdomain.DelegateManager.RegisterMethodDelegate<VFXiTweenSplicer>();
            // Func<bool>: no arguments, bool result.
            appdomain.DelegateManager.RegisterFunctionDelegate<bool>();
            appdomain.DelegateManager.RegisterMethodDelegate<UniLua.ILuaState, string>();
            // Func<int, int, FashionType, int, string>: four arguments returning string.
            appdomain.DelegateManager.RegisterFunctionDelegate<int, int, PelnoTra.FashionType, int, string>();
            appdomain.DelegateManager.RegisterFunctionDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, Common.DataCacheCollectableFlag>();
            appdomain.DelegateManager.RegisterFunctionDelegate<int, PelnoTra.RoleSkin.EquipType, string>();
            appdomain.DelegateManager.RegisterFunctionDelegate<int, Career>();
            appdomain.DelegateManager.RegisterFunctionDelegate<int, Gender>();
            appdomain.DelegateManager.RegisterFunctionDelegate<int, float>();
            appdomain.DelegateManager.RegisterFunctionDelegate<Career, Gender, PelnoTra.RoleSkin.EquipType, string>();
            appdomain.DelegateManager.RegisterFunctionDelegate<int, Gender, string>();
            appdomain.DelegateManager.RegisterFunctionDelegate<Career, int>();
            // Action<string, bool>, distinct from the Func<string, bool> registered earlier:
            // choosing Method or Function decides whether the last type is an argument or the
            // result.
            appdomain.DelegateManager.RegisterMethodDelegate<string, bool>();
            appdomain.DelegateManager.RegisterMethodDelegate<string>();
            appdomain.DelegateManager.RegisterMethodDelegate<nint, int>();
            // Action<object>, the type the ParameterizedThreadStart convertor above casts to.
            appdomain.DelegateManager.RegisterMethodDelegate<object>();

            // Takes nothing; the wrapped script method runs on the thread that is started with it.
            appdomain.DelegateManager.RegisterDelegateConvertor<System.Threading.ThreadStart>((act) =>
            {
                return new System.Threading.ThreadStart(() =>
                {
                    ((System.Action)act)();
                });
            });

            appdomain.DelegateManager.RegisterMethodDelegate<nint, string>();
            // Func<ILTypeInstance, ILTypeInstance, int>, so the Comparison<ILTypeInstance>
            // convertor next can let a script comparer sort a List of script objects.
            appdomain.DelegateManager.RegisterFunctionDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, ILRuntime.Runtime.Intepreter.ILTypeInstance, int>();

            appdomain.DelegateManager.RegisterDelegateConvertor<System.Comparison<ILRuntime.Runtime.Intepreter.ILTypeInstance>>((act) =>
            {
                return new System.Comparison<ILRuntime.Runtime.Intepreter.ILTypeInstance>((x, y) =>
                {
                    return ((System.Func<ILRuntime.Runtime.Intepreter.ILTypeInstance, ILRuntime.Runtime.Intepreter.ILTypeInstance, int>)act)(x, y);
                });
            });

            appdomain.DelegateManager.RegisterFunctionDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, bool>();

            // Predicate<T> is the form List<T>.Find, FindAll and RemoveAll take; the script
            // returns true for an element that matches.
            appdomain.DelegateManager.RegisterDelegateConvertor<System.Predicate<ILRuntime.Runtime.Intepreter.ILTypeInstance>>((act) =>
            {
                return new System.Predicate<ILRuntime.Runtime.Intepreter.ILTypeInstance>((obj) =>
                {
                    return ((System.Func<ILRuntime.Runtime.Intepreter.ILTypeInstance, bool>)act)(obj);
                });
            });

            // Casts to the Func<int, bool> registered much earlier in this method.
            appdomain.DelegateManager.RegisterDelegateConvertor<System.Predicate<int>>((act) =>
            {
                return new System.Predicate<int>((obj) =>
                {
                    return ((System.Func<int, bool>)act)(obj);
                });
            });

            // Func<float>, cast to by the DOGetter<Single> convertor below.
            appdomain.DelegateManager.RegisterFunctionDelegate<float>();
            appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.GameObject>();
            appdomain.DelegateManager.RegisterMethodDelegate<int>();
            appdomain.DelegateManager.RegisterFunctionDelegate<SceneElement.Trigger, bool>();
            appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.Vector2>();
            // Action<float>, cast to by the DOSetter<Single> convertor below.
            appdomain.DelegateManager.RegisterMethodDelegate<float>();
            appdomain.DelegateManager.RegisterMethodDelegate<object, object>();

            // No-argument tween callback over plain Action.
            appdomain.DelegateManager.RegisterDelegateConvertor<DG.Tweening.TweenCallback>((act) =>
            {
                return new DG.Tweening.TweenCallback(() =>
                {
                    ((System.Action)act)();
                });
            });

            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance>();
            appdomain.DelegateManager.RegisterMethodDelegate<int, bool>();
            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntimeCrossScript.MonoBehaviourAdapter.Adapter, ILRuntime.Runtime.Intepreter.ILTypeInstance, UnityEngine.Transform>();
            // Action<Transform, int, bool>, for the OnItemChange convertor next.
            appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.Transform, int, bool>();

            appdomain.DelegateManager.RegisterDelegateConvertor<UILoopScrollViewBase.OnItemChange>((act) =>
            {
                // obj, index and isClear keep their order.
                return new UILoopScrollViewBase.OnItemChange((obj, index, isClear) =>
                {
                    ((System.Action<UnityEngine.Transform, int, bool>)act)(obj, index, isClear);
                });
            });

            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, ILRuntime.Runtime.Intepreter.ILTypeInstance>();
            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntimeCrossScript.EntityFStateAdapter.Adapter>();
            appdomain.DelegateManager.RegisterFunctionDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, ulong, bool>();
            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, UnityEngine.Transform>();
            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, int>();
            appdomain.DelegateManager.RegisterFunctionDelegate<System.Collections.Generic.KeyValuePair<int, ILRuntime.Runtime.Intepreter.ILTypeInstance>, System.Collections.Generic.KeyValuePair<int, ILRuntime.Runtime.Intepreter.ILTypeInstance>, int>();

            // Comparison over KeyValuePair<int, ILTypeInstance>, using the Func registered just
            // before it.
            appdomain.DelegateManager.RegisterDelegateConvertor<System.Comparison<System.Collections.Generic.KeyValuePair<int, ILRuntime.Runtime.Intepreter.ILTypeInstance>>>((act) =>
            {
                return new System.Comparison<System.Collections.Generic.KeyValuePair<int, ILRuntime.Runtime.Intepreter.ILTypeInstance>>((x, y) =>
{
                    return ((System.Func<System.Collections.Generic.KeyValuePair<int, ILRuntime.Runtime.Intepreter.ILTypeInstance>, System.Collections.Generic.KeyValuePair<int, ILRuntime.Runtime.Intepreter.ILTypeInstance>, int>)act)(x, y);
                });
            });

            appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.GameObject, UnityEngine.Vector3>();
            appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.Transform>();
            // Func<string, int, char, char>, the shape of UIInput.OnValidate next.
            appdomain.DelegateManager.RegisterFunctionDelegate<string, int, char, char>();

            appdomain.DelegateManager.RegisterDelegateConvertor<UIInput.OnValidate>((act) =>
            {
                // Passes text, charIndex and addedChar to the script and returns its char
                // unchanged.
                return new UIInput.OnValidate((text, charIndex, addedChar) =>
                {
                    return ((System.Func<string, int, char, char>)act)(text, charIndex, addedChar);
                });
            });

            // DOSetter and DOGetter are the pair DOTween.To takes: the setter receives each
            // interpolated value and the getter reports the current one, so together they let a
            // script tween a float it can read and write.
            appdomain.DelegateManager.RegisterDelegateConvertor<DG.Tweening.Core.DOSetter<System.Single>>((act) =>
            {
                return new DG.Tweening.Core.DOSetter<System.Single>((pNewValue) =>
                {
                    ((System.Action<System.Single>)act)(pNewValue);
                });
            });

            appdomain.DelegateManager.RegisterDelegateConvertor<DG.Tweening.Core.DOGetter<System.Single>>((act) =>
            {
                // Returns the float the script Func<float> produces.
                return new DG.Tweening.Core.DOGetter<System.Single>(() =>
                {
                    return ((System.Func<System.Single>)act)();
                });
            });

            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntimeCrossScript.MonoBehaviourAdapter.Adapter, ILRuntime.Runtime.Intepreter.ILTypeInstance, ILRuntime.Runtime.Intepreter.ILTypeInstance>();
            // Func over two KeyValuePair<int, List<ILTypeInstance>>, returning int; its Comparison
            // convertor comes after the voice convertors below.
            appdomain.DelegateManager.RegisterFunctionDelegate<System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<ILRuntime.Runtime.Intepreter.ILTypeInstance>>, System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<ILRuntime.Runtime.Intepreter.ILTypeInstance>>, int>();

            // No-argument wrapper over plain Action.
            appdomain.DelegateManager.RegisterDelegateConvertor<UIGrid.OnReposition>((act) =>
            {
                return new UIGrid.OnReposition(() =>
                {
                    ((System.Action)act)();
                });
            });

            // Action<CompleteCode, string, string>, shared by the upload, download and
            // speech-to-text convertors.
            appdomain.DelegateManager.RegisterMethodDelegate<GCloudVoice.CompleteCode, string, string>();

            // The two strings are filepath then fileid.
            appdomain.DelegateManager.RegisterDelegateConvertor<GCloudVoice.IGCloudVoice.UploadReccordFileCompleteEventHandler>((act) =>
            {
                return new GCloudVoice.IGCloudVoice.UploadReccordFileCompleteEventHandler((code, filepath, fileid) =>
                {
                    ((System.Action<GCloudVoice.CompleteCode, string, string>)act)(code, filepath, fileid);
                });
            });

            appdomain.DelegateManager.RegisterDelegateConvertor<GCloudVoice.IGCloudVoice.DownloadRecordFileCompleteEventHandler>((act) =>
            {
                return new GCloudVoice.IGCloudVoice.DownloadRecordFileCompleteEventHandler((code, filepath, fileid) =>
                {
                    ((System.Action<GCloudVoice.CompleteCode, string, string>)act)(code, filepath, fileid);
                });
            });

            // Same Action shape, though here the strings are fileid and result; only the types and
            // their order matter for the cast.
            appdomain.DelegateManager.RegisterDelegateConvertor<GCloudVoice.IGCloudVoice.SpeechToTextEventHandler>((act) =>
            {
                return new GCloudVoice.IGCloudVoice.SpeechToTextEventHandler((code, fileid, result) =>
                {
                    ((System.Action<GCloudVoice.CompleteCode, string, string>)act)(code, fileid, result);
                });
            });

            // Action<CompleteCode, string>, for the PlayRecordFilCompleteEventHandler convertor.
            appdomain.DelegateManager.RegisterMethodDelegate<GCloudVoice.CompleteCode, string>();

            appdomain.DelegateManager.RegisterDelegateConvertor<GCloudVoice.IGCloudVoice.PlayRecordFilCompleteEventHandler>((act) =>
            {
                return new GCloudVoice.IGCloudVoice.PlayRecordFilCompleteEventHandler((code, filepath) =>
                {
                    ((System.Action<GCloudVoice.CompleteCode, string>)act)(code, filepath);
                });
            });

            // Action<CompleteCode>, for the ApplyMessageKeyCompleteEventHandler convertor.
            appdomain.DelegateManager.RegisterMethodDelegate<GCloudVoice.CompleteCode>();

            appdomain.DelegateManager.RegisterDelegateConvertor<GCloudVoice.IGCloudVoice.ApplyMessageKeyCompleteEventHandler>((act) =>
            {
                return new GCloudVoice.IGCloudVoice.ApplyMessageKeyCompleteEventHandler((code) =>
                {
                    ((System.Action<GCloudVoice.CompleteCode>)act)(code);
                });
            });

            // Action<CompleteCode, string, int>, shared by the join-room and quit-room convertors.
            appdomain.DelegateManager.RegisterMethodDelegate<GCloudVoice.CompleteCode, string, int>();

            appdomain.DelegateManager.RegisterDelegateConvertor<GCloudVoice.IGCloudVoice.JoinRoomCompleteEventHandler>((act) =>
            {
                return new GCloudVoice.IGCloudVoice.JoinRoomCompleteEventHandler((code, roomName, numberId) =>
                {
                    ((System.Action<GCloudVoice.CompleteCode, string, int>)act)(code, roomName, numberId);
                });
            });

            appdomain.DelegateManager.RegisterDelegateConvertor<GCloudVoice.IGCloudVoice.QuitRoomCompleteEventHandler>((act) =>
            {
                return new GCloudVoice.IGCloudVoice.QuitRoomCompleteEventHandler((code, roomName, numberId) =>
                {
                    ((System.Action<GCloudVoice.CompleteCode, string, int>)act)(code, roomName, numberId);
                });
            });

            appdomain.DelegateManager.RegisterMethodDelegate<UIToggle>();
            appdomain.DelegateManager.RegisterFunctionDelegate<UniWebView, bool>();

            appdomain.DelegateManager.RegisterDelegateConvertor<System.Comparison<System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<ILRuntime.Runtime.Intepreter.ILTypeInstance>>>>((act) =>
            {
                // Uses the Func over KeyValuePair<int, List<ILTypeInstance>> registered before the
                // UIGrid convertor.
                return new System.Comparison<System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<ILRuntime.Runtime.Intepreter.ILTypeInstance>>>((x, y) =>
{
                    return ((System.Func<System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<ILRuntime.Runtime.Intepreter.ILTypeInstance>>, System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<ILRuntime.Runtime.Intepreter.ILTypeInstance>>, int>)act)(x, y);
                });
            });

            appdomain.DelegateManager.RegisterMethodDelegate<ulong, PelroTo.Entity>();
            appdomain.DelegateManager.RegisterFunctionDelegate<PelroTo.ActionCmdInstance, bool>();
            appdomain.DelegateManager.RegisterMethodDelegate<UILabel>();
            appdomain.DelegateManager.RegisterFunctionDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, ILRuntime.Runtime.Intepreter.ILTypeInstance, ulong, bool>();
            appdomain.DelegateManager.RegisterFunctionDelegate<ulong, bool>();
            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntimeCrossScript.MonoBehaviourAdapter.Adapter, int>();
            appdomain.DelegateManager.RegisterMethodDelegate<UISprite>();

            // Returns the script's bool unchanged, using the Func<UniWebView, bool> registered
            // earlier.
            appdomain.DelegateManager.RegisterDelegateConvertor<UniWebView.ShouldCloseDelegate>((act) =>
            {
                return new UniWebView.ShouldCloseDelegate((webView) =>
                {
                    return ((System.Func<UniWebView, bool>)act)(webView);
                });
            });

            // Casts to the Func<ulong, bool> registered a few statements above.
            appdomain.DelegateManager.RegisterDelegateConvertor<System.Predicate<ulong>>((act) =>
            {
                return new System.Predicate<ulong>((obj) =>
                {
                    return ((System.Func<ulong, bool>)act)(obj);
                });
            });

            appdomain.DelegateManager.RegisterFunctionDelegate<int, int, bool>();

            // Casts to the Func<string, bool> registered near the start of this method.
            appdomain.DelegateManager.RegisterDelegateConvertor<System.Predicate<string>>((act) =>
            {
                return new System.Predicate<string>((obj) =>
                {
                    return ((System.Func<string, bool>)act)(obj);
                });
            });

            // Func<KeyValuePair<string, int>, string, bool>: a pair and a string in, a bool out.
            appdomain.DelegateManager.RegisterFunctionDelegate<System.Collections.Generic.KeyValuePair<string, int>, string, bool>();
            appdomain.DelegateManager.RegisterFunctionDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, int, bool>();
            appdomain.DelegateManager.RegisterMethodDelegate<uint>();
            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, bool>();
            appdomain.DelegateManager.RegisterMethodDelegate<UnityEngine.GameObject, UnityEngine.Transform, UnityEngine.Transform, ILRuntime.Runtime.Intepreter.ILTypeInstance>();
            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, ILRuntime.Runtime.Intepreter.ILTypeInstance, ILRuntime.Runtime.Intepreter.ILTypeInstance, long>();
            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, ILRuntime.Runtime.Intepreter.ILTypeInstance, ILRuntime.Runtime.Intepreter.ILTypeInstance, CalraBex.Vector4i>();
            appdomain.DelegateManager.RegisterMethodDelegate<ILRuntime.Runtime.Intepreter.ILTypeInstance, System.Collections.Generic.List<ILRuntime.Runtime.Intepreter.ILTypeInstance>>();
            appdomain.DelegateManager.RegisterMethodDelegate<string, UnityEngine.Texture2D>();
            // Func<float, float>: one float in, one float out.
            appdomain.DelegateManager.RegisterFunctionDelegate<float, float>();

            // LowMemoryCallback is the type of Unity's Application.lowMemory event, so the wrapped
            // script Action runs when that event is raised.
            appdomain.DelegateManager.RegisterDelegateConvertor<UnityEngine.Application.LowMemoryCallback>((act) =>
            {
                return new UnityEngine.Application.LowMemoryCallback(() =>
                {
                    ((System.Action)act)();
                });
            });

            // Action<bool> and, after it, Action<int, string> are the last registrations this
            // method makes.
            appdomain.DelegateManager.RegisterMethodDelegate<bool>();
            appdomain.DelegateManager.RegisterMethodDelegate<int, string>();
        }
    }
}
