/*
 * Binds the single field m_type of IxriNix.Gfx.RippleGen, whose type is the nested enum
 * RippleGen.Type, so interpreted code can read and write it through boxed delegates or through the
 * stack. Unlike the int and bool fields of the motion-blur binding, the enum value is pushed as an
 * object by CopyToStack and converted back in AssignFromStack.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class IxriNix_Gfx_RippleGen_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo field;
            Type type = typeof(IxriNix.Gfx.RippleGen);

            field = type.GetField("m_type", flag);
            app.RegisterCLRFieldGetter(field, get_m_type_0);
            app.RegisterCLRFieldSetter(field, set_m_type_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_type_0, AssignFromStack_m_type_0);


        }



        static object get_m_type_0(ref object o)
        {
            return ((IxriNix.Gfx.RippleGen)o).m_type;
        }
        static StackObject* CopyToStack_m_type_0(ref object o, ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((IxriNix.Gfx.RippleGen)o).m_type;

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        /// <summary>
        /// Unboxes v as RippleGen.Type; under C# unboxing rules, a boxed value of the enum's
        /// underlying type also unboxes here.
        /// </summary>
        static void set_m_type_0(ref object o, object v)
        {
            ((IxriNix.Gfx.RippleGen)o).m_type = (IxriNix.Gfx.RippleGen.Type)v;
        }

        static StackObject* AssignFromStack_m_type_0(ref object o, ILRuntime.Runtime.Intepreter.ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The IsEnum and IsValueType flags tell CheckCLRTypes that the target is an enum value
            // type, so the object from ToObject is converted for that type before the unboxing
            // cast.
            IxriNix.Gfx.RippleGen.Type @m_type = (IxriNix.Gfx.RippleGen.Type)typeof(IxriNix.Gfx.RippleGen.Type).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), Extensions.TypeFlags.IsEnum | Extensions.TypeFlags.IsValueType);
            ((IxriNix.Gfx.RippleGen)o).m_type = @m_type;
            return ptr_of_this_method;
        }



    }
}
