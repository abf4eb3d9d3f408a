// Stand-in for ILRuntime.Runtime.Enviorment.ValueTypeBinder(<T>): moves a host struct between a
// variable and the value stack. The stack keeps structs boxed in the managed stack, so a binder
// needs no per-type code: `class Vector3Binder : ValueTypeBinder<Vector3> { }` is complete.
using System;
using System.Collections.Generic;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Enviorment
{
    public abstract class ValueTypeBinder
    {
        /// <summary>The type it is registered for (set by AppDomain.RegisterValueTypeBinder).</summary>
        public CLRType CLRType { get; internal set; }
    }

    public unsafe class ValueTypeBinder<T> : ValueTypeBinder where T : struct
    {
        /// <summary>Writes value into the slot ptr (the caller moves past it).</summary>
        public virtual void PushValue(ref T value, ILIntepreter intp, StackObject* ptr, IList<object> mStack)
        {
            ILIntepreter.PushObject(ptr, mStack, value, true);
        }

        /// <summary>Reads the struct from the slot ptr (following a reference), then frees the slot if shouldFree.</summary>
        public virtual void ParseValue(ref T value, ILIntepreter intp, StackObject* ptr, IList<object> mStack, bool shouldFree = true)
        {
            value = (T)StackObject.ToObject(ptr, intp.AppDomain, mStack);
            if (shouldFree)
                intp.Free(ptr);
        }

        /// <summary>Stores value back where the slot ptr got it from.</summary>
        public virtual void WriteBackValue(AppDomain domain, StackObject* ptr, IList<object> mStack, ref T value)
        {
            ILIntepreter.WriteBack(domain, ptr, mStack, value);
        }
    }
}
