/*
 * Exposes five VFXPlayer members to ILRuntime-interpreted code through native redirections, so
 * calls skip reflection. Register looks up each method by its exact signature and binds it to a
 * static handler. At call time each handler reads its arguments from the interpreter stack, where
 * the instance sits one slot below the first argument. It then calls the VFXPlayer member, frees
 * the slots it used and writes any return value into the lowest of them. Play is the only handler
 * that must also copy a by-ref argument back to wherever the caller's reference points.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using PelroTo.VFX;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    internal class VFXPlayer_Binding
    {
        public static unsafe void Register(AppDomain app)
        {
            // DeclaredOnly together with Instance and Static means the lookups find only members
            // declared on VFXPlayer itself, not inherited ones.
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            Type[] args;
            Type type = typeof(VFXPlayer);

            args = new Type[] { typeof(uint) };
            method = type.GetMethod("Stop", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Stop_0);

            args = new Type[] { typeof(uint) };
            method = type.GetMethod("SeparateBindedVFXId", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SeparateBindedVFXId_1);

            args = new Type[0];
            method = type.GetMethod("StopAll", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, StopAll_2);

            // Play takes its parameter by ref, so the lookup must use the by-ref type;
            // typeof(VFXPlayParams) alone would not match that signature.
            args = new Type[] { typeof(VFXPlayParams).MakeByRefType() };
            method = type.GetMethod("Play", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Play_3);

            args = new Type[0];
            // get_player is the getter name of the player property, so this redirection covers
            // property reads from script code.
            method = type.GetMethod("get_player", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_player_4);
        }

        private static unsafe StackObject* Stop_0(ILIntepreter intp, StackObject* esp, IList<object> mStack, CLRMethod method, bool isNewObj)
        {
            AppDomain appdomain = intp.AppDomain;
            // For an instance call with one argument, esp-2 holds the instance and esp-1 holds
            // vfxId; the result overwrites the instance slot, so ret is esp-2 and the caller's new
            // stack top is ret+1.
            StackObject* ret = ILIntepreter.Minus(esp, 2);

            StackObject* ptr = ILIntepreter.Minus(esp, 1);
            // The slot stores an int and the cast reinterprets its bits, so an id of 4294967295 is
            // held as -1 in Value and comes back out here as 4294967295.
            uint vfxId = (uint)ptr->Value;

            ptr = ILIntepreter.Minus(esp, 2);
            VFXPlayer instance = (VFXPlayer)typeof(VFXPlayer).CheckCLRTypes(StackObject.ToObject(ptr, appdomain, mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            intp.Free(ptr);

            bool result = instance.Stop(vfxId);

            // bool results travel as Integer slots, with 1 for true and 0 for false.
            ret->ObjectType = ObjectTypes.Integer;
            ret->Value = result ? 1 : 0;
            return ret + 1;
        }

        private static unsafe StackObject* SeparateBindedVFXId_1(ILIntepreter intp, StackObject* esp, IList<object> mStack, CLRMethod method, bool isNewObj)
        {
            AppDomain appdomain = intp.AppDomain;
            // Same layout as Stop_0: instance at esp-2, id at esp-1, and the result written over
            // the instance slot.
            StackObject* ret = ILIntepreter.Minus(esp, 2);

            StackObject* ptr = ILIntepreter.Minus(esp, 1);
            uint vfxId = (uint)ptr->Value;

            ptr = ILIntepreter.Minus(esp, 2);
            VFXPlayer instance = (VFXPlayer)typeof(VFXPlayer).CheckCLRTypes(StackObject.ToObject(ptr, appdomain, mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            intp.Free(ptr);

            bool result = instance.SeparateBindedVFXId(vfxId);

            ret->ObjectType = ObjectTypes.Integer;
            ret->Value = result ? 1 : 0;
            return ret + 1;
        }

        private static unsafe StackObject* StopAll_2(ILIntepreter intp, StackObject* esp, IList<object> mStack, CLRMethod method, bool isNewObj)
        {
            AppDomain appdomain = intp.AppDomain;
            // With no arguments the instance sits at esp-1, so that one slot is both the input and
            // the slot the count is written into.
            StackObject* ret = ILIntepreter.Minus(esp, 1);

            StackObject* ptr = ILIntepreter.Minus(esp, 1);
            VFXPlayer instance = (VFXPlayer)typeof(VFXPlayer).CheckCLRTypes(StackObject.ToObject(ptr, appdomain, mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            intp.Free(ptr);

            int stoppedCount = instance.StopAll();

            ret->ObjectType = ObjectTypes.Integer;
            ret->Value = stoppedCount;
            return ret + 1;
        }

        private static unsafe StackObject* Play_3(ILIntepreter intp, StackObject* esp, IList<object> mStack, CLRMethod method, bool isNewObj)
        {
            AppDomain appdomain = intp.AppDomain;
            StackObject* ptr;
            // Instance at esp-2 and the by-ref VFXPlayParams at esp-1; RetriveObject follows the
            // reference to read the value it points to.
            StackObject* ret = ILIntepreter.Minus(esp, 2);

            ptr = ILIntepreter.Minus(esp, 1);
            VFXPlayParams playParams = (VFXPlayParams)typeof(VFXPlayParams).CheckCLRTypes(intp.RetriveObject(ptr, mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);

            ptr = ILIntepreter.Minus(esp, 2);
            // The instance slot is not freed here; both slots are kept until the by-ref write-back
            // below has finished.
            VFXPlayer instance = (VFXPlayer)typeof(VFXPlayer).CheckCLRTypes(StackObject.ToObject(ptr, appdomain, mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);

            // Play gets a reference to the local playParams, so anything it assigns to the
            // parameter lands in this local; script code sees it only through the write-back that
            // follows.
            uint vfxId = instance.Play(ref playParams);

            ptr = ILIntepreter.Minus(esp, 1);
            // The argument slot records what kind of location the script passed by ref; each case
            // stores playParams back into that location.
            switch (ptr->ObjectType)
            {
                // A local or argument: ResolveReference finds the target slot; object-typed slots
                // get the value in mStack, other slots get it unboxed in place.
                case ObjectTypes.StackObjectReference:
                    {
                        StackObject* dst = ILIntepreter.ResolveReference(ptr);
                        object value = playParams;
                        if (dst->ObjectType >= ObjectTypes.Object)
                        {
                            // An adaptor-wrapped value is stored as its underlying interpreted
                            // instance, so script code gets back its own object.
                            if (value is CrossBindingAdaptorType)
                            {
                                value = ((CrossBindingAdaptorType)value).ILInstance;
                            }
                            mStack[dst->Value] = value;
                        }
                        else
                        {
                            ILIntepreter.UnboxObject(dst, value, mStack, appdomain);
                        }
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        // A field of an object: Value locates the owner in mStack and ValueLow is
                        // the field index; interpreted owners are indexed directly, CLR owners go
                        // through their CLRType.
                        object owner = mStack[ptr->Value];
                        if (owner is ILTypeInstance)
                        {
                            ((ILTypeInstance)owner)[ptr->ValueLow] = playParams;
                        }
                        else
                        {
                            (appdomain.GetType(owner.GetType()) as CLRType).SetFieldValue(ptr->ValueLow, ref owner, playParams, false);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // A static field: Value identifies the owner type and ValueLow is the
                        // field index.
                        IType ownerType = appdomain.GetType(ptr->Value);
                        if (ownerType is ILType)
                        {
                            ((ILType)ownerType).StaticInstance[ptr->ValueLow] = playParams;
                        }
                        else
                        {
                            ((CLRType)ownerType).SetStaticFieldValue(ptr->ValueLow, playParams);
                        }
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    {
                        // An array element: Value locates the array in mStack and ValueLow is the
                        // element index.
                        VFXPlayParams[] array = mStack[ptr->Value] as VFXPlayParams[];
                        array[ptr->ValueLow] = playParams;
                    }
                    break;
            }

            // Both slots are freed only now, after the write-back has read the by-ref slot.
            intp.Free(ptr);
            ptr = ILIntepreter.Minus(esp, 2);
            intp.Free(ptr);

            ret->ObjectType = ObjectTypes.Integer;
            // The uint id is stored as an int with its bits kept; for example, 2147483648 is held
            // as -2147483648.
            ret->Value = (int)vfxId;
            return ret + 1;
        }

        private static unsafe StackObject* get_player_4(ILIntepreter intp, StackObject* esp, IList<object> mStack, CLRMethod method, bool isNewObj)
        {
            AppDomain appdomain = intp.AppDomain;
            // The property getter has no arguments, so the instance slot at esp-1 receives the
            // returned BindVFXContainer.
            StackObject* ret = ILIntepreter.Minus(esp, 1);

            StackObject* ptr = ILIntepreter.Minus(esp, 1);
            VFXPlayer instance = (VFXPlayer)typeof(VFXPlayer).CheckCLRTypes(StackObject.ToObject(ptr, appdomain, mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.Default);
            intp.Free(ptr);

            BindVFXContainer player = instance.player;
            // PushObject stores player in the ret slot and returns the next free slot; the value
            // is pushed with no adaptor unwrapping.
            return ILIntepreter.PushObject(ret, mStack, player, false);
        }
    }
}
