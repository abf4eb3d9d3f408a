/*
 * Lets scripts run by the ILRuntime interpreter call some generic
 * UnityEngine.Playables.PlayableExtensions methods directly on the host. Register first groups the
 * type's public generic method definitions by name. It then closes chosen ones over Playable or
 * AnimationMixerPlayable and maps each closed method to a static handler through
 * RegisterCLRMethodRedirection. The handlers read their arguments off the interpreter's
 * StackObject stack and call the real extension method. They write the result into the slot where
 * the first argument lay and return the new stack top.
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
    unsafe partial class UnityEngine_Playables_PlayableExtensions_Binding
    {
        /// <summary>
        /// Builds every redirection in one pass over the type. A name that isn't found, or a
        /// definition whose signature doesn't match, is skipped without error, and that call gets
        /// no redirection.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            Type t = typeof(UnityEngine.Playables.PlayableExtensions);
            MethodBase method;
            Type[] args;
            // Maps a method name to all generic definitions sharing it, since overloads share one
            // name. Non-generic methods are left out because only closed generic instantiations
            // are bound here.
            var lst = new Dictionary<string, List<MethodInfo>>();
            List<MethodInfo> lstM = null;
            // GetMethods returns public methods only, so only public generic definitions can be
            // matched.
            foreach (var m in t.GetMethods())
            {
                if (m.IsGenericMethodDefinition)
                {
                    if (!lst.TryGetValue(m.Name, out lstM))
                    {
                        lstM = new List<MethodInfo>();
                        lst[m.Name] = lstM;
                    }
                    lstM.Add(m);
                }
            }
            // args holds the type arguments that close the definition. MatchGenericParameters
            // checks them together with the expected return type and parameter types, here void
            // SetInputWeight<AnimationMixerPlayable>(AnimationMixerPlayable, int, float).
            args = new Type[]{typeof(UnityEngine.Animations.AnimationMixerPlayable)};
            if (lst.TryGetValue("SetInputWeight", out lstM))
            {
                foreach (var m in lstM)
                {
                    if (m.MatchGenericParameters(args, typeof(void), typeof(UnityEngine.Animations.AnimationMixerPlayable), typeof(System.Int32), typeof(System.Single)))
                    {
                        method = m.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, SetInputWeight_0);
                        // break keeps only the first definition that matches, so each closed
                        // signature gets exactly one handler.
                        break;
                    }
                }
            }
            args = new Type[]{typeof(UnityEngine.Animations.AnimationMixerPlayable)};
            if (lst.TryGetValue("GetInput", out lstM))
            {
                foreach (var m in lstM)
                {
                    if (m.MatchGenericParameters(args, typeof(UnityEngine.Playables.Playable), typeof(UnityEngine.Animations.AnimationMixerPlayable), typeof(System.Int32)))
                    {
                        method = m.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, GetInput_1);
                        break;
                    }
                }
            }
            // IsValid is closed over the plain Playable struct here and over
            // AnimationMixerPlayable further down, giving two distinct methods with separate
            // handlers.
            args = new Type[]{typeof(UnityEngine.Playables.Playable)};
            if (lst.TryGetValue("IsValid", out lstM))
            {
                foreach (var m in lstM)
                {
                    if (m.MatchGenericParameters(args, typeof(System.Boolean), typeof(UnityEngine.Playables.Playable)))
                    {
                        method = m.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, IsValid_2);
                        break;
                    }
                }
            }
            args = new Type[]{typeof(UnityEngine.Playables.Playable)};
            if (lst.TryGetValue("SetTime", out lstM))
            {
                foreach (var m in lstM)
                {
                    if (m.MatchGenericParameters(args, typeof(void), typeof(UnityEngine.Playables.Playable), typeof(System.Double)))
                    {
                        method = m.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, SetTime_3);
                        break;
                    }
                }
            }
            // SetTime is looked up a second time with a different type argument. The same
            // definition closed over AnimationMixerPlayable is a different method from the
            // Playable one, so it gets its own handler.
            args = new Type[]{typeof(UnityEngine.Animations.AnimationMixerPlayable)};
            if (lst.TryGetValue("SetTime", out lstM))
            {
                foreach (var m in lstM)
                {
                    if (m.MatchGenericParameters(args, typeof(void), typeof(UnityEngine.Animations.AnimationMixerPlayable), typeof(System.Double)))
                    {
                        method = m.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, SetTime_4);
                        break;
                    }
                }
            }
            args = new Type[]{typeof(UnityEngine.Animations.AnimationMixerPlayable)};
            if (lst.TryGetValue("IsValid", out lstM))
            {
                foreach (var m in lstM)
                {
                    if (m.MatchGenericParameters(args, typeof(System.Boolean), typeof(UnityEngine.Animations.AnimationMixerPlayable)))
                    {
                        method = m.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, IsValid_5);
                        break;
                    }
                }
            }
            args = new Type[]{typeof(UnityEngine.Animations.AnimationMixerPlayable)};
            if (lst.TryGetValue("GetInputCount", out lstM))
            {
                foreach (var m in lstM)
                {
                    if (m.MatchGenericParameters(args, typeof(System.Int32), typeof(UnityEngine.Animations.AnimationMixerPlayable)))
                    {
                        method = m.MakeGenericMethod(args);
                        app.RegisterCLRMethodRedirection(method, GetInputCount_6);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Arguments were pushed in call order, so with two arguments the index sits at esp-1 and
        /// the playable at esp-2. __ret is set to esp-2 so the result overwrites the consumed
        /// arguments.
        /// </summary>
        static StackObject* GetInput_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // An int is held inline in the slot's Value, so it is read without going through
            // __mStack and needs no conversion.
            System.Int32 @index = ptr_of_this_method->Value;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // ToObject reads the slot as an object, consulting __mStack for values kept there.
            // CheckCLRTypes converts that object to the CLR value type before the cast.
            UnityEngine.Animations.AnimationMixerPlayable @playable = (UnityEngine.Animations.AnimationMixerPlayable)typeof(UnityEngine.Animations.AnimationMixerPlayable).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            // Frees the slot's storage once its value has been copied into the local.
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = UnityEngine.Playables.PlayableExtensions.GetInput<UnityEngine.Animations.AnimationMixerPlayable>(@playable, @index);

            // Playable is a struct, so the result goes back through PushObject. Its return value
            // is the stack top after the result, which is handed back to the interpreter.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// With a single argument, the argument slot and the result slot are both esp-1.
        /// </summary>
        static StackObject* IsValid_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UnityEngine.Playables.Playable @playable = (UnityEngine.Playables.Playable)typeof(UnityEngine.Playables.Playable).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = UnityEngine.Playables.PlayableExtensions.IsValid<UnityEngine.Playables.Playable>(@playable);

            // Booleans go back as Integer slots, with true stored as 1 and false as 0. Returning
            // __ret + 1 leaves exactly one result slot above where the arguments began.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// Same steps as IsValid_2, but for the instantiation closed over AnimationMixerPlayable
        /// that was registered under IsValid with that type argument.
        /// </summary>
        static StackObject* IsValid_5(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UnityEngine.Animations.AnimationMixerPlayable @playable = (UnityEngine.Animations.AnimationMixerPlayable)typeof(UnityEngine.Animations.AnimationMixerPlayable).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = UnityEngine.Playables.PlayableExtensions.IsValid<UnityEngine.Animations.AnimationMixerPlayable>(@playable);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        /// <summary>
        /// GetInputCount returns an int, which is written straight into Value. For example, a mixer
        /// with 3 inputs leaves an Integer slot holding 3 at esp-1 and returns the pointer just
        /// above it.
        /// </summary>
        static StackObject* GetInputCount_6(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UnityEngine.Animations.AnimationMixerPlayable @playable = (UnityEngine.Animations.AnimationMixerPlayable)typeof(UnityEngine.Animations.AnimationMixerPlayable).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = UnityEngine.Playables.PlayableExtensions.GetInputCount<UnityEngine.Animations.AnimationMixerPlayable>(@playable);

            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

    }
}
