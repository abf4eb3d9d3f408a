/*
 * Exposes the host class WarningField.WarningField to interpreted scripts. Five methods are
 * redirected to stack handlers, and six fields get paired accessors. For each method, Register
 * looks it up by name and exact parameter list and maps it to a handler. The handler pops the
 * arguments and the instance off the interpreter stack, calls the host member, and pushes any
 * result. For each field, a boxed getter and setter serve object-based access. A CopyToStack and
 * AssignFromStack pair moves the value directly between the field and a stack slot. Register has
 * to run before scripts touch any of these members.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;
using ILRuntime.Runtime.Stack;
using CLRBindings = ILRuntime.Runtime.Generated.CLRBindings;


namespace ILRuntime.Runtime.Generated
{
    unsafe partial class WarningField_WarningField_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::WarningField.WarningField);
            args = new Type[]{typeof(System.Single)};
            // Property setters are looked up under their compiled accessor name: here
            // set_exitTime, taking one float argument.
            method = type.GetMethod("set_exitTime", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, set_exitTime_0);

            args = new Type[]{};
            // The transform getter is found the same way, under get_transform with no arguments.
            method = type.GetMethod("get_transform", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, get_transform_1);
            args = new Type[]{typeof(global::UnityEngine.Vector3)};
            method = type.GetMethod("SetPosition", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, SetPosition_2);
            args = new Type[]{};
            method = type.GetMethod("StartFiled", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, StartFiled_3);
            args = new Type[]{};
            method = type.GetMethod("DestoryField", flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, DestoryField_4);


            // Each field gets three registrations against the same FieldInfo: a boxed getter, a
            // boxed setter, and the pair that copies to or assigns from a stack slot.
            field = type.GetField("skillId", flag);
            app.RegisterCLRFieldGetter(field, get_skillId_0);
            app.RegisterCLRFieldSetter(field, set_skillId_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_skillId_0, AssignFromStack_skillId_0);
            field = type.GetField("finishAction", flag);
            app.RegisterCLRFieldGetter(field, get_finishAction_1);
            app.RegisterCLRFieldSetter(field, set_finishAction_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_finishAction_1, AssignFromStack_finishAction_1);
            field = type.GetField("m_shapeType", flag);
            app.RegisterCLRFieldGetter(field, get_m_shapeType_2);
            app.RegisterCLRFieldSetter(field, set_m_shapeType_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_shapeType_2, AssignFromStack_m_shapeType_2);
            field = type.GetField("m_parameters", flag);
            app.RegisterCLRFieldGetter(field, get_m_parameters_3);
            app.RegisterCLRFieldSetter(field, set_m_parameters_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_parameters_3, AssignFromStack_m_parameters_3);
            field = type.GetField("color", flag);
            app.RegisterCLRFieldGetter(field, get_color_4);
            app.RegisterCLRFieldSetter(field, set_color_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_color_4, AssignFromStack_color_4);
            field = type.GetField("alphaChangeValue", flag);
            app.RegisterCLRFieldGetter(field, get_alphaChangeValue_5);
            app.RegisterCLRFieldSetter(field, set_alphaChangeValue_5);
            app.RegisterCLRFieldBinding(field, CopyToStack_alphaChangeValue_5, AssignFromStack_alphaChangeValue_5);


        }


        static StackObject* get_transform_1(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Only the instance is on the stack. The result is written into that same slot,
            // replacing the instance.
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::WarningField.WarningField instance_of_this_method = (global::WarningField.WarningField)typeof(global::WarningField.WarningField).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            var result_of_this_method = instance_of_this_method.transform;
            // PushObject stores the returned reference at __ret through the managed stack list and
            // returns the next free slot as the new top.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static StackObject* SetPosition_2(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            // Two slots are in use: the instance at top minus 2 and the Vector3 at top minus 1.
            // The void call therefore returns the instance's slot.
            StackObject* __ret = ILIntepreter.Minus(__esp, 2);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            UnityEngine.Vector3 @position = new UnityEngine.Vector3();
            // If a value-type binder for Vector3 is registered, it fills @position straight from
            // the slot. Otherwise the slot is turned into a boxed Vector3, unboxed, and freed by
            // hand.
            if (CLRBindings.s_UnityEngine_Vector3_Binding_Binder != null) {
                CLRBindings.s_UnityEngine_Vector3_Binding_Binder.ParseValue(ref @position, __intp, ptr_of_this_method, __mStack, true);
            } else {
                @position = (UnityEngine.Vector3)typeof(UnityEngine.Vector3).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);
                __intp.Free(ptr_of_this_method);
            }

            // The instance is read after the argument because it lies deeper on the stack.
            ptr_of_this_method = ILIntepreter.Minus(__esp, 2);
            global::WarningField.WarningField instance_of_this_method = (global::WarningField.WarningField)typeof(global::WarningField.WarningField).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.SetPosition(@position);

            return __ret;
        }

        /// <summary>
        /// StartFiled and DestoryField use the same one-slot pattern as get_transform but push
        /// nothing, so returning __ret pops the instance.
        /// </summary>
        static StackObject* StartFiled_3(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::WarningField.WarningField instance_of_this_method = (global::WarningField.WarningField)typeof(global::WarningField.WarningField).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.StartFiled();

            return __ret;
        }

        static StackObject* DestoryField_4(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            StackObject* ptr_of_this_method;
            StackObject* __ret = ILIntepreter.Minus(__esp, 1);

            ptr_of_this_method = ILIntepreter.Minus(__esp, 1);
            global::WarningField.WarningField instance_of_this_method = (global::WarningField.WarningField)typeof(global::WarningField.WarningField).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.DestoryField();

            return __ret;
        }


        /// <summary>
        /// Every boxed accessor first casts o to WarningField, so o must hold that type or the cast
        /// throws InvalidCastException.
        /// </summary>
        static object get_skillId_0(ref object o)
        {
            return ((global::WarningField.WarningField)o).skillId;
        }

        static StackObject* CopyToStack_skillId_0(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::WarningField.WarningField)o).skillId;
            // An int field bypasses the managed stack. The slot is tagged Integer, the value is
            // stored inline, and the pointer just past the slot is returned as the new top.
            __ret->ObjectType = ObjectTypes.Integer;
            __ret->Value = result_of_this_method;
            return __ret + 1;
        }

        /// <summary>
        /// The setter unboxes with a direct Int32 cast, so v must be a boxed int. A boxed long or
        /// short throws InvalidCastException.
        /// </summary>
        static void set_skillId_0(ref object o, object v)
        {
            ((global::WarningField.WarningField)o).skillId = (System.Int32)v;
        }

        static StackObject* AssignFromStack_skillId_0(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The int is read inline from Value. The slot pointer is returned unchanged, and
            // nothing is freed here.
            System.Int32 @skillId = ptr_of_this_method->Value;
            ((global::WarningField.WarningField)o).skillId = @skillId;
            return ptr_of_this_method;
        }

        static object get_finishAction_1(ref object o)
        {
            return ((global::WarningField.WarningField)o).finishAction;
        }

        static StackObject* CopyToStack_finishAction_1(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::WarningField.WarningField)o).finishAction;
            // Reference-typed fields such as this Action are pushed through PushObject, which
            // keeps the object in the managed stack list.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// The cast performs no conversion, so v must already be a System.Action or null.
        /// </summary>
        static void set_finishAction_1(ref object o, object v)
        {
            ((global::WarningField.WarningField)o).finishAction = (System.Action)v;
        }

        static StackObject* AssignFromStack_finishAction_1(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Unlike the boxed setter, this path passes the IsDelegate flag, so CheckCLRTypes can
            // convert what the script stored into a System.Action.
            System.Action @finishAction = (System.Action)typeof(System.Action).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsDelegate);

            ((global::WarningField.WarningField)o).finishAction = @finishAction;
            return ptr_of_this_method;
        }

        static object get_m_shapeType_2(ref object o)
        {
            return ((global::WarningField.WarningField)o).m_shapeType;
        }

        static StackObject* CopyToStack_m_shapeType_2(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::WarningField.WarningField)o).m_shapeType;
            // The enum value is pushed as a boxed object, not as an inline integer.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Unboxing to the enum works for a boxed WarningFieldShape or a boxed value of its exact
        /// underlying type. Any other boxed type throws.
        /// </summary>
        static void set_m_shapeType_2(ref object o, object v)
        {
            ((global::WarningField.WarningField)o).m_shapeType = (global::WarningField.WarningFieldShape)v;
        }

        static StackObject* AssignFromStack_m_shapeType_2(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The enum and value-type flags ask CheckCLRTypes to turn the slot's content into a
            // WarningFieldShape before the cast.
            global::WarningField.WarningFieldShape @m_shapeType = (global::WarningField.WarningFieldShape)typeof(global::WarningField.WarningFieldShape).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsEnum | ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);

            ((global::WarningField.WarningField)o).m_shapeType = @m_shapeType;
            return ptr_of_this_method;
        }

        static object get_m_parameters_3(ref object o)
        {
            return ((global::WarningField.WarningField)o).m_parameters;
        }

        static StackObject* CopyToStack_m_parameters_3(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::WarningField.WarningField)o).m_parameters;
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        /// <summary>
        /// Casting to float[] accepts only a float array or null.
        /// </summary>
        static void set_m_parameters_3(ref object o, object v)
        {
            ((global::WarningField.WarningField)o).m_parameters = (System.Single[])v;
        }

        static StackObject* AssignFromStack_m_parameters_3(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // Like the other non-int fields, the array is converted with ToObject and
            // CheckCLRTypes before it is stored.
            System.Single[] @m_parameters = (System.Single[])typeof(System.Single[]).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack));

            ((global::WarningField.WarningField)o).m_parameters = @m_parameters;
            return ptr_of_this_method;
        }

        static object get_color_4(ref object o)
        {
            return ((global::WarningField.WarningField)o).color;
        }

        static StackObject* CopyToStack_color_4(ref object o, ILIntepreter __intp, StackObject* __ret, IList<object> __mStack)
        {
            var result_of_this_method = ((global::WarningField.WarningField)o).color;
            // Color is a struct, so PushObject receives it boxed.
            return ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }

        static void set_color_4(ref object o, object v)
        {
            ((global::WarningField.WarningField)o).color = (UnityEngine.Color)v;
        }

        static StackObject* AssignFromStack_color_4(ref object o, ILIntepreter __intp, StackObject* ptr_of_this_method, IList<object> __mStack)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // The value-type flag lets CheckCLRTypes return a Color for the struct held in the
            // slot, which is then unboxed.
            UnityEngine.Color @color = (UnityEngine.Color)typeof(UnityEngine.Color).CheckCLRTypes(StackObject.ToObject(ptr_of_this_method, __domain, __mStack), ILRuntime.CLR.Utils.Extensions.TypeFlags.IsValueType);

            ((global::WarningField.WarningField)o).color = @color;
            return ptr_of_this_method;
        }

        static object get_alphaChangeValue_5(ref object o)
        {
            return ((global::WarningField.WarningField)o).alphaChangeValue;
        }

        /// <summary>
        /// The setter unboxes with a Single cast, so a boxed double or int in v throws
        /// InvalidCastException.
        /// </summary>
        static void set_alphaChangeValue_5(ref object o, object v)
        {
            ((global::WarningField.WarningField)o).alphaChangeValue = (System.Single)v;
        }



    }
}
