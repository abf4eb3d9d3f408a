/*
 * Tests MessageDaemon, which hands out messages from a pool of a fixed size and type.
 * PostMessage(delay) returns the message for the caller to fill in, and Tick(dt) counts delays
 * down and passes due messages to the registered callback. Posting from inside the callback,
 * Erase, Flush and ClearMsgPool are each checked against what the callback ends up receiving.
 */
using System.Collections.Generic;
using Common.BitMsger;
using Xunit;

namespace Program.Tests
{
    public class CommonMessageTests
    {
        /// <summary>
        /// Dispose zeroes v, so a payload that had been recycled before delivery would show up as
        /// 0.
        /// </summary>
        public class Msg : BaseMessage
        {
            public int v;
            public override void Dispose() { v = 0; }
        }

        [Fact]
        public void DelayedMessageArrivesWhenItsDelayRunsOut()
        {
            var got = new List<int>();
            // The pool holds 4 messages of type Msg.
            var daemon = new MessageDaemon(4, typeof(Msg));
            daemon.RegisterCallback(m => { got.Add(((Msg)m).v); return true; });

            ((Msg)daemon.PostMessage(0.5f)).v = 7;
            // With a 0.5 s delay, 0.2 and 0.4 s elapsed are not enough; the third tick reaches 0.6
            // s and delivers the message once. The later 1 s tick doesn't deliver it again.
            daemon.Tick(0.2f);
            daemon.Tick(0.2f);
            Assert.Empty(got);
            daemon.Tick(0.2f);

            Assert.Equal(new[] { 7 }, got);
            daemon.Tick(1f);
            Assert.Single(got);
        }

        [Fact]
        public void MessagePostedByAHandlerKeepsItsPayload()
        {
            var got = new List<int>();
            var daemon = new MessageDaemon(4, typeof(Msg));
            daemon.RegisterCallback(m =>
            {
                var msg = (Msg)m;
                got.Add(msg.v);
                if (msg.v == 1)
                    ((Msg)daemon.PostMessage(0.5f)).v = 2;
                return true;
            });

            ((Msg)daemon.PostMessage(0f)).v = 1;
            daemon.Tick(0.1f);
            daemon.Tick(0.3f);
            daemon.Tick(0.3f);

            Assert.Equal(new[] { 1, 2 }, got);
        }

        [Fact]
        public void AHandlerThatClearsAndPostsDuringTickKeepsOnlyItsNewMessage()
        {
            var got = new List<int>();
            var daemon = new MessageDaemon(4, typeof(Msg));
            daemon.RegisterCallback(m =>
            {
                int v = ((Msg)m).v;
                got.Add(v);
                if (v == 1 || v == 3)
                {
                    // Clearing during delivery of 1 drops the already queued 2. The new 3 is
                    // delivered in the same tick, and its handler clears and posts 5, which
                    // arrives on a later tick.
                    daemon.ClearMsgPool();
                    ((Msg)daemon.PostMessage(0f)).v = v + 2;
                }
                return true;
            });

            ((Msg)daemon.PostMessage(0f)).v = 1;
            ((Msg)daemon.PostMessage(0f)).v = 2;
            daemon.Tick(0.1f);
            Assert.Equal(new[] { 1, 3 }, got);
            daemon.Tick(0.1f);
            daemon.Tick(0.1f);
            Assert.Equal(new[] { 1, 3, 5 }, got);
        }

        [Fact]
        public void ErasedAndClearedMessagesAreNotDelivered()
        {
            var got = new List<int>();
            var daemon = new MessageDaemon(4, typeof(Msg));
            daemon.RegisterCallback(m => { got.Add(((Msg)m).v); return true; });

            ((Msg)daemon.PostMessage(0f)).v = 1;
            ((Msg)daemon.PostMessage(0f)).v = 2;
            // With this predicate, Flush then delivers only the message with v 2; the one with v 1
            // is not delivered. Flush delivers without a Tick.
            daemon.Erase(m => ((Msg)m).v == 2);
            daemon.Flush();
            Assert.Equal(new[] { 2 }, got);

            ((Msg)daemon.PostMessage(0f)).v = 3;
            // Clearing drops 3 before any tick; 4, posted after the clear, is still delivered.
            daemon.ClearMsgPool();
            ((Msg)daemon.PostMessage(0f)).v = 4;
            daemon.Tick(0.1f);
            Assert.Equal(new[] { 2, 4 }, got);
        }
    }
}
