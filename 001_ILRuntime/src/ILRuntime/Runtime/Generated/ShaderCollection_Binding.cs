/*
 * Binds ShaderCollection for the interpreter. The static Find(string) method is redirected to
 * native code, and the m_shaders array field gets boxed accessors plus stack copy and assign
 * handlers. Find_0 reads the name from the stack and pushes back the Shader that Find returns. The
 * field handlers move the Shader[] reference between the instance and the interpreter stack.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using UnityEngine;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;
using TypeFlags = ILRuntime.CLR.Utils.Extensions.TypeFlags;

namespace ILRuntime.Runtime.Generated
{
    /// <summary>
    /// 着色器集合绑定
    /// </summary>
    internal unsafe class ShaderCollection_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(ShaderCollection);

            args = new Type[] { typeof(string) };
            method = type.GetMethod("Find", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Find_0);

            // With these flags, GetField finds m_shaders only if it is public and declared on
            // ShaderCollection itself.
            field = type.GetField("m_shaders", flag);
            app.RegisterCLRFieldGetter(field, get_m_shaders_0);
            app.RegisterCLRFieldSetter(field, set_m_shaders_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_shaders_0, AssignFromStack_m_shaders_0);
        }

        private static StackObject* Find_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            AppDomain domain = __intp.AppDomain;
            // Find is static with one argument, so its result replaces the name at esp-1.
            StackObject* ret = ILIntepreter.Minus(__esp, 1);

            StackObject* ptr = ILIntepreter.Minus(__esp, 1);
            string name = (string)ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(typeof(string), StackObject.ToObject(ptr, domain, __mStack), TypeFlags.Default);
            __intp.Free(ptr);

            Shader result = ShaderCollection.Find(name);
            // PushObject writes the returned Shader into the ret slot and gives back the next free
            // slot, which becomes the new stack top.
            return ILIntepreter.PushObject(ret, __mStack, result, false);
        }

        private static object get_m_shaders_0(ref object o)
        {
            // Returns the array reference itself, not a copy of it.
            return ((ShaderCollection)o).m_shaders;
        }

        private static StackObject* CopyToStack_m_shaders_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            // Only the array reference is placed on the stack, not its elements. Changing entries
            // through it changes the collection's own array.
            Shader[] shaders = ((ShaderCollection)o).m_shaders;
            return ILIntepreter.PushObject(__ret, __mStack, shaders, false);
        }

        private static void set_m_shaders_0(ref object o, object v)
        {
            ((ShaderCollection)o).m_shaders = (Shader[])v;
        }

        private static StackObject* AssignFromStack_m_shaders_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            AppDomain domain = __intp.AppDomain;
            // CheckCLRTypes with Default flags converts the value at ptr_of_this_method. A value
            // that is not a Shader[] fails at the cast.
            Shader[] shaders = (Shader[])ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(typeof(Shader[]), StackObject.ToObject(ptr_of_this_method, domain, __mStack), TypeFlags.Default);
            ((ShaderCollection)o).m_shaders = shaders;
            // The pointer is returned unchanged, so this handler leaves the stack top where it
            // found it.
            return ptr_of_this_method;
        }
    }
}
