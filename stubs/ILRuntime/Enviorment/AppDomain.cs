// Stand-in for ILRuntime.Runtime.Enviorment.AppDomain: the script domain. LoadAssembly loads the
// script assembly with the CLR (Assembly.Load) and Invoke calls its methods by reflection. Every
// registration (adaptors, value-type binders, redirections, field accessors and bindings, default
// and array instance makers, memberwise clones, prewarms) is kept in the public collections below.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.CLR.Utils;
using ILRuntime.Mono.Cecil.Cil;
using ILRuntime.Other;
using ILRuntime.Runtime.Intepreter;

namespace ILRuntime.Runtime.Enviorment
{
    public class AppDomain
    {
        readonly Dictionary<Type, IType> types = new Dictionary<Type, IType>();
        readonly Dictionary<int, IType> typesByHash = new Dictionary<int, IType>();
        readonly Dictionary<string, ILType> scriptTypesByName = new Dictionary<string, ILType>();

        public AppDomain()
        {
            DelegateManager = new DelegateManager();
        }

        public DelegateManager DelegateManager { get; private set; }

        /// <summary>The script assemblies LoadAssembly has loaded.</summary>
        public List<Assembly> LoadedAssemblies { get; } = new List<Assembly>();

        public List<CrossBindingAdaptor> CrossBindingAdaptors { get; } = new List<CrossBindingAdaptor>();
        public Dictionary<Type, ValueTypeBinder> ValueTypeBinders { get; } = new Dictionary<Type, ValueTypeBinder>();
        public Dictionary<MethodBase, CLRRedirectionDelegate> RedirectMap { get; } = new Dictionary<MethodBase, CLRRedirectionDelegate>();
        public Dictionary<FieldInfo, CLRFieldGetterDelegate> FieldGetterMap { get; } = new Dictionary<FieldInfo, CLRFieldGetterDelegate>();
        public Dictionary<FieldInfo, CLRFieldSetterDelegate> FieldSetterMap { get; } = new Dictionary<FieldInfo, CLRFieldSetterDelegate>();
        /// <summary>RegisterCLRFieldBinding's copy-to-stack handlers.</summary>
        public Dictionary<FieldInfo, CLRFieldBindingDelegate> FieldCopyToStackMap { get; } = new Dictionary<FieldInfo, CLRFieldBindingDelegate>();
        /// <summary>RegisterCLRFieldBinding's assign-from-stack handlers (absent when registered as null).</summary>
        public Dictionary<FieldInfo, CLRFieldBindingDelegate> FieldAssignFromStackMap { get; } = new Dictionary<FieldInfo, CLRFieldBindingDelegate>();
        public Dictionary<Type, CLRCreateDefaultInstanceDelegate> CreateDefaultInstanceMap { get; } = new Dictionary<Type, CLRCreateDefaultInstanceDelegate>();
        public Dictionary<Type, CLRCreateArrayInstanceDelegate> CreateArrayInstanceMap { get; } = new Dictionary<Type, CLRCreateArrayInstanceDelegate>();
        public Dictionary<Type, CLRMemberwiseCloneDelegate> MemberwiseCloneMap { get; } = new Dictionary<Type, CLRMemberwiseCloneDelegate>();
        /// <summary>
        /// Handlers registered with a null member (a method, constructor or field lookup that
        /// found nothing), in registration order.
        /// </summary>
        public List<Delegate> NullMemberRegistrations { get; } = new List<Delegate>();
        /// <summary>The type names Prewarm was asked for, in order.</summary>
        public List<string> PrewarmedTypes { get; } = new List<string>();

        /// <summary>System.Object as seen by the domain.</summary>
        public IType ObjectType { get { return GetType(typeof(object)); } }

        /// <summary>
        /// Loads the script assembly from stream with the CLR; the symbol stream is not read
        /// (the CLR takes no Cecil symbol reader).
        /// </summary>
        public void LoadAssembly(Stream stream, Stream symbol, ISymbolReaderProvider symbolReader)
        {
            var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            Assembly assembly = Assembly.Load(bytes.ToArray());
            LoadedAssemblies.Add(assembly);
            foreach (Type t in assembly.GetTypes())
            {
                if (!types.ContainsKey(t))
                    new ILType(t, this);
            }
        }

        internal void AddType(Type t, IType it)
        {
            types[t] = it;
            typesByHash[t.GetHashCode()] = it;
            if (it is ILType)
                scriptTypesByName[t.FullName ?? t.Name] = (ILType)it;
        }

        /// <summary>The domain's view of t: ILType for script types, else a (cached) CLRType.</summary>
        public IType GetType(Type t)
        {
            IType res;
            if (!types.TryGetValue(t, out res))
            {
                res = new CLRType(t, this);
                AddType(t, res);
            }
            return res;
        }

        /// <summary>A type seen by the domain, by the hash code of its System.Type; null if unknown.</summary>
        public IType GetType(int hash)
        {
            IType res;
            typesByHash.TryGetValue(hash, out res);
            return res;
        }

        /// <summary>A script type by full name ('/' or '+' before nested names), else a host type; null if none.</summary>
        public IType GetType(string fullname)
        {
            ILType il;
            if (scriptTypesByName.TryGetValue(fullname.Replace('/', '+'), out il))
                return il;
            Type t = HostTypes.Find(fullname);
            return t == null ? null : GetType(t);
        }

        /// <summary>
        /// Calls the static or instance method of the type by name and argument count (null p
        /// means none). Returns null when the type or method is not found.
        /// </summary>
        public object Invoke(string type, string method, object instance, params object[] p)
        {
            IType t = GetType(type);
            if (t == null)
                return null;
            int count = p == null ? 0 : p.Length;
            MethodInfo m = t.ReflectionType.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                .FirstOrDefault(i => i.Name == method && i.GetParameters().Length == count);
            if (m == null)
                return null;
            return Call(m, instance, p);
        }

        public object Invoke(IMethod m, object instance, params object[] p)
        {
            return Call(MethodOf(m), instance, p);
        }

        internal static MethodBase MethodOf(IMethod m)
        {
            if (m is ILMethod)
                return ((ILMethod)m).ReflectionMethodInfo;
            return (MethodBase)((CLRMethod)m).MethodInfo ?? ((CLRMethod)m).ConstructorInfo;
        }

        public InvocationContext BeginInvoke(IMethod m)
        {
            return new InvocationContext(this, m);
        }

        /// <summary>
        /// Calls method with instance and arguments turned into the types it takes (a script
        /// instance or its adapter stands for its script object); ref/out results go back into p.
        /// </summary>
        internal object Call(MethodBase method, object instance, object[] p)
        {
            ParameterInfo[] ps = method.GetParameters();
            object[] args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type pt = ps[i].ParameterType;
                args[i] = Extensions.CheckCLRTypes(pt.IsByRef ? pt.GetElementType() : pt, p[i]);
            }
            object target = method.IsStatic ? null : Extensions.CheckCLRTypes(method.DeclaringType, instance);
            if (method is ConstructorInfo)
                return ((ConstructorInfo)method).Invoke(BindingFlags.DoNotWrapExceptions, null, args, null);
            object res = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            for (int i = 0; i < ps.Length; i++)
            {
                if (ps[i].ParameterType.IsByRef)
                    p[i] = args[i];
            }
            return res;
        }

        /// <summary>Records the type and compiles its methods ahead of their first call.</summary>
        public void Prewarm(string type, bool recursive = true)
        {
            PrewarmedTypes.Add(type);
            ILType t = GetType(type) as ILType;
            if (t == null)
                return;
            foreach (MethodInfo m in t.ReflectionType.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
            {
                if (!m.IsAbstract && !m.ContainsGenericParameters)
                    RuntimeHelpers.PrepareMethod(m.MethodHandle);
            }
        }

        public void RegisterCrossBindingAdaptor(CrossBindingAdaptor adaptor)
        {
            CrossBindingAdaptors.Add(adaptor);
        }

        public void RegisterValueTypeBinder(Type t, ValueTypeBinder binder)
        {
            binder.CLRType = (CLRType)GetType(t);
            ValueTypeBinders[t] = binder;
        }

        public void RegisterCLRMethodRedirection(MethodBase mi, CLRRedirectionDelegate func)
        {
            if (mi == null)
                NullMemberRegistrations.Add(func);
            else
                RedirectMap[mi] = func;
        }

        public void RegisterCLRFieldGetter(FieldInfo f, CLRFieldGetterDelegate getter)
        {
            if (f == null)
                NullMemberRegistrations.Add(getter);
            else
                FieldGetterMap[f] = getter;
        }

        public void RegisterCLRFieldSetter(FieldInfo f, CLRFieldSetterDelegate setter)
        {
            if (f == null)
                NullMemberRegistrations.Add(setter);
            else
                FieldSetterMap[f] = setter;
        }

        public void RegisterCLRFieldBinding(FieldInfo f, CLRFieldBindingDelegate copyToStack, CLRFieldBindingDelegate assignFromStack)
        {
            if (f == null)
            {
                NullMemberRegistrations.Add(copyToStack);
                return;
            }
            FieldCopyToStackMap[f] = copyToStack;
            if (assignFromStack != null)
                FieldAssignFromStackMap[f] = assignFromStack;
        }

        public void RegisterCLRCreateDefaultInstance(Type t, CLRCreateDefaultInstanceDelegate createDefaultInstance)
        {
            CreateDefaultInstanceMap[t] = createDefaultInstance;
        }

        public void RegisterCLRCreateArrayInstance(Type t, CLRCreateArrayInstanceDelegate createArray)
        {
            CreateArrayInstanceMap[t] = createArray;
        }

        public void RegisterCLRMemberwiseClone(Type t, CLRMemberwiseCloneDelegate memberwiseClone)
        {
            MemberwiseCloneMap[t] = memberwiseClone;
        }
    }
}
