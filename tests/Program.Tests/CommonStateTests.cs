/*
 * Tests the generic FSM with a small state that logs its hooks, and the stacks kept by StateCue.
 * The FSM test records every OnEnter, OnUpdate and OnExit call in one list. The asserted sequence
 * therefore shows when Init, Update and TransTo run those hooks and which enter parameter each
 * entry sees.
 */
using System.Collections.Generic;
using Common;
using Common.GameManager;
using Xunit;

namespace Program.Tests
{
    public class CommonStateTests
    {
        class State : FSMState<uint>
        {
            readonly uint m_next;
            readonly List<string> m_log;

            public State(uint id, uint next, List<string> log) : base(id)
            {
                m_next = next;
                m_log = log;
            }

            protected override bool OnEnter()
            {
                m_log.Add("enter " + m_id + " " + GetParent().GetEnterParam());
                return true;
            }

            protected override void OnExit() { m_log.Add("exit " + m_id); }

            protected override bool OnUpdate(float dt)
            {
                m_log.Add("update " + m_id);
                return true;
            }

            protected override uint CheckTransImp(float dt) { return m_next; }
        }

        [Fact]
        public void FsmEntersTheLowestStateAndFollowsTransitions()
        {
            // IDComparer is static and decides which state Init enters: state 2 is added before
            // state 1, yet Init enters 1, the lowest id.
            FSM<uint>.IDComparer = (l, r) => l.CompareTo(r);
            var log = new List<string>();
            var fsm = new FSM<uint>(0);
            fsm.AddStates(new List<FSMState<uint>>() { new State(2, 2, log), new State(1, 2, log) });

            Assert.True(fsm.Init(null));
            fsm.Update(0.1f);
            fsm.Update(0.1f);
            Assert.True(fsm.TransTo(1, "arg"));
            fsm.Update(0.1f);
            fsm.FinishTransition();

            // Init enters 1 with a null parameter, which prints as nothing. The first Update runs
            // 1 and moves to 2, and the second runs 2 and stays, since 2 names itself as next.
            // TransTo(1, "arg") leaves 2 and enters 1 with arg. The last Update and
            // FinishTransition run 1, move back to 2 with an empty parameter and run 2.
            Assert.Equal(new[] { "enter 1 ", "update 1", "exit 1", "enter 2 ", "update 2",
                "exit 2", "enter 1 arg", "update 1", "exit 1", "enter 2 ", "update 2" }, log);
            Assert.Equal(2u, fsm.GetCurrentState().GetId());
            // No state was added with id 7, so TransTo refuses it.
            Assert.False(fsm.TransTo(7));
        }

        [Fact]
        public void StateCueKeepsActionsAndStatesStacked()
        {
            // GetReservedAction returns only TickAndRender from the combined flags, while
            // StopRecursive is reported by IsStopActionRecursive.
            var cue = new StateCue(null, "arg", ReservedAction.TickAndRender | ReservedAction.StopRecursive, false);

            Assert.Equal(ReservedAction.TickAndRender, cue.GetReservedAction());
            Assert.True(cue.IsStopActionRecursive());
            Assert.Equal(StateType.New, cue.GetState());

            Assert.True(cue.PushState(StateType.Running));
            Assert.Equal(StateType.Running, cue.PopState());
            Assert.Equal(StateType.New, cue.GetState());
            // Popping when only the starting New state is left still returns New.
            Assert.Equal(StateType.New, cue.PopState());

            Assert.True(cue.PushReservedAction(ReservedAction.OnlyTick));
            Assert.Equal(ReservedAction.OnlyTick, cue.PopReservedAction());
            Assert.Equal(ReservedAction.TickAndRender, cue.GetReservedAction());
        }

        [Fact]
        public void StateCueOnlyLeavesFinishingForExited()
        {
            // Once Finishing is set, pushing a state and changing the reserved action both fail,
            // while moving to Exited succeeds.
            var cue = new StateCue(null, null, ReservedAction.OnlyTick, false);

            Assert.True(cue.SetState(StateType.Finishing));
            Assert.False(cue.PushState(StateType.Running));
            Assert.False(cue.SetReservedAction(ReservedAction.Terminate));
            Assert.Equal(StateType.Finishing, cue.PopState());
            Assert.True(cue.SetState(StateType.Exited));
            Assert.Equal(StateType.Exited, cue.GetState());
        }
    }
}
