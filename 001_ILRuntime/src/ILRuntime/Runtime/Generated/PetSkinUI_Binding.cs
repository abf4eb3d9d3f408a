/*
 * Registers native redirections for PetSkinUI's SetSkinUIByHeight and SetSkinUIBySize overloads,
 * both taking (Transform, float, string, WrapMode), and for its (int, Usage, bool) constructor.
 * Ctor_0 reads the three constructor arguments off the interpreter stack and pushes the
 * constructed object back in their place.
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
    unsafe partial class PetSkinUI_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            MethodBase method;
            Type[] args;
            Type type = typeof(PetSkinUI);
            args = new Type[] { typeof(UnityEngine.Transform), typeof(System.Single), typeof(System.String), typeof(UnityEngine.WrapMode) };
            method = type.GetMethod("SetSkinUIByHeight", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetSkinUIByHeight_0);
            args = new Type[] { typeof(UnityEngine.Transform), typeof(System.Single), typeof(System.String), typeof(UnityEngine.WrapMode) };
            method = type.GetMethod("SetSkinUIBySize", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetSkinUIBySize_1);

            // The constructor match needs all three parameter types, so an overload without the
            // bool is not picked up here.
            args = new Type[] { typeof(System.Int32), typeof(PelnoTra.EquipTool.Usage), typeof(System.Boolean) };
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);


        }

        /// <summary>
        /// There are three argument slots: clearAll at esp-1, usage at esp-2 and id at esp-3. The
        /// result replaces them starting at esp-3.
        /// </summary>
        static unsafe StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Booleans arrive as integers, and only exactly 1 counts as true. The bool and int
            // slots are read from Value directly, and only the enum slot goes through ToObject and
            // Free.
            System.Boolean @clearAll = ptr_of_this_method->Value == 1;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            PelnoTra.EquipTool.Usage @usage = (PelnoTra.EquipTool.Usage)typeof(PelnoTra.EquipTool.Usage).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            System.Int32 @id = ptr_of_this_method->Value;

            var result_of_this_method = new PetSkinUI(@id, @usage, @clearAll);

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }


    }
}
