/*
 * Wraps a raw native pointer to a byte string and turns it into a managed string. The implicit
 * conversion lets an IntPtr be passed wherever a CharPtr is expected. ToString reads a
 * null-terminated ANSI string, and ToString(length) reads a fixed number of bytes while keeping
 * precompiled Lua chunk bytes intact.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace NativeLua
{
    public struct CharPtr
    {
        IntPtr str;

        public CharPtr(IntPtr ptrString)
        {
            this = new CharPtr();
            this.str = ptrString;
        }

        public static implicit operator CharPtr(IntPtr ptr)
        {
            return new CharPtr(ptr);
        }

        public static string StringFromNativeUtf8(IntPtr nativeUtf8, int len = 0)
        {
            // A length of zero means the length is unknown, so it is found by scanning for the
            // terminating zero byte; a pointer to an empty string still gives 0 and returns an
            // empty string.
            if (len == 0)
                while(Marshal.ReadByte(nativeUtf8, len) != 0) ++len;
            if (len == 0)
                return string.Empty;
            byte[] pArray = new byte[len];
            Marshal.Copy(nativeUtf8, pArray, 0, pArray.Length);
            return Encoding.UTF8.GetString(pArray, 0, len);
        }


        static string PointerToString(System.IntPtr ptr)
        {
            return Marshal.PtrToStringAnsi(ptr);
        }
        static string PointerToString(System.IntPtr ptr, int length)
        {
            return Marshal.PtrToStringAnsi(ptr, length);
        }
        static byte[] PointerToBuffer(System.IntPtr ptr, int length)
        {
            byte[] buffer = new byte[length];
            Marshal.Copy(ptr, buffer, 0, length);
            return buffer;
        }
        public override string ToString()
        {
            if (str == System.IntPtr.Zero)
                return "";
            return PointerToString(str);
        }
        public string ToString(int length)
        {
            if (str == System.IntPtr.Zero)
                return "";
            byte[] data = PointerToBuffer(str, length);
            // The bytes 27,'L','u','a' open a precompiled Lua chunk. Each byte is then mapped
            // one-to-one to a char in the range 0–255 instead of being ANSI-decoded, so a result
            // of length N holds exactly the N raw bytes.
            if (length > 3 && data[0] == 27 && data[1] == (byte)'L' && data[2] == (byte)'u' && data[3] == (byte)'a')
            {
                StringBuilder sb = new StringBuilder(length);
                for (int i = 0; i < data.Length; i++)
                    sb.Append((Char)data[i]);
                return sb.ToString();
            }
            return PointerToString(str, length);
        }
    }
}
