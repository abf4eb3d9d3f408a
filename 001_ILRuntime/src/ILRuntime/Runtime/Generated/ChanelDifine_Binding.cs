/*
 * Gives interpreted code access to ChanelDifine's static state. Register redirects the GameId
 * getter. For each of the four static fields it installs a boxed getter and setter plus a pair
 * that reads the field into an interpreter stack slot or writes it from one. The members are
 * static, so each accessor ignores its object reference o. Enum fields pass through as objects,
 * while the int and bool fields pass as raw integers in the slot's Value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    internal unsafe class ChanelDifine_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            Type type = typeof(ChanelDifine);

            // GameId is a static property, so it is looked up by its accessor name with an empty
            // parameter list.
            MethodBase method = type.GetMethod("get_GameId", flag, null, new Type[0], null);
            app.RegisterCLRMethodRedirection(method, get_GameId_0);

            // Static fields are found because flag includes BindingFlags.Static.
            FieldInfo field = type.GetField("CurChanelType", flag);
            app.RegisterCLRFieldGetter(field, get_CurChanelType_0);
            app.RegisterCLRFieldSetter(field, set_CurChanelType_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_CurChanelType_0, AssignFromStack_CurChanelType_0);

            field = type.GetField("CurSubChannelId", flag);
            app.RegisterCLRFieldGetter(field, get_CurSubChannelId_1);
            app.RegisterCLRFieldSetter(field, set_CurSubChannelId_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_CurSubChannelId_1, AssignFromStack_CurSubChannelId_1);

            field = type.GetField("isQuitGame", flag);
            app.RegisterCLRFieldGetter(field, get_isQuitGame_2);
            app.RegisterCLRFieldSetter(field, set_isQuitGame_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_isQuitGame_2, AssignFromStack_isQuitGame_2);

            field = type.GetField("CurPlatformType", flag);
            app.RegisterCLRFieldGetter(field, get_CurPlatformType_3);
            app.RegisterCLRFieldSetter(field, set_CurPlatformType_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_CurPlatformType_3, AssignFromStack_CurPlatformType_3);
        }

        private static StackObject* get_GameId_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            // Minus by 0: a static getter has no instance or arguments, so the result goes into
            // the current top slot.
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);
            // The int is written straight into the slot and tagged as Integer, with no boxing.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = ChanelDifine.GameId;
            // Returning one past the written slot tells the interpreter that exactly one value was
            // pushed.
            return __ret + 1;
        }

        private static object get_CurChanelType_0(ref object o)
        {
            return ChanelDifine.CurChanelType;
        }

        private static StackObject* CopyToStack_CurChanelType_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            ChanelType chanelType = ChanelDifine.CurChanelType;
            // An enum is pushed through the object path, unlike the raw integer slots used for the
            // int and bool fields.
            return ILIntepreter.PushObject(__ret, __mStack, chanelType, false);
        }

        private static void set_CurChanelType_0(ref object o, object v)
        {
            ChanelDifine.CurChanelType = (ChanelType)v;
        }

        private static StackObject* AssignFromStack_CurChanelType_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            object value = StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack);
            // The incoming value is checked with the IsEnum and IsValueType flags before the cast
            // to ChanelType.
            ChanelDifine.CurChanelType = (ChanelType)typeof(ChanelType).CheckCLRTypes(value, Extensions.TypeFlags.IsEnum | Extensions.TypeFlags.IsValueType);
            return ptr_of_this_method;
        }

        private static object get_CurSubChannelId_1(ref object o)
        {
            return ChanelDifine.CurSubChannelId;
        }

        private static StackObject* CopyToStack_CurSubChannelId_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // The sub-channel id is copied into the slot as a raw Integer, in the same way as
            // GameId.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = ChanelDifine.CurSubChannelId;
            return __ret + 1;
        }

        private static void set_CurSubChannelId_1(ref object o, object v)
        {
            // An unboxing cast: v must be a boxed int, and a boxed long or short would throw
            // InvalidCastException.
            ChanelDifine.CurSubChannelId = (int)v;
        }

        private static StackObject* AssignFromStack_CurSubChannelId_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            // The assignment reads the slot's Value directly without checking its ObjectType.
            ChanelDifine.CurSubChannelId = ptr_of_this_method->Value;
            return ptr_of_this_method;
        }

        private static object get_isQuitGame_2(ref object o)
        {
            return ChanelDifine.isQuitGame;
        }

        private static StackObject* CopyToStack_isQuitGame_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            __ret->ObjectType = ObjectTypes.Integer;
            // A bool is stored as an Integer slot holding 1 for true and 0 for false.
            __ret->Value = ChanelDifine.isQuitGame ? 1 : 0;
            return __ret + 1;
        }

        private static void set_isQuitGame_2(ref object o, object v)
        {
            // v must be a boxed bool, and the cast throws for any other boxed type.
            ChanelDifine.isQuitGame = (bool)v;
        }

        private static StackObject* AssignFromStack_isQuitGame_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            // Decoding treats only exactly 1 as true. Any other value, such as 2, becomes false.
            ChanelDifine.isQuitGame = ptr_of_this_method->Value == 1;
            return ptr_of_this_method;
        }

        private static object get_CurPlatformType_3(ref object o)
        {
            return ChanelDifine.CurPlatformType;
        }

        private static StackObject* CopyToStack_CurPlatformType_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // PlatformType is an enum, so it goes through PushObject in the same way as
            // CurChanelType.
            PlatformType platformType = ChanelDifine.CurPlatformType;
            return ILIntepreter.PushObject(__ret, __mStack, platformType, false);
        }

        private static void set_CurPlatformType_3(ref object o, object v)
        {
            ChanelDifine.CurPlatformType = (PlatformType)v;
        }

        private static StackObject* AssignFromStack_CurPlatformType_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            object value = StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack);
            // The same enum check as CurChanelType guards the cast to PlatformType.
            ChanelDifine.CurPlatformType = (PlatformType)typeof(PlatformType).CheckCLRTypes(value, Extensions.TypeFlags.IsEnum | Extensions.TypeFlags.IsValueType);
            return ptr_of_this_method;
        }
    }
}
