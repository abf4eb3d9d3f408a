/*
 * Binds the public fields and the parameterless constructor of PelroTo.CameraConfig into an
 * ILRuntime AppDomain, so interpreted scripts use direct delegates instead of reflection. Register
 * must run against the domain before scripts touch the type. It pairs each float field with a
 * getter, a setter and a stack binding, and redirects construction to Ctor_0. The getters and
 * setters take the instance as an object and convert field values to and from boxed floats.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;
using PelroTo;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class PelroTo_CameraConfig_Binding
    {
        /// <summary>
        /// Registers every field with the same three calls, in the same order. It then registers
        /// the constructor redirection. Registering again for the same domain just repeats these
        /// calls with the same delegates.
        /// </summary>
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // DeclaredOnly limits lookups to members declared on CameraConfig itself. An inherited
            // field of the same name would make GetField return null rather than the base member.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(PelroTo.CameraConfig);

            // Each field name is looked up as a string, so renaming a CameraConfig field without
            // updating it here makes GetField return null. The index suffix, such as _0, only
            // keeps the delegate names unique.
            field = type.GetField("distance", flag);
            app.RegisterCLRFieldGetter(field, get_distance_0);
            app.RegisterCLRFieldSetter(field, set_distance_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_distance_0, AssignFromStack_distance_0);

            field = type.GetField("yaw", flag);
            app.RegisterCLRFieldGetter(field, get_yaw_1);
            app.RegisterCLRFieldSetter(field, set_yaw_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_yaw_1, AssignFromStack_yaw_1);

            field = type.GetField("pitch", flag);
            app.RegisterCLRFieldGetter(field, get_pitch_2);
            app.RegisterCLRFieldSetter(field, set_pitch_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_pitch_2, AssignFromStack_pitch_2);

            field = type.GetField("maxOrbitDistance", flag);
            app.RegisterCLRFieldGetter(field, get_maxOrbitDistance_3);
            app.RegisterCLRFieldSetter(field, set_maxOrbitDistance_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_maxOrbitDistance_3, AssignFromStack_maxOrbitDistance_3);

            field = type.GetField("minOrbitDistance", flag);
            app.RegisterCLRFieldGetter(field, get_minOrbitDistance_4);
            app.RegisterCLRFieldSetter(field, set_minOrbitDistance_4);
            app.RegisterCLRFieldBinding(field, CopyToStack_minOrbitDistance_4, AssignFromStack_minOrbitDistance_4);

            field = type.GetField("minPitch", flag);
            app.RegisterCLRFieldGetter(field, get_minPitch_5);
            app.RegisterCLRFieldSetter(field, set_minPitch_5);
            app.RegisterCLRFieldBinding(field, CopyToStack_minPitch_5, AssignFromStack_minPitch_5);

            field = type.GetField("maxPitch", flag);
            app.RegisterCLRFieldGetter(field, get_maxPitch_6);
            app.RegisterCLRFieldSetter(field, set_maxPitch_6);
            app.RegisterCLRFieldBinding(field, CopyToStack_maxPitch_6, AssignFromStack_maxPitch_6);

            field = type.GetField("offsetY", flag);
            app.RegisterCLRFieldGetter(field, get_offsetY_7);
            app.RegisterCLRFieldSetter(field, set_offsetY_7);
            app.RegisterCLRFieldBinding(field, CopyToStack_offsetY_7, AssignFromStack_offsetY_7);

            field = type.GetField("fov", flag);
            app.RegisterCLRFieldGetter(field, get_fov_8);
            app.RegisterCLRFieldSetter(field, set_fov_8);
            app.RegisterCLRFieldBinding(field, CopyToStack_fov_8, AssignFromStack_fov_8);

            // An empty Type array selects the public parameterless constructor. Construction with
            // any other arguments is not redirected by this method.
            args = new Type[]{};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }

        /// <summary>
        /// The float is boxed on return, so each read from a script allocates a new object.
        /// </summary>
        static object get_distance_0(ref object o)
        {
            return ((PelroTo.CameraConfig)o).distance;
        }

        /// <summary>
        /// The unboxing cast needs v to be a boxed float exactly. For example, a boxed double 1.0
        /// throws InvalidCastException rather than converting. A cast of o to a type other than
        /// CameraConfig throws the same exception.
        /// </summary>
        static void set_distance_0(ref object o, object v)
        {
            ((PelroTo.CameraConfig)o).distance = (float)v;
        }

        static object get_yaw_1(ref object o)
        {
            return ((PelroTo.CameraConfig)o).yaw;
        }

        static void set_yaw_1(ref object o, object v)
        {
            ((PelroTo.CameraConfig)o).yaw = (float)v;
        }

        static object get_pitch_2(ref object o)
        {
            return ((PelroTo.CameraConfig)o).pitch;
        }

        static void set_pitch_2(ref object o, object v)
        {
            ((PelroTo.CameraConfig)o).pitch = (float)v;
        }

        static object get_maxOrbitDistance_3(ref object o)
        {
            return ((PelroTo.CameraConfig)o).maxOrbitDistance;
        }

        static void set_maxOrbitDistance_3(ref object o, object v)
        {
            ((PelroTo.CameraConfig)o).maxOrbitDistance = (float)v;
        }

        static object get_minOrbitDistance_4(ref object o)
        {
            return ((PelroTo.CameraConfig)o).minOrbitDistance;
        }

        static void set_minOrbitDistance_4(ref object o, object v)
        {
            ((PelroTo.CameraConfig)o).minOrbitDistance = (float)v;
        }

        static object get_minPitch_5(ref object o)
        {
            return ((PelroTo.CameraConfig)o).minPitch;
        }

        static void set_minPitch_5(ref object o, object v)
        {
            ((PelroTo.CameraConfig)o).minPitch = (float)v;
        }

        static object get_maxPitch_6(ref object o)
        {
            return ((PelroTo.CameraConfig)o).maxPitch;
        }

        static void set_maxPitch_6(ref object o, object v)
        {
            ((PelroTo.CameraConfig)o).maxPitch = (float)v;
        }

        static object get_offsetY_7(ref object o)
        {
            return ((PelroTo.CameraConfig)o).offsetY;
        }

        static void set_offsetY_7(ref object o, object v)
        {
            ((PelroTo.CameraConfig)o).offsetY = (float)v;
        }

        static object get_fov_8(ref object o)
        {
            return ((PelroTo.CameraConfig)o).fov;
        }

        static void set_fov_8(ref object o, object v)
        {
            ((PelroTo.CameraConfig)o).fov = (float)v;
        }

        /// <summary>
        /// Replaces the interpreter's own call to new CameraConfig() with a direct native
        /// construction. The constructor takes no arguments, so there are none to pop off the
        /// evaluation stack.
        /// </summary>
        static StackObject* Ctor_0(ILIntepreter __intp, StackObject* __esp, IList<object> __mStack, CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            // With zero arguments the pointer stays at __esp, so the result slot is the current
            // stack top. A constructor with n arguments would subtract n here to reach the first
            // argument's slot.
            StackObject* ptr_of_this_method = ILIntepreter.Minus(__esp, 0);

            // A new CameraConfig is created on every call, with whatever field defaults its own
            // constructor sets.
            PelroTo.CameraConfig result_of_this_method = new PelroTo.CameraConfig();

            // PushObject writes the new instance into the slot at ptr_of_this_method and stores
            // managed objects in __mStack. It returns the pointer the interpreter continues from.
            return ILIntepreter.PushObject(ptr_of_this_method, __mStack, result_of_this_method);
        }
    }
}
