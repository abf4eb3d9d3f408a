/*
 * Redirects interpreted calls to SceneVFXRoot methods onto the real object. Register finds each
 * target by name and exact parameter types, then registers its redirect with the AppDomain.
 * SetLOD_0 takes its int argument and the instance from the two top stack slots and calls SetLOD.
 * It then writes the bool result as an integer into the slot where the instance was.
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
    unsafe partial class SceneVFXRoot_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;

            MethodBase method;
            Type[] args;
            Type type = typeof(SceneVFXRoot);
            // Each args array pins one overload: SetLOD taking an int, the particleDensity setter
            // taking a float, and the parameterless particleDensity getter.
            args = new Type[]{typeof(System.Int32)};
            method = type.GetMethod("SetLOD", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetLOD_0);
            args = new Type[]{typeof(System.Single)};
            method = type.GetMethod("set_particleDensity", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_particleDensity_1);
            args = new Type[]{};
            method = type.GetMethod("get_particleDensity", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_particleDensity_2);
        }
        static StackObject* SetLOD_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // The call consumes two slots, the instance first and then lod, so the result goes
            // into the lower one at __esp - 2.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The int argument is read straight from the top slot's Value word.
            System.Int32 @lod = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // The instance slot is resolved to an object, adapted to SceneVFXRoot, and then freed,
            // because the result will overwrite it.
            SceneVFXRoot instance_of_this_method = (SceneVFXRoot)typeof(SceneVFXRoot).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.SetLOD(@lod);
            __ret->ObjectType = ObjectTypes.Integer;
            // The bool result is stored in an Integer slot as 1 for true and 0 for false, and one
            // slot is used, hence __ret + 1.
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }
    }
}
