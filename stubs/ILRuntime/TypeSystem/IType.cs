// Stand-in for ILRuntime.CLR.TypeSystem (IType, ILType, CLRType): types as the script domain sees
// them. CLRType is a host type; ILType a type of the loaded script assembly, which the stand-in
// loads with the CLR, so both wrap a System.Type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Reflection;
using ILRuntime.Runtime.Intepreter;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.CLR.TypeSystem
{
    public interface IType
    {
        string Name { get; }
        /// <summary>The CLR type that host code sees for values of this type.</summary>
        Type TypeForCLR { get; }
        /// <summary>The System.Type that reflection over this type uses.</summary>
        Type ReflectionType { get; }
        /// <summary>A method by name and parameter count, or null.</summary>
        IMethod GetMethod(string name, int paramCount, bool declaredOnly = false);
    }

    public class CLRType : IType
    {
        readonly Type clrType;
        FieldInfo[] fields;

        public CLRType(Type clrType, AppDomain appdomain)
        {
            this.clrType = clrType;
            AppDomain = appdomain;
        }

        public AppDomain AppDomain { get; private set; }
        public string FullName { get { return clrType.FullName; } }
        public string Name { get { return clrType.Name; } }
        public Type TypeForCLR { get { return clrType; } }
        public Type ReflectionType { get { return clrType; } }

        /// <summary>The binder registered for this value type, or null.</summary>
        public ValueTypeBinder ValueTypeBinder
        {
            get
            {
                ValueTypeBinder binder;
                AppDomain.ValueTypeBinders.TryGetValue(clrType, out binder);
                return binder;
            }
        }

        /// <summary>Instance fields (base type's first) followed by static fields; a field index is a position here.</summary>
        public FieldInfo[] Fields
        {
            get
            {
                if (fields == null)
                    fields = TypeMembers.InstanceFields(clrType).Concat(TypeMembers.StaticFields(clrType)).ToArray();
                return fields;
            }
        }

        public IMethod GetMethod(string name, int paramCount, bool declaredOnly = false)
        {
            BindingFlags flags = TypeMembers.All | (declaredOnly ? BindingFlags.DeclaredOnly : 0);
            MethodInfo m = clrType.GetMethods(flags).FirstOrDefault(i => i.Name == name && i.GetParameters().Length == paramCount);
            return m == null ? null : new CLRMethod(m, AppDomain);
        }

        public object GetFieldValue(int index, object target)
        {
            FieldInfo f = Fields[index];
            return f.GetValue(f.IsStatic ? null : target);
        }

        /// <summary>
        /// Sets a field of target; a boxed struct is changed in its box, which target keeps (so
        /// there is nothing to write back, and skipWriteBack changes nothing).
        /// </summary>
        public void SetFieldValue(int index, ref object target, object value, bool skipWriteBack = false)
        {
            FieldInfo f = Fields[index];
            f.SetValue(f.IsStatic ? null : target, ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(f.FieldType, value));
        }

        public void SetStaticFieldValue(int index, object value)
        {
            object none = null;
            SetFieldValue(index, ref none, value);
        }

        public override string ToString()
        {
            return FullName;
        }
    }

    public class ILType : IType
    {
        readonly Type type;
        FieldInfo[] instanceFields, staticFields;
        ILTypeInstance staticInstance;

        /// <summary>Makes t a type of the script domain (LoadAssembly does this for every type it loads).</summary>
        public ILType(Type t, AppDomain appdomain)
        {
            type = t;
            AppDomain = appdomain;
            appdomain.AddType(t, this);
        }

        public AppDomain AppDomain { get; private set; }
        public string FullName { get { return type.FullName; } }
        public string Name { get { return type.Name; } }
        public Type TypeForCLR { get { return type; } }
        public Type ReflectionType { get { return type; } }

        /// <summary>The base type when it is a script type too, else null.</summary>
        public ILType BaseType
        {
            get { return type.BaseType == null ? null : AppDomain.GetType(type.BaseType) as ILType; }
        }

        public FieldInfo[] InstanceFields
        {
            get
            {
                if (instanceFields == null)
                    instanceFields = TypeMembers.InstanceFields(type);
                return instanceFields;
            }
        }

        public FieldInfo[] StaticFields
        {
            get
            {
                if (staticFields == null)
                    staticFields = TypeMembers.StaticFields(type);
                return staticFields;
            }
        }

        /// <summary>The static fields, by index into StaticFields.</summary>
        public ILTypeInstance StaticInstance
        {
            get
            {
                if (staticInstance == null)
                    staticInstance = new ILTypeInstance(this);
                return staticInstance;
            }
        }

        /// <summary>
        /// A method that this type or one of its script base types declares (host base types are
        /// not searched, as the script's own methods are what is wanted); null if none.
        /// </summary>
        public IMethod GetMethod(string name, int paramCount, bool declaredOnly = false)
        {
            return FindMethod(name, declaredOnly, m => m.GetParameters().Length == paramCount);
        }

        /// <summary>A script method by name and exact parameter types (ref types included).</summary>
        public IMethod GetMethod(string name, Type[] parameters, bool declaredOnly = false)
        {
            return FindMethod(name, declaredOnly, m => m.GetParameters().Select(p => p.ParameterType).SequenceEqual(parameters));
        }

        /// <summary>The script override of method, or method itself when the script has none.</summary>
        public IMethod GetVirtualMethod(IMethod method)
        {
            MethodBase b = method is ILMethod ? ((ILMethod)method).ReflectionMethodInfo : (MethodBase)((CLRMethod)method).MethodInfo;
            Type[] ps = b.GetParameters().Select(p => p.ParameterType).ToArray();
            return GetMethod(b.Name, ps) ?? method;
        }

        IMethod FindMethod(string name, bool declaredOnly, Func<MethodInfo, bool> match)
        {
            for (ILType t = this; t != null; t = declaredOnly ? null : t.BaseType)
            {
                foreach (MethodInfo m in t.type.GetMethods(TypeMembers.All | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && match(m))
                        return new ILMethod(m, t);
                }
            }
            return null;
        }

        public override string ToString()
        {
            return FullName;
        }
    }
}
