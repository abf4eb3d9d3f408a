/*
 * Lets interpreted scripts use the native static class PelroTo.LayerUtils through direct stack
 * handlers instead of reflection at call time. These handlers cover three of its static methods
 * and reads of twenty-two of its fields. The redirections apply only after Register has run on the
 * AppDomain. Register looks up each member by reflection and gives the domain the matching static
 * handler below. Each method handler takes its integer arguments from the interpreter's evaluation
 * stack, calls the native method and writes any result into the slot where the first argument was.
 * Each field has two readers: one returns the value boxed as an object, and one writes it straight
 * into a stack slot as an integer.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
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
    /// Holds no state and every member is static, so correctness rests on each handler's pointer
    /// arithmetic matching how many stack slots its member consumes and produces.
    /// </summary>
    unsafe class PelroTo_LayerUtils_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits every lookup to members declared on LayerUtils itself, so an
            // inherited member would not be found. Public with both Static and Instance lets this
            // one flag set serve all the lookups, but a non-public member would still be missed.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::PelroTo.LayerUtils);
            // The exact parameter types make GetMethod select the LayerToMask(int) overload and no
            // other overload of that name.
            args = new Type[]{typeof(System.Int32)};
            method = type.GetMethod("LayerToMask", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, LayerToMask_0);
            args = new Type[]{typeof(System.Int32), typeof(System.Int32)};
            method = type.GetMethod("ContainLayer", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, ContainLayer_1);
            // An empty type array matches only a parameterless Setup.
            args = new Type[]{};
            method = type.GetMethod("Setup", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Setup_2);


            // Fields are bound in pairs. The getter returns a boxed value for code that needs an
            // object, while the CopyToStack handler writes the raw integer into a stack slot and
            // skips the box.
            field = type.GetField("SceneObject", flag);
            app.RegisterCLRFieldGetter(field, get_SceneObject_0);
            // The setter argument is null, so only reads of these fields are bound here.
            app.RegisterCLRFieldBinding(field, CopyToStack_SceneObject_0, null);
            field = type.GetField("Default", flag);
            app.RegisterCLRFieldGetter(field, get_Default_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_Default_1, null);
            field = type.GetField("Role", flag);
            app.RegisterCLRFieldGetter(field, get_Role_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_Role_2, null);
            field = type.GetField("UI", flag);
            app.RegisterCLRFieldGetter(field, get_UI_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_UI_3, null);
            field = type.GetField("UITop", flag);
            app.RegisterCLRFieldGetter(field, get_UITop_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_UITop_4, null);
            field = type.GetField("UIRole", flag);
            app.RegisterCLRFieldGetter(field, get_UIRole_5);
            app.RegisterCLRFieldBinding(field, CopyToStack_UIRole_5, null);
            field = type.GetField("ClipModel", flag);
            app.RegisterCLRFieldGetter(field, get_ClipModel_6);
            app.RegisterCLRFieldBinding(field, CopyToStack_ClipModel_6, null);
            field = type.GetField("Joystick_UI_Mask", flag);
            app.RegisterCLRFieldGetter(field, get_Joystick_UI_Mask_7);
            app.RegisterCLRFieldBinding(field, CopyToStack_Joystick_UI_Mask_7, null);
            field = type.GetField("UI_Mask", flag);
            app.RegisterCLRFieldGetter(field, get_UI_Mask_8);
            app.RegisterCLRFieldBinding(field, CopyToStack_UI_Mask_8, null);
            field = type.GetField("UnselectableObj", flag);
            app.RegisterCLRFieldGetter(field, get_UnselectableObj_9);
            app.RegisterCLRFieldBinding(field, CopyToStack_UnselectableObj_9, null);
            field = type.GetField("LocalPlayer", flag);
            app.RegisterCLRFieldGetter(field, get_LocalPlayer_10);
            app.RegisterCLRFieldBinding(field, CopyToStack_LocalPlayer_10, null);
            field = type.GetField("RemotePlayer", flag);
            app.RegisterCLRFieldGetter(field, get_RemotePlayer_11);
            app.RegisterCLRFieldBinding(field, CopyToStack_RemotePlayer_11, null);
            field = type.GetField("MissionObj", flag);
            app.RegisterCLRFieldGetter(field, get_MissionObj_12);
            app.RegisterCLRFieldBinding(field, CopyToStack_MissionObj_12, null);
            field = type.GetField("SceneCameraChange", flag);
            app.RegisterCLRFieldGetter(field, get_SceneCameraChange_13);
            app.RegisterCLRFieldBinding(field, CopyToStack_SceneCameraChange_13, null);
            field = type.GetField("SceneObject_Mask", flag);
            app.RegisterCLRFieldGetter(field, get_SceneObject_Mask_14);
            app.RegisterCLRFieldBinding(field, CopyToStack_SceneObject_Mask_14, null);
            field = type.GetField("TerrainPath_Mask", flag);
            app.RegisterCLRFieldGetter(field, get_TerrainPath_Mask_15);
            app.RegisterCLRFieldBinding(field, CopyToStack_TerrainPath_Mask_15, null);
            field = type.GetField("CameraCollider_Mask", flag);
            app.RegisterCLRFieldGetter(field, get_CameraCollider_Mask_16);
            app.RegisterCLRFieldBinding(field, CopyToStack_CameraCollider_Mask_16, null);
            field = type.GetField("CutsceneCameraCullingMask", flag);
            app.RegisterCLRFieldGetter(field, get_CutsceneCameraCullingMask_17);
            app.RegisterCLRFieldBinding(field, CopyToStack_CutsceneCameraCullingMask_17, null);
            field = type.GetField("CutsceneActor", flag);
            app.RegisterCLRFieldGetter(field, get_CutsceneActor_18);
            app.RegisterCLRFieldBinding(field, CopyToStack_CutsceneActor_18, null);
            field = type.GetField("IgnoreRaycast", flag);
            app.RegisterCLRFieldGetter(field, get_IgnoreRaycast_19);
            app.RegisterCLRFieldBinding(field, CopyToStack_IgnoreRaycast_19, null);
            field = type.GetField("TerrainObj", flag);
            app.RegisterCLRFieldGetter(field, get_TerrainObj_20);
            app.RegisterCLRFieldBinding(field, CopyToStack_TerrainObj_20, null);
            field = type.GetField("Terrain_Mask", flag);
            app.RegisterCLRFieldGetter(field, get_Terrain_Mask_21);
            app.RegisterCLRFieldBinding(field, CopyToStack_Terrain_Mask_21, null);


        }

        /// <summary>
        /// Handles LayerToMask(int): one integer argument in, one integer result out. __esp points
        /// just past the topmost slot, so the argument sits at __esp - 1.
        /// </summary>
        static StackObject* LayerToMask_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The result reuses the argument's slot, so the stack height is unchanged: one slot
            // popped, one pushed.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The integer is read directly from the slot's Value field, with no conversion to an
            // object.
            System.Int32 @layer = ptr_of_this_method->Value;

            // The native static method is called directly, not through a reflection Invoke.
            var result_of_this_method = global::PelroTo.LayerUtils.LayerToMask(@layer);

            // Tagging the slot as Integer tells the interpreter how to read its Value afterwards.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            // Returning __ret + 1 makes the slot just after the result the new top of stack.
            return __ret + 1;
        }

        /// <summary>
        /// Handles ContainLayer(layerMask, layer). Arguments are pushed in declaration order, so
        /// the last parameter is on top.
        /// </summary>
        static StackObject* ContainLayer_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Two argument slots are consumed and replaced by one result in the lower of them.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            // Trace: for ContainLayer(m, 5) the stack ends with m, 5. Here __esp - 1 holds 5
            // (layer), and __esp - 2 holds m (layerMask), which is also where the result is
            // written.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Int32 @layer = ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            System.Int32 @layerMask = ptr_of_this_method->Value;

            // Both arguments are already in locals, so writing the result over the layerMask slot
            // afterwards loses nothing.
            var result_of_this_method = global::PelroTo.LayerUtils.ContainLayer(@layerMask, @layer);

            __ret->ObjectType = ObjectTypes.Integer;
            // The bool result travels on the stack as an integer: 1 for true, 0 for false.
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// Handles the parameterless, void Setup.
        /// </summary>
        static StackObject* Setup_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Subtracting zero leaves __ret equal to __esp, so nothing is popped.
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);


            global::PelroTo.LayerUtils.Setup();

            // Returning __esp unchanged pushes nothing, which matches the void return.
            return __ret;
        }


        /// <summary>
        /// o is not used because the field is read from the type, not from an instance. The
        /// returned integer is boxed into an object.
        /// </summary>
        static object get_SceneObject_0(ref object o)
        {
            return global::PelroTo.LayerUtils.SceneObject;
        }
        /// <summary>
        /// Writes the field into the slot at __ret and returns the slot after it, so each field
        /// read grows the stack by exactly one.
        /// </summary>
        static StackObject* CopyToStack_SceneObject_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.SceneObject;

            // Value is an int, so the field's type must convert implicitly to int for this
            // assignment to compile.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        /// <summary>
        /// Same pattern as SceneObject. The numeric suffix keeps handler names unique and follows
        /// the order in which Register binds the fields.
        /// </summary>
        static object get_Default_1(ref object o)
        {
            return global::PelroTo.LayerUtils.Default;
        }
        static StackObject* CopyToStack_Default_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.Default;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        static object get_Role_2(ref object o)
        {
            return global::PelroTo.LayerUtils.Role;
        }
        static StackObject* CopyToStack_Role_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.Role;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        static object get_UI_3(ref object o)
        {
            return global::PelroTo.LayerUtils.UI;
        }
        static StackObject* CopyToStack_UI_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.UI;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        static object get_UITop_4(ref object o)
        {
            return global::PelroTo.LayerUtils.UITop;
        }
        static StackObject* CopyToStack_UITop_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.UITop;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        static object get_UIRole_5(ref object o)
        {
            return global::PelroTo.LayerUtils.UIRole;
        }
        static StackObject* CopyToStack_UIRole_5(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.UIRole;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        static object get_ClipModel_6(ref object o)
        {
            return global::PelroTo.LayerUtils.ClipModel;
        }
        static StackObject* CopyToStack_ClipModel_6(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.ClipModel;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        /// <summary>
        /// Fields whose names end in _Mask are copied like the others: the handler moves the whole
        /// integer and never looks at its bits.
        /// </summary>
        static object get_Joystick_UI_Mask_7(ref object o)
        {
            return global::PelroTo.LayerUtils.Joystick_UI_Mask;
        }
        static StackObject* CopyToStack_Joystick_UI_Mask_7(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.Joystick_UI_Mask;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        static object get_UI_Mask_8(ref object o)
        {
            return global::PelroTo.LayerUtils.UI_Mask;
        }
        static StackObject* CopyToStack_UI_Mask_8(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.UI_Mask;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        static object get_UnselectableObj_9(ref object o)
        {
            return global::PelroTo.LayerUtils.UnselectableObj;
        }
        static StackObject* CopyToStack_UnselectableObj_9(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.UnselectableObj;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        static object get_LocalPlayer_10(ref object o)
        {
            return global::PelroTo.LayerUtils.LocalPlayer;
        }
        static StackObject* CopyToStack_LocalPlayer_10(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.LocalPlayer;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        static object get_RemotePlayer_11(ref object o)
        {
            return global::PelroTo.LayerUtils.RemotePlayer;
        }
        static StackObject* CopyToStack_RemotePlayer_11(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.RemotePlayer;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        static object get_MissionObj_12(ref object o)
        {
            return global::PelroTo.LayerUtils.MissionObj;
        }
        static StackObject* CopyToStack_MissionObj_12(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.MissionObj;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        static object get_SceneCameraChange_13(ref object o)
        {
            return global::PelroTo.LayerUtils.SceneCameraChange;
        }
        static StackObject* CopyToStack_SceneCameraChange_13(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.SceneCameraChange;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        static object get_SceneObject_Mask_14(ref object o)
        {
            return global::PelroTo.LayerUtils.SceneObject_Mask;
        }
        static StackObject* CopyToStack_SceneObject_Mask_14(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.SceneObject_Mask;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        static object get_TerrainPath_Mask_15(ref object o)
        {
            return global::PelroTo.LayerUtils.TerrainPath_Mask;
        }
        static StackObject* CopyToStack_TerrainPath_Mask_15(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.TerrainPath_Mask;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        static object get_CameraCollider_Mask_16(ref object o)
        {
            return global::PelroTo.LayerUtils.CameraCollider_Mask;
        }
        static StackObject* CopyToStack_CameraCollider_Mask_16(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.CameraCollider_Mask;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        /// <summary>
        /// The field is read again on every call, so a change made on the native side shows up in
        /// the next script read.
        /// </summary>
        static object get_CutsceneCameraCullingMask_17(ref object o)
        {
            return global::PelroTo.LayerUtils.CutsceneCameraCullingMask;
        }
        static StackObject* CopyToStack_CutsceneCameraCullingMask_17(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.CutsceneCameraCullingMask;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        static object get_CutsceneActor_18(ref object o)
        {
            return global::PelroTo.LayerUtils.CutsceneActor;
        }
        static StackObject* CopyToStack_CutsceneActor_18(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.CutsceneActor;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        static object get_IgnoreRaycast_19(ref object o)
        {
            return global::PelroTo.LayerUtils.IgnoreRaycast;
        }
        static StackObject* CopyToStack_IgnoreRaycast_19(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.IgnoreRaycast;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        static object get_TerrainObj_20(ref object o)
        {
            return global::PelroTo.LayerUtils.TerrainObj;
        }
        static StackObject* CopyToStack_TerrainObj_20(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.TerrainObj;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }
        static object get_Terrain_Mask_21(ref object o)
        {
            return global::PelroTo.LayerUtils.Terrain_Mask;
        }
        /// <summary>
        /// Last getter and CopyToStack pair. Any further LayerUtils field needs a pair like this
        /// one, registered in Register with matching flags.
        /// </summary>
        static StackObject* CopyToStack_Terrain_Mask_21(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::PelroTo.LayerUtils.Terrain_Mask;

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;

        }

    }
}
