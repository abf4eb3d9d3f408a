/*
 * Exposes HableCurve to interpreted code without reflection. Register hooks a boxed getter and a
 * stack copier for the uniforms field, and redirects the parameterless constructor to Ctor_0,
 * which builds the object and pushes it onto the interpreter stack.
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
    unsafe class HableCurve_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly restricts lookups to members declared on HableCurve itself, and Public
            // plus NonPublic lets GetField find uniforms whatever its access.
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(HableCurve);

            field = type.GetField("uniforms", flag);
            app.RegisterCLRFieldGetter(field, get_uniforms_0);
            // The assign slot is null and no setter is registered, so only reads of uniforms are
            // routed through these hooks.
            app.RegisterCLRFieldBinding(field, CopyToStack_uniforms_0, null);
            args = new Type[0];
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }



        static object get_uniforms_0(ref object o)
        {
            return ((HableCurve)o).uniforms;
        }

        static StackObject* CopyToStack_uniforms_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((HableCurve)o).uniforms;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
        

        static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Subtracting zero slots leaves __ret at the current stack top, because a
            // parameterless constructor has no arguments to pop; the new object is pushed into
            // that slot.
            StackObject* __ret = ILIntepreter.Minus(__esp, 0);

            var result_of_this_method = new HableCurve();
            
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }
    }
}
