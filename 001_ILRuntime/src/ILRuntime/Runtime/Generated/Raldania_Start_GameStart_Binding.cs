/*
 * Lets interpreted code reach GameStart natively: the static Instance getter, three instance
 * property getters, DestoryBG and the AgreePrivacy field. Register binds each method by name with
 * no parameters. The field gets boxed get/set delegates as well as stack-level copy/assign
 * delegates. None of the instance handlers takes arguments, so each finds its target at esp - 1,
 * frees that slot and overwrites it with any return value; bool results are stored as the integers
 * 0 or 1.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using Raldania.Start;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    internal unsafe class Raldania_Start_GameStart_Binding
    {
        public static void Register(AppDomain domain)
        {
            BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            Type type = typeof(GameStart);
            Type[] parameters;
            MethodBase method;
            FieldInfo field;

            parameters = new Type[0];
            // Property getters are looked up by their accessor method names, get_ followed by the
            // property name.
            method = type.GetMethod("get_Instance", flags, null, parameters, null);
            domain.RegisterCLRMethodRedirection(method, get_Instance_0);

            parameters = new Type[0];
            method = type.GetMethod("get_DisableVoiceSDK", flags, null, parameters, null);
            domain.RegisterCLRMethodRedirection(method, get_DisableVoiceSDK_1);

            parameters = new Type[0];
            method = type.GetMethod("get_DownloaderMark", flags, null, parameters, null);
            domain.RegisterCLRMethodRedirection(method, get_DownloaderMark_2);

            parameters = new Type[0];
            method = type.GetMethod("get_ChanelName", flags, null, parameters, null);
            domain.RegisterCLRMethodRedirection(method, get_ChanelName_3);

            parameters = new Type[0];
            method = type.GetMethod("DestoryBG", flags, null, parameters, null);
            domain.RegisterCLRMethodRedirection(method, DestoryBG_4);

            // With these flags, GetField finds only a public field declared on GameStart; the same
            // FieldInfo is the key for all four field handlers.
            field = type.GetField("AgreePrivacy", flags);
            domain.RegisterCLRFieldGetter(field, get_AgreePrivacy_0);
            domain.RegisterCLRFieldSetter(field, set_AgreePrivacy_0);
            domain.RegisterCLRFieldBinding(field, CopyToStack_AgreePrivacy_0, AssignFromStack_AgreePrivacy_0);
        }

        /// <summary>
        /// Reads the receiver at esp - 1, casts it to GameStart and frees the slot; this holds only
        /// for parameterless instance members, whose receiver is the top slot.
        /// </summary>
        static GameStart PopInstance(ILIntepreter interpreter, StackObject* esp, IList<object> managedStack)
        {
            StackObject* slot = ILIntepreter.Minus(esp, 1);
            GameStart instance = (GameStart)Extensions.CheckCLRTypes(typeof(GameStart), StackObject.ToObject(slot, interpreter.AppDomain, managedStack), Extensions.TypeFlags.Default);
            interpreter.Free(slot);
            return instance;
        }

        static StackObject* get_Instance_0(ILIntepreter interpreter, StackObject* esp, IList<object> managedStack, CLRMethod clrMethod, bool isNewObj)
        {
            // A static getter takes no arguments, so its result goes into the slot at esp.
            StackObject* result = ILIntepreter.Minus(esp, 0);

            GameStart instance = GameStart.Instance;
            return ILIntepreter.PushObject(result, managedStack, instance, false);
        }

        static StackObject* get_DisableVoiceSDK_1(ILIntepreter interpreter, StackObject* esp, IList<object> managedStack, CLRMethod clrMethod, bool isNewObj)
        {
            // The receiver's slot at esp - 1 is reused for the return value after PopInstance has
            // read and freed it.
            StackObject* result = ILIntepreter.Minus(esp, 1);
            GameStart instance = PopInstance(interpreter, esp, managedStack);

            bool disabled = instance.DisableVoiceSDK;

            // True is stored as 1 and false as 0 with an Integer tag; returning result + 1 marks
            // the value as pushed.
            result->ObjectType = ObjectTypes.Integer;
            result->Value      = disabled ? 1 : 0;
            return result + 1;
        }

        static StackObject* get_DownloaderMark_2(ILIntepreter interpreter, StackObject* esp, IList<object> managedStack, CLRMethod clrMethod, bool isNewObj)
        {
            StackObject* result = ILIntepreter.Minus(esp, 1);
            GameStart instance = PopInstance(interpreter, esp, managedStack);

            bool mark = instance.DownloaderMark;

            result->ObjectType = ObjectTypes.Integer;
            result->Value      = mark ? 1 : 0;
            return result + 1;
        }

        static StackObject* get_ChanelName_3(ILIntepreter interpreter, StackObject* esp, IList<object> managedStack, CLRMethod clrMethod, bool isNewObj)
        {
            StackObject* result = ILIntepreter.Minus(esp, 1);
            GameStart instance = PopInstance(interpreter, esp, managedStack);

            string channelName = instance.ChanelName;
            // The string takes the receiver's place on the stack and is held through managedStack.
            return ILIntepreter.PushObject(result, managedStack, channelName, false);
        }

        static StackObject* DestoryBG_4(ILIntepreter interpreter, StackObject* esp, IList<object> managedStack, CLRMethod clrMethod, bool isNewObj)
        {
            // A void instance call makes the receiver's slot the new top, so nothing is left on
            // the stack.
            StackObject* result = ILIntepreter.Minus(esp, 1);
            GameStart instance = PopInstance(interpreter, esp, managedStack);

            instance.DestoryBG();
            return result;
        }

        /// <summary>
        /// Boxed path: returns the field value as an object for access outside the stack.
        /// </summary>
        static object get_AgreePrivacy_0(ref object target)
        {
            return ((GameStart)target).AgreePrivacy;
        }

        /// <summary>
        /// Fast path: writes the field straight into the destination slot as integer 1 or 0 and
        /// returns the next free slot.
        /// </summary>
        static StackObject* CopyToStack_AgreePrivacy_0(ref object target, ILIntepreter interpreter, StackObject* destination, IList<object> managedStack)
        {
            bool agreed = ((GameStart)target).AgreePrivacy;

            destination->ObjectType = ObjectTypes.Integer;
            destination->Value      = agreed ? 1 : 0;
            return destination + 1;
        }

        /// <summary>
        /// Unboxes value as bool, so a boxed value of any other type throws InvalidCastException.
        /// </summary>
        static void set_AgreePrivacy_0(ref object target, object value)
        {
            ((GameStart)target).AgreePrivacy = (bool)value;
        }

        static StackObject* AssignFromStack_AgreePrivacy_0(ref object target, ILIntepreter interpreter, StackObject* source, IList<object> managedStack)
        {
            // Only a stored 1 reads as true; any other value, such as 2, sets the field to false.
            // The source pointer is returned unchanged.
            bool agreed = source->Value == 1;
            ((GameStart)target).AgreePrivacy = agreed;
            return source;
        }
    }
}
