/*
 * Maps each type parameter to a BinSerializer call once per closed generic type. Make runs in the
 * static initializer of Reader<T> or Writer<T>. It compares the type, or an enum's underlying
 * type, against a fixed list and stores the function it picks in invoke. Values pass through
 * object, so value types are boxed on every call. An unsupported type does not fail when the class
 * is set up; it gets a delegate that throws when called. BitMsg.Read reads its payload through
 * Reader<T>.
 */
using System;
using System.IO;
using UnityEngine;

namespace Common.BitMsger
{
    /// <summary>
    /// Reads one value of T from a binary stream in the BinSerializer layout; invoke is chosen once
    /// per type (primitives, string, byte[], Vector2/3/4, Quaternion, Color, enums by their
    /// underlying type).
    /// </summary>
    public static class Reader<T>
    {
        /// <summary>
        /// Set by the static initializer the first time Reader&lt;T&gt; is used. Because it is a
        /// public field, code can assign it to change how that one T is read.
        /// </summary>
        public static Func<BinaryReader, T> invoke = Make();

        static Func<BinaryReader, T> Make()
        {
            Type t = typeof(T);
            // Enums are read as their underlying type: an enum based on byte takes 1 byte, and a
            // default int enum takes 4.
            Type k = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
            Func<BinaryReader, object> f = ReadFunc(k);
            if (f == null)
            {
                // The throw is put off until a value is read, so naming an unsupported T does not
                // turn into a TypeInitializationException.
                return r => { throw new NotSupportedException("Reader<" + typeof(T).FullName + ">"); };
            }
            if (t.IsEnum)
            {
                // Enum.ToObject builds a T from the underlying value. Numbers the enum does not
                // name are kept as they are.
                return r => (T)Enum.ToObject(typeof(T), f(r));
            }
            // Here k is T itself, so the cast unboxes the same type that f boxed.
            return r => (T)f(r);
        }

        /// <summary>
        /// Checked in order and the first match wins. Any type not listed, including arrays other
        /// than byte[], gives null.
        /// </summary>
        internal static Func<BinaryReader, object> ReadFunc(Type k)
        {
            if (k == typeof(bool)) return r => BinSerializer.Read_Boolean(r);
            if (k == typeof(byte)) return r => BinSerializer.Read_Byte(r);
            if (k == typeof(sbyte)) return r => BinSerializer.Read_SByte(r);
            if (k == typeof(short)) return r => BinSerializer.Read_Int16(r);
            if (k == typeof(ushort)) return r => BinSerializer.Read_UInt16(r);
            if (k == typeof(int)) return r => BinSerializer.Read_Int32(r);
            if (k == typeof(uint)) return r => BinSerializer.Read_UInt32(r);
            if (k == typeof(long)) return r => BinSerializer.Read_Int64(r);
            if (k == typeof(ulong)) return r => BinSerializer.Read_UInt64(r);
            if (k == typeof(float)) return r => BinSerializer.Read_Single(r);
            if (k == typeof(double)) return r => BinSerializer.Read_Double(r);
            if (k == typeof(string)) return r => BinSerializer.Read_String(r);
            if (k == typeof(byte[])) return r => BinSerializer.Read_Bytes(r);
            if (k == typeof(Vector2)) return r => BinSerializer.Read_Vector2(r);
            if (k == typeof(Vector3)) return r => BinSerializer.Read_Vector3(r);
            // Vector4 and Color have no BinSerializer method and are read inline as four floats,
            // in x, y, z, w or r, g, b, a order (16 bytes).
            if (k == typeof(Vector4)) return r => new Vector4(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            if (k == typeof(Quaternion)) return r => BinSerializer.Read_Quaternion(r);
            if (k == typeof(Color)) return r => new Color(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            return null;
        }
    }

    /// <summary>
    /// Writes one value of T in the layout Reader&lt;T&gt; reads.
    /// </summary>
    public static class Writer<T>
    {
        /// <summary>
        /// Set once by the static initializer, like Reader&lt;T&gt;.invoke, and replaceable for one
        /// T in the same way.
        /// </summary>
        public static Action<BinaryWriter, T> invoke = Make();

        static Action<BinaryWriter, T> Make()
        {
            Type t = typeof(T);
            Type k = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
            Action<BinaryWriter, object> f = WriteFunc(k);
            if (f == null)
            {
                return (w, v) => { throw new NotSupportedException("Writer<" + typeof(T).FullName + ">"); };
            }
            if (t.IsEnum)
            {
                // Convert.ChangeType turns the enum value into its underlying type so that the
                // casts in WriteFunc match. For example, value 3 of an enum based on short is
                // written as 03 00.
                return (w, v) => f(w, Convert.ChangeType(v, k));
            }
            // The value is boxed to object here, once per write.
            return (w, v) => f(w, v);
        }

        /// <summary>
        /// Covers the same types as ReadFunc, so every type Reader&lt;T&gt; can read,
        /// Writer&lt;T&gt; can write in the same layout.
        /// </summary>
        static Action<BinaryWriter, object> WriteFunc(Type k)
        {
            if (k == typeof(bool)) return (w, v) => BinSerializer.Write_Boolean(w, (bool)v);
            if (k == typeof(byte)) return (w, v) => BinSerializer.Write_Byte(w, (byte)v);
            if (k == typeof(sbyte)) return (w, v) => BinSerializer.Write_SByte(w, (sbyte)v);
            if (k == typeof(short)) return (w, v) => BinSerializer.Write_Int16(w, (short)v);
            if (k == typeof(ushort)) return (w, v) => BinSerializer.Write_UInt16(w, (ushort)v);
            if (k == typeof(int)) return (w, v) => BinSerializer.Write_Int32(w, (int)v);
            if (k == typeof(uint)) return (w, v) => BinSerializer.Write_UInt32(w, (uint)v);
            if (k == typeof(long)) return (w, v) => BinSerializer.Write_Int64(w, (long)v);
            if (k == typeof(ulong)) return (w, v) => BinSerializer.Write_UInt64(w, (ulong)v);
            if (k == typeof(float)) return (w, v) => BinSerializer.Write_Single(w, (float)v);
            if (k == typeof(double)) return (w, v) => BinSerializer.Write_Double(w, (double)v);
            if (k == typeof(string)) return (w, v) => BinSerializer.Write_String(w, (string)v);
            if (k == typeof(byte[])) return (w, v) => BinSerializer.Write_Bytes(w, (byte[])v);
            if (k == typeof(Vector2)) return (w, v) => BinSerializer.Write_Vector2(w, (Vector2)v);
            if (k == typeof(Vector3)) return (w, v) => BinSerializer.Write_Vector3(w, (Vector3)v);
            if (k == typeof(Vector4)) return (w, v) => { var x = (Vector4)v; w.Write(x.x); w.Write(x.y); w.Write(x.z); w.Write(x.w); };
            // Quaternion is written in x, y, z, w order to match Read_Quaternion, and Color in r,
            // g, b, a order to match the reader.
            if (k == typeof(Quaternion)) return (w, v) => { var x = (Quaternion)v; w.Write(x.x); w.Write(x.y); w.Write(x.z); w.Write(x.w); };
            if (k == typeof(Color)) return (w, v) => { var x = (Color)v; w.Write(x.r); w.Write(x.g); w.Write(x.b); w.Write(x.a); };
            return null;
        }
    }
}
