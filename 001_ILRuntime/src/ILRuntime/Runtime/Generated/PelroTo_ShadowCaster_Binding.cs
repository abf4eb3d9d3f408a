/*
 * Lets interpreted script code read and write ShadowCaster settings and call SetOwner without
 * reflection. Register binds five members to handlers by exact name and parameter list: the static
 * globalQuality getter and setter, the static technique setter, and the instance SetOwner and
 * fsLayerMask setter. Each handler reads its arguments from the top of the interpreter stack
 * downward, last argument first. It converts each one to its CLR type, frees each slot it converts
 * through CheckCLRTypes, then calls the member and returns the stack pointer the caller resumes
 * from.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    unsafe class PelroTo_ShadowCaster_Binding
    {
        /// <summary>
        /// Property accessors are looked up by their compiled get_/set_ names; the empty argument
        /// array selects the parameterless getter.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static;
            MethodBase method;
            Type[] args;
            Type type = typeof(global::PelroTo.ShadowCaster);
            args = new Type[]{};
            method = type.GetMethod("get_globalQuality", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_globalQuality_0);
            args = new Type[]{typeof(global::PelroTo.ShadowCaster.ShadowQuality)};
            method = type.GetMethod("set_globalQuality", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_globalQuality_1);
            args = new Type[]{typeof(global::PelroTo.ShadowCaster.ShadowTechnique)};
            method = type.GetMethod("set_technique", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_technique_2);
            args = new Type[]{typeof(global::PelroTo.ModelInfoCache), typeof(global::PelroTo.ShadowCaster.ShadowQuality), typeof(System.Boolean)};
            method = type.GetMethod("SetOwner", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetOwner_3);
            args = new Type[]{typeof(UnityEngine.LayerMask)};
            method = type.GetMethod("set_fsLayerMask", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_fsLayerMask_4);
        }


        static StackObject* get_globalQuality_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // A static getter with no parameters consumes no slots, so the result is written at
            // the current top.
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);

            global::PelroTo.ShadowCaster.ShadowQuality result_of_this_method = global::PelroTo.ShadowCaster.globalQuality;

            // PushObject stores the enum result in the slot at __ret and returns the pointer just
            // above it, leaving exactly one value on the stack.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method, false);
        }

        static StackObject* set_globalQuality_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Static setter: only the value slot is consumed, so the frame starts one slot below
            // the top.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);


            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The flags tell CheckCLRTypes the target is an enum value type before the cast to
            // ShadowQuality.
            global::PelroTo.ShadowCaster.ShadowQuality @value = (global::PelroTo.ShadowCaster.ShadowQuality)typeof(global::PelroTo.ShadowCaster.ShadowQuality).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            global::PelroTo.ShadowCaster.globalQuality = @value;

            return __ret;
        }

        static StackObject* set_technique_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Same static-setter layout as set_globalQuality_1, with the value converted to
            // ShadowTechnique.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);


            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::PelroTo.ShadowCaster.ShadowTechnique @value = (global::PelroTo.ShadowCaster.ShadowTechnique)typeof(global::PelroTo.ShadowCaster.ShadowTechnique).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            global::PelroTo.ShadowCaster.technique = @value;

            return __ret;
        }

        static StackObject* SetOwner_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Three parameters plus the instance take four slots: forceUpdateImmedately at esp-1,
            // lightQuality at esp-2, owner at esp-3 and the instance at esp-4, which is why the
            // reads run from 1 to 4.
            StackObject* __ret = ILIntepreter.Minus(__esp, 4);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // Only a slot value of 1 gives true.
            System.Boolean forceUpdateImmedately = ptr_of_this_method->Value == 1;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.ShadowCaster.ShadowQuality lightQuality = (global::PelroTo.ShadowCaster.ShadowQuality)typeof(global::PelroTo.ShadowCaster.ShadowQuality).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 3);
            // Reference-type argument, so CheckCLRTypes gets no type flags.
            global::PelroTo.ModelInfoCache owner = (global::PelroTo.ModelInfoCache)typeof(global::PelroTo.ModelInfoCache).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 4);
            global::PelroTo.ShadowCaster instance_of_this_method = (global::PelroTo.ShadowCaster)typeof(global::PelroTo.ShadowCaster).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            // Arguments go back in declaration order even though they were read in reverse.
            instance_of_this_method.SetOwner(owner, lightQuality, forceUpdateImmedately);

            return __ret;
        }

        static StackObject* set_fsLayerMask_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Instance setter: the value is at esp-1 and the instance at esp-2, so two slots are
            // popped.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);


            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // LayerMask is a struct, so only IsValueType is passed, without IsEnum.
            UnityEngine.LayerMask @value = (UnityEngine.LayerMask)typeof(UnityEngine.LayerMask).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::PelroTo.ShadowCaster instance_of_this_method = (global::PelroTo.ShadowCaster)typeof(global::PelroTo.ShadowCaster).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.fsLayerMask = value;

            return __ret;
        }



    }
}
