/*
 * Exposes the public fields of GlobalSettings.Camera to the ILRuntime interpreter through direct
 * callbacks. Register looks up six float fields and, for each one, registers a getter, a setter
 * and a stack copy/assign pair. It then registers a clone callback and a default-instance factory
 * for the type. The setters take the instance by ref, change one field on a local copy and assign
 * the copy back to the ref parameter, so the caller sees the change even when the value was
 * unboxed into a copy. WriteBackInstance stores an updated Camera wherever a stack entry points: a
 * managed stack slot, an instance or static field, or an array element.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using ILRuntime.Reflection;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class GlobalSettings_Binding_Camera_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits the lookup to members declared on Camera itself, not inherited
            // ones. Instance plus Static lets GetField find a field of either kind.
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            FieldInfo field;
            Type type = typeof(global::GlobalSettings.Camera);

            // The numeric suffix on each handler name follows the registration order, from 0 for
            // isoOrbitDistance to 5 for farClipPlane.
            field = type.GetField("isoOrbitDistance", flag);
            app.RegisterCLRFieldGetter(field, get_isoOrbitDistance_0);
            app.RegisterCLRFieldSetter(field, set_isoOrbitDistance_0);
            // The copy/assign pair is registered alongside the getter and setter, so the domain
            // has both an object-based path and a stack-based path for this field.
            app.RegisterCLRFieldBinding(field, CopyToStack_isoOrbitDistance_0, AssignFromStack_isoOrbitDistance_0);
            field = type.GetField("orthographicSize", flag);
            app.RegisterCLRFieldGetter(field, get_orthographicSize_1);
            app.RegisterCLRFieldSetter(field, set_orthographicSize_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_orthographicSize_1, AssignFromStack_orthographicSize_1);
            field = type.GetField("orthoNearClipPlane", flag);
            app.RegisterCLRFieldGetter(field, get_orthoNearClipPlane_2);
            app.RegisterCLRFieldSetter(field, set_orthoNearClipPlane_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_orthoNearClipPlane_2, AssignFromStack_orthoNearClipPlane_2);
            field = type.GetField("orthoFarClipPlane", flag);
            app.RegisterCLRFieldGetter(field, get_orthoFarClipPlane_3);
            app.RegisterCLRFieldSetter(field, set_orthoFarClipPlane_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_orthoFarClipPlane_3, AssignFromStack_orthoFarClipPlane_3);
            field = type.GetField("nearClipPlane", flag);
            app.RegisterCLRFieldGetter(field, get_nearClipPlane_4);
            app.RegisterCLRFieldSetter(field, set_nearClipPlane_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_nearClipPlane_4, AssignFromStack_nearClipPlane_4);
            field = type.GetField("farClipPlane", flag);
            app.RegisterCLRFieldGetter(field, get_farClipPlane_5);
            app.RegisterCLRFieldSetter(field, set_farClipPlane_5);
            app.RegisterCLRFieldBinding(field, CopyToStack_farClipPlane_5, AssignFromStack_farClipPlane_5);

            // Cloning returns the instance cast to Camera. For a value type, unboxing and reboxing
            // yields a new boxed copy, and that copy is the clone.
            app.RegisterCLRMemberwiseClone(type, PerformMemberwiseClone);

            // The factory builds a fresh Camera with its parameterless constructor whenever the
            // interpreter needs a default instance of the type.
            app.RegisterCLRCreateDefaultInstance(type, () => new global::GlobalSettings.Camera());
        }


        /// <summary>
        /// Writes instance_of_this_method back into the storage that a stack entry refers to, so
        /// that changes made to a copied value reach the original location. Entry kinds not listed
        /// in the switch are left unchanged.
        /// </summary>
        static void WriteBackInstance(ILRuntime.Runtime.Enviorment.AppDomain __domain, StackObject* ptr_of_this_method, IList<object> __mStack, ref global::GlobalSettings.Camera instance_of_this_method)
        {
            // Follows a reference entry to the entry it points at, so the switch sees the real
            // storage kind.
            ptr_of_this_method = ILIntepreter.GetObjectAndResolveReference(ptr_of_this_method);
            switch(ptr_of_this_method->ObjectType)
            {
                case ObjectTypes.Object:
                    {
                        // Value is the index of the object in the managed stack list, and that
                        // slot is overwritten.
                        __mStack[ptr_of_this_method->Value] = instance_of_this_method;
                    }
                    break;
                case ObjectTypes.FieldReference:
                    {
                        // Value indexes the owning object in the managed stack, and ValueLow is
                        // the field index within that object.
                        var ___obj = __mStack[ptr_of_this_method->Value];
                        if(___obj is ILTypeInstance)
                        {
                            ((ILTypeInstance)___obj)[ptr_of_this_method->ValueLow] = instance_of_this_method;
                        }
                        else
                        {
                            // CLR owners go through their CLRType. ___obj is passed by ref so that
                            // SetFieldValue can replace it.
                            var t = __domain.GetType(___obj.GetType()) as CLRType;
                            t.SetFieldValue(ptr_of_this_method->ValueLow, ref ___obj, instance_of_this_method);
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        // Here Value identifies the declaring type rather than a stack slot.
                        // Interpreted types keep their statics in StaticInstance, while CLR types
                        // are updated through SetStaticFieldValue.
                        var t = __domain.GetType(ptr_of_this_method->Value);
                        if(t is ILType)
                        {
                            ((ILType)t).StaticInstance[ptr_of_this_method->ValueLow] = instance_of_this_method;
                        }
                        else
                        {
                            ((CLRType)t).SetStaticFieldValue(ptr_of_this_method->ValueLow, instance_of_this_method);
                        }
                    }
                    break;
                 case ObjectTypes.ArrayReference:
                    {
                        // Value indexes the Camera array in the managed stack, and ValueLow is the
                        // element index.
                        var instance_of_arrayReference = __mStack[ptr_of_this_method->Value] as global::GlobalSettings.Camera[];
                        instance_of_arrayReference[ptr_of_this_method->ValueLow] = instance_of_this_method;
                    }
                    break;
            }
        }

        static object get_isoOrbitDistance_0(ref object o)
        {
            // Returns the float boxed as object, as the getter delegate signature requires.
            return ((global::GlobalSettings.Camera)o).isoOrbitDistance;
        }

        static void set_isoOrbitDistance_0(ref object o, object v)
        {
            var ins = (global::GlobalSettings.Camera)o;
            // Unboxing to Single requires v to be a boxed float. Any other boxed type, such as a
            // boxed double, throws InvalidCastException.
            ins.isoOrbitDistance = (System.Single)v;
            o = ins;
            // ins is a struct and can be passed by value, so it needs to write back
        }

        static object get_orthographicSize_1(ref object o)
        {
            return ((global::GlobalSettings.Camera)o).orthographicSize;
        }

        static void set_orthographicSize_1(ref object o, object v)
        {
            var ins = (global::GlobalSettings.Camera)o;
            ins.orthographicSize = (System.Single)v;
            o = ins;
            // ins is a struct and can be passed by value, so it needs to write back
        }

        static object get_orthoNearClipPlane_2(ref object o)
        {
            return ((global::GlobalSettings.Camera)o).orthoNearClipPlane;
        }

        static void set_orthoNearClipPlane_2(ref object o, object v)
        {
            var ins = (global::GlobalSettings.Camera)o;
            ins.orthoNearClipPlane = (System.Single)v;
            o = ins;
            // ins is a struct and can be passed by value, so it needs to write back
        }

        static object get_orthoFarClipPlane_3(ref object o)
        {
            return ((global::GlobalSettings.Camera)o).orthoFarClipPlane;
        }

        static void set_orthoFarClipPlane_3(ref object o, object v)
        {
            var ins = (global::GlobalSettings.Camera)o;
            ins.orthoFarClipPlane = (System.Single)v;
            o = ins;
            // ins is a struct and can be passed by value, so it needs to write back
        }

        static object get_nearClipPlane_4(ref object o)
        {
            return ((global::GlobalSettings.Camera)o).nearClipPlane;
        }

        static void set_nearClipPlane_4(ref object o, object v)
        {
            var ins = (global::GlobalSettings.Camera)o;
            ins.nearClipPlane = (System.Single)v;
            o = ins;
            // ins is a struct and can be passed by value, so it needs to write back
        }

        static object get_farClipPlane_5(ref object o)
        {
            return ((global::GlobalSettings.Camera)o).farClipPlane;
        }

        static void set_farClipPlane_5(ref object o, object v)
        {
            var ins = (global::GlobalSettings.Camera)o;
            ins.farClipPlane = (System.Single)v;
            o = ins;
            // ins is a struct and can be passed by value, so it needs to write back
        }

        static object PerformMemberwiseClone(ref object o)
        {
            return (global::GlobalSettings.Camera)(o);
        }
    }
}
