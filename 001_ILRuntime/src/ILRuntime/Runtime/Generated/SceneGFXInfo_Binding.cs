/*
 * Redirects interpreted calls to SceneGFXInfo property getters so they run against the real CLR
 * object. Register finds each getter method by name with an empty parameter list and registers its
 * redirect with the AppDomain. The redirect methods share one sequence: take the instance from the
 * top stack slot, convert it, free that slot, read the property, then write the result into the
 * same slot. Vector3 results use the Vector3 binder when CLRBindings has one, and other results go
 * through PushObject.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Stack;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Enviorment;
using System.Reflection.Emit;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class SceneGFXInfo_Binding
    {
        public static void Register(AppDomain app)
        {
            // Each property getter is looked up as the method named get_ followed by the property
            // name. The empty args array selects the parameterless overload, and GetMethod returns
            // null when nothing matches.
            BindingFlags flag = BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;

            MethodBase method;
            Type[] args;
            Type type = typeof(SceneGFXInfo);
            args = new Type[]{};
            method = type.GetMethod("get_dLightDirection", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_dLightDirection_0);
            args = new Type[]{};
            method = type.GetMethod("get_gfxInfoList", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_gfxInfoList_1);
            args = new Type[]{};
            method = type.GetMethod("get_fogOffsetY", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_fogOffsetY_2);
            args = new Type[]{};
            method = type.GetMethod("get_fogOffsetXZ", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_fogOffsetXZ_3);
            args = new Type[]{};
            method = type.GetMethod("get_defaultFogPos", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_defaultFogPos_4);
        }
        /// <summary>
        /// This getter is an instance method with no arguments, so the interpreter pushed only the
        /// target object. That object sits at __esp - 1, and the result replaces it in the same
        /// slot.
        /// </summary>
        static StackObject* get_dLightDirection_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // ToObject resolves the slot to the object it refers to, and CheckCLRTypes with
            // Default adapts it to SceneGFXInfo for the cast.
            SceneGFXInfo instance_of_this_method = (SceneGFXInfo)typeof(SceneGFXInfo).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            // The instance slot is freed before the result is written, because __ret points at
            // that same slot.
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.dLightDirection;
            // On the binder path the Vector3 is written straight into the slot and takes one slot,
            // hence __ret + 1.
            if(CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.PushValue(ref result_of_this_method, __intp, __ret, __mStack);
                return __ret + 1;
            }
            // Without a binder the vector is boxed and handed to PushObject.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static StackObject* get_gfxInfoList_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            SceneGFXInfo instance_of_this_method = (SceneGFXInfo)typeof(SceneGFXInfo).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            // gfxInfoList gets no binder check and goes straight to PushObject.
            var result_of_this_method = instance_of_this_method.gfxInfoList;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// This runs the same steps as get_dLightDirection_0, reading defaultFogPos instead.
        /// </summary>
        static StackObject* get_defaultFogPos_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            SceneGFXInfo instance_of_this_method = (SceneGFXInfo)typeof(SceneGFXInfo).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.defaultFogPos;
            if(CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.PushValue(ref result_of_this_method, __intp, __ret, __mStack);
                return __ret + 1;
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
