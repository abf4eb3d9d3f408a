/*
 * Exposes four fields of Sense.Sensor (XSlope, YSlope, SenseIntensity and SamplingInterval) to
 * interpreted code without reflection. Register finds each public field and gives the AppDomain a
 * boxed getter and setter, plus a pair of stack-level copy and assign handlers. Each getter here
 * casts the target to Sense.Sensor and returns the field as an object. Each setter unboxes a float
 * into the field.
 */
using System;
using System.Reflection;
using ILRuntime.Runtime.Enviorment;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    /// <summary>
    /// 感应器字段绑定
    /// </summary>
    internal unsafe partial class Sense_Sensor_Binding
    {
        public static void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            Type type = typeof(Sense.Sensor);

            // The same FieldInfo goes to the getter, the setter and the stack binding, so all
            // three attach to one field.
            FieldInfo field = type.GetField("XSlope", flag);
            app.RegisterCLRFieldGetter(field, get_XSlope_0);
            app.RegisterCLRFieldSetter(field, set_XSlope_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_XSlope_0, AssignFromStack_XSlope_0);

            field = type.GetField("YSlope", flag);
            app.RegisterCLRFieldGetter(field, get_YSlope_1);
            app.RegisterCLRFieldSetter(field, set_YSlope_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_YSlope_1, AssignFromStack_YSlope_1);

            field = type.GetField("SenseIntensity", flag);
            app.RegisterCLRFieldGetter(field, get_SenseIntensity_2);
            app.RegisterCLRFieldSetter(field, set_SenseIntensity_2);
            app.RegisterCLRFieldBinding(field, CopyToStack_SenseIntensity_2, AssignFromStack_SenseIntensity_2);

            field = type.GetField("SamplingInterval", flag);
            app.RegisterCLRFieldGetter(field, get_SamplingInterval_3);
            app.RegisterCLRFieldSetter(field, set_SamplingInterval_3);
            app.RegisterCLRFieldBinding(field, CopyToStack_SamplingInterval_3, AssignFromStack_SamplingInterval_3);
        }

        private static object get_XSlope_0(ref object o)
        {
            // The field value is returned boxed as object. o is passed by ref but only read here.
            return ((Sense.Sensor)o).XSlope;
        }

        /// <summary>
        /// v is unboxed with a direct float cast, so it must hold a boxed float. A boxed double or
        /// int throws InvalidCastException.
        /// </summary>
        private static void set_XSlope_0(ref object o, object v)
        {
            ((Sense.Sensor)o).XSlope = (float)v;
        }

        private static object get_YSlope_1(ref object o)
        {
            // Same pattern as XSlope, reading YSlope.
            return ((Sense.Sensor)o).YSlope;
        }

        /// <summary>
        /// Same unboxing rule: v must be a boxed float.
        /// </summary>
        private static void set_YSlope_1(ref object o, object v)
        {
            ((Sense.Sensor)o).YSlope = (float)v;
        }

        private static object get_SenseIntensity_2(ref object o)
        {
            // Reads SenseIntensity and returns it boxed.
            return ((Sense.Sensor)o).SenseIntensity;
        }

        private static void set_SenseIntensity_2(ref object o, object v)
        {
            ((Sense.Sensor)o).SenseIntensity = (float)v;
        }

        /// <summary>
        /// Reads SamplingInterval and returns it boxed.
        /// </summary>
        private static object get_SamplingInterval_3(ref object o)
        {
            return ((Sense.Sensor)o).SamplingInterval;
        }

        /// <summary>
        /// As with the other setters, v must hold a boxed float or the cast throws.
        /// </summary>
        private static void set_SamplingInterval_3(ref object o, object v)
        {
            ((Sense.Sensor)o).SamplingInterval = (float)v;
        }
    }
}
