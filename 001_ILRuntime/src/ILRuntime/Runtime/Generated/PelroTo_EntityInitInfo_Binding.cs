/*
 * Lets interpreted scripts call EntityInitInfo.MakeName and GetResourcePath and read or write its
 * fields m_code, m_x, m_z and m_id without reflection. Register attaches a stub to each of the two
 * parameterless methods. For each field it adds a boxed getter and setter plus a pair of
 * stack-level copy and assign delegates. The method stubs pop only the instance and push whatever
 * object the call returns. The getters and setters work on boxed values, while the stack delegates
 * for m_id move it as a raw Integer slot.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using PelroTo;
using UnityEngine;
using ILRuntime.Runtime.Generated;
namespace ILRuntime.Runtime.Generated
{
    internal unsafe partial class PelroTo_EntityInitInfo_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            MethodBase method;
            FieldInfo field;
            System.Type[] args;
            Type type = typeof(PelroTo.EntityInitInfo);
            args = new System.Type[]{};
            method = type.GetMethod("MakeName", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, MakeName_0);
            args = new System.Type[]{};
            method = type.GetMethod("GetResourcePath", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, GetResourcePath_1);

            // Fields are found with the same flags, so only public fields declared on
            // EntityInitInfo itself qualify.
            field = type.GetField("m_code", flag);
            app.RegisterCLRFieldGetter(field, get_m_code_0);
            app.RegisterCLRFieldSetter(field, set_m_code_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_code_0, AssignFromStack_m_code_0);
            field = type.GetField("m_x", flag);
            app.RegisterCLRFieldGetter(field, get_m_x_1);
            app.RegisterCLRFieldSetter(field, set_m_x_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_x_1, AssignFromStack_m_x_1);
            field = type.GetField("m_z", flag);
            app.RegisterCLRFieldGetter(field, get_m_z_2);
            app.RegisterCLRFieldSetter(field, set_m_z_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_z_2, AssignFromStack_m_z_2);
            field = type.GetField("m_id", flag);
            app.RegisterCLRFieldGetter(field, get_m_id_3);
            app.RegisterCLRFieldSetter(field, set_m_id_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_id_3, AssignFromStack_m_id_3);


        }


        static StackObject* MakeName_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Only the instance slot is consumed, and PushObject writes the return value into it.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            PelroTo.EntityInitInfo instance_of_this_method = (PelroTo.EntityInitInfo)typeof(PelroTo.EntityInitInfo).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.MakeName();

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static StackObject* GetResourcePath_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            PelroTo.EntityInitInfo instance_of_this_method = (PelroTo.EntityInitInfo)typeof(PelroTo.EntityInitInfo).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.GetResourcePath();

            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



        /// <summary>
        /// Getters box the field value into an object, the form the registered field getter hands
        /// back to the interpreter.
        /// </summary>
        static object get_m_code_0(ref object o)
        {
            return ((PelroTo.EntityInitInfo)o).m_code;
        }

        /// <summary>
        /// Unboxing requires v to hold exactly a UInt64; a boxed int or long here throws
        /// InvalidCastException.
        /// </summary>
        static void set_m_code_0(ref object o, object v)
        {
            ((PelroTo.EntityInitInfo)o).m_code = (System.UInt64)v;
        }
        static object get_m_x_1(ref object o)
        {
            return ((PelroTo.EntityInitInfo)o).m_x;
        }

        /// <summary>
        /// The same exact-type unboxing rule applies, here for float.
        /// </summary>
        static void set_m_x_1(ref object o, object v)
        {
            ((PelroTo.EntityInitInfo)o).m_x = (System.Single)v;
        }
        static object get_m_z_2(ref object o)
        {
            return ((PelroTo.EntityInitInfo)o).m_z;
        }

        static void set_m_z_2(ref object o, object v)
        {
            ((PelroTo.EntityInitInfo)o).m_z = (System.Single)v;
        }
        static object get_m_id_3(ref object o)
        {
            return ((PelroTo.EntityInitInfo)o).m_id;
        }
        /// <summary>
        /// Copies m_id into the slot at __ret as an Integer and returns the slot after it as the
        /// new stack top.
        /// </summary>
        static StackObject* CopyToStack_m_id_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((PelroTo.EntityInitInfo)o).m_id;
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static void set_m_id_3(ref object o, object v)
        {
            ((PelroTo.EntityInitInfo)o).m_id = (System.Int32)v;
        }
        /// <summary>
        /// Takes the int straight from the slot's Value and returns the same pointer, since nothing
        /// is pushed and no object slot needs freeing.
        /// </summary>
        static StackObject* AssignFromStack_m_id_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            System.Int32 @m_id = (int)ptr_of_this_method->Value;
            ((PelroTo.EntityInitInfo)o).m_id = @m_id;
            return ptr_of_this_method;
        }


    }
}
