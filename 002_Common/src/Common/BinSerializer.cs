/*
 * Each Write_X has a Read_X that reads the same bytes back, so a record must be read in the same
 * order and with the same types it was written. The scalar pairs pass straight through to
 * BinaryReader and BinaryWriter. Strings, byte arrays and lists write a length prefix before their
 * data. The FixSize forms store no length and instead pad to, or cut at, a size both sides know.
 * Reader<T> and Writer<T> choose among these methods by type, and the list helpers are built on
 * the scalar and string methods.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Binary encodings shared by the project's data files: numbers little-endian as BinaryWriter
    /// writes them; String = uint16 byte count + UTF-8; Bytes = int32 count (-1 for null) + bytes;
    /// lists = int16 count + items; the FixSize forms take exactly size bytes, zero-padded (size
    /// ushort.MaxValue: the value's own length, no padding). Scripts may derive from it.
    /// </summary>
    public class BinSerializer
    {
        /// <summary>
        /// Scalars carry no framing: a bool takes 1 byte, int16 2, int32 and float 4, and int64 and
        /// double 8.
        /// </summary>
        public static byte Read_Byte(BinaryReader r) { return r.ReadByte(); }
        public static void Write_Byte(BinaryWriter w, byte v) { w.Write(v); }
        public static sbyte Read_SByte(BinaryReader r) { return r.ReadSByte(); }
        public static void Write_SByte(BinaryWriter w, sbyte v) { w.Write(v); }
        public static bool Read_Boolean(BinaryReader r) { return r.ReadBoolean(); }
        public static void Write_Boolean(BinaryWriter w, bool v) { w.Write(v); }
        public static short Read_Int16(BinaryReader r) { return r.ReadInt16(); }
        public static void Write_Int16(BinaryWriter w, short v) { w.Write(v); }
        public static ushort Read_UInt16(BinaryReader r) { return r.ReadUInt16(); }
        public static void Write_UInt16(BinaryWriter w, ushort v) { w.Write(v); }
        public static int Read_Int32(BinaryReader r) { return r.ReadInt32(); }
        public static void Write_Int32(BinaryWriter w, int v) { w.Write(v); }
        public static uint Read_UInt32(BinaryReader r) { return r.ReadUInt32(); }
        public static void Write_UInt32(BinaryWriter w, uint v) { w.Write(v); }
        public static long Read_Int64(BinaryReader r) { return r.ReadInt64(); }
        public static void Write_Int64(BinaryWriter w, long v) { w.Write(v); }
        public static ulong Read_UInt64(BinaryReader r) { return r.ReadUInt64(); }
        public static void Write_UInt64(BinaryWriter w, ulong v) { w.Write(v); }
        public static float Read_Single(BinaryReader r) { return r.ReadSingle(); }
        public static void Write_Single(BinaryWriter w, float v) { w.Write(v); }
        public static double Read_Double(BinaryReader r) { return r.ReadDouble(); }
        public static void Write_Double(BinaryWriter w, double v) { w.Write(v); }

        /// <summary>
        /// ReadUInt16 runs before ReadBytes, so the prefix is consumed first; a string can hold at
        /// most 65535 bytes. At the end of a stream, ReadBytes returns fewer bytes rather than
        /// throwing, so a cut stream gives a shorter string.
        /// </summary>
        public static string Read_String(BinaryReader r)
        {
            return Encoding.UTF8.GetString(r.ReadBytes(r.ReadUInt16()));
        }

        public static void Write_String(BinaryWriter w, string v)
        {
            // Null is written as an empty string and reads back as "" rather than null. For
            // example, "é" is 2 UTF-8 bytes, so it is written as 02 00 C3 A9.
            var bytes = Encoding.UTF8.GetBytes(v ?? string.Empty);
            // The prefix counts encoded bytes, not characters.
            w.Write((ushort)bytes.Length);
            w.Write(bytes);
        }

        /// <summary>
        /// int32 byte count + UTF-8 bytes, which may be gzip data when autoDecompress is set.
        /// </summary>
        public static string Read_RawString(BinaryReader r, bool autoDecompress)
        {
            var bytes = r.ReadBytes(r.ReadInt32());
            // 1F 8B are the gzip magic bytes. Valid UTF-8 text cannot begin with them, since 0x8B
            // is a continuation byte and cannot follow 0x1F, so plain text is never mistaken for
            // compressed data.
            if (autoDecompress && bytes.Length > 2 && bytes[0] == 0x1f && bytes[1] == 0x8b)
            {
                // Both the gzip stream and the reader are disposed when the text has been read,
                // and the decompressed bytes are decoded as UTF-8.
                using (var gz = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
                using (var text = new StreamReader(gz, Encoding.UTF8))
                    return text.ReadToEnd();
            }
            return Encoding.UTF8.GetString(bytes);
        }

        public static byte[] Read_Bytes(BinaryReader r)
        {
            // A count of -1 reads back as null and 0 as an empty array, so null and empty stay
            // distinct through a round trip.
            int count = r.ReadInt32();
            return count < 0 ? null : r.ReadBytes(count);
        }

        public static void Write_Bytes(BinaryWriter w, byte[] v)
        {
            // Null is marked by the count -1 and is followed by no bytes.
            w.Write(v == null ? -1 : v.Length);
            if (v != null)
                w.Write(v);
        }

        public static byte[] Read_BytesFixSize(BinaryReader r, ushort size)
        {
            // There is no prefix, so the reader must pass the same size the writer used.
            return r.ReadBytes(size);
        }

        public static void Write_BytesFixSize(BinaryWriter w, byte[] v, ushort size)
        {
            // A null value writes size zero bytes.
            v = v ?? new byte[0];
            // With size 4 and 6 bytes of data, n is 4 and only the first 4 bytes are written. With
            // 2 bytes of data, both are written and the loop pads i=2 and i=3 with zeros. With
            // size ushort.MaxValue, n is the data's own length.
            int n = size == ushort.MaxValue ? v.Length : size;
            // Min keeps the write inside v when n is larger than v.
            w.Write(v, 0, System.Math.Min(n, v.Length));
            for (int i = v.Length; i < n; ++i)
                w.Write((byte)0);
        }

        /// <summary>
        /// The text ends at the first zero byte.
        /// </summary>
        public static string Read_StringFixSize(BinaryReader r, ushort size)
        {
            var bytes = r.ReadBytes(size);
            // This cuts off the zero padding that Write_StringFixSize adds. A buffer with no zero
            // byte is decoded whole.
            int end = System.Array.IndexOf(bytes, (byte)0);
            return Encoding.UTF8.GetString(bytes, 0, end < 0 ? bytes.Length : end);
        }

        public static void Write_StringFixSize(BinaryWriter w, string v, ushort size)
        {
            // A string longer than size bytes is cut at size bytes.
            Write_BytesFixSize(w, Encoding.UTF8.GetBytes(v ?? string.Empty), size);
        }

        /// <summary>
        /// Vector and quaternion components are written as floats in x, y, z, w order: 8, 12 or 16
        /// bytes.
        /// </summary>
        public static Vector2 Read_Vector2(BinaryReader r) { return new Vector2(r.ReadSingle(), r.ReadSingle()); }
        public static void Write_Vector2(BinaryWriter w, Vector2 v) { w.Write(v.x); w.Write(v.y); }
        public static Vector3 Read_Vector3(BinaryReader r) { return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); }
        public static void Write_Vector3(BinaryWriter w, Vector3 v) { w.Write(v.x); w.Write(v.y); w.Write(v.z); }
        public static Quaternion Read_Quaternion(BinaryReader r) { return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); }

        private static List<T> _ReadList<T>(BinaryReader r, System.Func<BinaryReader, T> read)
        {
            // The count is int16, so a list holds at most 32767 items. A negative count gives an
            // empty list: Max keeps the capacity valid and the loop does not run.
            int count = r.ReadInt16();
            var list = new List<T>(System.Math.Max(count, 0));
            for (int i = 0; i < count; ++i)
                list.Add(read(r));
            return list;
        }

        private static void _WriteList<T>(BinaryWriter w, List<T> list, System.Action<BinaryWriter, T> write)
        {
            // A null list is written with count 0 and reads back as an empty list, not null.
            w.Write((short)(list == null ? 0 : list.Count));
            if (list != null)
                foreach (var v in list)
                    write(w, v);
        }

        /// <summary>
        /// Each pair frames its items with the matching scalar or string method. For example,
        /// WriteList_Int32 of [1, 2] writes 02 00 01 00 00 00 02 00 00 00, which is 10 bytes.
        /// </summary>
        public static List<byte> ReadList_Byte(BinaryReader r) { return _ReadList<byte>(r, Read_Byte); }
        public static void WriteList_Byte(BinaryWriter w, List<byte> v) { _WriteList<byte>(w, v, Write_Byte); }
        public static List<sbyte> ReadList_SByte(BinaryReader r) { return _ReadList<sbyte>(r, Read_SByte); }
        public static void WriteList_SByte(BinaryWriter w, List<sbyte> v) { _WriteList<sbyte>(w, v, Write_SByte); }
        public static List<short> ReadList_Int16(BinaryReader r) { return _ReadList<short>(r, Read_Int16); }
        public static void WriteList_Int16(BinaryWriter w, List<short> v) { _WriteList<short>(w, v, Write_Int16); }
        public static List<ushort> ReadList_UInt16(BinaryReader r) { return _ReadList<ushort>(r, Read_UInt16); }
        public static void WriteList_UInt16(BinaryWriter w, List<ushort> v) { _WriteList<ushort>(w, v, Write_UInt16); }
        public static List<int> ReadList_Int32(BinaryReader r) { return _ReadList<int>(r, Read_Int32); }
        public static void WriteList_Int32(BinaryWriter w, List<int> v) { _WriteList<int>(w, v, Write_Int32); }
        public static List<uint> ReadList_UInt32(BinaryReader r) { return _ReadList<uint>(r, Read_UInt32); }
        public static void WriteList_UInt32(BinaryWriter w, List<uint> v) { _WriteList<uint>(w, v, Write_UInt32); }
        public static List<long> ReadList_Int64(BinaryReader r) { return _ReadList<long>(r, Read_Int64); }
        public static void WriteList_Int64(BinaryWriter w, List<long> v) { _WriteList<long>(w, v, Write_Int64); }
        public static List<ulong> ReadList_UInt64(BinaryReader r) { return _ReadList<ulong>(r, Read_UInt64); }
        public static void WriteList_UInt64(BinaryWriter w, List<ulong> v) { _WriteList<ulong>(w, v, Write_UInt64); }
        public static List<float> ReadList_Single(BinaryReader r) { return _ReadList<float>(r, Read_Single); }
        public static void WriteList_Single(BinaryWriter w, List<float> v) { _WriteList<float>(w, v, Write_Single); }
        public static List<double> ReadList_Double(BinaryReader r) { return _ReadList<double>(r, Read_Double); }
        public static void WriteList_Double(BinaryWriter w, List<double> v) { _WriteList<double>(w, v, Write_Double); }
        public static List<string> ReadList_String(BinaryReader r) { return _ReadList<string>(r, Read_String); }
        public static void WriteList_String(BinaryWriter w, List<string> v) { _WriteList<string>(w, v, Write_String); }
    }
}
