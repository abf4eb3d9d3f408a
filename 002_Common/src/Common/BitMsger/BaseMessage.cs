namespace Common.BitMsger
{
    /// <summary>
    /// Base of the messages a MessageDaemon pools: PreCall and PostCall wrap each handler call,
    /// Dispose runs when the message goes back to the pool.
    /// </summary>
    public class BaseMessage
    {
        public virtual void PreCall() { }

        public virtual void PostCall() { }

        public virtual void Dispose() { }
    }
}
