/*
 * Gives interpreted code access to the public m_factor field of VignettingSimple without FieldInfo
 * reflection. Register wires boxed getter and setter delegates plus a pair that copies the field
 * to and from the interpreter stack.
 */
using System.Reflection;
using ILRuntime.Runtime.Enviorment;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Generated
{
    internal partial class VignettingSimple_Binding
    {
        public static unsafe void Register(AppDomain app)
        {
            BindingFlags flag = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            FieldInfo field = typeof(VignettingSimple).GetField("m_factor", flag);
            app.RegisterCLRFieldGetter(field, get_m_factor_0);
            app.RegisterCLRFieldSetter(field, set_m_factor_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_m_factor_0, AssignFromStack_m_factor_0);
        }

        private static object get_m_factor_0(ref object o)
        {
            // o holds a VignettingSimple, and the float is returned boxed.
            return ((VignettingSimple)o).m_factor;
        }

        /// <summary>
        /// v must be a boxed float; the unboxing cast throws for any other boxed type, such as a
        /// boxed double.
        /// </summary>
        private static void set_m_factor_0(ref object o, object v)
        {
            ((VignettingSimple)o).m_factor = (float)v;
        }
    }
}
