// Stand-in for the LZMA SDK's C# decoder (SevenZip.Compression.LZMA.Decoder and SevenZip.ICodeProgress):
// the properties and the raw LZMA stream are handed on to SharpCompress's LzmaStream.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip
{
    public interface ICodeProgress
    {
        void SetProgress(long inSize, long outSize);
    }
}

namespace SevenZip.Compression.LZMA
{
    public class Decoder
    {
        byte[] m_properties;

        // The 5 property bytes (lc/lp/pb and the dictionary size) that precede the stream.
        public void SetDecoderProperties(byte[] properties)
        {
            if (properties == null || properties.Length < 5)
                throw new ArgumentException("LZMA properties need 5 bytes", nameof(properties));
            m_properties = new byte[5];
            Array.Copy(properties, m_properties, 5);
        }

        // Decodes from inStream's position into outStream: outSize bytes, or up to the end marker when
        // outSize is -1. inSize is not needed to decode (the LZMA stream knows where it ends).
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            if (m_properties == null)
                throw new InvalidOperationException("SetDecoderProperties must come first");
            long available = inStream.CanSeek ? inStream.Length - inStream.Position : -1;
            long inStart = inStream.CanSeek ? inStream.Position : 0;
            long written = 0;
            byte[] buffer = new byte[81920];
            using (LzmaStream lzma = new LzmaStream(m_properties, new NonClosingStream(inStream), available, outSize))
            {
                int read;
                while ((read = lzma.Read(buffer, 0, buffer.Length)) > 0)
                {
                    outStream.Write(buffer, 0, read);
                    written += read;
                    if (progress != null)
                        progress.SetProgress(inStream.CanSeek ? inStream.Position - inStart : -1, written);
                }
            }
            if (outSize >= 0 && written != outSize)
                throw new InvalidDataException("LZMA data ended after " + written + " of " + outSize + " bytes");
        }

        // Keeps the caller's input stream open when the LZMA stream is disposed.
        sealed class NonClosingStream : Stream
        {
            readonly Stream m_inner;
            public NonClosingStream(Stream inner) { m_inner = inner; }
            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return false; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override int Read(byte[] buffer, int offset, int count) { return m_inner.Read(buffer, offset, count); }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
            public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        }
    }
}
