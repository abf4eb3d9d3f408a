/*
 * Opens Lua source or compiled files by name under the database root and wraps them as UniLua
 * load-info readers. Text files go through FileLoadInfo, which skips a leading comment first.
 * Binary files are read fully into memory by BytesLoadInfo, which then serves them byte by byte.
 * Readable probes a path by opening it.
 */
using System;
using System.IO;
using CalraBex;

namespace UniLuax
{
    public class DataBaseFile
    {
        public const string FileExtension = ".lua";

        public const string BinFileExtension = ".luac";

        private static string DB_ROOT
        {
            get
            {
                return LuaDatabase.ROOT;
            }
        }

        public static FileLoadInfo OpenFile(string filename)
        {
            // ReadWrite sharing lets the open succeed while another process is still writing; a
            // missing file throws here.
            var file = File.Open(Path.Combine(DB_ROOT, filename), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            var fileinfo = new FileLoadInfo(file);
            if (null != fileinfo)
            {
                fileinfo.SkipComment();
            }
            return fileinfo;
        }

        public static BytesLoadInfo OpenBinFile(string filename)
        {
            var file = File.Open(Path.Combine(DB_ROOT, filename), FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            return new BytesLoadInfo(file);
        }

        public static bool Readable(string filename)
        {
            var fullPath = Path.Combine(DB_ROOT, filename);
            // Any exception, such as a missing file or denied access, means unreadable.
            try
            {
                using (var file = File.Open(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class BytesLoadInfo : UniLua.ILoadInfo, IDisposable
    {
        private byte[] Bytes;

        private int Pos;

        private FileStream Stream;

        public BytesLoadInfo(FileStream Stream)
        {
            this.Stream = Stream;
            // The stream is closed inside this call, so all later reads come from the array.
            this.Bytes = ReadToBytes();
            Pos = 0;
        }

        public int ReadByte()
        {
            // For a 3-byte file, calls return bytes 0, 1 and 2, then -1 from then on.
            if (Pos >= Bytes.Length)
                return -1;
            return Bytes[Pos++];
        }

        /// <summary>
        /// Same end test as ReadByte, but Pos stays put.
        /// </summary>
        public int PeekByte() 
        {
            if (Pos >= Bytes.Length)
                return -1;
            return Bytes[Pos];
        }

        public void Dispose()
        {
            Stream.Dispose();
            Bytes = null;
        }

        private byte[] ReadToBytes()
        {
            if (Stream != null)
            {
                byte[] readBytes = new byte[Stream.Length];
                try
                {
                    Stream.Read(readBytes, 0, readBytes.Length);
                    Stream.Seek(0, SeekOrigin.Begin);
                    Stream.Close();
                    Stream.Dispose();
                    return readBytes;
                }
                catch (System.Exception exp)
                {
                    System.Console.WriteLine("Error Read file " + Stream.Name + " : " + exp);
                }
            }
            // Reached on a null stream or read error; from the constructor the field is still null
            // here.
            return Bytes;
        }
    }
}
