/*
 * Lets interpreted scripts call two WeaponSkinUI methods and construct WeaponSkinUI objects
 * through redirected handlers. Register matches SetSkinUIBySize and SetSkinUIByHeight by their
 * four parameter types, and the constructor by its own four, then maps each to a handler. The
 * constructor handler reads its four arguments from the stack top downward, builds the object with
 * new, and pushes it where the first argument was.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Stack;
using CLRBindings = ILRuntime.Runtime.Generated.CLRBindings;


namespace ILRuntime.Runtime.Generated
{
    unsafe partial class WeaponSkinUI_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::WeaponSkinUI);
            args = new Type[]{typeof(global::UnityEngine.Transform), typeof(System.Single), typeof(System.String), typeof(global::UnityEngine.WrapMode)};
            method = type.GetMethod("SetSkinUIBySize", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetSkinUIBySize_0);
            args = new Type[]{typeof(global::UnityEngine.Transform), typeof(System.Single), typeof(System.String), typeof(global::UnityEngine.WrapMode)};
            method = type.GetMethod("SetSkinUIByHeight", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetSkinUIByHeight_1);

            args = new Type[]{typeof(System.Int32), typeof(System.Int32), typeof(global::PelnoTra.EquipTool.Usage), typeof(global::PelroTo.ModelComponent)};
            // GetConstructor returns a ConstructorInfo, which is a MethodBase, so the constructor
            // registers through the same redirection call as the methods.
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);

        }


        static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // A constructor has no instance slot, so the call consumes four argument slots. The
            // new object is written into the lowest one, where @weaponType was.
            StackObject* __ret = ILIntepreter.Minus(__esp, 4);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The last parameter is on top of the stack, so conversion starts with
            // @holdModelComponent and works downward.
            global::PelroTo.ModelComponent @holdModelComponent = (global::PelroTo.ModelComponent)typeof(global::PelroTo.ModelComponent).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelnoTra.EquipTool.Usage @usage = (global::PelnoTra.EquipTool.Usage)typeof(global::PelnoTra.EquipTool.Usage).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // The two int arguments are read inline from Value, with no ToObject conversion or
            // Free.
            System.Int32 @skillIndex = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            System.Int32 @weaponType = ptr_of_this_method->Value;

            // The arguments are passed in declaration order, even though they were read in
            // reverse.
            var result_of_this_method = new global::WeaponSkinUI(@weaponType, @skillIndex, @usage, @holdModelComponent);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
