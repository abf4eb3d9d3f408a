/*
 * Gives the interpreter direct access to the time and code fields of a
 * PelnoTra.LODUpdateColddownInfo instance, and redirects its two constructors, one taking a UInt64
 * and one taking a UInt64 and a Single. Register finds each member by name or parameter list and
 * hands its handlers to the app domain. The getters and setters receive the instance boxed in o.
 */
using System;
using System.Reflection;

namespace ILRuntime.Runtime.Generated
{
    unsafe partial class PelnoTra_LODUpdateColddownInfo_Binding
    {
        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            MethodBase method;
            FieldInfo field;
            Type[] args;
            Type type = typeof(global::PelnoTra.LODUpdateColddownInfo);
            field = type.GetField("time", flag);
            app.RegisterCLRFieldGetter(field, get_time_0);
            app.RegisterCLRFieldSetter(field, set_time_0);
            app.RegisterCLRFieldBinding(field, CopyToStack_time_0, AssignFromStack_time_0);
            field = type.GetField("code", flag);
            app.RegisterCLRFieldGetter(field, get_code_1);
            app.RegisterCLRFieldSetter(field, set_code_1);
            app.RegisterCLRFieldBinding(field, CopyToStack_code_1, AssignFromStack_code_1);


            // Constructors are matched by exact parameter list. GetConstructor returns a
            // ConstructorInfo, which fits the MethodBase variable.
            args = new Type[]{typeof(System.UInt64)};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
            args = new Type[]{typeof(System.UInt64), typeof(System.Single)};
            method = type.GetConstructor(flag, null, args, null);
            app.RegisterCLRMethodRedirection(method, Ctor_1);

        }


        /// <summary>
        /// For an instance field, o must hold a LODUpdateColddownInfo, or the cast throws.
        /// </summary>
        static object get_time_0(ref object o)
        {
            return ((global::PelnoTra.LODUpdateColddownInfo)o).time;
        }

        /// <summary>
        /// v must box exactly a Single. Unboxing a boxed double or int into it throws
        /// InvalidCastException.
        /// </summary>
        static void set_time_0(ref object o, object v)
        {
            ((global::PelnoTra.LODUpdateColddownInfo)o).time = (System.Single)v;
        }


        static object get_code_1(ref object o)
        {
            return ((global::PelnoTra.LODUpdateColddownInfo)o).code;
        }

        /// <summary>
        /// v must box exactly a UInt64. A boxed long or int throws InvalidCastException on
        /// unboxing.
        /// </summary>
        static void set_code_1(ref object o, object v)
        {
            ((global::PelnoTra.LODUpdateColddownInfo)o).code = (System.UInt64)v;
        }



    }
}
