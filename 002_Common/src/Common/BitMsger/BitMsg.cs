using System.IO;

namespace Common.BitMsger
{
    /// <summary>
    /// A pooled message with an id, a sender and a target, and a binary payload. The payload is
    /// written through writer and read back in the same order with Read&lt;T&gt;; reading keeps
    /// its own position, and every handler of a delivered message reads from the start. Dispose (when the message goes back to its pool) clears everything.
    /// </summary>
    public class BitMsg : BaseMessage
    {
        public int id;
        public ulong toId;
        public uint fromId;

        readonly MemoryStream m_stream = new MemoryStream(64);
        readonly BinaryWriter m_writer;
        readonly BinaryReader m_reader;
        long m_readPos;

        public BitMsg()
        {
            m_writer = new FastBinaryWriter(m_stream);
            m_reader = new FastBinaryReader(m_stream);
        }

        public BinaryWriter writer { get { return m_writer; } }

        public T Read<T>()
        {
            long writePos = m_stream.Position;
            m_stream.Position = m_readPos;
            try
            {
                return Reader<T>.invoke(m_reader);
            }
            finally
            {
                m_readPos = m_stream.Position;
                m_stream.Position = writePos;
            }
        }

        /// <summary>Each handler reads the payload from its start.</summary>
        public override void PreCall()
        {
            ResetReader();
        }

        public void ResetReader()
        {
            m_readPos = 0;
        }

        public void ResetWriter()
        {
            m_stream.SetLength(0);
            m_readPos = 0;
        }

        public override void Dispose()
        {
            id = 0;
            toId = 0;
            fromId = 0;
            ResetWriter();
        }
    }
}
