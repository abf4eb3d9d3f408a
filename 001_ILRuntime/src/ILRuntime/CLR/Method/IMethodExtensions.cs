/*
 * Tells whether an interpreted (ILMethod) or native (CLRMethod) method is a C# extension method.
 * It must be static, take at least one parameter and carry ExtensionAttribute directly, because
 * inherited attributes are not searched.
 */
using ILRuntime.CLR.Method;
using System.Runtime.CompilerServices;

namespace ILRuntime.CLR.Method
{
    public static class IMethodExtensions
    {
        public static bool IsExtendMethod(this ILMethod im)
        {
            if(im.IsStatic && im.ParameterCount > 0 && im.ReflectionMethodInfo.GetCustomAttributes(typeof(ExtensionAttribute), false).Length > 0)
            {
                return true;
            }
            return false;
        }
        public static bool IsExtendMethod(this CLRMethod cm)
        {
            if (cm.IsStatic && cm.ParameterCount > 0 && cm.MethodInfo.IsDefined(typeof(ExtensionAttribute), false))
            {
                return true;
            }
            return false;
        }
    }
}
