/*
 * Exposes NpcSkinUI members to interpreted code by registering native redirections for a
 * SetSkinUIBySize overload taking (Transform, float, string, WrapMode) and for the (int, Usage)
 * constructor. Ctor_0 pulls the constructor arguments from the interpreter stack, builds the
 * object natively and pushes it back as the result.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class NpcSkinUI_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            MethodBase method;
            Type[] args;
            Type type = typeof(NpcSkinUI);
            args = new Type[] { typeof(UnityEngine.Transform), typeof(System.Single), typeof(System.String), typeof(UnityEngine.WrapMode) };
            method = type.GetMethod("SetSkinUIBySize", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetSkinUIBySize_0);

            // The constructor is looked up by its exact parameter types, so any change to its
            // signature makes this lookup find nothing.
            args = new Type[] { typeof(System.Int32), typeof(PelnoTra.EquipTool.Usage) };
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);


        }

        /// <summary>
        /// Arguments are pushed left to right, so usage, the last one, is at esp-1 and id is at
        /// esp-2. Both slots are consumed and the new object is written at esp-2, leaving one slot
        /// for the result.
        /// </summary>
        static unsafe StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            PelnoTra.EquipTool.Usage @usage = (PelnoTra.EquipTool.Usage)typeof(PelnoTra.EquipTool.Usage).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // The int is held inline in the slot's Value field, so it is read directly rather than
            // through ToObject.
            System.Int32 @id = ptr_of_this_method->Value;

            var result_of_this_method = new NpcSkinUI(@id, @usage);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }


    }
}
