// Stand-in for ILRuntime.Runtime.Stack (StackObject, ObjectTypes, RuntimeStack): one slot of the
// value stack that binding handlers read and write. Integers and bools sit in Value; longs, floats
// and doubles in the 8 bytes of Value and ValueLow; objects in the managed stack at index Value;
// a StackObjectReference holds the address of another slot in Value and ValueLow.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.Runtime.Intepreter;

namespace ILRuntime.Runtime.Stack
{
    /// <summary>
    /// Kinds of slot. Object and the kinds after it keep their object in the managed stack at
    /// index Value.
    /// </summary>
    public enum ObjectTypes
    {
        Null,
        Integer,
        Long,
        Float,
        Double,
        /// <summary>Value and ValueLow hold the address of the referenced slot.</summary>
        StackObjectReference,
        /// <summary>Value is the hash code of the type, ValueLow the index of its static field.</summary>
        StaticFieldReference,
        Object,
        /// <summary>Value is the managed-stack index of the owner, ValueLow the index of its field.</summary>
        FieldReference,
        /// <summary>Value is the managed-stack index of the array, ValueLow the element index.</summary>
        ArrayReference,
    }

    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct StackObject
    {
        public ObjectTypes ObjectType;
        public int Value;
        public int ValueLow;

        /// <summary>
        /// Reads the slot as an object: numbers are boxed, references are followed to the slot,
        /// field, static field or array element they name.
        /// </summary>
        public static object ToObject(StackObject* esp, ILRuntime.Runtime.Enviorment.AppDomain appdomain, IList<object> mStack)
        {
            switch (esp->ObjectType)
            {
                case ObjectTypes.Null:
                    return null;
                case ObjectTypes.Integer:
                    return esp->Value;
                case ObjectTypes.Long:
                    return *(long*)&esp->Value;
                case ObjectTypes.Float:
                    return *(float*)&esp->Value;
                case ObjectTypes.Double:
                    return *(double*)&esp->Value;
                case ObjectTypes.Object:
                    return mStack[esp->Value];
                case ObjectTypes.StackObjectReference:
                    return ToObject(ILIntepreter.ResolveReference(esp), appdomain, mStack);
                case ObjectTypes.FieldReference:
                    {
                        object owner = mStack[esp->Value];
                        if (owner is ILTypeInstance)
                            return ((ILTypeInstance)owner)[esp->ValueLow];
                        return ((CLRType)appdomain.GetType(owner.GetType())).GetFieldValue(esp->ValueLow, owner);
                    }
                case ObjectTypes.StaticFieldReference:
                    {
                        IType t = appdomain.GetType(esp->Value);
                        if (t is ILType)
                            return ((ILType)t).StaticInstance[esp->ValueLow];
                        return ((CLRType)t).GetFieldValue(esp->ValueLow, null);
                    }
                case ObjectTypes.ArrayReference:
                    return ((Array)mStack[esp->Value]).GetValue(esp->ValueLow);
                default:
                    throw new NotSupportedException(esp->ObjectType.ToString());
            }
        }
    }

    /// <summary>
    /// The value stack of one interpreter: a native area of StackObject slots and the managed stack
    /// that holds the objects the slots point at.
    /// </summary>
    public unsafe class RuntimeStack : IDisposable
    {
        IntPtr area;

        public RuntimeStack(int size = 1024)
        {
            Size = size;
            area = Marshal.AllocHGlobal(sizeof(StackObject) * size);
            StackBase = (StackObject*)area;
            new Span<StackObject>(StackBase, size).Clear();
        }

        /// <summary>The first slot of the native area.</summary>
        public StackObject* StackBase { get; private set; }
        /// <summary>Number of slots in the native area.</summary>
        public int Size { get; private set; }
        public List<object> ManagedStack { get; } = new List<object>();

        public void Dispose()
        {
            if (area != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(area);
                area = IntPtr.Zero;
                StackBase = null;
            }
            GC.SuppressFinalize(this);
        }

        ~RuntimeStack()
        {
            if (area != IntPtr.Zero)
                Marshal.FreeHGlobal(area);
        }
    }
}
