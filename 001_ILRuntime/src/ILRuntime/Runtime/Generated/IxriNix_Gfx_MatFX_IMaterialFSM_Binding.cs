/*
 * Lets interpreted ILRuntime code call five methods of IxriNix.Gfx.MatFX.IMaterialFSM directly
 * instead of through reflection. Register looks up each CLR method by name and exact parameter
 * types, closes the generic SetProperty over UnityEngine.Color, and maps each method to a static
 * handler in the AppDomain. Every handler follows the same path. It reads the arguments from the
 * interpreter stack, from the last argument down to the instance, and frees each object slot. It
 * then calls the real method and writes any result into the slot the instance held.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    internal class IxriNix_Gfx_MatFX_IMaterialFSM_Binding
    {
        public static unsafe void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits lookups to members IMaterialFSM declares itself. Public with
            // both Instance and Static lets this one flag set serve every non-generic lookup
            // below.
            BindingFlags flag = (BindingFlags)(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
            MethodBase method;
            Type[] args;
            Type type = typeof(IxriNix.Gfx.MatFX.IMaterialFSM);

            args = new Type[]{typeof(IxriNix.Gfx.MatFX.StateId), typeof(PelroTo.CtrCmd)};
            // Overloads are told apart by the exact parameter types in args, so the order StateId
            // then CtrCmd has to match the declared signature.
            method = type.GetMethod("TryTransTo", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, TryTransTo_0);

            args = new Type[]{typeof(IxriNix.Gfx.MatFX.ColorFX)};
            method = type.GetMethod("StartColorFX", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, StartColorFX_1);

            args = new Type[]{typeof(IxriNix.Gfx.MatFX.MainFX)};
            method = type.GetMethod("SetMainFX", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetMainFX_2);

            // GetMethod cannot select a generic method by closed type arguments, so every open
            // generic definition is grouped by name here and matched further down. GetMethods
            // without flags returns public instance and static methods.
            Dictionary<string, List<MethodInfo>> genericMethods = new Dictionary<string, List<MethodInfo>>();
            List<MethodInfo> lst = null;                    
            foreach(var m in type.GetMethods())
            {
                if(m.IsGenericMethodDefinition)
                {
                    if (!genericMethods.TryGetValue(m.Name, out lst))
                    {
                        lst = new List<MethodInfo>();
                        genericMethods[m.Name] = lst;
                    }
                    lst.Add(m);
                }
            }
            args = new Type[]{typeof(UnityEngine.Color)};
            // If no SetProperty definition exists or none matches, nothing is registered for it
            // and Register continues with SetGroup.
            if(genericMethods.TryGetValue("SetProperty", out lst))
            {
                foreach(var m in lst)
                {
                    // Checks the definition against the generic argument Color, a void return and
                    // parameters (int, Color, int). The first match is closed over Color and
                    // registered, and break skips any remaining candidates.
                    if(m.MatchGenericParameters(args, typeof(void), typeof(int), typeof(UnityEngine.Color), typeof(int)))
                    {
                        method = m.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, SetProperty_3);
                        break;
                    }
                }
            }

            args = new Type[]{typeof(IxriNix.Gfx.MatFX.Group)};
            method = type.GetMethod("SetGroup", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetGroup_4);
        }

        unsafe static StackObject* TryTransTo_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Three slots are consumed: the instance at __esp - 3, StateId at __esp - 2 and CtrCmd
            // at __esp - 1. The bool result overwrites the instance slot as Integer 1 or 0, and
            // returning __ret + 1 leaves exactly that one value on the stack.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // CtrCmd is converted with Default flags, while the enum arguments pass IsEnum |
            // IsValueType; the flags tell CheckCLRTypes how to turn the stored slot value back
            // into the parameter type.
            PelroTo.CtrCmd param = (PelroTo.CtrCmd)typeof(PelroTo.CtrCmd).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            __intp.Free(ptr_of_this_method);
            
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            IxriNix.Gfx.MatFX.StateId param_1 = (IxriNix.Gfx.MatFX.StateId)typeof(IxriNix.Gfx.MatFX.StateId).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // The instance is read last because it sits below all arguments. A null instance here
            // makes the interface call below throw NullReferenceException.
            IxriNix.Gfx.MatFX.IMaterialFSM instance_of_this_method = (IxriNix.Gfx.MatFX.IMaterialFSM)typeof(IxriNix.Gfx.MatFX.IMaterialFSM).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // Argument order is restored here: param_1, from the deeper slot, is the first
            // parameter.
            var result_of_this_method = instance_of_this_method.TryTransTo(param_1, param);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        unsafe static StackObject* StartColorFX_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Two slots are consumed, the instance and the ColorFX. The call's result goes
            // straight into Value, and the slot is marked as Integer.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            IxriNix.Gfx.MatFX.ColorFX param = (IxriNix.Gfx.MatFX.ColorFX)typeof(IxriNix.Gfx.MatFX.ColorFX).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            IxriNix.Gfx.MatFX.IMaterialFSM instance_of_this_method = (IxriNix.Gfx.MatFX.IMaterialFSM)typeof(IxriNix.Gfx.MatFX.IMaterialFSM).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.StartColorFX(param);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        unsafe static StackObject* SetMainFX_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // For a void call, returning __ret (the old instance slot) pops both slots and pushes
            // nothing.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            IxriNix.Gfx.MatFX.MainFX param = (IxriNix.Gfx.MatFX.MainFX)typeof(IxriNix.Gfx.MatFX.MainFX).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            IxriNix.Gfx.MatFX.IMaterialFSM instance_of_this_method = (IxriNix.Gfx.MatFX.IMaterialFSM)typeof(IxriNix.Gfx.MatFX.IMaterialFSM).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.SetMainFX(param);

            return __ret;
        }

        unsafe static StackObject* SetProperty_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Four slots are consumed: the instance, the first int, the Color and the last int.
            // Both ints are read straight from Value without Free, since a primitive lives in the
            // slot itself. The Color is fetched as an object and then freed.
            StackObject* __ret = ILIntepreter.Minus(__esp, 4);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            int param = ptr_of_this_method->Value;
            
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            UnityEngine.Color param_1 = (UnityEngine.Color)typeof(UnityEngine.Color).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            int param_2 = ptr_of_this_method->Value;
            
            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            IxriNix.Gfx.MatFX.IMaterialFSM instance_of_this_method = (IxriNix.Gfx.MatFX.IMaterialFSM)typeof(IxriNix.Gfx.MatFX.IMaterialFSM).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // param_2, from slot __esp - 3, is the first argument and param, from slot __esp - 1,
            // is the last. Swapping them would pass the two ints in reverse.
            instance_of_this_method.SetProperty<UnityEngine.Color>(param_2, param_1, param);

            return __ret;
        }

        unsafe static StackObject* SetGroup_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Same shape as SetMainFX: Group is read as an enum value, the instance sits below it,
            // and the void call leaves nothing on the stack.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            IxriNix.Gfx.MatFX.Group param = (IxriNix.Gfx.MatFX.Group)typeof(IxriNix.Gfx.MatFX.Group).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            IxriNix.Gfx.MatFX.IMaterialFSM instance_of_this_method = (IxriNix.Gfx.MatFX.IMaterialFSM)typeof(IxriNix.Gfx.MatFX.IMaterialFSM).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.SetGroup(param);

            return __ret;
        }



    }
}
