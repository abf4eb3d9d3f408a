/*
 * Reads and writes the header of a UnityWeb or UnityRaw bundle stream field by field, using
 * null-terminated UTF-8 strings and big-endian 32-bit integers. ReadHeader fills the fields from a
 * BinaryReader. The setters let a caller change the type tag and sizes, and WriteHeader emits the
 * same fields in the same order, so a header that is read and then written keeps its layout. The
 * stream version decides which trailing fields exist: completeFileSize from version 2 and
 * dataHeaderSize from version 3. GetUncompressSize derives a total size from the header size and
 * the level list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;

namespace IxriNix.ArcReactor
{
    public class AssetBundleHeader
    {
        /// <summary>
        /// The two type tags that IsValidAssetType accepts; SetCompressed picks UnityWeb for
        /// compressed and UnityRaw otherwise.
        /// </summary>
        public static string AssetsWEB = "UnityWeb";
        public static string AssetsRAW = "UnityRaw";
        private string assetsType = string.Empty;
        /// <summary>
        /// Holds -1 until ReadHeader runs; it gates the optional trailing fields in both ReadHeader
        /// and WriteHeader.
        /// </summary>
        private int streamVersion = -1;
        private string unityVersion = string.Empty;
        private string unityRevision = string.Empty;
        private int minimumStreamedBytes = 0;
        private int headerSize = 0;
        private int numberOfLevelsToDownload = 0;
        private int completeFileSize = 0;
        private int dataHeaderSize = 0;
        private int numberOfLevels = 0;
        /// <summary>
        /// Each pair holds the two integers of one level record in stream order; GetUncompressSize
        /// sums the values.
        /// </summary>
        private List<KeyValuePair<int, int>> levelByteEnd = new List<KeyValuePair<int, int>>();

        /// <summary>
        /// Collects bytes up to the first zero byte and decodes them as UTF-8. The zero is
        /// consumed, so the reader ends just past the terminator, and ReadByte throws if the stream
        /// ends first.
        /// </summary>
        private static string ReadString(BinaryReader br)
        {
            if (br == null)
                return string.Empty;

            List<byte> bytes = new List<byte>();
            byte b = br.ReadByte();
            while (b != 0)
            {
                bytes.Add(b);
                b = br.ReadByte();
            }
            return Encoding.UTF8.GetString(bytes.ToArray(), 0, bytes.Count);
        }

        private static void WriteString(BinaryWriter bw, string s)
        {
            if (bw == null)
                return;

            var bytes = Encoding.UTF8.GetBytes(s);
            for (int i = 0; i != bytes.Length; ++i)
            {
                bw.Write(bytes[i]);
            }
            // Writes the terminator that ReadString stops on.
            bw.Write((char)'\0');
        }

        private static int ReadInt32(BinaryReader br)
        {
            if (br == null)
                return 0;

            // Big-endian, first byte most significant: bytes 00 00 01 02 give 258.
            return (br.ReadByte() << 3 * 8)
                 | (br.ReadByte() << 2 * 8)
                 | (br.ReadByte() << 1 * 8)
                 | (br.ReadByte() << 0 * 8);
        }

        private static void WriteInt32(BinaryWriter bw, int value)
        {
            if (bw == null)
                return;

            // Mirrors ReadInt32 with the most significant byte first, so 258 is written as 00 00
            // 01 02.
            bw.Write((byte)((value >> 3 * 8) & 0xFF));
            bw.Write((byte)((value >> 2 * 8) & 0xFF));
            bw.Write((byte)((value >> 1 * 8) & 0xFF));
            bw.Write((byte)((value >> 0 * 8) & 0xFF));
        }


        public bool IsValidAssetType()
        {
            return (assetsType.CompareTo(AssetsWEB) == 0) || (assetsType.CompareTo(AssetsRAW) == 0);
        }

        public void SetCompressed(bool compressed)
        {
            assetsType = (compressed == true) ? AssetsWEB : AssetsRAW;
        }

        public void SetMinimumStreamedBytes(int size)
        {
            minimumStreamedBytes = size;
        }

        public void SetCompleteFileSize(int size)
        {
            completeFileSize = size;
        }

        public bool IsCompressed()
        {
            return assetsType.CompareTo(AssetsWEB) == 0;
        }

        public int GetHeaderSize()
        {
            return this.headerSize;
        }

        /// <summary>
        /// Adds every level's value to headerSize; with headerSize 60 and level values 100 and 200,
        /// the result is 360.
        /// </summary>
        public int GetUncompressSize()
        {
            var dataPosition = headerSize;
            for (int i = 0; i < levelByteEnd.Count; ++i)
                dataPosition += levelByteEnd[i].Value;
            return dataPosition;
        }

        public void ReadHeader(BinaryReader br)
        {
            if (br == null)
                return;

            assetsType = ReadString(br);
            streamVersion = ReadInt32(br);
            unityVersion = ReadString(br);
            unityRevision = ReadString(br);
            minimumStreamedBytes = ReadInt32(br);
            headerSize = ReadInt32(br);
            numberOfLevelsToDownload = ReadInt32(br);
            numberOfLevels = ReadInt32(br);
            // Reads one pair of integers per level, and the loop count comes straight from the
            // stream.
            for (int i = 0; i != numberOfLevels; ++i)
            {
                KeyValuePair<int, int> levelInfo = new KeyValuePair<int, int>(
                    ReadInt32(br), //int assetPathPrefixIndex = 
                    ReadInt32(br) //int levelByteEnd = 
                );
                levelByteEnd.Add(levelInfo);
            }
            // Version 2 adds the complete file size, and version 3 also adds the data header size.
            if (streamVersion >= 2)
                completeFileSize = ReadInt32(br);
            if (streamVersion >= 3)
                dataHeaderSize = ReadInt32(br);
            // Consumes the trailing zero byte that WriteHeader also emits.
            br.ReadByte();
        }

        public void WriteHeader(BinaryWriter bw)
        {
            if(bw == null)
            {
                return;
            }
            WriteString(bw, assetsType);
            WriteInt32(bw, streamVersion);
            WriteString(bw, unityVersion);
            WriteString(bw, unityRevision);
            WriteInt32(bw, minimumStreamedBytes);
            WriteInt32(bw, headerSize);
            WriteInt32(bw, numberOfLevelsToDownload);
            WriteInt32(bw, numberOfLevels);
            // Indexes the list up to numberOfLevels, so the list must hold at least that many
            // pairs, as it does after ReadHeader.
            for (int i = 0; i != numberOfLevels; ++i)
            {
                var levelInfo = levelByteEnd[i];
                WriteInt32(bw, levelInfo.Key);
                WriteInt32(bw, levelInfo.Value);
            }
            if (streamVersion >= 2)
                WriteInt32(bw, completeFileSize);
            if (streamVersion >= 3)
                WriteInt32(bw, dataHeaderSize);
            bw.Write((byte)0);
        }

        public string Info()
        {
            return string.Format("assetsType :{0}, streamVersion: {1},  unityVersion: {2}, unityRevision: {3} minimumStreamedBytes: {4} headerSize:{5} completeFileSize: {6} ", assetsType, streamVersion, unityVersion, unityRevision, minimumStreamedBytes, headerSize, completeFileSize);
        }
    }
}
