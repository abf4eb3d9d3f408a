/*
 * Registers redirections so interpreted script calls to four EntityFSM methods and its (Entity,
 * int) constructor run these static stubs instead of going through reflection. Register looks each
 * member up by its exact parameter types, which keeps the two TryTransTo overloads apart, and
 * hands the matching stub to the AppDomain. Each stub reads its arguments off the interpreter
 * stack from the top down, so the last argument is at __esp minus one and the instance is deepest.
 * It then makes the direct CLR call. The result overwrites the lowest consumed slot, and the
 * pointer one past it becomes the new stack top.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using PelroTo;
using UnityEngine;
using ILRuntime.Runtime.Generated;
namespace ILRuntime.Runtime.Generated
{
    internal unsafe class PelroTo_EntityFSM_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly keeps inherited members out, so only members declared on EntityFSM
            // itself match; Instance and Static together let one flag set serve every lookup here.
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            System.Type[] args;
            Type type = typeof(PelroTo.EntityFSM);
            // The (uint, object) overload of TryTransTo; the (EntityState, CtrCmd) overload below
            // is registered to a separate stub, so script calls are routed by signature.
            args = new System.Type[]{typeof(System.UInt32), typeof(System.Object)};
            method = type.GetMethod("TryTransTo", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, TryTransTo_0);
            args = new System.Type[]{};
            method = type.GetMethod("GetCurrentState", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetCurrentState_1);
            args = new System.Type[]{typeof(PelroTo.EntityState), typeof(PelroTo.CtrCmd)};
            method = type.GetMethod("TryTransTo", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, TryTransTo_2);
            args = new System.Type[]{typeof(PelroTo.EntityState)};
            method = type.GetMethod("SetDefaultStateId", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetDefaultStateId_3);

            args = new System.Type[]{typeof(PelroTo.Entity), typeof(System.Int32)};
            // Constructors go through the same redirection table; Ctor_0 builds the object itself
            // and does not consult isNewObj.
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);

        }


        static StackObject* TryTransTo_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Three slots are consumed (instance, code, type), and the boolean result replaces the
            // instance slot. Example: with __esp at slot 10, the instance, code and type sit at 7,
            // 8 and 9, the result goes into 7, and the returned top is 8.
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            System.Object @type = (System.Object)typeof(System.Object).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // The uint is stored inline in the slot's Value and only cast back, so this slot is
            // read but not freed.
            System.UInt32 @code = (uint)ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            PelroTo.EntityFSM instance_of_this_method = (PelroTo.EntityFSM)typeof(PelroTo.EntityFSM).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.TryTransTo(@code, @type);

            // The interpreter represents bool as an Integer slot holding 1 or 0.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        static StackObject* GetCurrentState_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);


            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            PelroTo.EntityFSM instance_of_this_method = (PelroTo.EntityFSM)typeof(PelroTo.EntityFSM).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.GetCurrentState();
            object obj_result_of_this_method = result_of_this_method;
            // If the current state is an adaptor wrapping a script-defined object, the wrapped
            // ILInstance is pushed so script code gets its own instance rather than the adaptor.
            if(obj_result_of_this_method is CrossBindingAdaptorType)
            {    
                return ILIntepreter.PushObject(__ret, __mStack, ((CrossBindingAdaptorType)obj_result_of_this_method).ILInstance);
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static StackObject* TryTransTo_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 3);

            PelroTo.CtrCmd @ctrCmd = (PelroTo.CtrCmd)typeof(PelroTo.CtrCmd).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 1), __domain, __mStack));
            __intp.Free(ILIntepreter.Minus(__esp, 1));
            // The enum and value-type flags let CheckCLRTypes turn the integer the interpreter
            // stores for an enum back into an EntityState.
            PelroTo.EntityState @state = (PelroTo.EntityState)typeof(PelroTo.EntityState).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 2), __domain, __mStack), Extensions.TypeFlags.IsEnum | Extensions.TypeFlags.IsValueType);
            __intp.Free(ILIntepreter.Minus(__esp, 2));

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            PelroTo.EntityFSM instance_of_this_method = (PelroTo.EntityFSM)typeof(PelroTo.EntityFSM).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.TryTransTo(state, ctrCmd);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        static StackObject* SetDefaultStateId_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Two slots are consumed, the instance and the state, and the bool result overwrites
            // the instance slot.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            PelroTo.EntityState @defaultState = (PelroTo.EntityState)typeof(PelroTo.EntityState).CheckCLRTypes(StackObject.ToObject(ILIntepreter.Minus(__esp, 1), __domain, __mStack), Extensions.TypeFlags.IsEnum | Extensions.TypeFlags.IsValueType);
            __intp.Free(ILIntepreter.Minus(__esp, 1));

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            PelroTo.EntityFSM instance_of_this_method = (PelroTo.EntityFSM)typeof(PelroTo.EntityFSM).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.SetDefaultStateId(defaultState);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }


        static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // A constructor has no instance slot, so only the two arguments are consumed and the
            // new EntityFSM is pushed where owner was.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // initFsmId is read straight from the slot's Value; only the owner slot, which refers
            // to a managed object, is freed.
            System.Int32 @initFsmId = ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            PelroTo.Entity @owner = (PelroTo.Entity)typeof(PelroTo.Entity).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);


            var result_of_this_method = new PelroTo.EntityFSM(@owner, @initFsmId);
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
