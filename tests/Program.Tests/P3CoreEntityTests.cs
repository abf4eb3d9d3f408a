/*
 * Xunit tests that build a stub scene and entities, then check what the code does with them. They
 * cover placement, turning and counted hiding; registration in the scene's entity container; an
 * action queue that drives the entity FSM and its callbacks; the bare action manager's order,
 * timeouts and kill on clear; parallel states that coexist or exclude each other; and trigger
 * volumes that message only for the local player. Most tests call EngineLoop.Reset first, and
 * MakeEntity asserts that initialization succeeded before any test uses the entity.
 */
using System.Collections.Generic;
using PelroTo;
using SceneElement;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 003 core, entities: lifecycle and turning, the entity FSM, the parallel FSM and the action
    /// queue, trigger volumes that the local player walks into.
    /// </summary>
    public class P3CoreEntityTests
    {
        /// <summary>
        /// A concrete scene with nothing added; P3CoreModelTests also builds its entities in it.
        /// </summary>
        internal sealed class TestScene : BaseScene { }

        /// <summary>
        /// Both overrides return "role"; the code and position come from the fields set in
        /// MakeEntity.
        /// </summary>
        internal sealed class Info : EntityInitInfo
        {
            public override string GetResourcePath() { return "role"; }
            public override string MakeName() { return "role"; }
        }

        // An entity whose skin is a plain model with a character controller; its FSM has the base
        // state and a Move state, and its translator turns an action into the command of the same id.
        internal sealed class TestEntity : Entity
        {
            /// <summary>
            /// Shared with every LoggingState this entity adds, so it records the enter and exit
            /// order of the whole FSM.
            /// </summary>
            public readonly List<string> log = new List<string>();
            /// <summary>
            /// IsLocal returns this flag, which starts false.
            /// </summary>
            public bool local;

            /// <summary>
            /// Each call makes a new model, and its CharacterController is the collider the trigger
            /// test reads back through the entity's transform.
            /// </summary>
            protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
            {
                var model = new GameObject("model");
                model.AddComponent<CharacterController>();
                var skin = new EntitySkin(this);
                skin.Initialize(1, new ResHolder(ModelLODLevel.Default, model, "role"));
                return skin;
            }

            protected override bool SetupFSM()
            {
                // The base setup runs before the two states are added, and the result of Init on
                // this entity is the result of the whole setup.
                base.SetupFSM();
                // _Begin is entered during initialization, which is why the first log line read by
                // the tests is "enter _Begin".
                m_fsm.AddState(new LoggingState(EntityState._Begin, log));
                m_fsm.AddState(new LoggingState(EntityState.Move, log));
                return m_fsm.Init(this);
            }

            /// <summary>
            /// Copying the id is what makes a posted ActionCmdId.Move action put the FSM in
            /// EntityState.Move, as the queue test checks.
            /// </summary>
            public override bool ActionCmd_Translate(ActionCmd action, CtrCmd cmd)
            {
                cmd.id = action.m_id;
                return false;
            }

            /// <summary>
            /// Parallel-state rules used by the parallel test: state 9 can never be entered, and
            /// two states exclude each other when their ids sum to 7, e.g. 3 and 4.
            /// </summary>
            public override EntityPFSMState PFSM_Create(uint id) { return new EntityPFSMState(id); }
            public override bool PFSM_IsTransAble(uint src, uint dst) { return dst != 9; }
            public override bool PFSM_IsMutex(uint src, uint dst) { return src + dst == 7; }
            public override bool IsLocal() { return local; }
        }

        /// <summary>
        /// Logs "enter X" or "exit X", where X is the id cast back to EntityState, into the list it
        /// was given.
        /// </summary>
        sealed class LoggingState : EntityFState
        {
            readonly List<string> m_log;
            public LoggingState(EntityState id, List<string> log) : base(id) { m_log = log; }
            protected override bool OnEnable() { m_log.Add("enter " + (EntityState)GetId()); return true; }
            protected override void OnDisable() { m_log.Add("exit " + (EntityState)GetId()); }
        }

        /// <summary>
        /// Code 7 gives the name "[Entity_7]"; m_x and m_z become the 2D position.
        /// </summary>
        internal static TestEntity MakeEntity(BaseScene scene, ulong code, float x, float z)
        {
            var e = new TestEntity();
            Assert.True(e.Initialize(scene, new Info { m_code = code, m_x = x, m_z = z }));
            return e;
        }

        [Fact]
        public void EntityIsPlacedNamedAndTurnsTowardsItsTarget()
        {
            EngineLoop.Reset();
            var scene = new TestScene();
            TestEntity e = MakeEntity(scene, 7, 1, 2);

            Assert.Equal("[Entity_7]", e.gameObject.name);
            Assert.Same(e.gameObject.transform, e.transform.parent);
            Assert.Equal(new Vector2(1, 2), e.position2d);
            // From (1, 2) to (5, 5) the offset is (4, 3), length 5, so the unit direction is (0.8,
            // 0.6).
            Vector2 toward = e.GetTargetDirection2d(new Vector2(5, 5));
            Assert.Equal(0.8f, toward.x, 4);
            Assert.Equal(0.6f, toward.y, 4);
            Assert.Equal("enter _Begin", e.log[0]);

            // the target lies along +x: the entity turns at 3*pi rad/s until it faces it
            e.SetTargetPosition(5, 2);
            // The target is at +pi/2 from the starting facing (forward). One 0.1 s step turns
            // 3*pi*0.1 ≈ 0.94 rad; five more steps would overshoot, so facing must stop exactly at
            // pi/2.
            Assert.Equal(Vector3.forward, e.GetFacingDirection());
            e.Update(0.1f);
            Assert.InRange(e.facing, 0.9f, 1.0f);
            for (int i = 0; i < 5; ++i) e.Update(0.1f);
            Assert.Equal(Mathf.PI / 2, e.facing, 4);
            Assert.True((e.transform.forward - Vector3.right).sqrMagnitude < 1e-4f);

            // hiding counts: two hides need two shows
            e.SetVisible(false);
            e.SetVisible(false);
            e.SetVisible(true);
            // Two hides and one show leave one hide outstanding.
            Assert.False(e.isVisible);
            e.SetVisible(true);
            Assert.True(e.isVisible);

            // The scene gets grid data and a scene object under id 1 and is loaded before the
            // entity goes into its container.
            scene.AddGridData(1, "k", P3CoreSceneTests.MakeGrid(false));
            scene.AddSceneObject(1, "o", new SceneGameObject("o", new GameObject("o")));
            Assert.True(scene.Load(1, "s", "s"));
            Assert.True(scene.entityContainer.Add(e, "Role"));
            // Adding the same entity again is refused.
            Assert.False(scene.entityContainer.Add(e, "Role"));
            // The category passed to Add becomes a parent object named in brackets.
            Assert.Equal("[Role]", e.gameObject.transform.parent.name);
            Assert.Same(e, scene.FindEntity(7));
            Assert.True(scene.entityContainer.Remove(7));
            Assert.Null(scene.FindEntity(7));
            // Removing by code also clears the entity's code to 0.
            Assert.Equal(0ul, e.code);
        }

        [Fact]
        public void ActionQueueDrivesTheEntityStatesAndCallbacks()
        {
            EngineLoop.Reset();
            TestEntity e = MakeEntity(new TestScene(), 8, 0, 0);
            // The links are set both ways: the controller translates through the entity, and the
            // entity updates through the controller.
            var ctrl = new ActionCmdController();
            ctrl.SetActionCmdTranslator(e);
            e.actionCmdController = ctrl;

            var calls = new List<string>();
            ActionCmd cmd = ActionCmd.New();
            cmd.m_id = (int)ActionCmdId.Move;
            cmd.m_period = 0.5f;
            cmd.onActive = i => calls.Add("active");
            cmd.onStart = i => calls.Add("start");
            cmd.onFinish = i => calls.Add("finish");
            // The payload is read back in the order it was written, int then string.
            using (var w = cmd.CreateWriter()) w.Write(5).Write("x");
            using (var r = cmd.CreateReader())
            {
                Assert.Equal(5, r.Read<int>());
                Assert.Equal("x", r.Read<string>());
            }
            Assert.True(ctrl.PostAction(cmd));

            // The first update reports activation before start and moves the entity into the Move
            // state.
            e.Update(0.2f);
            Assert.Equal(new[] { "active", "start" }, calls);
            Assert.True(e.IsXState(EntityState.Move));

            // the action lasts 0.5 s: it is still running at 0.4, finished by 0.6
            e.Update(0.2f);
            // Checked at 0.4 s of the 0.5 s period; the finish callback is checked after the
            // update that reaches 0.8 s.
            Assert.True(ctrl.IsActionExecuting());
            e.Update(0.2f);
            e.Update(0.2f);
            Assert.Equal(new[] { "active", "start", "finish" }, calls);
            Assert.Equal(0, ctrl.GetActionNum());
            // with the queue empty the entity rests in its base state again
            e.Update(0.1f);
            Assert.True(e.IsXState(EntityState._Begin));
            // Each state change logs an exit before the next enter: base, Move, then base again.
            Assert.Equal(new[] { "enter _Begin", "exit _Begin", "enter Move", "exit Move", "enter _Begin" }, e.log);
        }

        [Fact]
        public void ActionQueueRunsInOrderTimesOutAndKillsWhenCleared()
        {
            // The manager is driven here without any entity; the Translator records each state
            // change as "Id:State".
            var states = new List<string>();
            var t = new Translator(states);
            var mgr = new ActionCmdManager();
            mgr.SetTranslator(t);

            ActionCmd a = ActionCmd.New();
            a.m_id = (int)ActionCmdId.Wait;
            // The Wait action would run 10 s, but its over-time of 0.2 s ends it first.
            a.m_period = 10f;
            a.m_overTime = 0.2f;
            ActionCmd b = ActionCmd.New();
            b.m_id = (int)ActionCmdId.Idle;
            // Idle has a start delay of 0.1 s and, as the kill check below shows, is still running
            // when the queue is cleared.
            b.m_startTime = 0.1f;
            b.m_period = 1f;
            bool killed = false;
            b.onKill = i => killed = true;
            mgr.PushBack(a);
            mgr.PushBack(b);
            // With Wait at the head, NextIs reports the entry behind it.
            Assert.True(mgr.NextIs(ActionCmdId.Idle));
            mgr.Execute();

            mgr.Update(0.15f);
            mgr.Update(0.15f);
            // After two 0.15 s steps Wait is still only Running; the third step brings TimeOver.
            Assert.Equal(new[] { "Wait:Running" }, states);
            mgr.Update(0.15f);
            // a times out; b waits its start delay from when it reached the head
            Assert.Equal(new[] { "Wait:Running", "Wait:TimeOver" }, states);
            // After the timeout the current command carries the Complete id.
            Assert.Equal((int)ActionCmdId.Complete, mgr.GetCmd().id);
            mgr.Update(0.05f);
            mgr.Update(0.1f);
            // Two further steps of 0.05 and 0.1 s add no entry; one more 0.01 s step starts Idle.
            Assert.Equal(2, states.Count);
            mgr.Update(0.01f);
            Assert.Equal("Idle:Running", states[2]);

            // clearing kills the running head
            Assert.True(mgr.Clear());
            Assert.True(killed);
            Assert.Equal("Idle:Killed", states[3]);
            Assert.True(mgr.Empty());
        }

        /// <summary>
        /// The state change is logged as the action id name and the state; Translate returns false
        /// and sets no command field.
        /// </summary>
        sealed class Translator : IActionCmdTranslator
        {
            readonly List<string> m_states;
            public Translator(List<string> states) { m_states = states; }
            public void ActionCmd_StateChange(ActionCmd action, ActionCmdState state) { m_states.Add((ActionCmdId)action.m_id + ":" + state); }
            public bool ActionCmd_Translate(ActionCmd action, CtrCmd cmd) { return false; }
        }

        [Fact]
        public void ParallelStatesCoexistExcludeEachOtherAndShareTheDisplay()
        {
            EngineLoop.Reset();
            TestEntity e = MakeEntity(new TestScene(), 9, 0, 0);
            EntityPFSM p = e.pfsm;

            Assert.True(p.TryTransTo(3));
            Assert.True(p.TryTransTo(2));
            Assert.True(p.IsExistState(3));
            // True even though 6 is not present, so one present id is enough.
            Assert.True(p.IsExistState(2, 6));
            // 9 is refused by the host; 4 is mutually exclusive with 3 (3 + 4 == 7)
            Assert.Equal(-4, p.TryTransToEx(9));
            Assert.True(p.TryTransTo(4));
            Assert.False(p.IsExistState(3));
            Assert.True(p.IsExistState(4));
            // Entering 4 removed 3, so only 2 and 4 remain.
            Assert.Equal(2, p.states.Count);

            var s2 = p.FindById(2);
            var s4 = p.FindById(4);
            // With levels 1 and 5 only the higher state passes the animation display check.
            s2.DisplayLevel = 1;
            s4.DisplayLevel = 5;
            Assert.False(p.CheckAnimDisplayLevel(s2));
            Assert.True(p.CheckAnimDisplayLevel(s4));
            // when the top state leaves, the animation goes to the one left
            Assert.True(p.DeleteState(4));
            Assert.True(s2.IsAnimExecute);
        }

        [Fact]
        public void TriggerSendsItsMessageWhenTheLocalPlayerEnters()
        {
            EngineLoop.Reset();
            var scene = new TestScene();
            var objects = new GameObject("objs");
            // The door hangs under "objs", which becomes a scene object of the loaded scene.
            var door = new GameObject("door");
            door.transform.parent = objects.transform;
            var trigger = door.AddComponent<Trigger>();
            // The trigger id is what listeners see as fromId.
            trigger.m_id = 4;
            trigger.m_inMessageId = "Teleport";
            trigger.m_inArgs = new List<string> { "town", "gate", "3" };
            trigger.m_inDelayTime = 0.05f;
            trigger.m_outMessageId = "HideObject";
            trigger.m_outArgs = new List<string> { "door" };
            // One allowed round: one enter message and one exit message.
            trigger.m_totalTriggerCount = 1;
            scene.AddSceneObject(1, "o", new SceneGameObject("objs", objects));
            scene.AddGridData(1, "k", P3CoreSceneTests.MakeGrid(false));
            Assert.True(scene.Load(1, "town", "town"));
            EngineLoop.Frame();

            TestEntity player = MakeEntity(scene, 1, 0, 0);
            scene.entityContainer.Add(player, "Player");
            // Only this entity is set as the local player; the other entity has a collider but is
            // never registered.
            scene.entityContainer.SetLocalPlayer(player);
            Collider playerCollider = player.transform.GetComponent<CharacterController>();
            TestEntity other = MakeEntity(scene, 2, 0, 0);

            var heard = new List<string>();
            // Arguments are read in the order the trigger lists them; for Teleport the third one,
            // "3", is read as an int.
            scene.msger.RegisterCallback(b =>
            {
                var m = (Message)b;
                string args = m.Read<string>();
                if (m.msgId == MessageId.Teleport) args += "," + m.Read<string>() + "," + m.Read<int>();
                heard.Add(m.msgId + " from " + m.fromId + ": " + args);
                return true;
            });

            // The non-local entity enters first, and the empty check below shows it sent nothing.
            door.SendMessage("OnTriggerEnter", (Collider)other.transform.GetComponent<CharacterController>());
            EngineLoop.Frame();
            door.SendMessage("OnTriggerEnter", playerCollider);
            // 0.02 s is shorter than the 0.05 s in-delay, so nothing has arrived yet; by 0.07 s
            // the message has.
            scene.Update(0.02f);
            Assert.Empty(heard);
            scene.Update(0.05f);
            Assert.Equal(new[] { "Teleport from 4: town,gate,3" }, heard);

            // leaving sends the out message and uses up the only allowed round
            EngineLoop.Frame();
            heard.Clear();
            door.SendMessage("OnTriggerExit", playerCollider);
            EngineLoop.Frame();
            // Entering again after the one allowed round produces no second Teleport; only the out
            // message is heard.
            door.SendMessage("OnTriggerEnter", playerCollider);
            Assert.Equal(MessageId.HideObject, trigger.outMsgId);
            Assert.Equal("door", trigger.GetOutMsgParams<string>(0));
            scene.Update(0.1f);
            Assert.Equal(new[] { "HideObject from 4: door" }, heard);
        }
    }
}
