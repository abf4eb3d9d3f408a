// Stand-in for ILRuntime.CLR.Utils.Extensions: turns a value read from the script stack into the
// CLR type a host member expects, and matches generic methods for the binding registrations.
using System;
using System.Reflection;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Intepreter;

namespace ILRuntime.CLR.Utils
{
    public static class Extensions
    {
        [Flags]
        public enum TypeFlags
        {
            Default = 0,
            IsEnum = 1,
            IsDelegate = 2,
            IsValueType = 4,
        }

        /// <summary>
        /// obj as a value of pt: a script instance (or its adapter) becomes
        /// the adapter or script object that is one, stack integers become
        /// the integral type, bool, char or enum asked for (bits kept, as the stack holds them),
        /// a delegate of another type with the same signature is rebound to pt.
        /// </summary>
        public static object CheckCLRTypes(this Type pt, object obj, TypeFlags flags = TypeFlags.Default)
        {
            if (obj == null)
                return null;
            pt = Nullable.GetUnderlyingType(pt) ?? pt;
            if (obj is ILTypeInstance && !pt.IsInstanceOfType(obj))
            {
                ILTypeInstance ins = (ILTypeInstance)obj;
                return pt.IsInstanceOfType(ins.CLRInstance) ? ins.CLRInstance : ins.ScriptObject;
            }
            if (pt.IsInstanceOfType(obj) || pt.IsByRef)
                return obj;
            if (obj is CrossBindingAdaptorType && ((CrossBindingAdaptorType)obj).ILInstance != null)
                return CheckCLRTypes(pt, ((CrossBindingAdaptorType)obj).ILInstance, flags);
            if (pt.IsEnum)
                return Enum.ToObject(pt, obj is Enum ? Convert.ToInt64(obj) : obj);
            if (obj is Delegate && typeof(Delegate).IsAssignableFrom(pt))
            {
                Delegate d = (Delegate)obj;
                return Delegate.CreateDelegate(pt, d.Target, d.Method);
            }
            if (pt.IsPrimitive && obj is IConvertible)
            {
                switch (Type.GetTypeCode(pt))
                {
                    case TypeCode.Single: return Convert.ToSingle(obj);
                    case TypeCode.Double: return Convert.ToDouble(obj);
                }
                long v = obj is ulong ? (long)(ulong)obj : obj is float || obj is double ? (long)Convert.ToDouble(obj) : Convert.ToInt64(obj);
                switch (Type.GetTypeCode(pt))
                {
                    case TypeCode.Boolean: return v != 0;
                    case TypeCode.Char: return (char)v;
                    case TypeCode.SByte: return (sbyte)v;
                    case TypeCode.Byte: return (byte)v;
                    case TypeCode.Int16: return (short)v;
                    case TypeCode.UInt16: return (ushort)v;
                    case TypeCode.Int32: return (int)v;
                    case TypeCode.UInt32: return (uint)v;
                    case TypeCode.Int64: return v;
                    case TypeCode.UInt64: return (ulong)v;
                }
            }
            return obj;
        }

        /// <summary>
        /// Whether the generic method m, made with genericArguments, returns returnType and takes
        /// exactly parameters.
        /// </summary>
        public static bool MatchGenericParameters(this MethodInfo m, Type[] genericArguments, Type returnType, params Type[] parameters)
        {
            if (!m.IsGenericMethodDefinition || m.GetGenericArguments().Length != genericArguments.Length)
                return false;
            MethodInfo made;
            try
            {
                made = m.MakeGenericMethod(genericArguments);
            }
            catch (ArgumentException)
            {
                return false;
            }
            ParameterInfo[] ps = made.GetParameters();
            if (made.ReturnType != returnType || ps.Length != parameters.Length)
                return false;
            for (int i = 0; i < ps.Length; i++)
            {
                if (ps[i].ParameterType != parameters[i])
                    return false;
            }
            return true;
        }
    }
}
