/*
 * Packs any value into one struct made of a kind tag, an overlapping payload and an object slot.
 * Numbers, bools, vectors, quaternions and colours live unboxed in the payload, and every other
 * type lives in the object slot. Writer<T> and Reader<T> each build one delegate per closed T by
 * testing T against the unboxed types in turn, so that test runs once per type and each later call
 * goes straight to the matching lambda. Readers never convert between kinds: writing int 5 and
 * reading long gives 0, because the tag is Int and not Long.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// A value of any type in one struct: numbers, bools and vectors are kept unboxed, anything
    /// else as an object. Writer&lt;T&gt;.invoke packs a value, Reader&lt;T&gt;.invoke unpacks it
    /// (default(T) when the stored kind does not match).
    /// </summary>
    public struct SValue
    {
        /// <summary>
        /// Nil is the zero value, so a default SValue, such as nil, reads as empty in every Reader.
        /// </summary>
        private enum Kind : byte
        {
            Nil,
            Bool,
            Int,
            Long,
            Float,
            Double,
            Vector2,
            Vector3,
            Vector4,
            Quaternion,
            Color,
            Object,
        }

        /// <summary>
        /// Every member sits at offset 0, so they share the same bytes and the struct is as large
        /// as its largest member (four floats, 16 bytes); only the member named by _kind holds a
        /// meaningful value.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        internal struct __Value
        {
            [FieldOffset(0)] internal bool bVal;
            [FieldOffset(0)] internal int iVal;
            [FieldOffset(0)] internal long lVal;
            [FieldOffset(0)] internal float fVal;
            [FieldOffset(0)] internal double dVal;
            [FieldOffset(0)] internal Vector2 vec2;
            [FieldOffset(0)] internal Vector3 vec3;
            [FieldOffset(0)] internal Vector4 vec4;
            [FieldOffset(0)] internal Quaternion quat;
            [FieldOffset(0)] internal Color color;
        }

        /// <summary>
        /// All fields are zero: kind Nil, a zeroed payload and a null object, so each Reader
        /// returns its default.
        /// </summary>
        public static readonly SValue nil = new SValue();

        /// <summary>
        /// _kind tells which of _val and _obj carries the value; the other one is left at its
        /// default.
        /// </summary>
        private Kind _kind;
        private __Value _val;
        private object _obj;

        public Vector3 ToVector3()
        {
            // Only an exact Vector3 kind passes, so a stored Vector2 or Vector4 gives Vector3.zero
            // rather than being widened or cut.
            return _kind == Kind.Vector3 ? _val.vec3 : Vector3.zero;
        }

        /// <summary>
        /// The ref parameter passes the struct to a reader without copying it.
        /// </summary>
        public delegate T ReadFunc<T>(ref SValue value);

        public static class Writer<T>
        {
            /// <summary>
            /// A static readonly field of a generic class is set once per closed type, so
            /// _MakeWriter&lt;int&gt; runs on the first use of Writer&lt;int&gt; only.
            /// </summary>
            public static readonly Func<T, SValue> invoke = _MakeWriter<T>();
        }

        public static class Reader<T>
        {
            public static readonly ReadFunc<T> invoke = _MakeReader<T>();
        }

        /// <summary>
        /// Used by the unboxed writers, so _obj stays null for those kinds.
        /// </summary>
        private static SValue _Make(Kind kind, __Value val)
        {
            return new SValue() { _kind = kind, _val = val };
        }

        /// <summary>
        /// In each branch T is exactly the tested type, so the specific Func built there really is
        /// a Func&lt;T, SValue&gt; and the cast at the end succeeds.
        /// </summary>
        private static Func<T, SValue> _MakeWriter<T>()
        {
            Delegate d;
            if (typeof(T) == typeof(bool)) d = new Func<bool, SValue>(v => _Make(Kind.Bool, new __Value() { bVal = v }));
            else if (typeof(T) == typeof(int)) d = new Func<int, SValue>(v => _Make(Kind.Int, new __Value() { iVal = v }));
            else if (typeof(T) == typeof(long)) d = new Func<long, SValue>(v => _Make(Kind.Long, new __Value() { lVal = v }));
            else if (typeof(T) == typeof(float)) d = new Func<float, SValue>(v => _Make(Kind.Float, new __Value() { fVal = v }));
            else if (typeof(T) == typeof(double)) d = new Func<double, SValue>(v => _Make(Kind.Double, new __Value() { dVal = v }));
            else if (typeof(T) == typeof(Vector2)) d = new Func<Vector2, SValue>(v => _Make(Kind.Vector2, new __Value() { vec2 = v }));
            else if (typeof(T) == typeof(Vector3)) d = new Func<Vector3, SValue>(v => _Make(Kind.Vector3, new __Value() { vec3 = v }));
            else if (typeof(T) == typeof(Vector4)) d = new Func<Vector4, SValue>(v => _Make(Kind.Vector4, new __Value() { vec4 = v }));
            else if (typeof(T) == typeof(Quaternion)) d = new Func<Quaternion, SValue>(v => _Make(Kind.Quaternion, new __Value() { quat = v }));
            else if (typeof(T) == typeof(Color)) d = new Func<Color, SValue>(v => _Make(Kind.Color, new __Value() { color = v }));
            else d = new Func<T, SValue>(v => new SValue() { _kind = v == null ? Kind.Nil : Kind.Object, _obj = v });
            return (Func<T, SValue>)d;
        }

        private static ReadFunc<T> _MakeReader<T>()
        {
            Delegate d;
            // Any kind but Bool reads as false.
            if (typeof(T) == typeof(bool)) d = new ReadFunc<bool>((ref SValue s) => s._kind == Kind.Bool && s._val.bVal);
            else if (typeof(T) == typeof(int)) d = new ReadFunc<int>((ref SValue s) => s._kind == Kind.Int ? s._val.iVal : 0);
            else if (typeof(T) == typeof(long)) d = new ReadFunc<long>((ref SValue s) => s._kind == Kind.Long ? s._val.lVal : 0);
            else if (typeof(T) == typeof(float)) d = new ReadFunc<float>((ref SValue s) => s._kind == Kind.Float ? s._val.fVal : 0);
            else if (typeof(T) == typeof(double)) d = new ReadFunc<double>((ref SValue s) => s._kind == Kind.Double ? s._val.dVal : 0);
            else if (typeof(T) == typeof(Vector2)) d = new ReadFunc<Vector2>((ref SValue s) => s._kind == Kind.Vector2 ? s._val.vec2 : Vector2.zero);
            else if (typeof(T) == typeof(Vector3)) d = new ReadFunc<Vector3>((ref SValue s) => s._kind == Kind.Vector3 ? s._val.vec3 : Vector3.zero);
            else if (typeof(T) == typeof(Vector4)) d = new ReadFunc<Vector4>((ref SValue s) => s._kind == Kind.Vector4 ? s._val.vec4 : Vector4.zero);
            else if (typeof(T) == typeof(Quaternion)) d = new ReadFunc<Quaternion>((ref SValue s) => s._kind == Kind.Quaternion ? s._val.quat : Quaternion.identity);
            else if (typeof(T) == typeof(Color)) d = new ReadFunc<Color>((ref SValue s) => s._kind == Kind.Color ? s._val.color : new Color());
            else d = new ReadFunc<T>((ref SValue s) => s._obj is T ? (T)s._obj : default(T));
            return (ReadFunc<T>)d;
        }
    }
}
