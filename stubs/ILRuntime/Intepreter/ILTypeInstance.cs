// Stand-in for ILRuntime.Runtime.Intepreter.ILTypeInstance: an object of a script type. Script
// types are loaded with the CLR, so it wraps a real CLR object of that type (ScriptObject); field
// indexes follow the type's field list.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using ILRuntime.CLR.TypeSystem;

namespace ILRuntime.Runtime.Intepreter
{
    public class ILTypeInstance
    {
        readonly bool isStatic;
        object clrInstance;

        /// <summary>
        /// Creates a new object of the script type through its parameterless constructor (without
        /// one, uninitialised). The CLR lays out the fields, so createFields changes nothing.
        /// </summary>
        public ILTypeInstance(ILType type, bool createFields = true)
            : this(type, CreateObject(type.ReflectionType))
        {
        }

        /// <summary>Wraps an existing object of the script type.</summary>
        public ILTypeInstance(ILType type, object scriptObject)
        {
            Type = type;
            ScriptObject = scriptObject;
        }

        /// <summary>The view of the type's static fields (ILType.StaticInstance).</summary>
        internal ILTypeInstance(ILType type)
        {
            Type = type;
            isStatic = true;
        }

        public ILType Type { get; private set; }

        /// <summary>The CLR object of the script type that this instance stands for.</summary>
        public object ScriptObject { get; private set; }

        /// <summary>
        /// The host-side object of this instance: the cross-binding adapter once one is linked,
        /// else the script object itself.
        /// </summary>
        public object CLRInstance
        {
            get { return clrInstance ?? ScriptObject; }
            set { clrInstance = value; }
        }

        /// <summary>Field values by index (static fields for StaticInstance).</summary>
        public object this[int index]
        {
            get { return Field(index).GetValue(isStatic ? null : ScriptObject); }
            set
            {
                FieldInfo f = Field(index);
                f.SetValue(isStatic ? null : ScriptObject, ILRuntime.CLR.Utils.Extensions.CheckCLRTypes(f.FieldType, value));
            }
        }

        FieldInfo Field(int index)
        {
            return isStatic ? Type.StaticFields[index] : Type.InstanceFields[index];
        }

        public override string ToString()
        {
            if (isStatic)
                return Type.FullName;
            return ScriptObject.ToString();
        }

        static object CreateObject(System.Type t)
        {
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
