// Stand-in for ILRuntime.CLR.Method (IMethod, ILMethod, CLRMethod): a method of a script type
// (ILMethod) or of a host type (CLRMethod), both over the CLR's reflection objects.
using System;
using System.Linq;
using System.Reflection;
using ILRuntime.CLR.TypeSystem;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.CLR.Method
{
    public interface IMethod
    {
        string Name { get; }
    }

    public class ILMethod : IMethod
    {
        public ILMethod(MethodInfo method, ILType declaringType)
        {
            ReflectionMethodInfo = method;
            DeclaringType = declaringType;
        }

        public MethodInfo ReflectionMethodInfo { get; private set; }
        public ILType DeclaringType { get; private set; }
        public string Name { get { return ReflectionMethodInfo.Name; } }
        public int ParameterCount { get { return ReflectionMethodInfo.GetParameters().Length; } }
        public bool IsStatic { get { return ReflectionMethodInfo.IsStatic; } }

        public override string ToString()
        {
            return DeclaringType.FullName + "." + Name;
        }
    }

    public class CLRMethod : IMethod
    {
        readonly MethodBase method;

        /// <summary>
        /// genericArguments are the method's type arguments as the domain sees them (script types
        /// as ILType); by default those of a constructed generic method.
        /// </summary>
        public CLRMethod(MethodBase method, AppDomain domain, params IType[] genericArguments)
        {
            this.method = method;
            AppDomain = domain;
            if (genericArguments != null && genericArguments.Length > 0)
                GenericArguments = genericArguments;
            else if (method.IsGenericMethod && !method.ContainsGenericParameters)
                GenericArguments = method.GetGenericArguments().Select(t => domain.GetType(t)).ToArray();
        }

        public AppDomain AppDomain { get; private set; }
        public MethodInfo MethodInfo { get { return method as MethodInfo; } }
        public ConstructorInfo ConstructorInfo { get { return method as ConstructorInfo; } }
        public IType[] GenericArguments { get; private set; }
        public string Name { get { return method.Name; } }
        public int ParameterCount { get { return method.GetParameters().Length; } }
        public bool IsStatic { get { return method.IsStatic; } }

        public override string ToString()
        {
            return method.DeclaringType.FullName + "." + Name;
        }
    }
}
