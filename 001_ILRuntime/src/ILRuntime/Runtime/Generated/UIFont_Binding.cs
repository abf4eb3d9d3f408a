/*
 * Lets scripts running in the ILRuntime interpreter call seven UIFont property accessors directly
 * instead of through reflection. Register looks up each accessor by name and parameter types and
 * maps it to a static handler in the AppDomain. The interpreter later calls that handler with a
 * pointer just past the call's arguments on its stack. Each handler pops the target instance, plus
 * a value for setters, and frees the object slots it read. It then does the property access and
 * either leaves the stack top at the instance slot or writes the result there and returns the slot
 * above it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Generated
{
    unsafe class UIFont_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {   
            // DeclaredOnly limits the lookup to members declared on UIFont itself, so an accessor
            // inherited from a base class is not matched. The public, non-public, static and
            // instance flags widen the search to every visibility and kind.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            MethodBase method;System.Type[] args;
            Type type = typeof(UIFont);

            // The exact parameter-type array picks the accessor: each setter here takes one value
            // and each getter takes none.
            args = new Type[]{typeof(System.Int32)};
            method = type.GetMethod("set_defaultSize", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_defaultSize_0);

            args = new Type[]{typeof(UnityEngine.Font)};
            method = type.GetMethod("set_dynamicFont", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_dynamicFont_1);

            args = new Type[]{};
            method = type.GetMethod("get_defaultSize", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_defaultSize_2);

            args = new Type[]{};
            method = type.GetMethod("get_isDynamic", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_isDynamic_3);

            args = new Type[]{};
            method = type.GetMethod("get_dynamicFont", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_dynamicFont_4);

            args = new Type[]{};
            method = type.GetMethod("get_packedFontShader", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_packedFontShader_5);

            args = new Type[]{};
            method = type.GetMethod("get_replacement", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_replacement_6);
        }


        static StackObject* set_defaultSize_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // The call uses two slots, with the instance below the value, so the instance slot
            // becomes the result pointer. For example, with __esp at slot 10, the value is at 9
            // and the instance at 8. Slot 8 is returned as the new top because the setter returns
            // nothing.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // An int is held inline in the slot's Value, so it is read directly and its slot is
            // not freed, unlike object slots.
            System.Int32 @value = (System.Int32)ptr_of_this_method->Value;

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            // ToObject resolves the slot to the managed object held in __mStack, and CheckCLRTypes
            // converts it to a CLR UIFont. Free then releases the slot's reference.
            UIFont instance_of_this_method = (UIFont)typeof(UIFont).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.defaultSize = value;
            return __ret;
        }

        static StackObject* set_dynamicFont_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            // The Font argument lives in __mStack like the instance, so it is converted and its
            // slot freed before the instance below it is read.
            UnityEngine.Font @value = (UnityEngine.Font)typeof(UnityEngine.Font).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            UIFont instance_of_this_method = (UIFont)typeof(UIFont).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.dynamicFont = value;
            return __ret;
        }

        static StackObject* get_defaultSize_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            // A getter uses only the instance slot, and the result overwrites that same slot.
            ILRuntime.Runtime.Stack.StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UIFont instance_of_this_method = (UIFont)typeof(UIFont).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.defaultSize;

            // The int result is written inline and tagged Integer. Returning __ret + 1 makes the
            // slot above the result the new top, so the caller sees exactly one pushed value.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        static StackObject* get_isDynamic_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UIFont instance_of_this_method = (UIFont)typeof(UIFont).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.isDynamic;

            __ret->ObjectType = ObjectTypes.Integer;
            // Booleans travel as Integer slots holding 1 or 0. The setters in these bindings
            // decode them with Value == 1.
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        static StackObject* get_dynamicFont_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UIFont instance_of_this_method = (UIFont)typeof(UIFont).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.dynamicFont;

            // Object results go through PushObject, which stores the reference in __mStack. Its
            // return value is the pointer past the pushed slot, matching the __ret + 1 of the
            // inline getters.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static StackObject* get_packedFontShader_5(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UIFont instance_of_this_method = (UIFont)typeof(UIFont).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.packedFontShader;

            __ret->ObjectType = ObjectTypes.Integer;
            // packedFontShader is a bool, so it is encoded as 1 or 0 in the same way as isDynamic.
            __ret->Value = result_of_this_method ? 1 : 0;
            return __ret + 1;
        }

        static StackObject* get_replacement_6(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UIFont instance_of_this_method = (UIFont)typeof(UIFont).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.replacement;

            object obj_result_of_this_method = result_of_this_method;
            // A CrossBindingAdaptorType result is a CLR adaptor wrapping a script object. Its
            // ILInstance is pushed so that script code gets its own object back instead of the
            // adaptor. Any other value, including a plain UIFont, is pushed as is.
            if(obj_result_of_this_method is CrossBindingAdaptorType)
            {    
                return ILIntepreter.PushObject(__ret, __mStack, ((CrossBindingAdaptorType)obj_result_of_this_method).ILInstance);
            }
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
