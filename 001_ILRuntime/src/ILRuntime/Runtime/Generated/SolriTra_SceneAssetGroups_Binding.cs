/*
 * Routes interpreted calls to two static methods of SceneAssetGroups. Load takes a string and a
 * boolean and returns nothing. PeekAssetPathList takes an int and pushes its result as an object.
 */
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ILRuntime.Runtime.Generated
{
    unsafe class SolriTra_SceneAssetGroups_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::IxriNix.Core.SceneAssetGroups);
            args = new Type[]{typeof(System.String), typeof(System.Boolean)};
            method = type.GetMethod("Load", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Load_0);
            args = new Type[]{typeof(System.Int32)};
            method = type.GetMethod("PeekAssetPathList", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, PeekAssetPathList_1);


        }



        /// <summary>
        /// Arguments sit in declaration order, so the last one (the boolean) is at esp-1 and
        /// groupPath is at esp-2. __ret is esp-2, which pops both slots.
        /// </summary>
        static StackObject* Load_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The boolean is held inline as an integer, and only a value of exactly 1 reads as
            // true.
            System.Boolean @bDestroyScene = ptr_of_this_method->Value == 1;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            System.String @groupPath = (System.String)typeof(System.String).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            // Only the string slot is freed; the boolean was read directly from the slot's Value
            // field.
            __intp.Free(ptr_of_this_method);


            global::IxriNix.Core.SceneAssetGroups.Load(@groupPath, @bDestroyScene);

            return __ret;
        }

        static StackObject* PeekAssetPathList_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);


            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The int is read inline from Value.
            System.Int32 @sceneDepth = ptr_of_this_method->Value;

            var result_of_this_method = global::IxriNix.Core.SceneAssetGroups.PeekAssetPathList(@sceneDepth);

            // The returned object takes the slot the argument occupied, so the net stack depth
            // stays the same.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
