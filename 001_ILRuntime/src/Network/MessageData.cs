namespace Network
{
    /// <summary>
    /// One received message: the body bytes and how many of them are used.
    /// </summary>
    public class MessageData
    {
        public byte[] data;
        public uint dataSize;
    }
}
