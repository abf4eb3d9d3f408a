// Part of the ILRuntime stand-in: the reflection lookups its types share (namespace
// ILRuntime.Reflection, which the callers import).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ILRuntime.Reflection
{
    static class TypeMembers
    {
        internal const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>Instance fields, the base type's before the derived type's.</summary>
        internal static FieldInfo[] InstanceFields(Type t)
        {
            var list = new List<FieldInfo>();
            for (Type c = t; c != null; c = c.BaseType)
                list.InsertRange(0, c.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly));
            return list.ToArray();
        }

        internal static FieldInfo[] StaticFields(Type t)
        {
            return t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly);
        }
    }
}
