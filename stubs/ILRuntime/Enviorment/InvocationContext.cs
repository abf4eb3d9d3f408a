// Stand-in for ILRuntime.Runtime.Enviorment.InvocationContext: an explicit call of a script
// method. Values are pushed in order; the last ones (instance first, unless static) are the
// arguments, earlier ones can be the targets of PushReference for ref/out parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.CLR.Utils;

namespace ILRuntime.Runtime.Enviorment
{
    public struct InvocationContext : IDisposable
    {
        sealed class Frame
        {
            public AppDomain Domain;
            public IMethod Method;
            public List<object> Slots = new List<object>();
            public object Result;
        }

        sealed class SlotReference
        {
            public int Index;
        }

        readonly Frame frame;

        internal InvocationContext(AppDomain domain, IMethod method)
        {
            frame = new Frame { Domain = domain, Method = method };
        }

        public void PushObject(object obj, bool isBox = true) { frame.Slots.Add(obj); }
        public void PushInteger(int value) { frame.Slots.Add(value); }
        public void PushFloat(float value) { frame.Slots.Add(value); }
        public void PushBool(bool value) { frame.Slots.Add(value); }

        /// <summary>Pushes a reference to the index-th pushed value, for a ref/out parameter.</summary>
        public void PushReference(int index) { frame.Slots.Add(new SlotReference { Index = index }); }

        /// <summary>Calls the method; ref/out results are stored into the values referenced.</summary>
        public void Invoke()
        {
            MethodBase m = AppDomain.MethodOf(frame.Method);
            int count = m.GetParameters().Length;
            int start = frame.Slots.Count - count;
            object instance = m.IsStatic ? null : frame.Slots[start - 1];
            object[] args = new object[count];
            for (int i = 0; i < count; i++)
                args[i] = Read(start + i);
            frame.Result = frame.Domain.Call(m, instance, args);
            for (int i = 0; i < count; i++)
            {
                SlotReference r = frame.Slots[start + i] as SlotReference;
                if (r != null)
                    frame.Slots[r.Index] = args[i];
            }
        }

        /// <summary>The result of the call as a bool.</summary>
        public bool ReadBool()
        {
            return (bool)typeof(bool).CheckCLRTypes(frame.Result);
        }

        /// <summary>The index-th pushed value (after Invoke, as the method left it) as a bool.</summary>
        public bool ReadBool(int index)
        {
            return (bool)typeof(bool).CheckCLRTypes(Read(index));
        }

        object Read(int index)
        {
            object v = frame.Slots[index];
            SlotReference r = v as SlotReference;
            return r == null ? v : frame.Slots[r.Index];
        }

        public void Dispose()
        {
            frame.Slots.Clear();
        }
    }
}
