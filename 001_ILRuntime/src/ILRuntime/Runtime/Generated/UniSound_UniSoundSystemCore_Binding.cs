/*
 * Routes calls from interpreted code on UniSound.UniSoundSystemCore straight to the CLR methods.
 * Register looks up GetFreeAudioSource with no parameters, GetGlobalVolume(SoundType) and
 * SetGlobalVolume(SoundType, float) by exact signature, and binds each to a redirection handler.
 * GetFreeAudioSource_0 shows the instance-call pattern: take the target object off the stack,
 * release its slot, make the call, then push the result where the target was.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class UniSound_UniSoundSystemCore_Binding
    {
        
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            Type[] args;
            Type type = typeof(UniSound.UniSoundSystemCore);
            args = new Type[]{};
            method = type.GetMethod("GetFreeAudioSource", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetFreeAudioSource_0);
            // The Type arrays must match the CLR parameter lists exactly, including float as
            // System.Single, or GetMethod finds nothing.
            args = new Type[]{typeof(UniSound.SoundType)};
            method = type.GetMethod("GetGlobalVolume", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetGlobalVolume_1);
            args = new Type[]{typeof(UniSound.SoundType), typeof(System.Single)};
            method = type.GetMethod("SetGlobalVolume", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetGlobalVolume_2);

        }


        static StackObject* GetFreeAudioSource_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The instance is the only stack input, at esp - 1, so the result is written there
            // too. PushObject returns __ret + 1, so the stack height after the call equals the
            // height before it.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);
            StackObject* ptr_of_this_method;
            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // A slot holding another type makes the cast throw InvalidCastException. A null
            // instance throws NullReferenceException at the call below.
            UniSound.UniSoundSystemCore instance_of_this_method = (UniSound.UniSoundSystemCore)typeof(UniSound.UniSoundSystemCore).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            // The slot's managed-stack reference is released before the result overwrites the
            // slot.
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.GetFreeAudioSource();
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

    }
}
