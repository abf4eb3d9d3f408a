// Stand-in for ILRuntime.Runtime.Intepreter.ILIntepreter: no IL is interpreted; it owns a value
// stack (Stack) and gives binding handlers the helpers they call to move values on and off it.
using System;
using System.Collections.Generic;
using ILRuntime.CLR.TypeSystem;
using ILRuntime.Runtime.Stack;
using AppDomain = ILRuntime.Runtime.Enviorment.AppDomain;

namespace ILRuntime.Runtime.Intepreter
{
    public unsafe class ILIntepreter : IDisposable
    {
        public ILIntepreter(AppDomain domain, int stackSize = 1024)
        {
            AppDomain = domain;
            Stack = new RuntimeStack(stackSize);
        }

        public AppDomain AppDomain { get; private set; }
        public RuntimeStack Stack { get; private set; }

        public void Dispose()
        {
            Stack.Dispose();
        }

        /// <summary>
        /// Releases a slot: an object slot on top of the managed stack gives its entry back.
        /// </summary>
        public void Free(StackObject* esp)
        {
            if (esp->ObjectType >= ObjectTypes.Object)
            {
                List<object> mStack = Stack.ManagedStack;
                if (esp->Value == mStack.Count - 1)
                    mStack.RemoveAt(esp->Value);
            }
        }

        /// <summary>Value types are kept boxed in the managed stack, so they are freed like objects.</summary>
        public void FreeStackValueType(StackObject* esp)
        {
            Free(esp);
        }

        /// <summary>Reads the value an out/ref argument slot refers to.</summary>
        public object RetriveObject(StackObject* esp, IList<object> mStack)
        {
            return StackObject.ToObject(esp, AppDomain, mStack);
        }

        public int RetriveInt32(StackObject* esp, IList<object> mStack)
        {
            object obj = RetriveObject(esp, mStack);
            return obj == null ? 0 : (int)Convert.ToInt64(obj);
        }

        public static StackObject* Minus(StackObject* a, int b)
        {
            return a - b;
        }

        /// <summary>
        /// Writes obj into the slot at esp and returns the next slot. Unless isBox, numbers and
        /// bools go into the slot itself; everything else is added to the managed stack.
        /// </summary>
        public static StackObject* PushObject(StackObject* esp, IList<object> mStack, object obj, bool isBox = false)
        {
            if (obj == null)
                return PushNull(esp);
            if (!isBox && SetPrimitive(esp, obj))
                return esp + 1;
            esp->ObjectType = ObjectTypes.Object;
            esp->Value = mStack.Count;
            esp->ValueLow = 0;
            mStack.Add(obj);
            return esp + 1;
        }

        public static StackObject* PushNull(StackObject* esp)
        {
            esp->ObjectType = ObjectTypes.Null;
            esp->Value = -1;
            esp->ValueLow = 0;
            return esp + 1;
        }

        public static StackObject* ResolveReference(StackObject* esp)
        {
            return (StackObject*)*(long*)&esp->Value;
        }

        public static StackObject* GetObjectAndResolveReference(StackObject* esp)
        {
            if (esp->ObjectType == ObjectTypes.StackObjectReference)
                return ResolveReference(esp);
            return esp;
        }

        /// <summary>Stores obj into a number slot (the target of a reference), keeping objects in the managed stack.</summary>
        public static void UnboxObject(StackObject* esp, object obj, IList<object> mStack, AppDomain domain)
        {
            if (obj == null)
                PushNull(esp);
            else if (!SetPrimitive(esp, obj))
                PushObject(esp, mStack, obj, true);
        }

        /// <summary>
        /// Stores value where the slot at ptr points: a managed-stack object, a field of a script
        /// or host object, a static field, an array element, or the slot a reference names.
        /// </summary>
        internal static void WriteBack(AppDomain domain, StackObject* ptr, IList<object> mStack, object value)
        {
            ptr = GetObjectAndResolveReference(ptr);
            switch (ptr->ObjectType)
            {
                case ObjectTypes.Object:
                    mStack[ptr->Value] = value;
                    break;
                case ObjectTypes.FieldReference:
                    {
                        object owner = mStack[ptr->Value];
                        if (owner is ILTypeInstance)
                            ((ILTypeInstance)owner)[ptr->ValueLow] = value;
                        else
                        {
                            ((CLRType)domain.GetType(owner.GetType())).SetFieldValue(ptr->ValueLow, ref owner, value);
                            mStack[ptr->Value] = owner;
                        }
                    }
                    break;
                case ObjectTypes.StaticFieldReference:
                    {
                        IType t = domain.GetType(ptr->Value);
                        if (t is ILType)
                            ((ILType)t).StaticInstance[ptr->ValueLow] = value;
                        else
                            ((CLRType)t).SetStaticFieldValue(ptr->ValueLow, value);
                    }
                    break;
                case ObjectTypes.ArrayReference:
                    ((Array)mStack[ptr->Value]).SetValue(value, ptr->ValueLow);
                    break;
                default:
                    UnboxObject(ptr, value, mStack, domain);
                    break;
            }
        }

        static bool SetPrimitive(StackObject* esp, object obj)
        {
            switch (obj)
            {
                case int v: SetInteger(esp, v); return true;
                case bool v: SetInteger(esp, v ? 1 : 0); return true;
                case uint v: SetInteger(esp, (int)v); return true;
                case short v: SetInteger(esp, v); return true;
                case ushort v: SetInteger(esp, v); return true;
                case byte v: SetInteger(esp, v); return true;
                case sbyte v: SetInteger(esp, v); return true;
                case char v: SetInteger(esp, v); return true;
                case long v:
                    esp->ObjectType = ObjectTypes.Long;
                    *(long*)&esp->Value = v;
                    return true;
                case ulong v:
                    esp->ObjectType = ObjectTypes.Long;
                    *(ulong*)&esp->Value = v;
                    return true;
                case float v:
                    esp->ObjectType = ObjectTypes.Float;
                    esp->ValueLow = 0;
                    *(float*)&esp->Value = v;
                    return true;
                case double v:
                    esp->ObjectType = ObjectTypes.Double;
                    *(double*)&esp->Value = v;
                    return true;
                default:
                    return false;
            }
        }

        static void SetInteger(StackObject* esp, int value)
        {
            esp->ObjectType = ObjectTypes.Integer;
            esp->Value = value;
            esp->ValueLow = 0;
        }
    }
}
