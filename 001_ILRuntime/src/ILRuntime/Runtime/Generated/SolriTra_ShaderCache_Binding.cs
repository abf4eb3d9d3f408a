/*
 * Binds the static ShaderCache class for interpreted code: its Setup method, the read-only
 * PropId_RimColor value, and three delegate fields named Imp_Find, Imp_IsShaderInGroup and
 * Imp_GetShaderProps. Because every member is static, each hook ignores the object argument o. The
 * delegate fields can be both read and assigned, so interpreted code can replace an implementation
 * by storing a delegate of the matching Func_ type. PropId_RimColor is registered with a getter
 * and a CopyToStack function only.
 */
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ILRuntime.Runtime.Generated
{
    unsafe class SolriTra_ShaderCache_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::SolriTra.ShaderCache);
            args = new Type[]{};
            method = type.GetMethod("Setup", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Setup_0);

            // No setter is registered and the AssignFromStack slot is null, so this binding gives
            // interpreted code read access to PropId_RimColor only.
            field = type.GetField("PropId_RimColor", flag);
            app.RegisterCLRFieldGetter(field, get_PropId_RimColor_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_PropId_RimColor_0, null);
            field = type.GetField("Imp_Find", flag);
            app.RegisterCLRFieldGetter(field, get_Imp_Find_1);
            app.RegisterCLRFieldSetter(field, set_Imp_Find_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_Imp_Find_1, AssignFromStack_Imp_Find_1);
            field = type.GetField("Imp_IsShaderInGroup", flag);
            app.RegisterCLRFieldGetter(field, get_Imp_IsShaderInGroup_2);
            app.RegisterCLRFieldSetter(field, set_Imp_IsShaderInGroup_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_Imp_IsShaderInGroup_2, AssignFromStack_Imp_IsShaderInGroup_2);
            field = type.GetField("Imp_GetShaderProps", flag);
            app.RegisterCLRFieldGetter(field, get_Imp_GetShaderProps_3);
            app.RegisterCLRFieldSetter(field, set_Imp_GetShaderProps_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_Imp_GetShaderProps_3, AssignFromStack_Imp_GetShaderProps_3);


        }



        /// <summary>
        /// Minus(__esp, 0) leaves the stack unchanged, because Setup takes no arguments and returns
        /// nothing.
        /// </summary>
        static StackObject* Setup_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);


            global::SolriTra.ShaderCache.Setup();

            return __ret;
        }


        static object get_PropId_RimColor_0(ref object o)
        {
            return global::SolriTra.ShaderCache.PropId_RimColor;
        }

        /// <summary>
        /// The value is written inline as an Integer slot rather than as an object: ObjectType is
        /// set, the number goes into Value, and __ret + 1 is returned as the next free slot.
        /// </summary>
        static StackObject* CopyToStack_PropId_RimColor_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::SolriTra.ShaderCache.PropId_RimColor;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static object get_Imp_Find_1(ref object o)
        {
            return global::SolriTra.ShaderCache.Imp_Find;
        }

        /// <summary>
        /// A delegate is a reference, so it is pushed as an object slot.
        /// </summary>
        static StackObject* CopyToStack_Imp_Find_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::SolriTra.ShaderCache.Imp_Find;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_Imp_Find_1(ref object o, object v)
        {
            global::SolriTra.ShaderCache.Imp_Find = (global::SolriTra.ShaderCache.Func_Find)v;
        }

        static StackObject* AssignFromStack_Imp_Find_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // IsDelegate tells CheckCLRTypes that the target type is a delegate, so the stack
            // value is converted as one before the cast to Func_Find.
            global::SolriTra.ShaderCache.Imp_Find = (global::SolriTra.ShaderCache.Func_Find)typeof(global::SolriTra.ShaderCache.Func_Find).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_Imp_IsShaderInGroup_2(ref object o)
        {
            return global::SolriTra.ShaderCache.Imp_IsShaderInGroup;
        }

        static StackObject* CopyToStack_Imp_IsShaderInGroup_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::SolriTra.ShaderCache.Imp_IsShaderInGroup;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_Imp_IsShaderInGroup_2(ref object o, object v)
        {
            global::SolriTra.ShaderCache.Imp_IsShaderInGroup = (global::SolriTra.ShaderCache.Func_IsShaderInGroup)v;
        }

        static StackObject* AssignFromStack_Imp_IsShaderInGroup_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // This works the same way as Imp_Find, converting to Func_IsShaderInGroup instead. The
            // pointer is returned unchanged.
            global::SolriTra.ShaderCache.Imp_IsShaderInGroup = (global::SolriTra.ShaderCache.Func_IsShaderInGroup)typeof(global::SolriTra.ShaderCache.Func_IsShaderInGroup).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }

        static object get_Imp_GetShaderProps_3(ref object o)
        {
            return global::SolriTra.ShaderCache.Imp_GetShaderProps;
        }

        static StackObject* CopyToStack_Imp_GetShaderProps_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = global::SolriTra.ShaderCache.Imp_GetShaderProps;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_Imp_GetShaderProps_3(ref object o, object v)
        {
            global::SolriTra.ShaderCache.Imp_GetShaderProps = (global::SolriTra.ShaderCache.Func_GetShaderProps)v;
        }

        static StackObject* AssignFromStack_Imp_GetShaderProps_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // This works the same way as Imp_Find, with the value converted and cast to
            // Func_GetShaderProps before it replaces the static field.
            global::SolriTra.ShaderCache.Imp_GetShaderProps = (global::SolriTra.ShaderCache.Func_GetShaderProps)typeof(global::SolriTra.ShaderCache.Func_GetShaderProps).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);
            return ptr_of_this_method;
        }



    }
}
