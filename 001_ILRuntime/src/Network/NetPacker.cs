/*
 * Applies a repeating-key XOR to outgoing and incoming packet bytes, but only while a session key
 * is held. With no key, Pack and Unpack return their input untouched. Clear drops the key, and
 * both directions change the passed array in place.
 */
using System.Collections.Generic;

namespace Network
{
    public class NetPacker
    {
        private byte[] m_sessionKey;
        
        public void Initialize()
        {
            
        }
        
        public void Uninitialize()
        {
            
        }
        
        public void Clear()
        {
            m_sessionKey = null;
        }
        
        public KeyValuePair<byte[], int> Pack(byte[] data, int len)
        {
            if (m_sessionKey != null && data != null)
            {
                return Encode(data, len);
            }
            return new KeyValuePair<byte[], int>(data, len);
        }

        /// <summary>
        /// Unpack method.
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public MessageData Unpack(MessageData msg)
        {
            if (m_sessionKey != null)
            {
                msg.data = Decode(msg.data, (int)msg.dataSize);
            }
            return msg;
        }

        /// <summary>
        /// Decoding.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        private unsafe byte[] Decode(byte[] data, int len)
        {
            if (null == data) return data;
            int keyLen = m_sessionKey.Length;
            // Byte i is XORed with key[i % keyLen] from the first byte on; with a three-byte key,
            // bytes 0 to 3 use key[0], key[1], key[2], key[0].
            for (int i = 0; i < len; ++i)
            {
                byte keyByte = m_sessionKey[i % keyLen];
                data[i] = (byte)(data[i] ^ keyByte);
            }
            return data;
        }

        private unsafe KeyValuePair<byte[], int> Encode(byte[] data, int len)
        {
            // Packets of four bytes or fewer come back unchanged. Longer ones leave the first four
            // bytes out of the XOR, with byte 4 paired with key[0], byte 5 with key[1], and so on.
            if (len > 4)
            {
                int keyLen = m_sessionKey.Length;
                int keyIndex = 0;
                for (int i = 4; i < len; ++i)
                {
                    var keyByte = m_sessionKey[keyIndex % keyLen];
                    data[i] = (byte)(data[i] ^ keyByte);
                    ++keyIndex;
                }

                // Afterwards the first four bytes, read as one native-order uint, get their
                // highest bit set.
                fixed (byte* d = data)
                {
                    uint* d4 = (uint*)d;
                    *d4 |= 2147483648u;
                }
            }
            return new KeyValuePair<byte[], int>(data, len);
        }
    }
}
