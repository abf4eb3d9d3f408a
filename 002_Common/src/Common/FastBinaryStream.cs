using System.IO;
using System.Text;

namespace Common
{
    /// <summary>
    /// Binary writer over a stream, UTF-8, that leaves the stream open when disposed (the owner of
    /// the buffer closes it).
    /// </summary>
    public class FastBinaryWriter : BinaryWriter
    {
        public FastBinaryWriter(Stream output) : base(output, Encoding.UTF8, true) { }
    }

    /// <summary>
    /// Binary reader over a stream, UTF-8, that leaves the stream open when disposed.
    /// </summary>
    public class FastBinaryReader : BinaryReader
    {
        public FastBinaryReader(Stream input) : base(input, Encoding.UTF8, true) { }
    }
}
