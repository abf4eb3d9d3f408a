/*
 * Runs small behaviour trees one frame at a time and checks them. Each Frame call evaluates the
 * root, ticks it only if that passes, and returns BTDebugger's trace for that frame. Leaves write
 * their enters and exits to a shared list, so the tests can check branch selection, sequencing
 * across frames and precondition interrupts.
 */
using System.Collections.Generic;
using BehaviorTree;
using Xunit;

namespace Program.Tests
{
    public class CommonBehaviorTreeTests
    {
        /// <summary>
        /// DoExecute counts calls since the last enter and returns Finish on call number frames, so
        /// frames = 10 keeps the leaf running for ten ticks.
        /// </summary>
        class Leaf : NodeTerminal
        {
            public readonly List<string> calls;
            public int frames = 1;
            int m_run;

            public Leaf(string name, List<string> calls, Precondition pred = null) : base(pred, name)
            {
                this.calls = calls;
            }

            public override void DoEnter(object input) { calls.Add(name + ".Enter"); m_run = 0; }

            public override RunningStatus DoExecute(object input, object output)
            {
                return ++m_run >= frames ? RunningStatus.Finish : RunningStatus.Executing;
            }

            public override void DoExit(object input, RunningStatus exitId) { calls.Add(name + ".Exit " + exitId); }
        }

        /// <summary>
        /// When the root fails Evaluate, it is not ticked and the frame counts as Finish.
        /// </summary>
        static string Frame(Node root, object ctx, out RunningStatus status)
        {
            BTDebugger.BeginSample();
            status = root.Evaluate(ctx) ? root.Tick(ctx, null) : RunningStatus.Finish;
            return BTDebugger.EndSample();
        }

        [Fact]
        public void PrioritySelectorRunsTheSequenceAndTracesIt()
        {
            var calls = new List<string>();
            var a = new Leaf("A", calls);
            var b = new Leaf("B", calls);
            var c = new Leaf("C", calls);
            var root = new PrioritySelector(null, "root", new Sequence(null, "seq", a, b), c);

            BTDebugger.enabled = true;
            try
            {
                RunningStatus status;
                // Frame 1: the selector picks seq and A finishes, but B is still pending, so the
                // root reports Executing.
                string trace = Frame(root, null, out status);
                Assert.Equal(RunningStatus.Executing, status);
                Assert.Equal("PrioritySelector[root] select seq\nNode [A] DoEnter\nNode [A] DoExecute\nNode [A] DoExit Finish\n", trace);

                // Frame 2: B finishes, which ends seq and the root, and C is never entered.
                trace = Frame(root, null, out status);
                Assert.Equal(RunningStatus.Finish, status);
                Assert.Contains("Node [B] DoExit Finish", trace);
                Assert.Equal(new[] { "A.Enter", "A.Exit Finish", "B.Enter", "B.Exit Finish" }, calls);
            }
            finally
            {
                BTDebugger.enabled = false;
            }
        }

        [Fact]
        public void PreconditionsPickTheBranchAndInterruptTheRunningLeaf()
        {
            var calls = new List<string>();
            bool alarm = false;
            // urgent reads alarm through the lambda, so setting alarm later changes the selection
            // without rebuilding the tree. NOT(FALSE) always lets idle through.
            var urgent = new Leaf("urgent", calls, new TPrecondition(ctx => alarm));
            var idle = new Leaf("idle", calls, new PreconditionNOT(new PreconditionFALSE())) { frames = 10 };
            var root = new PrioritySelector(new PreconditionTRUE(), "root", urgent, idle);

            RunningStatus status;
            Frame(root, null, out status);
            Assert.Equal(RunningStatus.Executing, status);

            // urgent now passes and outranks idle, so idle exits with ERROR_Transition and urgent
            // finishes in the same frame.
            alarm = true;
            Frame(root, null, out status);

            Assert.Equal(RunningStatus.Finish, status);
            Assert.Equal(new[] { "idle.Enter", "idle.Exit ERROR_Transition", "urgent.Enter", "urgent.Exit Finish" }, calls);
        }
    }
}
