/*
 * Queues pooled message objects of one type and delivers them to registered handlers once their
 * delay runs out. MessagePublisher keeps the ordered handler list and the shared flags.
 * MessageDaemon owns three lists: a pool of reusable messages, the main pending list, and a side
 * list for messages posted while the main list is being walked. A caller takes a message from
 * PostMessage and fills it in; Tick or Flush later passes it to Call, which runs the handlers in
 * registration order. ClearMsgPool and DiscardMsgPool only set flags, and the freeing happens at
 * the next PostMessage or at the end of Tick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

namespace Common.BitMsger
{
    public abstract class MessagePublisher : MessagePublisherBase
    {
        public delegate bool HandlerType(BaseMessage msg);

        /// <summary>
        /// Holds handlers in registration order; Call walks it front to back, so earlier
        /// registrations see each message first.
        /// </summary>
        protected LinkedList<HandlerType> m_callbackTable = new LinkedList<HandlerType>();
        /// <summary>
        /// True while Flush, Erase or Tick walk m_msgInfoPool. PostMessage then appends to the side
        /// list instead, so the list being walked is not changed under the loop.
        /// </summary>
        protected bool m_msgPoolLock = false;
        /// <summary>
        /// Set by ClearMsgPool. PostMessage and the end of Tick free all pending messages when they
        /// see it.
        /// </summary>
        protected bool m_needReset = false;
        /// <summary>
        /// Set by DiscardMsgPool from inside a handler. Tick then stops delivering further messages
        /// in that tick and drops the rest; Tick clears the flag before each run.
        /// </summary>
        protected bool m_discard = false;

        protected bool m_isAutoTickMsg;
        public abstract int GetMessageTypeId();
        public abstract BaseMessage PostMessage(float delayTime);
        public abstract void Tick(float time);
        public abstract void Flush();

        public void ClearMsgPool()
        {
            m_needReset = true;
        }
        public void DiscardMsgPool()
        {
            m_discard = true;
        }
        public bool IsAutoTickMsg()
        {
            return m_isAutoTickMsg;
        }
        public void EnableAutoTickMsg(bool enable = true)
        {
            m_isAutoTickMsg = enable;
        }

        public void ClearAllRegisterInfo()
        {
            m_callbackTable.Clear();
        }
        /// <summary>
        /// Delegate Equals matches the same method on the same target, so registering the same
        /// handler twice returns false and leaves one entry.
        /// </summary>
        public bool RegisterCallback(HandlerType callback)
        {
            for (LinkedListNode<HandlerType> it = m_callbackTable.First; it != null; it = it.Next)
            {
                if (it.Value.Equals(callback))
                {
                    return false;
                }
            }
            m_callbackTable.AddLast(callback);
            return true;
        }
        /// <summary>
        /// Removes only the first matching entry; returns false when the handler was never
        /// registered.
        /// </summary>
        public bool UnregisterCallback(HandlerType callback)
        {
            for (LinkedListNode<HandlerType> it = m_callbackTable.First; it != null; it = it.Next)
            {
                if (it.Value.Equals(callback))
                {
                    m_callbackTable.Remove(it);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// PreCall and PostCall wrap each handler separately, so a message with three handlers gets
        /// three PreCall and PostCall pairs. An exception from any handler is logged, and the
        /// remaining handlers for this message are skipped.
        /// </summary>
        public bool Call(BaseMessage msg)
        {
            bool valid = true;
            try
            {
                for (LinkedListNode<HandlerType> it = m_callbackTable.First; it != null; it = it.Next)
                {
                    msg.PreCall();
                    valid = it.Value(msg) && valid;
                    msg.PostCall();
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
            return true;
        }
    }

    public class MessageDaemon : MessagePublisher
    {
        /// <summary>
        /// Pairs a pooled message with its remaining delay in seconds, which Tick counts down.
        /// </summary>
        protected class MessageProxy
        {
            public BaseMessage msg;
            public float delay;
            public MessageProxy(BaseMessage msg_ = null)
            {
                msg = msg_;
            }

            /// <summary>
            /// Only the delay is reset here; the message object is kept as it is.
            /// </summary>
            public void Reset()
            {
                delay = 0f;
            }
        }
        private System.Type m_msgType;
        private int m_poolSize;
        private LinkedList<MessageProxy> m_pool = new LinkedList<MessageProxy>();
        private LinkedList<MessageProxy> m_msgInfoPool = new LinkedList<MessageProxy>();
        private LinkedList<MessageProxy> m_cachedMsgInfoPool = new LinkedList<MessageProxy>();

        /// <summary>
        /// Fills the pool with poolSize messages up front, built by ctor when it is given or by the
        /// parameterless constructor of msgType otherwise. Messages made later, once the pool runs
        /// dry, come from msgType's parameterless constructor, not from ctor.
        /// </summary>
        public MessageDaemon(int poolSize, Type msgType, System.Func<BaseMessage> ctor = null)
        {
            m_poolSize = poolSize;
            m_msgType = msgType;
            if (ctor == null)
            {
                for (int i = 0; i < poolSize; i++)
                {
                    m_pool.AddLast(new MessageProxy(Activator.CreateInstance(msgType) as BaseMessage));
                }
            }
            else
            { 
                for (int i = 0; i < poolSize; i++)
                {
                    m_pool.AddLast(new MessageProxy(ctor()));
                }
            }
        }
        /// <summary>
        /// The id is the hash of the message type, so two daemons for the same type report the same
        /// id.
        /// </summary>
        public override int GetMessageTypeId()
        {
            return m_msgType.GetHashCode();
        }

        /// <summary>
        /// Takes from the tail of the pool and builds a new message when the pool is empty, so it
        /// never returns null.
        /// </summary>
        protected MessageProxy AllocMsg()
        {
            if (m_pool.Count > 0)
            {
                MessageProxy info = m_pool.Last.Value;
                info.Reset();
                m_pool.RemoveLast();
                return info;
            }
            return new MessageProxy(Activator.CreateInstance(m_msgType) as BaseMessage);
        }
        /// <summary>
        /// A message goes back to the pool only while the pool holds fewer than m_poolSize entries.
        /// With poolSize 4 and four already pooled, a fifth freed message is not kept.
        /// </summary>
        protected void FreeMsg(MessageProxy msgInfo)
        {
            if (msgInfo == null) return;
            if (m_poolSize <= m_pool.Count)
                return;
            msgInfo.msg.Dispose();
            // Freed messages go to the head while AllocMsg takes from the tail, so the pool hands
            // out the messages that were freed longest ago first.
            m_pool.AddFirst(msgInfo);
        }
        /// <summary>
        /// Delivers every pending message at once, ignoring delays, then empties the main list.
        /// </summary>
        public override void Flush()
        {
            try
            {
                m_msgPoolLock = true;
                for (LinkedListNode<MessageProxy> it = m_msgInfoPool.First; it != null; it = it.Next)
                {
                    Call(it.Value.msg);
                }
                m_msgInfoPool.Clear();
            }
            finally
            {
                m_msgPoolLock = false;
            }

        }

        /// <summary>
        /// func decides what stays: messages for which it returns true are kept in their order, and
        /// the others go back to the pool.
        /// </summary>
        public void Erase(System.Func<BaseMessage, bool> func)
        {
            try
            {
                m_msgPoolLock = true;
                LinkedList<MessageProxy> temp = null;
                for (LinkedListNode<MessageProxy> it = m_msgInfoPool.First; it != null; it = it.Next)
                {
                    if (!func(it.Value.msg))
                    {
                        FreeMsg(it.Value);
                    }
                    else
                    {
                        if (temp == null)
                        {
                            temp = new LinkedList<MessageProxy>();
                        }
                        temp.AddLast(it.Value);
                    }
                }
                if (temp != null)
                {
                    m_msgInfoPool = temp;
                }
                else
                {
                    m_msgInfoPool.Clear();
                }
            }
            finally
            {
                m_msgPoolLock = false;
            }

        }
        /// <summary>
        /// Returns the message object for the caller to fill in before the next Tick or Flush
        /// delivers it. A pending ClearMsgPool is applied first, so a message posted right after
        /// clearing survives the clear.
        /// </summary>
        public override BaseMessage PostMessage(float delayTime = 0)
        {
            if (m_needReset)
            {
                for (LinkedListNode<MessageProxy> it = m_msgInfoPool.First; it != null; it = it.Next)
                    FreeMsg(it.Value);
                for (LinkedListNode<MessageProxy> it = m_cachedMsgInfoPool.First; it != null; it = it.Next)
                    FreeMsg(it.Value);
                m_msgInfoPool.Clear();
                m_cachedMsgInfoPool.Clear();
                m_needReset = false;
            }
            MessageProxy info = AllocMsg();
            if (info != null)
            {
                // During a tick or flush the message goes to the side list, and Tick folds it in
                // after the main loop.
                if (!m_msgPoolLock)
                {
                    m_msgInfoPool.AddLast(info);
                }
                else
                {
                    m_cachedMsgInfoPool.AddLast(info);
                }
                info.delay = delayTime;
                return info.msg;
            }
            return null;
        }

        /// <summary>
        /// elapsedTime is subtracted from every pending delay. With delays 0.05 and 0.3 and
        /// elapsedTime 0.1, the first becomes -0.05 and is delivered, and the second waits with
        /// 0.2.
        /// </summary>
        public override void Tick(float elapsedTime)
        {
            m_discard = false;
            try
            {
                m_msgPoolLock = true;
                for (LinkedListNode<MessageProxy> it = m_msgInfoPool.First, next; it != null; it = next)
                {
                    // The next node is read before delivery because the current node is removed
                    // after its handlers run.
                    next = it.Next;
                    var info = it.Value;
                    info.delay -= elapsedTime;
                    if (info.delay <= 0)
                    {
                        Call(info.msg);
                        if (m_discard)
                        {
                            // Leaves the remaining messages for the reset block at the end of
                            // Tick, which frees all of them.
                            m_needReset = true;
                            break;
                        }
                        // A handler that calls ClearMsgPool and then PostMessage has already freed
                        // this message and the rest; only the message it posted is left.
                        else if (it.List == null)
                        {
                            break;
                        }
                        else
                        {
                            FreeMsg(it.Value);
                            m_msgInfoPool.Remove(it);
                        }
                    }
                }

            }
            finally
            {
                m_msgPoolLock = false;
            }
            // Cached messages that are already due are delivered now; the rest move into the main
            // list with their reduced delay, since the lock is released.
            if (m_cachedMsgInfoPool.Count > 0 && !m_needReset)
            {
                // Delays here are reduced by the same elapsedTime, so a message posted by a
                // handler with delay 0 is delivered before this Tick returns.
                for (LinkedListNode<MessageProxy> it = m_cachedMsgInfoPool.First, next; it != null; it = next)
                {
                    next = it.Next;
                    var info = it.Value;
                    info.delay -= elapsedTime;
                    if (info.delay <= 0)
                    {
                        Call(info.msg);
                        if (m_discard)
                        {
                            m_needReset = true;
                            break;
                        }
                        else if (it.List == null)
                        {
                            break;
                        }

                    }
                    else
                    {
                        m_msgInfoPool.AddLast(info);
                        m_cachedMsgInfoPool.Remove(it);
                        continue;
                    }
                    FreeMsg(it.Value);
                    m_cachedMsgInfoPool.Remove(it);

                }
                m_cachedMsgInfoPool.Clear();

            }
            // Applies a ClearMsgPool from any handler, or a discard, by freeing every pending
            // message and emptying both lists.
            if (m_needReset)
            {
                for (LinkedListNode<MessageProxy> it = m_msgInfoPool.First; it != null; it = it.Next)
                    FreeMsg(it.Value);
                for (LinkedListNode<MessageProxy> it = m_cachedMsgInfoPool.First; it != null; it = it.Next)
                    FreeMsg(it.Value);
                m_msgInfoPool.Clear();
                m_cachedMsgInfoPool.Clear();
                m_needReset = false;
            }

        }

    }
}
