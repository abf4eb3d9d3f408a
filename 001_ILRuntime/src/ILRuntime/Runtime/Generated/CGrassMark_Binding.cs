/*
 * Exposes CGrassMark's public mat and grass fields to ILRuntime-interpreted code. For each field,
 * Register installs four accessors: a getter and setter working on boxed objects, and a pair that
 * copies the field onto an interpreter stack slot or assigns it from one. The grass copy also
 * hands interpreted code the script instance behind a cross-binding adaptor instead of the adaptor
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    internal unsafe class CGrassMark_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            Type type = typeof(CGrassMark);

            // Both fields are public instance members, so the Public and Instance flags in flag
            // let GetField find them.
            FieldInfo field = type.GetField("mat", flag);
            app.RegisterCLRFieldGetter(field, get_mat_0);
            app.RegisterCLRFieldSetter(field, set_mat_0);
            // RegisterCLRFieldBinding adds the stack-level pair, which works on StackObject slots
            // instead of boxed values.
            app.RegisterCLRFieldBinding(field, CopyToStack_mat_0, AssignFromStack_mat_0);

            field = type.GetField("grass", flag);
            app.RegisterCLRFieldGetter(field, get_grass_1);
            app.RegisterCLRFieldSetter(field, set_grass_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_grass_1, AssignFromStack_grass_1);
        }

        private static object get_mat_0(ref object o)
        {
            return ((CGrassMark)o).mat;
        }

        private static StackObject* CopyToStack_mat_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            UnityEngine.Material material = ((CGrassMark)o).mat;
            return ILIntepreter.PushObject(__ret, __mStack, material, false);
        }

        private static void set_mat_0(ref object o, object v)
        {
            ((CGrassMark)o).mat = (UnityEngine.Material)v;
        }

        private static StackObject* AssignFromStack_mat_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            // ToObject turns the slot into a managed object, and CheckCLRTypes converts it to a
            // Material before the cast.
            object value = StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack);
            ((CGrassMark)o).mat = (UnityEngine.Material)typeof(UnityEngine.Material).CheckCLRTypes(value, Extensions.TypeFlags.Default);
            // The slot pointer comes back unchanged, because an assignment pushes nothing.
            return ptr_of_this_method;
        }

        private static object get_grass_1(ref object o)
        {
            return ((CGrassMark)o).grass;
        }

        private static StackObject* CopyToStack_grass_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            SkinnedGrass grass = ((CGrassMark)o).grass;
            object boxed = grass;
            // When the stored grass is an adaptor for an interpreted subclass of SkinnedGrass, the
            // interpreter gets the wrapped ILInstance, so script code sees its own object. Any
            // other value, including null, is pushed as it is.
            if (boxed is CrossBindingAdaptorType)
            {
                return ILIntepreter.PushObject(__ret, __mStack, ((CrossBindingAdaptorType)boxed).ILInstance, false);
            }
            return ILIntepreter.PushObject(__ret, __mStack, grass, false);
        }

        private static void set_grass_1(ref object o, object v)
        {
            ((CGrassMark)o).grass = (SkinnedGrass)v;
        }

        private static StackObject* AssignFromStack_grass_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            // The incoming value goes through CheckCLRTypes before the cast to SkinnedGrass.
            object value = StackObject.ToObject(ptr_of_this_method, __intp.AppDomain, __mStack);
            ((CGrassMark)o).grass = (SkinnedGrass)typeof(SkinnedGrass).CheckCLRTypes(value, Extensions.TypeFlags.Default);
            return ptr_of_this_method;
        }
    }
}
