// Part of the ILRuntime stand-in: finds a host type by name in the loaded assemblies (namespace
// ILRuntime.Other, which a caller imports).
using System;
using System.Reflection;

namespace ILRuntime.Other
{
    static class HostTypes
    {
        /// <summary>The type of that full name in any loaded assembly, or null.</summary>
        internal static Type Find(string fullname)
        {
            Type t = Type.GetType(fullname);
            if (t != null)
                return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(fullname);
                if (t != null)
                    return t;
            }
            return null;
        }
    }
}
