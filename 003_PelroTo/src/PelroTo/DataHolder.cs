/*
 * Reusable 256-byte scratch buffer with a binary writer and reader attached, handed out by
 * SimplePool. The writer and reader each wrap their own MemoryStream over the same array, so they
 * keep separate positions while bytes written through one stream are readable through the other.
 * The pool rewinds both streams and zeros the buffer on allocation, and disposes the holder when
 * the pool releases it.
 */
namespace PelroTo
{
    using System.IO;
    using Common;

    public class DataHolder : System.IDisposable
    {
        public byte[] m_memory;

        public BinaryWriter m_writer;

        public BinaryReader m_reader;

        static DataHolder()
        {
            SimplePool<DataHolder>.CreateInstance = () => { return new DataHolder(); };
            SimplePool<DataHolder>.CtorFunc = (d) => { d._Ctor(); };
            SimplePool<DataHolder>.DtorFunc = (d) => { d._Dtor(); };
            SimplePool<DataHolder>.ReleaseFunc = (d) => { d.Dispose(); };
        }

        /// <summary>
        /// A MemoryStream over a fixed array cannot grow, so writes past 256 bytes fail.
        /// </summary>
        private DataHolder()
        {
            this.m_memory = new byte[256];
            this.m_writer = new FastBinaryWriter(new MemoryStream(this.m_memory));
            this.m_reader = new FastBinaryReader(new MemoryStream(this.m_memory));
        }

        internal void _Ctor()
        {
            this.m_writer.BaseStream.Position = 0L;
            this.m_reader.BaseStream.Position = 0L;
            Utils.MemSet(this.m_memory, 0);
        }

        internal void _Dtor()
        {
        }

        #region System.IDisposable implementation

        /// <summary>
        /// Nulling m_memory makes any repeat call do nothing.
        /// </summary>
        public void Dispose()
        {
            if (this.m_memory != null)
            {
                this.m_writer.Close();
                this.m_reader.Close();
                this.m_memory = null;
                this.m_writer = null;
                this.m_reader = null;
            }
        }

        #endregion

        internal static void Touch()
        {
            LogFile.Instance.Log("DataHolder.Touch");
        }

        public static DataHolder New()
        {
            return SimplePool<DataHolder>.sharedInstance.Allocate();
        }

        public static void Delete(ref DataHolder data)
        {
            SimplePool<DataHolder>.sharedInstance.Free(ref data);
        }
    }
}
